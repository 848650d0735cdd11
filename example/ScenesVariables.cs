// Game variables on the street: a well whose dialog sets them, and a frame, a next step, an object and
// an option that they gate.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The street with a well and a chest. The well's dialog opens the frame "Rich", else "Coin": Coin
	/// sets Stage_number to 2 as it opens, and as it closes adds 5 to gold (each time, with a sound),
	/// 1 to door_known (once, silently) and sets an unknown name to 7; its next step goes on to "Lucky".
	/// Rich, that step and the chest are each gated by: Stage_number is 2 AND (the tens digit of gold
	/// is 1 OR door_known is at least 2). The stranger's question offers "option_well" while gold is 5,
	/// and "option_key" until his answer to it has given the key (item 0, whose scene is item_key).
	/// </summary>
	public static void BuildStreetVariables(ScriptSceneController bg)
	{
		ScriptLayer layer = bg.GetComponentInChildren<ScriptLayer>();

		ScriptDialogHolder dlg = Dialog(bg.transform, "WellDialog");
		ScriptNextDialogFrame next;
		ScriptDialogFrameReply rich = Reply(dlg, "Rich", "well_rich", out next);
		LuckGate(rich.transform);
		ScriptDialogFrameReply lucky = Reply(dlg, "Lucky", "well_lucky", out next);
		ScriptDialogFrameReply coin = Reply(dlg, "Coin", "well_coin", out next);
		SetVar(coin.transform, "Stage_number", 2, false, s => s.startType = TextEffect.StartType.START);
		SetVar(coin.transform, "gold", 5, true, s => { s.singleTime = false; s.soundEffect = OneClip("coin"); });
		SetVar(coin.transform, "door_known", 1, true, s => { s.silent = true; s.soundEffect = OneClip("door"); });
		SetVar(coin.transform, "no_such_variable", 7);
		next.nextFrame = lucky;
		LuckGate(next.transform);
		dlg.startingFrame = new ScriptDialogBaseRootItem[] { rich, coin };
		Opens(Interactive(layer, "Well", new Vector3(0, 0, -1)), dlg);

		LuckGate(Interactive(layer, "Chest", new Vector3(-6, 0, -1)).transform);

		var ask = GameObject.Find("Ask").GetComponent<ScriptDialogFrameSelect>();
		ScriptDialogPlayerChoose well = Option(ask, "option_well", GameObject.Find("AnswerNothing").GetComponent<ScriptDialogFrameReply>());
		IfVar(well.transform, "gold", ScriptConditionCheckVariableDigit.CheckType.ValueEqual, 5);
		Add<ScriptItemAdd>(Obj("Add key", GameObject.Find("AnswerKey").transform), a => a.item = 0);
		GameObject.Find("AnswerKey").GetComponentInChildren<ScriptNextDialogFrame>().phoneContact = -1; // no call from the janitor here
		Gate<ScriptItemCheck>(GameObject.Find("Option option_key").transform, c => { c.item = 0; c.quantity = 1; c.HowToCheck = ScriptItemCheck.CheckType.DontHaveItem; });
	}

	/// <summary>Stage_number is 2 AND (the tens digit of gold is 1 OR door_known is at least 2).</summary>
	static void LuckGate(Transform parent)
	{
		Transform and = Gate<ScriptConditionCheckCompositionAND>(parent).transform;
		IfVar(and, "Stage_number", ScriptConditionCheckVariableDigit.CheckType.ValueEqual, 2);
		Transform or = Gate<ScriptConditionCheckCompositionOR>(and).transform;
		IfVar(or, "gold", ScriptConditionCheckVariableDigit.CheckType.ValueEqual, 1, 2);
		IfVar(or, "door_known", ScriptConditionCheckVariableDigit.CheckType.ValueGreaterOrEqual, 2);
	}

	/// <summary>A setter of a game variable under parent (a frame applies it as it opens or closes, by startType).</summary>
	public static ScriptConditionSet SetVar(Transform parent, string variable, int value, bool relative = false, System.Action<ScriptConditionSet> init = null)
	{
		return Add<ScriptConditionSet>(Obj("Set " + variable, parent), s =>
		{
			s.Variable = variable;
			s.Value = value;
			s.Relative = relative;
			if (init != null) init(s);
		});
	}

	/// <summary>A check of a game variable (or of its digit, counted from 1 for the units) under parent.</summary>
	public static ScriptConditionCheckVariableDigit IfVar(Transform parent, string variable, ScriptConditionCheckVariableDigit.CheckType type, int value, int digit = 0)
	{
		return Add<ScriptConditionCheckVariableDigit>(Obj("If " + variable, parent), c =>
		{
			c.VariableToCheck = variable;
			c.VariableCompareType = type;
			c.VariableComparedTo = value;
			c.CheckDigit = digit;
		});
	}

	/// <summary>A check of the given kind under parent: its element opens only when it passes.</summary>
	public static T Gate<T>(Transform parent, System.Action<T> init = null) where T : ScriptConditionCheck
	{
		return Add<T>(Obj(typeof(T).Name, parent), init);
	}

	/// <summary>A sound of one clip, two seconds long.</summary>
	public static SoundContainerRandom OneClip(string clip)
	{
		return new SoundContainerRandom { clips = new[] { new AudioTrack { clip = new AudioClip(clip, 2f) } } };
	}
}
