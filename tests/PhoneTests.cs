/*
 * Drives the phone through its GUI: opening it from the inventory, an outgoing call with a choice,
 * an incoming call that rings, is accepted or ignored, or times out, the contact list's scrolling,
 * and effects that add or remove contacts and break or restore the phone. Sounds are made
 * detectable by giving each sound container one clip with a known name, and the signal's strength
 * is read from a private field. StreetWith replaces the street scene with one whose things each
 * run a single configured step, and ClickThing clicks them by index. The helpers advance time in
 * fixed amounts matched to the example's typing speed.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PhoneTests : GameTest
{
	// On the example's screen: the inventory button, the inventory's phone button, the phone's contacts
	// and exit, the call's accept and ignore buttons.
	static void OpenPhone() { Engine.Click(980, 30); Engine.Run(0.5f); Engine.Click(70, 50); Engine.Frame(); }
	/// <summary>
	/// Screen x of the contact list, and y of the Stranger and Janitor rows when the list is not
	/// scrolled.
	/// </summary>
	const float ContactX = 700, StrangerY = 120, JanitorY = 240;
	static void Accept() { Engine.Click(580, 420); }
	static void Ignore() { Engine.Click(840, 420); }

	/// <summary>Finishes the line being typed.</summary>
	static void Line() { Engine.Run(0.5f); Engine.Click(500, 600); Engine.Frame(); }
	/// <summary>Moves on from a finished line.</summary>
	static void Next() { Engine.Run(0.5f); Engine.Click(500, 600); Engine.Run(1f); }

	static float Signal()
	{
		// Reads the private amplitude by reflection; it is zero while the hero speaks and above
		// 0.5 while the other side speaks.
		return (float)typeof(PhoneSignalRenderer).GetField("_amplitude", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PhoneSignalRenderer.Instance);
	}

	/// <summary>
	/// Replaces the container's clips with a single clip of the given name, so Playing can tell
	/// that sound apart from the others.
	/// </summary>
	static void Sound(SoundContainerRandom s, string name) { s.clips = new[] { new AudioTrack { clip = new AudioClip(name, 30) } }; }

	static bool Playing(string name)
	{
		// True if any audio source now in the scene is playing a clip of that name.
		return UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Any(a => a.isPlaying && a.clip.name == name);
	}

	static bool Listed(string name) { return Engine.Drawn.Exists(d => d.kind == "button" && d.text == name); }

	/// <summary>
	/// The first call of the second contact, the Janitor.
	/// </summary>
	static PhoneCall JanitorCalls { get { return ScriptPhoneItem.Instance.contacts[1].calls[0]; } }

	/// <summary>The street with things at its foot, each running one step when clicked.</summary>
	static void StreetWith(params Action<ScriptNextDialogFrame>[] steps)
	{
		// Re-registers the street so it is built as usual and then gets one thing per step; each
		// thing's only action is a step that the given delegate configures.
		Engine.RegisterScene(Scenes.Street, () =>
		{
			Scenes.BuildStreet();
			ScriptLayer layer = GameObject.Find("Layer").GetComponent<ScriptLayer>();
			for (int i = 0; i < steps.Length; i++)
			{
				// Things stand 2 world units apart from x = -5; ClickThing's 153.6-pixel spacing
				// from 128 follows them, so thing 1 at x = -3 is clicked at 281.6, 614.
				ScriptInteractiveObject thing = Scenes.Interactive(layer, "Thing" + i, new Vector3(-5 + 2 * i, -3, -1));
				thing.actions = new ScriptNextBase[] { Scenes.Next(thing.transform, "Step", steps[i]) };
			}
		});
	}

	static void ClickThing(int i) { Engine.Click(128 + 153.6f * i, 614); Engine.Frame(); }

	/// <summary>
	/// Makes the step start contact 1's call 0, the Janitor's call.
	/// </summary>
	static void Rings(ScriptNextDialogFrame n) { n.phoneContact = 1; n.phoneCall = 0; }

	[Fact]
	public void OutgoingCallRunsFromThePhoneWhichOpensAgainAfterIt()
	{
		Start();
		Sound(SoundCfg.Instance.phoneAmbient, "ambient");
		OpenPhone();
		Assert.Equal(GameState.State.PHONE, State);
		Assert.True(Playing("ambient"));
		Assert.True(Listed("Stranger"));
		Assert.False(Listed("Janitor"));
		// A drag on the list before the call shows that scrolling does not stop the Stranger's row
		// from taking the click below.
		Engine.TouchBegin(ContactX, 200); Engine.TouchMove(ContactX, 100); Engine.TouchEnd();

		Engine.Click(ContactX, StrangerY);
		Assert.Equal(GameState.State.PHONECALL, State);
		Engine.Run(1f);
		Assert.StartsWith("Hero|H", Texts());
		// The signal stays flat while the hero's line types, rises on the stranger's line and
		// drops back to zero a second after it is finished.
		Assert.Equal(0f, Signal());
		Line();
		Next();
		Assert.StartsWith("Stranger|Y", Texts());
		Assert.True(Signal() > 0.5f);
		Line();
		Engine.Run(1f);
		Assert.Equal(0f, Signal());
		Assert.Contains("Where do I find the janitor?|Nothing. Goodbye.", Texts());
		// Picks the first of the two choices; the reply follows, and after it the phone opens
		// again.
		Engine.Click(800, 60);
		Engine.Run(1f);
		Line();
		Assert.Contains("Don't look for him. He finds you.", Texts());
		Next();
		Assert.Equal(GameState.State.PHONE, State);
		Assert.True(Listed("Stranger"));

		Engine.Click(920, 60);
		Engine.Frame();
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.False(Listed("Stranger"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheStrangersAnswerMakesTheJanitorCallAndAcceptRunsTheCall()
	{
		Start();
		Sound(SoundCfg.Instance.phoneTune, "tune");
		// The point of the station object that starts the call with the stranger; the choice then
		// makes the Janitor known and his call ring.
		Engine.Click(742, 384);
		Engine.Run(1f);
		Line();
		Engine.Run(1f);
		Engine.Click(800, 60);
		Engine.Run(1f);
		Line();
		Next();
		Assert.Equal(GameState.State.PHONECALL, State);
		Assert.True(Playing("tune"));
		Assert.True(ScriptPhoneItem.Instance.contacts[1].isKnown);

		Accept();
		Engine.Run(1.5f);
		Assert.False(Playing("tune"));
		Assert.StartsWith("Janitor|I h", Texts());
		Assert.True(Signal() > 0.5f);
		Line();
		Next();
		Line();
		Assert.Contains("Hero|Thanks, I will.", Texts());
		Next();
		Assert.Equal(GameState.State.NEUTRAL, State);

		OpenPhone();
		Assert.True(Listed("Janitor"));
		Engine.Click(ContactX, JanitorY);
		// Clicking the Janitor after his call has run keeps the phone open and starts nothing.
		Assert.Equal(GameState.State.PHONE, State);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnIncomingCallStartsOnlyWhenAllowedAndRunsItsOnIgnoreAfterTheTimeout()
	{
		StreetWith(Rings);
		Start();
		Sound(SoundCfg.Instance.phoneTune, "tune");
		Sound(SoundCfg.Instance.phoneCallRefuse, "refuse");

		// A call whose condition on gold fails does not start, and neither does one in a location
		// that disables the interface.
		JanitorCalls.conditions = new ScriptConditionCheck[] { Scenes.Add<ScriptConditionCheckVariableDigit>(new GameObject("Check"), c => { c.VariableToCheck = "gold"; c.VariableComparedTo = 1; }) };
		ClickThing(0);
		Assert.Equal(GameState.State.NEUTRAL, State);
		JanitorCalls.conditions = null;
		GameState.GetCurBG().disablesInterface = true;
		ClickThing(0);
		Assert.Equal(GameState.State.NEUTRAL, State);
		GameState.GetCurBG().disablesInterface = false;

		ClickThing(0);
		Assert.Equal(GameState.State.PHONECALL, State);
		// The call rings on with no reply shown after 3.5 seconds; a second later the ignore
		// handler's line is up.
		Engine.Run(3.5f);
		Assert.True(Playing("tune"));
		Assert.DoesNotContain("wait", Texts());
		Engine.Run(1f);
		Line();
		Assert.Contains("Whoever it is, they can wait.", Texts());
		Next();
		// the call rings again for its whole timeout, then is refused, as its handler runs once
		Assert.Equal(GameState.State.PHONECALL, State);
		Assert.True(Playing("tune"));
		Engine.Run(2.5f);
		Assert.Equal(GameState.State.PHONECALL, State);
		Engine.Run(2f);
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.True(Playing("refuse"));
		Assert.False(Playing("tune"));

		// After the call has been refused, the same step no longer starts it.
		ClickThing(0);
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheContactListScrollsToItsLastRowWhateverItsRowsHeightAndSpace()
	{
		Start();
		ScriptPhoneItem phone = ScriptPhoneItem.Instance;
		// Half-height rows with a 0.1 gap make a list of a different size; a 300-pixel drag up is
		// more than enough to reach its end.
		phone.contactHeight = 0.5f;
		phone.contactSpace = 0.1f;
		phone.contacts[1].isKnown = true;
		OpenPhone();
		Engine.TouchBegin(ContactX, 400); Engine.TouchMove(ContactX, 100); Engine.TouchEnd();
		Engine.Frame();
		Rect window = Engine.Drawn.First(d => d.texture == BottomDialogBlueDefaultParams.Instance.phoneWindows).rect;
		Rect janitor = Engine.Drawn.Single(d => d.kind == "button" && d.text == "Janitor").rect;
		// The Janitor row's bottom must fall between 80 and 88 percent of the window's height,
		// with 0.1 pixel to spare, whatever the row height and gap.
		Assert.InRange(janitor.yMax, window.y + 0.8f * window.height, window.y + 0.88f * window.height + 0.1f); // the list's foot
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ContactsAreAddedAndRemovedByNameAndABrokenPhoneMakesExcuses()
	{
		// The six things, in order, add the Janitor, remove the Stranger, add an unknown name,
		// break the phone, ring the Janitor's call and restore the phone.
		StreetWith(
			n => Scenes.Add<AddContact>(n.gameObject, a => { a.contact = "janitor"; n.effect = a; }),
			n => Scenes.Add<RemoveContact>(n.gameObject, a => { a.contact = "stranger"; n.effect = a; }),
			n => Scenes.Add<AddContact>(n.gameObject, a => { a.contact = "nobody"; n.effect = a; }),
			n => n.effect = Scenes.Add<BreakPhone>(n.gameObject),
			Rings,
			n => n.effect = Scenes.Add<RestorePhone>(n.gameObject));
		Start();
		Sound(SoundCfg.Instance.phoneError, "error");
		PhoneContact[] contacts = ScriptPhoneItem.Instance.contacts;

		ClickThing(0);
		ClickThing(1);
		ClickThing(2);
		// The unknown name changes no contact and records no error.
		Assert.False(contacts[0].isKnown);
		Assert.True(contacts[1].isKnown);
		OpenPhone();
		Assert.True(Listed("Janitor"));
		Assert.False(Listed("Stranger"));
		// The phone's exit goes back to the inventory, which the next click closes.
		Engine.Click(920, 60);
		Assert.Equal(GameState.State.INVENTORY, State);
		Engine.Click(980, 30);
		Engine.Run(0.5f);

		ClickThing(3);
		OpenPhone();
		// With the phone broken, opening it shows the excuse as a dialog instead.
		Assert.Equal(GameState.State.DIALOG, State);
		Engine.Run(1f);
		Line();
		Assert.Contains("My phone is broken.", Texts());
		Next();
		Assert.Equal(GameState.State.NEUTRAL, State);

		ClickThing(4);
		Assert.Equal(GameState.State.PHONECALL, State);
		Engine.Run(1f);
		// Ignoring a call on a broken phone plays the error sound and opens the same excuse.
		Ignore();
		Assert.True(Playing("error"));
		Assert.Equal(GameState.State.DIALOG, State);
		Engine.Run(1f);
		Line();
		Assert.Contains("My phone is broken.", Texts());
		Next();

		ClickThing(5);
		OpenPhone();
		Assert.Equal(GameState.State.PHONE, State);
		Assert.Empty(Engine.Errors);
	}
}
