// More locations for the example: a yard and a shop that lead to each other, and core scenes that
// start in them. The yard preloads the shop and the street when gold is at least 1; the shop
// preloads the yard.
using System;
using UnityEngine;

public static partial class Scenes
{
	public const string Yard = "loc_yard";
	public const string Shop = "loc_shop";
	/// <summary>The core scene starting in the yard, in the shop, and in the street or the yard for an episode intro.</summary>
	public const string CoreYard = "00_core_yard", CoreShop = "00_core_shop", CoreIntro = "00_core_intro";

	/// <summary>How many times each location scene was built.</summary>
	public static int YardBuilds, ShopBuilds;

	public static void RegisterLocations()
	{
		YardBuilds = ShopBuilds = 0;
		Engine.RegisterScene(Yard, BuildYard);
		Engine.RegisterScene(Shop, BuildShop);
		Engine.RegisterScene(CoreYard, () => { BuildCore(); Starter().startingLoc = Yard; });
		Engine.RegisterScene(CoreShop, () => { BuildCore(); Starter().startingLoc = Shop; });
		Engine.RegisterScene(CoreIntro, () => { BuildCore(); Starter().startingLocForEpIntro = Yard; });
	}

	static ScriptSceneStarter Starter() { return GameObject.Find("StartingState").GetComponent<ScriptSceneStarter>(); }

	static void AddSpawn(ScriptSceneController bg, Vector3 pos)
	{
		Array.Resize(ref bg.spawnPoints, bg.spawnPoints.Length + 1);
		bg.spawnPoints[bg.spawnPoints.Length - 1] = Obj("Spawn", bg.transform, null, pos).transform;
	}

	/// <summary>A step that sets a variable, for an interactive object's actions.</summary>
	public static ScriptNextDialogFrame Sets(Transform parent, string variable, int value)
	{
		ScriptNextDialogFrame next = Next(parent, "Set " + variable + " " + value);
		next.effect = Add<ScriptConditionSet>(next.gameObject, s => { s.Variable = variable; s.Value = value; s.singleTime = false; s.silent = true; });
		return next;
	}

	static PreloadList Preload(params LocationToPreload[] locs) { return new PreloadList { locs = locs }; }

	// ---- the yard: a gate to the shop through a dialog, a window that fades into the shop ----

	public static void BuildYard()
	{
		YardBuilds++;
		ScriptSceneController bg = Location(Yard, 40);
		ScriptConditionCheck rich = IfVar(bg.transform.parent, "gold", ScriptConditionCheckVariableDigit.CheckType.ValueGreaterOrEqual, 1);
		bg.locationsToPreload = Preload(new LocationToPreload { locationName = Shop, condition = rich }, new LocationToPreload { locationName = Street, condition = rich });
		ScriptLayer layer = Layer(bg);

		// The gate: a line, then the way to the shop's second spawn point.
		ScriptInteractiveObject gate = Interactive(layer, "Gate", new Vector3(-4, 0, -1));
		ScriptDialogHolder dlg = Dialog(bg.transform, "GateDialog");
		ScriptNextDialogFrame go;
		dlg.startingFrame = new ScriptDialogBaseRootItem[] { Reply(dlg, "Line", "door_line", out go) };
		go.location = Shop;
		go.spawnPoint = 1;
		Opens(gate, dlg);

		// The window: a cutscene that fades the shop in.
		ScriptInteractiveObject window = Interactive(layer, "Window", new Vector3(4, 0, -1));
		var cut = Add<Cutscene>(Obj("FadeToShop", bg.transform));
		var ev = Add<CutsceneEvent>(Obj("Fade", cut.transform));
		var fade = Add<LocationFadeIn>(Obj("FadeIn", ev.transform), f => { f.location = Shop; f.time = 1; f.useNewLocSpawn = true; f.spawnPt = 1; });
		ev.modifiers = new ScriptConditionModify[] { fade };
		cut.events = new[] { ev };
		window.actions = new ScriptNextBase[] { Next(window.transform, "Watch", n => n.cutscene = cut) };
	}

	// ---- the shop: objects to click, a showcase closeup and the way back to the yard ----

	public static void BuildShop()
	{
		ShopBuilds++;
		ScriptSceneController bg = Location(Shop, 80);
		AddSpawn(bg, new Vector3(1, 0.5f, 0));
		bg.locationsToPreload = Preload(new LocationToPreload { locationName = Yard });
		ScriptLayer layer = Layer(bg);

		ScriptInteractiveObject exit = Interactive(layer, "Exit", new Vector3(-5, 2, -1));
		exit.actions = new ScriptNextBase[] { Next(exit.transform, "Out", n => n.location = Yard) };

		// Overlapping pairs: the nearer cat wins over the crate, the note's priority over the poster.
		ScriptInteractiveObject crate = Interactive(layer, "Crate", new Vector3(-1, -3, -1));
		crate.actions = new ScriptNextBase[] { Sets(crate.transform, "door_known", 1) };
		ScriptInteractiveObject cat = Interactive(layer, "Cat", new Vector3(-0.5f, -3, -2));
		cat.actions = new ScriptNextBase[] { Sets(cat.transform, "door_known", 2) };
		ScriptInteractiveObject poster = Interactive(layer, "Poster", new Vector3(3, -3, -1));
		poster.actions = new ScriptNextBase[] { Sets(poster.transform, "door_known", 3) };
		ScriptInteractiveObject note = Interactive(layer, "Note", new Vector3(3.5f, -3, -1));
		note.actions = new ScriptNextBase[] { Sets(note.transform, "door_known", 4) };
		note.colliderPriority = 1;

		// The sign's first action is for the yard, its second for outside the shop, its third for the shop.
		ScriptInteractiveObject sign = Interactive(layer, "Sign", new Vector3(1, 2, -1));
		ScriptNextDialogFrame inYard = Sets(sign.transform, "door_known", 5), notHere = Sets(sign.transform, "door_known", 6), here = Sets(sign.transform, "door_known", 8);
		Where(inYard.transform, Yard, CheckLocation.Type.INSIDE);
		Where(notHere.transform, Shop, CheckLocation.Type.OUTSIDE);
		Where(here.transform, "LOC_SHOP", CheckLocation.Type.INSIDE);
		Where(here.transform, Yard, CheckLocation.Type.OUTSIDE);
		sign.actions = new ScriptNextBase[] { inYard, notHere, here };

		// The chest is there only with gold; its lid and its animation follow door_known.
		ScriptInteractiveObject chest = Interactive(layer, "Chest", new Vector3(-4.5f, -3, -1));
		IfVar(chest.transform, "gold", ScriptConditionCheckVariableDigit.CheckType.ValueGreaterOrEqual, 1);
		chest.actions = new ScriptNextBase[] { Sets(chest.transform, "door_known", 7) };
		var shut = Add<ItemImage>(Obj("Shut", chest.transform));
		IfVar(shut.transform, "door_known", ScriptConditionCheckVariableDigit.CheckType.ValueEqual, 0);
		chest.objImage = new[] { shut, Add<ItemImage>(Obj("Open", chest.transform)) };
		var glow = Add<AnimationPlayer>(Obj("Glow", chest.transform), a => a.animations = Frames(chest.transform));
		IfVar(glow.transform, "door_known", ScriptConditionCheckVariableDigit.CheckType.ValueEqual, 0);
		chest.animations = new[] { glow, Add<AnimationPlayer>(Obj("Dust", chest.transform), a => a.animations = Frames(chest.transform)) };

		// The clerk hides while his dialog runs.
		ScriptInteractiveObject clerk = Interactive(layer, "Clerk", new Vector3(5, 2, -1));
		clerk.hideOnDialog = true;
		clerk.objImage = new[] { Add<ItemImage>(Obj("Face", clerk.transform)) };
		ScriptDialogHolder talk = Dialog(bg.transform, "ClerkDialog");
		ScriptNextDialogFrame close;
		talk.startingFrame = new ScriptDialogBaseRootItem[] { Reply(talk, "Line", "answer_nothing", out close) };
		Opens(clerk, talk);

		// The showcase opens a closeup that holds a ring.
		ScriptInteractiveObject showcase = Interactive(layer, "Showcase", new Vector3(-2.5f, 2, -1));
		var closeup = Add<ItemCloseUp>(Obj("ShowcaseCloseUp", bg.transform, null, new Vector3(0, 0, -3)));
		GameObject ring = Obj("Ring", closeup.transform, null, new Vector3(1, 0, -0.5f));
		Add<BoxCollider>(ring).size = new Vector3(1, 1, 0.1f);
		Add<ScriptInteractiveObject>(ring);
		showcase.actions = new ScriptNextBase[] { Next(showcase.transform, "Look", n => n.itemToShow = closeup) };
	}

	static void Where(Transform parent, string location, CheckLocation.Type type)
	{
		Add<CheckLocation>(Obj("Where " + location, parent), c => { c.location = location; c.type = type; });
	}

	static AnimationToPlay[] Frames(Transform parent)
	{
		var frames = Add<FramedAnimation>(Obj("Frames", parent), f => f.frames = Blanks(2));
		return new[] { new AnimationToPlay { animation = frames } };
	}
}
