// Cutscenes, screen and camera effects, animations and overlays, built into the location on Scenes'
// helpers: what a location's scene file would hold for them. A text id with no text shows as it is.
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>An animation of n blank frames (named name0, name1...) of the given size.</summary>
	public static FramedAnimation Frames(Transform parent, string name, int n, float fps, int size = 64)
	{
		return Add<FramedAnimation>(Obj(name, parent), a =>
		{
			a.frames = new Texture2D[n];
			for (int i = 0; i < n; i++) a.frames[i] = new Texture2D(size, size) { name = name + i };
			a.fps = fps;
		});
	}

	public static AnimationToPlay Play(FramedAnimation anim, int replays = 1)
	{
		return new AnimationToPlay { animation = anim, numberOfReplays = replays };
	}

	/// <summary>An animation player (GUI, mesh...) playing the given animations in order.</summary>
	public static T Player<T>(Transform parent, string name, params AnimationToPlay[] anims) where T : AnimationPlayer
	{
		GameObject go = Obj(name, parent);
		if (typeof(MeshAnimationPlayer).IsAssignableFrom(typeof(T)))
			Add<MeshRenderer>(go).sharedMaterial = new Material { name = name };
		return Add<T>(go, p => p.animations = anims);
	}

	/// <summary>A screen fade: darkening, or lightening when darken is false.</summary>
	public static FadeInOut Fade(Transform parent, string name, bool darken, float time, params ScriptNextDialogFrame[] actions)
	{
		return Add<FadeInOut>(Obj(name, parent), f => { f.zatemnenie = darken; f.time = time; f.actions = actions; });
	}

	/// <summary>An event of the cutscene: its modifiers applied and its actions enabled when it starts.</summary>
	public static CutsceneEvent Event(Cutscene cs, string name, ScriptConditionModify[] modifiers, params ScriptCondtionalEntityBase[] actions)
	{
		var ev = Add<CutsceneEvent>(Obj(name, cs.transform), e => { e.modifiers = modifiers ?? new ScriptConditionModify[0]; e.actions = actions; });
		int n = cs.events == null ? 0 : cs.events.Length;
		Array.Resize(ref cs.events, n + 1);
		cs.events[n] = ev;
		return ev;
	}

	/// <summary>A frame of one line that runs inside a cutscene, closed by a click.</summary>
	public static CutsceneDialogFrame CutsceneLine(Transform parent, string name, string text)
	{
		var frame = Add<CutsceneDialogFrame>(Obj(name, parent));
		Text(frame.transform, text);
		Next(frame.transform);
		return frame;
	}

	/// <summary>
	/// The street's projector (at 512, 154 on screen): a click on it plays the cutscene "Intro" of four
	/// events: the screen lightens, a reel plays, a line is said and a choice is made. It ends by
	/// opening the door's dialog if the door was chosen, the stranger's otherwise.
	/// </summary>
	public static Cutscene BuildIntro(ScriptSceneController bg)
	{
		ScriptInteractiveObject projector = Interactive(bg.GetComponentInChildren<ScriptLayer>(), "Projector", new Vector3(0, 3, -1));
		Cutscene cs = Add<Cutscene>(Obj("Intro", bg.transform));
		Event(cs, "Dawn", new ScriptConditionModify[] { Fade(cs.transform, "Lighten", false, 1f) });
		Event(cs, "Film", null, Player<GUIAnimationPlayer>(cs.transform, "Reel", Play(Frames(cs.transform, "reel", 4, 10f), 2)));
		Event(cs, "Talk", null, CutsceneLine(cs.transform, "Line", "What a film."));
		var choice = Add<CutsceneDialogFrameSelect>(Obj("Choice", cs.transform));
		Text(choice.transform, "Where now?");
		foreach (string way in new[] { "The door", "Away" })
		{
			var opt = Add<ScriptDialogPlayerChoose>(Obj(way, choice.transform), o => { o.Text = way; o.priority = way.Length; });
			opt.nexts = new ScriptNextBase[] { Next(opt.transform) };
			if (way == "The door") SetVar(opt.transform, "door_known", 1);
		}
		Event(cs, "Ask", null, choice);
		ScriptNextDialogFrame toDoor = Next(cs.transform, "ToDoor", n => n.nextDialog = GameObject.Find("DoorDialog").GetComponent<ScriptDialogHolder>());
		IfVar(toDoor.transform, "door_known", ScriptConditionCheckVariableDigit.CheckType.ValueEqual, 1);
		cs.actions = new[] { toDoor, Next(cs.transform, "ToStranger", n => n.nextDialog = GameObject.Find("StrangerDialog").GetComponent<ScriptDialogHolder>()) };
		projector.actions = new ScriptNextBase[] { Next(projector.transform, "Run", n => n.cutscene = cs) };
		return cs;
	}

	/// <summary>
	/// The street's lamp (where the projector would be): a click darkens the screen; then the cutscene
	/// "Wake" lightens it, opens the eyes (blurred) and says a line under a flash.
	/// </summary>
	public static Cutscene BuildWake(ScriptSceneController bg)
	{
		ScriptInteractiveObject lamp = Interactive(bg.GetComponentInChildren<ScriptLayer>(), "Lamp", new Vector3(0, 3, -1));
		Cutscene cs = Add<Cutscene>(Obj("Wake", bg.transform));
		Event(cs, "Light", new ScriptConditionModify[] { Fade(cs.transform, "Lighten", false, 1f) });
		Event(cs, "Open", new ScriptConditionModify[] { Add<EyesOpenCloseEffect>(Obj("Eyes", cs.transform), e => { e.blur = e.shutdownBlur = true; e.time = 1; }) });
		CutsceneDialogFrame line = CutsceneLine(cs.transform, "Line", "Ouch.");
		var flash = Add<TextEffect>(Obj("Flash", line.transform.GetChild(0)));
		Add<Flash>(flash.gameObject, f => f.time = 1);
		line.GetComponentInChildren<ScriptDialogTextBoxed>().textEffects = new[] { flash };
		Event(cs, "Talk", null, line);
		FadeInOut dark = Fade(bg.transform, "Darken", true, 1f, Next(lamp.transform, "Wake", n => n.cutscene = cs));
		lamp.actions = new ScriptNextBase[] { Next(lamp.transform, "Run", n => n.effect = dark) };
		return cs;
	}

	/// <summary>The lights that ScriptHighlight and ScriptChangeEnvironmentalLight find by name.</summary>
	public static void Lights()
	{
		Add<Light>(Obj("Main Light", null, "Light"));
		Add<Light>(Obj("Spot Light", null, "Light"));
	}

	/// <summary>
	/// The street's animations: the door knocks on and on (an animation of the content bundle "anims"),
	/// a face plays in the door's line (an intro, talking, then idle) and a click on the stranger plays
	/// the cutscene "Walk", where a road's textures scroll and sway with the steps.
	/// </summary>
	public static void BuildAnimations(ScriptSceneController bg)
	{
		BundleManager.AddContentBundle("anims", new AssetBundle(new System.Collections.Generic.Dictionary<string, UnityEngine.Object> { { "knock", Frames(null, "knock", 2, 10) } }));
		var door = GameObject.Find("Door").GetComponent<ScriptInteractiveObject>();
		door.animations = new AnimationPlayer[] { Player<MeshAnimationPlayer>(door.transform, "Knock", new AnimationToPlay { animName = "knock", numberOfReplays = 0 }) };
		Transform line = GameObject.Find("Line").transform;
		Player<GUIAnimationPlayer>(line, "Face", Play(Frames(line, "intro", 2, 10)), Play(Frames(line, "talk", 2, 10)), Play(Frames(line, "idle", 1, 10))).fadeIn = true;
		Cutscene cs = Add<Cutscene>(Obj("Walk", bg.transform));
		GameObject road = Obj("Road", cs.transform);
		Add<MeshRenderer>(road).sharedMaterials = new[] { new Material { name = "far" }, new Material { name = "near" } };
		var scroll = Add<LoopMeshAnimationPlayer>(Obj("Scroll", road.transform), l => l.animationSpeed = new[] { new Vector2(0.5f, 0) });
		var steps = Add<FPCameraMovement>(Obj("Steps", road.transform), f => { f.matInd = 1; f.animationSpeed = new[] { Vector2.zero, new Vector2(2, 2) }; });
		Event(cs, "Go", null, scroll, steps);
		GameObject.Find("Stranger").GetComponent<ScriptInteractiveObject>().actions = new ScriptNextBase[] { Next(bg.transform, "Walk", n => n.cutscene = cs) };
	}

	/// <summary>
	/// The door's line sets an overlay: rain once gold is 1, night otherwise (keeping their aspect); its
	/// end sets gold to 1. The stranger's question sets an overlay of nothing.
	/// </summary>
	public static void BuildOverlays(ScriptSceneController bg)
	{
		Transform line = GameObject.Find("Line").transform;
		Add<SetOverlay>(Obj("Overlay", line), o =>
		{
			o.saveAspect = true;
			var rain = new OverlayItem { check = Add<ScriptConditionCheckVariableDigit>(Obj("gold==1", o.transform), c => { c.VariableToCheck = "gold"; c.VariableComparedTo = 1; }), image = new Texture2D(100, 100) { name = "rain" } };
			o.ovr = new OverlayParams { overlayItems = new[] { rain, new OverlayItem { image = new Texture2D(200, 100) { name = "night" } } } };
		});
		SetVar(line.Find("Next"), "gold", 1);
		Add<SetOverlay>(Obj("NoOverlay", GameObject.Find("Ask").transform));
	}
}
