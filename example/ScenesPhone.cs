// The example's phone: the stranger, whom the hero can call, and the janitor, who calls the hero once
// the stranger has named him; and what the hero says when the phone is broken. Its lines are phone texts.
using UnityEngine;

public static partial class Scenes
{
	// The speaker name by which the game knows the hero's lines on the phone (the signal line fades out for them).
	const string PhoneHero = "Oliver";

	/// <summary>Gives the phone its contacts (the stranger, its first, and the janitor), their calls and its excuse.</summary>
	public static void FillPhone(ScriptPhoneItem phone, PhoneContact stranger)
	{
		// Outgoing: the hero greets the stranger, who asks what he wants; asking for the janitor gets
		// one more line, saying goodbye ends the call.
		PhoneCall call = NewCall(stranger.transform, "CallStranger", false);
		ScriptNextDialogFrame then, next;
		var hello = PhoneFrame<PhoneDialogFrame>(call, "Hello", "call_stranger_hello", PhoneHero, out then);
		var ask = PhoneFrame<ScriptDialogFrameSelect>(call, "Ask", "call_stranger_ask", "stranger", out next);
		then.nextFrame = ask;
		var where = PhoneFrame<PhoneDialogFrame>(call, "Where", "call_stranger_where", "stranger", out next);
		PhoneOption(ask, "call_option_where", where, 2);
		PhoneOption(ask, "call_option_bye", null, 1);
		call.startingFrame = new ScriptDialogBaseRootItem[] { hello };
		stranger.calls = new[] { call };

		// The excuse of a broken phone, also the janitor's call's last resort.
		ScriptDialogHolder excuse = Dialog(phone.transform, "BrokenPhone");
		excuse.startingFrame = new ScriptDialogBaseRootItem[] { PhoneFrame<ScriptDialogFrameReply>(excuse, "Line", "phone_broken", PhoneHero, out next) };
		phone.brokenPhoneExcuses = new[] { excuse };

		// Incoming, once: the janitor offers the key; ignored, the hero thinks better of it.
		GameObject contact = Obj("Contact janitor", phone.transform);
		PhoneCall ring = NewCall(contact.transform, "JanitorCalls", true);
		ring.singleTime = true;
		var offer = PhoneFrame<PhoneDialogFrame>(ring, "Offer", "call_janitor_offer", "janitor", out then);
		then.nextFrame = PhoneFrame<PhoneDialogFrame>(ring, "Thanks", "call_janitor_thanks", PhoneHero, out next);
		ring.startingFrame = new ScriptDialogBaseRootItem[] { offer };
		var ignore = Add<PhoneMonologue>(Obj("IgnoreJanitor", contact.transform), m => m.singleTime = true);
		ignore.startingFrame = new ScriptDialogBaseRootItem[] { PhoneFrame<PhoneDialogFrame>(ignore, "Line", "ignore_janitor", PhoneHero, out next) };
		ring.onIgnore = new ScriptCondtionalEntityBase[] { ignore, excuse };
		phone.contacts = new[] { stranger, Add<PhoneContact>(contact, c => { c.contactName = "janitor"; c.calls = new[] { ring }; }) };
	}

	static PhoneCall NewCall(Transform contact, string name, bool incoming)
	{
		return Add<PhoneCall>(Obj(name, contact), c => c.isIncoming = incoming);
	}

	/// <summary>A frame of a phone call or monologue showing one phone text; its next step is returned through next.</summary>
	static T PhoneFrame<T>(ScriptDialogHolder dlg, string name, string textId, string speaker, out ScriptNextDialogFrame next) where T : ScriptDialogBaseRootItem
	{
		var frame = Add<T>(Obj(name, dlg.transform));
		Add<PhoneDialogText>(Obj("Text", frame.transform), t => { t.Text = textId; t.Name = speaker; t.TextSource = ScriptDialogBaseChildTextItem.Source.RetrieveByID; });
		next = frame is ScriptDialogNextRootItem ? Next(frame.transform) : null;
		return frame;
	}

	static void PhoneOption(ScriptDialogFrameSelect select, string textId, ScriptDialogBaseRootItem target, int priority)
	{
		var opt = Add<PhoneDialogChoose>(Obj("Option " + textId, select.transform), o => { o.Text = textId; o.priority = priority; });
		opt.nexts = new ScriptNextBase[] { Next(opt.transform, "Next", n => n.nextFrame = target) };
	}
}
