// The episode's ends on the example's station (example/ScenesEpisode.cs): the next episode and its
// purchase check, a movie and the other ends of a step, the end screen, and Cryptoshield. Only these
// tests store a bought flag.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EpisodeTests : GameTest
{
	/// <summary>
	/// The base constructor runs first, so the episode scenes are registered on top of an engine,
	/// statics and save folder that have just been reset.
	/// </summary>
	public EpisodeTests() { Scenes.RegisterEpisodes(); }

	// the screen x of the station's steps
	const float NextEpisode = 128, Menu = 282, Cinema = 435, Notebook = 589, Checkpoint = 742, ToEnd = 896;

	/// <summary>
	/// Every step of the station sits on the row at y 384, so a step is picked by its x alone;
	/// seconds is how long the engine runs after the click.
	/// </summary>
	static void Click(float x, float seconds) { Engine.Click(x, 384); Engine.Run(seconds); }

	static string Location { get { return GameState.GetCurBG().sceneName; } }

	/// <summary>
	/// Any exception from Cryptoshield becomes null, so a text it refuses simply compares unequal
	/// to the expected value and doesn't end the test with an error.
	/// </summary>
	static string Decode(string text, bool simpleKey = false)
	{
		try { return Cryptoshield.DecodeString(text, simpleKey); }
		catch (Exception) { return null; }
	}

	/// <summary>What the game wrote to the console while run ran.</summary>
	static string Logged(Action run)
	{
		// The console writer is swapped for a StringWriter only while run runs; the finally puts
		// the old one back even when run throws.
		TextWriter console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try { run(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	[Fact]
	public void TheNextEpisodeStartsOnlyWhenBought()
	{
		Start();
		Click(NextEpisode, 2);
		Assert.Equal(Scenes.ShopIOS, Location);
		Assert.Equal(2, SaveManager.GetEpisodeNumber(1));
		Assert.False(PlayerPrefs.HasKey("ep1_unlocked"));

		// The flag is stored encoded, and the second Start begins a new game in the same slot
		// while the stored prefs stay, so the same step now passes the purchase check.
		PlayerPrefs.SetString("ep1_unlocked", Cryptoshield.EncodeString("1"));
		Start();
		Click(NextEpisode, 2);
		Assert.Equal(Scenes.Core2, Application.loadedLevelName);
		Assert.Equal(Scenes.Intro2, Location);
		Assert.Equal(new[] { 2, 1, 0 }, GameVariables.Instance.values);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AMovieACheckpointQuitAndTheMainMenuEndSteps()
	{
		Start();
		Click(Cinema, 3);
		// fast-forward held through the trailer: the movie plays, then the credits type on as the button was reset
		string log = Logged(() => { Engine.TouchBegin(50, 50); Engine.Run(2); });
		Assert.Contains("Handheld.PlayFullScreenMovie Video/mp4/ending.mp4", log);
		Assert.Equal(GameState.State.DIALOG, State);
		// Only the start of the line is shown, so the credits are still typing.
		Assert.Contains("Su", Texts());
		Assert.DoesNotContain("Suit yourself.", Texts());
		Engine.TouchEnd();
		Engine.Click(500, 600);
		Engine.Run(1);
		Engine.Click(500, 600);
		Engine.Run(2);

		Click(Notebook, 0.5f);
		GameVariables before = GameVariables.Instance;
		Click(Checkpoint, 2);
		// Assert.True on == rather than Assert.Null: a destroyed Unity object is not a null
		// reference, it only equals null through its overloaded operator.
		Assert.True(before == null);
		Assert.Equal(5, GameVariables.Instance.values[2]);
		Assert.Equal(Scenes.Station, Location);

		Engine.Click(896, 77);
		Assert.True(Engine.HasQuit);
		Engine.Click(Menu, 384);
		Assert.Equal(Scenes.Title, Application.loadedLevelName);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheEndScreenShowsItsTextAndLinks()
	{
		Start();
		Click(ToEnd, 2);
		Assert.Equal("1", Decode(PlayerPrefs.GetString("ff_unlocked_1")));
		Assert.Contains("To be continued...", Texts());
		Assert.Equal(new[] { "facebook", "twitter", "blank" }, Engine.Drawn.Where(d => d.kind == "button" && d.texture != null).Select(d => d.texture.name));
		// Opening a link only writes an OpenURL line to the console, so the click runs inside
		// Logged.
		Assert.Contains("OpenURL: https://www.facebook.com/", Logged(() => Engine.Click(300, 540)));
		Engine.Click(930, 95);
		Assert.Equal(Scenes.Title, Application.loadedLevelName);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CryptoshieldDecodesOnlyItsOwnText()
	{
		foreach (bool simple in new[] { false, true })
			Assert.Equal("1 and more", Decode(Cryptoshield.EncodeString("1 and more", simple), simple));

		string mine = Cryptoshield.EncodeString("1");
		// The private static _id is overwritten so that deviceUniqueIdentifier reports another
		// machine for one encode, then restored at once so the later decodes use this device
		// again.
		FieldInfo id = typeof(SystemInfo).GetField("_id", BindingFlags.NonPublic | BindingFlags.Static);
		string device = SystemInfo.deviceUniqueIdentifier;
		id.SetValue(null, "another machine");
		string theirs = Cryptoshield.EncodeString("1");
		id.SetValue(null, device);
		Assert.NotEqual("1", Decode(theirs));
		char[] c = mine.ToCharArray();
		// Exactly one character changes: it becomes B if it was A, otherwise A.
		c[30] = c[30] == 'A' ? 'B' : 'A';
		Assert.NotEqual("1", Decode(new string(c)));
		// A text encoded with the simple key must not decode to "1" when it is read with the
		// default key.
		Assert.NotEqual("1", Decode(Cryptoshield.EncodeString("1", true)));
	}

	[Fact]
	public void EpisodeBoundsAndFlagsThatAreNoPurchase()
	{
		Start();
		var step = (ScriptNextDialogFrame)Find<ScriptInteractiveObject>("NextEpisode").actions[0];
		EpisodeLocker.LAST_EPISODE = EpisodeLocker.LAST_EP_EN;
		// With the last episode set to LAST_EP_EN, episodes 5 and 6 are both refused: the location
		// stays the station and slot 1 keeps episode 0.
		foreach (int episode in new[] { 5, 6 })
		{
			step.nextEpisode = episode;
			Click(NextEpisode, 1);
			Assert.Equal(Scenes.Station, Location);
		}
		Assert.Equal(0, SaveManager.GetEpisodeNumber(1));

		step.nextEpisode = 3;
		// A flag encoded with the simple key is not taken as a purchase, so the step still leads
		// to the shop.
		PlayerPrefs.SetString("ep3_unlocked", Cryptoshield.EncodeString("1", true));
		Click(NextEpisode, 2);
		Assert.Equal(Scenes.ShopIOS, Location);

		Start();
		// A flag that isn't encoded at all is refused as well, and is then stored again as an
		// encoded "0".
		PlayerPrefs.SetString("ep1_unlocked", "#not a flag#");
		Click(NextEpisode, 2);
		Assert.Equal(Scenes.ShopIOS, Location);
		Assert.Equal("0", Decode(PlayerPrefs.GetString("ep1_unlocked")));

		var unlock = new GameObject("Unlock").AddComponent<UnlockFastForward>();
		// Of episodes 0, 5 and 6, the assertion below expects a fast-forward flag to be stored for
		// 5 alone.
		foreach (int episode in new[] { 0, 5, 6 })
		{
			unlock.episode = episode;
			unlock.ApplyCondition();
		}
		Assert.Equal(new[] { false, true, false }, new[] { 0, 5, 6 }.Select(e => PlayerPrefs.HasKey("ff_unlocked_" + e)));
		Assert.Empty(Engine.Errors);
	}
}
