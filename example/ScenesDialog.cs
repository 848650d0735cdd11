// The dialogs' location: a guard (two frames, then a dialog of the location's texts), a clerk who
// can be interrupted, a close-up of a note in centered text and a merchant's choices; and the core
// scene starting there, with an NPC helper whose dialogs live in the core scene.
using UnityEngine;

public static partial class Scenes
{
	public const string Dialogs = "loc_dialogs";

	/// <summary>Registers the location and a core scene that starts in it.</summary>
	public static void RegisterDialogs()
	{
		Engine.RegisterScene(Dialogs, BuildDialogs);
		Engine.RegisterScene(Core, () =>
		{
			BuildCore();
			GameObject.Find("StartingState").GetComponent<ScriptSceneStarter>().startingLoc = Dialogs;
			BuildHelper(GameObject.Find("Main Camera").GetComponent<NPCHelper>());
		});
	}

	/// <summary>A reply frame spoken by speaker.</summary>
	public static ScriptDialogFrameReply Say(ScriptDialogHolder dlg, string name, string textId, string speaker, out ScriptNextDialogFrame next)
	{
		ScriptDialogFrameReply frame = Reply(dlg, name, textId, out next);
		frame.GetComponentInChildren<ScriptDialogTextBoxed>().Name = speaker;
		return frame;
	}

	public static void BuildDialogs()
	{
		ScriptSceneController bg = Location(Dialogs);
		bg.transform.parent.GetComponent<LocationParams>().locationTextName = "loc_dialogs";
		ScriptLayer layer = Layer(bg);
		ScriptNextDialogFrame next, close;

		// The guard, once: hello (its own texts file) -> warning -> the orders (the location's texts).
		ScriptDialogHolder orders = Dialog(bg.transform, "OrdersDialog");
		orders.startingFrame = new ScriptDialogBaseRootItem[] { Say(orders, "Orders", "guard_orders", "guard", out close) };
		ScriptDialogHolder guard = Dialog(bg.transform, "GuardDialog");
		guard.customXMLName = "guard";
		guard.singleTime = true;
		ScriptDialogFrameReply hello = Say(guard, "Hello", "guard_hello", "guard", out next);
		SetVar(hello.transform, "door_known", 1, false, s => { s.startType = TextEffect.StartType.START; s.silent = true; });
		SetVar(hello.transform, "gold", 5, true, s => { s.startType = TextEffect.StartType.END; s.silent = true; });
		ScriptDialogFrameReply warn = Say(guard, "Warn", "guard_warn", "guard", out close);
		next.nextFrame = warn;
		close.nextDialog = orders;
		close.effect = SetVar(bg.transform, "Stage_number", 2, false, s => { s.startType = TextEffect.StartType.END; s.silent = true; });
		guard.startingFrame = new ScriptDialogBaseRootItem[] { hello };
		Opens(Interactive(layer, "Guard", new Vector3(-5, 0, -1)), guard);

		// The clerk: closed once the guard was met; a click that cuts his long line short interrupts him.
		ScriptDialogHolder clerk = Dialog(bg.transform, "ClerkDialog");
		ScriptDialogFrameReply closed = Say(clerk, "Closed", "clerk_closed", "clerk", out close);
		Add<ScriptConditionCheckVariableDigit>(Obj("Guard met", closed.transform), c => { c.VariableToCheck = "door_known"; c.VariableComparedTo = 1; });
		ScriptDialogFrameReply talk = Say(clerk, "Talk", "clerk_talk", "clerk", out next);
		next.nextFrame = Say(clerk, "Calm", "clerk_calm", "clerk", out close);
		talk.interrupts = new[] { Next(talk.transform, "Interrupt", n => n.nextFrame = Say(clerk, "Cut", "clerk_cut", "clerk", out close)) };
		clerk.startingFrame = new ScriptDialogBaseRootItem[] { closed, talk };
		Opens(Interactive(layer, "Clerk", new Vector3(-2.5f, 0, -1)), clerk);

		// The board shows a close-up of a note; the note's dialog is a centered text that fades in
		// and out and closes by itself.
		ScriptDialogHolder sign = Dialog(bg.transform, "SignDialog");
		sign.noDlgTexture = true;
		var centered = Add<CenteredTextFrame>(Obj("Centered", sign.transform));
		Add<CenteredFadingText>(Obj("Text", centered.transform), t => { t.Text = "sign_text"; t.fadeTime = 1; });
		Next(centered.transform);
		sign.startingFrame = new ScriptDialogBaseRootItem[] { centered };
		var closeUp = Add<ItemCloseUp>(Obj("CloseUp", bg.transform));
		closeUp.GetComponent<MeshFilter>().sharedMesh = new Mesh();
		var note = Add<ScriptInteractiveObject>(Obj("Note", closeUp.transform));
		Add<BoxCollider>(note.gameObject).size = new Vector3(2, 2, 0.1f);
		Opens(note, sign);
		ScriptInteractiveObject board = Interactive(layer, "Board", new Vector3(0, 0, -1));
		board.actions = new ScriptNextBase[] { Next(board.transform, "Show", n => n.itemToShow = closeUp) };

		// The merchant: three options, one for German only; buying leads to a single option.
		ScriptDialogHolder merchant = Dialog(bg.transform, "MerchantDialog");
		var offer = Add<ScriptDialogFrameSelect>(Obj("Offer", merchant.transform));
		Text(offer.transform, "merchant_offer", "merchant");
		var sure = Add<ScriptDialogFrameSelect>(Obj("Sure", merchant.transform));
		Text(sure.transform, "merchant_sure", "merchant");
		Option(sure, "option_yes", null);
		Option(offer, "option_buy", Say(merchant, "Buy", "merchant_buy", "merchant", out next), 1);
		next.nextFrame = sure;
		Option(offer, "option_leave", null, 3);
		Add<LanguageCheck>(Obj("German", Option(offer, "option_german", null, 5).transform), c => c.language = TextManager.LANG.DE);
		merchant.startingFrame = new ScriptDialogBaseRootItem[] { offer };
		Opens(Interactive(layer, "Merchant", new Vector3(2.5f, 0, -1)), merchant);
	}

	/// <summary>Two helping NPCs: the first for Russian players only; the second's first dialog never passes its check.</summary>
	public static void BuildHelper(NPCHelper helper)
	{
		GameObject root = Obj("Helpers");
		var russian = Add<LanguageCheck>(Obj("Russian", root.transform), c => c.language = TextManager.LANG.RU);
		ScriptNextDialogFrame close;
		ScriptDialogHolder never = Dialog(root.transform, "NeverDialog");
		Add<ScriptConditionCheckVariableDigit>(Obj("Never", never.transform), c => { c.VariableToCheck = "gold"; c.VariableComparedTo = 100; });
		never.startingFrame = new ScriptDialogBaseRootItem[] { Say(never, "Never", "helper_never", "helper", out close) };
		ScriptDialogHolder tip = Dialog(root.transform, "TipDialog");
		tip.startingFrame = new ScriptDialogBaseRootItem[] { Say(tip, "Tip", "helper_tip", "helper", out close) };
		helper.npcs = new[]
		{
			new HelpingNPC { avatar = new Texture2D(1, 1) { name = "avatar_ru" }, condition = russian, dialogs = new[] { tip } },
			new HelpingNPC { avatar = new Texture2D(1, 1) { name = "avatar" }, dialogs = new[] { never, tip } },
		};
	}
}
