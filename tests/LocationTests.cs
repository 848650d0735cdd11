/*
 * Checks how the game enters, fades between, preloads and unloads locations, and how clicks,
 * conditions and the eye button behave inside a location, by loading core scenes and driving the
 * engine frame by frame. The helpers find objects by name in the current location's hierarchy and
 * turn their world positions into GUI clicks. RunUntil and Talk advance time in fixed steps, so
 * the assertions depend on the example scenes' timings. Every test ends by requiring that the
 * engine recorded no errors, except the loader test, which expects exactly one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LocationTests : GameTest
{
	/// <summary>
	/// The base constructor runs first, so the location scenes are registered after the engine
	/// reset and the standard registration, and can replace scenes registered there.
	/// </summary>
	public LocationTests() { Scenes.RegisterLocations(); }

	/// <summary>
	/// Depth-first search in the order of the children, returning the first transform with that
	/// name, the root included, or null when none has it.
	/// </summary>
	static Transform Named(Transform t, string name)
	{
		if (t.name == name) return t;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform found = Named(t.GetChild(i), name);
			if (found != null) return found;
		}
		return null;
	}

	/// <summary>Clicks the object of the current location at a world offset from its centre.</summary>
	static void ClickOn(string name, float dx = 0)
	{
		// WorldToScreenPoint measures y from the bottom of the screen, while Engine.Click takes
		// GUI coordinates from the top, so y is flipped against Screen.height.
		Vector3 p = Camera.main.WorldToScreenPoint(Named(GameState.GetCurBG().transform, name).position + new Vector3(dx, 0, 0));
		Engine.Click(p.x, Screen.height - p.y);
	}

	static void RunUntil(System.Func<bool> done)
	{
		// Stops after 90 frames even if the condition never holds, so a broken load cannot hang
		// the test; the assertions that follow then fail instead.
		for (int i = 0; i < 90 && !done(); i++) Engine.Frame();
	}

	static bool On(string name) { return Named(GameState.GetCurBG().transform, name).gameObject.activeInHierarchy; }
	/// <summary>
	/// Variable slot 1 is the one these scenes' actions count up, so the click tests read it
	/// directly instead of going by name.
	/// </summary>
	static int DoorKnown { get { return GameVariables.Instance.values[1]; } }
	static Vector3 Cam { get { return Camera.main.transform.position; } }

	/// <summary>How many marks the GUI drew over interactive objects.</summary>
	static int Marks()
	{
		// A drawn item counts as a mark when its texture is the customMark of any interactive
		// object currently in the scene.
		return Engine.Drawn.Count(d => Object.FindObjectsOfType(typeof(ScriptInteractiveObject)).Any(o => ((ScriptInteractiveObject)o).customMark == d.texture));
	}

	/// <summary>Clicks through the one-line dialog that the object opens.</summary>
	static void Talk(string name)
	{
		ClickOn(name);
		// Three seconds lets the dialog open and its line type out; the first click finishes the
		// line, the second moves past it, and the last frame applies the step that follows.
		Engine.Run(3f);
		Engine.Click(500, 600);
		Engine.Run(0.5f);
		Engine.Click(500, 600);
		Engine.Frame();
	}

	[Fact]
	public void ANewGameLoadsItsStartingLocationOrOnceTheEpisodeIntro()
	{
		Engine.LoadScene(Scenes.Core);
		var frames = new List<int>();
		// One drawn texture per loading frame is recorded as its index in the loading screen's
		// images, for at most 30 frames or until a location is current; each of those frames must
		// be in LOADING.
		for (Engine.Frame(); GameState.GetCurBG() == null && frames.Count < 30; Engine.Frame())
		{
			Assert.Equal(GameState.State.LOADING, State);
			frames.Add(System.Array.IndexOf(LoadingGUI.Instance.imgs, Engine.Drawn.Single(d => d.kind == "texture").texture));
		}
		// The loading images are expected to advance 0, 0, 2, 3, 3 over five frames, skipping
		// index 1.
		Assert.Equal(new[] { 0, 0, 2, 3, 3 }, frames);
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.Equal(Scenes.Street, GameState.GetCurBG().sceneName);

		// With the flag set, the intro core goes to the yard first; loading the same core again
		// goes straight to the street, so the intro plays only once.
		SaveManager.needEpIntro = true;
		Engine.LoadScene(Scenes.CoreIntro);
		Engine.Run(1f);
		Assert.Equal(Scenes.Yard, GameState.GetCurBG().sceneName);
		Assert.Equal(new Vector3(40, 0, -10), Cam);
		Engine.LoadScene(Scenes.CoreIntro);
		Engine.Run(1f);
		Assert.Equal(Scenes.Street, GameState.GetCurBG().sceneName);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ADialogStepMovesToTheSpawnPointOfALocationItLoads()
	{
		Engine.LoadScene(Scenes.CoreYard);
		Engine.Run(1f);
		ScriptSceneController yard = GameState.GetCurBG();
		Transform step = Named(yard.transform, "Next");
		Transform frame = step.parent;
		Talk("Gate");
		Assert.Equal(GameState.State.LOADING, State);
		Assert.Null(GameState.GetActiveDialog());
		// While the next location loads, the dialog is closed and the step has been taken out of
		// its frame; the shop is not yet known to the loader.
		Assert.Null(step.parent);
		Assert.Null(LevelLoader.Instance.GetBG(Scenes.Shop));

		Engine.Run(1f);
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.Equal(Scenes.Shop, GameState.GetCurBG().sceneName);
		Assert.Equal(new Vector3(81, 0.5f, -10), Cam);
		Assert.False(yard.gameObject.activeSelf);
		// After the move the step is back under its frame, and the shop was built once.
		Assert.Equal(frame, step.parent);
		Assert.True(ObjectHint.Instance.enabled && ScriptInventory.Instance.enabled);
		Assert.Equal(1, Scenes.ShopBuilds);
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(true, 1f)]
	[InlineData(false, 2f)]
	public void AFadeInShowsTheNewLocationOverTheOldOneWhichGoesAtTheEndUnlessListed(bool shopListsYard, float time)
	{
		// In the false case the shop is re-registered with a preload list naming only the street;
		// the true case keeps the shop as it is normally registered.
		if (!shopListsYard)
			Engine.RegisterScene(Scenes.Shop, () =>
			{
				Scenes.BuildShop();
				GameObject.Find(Scenes.Shop).GetComponentInChildren<ScriptSceneController>().locationsToPreload =
					new PreloadList { locs = new[] { new LocationToPreload { locationName = Scenes.Street } } };
			});
		Engine.LoadScene(Scenes.CoreYard);
		Engine.Run(1f);
		ScriptSceneController yard = GameState.GetCurBG();
		Named(yard.transform, "FadeIn").GetComponent<LocationFadeIn>().time = time;
		ClickOn("Window");
		RunUntil(() => State == GameState.State.CUTSCENE);
		Material layer = LevelLoader.Instance.GetBG(Scenes.Shop).layers[0].GetComponent<Renderer>().sharedMaterial;
		Engine.Run(time / 2);
		Assert.InRange(layer.color.a, 0.3f, 0.7f);
		// Both ranges hold at half the fade's time for either duration, since the layer's alpha
		// and the camera move follow the fade's progress rather than a fixed speed.
		Assert.InRange(Cam.x, 50f, 72f);	// half way, whatever the fade's time
		Assert.Equal(Scenes.Shop, GameState.GetCurBG().sceneName);
		Assert.True(yard != null && yard.gameObject.activeSelf);

		Engine.Run(time);
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.Equal(1f, layer.color.a);
		Assert.Equal(new Vector3(81, 0.5f, -10), Cam);
		if (shopListsYard)
		{
			Assert.False(yard.gameObject.activeSelf);
			Assert.Equal(yard, LevelLoader.Instance.GetBG(Scenes.Yard));
		}
		else
		{
			// The yard compares equal to null under the engine's object equality, so it was
			// destroyed once the fade ended; the street it listed is preloaded within 2.5 seconds.
			Assert.True(yard == null);
			Assert.Null(LevelLoader.Instance.GetBG(Scenes.Yard));
			Engine.Run(2.5f);
			Assert.NotNull(LevelLoader.Instance.GetBG(Scenes.Street));
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ALocationPreloadsItsListOneAtATimeAndMovingThereLoadsNothingAgain()
	{
		Engine.LoadScene(Scenes.CoreYard);
		// Setting this variable before the location appears changes what the yard offers from the
		// start.
		GameVariables.Instance.values[2] = 1;
		RunUntil(() => GameState.GetCurBG() != null);
		// With the state held in CUTSCENE for three seconds, the shop is preloaded but the street
		// is not; the street follows within 2.5 seconds of returning to NEUTRAL and stays
		// inactive.
		GameState.SetState(GameState.State.CUTSCENE);
		Engine.Run(3f);
		ScriptSceneController shop = LevelLoader.Instance.GetBG(Scenes.Shop);
		Assert.NotNull(shop);
		Assert.Null(LevelLoader.Instance.GetBG(Scenes.Street));
		GameState.SetState(GameState.State.NEUTRAL);
		Engine.Run(2.5f);
		ScriptSceneController street = LevelLoader.Instance.GetBG(Scenes.Street);
		Assert.NotNull(street);
		Assert.False(street.gameObject.activeSelf);

		Talk("Gate");
		Engine.Run(1f);
		// Moving to the preloaded shop reuses the same instance, and the street, which the shop
		// does not keep, is destroyed.
		Assert.Equal(shop, GameState.GetCurBG());
		Assert.True(street == null);
		Assert.Null(LevelLoader.Instance.GetBG(Scenes.Street));
		ClickOn("Exit");
		Engine.Run(1f);
		Assert.Equal(Scenes.Yard, GameState.GetCurBG().sceneName);
		// Going to the shop and back to the yard built each of them only once.
		Assert.Equal(1, Scenes.ShopBuilds);
		Assert.Equal(1, Scenes.YardBuilds);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AClickInNeutralRunsTheFirstPassingActionOfTheNearestOrPriorObject()
	{
		Engine.LoadScene(Scenes.CoreShop);
		Engine.Run(1f);
		// Clicks left and right of an object's centre pick different actions: each click on Crate
		// and Poster adds one, and Sign brings the count to 8, while Chest leaves it unchanged.
		ClickOn("Crate", -0.8f);
		Assert.Equal(1, DoorKnown);
		ClickOn("Crate", 0.2f);
		Assert.Equal(2, DoorKnown);
		ClickOn("Poster", -0.8f);
		Assert.Equal(3, DoorKnown);
		ClickOn("Poster", 0.2f);
		Assert.Equal(4, DoorKnown);
		ClickOn("Sign");
		Assert.Equal(8, DoorKnown);
		ClickOn("Chest");
		Assert.Equal(8, DoorKnown);
		// After the clerk has been clicked, the same click on the crate no longer changes the
		// count.
		ClickOn("Clerk");
		Engine.Run(1f);
		ClickOn("Crate", -0.8f);
		Assert.Equal(8, DoorKnown);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ObjectsImagesAndAnimationsFollowTheirConditionsAndHideOnTheirDialog()
	{
		Engine.LoadScene(Scenes.CoreShop);
		Engine.Run(1f);
		var chest = Named(GameState.GetCurBG().transform, "Chest").GetComponent<ScriptInteractiveObject>();
		// Puts an empty slot first in the chest's animations, so the test also requires a null
		// entry to be passed over without errors.
		chest.animations = new AnimationPlayer[] { null }.Concat(chest.animations).ToArray(); // an empty slot
		Assert.False(On("Chest"));
		// The chest, its closed image and its glow appear in the frame after this variable becomes
		// 1; clicking it sets the count to 7 and, 0.2 seconds later, swaps to the open image and
		// the dust.
		GameVariables.Instance.values[2] = 1;
		Engine.Frame();
		Assert.True(On("Chest") && On("Shut") && On("Glow"));
		Assert.False(On("Open") || On("Dust"));
		ClickOn("Chest");
		Assert.Equal(7, DoorKnown);
		Engine.Run(0.2f);
		Assert.True(On("Open") && On("Dust"));
		Assert.False(On("Shut") || On("Glow"));

		ClickOn("Clerk");
		Engine.Run(1f);
		Assert.Equal(GameState.State.DIALOG, State);
		// The face stays hidden while the clerk's dialog is open and shows again once the state is
		// back to NEUTRAL.
		Assert.False(On("Face"));
		Engine.Click(500, 600);
		Engine.Run(0.5f);
		Engine.Click(500, 600);
		Engine.Run(1f);
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.True(On("Face"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheEyeButtonMarksTheObjectsOfTheLocationAndOfACloseup()
	{
		Engine.LoadScene(Scenes.CoreShop);
		Engine.Run(1f);
		Assert.Equal(0, Marks());
		// The eye button is a toggle: the first press marks the 8 interactive objects of the shop,
		// each mark drawn over its object's screen point.
		Engine.Click(998, 100);
		Engine.Frame();
		Assert.Equal(8, Marks());
		Transform crate = Named(GameState.GetCurBG().transform, "Crate");
		Vector3 p = Camera.main.WorldToScreenPoint(crate.position);
		Assert.Contains(Engine.Drawn, d => d.texture == crate.GetComponent<ScriptInteractiveObject>().customMark && d.rect.Contains(new Vector2(p.x, Screen.height - p.y)));

		ClickOn("Showcase");
		Engine.Run(2f);
		Assert.Equal(GameState.State.CLOSEUP, State);
		// In the showcase close-up only the close-up's one object is marked, and pressing the
		// button again clears the marks.
		Assert.Equal(1, Marks());
		Engine.Click(998, 100);
		Engine.Frame();
		Assert.Equal(0, Marks());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheLoaderLoadsNoNameTwiceAtOnceAndNoEmptyName()
	{
		Start();
		LevelLoader loader = LevelLoader.Instance;
		// Loading with an empty name starts nothing, so the state does not leave NEUTRAL.
		loader.StartCoroutine(loader.LoadLevel("", false));
		loader.StartCoroutine(loader.LoadLevelAsync(""));
		Assert.Equal(GameState.State.NEUTRAL, State);

		loader.StartCoroutine(loader.LoadLevel(Scenes.Shop, false));
		loader.StartCoroutine(loader.LoadLevel(Scenes.Shop, false));
		loader.StartCoroutine(loader.LoadLevelAsync(Scenes.Shop));
		// Asking for a name that is already loading gives exactly one ArgumentException at once,
		// and the shop is still built only once.
		Assert.Contains("ArgumentException", Assert.Single(Engine.Errors));
		Engine.Run(1f);
		Assert.Equal(1, Scenes.ShopBuilds);
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.NotNull(loader.GetBG(Scenes.Shop));

		// a location still loading is not unloaded: its load ends as usual
		GameState.GetCurBG().locationsToPreload = new PreloadList { locs = new LocationToPreload[0] };
		loader.StartCoroutine(loader.LoadLevel(Scenes.Yard, false));
		loader.UnloadLevel(Scenes.Yard);
		Engine.Run(1f);
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.NotNull(loader.GetBG(Scenes.Yard));
		// The only error is still the one from the duplicate load above.
		Assert.Single(Engine.Errors);
	}

	[Fact]
	public void AStepIntoALocationStillLoadingGivesUpAndLeavesTheStepWhereItWas()
	{
		Engine.LoadScene(Scenes.CoreYard);
		Engine.Run(1f);
		Transform step = Named(GameState.GetCurBG().transform, "Next");
		Transform frame = step.parent;
		ClickOn("Gate");
		Engine.Run(3f);
		Engine.Click(500, 600);
		Engine.Run(0.5f);
		// Starts loading the shop before the dialog moves on, so the step meets a location that is
		// still loading.
		LevelLoader.Instance.StartCoroutine(LevelLoader.Instance.LoadLevelAsync(Scenes.Shop)); // as the preloader would
		Engine.Click(500, 600);
		Engine.Run(0.5f);
		Assert.Equal(GameState.State.NEUTRAL, State);
		// The step gave up: the dialog closed back to NEUTRAL, the step is back in its frame and
		// the yard is still the current location.
		Assert.Equal(frame, step.parent);
		Assert.Equal(Scenes.Yard, GameState.GetCurBG().sceneName);
		Assert.Empty(Engine.Errors);
	}
}
