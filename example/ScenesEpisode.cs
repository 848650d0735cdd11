// The end of the example's episode: a station whose steps lead to the next episode, a movie, a
// checkpoint, the main menu, the end screen and out of the game; the end screen's location; the shop,
// and the second episode's core scene with its intro location.
using UnityEngine;

public static partial class Scenes
{
	public const string Station = "loc_station";
	public const string End = "loc_end";
	public const string ShopIOS = "Shop_iOS";
	public const string Core2 = "00_core_ep2";
	public const string Intro2 = "loc_ep2_intro";

	/// <summary>Registers the core starting at the station, the episode's other scenes and the main menu.</summary>
	public static void RegisterEpisodes()
	{
		Engine.RegisterScene(Core, () => { BuildCore(); GameObject.Find("StartingState").GetComponent<ScriptSceneStarter>().startingLoc = Station; });
		Engine.RegisterScene(Core2, () => { BuildCore(); GameObject.Find("StartingState").GetComponent<ScriptSceneStarter>().startingLocForEpIntro = Intro2; });
		Engine.RegisterScene(Station, BuildStation);
		Engine.RegisterScene(End, BuildEnd);
		Engine.RegisterScene(ShopIOS, () => Location(ShopIOS, 200));
		Engine.RegisterScene(Intro2, () => Location(Intro2, 240));
	}

	public static void BuildStation()
	{
		ScriptSceneController bg = Location(Station, 160);
		ScriptLayer layer = Layer(bg);

		// the next episode; it marks the door known at its end
		ScriptNextDialogFrame next = Step(layer, "NextEpisode", -5, n => n.nextEpisode = 2);
		Add<ScriptConditionSet>(Obj("Known", next.transform), s => { s.Variable = "door_known"; s.Value = 1; });
		Step(layer, "Menu", -3, n => n.mainMenu = true);

		// a trailer, the movie, then the credits
		ScriptInteractiveObject cinema = Interactive(layer, "Cinema", new Vector3(-1, 0, -1));
		ScriptDialogHolder dlg = Dialog(bg.transform, "CinemaDialog");
		ScriptNextDialogFrame movie, end;
		ScriptDialogFrameReply credits = Reply(dlg, "Credits", "answer_nothing", out end);
		dlg.startingFrame = new ScriptDialogBaseRootItem[] { Reply(dlg, "Trailer", "door_line", out movie) };
		movie.movie = "ending";
		movie.nextFrame = credits;
		Opens(cinema, dlg);

		// the notebook sets gold and saves a checkpoint, which the next step loads
		ScriptNextDialogFrame notebook = Step(layer, "Notebook", 1, null);
		Add<ScriptConditionSet>(Obj("Gold", notebook.transform), s => { s.Variable = "gold"; s.Value = 5; });
		Add<Checkpoint>(Obj("Checkpoint", notebook.transform));
		Step(layer, "Checkpoint", 3, n => n.loadCheckpoint = true);

		// the end of the episode unlocks its fast-forward
		Add<UnlockFastForward>(Obj("Unlock", Step(layer, "ToEnd", 5, n => n.location = End).transform), u => u.episode = 1);
		Step(layer, "Quit", 5, n => n.quit = true).transform.parent.localPosition = new Vector3(5, 3.5f, -1);
	}

	/// <summary>The end screen: its text by ID from the location's texts, and two social buttons of three.</summary>
	public static void BuildEnd()
	{
		ScriptSceneController bg = Location(End, 280);
		bg.transform.parent.GetComponent<LocationParams>().locationTextName = End;
		Add<TBCScreen>(bg.gameObject, t =>
		{
			t.textID = "tbc";
			t.facebookIcon = new Texture2D(1, 1) { name = "facebook" };
			t.twitterIcon = new Texture2D(1, 1) { name = "twitter" };
		}).vkIcon = null;
	}
}
