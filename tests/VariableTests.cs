/*
 * Each test runs on a street rebuilt with variables, on which the well's frame sets values and the
 * stranger's options depend on them. The Well and Stranger helpers click through a dialog, and
 * each one asserts that it ended back in the neutral state. The last test builds condition
 * components under a bare transform and calls Check on them directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Digit = ScriptConditionCheckVariableDigit.CheckType;

public class VariableTests : GameTest
{
	const float WellX = 512, StrangerX = 742;

	public VariableTests()
	{
		Scenes.RegisterStreetWith(Scenes.BuildStreetVariables);
	}

	/// <summary>
	/// Lists the clip names of every AudioSource playing now, so an empty array means silence.
	/// </summary>
	static string[] Sounds() { return Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray(); }

	// Clicks the well and reads the given number of frames of its dialog.
	static string Well(int frames)
	{
		Engine.Click(WellX, 384);
		string seen = "";
		// Each read frame is followed by ';', so Well(2) returns two entries, each ending in ';'.
		for (int i = 0; i < frames; i++) seen += Read() + ";";
		// The dialog must close after exactly the given number of frames; a longer one fails here.
		Assert.Equal(GameState.State.NEUTRAL, State);
		return seen;
	}

	// Asks the stranger, clicks the option at the given height and reads his answer; returns what the question offered.
	static string Stranger(float optionY)
	{
		Engine.Click(StrangerX, 384);
		Engine.Run(1f);
		Engine.Click(500, 600);
		// The first click opens the stranger's dialog and the second brings up his question, whose
		// options are read next.
		Engine.Run(1f);
		string offered = Texts();
		Engine.Click(800, optionY);
		Read();
		Assert.Equal(GameState.State.NEUTRAL, State);
		return offered;
	}

	[Fact]
	public void AFrameSetsVariablesAsItOpensAndAsItCloses()
	{
		Start();
		Engine.Click(WellX, 384);
		Engine.Run(1f);
		// Stage_number is already set one second in, while the frame is still open.
		Assert.Equal(2, Var("Stage_number"));
		Assert.Equal(0, Var("gold"));
		Engine.Click(500, 600);
		Engine.Run(0.5f);
		Engine.Click(500, 600);
		Engine.Frame();
		// gold and door_known change only once the frame has been clicked shut.
		Assert.Equal(5, Var("gold"));
		Assert.Equal(1, Var("door_known"));
		Assert.Equal(new[] { "coin" }, Sounds());
		Engine.Run(3f);
		Assert.Empty(Sounds());
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.Equal("Hero|well_coin;Hero|well_lucky;", Well(2));
		// values[2] is gold, as the last test also uses it: the well's visit raises it from 5 to
		// 10.
		Assert.Equal(new[] { 2, 1, 10 }, GameVariables.Instance.values);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void VariablesThatAFrameSetGateAFrameAStepAnObjectAndAnOption()
	{
		Start();
		// GameObject.Find skips inactive objects, so the hidden chest is reached through its
		// parent's transform.
		GameObject chest = GameObject.Find("Layer").transform.Find("Chest").gameObject;
		Assert.False(chest.activeSelf);
		Assert.Equal("Hero|well_coin;", Well(1));
		Assert.False(chest.activeSelf);
		string offered = Stranger(60);
		Assert.Contains("The key to this door.|Nothing, thanks.|option_well", offered);
		Assert.True(ScriptInventory.Instance.HaveItem(0, 1));
		Assert.Equal("Hero|well_coin;Hero|well_lucky;", Well(2));
		Assert.True(chest.activeSelf);
		offered = Stranger(60);
		Assert.DoesNotContain("option_well", offered);
		Assert.DoesNotContain("The key", offered);
		Assert.Equal("Hero|well_rich;", Well(1));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ChecksReadOneDigitOrTheValueAndTakeUnknownNamesAsZero()
	{
		Start();
		GameVariables v = GameVariables.Instance;
		Transform t = new GameObject("Checks").transform;
		// Each call builds a new check under t and evaluates it straight away.
		System.Func<string, Digit, int, int, bool> check = (name, type, value, digit) => Scenes.IfVar(t, name, type, value, digit).Check();
		v.values[2] = 1234;
		// Digit 1 is the ones place, so 1234 gives 4 at digit 1, 3 at digit 2 and 1 at digit 4.
		Assert.True(check("gold", Digit.ValueEqual, 4, 1) && check("gold", Digit.ValueEqual, 3, 2) && check("gold", Digit.ValueEqual, 1, 4));
		// A digit past the top reads 0, and digit 0 compares the whole value.
		Assert.True(check("gold", Digit.ValueEqual, 0, 5) && check("gold", Digit.ValueEqual, 1234, 0));
		v.values[2] = -1234;
		// A negative value keeps its sign on the digit: -1234 gives -4 at digit 1.
		Assert.True(check("gold", Digit.ValueEqual, -4, 1));
		v.values[2] = 5;
		Assert.True(check("gold", Digit.ValueNotEqual, 4, 0) && check("gold", Digit.ValueGreater, 4, 0) && check("gold", Digit.ValueLesser, 6, 0));
		Assert.True(check("gold", Digit.ValueGreaterOrEqual, 5, 0) && check("gold", Digit.ValueLesserOrEqual, 5, 0));
		Assert.False(check("gold", Digit.ValueGreater, 5, 0) || check("gold", Digit.ValueLesser, 5, 0));
		Assert.True(check("no_such_variable", Digit.ValueEqual, 0, 0));

		// With no conditions beneath them, OR fails and AND passes.
		Assert.False(Scenes.Gate<ScriptConditionCheckCompositionOR>(t).Check());
		Assert.True(Scenes.Gate<ScriptConditionCheckCompositionAND>(t).Check());

		var nobody = Scenes.Gate<CheckReputation>(t, c => c.characterName = "nobody");
		var stranger = Scenes.Gate<CheckReputation>(t, c => { c.characterName = "stranger"; c.valueToCheck = 3; });
		// An unknown character passes, while the stranger's check passes only once reputation[0]
		// is 3.
		Assert.True(nobody.Check());
		Assert.False(stranger.Check());
		v.reputation[0] = 3;
		Assert.True(stranger.Check());

		Assert.False(Scenes.Gate<LanguageCheck>(t, c => c.language = TextManager.LANG.RU).Check());
		Assert.True(Scenes.Gate<CheckLocation>(t, c => c.location = "LOC_STREET").Check());
		Assert.False(Scenes.Gate<CheckLocation>(t, c => { c.location = "loc_street"; c.type = CheckLocation.Type.OUTSIDE; }).Check());
		Assert.False(Scenes.Gate<ScriptItemCheck>(t, c => { c.item = 2; c.HowToCheck = ScriptItemCheck.CheckType.DontHaveItem; }).Check());
		Assert.Empty(Engine.Errors);
	}
}
