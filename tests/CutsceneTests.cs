/*
 * Plays cutscenes, the effects on dialog frames, animations and overlays in the street location
 * built by the Scenes helpers. The results are read back from what the engine drew (Engine.Drawn),
 * from the camera and lights, and from the game state. Screens picks the textures that cover the
 * whole 1024×768 screen and returns their alphas, which trace fades and flashes. Tap clicks at
 * (500, 600) and runs the engine on, which moves lines and cutscenes along. Every scenario ends by
 * asserting that the engine logged no errors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CutsceneTests : GameTest
{
	/// <summary>
	/// &amp;&amp; binds tighter than ||, so an item counts if its texture name starts with name or
	/// its text contains it; null textures and texts are passed over.
	/// </summary>
	static bool Drew(string name) { return Engine.Drawn.Any(d => d.texture != null && d.texture.name.StartsWith(name) || d.text != null && d.text.Contains(name)); }
	/// <summary>
	/// Only textures that cover exactly the whole screen count.
	/// </summary>
	static float[] Screens() { return Engine.Drawn.Where(d => d.kind == "texture" && d.rect == new Rect(0, 0, 1024, 768)).Select(d => d.color.a).ToArray(); }
	static void Near(float want, float got, float eps = 0.001f) { Assert.InRange(got, want - eps, want + eps); }
	static void Tap(float wait = 0.5f) { Engine.Click(500, 600); Engine.Run(wait); }

	[Fact]
	public void ACutsceneOfFourEventsPlaysThroughToItsEndAction()
	{
		Cutscene cs = null;
		Scenes.RegisterStreetWith(bg =>
		{
			cs = Scenes.BuildIntro(bg);
			// empty slots, which playing an event and starting one pass over
			CutsceneEvent[] ev = cs.events;
			ev[0].modifiers = ev[0].modifiers.Concat(new ScriptConditionModify[] { null }).ToArray();
			ev[1].actions = new ScriptCondtionalEntityBase[] { null }.Concat(ev[1].actions).ToArray();
			// Five slots with the null at index 3, so the four real events keep their order around
			// the gap.
			cs.events = new[] { ev[0], ev[1], ev[2], null, ev[3] };
		});
		Start();
		Engine.Click(512, 154);
		Assert.Equal(GameState.State.CUTSCENE, State);
		// While it plays, the cutscene has no parent; once it ends, the asserts find it inactive
		// and back under Background.
		Assert.Null(cs.transform.parent);
		Engine.Run(0.5f);
		// One full-screen fade at about half alpha 0.5 s in, gone 0.6 s later.
		Near(0.5f, Screens().Single(), 0.05f);
		Engine.Run(0.6f);
		Assert.Empty(Screens());
		Assert.True(Drew("reel"));
		Engine.Run(1.2f);
		Assert.False(Drew("reel"));
		Assert.True(Drew("Hero"));
		Tap();
		Assert.Contains("What a film.", Texts());
		Tap();
		Tap();
		Assert.Contains("The door|Away", Texts());
		// A click near the top right, after which the asserts expect DoorDialog open and the
		// cutscene finished.
		Engine.Click(800, 60);
		Engine.Run(1.5f);
		Assert.Equal(GameState.State.DIALOG, State);
		Assert.Equal("DoorDialog", GameState.GetActiveDialog().name);
		Assert.False(cs.gameObject.activeSelf);
		Assert.Equal("Background", cs.transform.parent.name);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FadesEyesAndAFlashActAndUndo()
	{
		Scenes.RegisterStreetWith(bg => Scenes.BuildWake(bg));
		Start();
		Engine.Click(512, 154);
		Engine.Run(0.5f);
		Assert.Equal(GameState.State.CUTSCENE, State);
		Near(0.5f, Screens().Single(), 0.05f);
		Engine.Run(0.6f);
		Assert.InRange(Screens().Single(), 0.8f, 1f);
		Engine.Run(1f);
		Assert.Empty(Screens());
		Engine.Run(0.3f);
		BlurEffect blur = BlurEffect.Instance;
		// The blur runs with 20 iterations and spread 0.15, and is off again once Eyes is gone.
		Assert.True(blur.enabled);
		Assert.Equal(20, blur.iterations);
		Near(0.15f, blur.blurSpread);
		Engine.Run(1.5f);
		float flash = Flash.GetCurAlpha();
		Assert.InRange(flash, 0.1f, 0.9f);
		// The flash shows as a full-screen texture at the flash alpha and another texture at 1
		// minus it, for example 0.3 and 0.7.
		Assert.Equal(flash, Screens().Single());
		Assert.Contains(Engine.Drawn, d => d.kind == "texture" && d.color.a == 1 - flash);
		Assert.NotNull(GameObject.Find("Eyes"));
		Engine.Run(1f);
		Assert.Null(GameObject.Find("Eyes"));
		Assert.False(blur.enabled);
		Assert.Equal(0, Flash.GetCurAlpha());
		Assert.Empty(Screens());
		Tap();
		Tap();
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EffectsOnAFrameRunInSequenceThenTogetherAndUndoWhenItCloses()
	{
		Scenes.RegisterStreetWith(bg =>
		{
			Scenes.Lights();
			GameObject line = GameObject.Find("Line");
			line.transform.position = new Vector3(5, 3, 0);
			// The scenario expects the effects on Line to run in the order they are added: the
			// zoom, then a fixed 1 s delay, then the three concurrent ones together.
			Scenes.Add<CameraCenterZoom>(line, z => z.zoomRatio = 0.5f);
			Scenes.Add<Delay>(line, d => { d.random = false; d.maxDelay = 1; });
			Scenes.Add<ScriptVibrate>(line, v => { v.isConcurrent = true; v.time = 0.5f; });
			Scenes.Add<ScriptHighlight>(line, h => { h.isConcurrent = true; h.target = GameObject.Find("Door").GetComponent<BoxCollider>(); });
			Scenes.Add<ScriptChangeEnvironmentalLight>(line, l => { l.isConcurrent = true; l.intensity = 0.2f; l.color = Color.blue; });
		});
		Start();
		Transform cam = Camera.main.transform;
		Light main = Find<Light>("Main Light"), spot = Find<Light>("Spot Light");
		Engine.Click(281, 384);
		Engine.Run(0.5f);
		Assert.InRange(cam.position.x, 0.1f, 3.3f);
		Engine.Run(0.4f);
		// Zoom done: orthographic size 5 × 0.5 = 2.5, centred at y 2.5 but held at x 3.367 instead
		// of the line's 5.
		Near(3.367f, cam.position.x);
		Near(2.5f, cam.position.y);
		Near(2.5f, Camera.main.orthographicSize);
		// Still inside the 1 s delay, so the light is unchanged and the line is not shown yet.
		Assert.Equal(1, main.intensity);
		Assert.False(Drew("Hero"));
		Engine.Run(1.2f);
		Assert.Equal(0.2f, main.intensity);
		Assert.Equal(Color.blue, main.color);
		Assert.Equal(new Vector3(-3, 0, -21), spot.transform.position);
		float x = cam.position.x;
		Engine.Frame();
		// One frame of the 0.5 s vibration moves the camera by 0.1 in x; 0.6 s later it is back at
		// 3.367.
		Near(0.1f, Mathf.Abs(cam.position.x - x));
		Assert.True(Drew("Hero"));
		Engine.Run(0.6f);
		Near(3.367f, cam.position.x);
		Tap();
		Tap();
		// Closing the frame undoes every effect: the camera returns to the origin with size 5, the
		// light to white at 1, and the spot light is off.
		Near(0, cam.position.x, 0.05f);
		Near(0, cam.position.y);
		Assert.Equal(5, Camera.main.orthographicSize);
		Assert.Equal(1, main.intensity);
		Assert.Equal(Color.white, main.color);
		Assert.False(spot.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnimationsPlayInOrderOnTheGuiAMeshAndTextureOffsets()
	{
		Scenes.RegisterStreetWith(Scenes.BuildAnimations);
		Start();
		var knocks = new HashSet<string>();
		// Twenty frames of the Knock mesh show exactly the two textures knock0 and knock1.
		for (int i = 0; i < 20; i++, Engine.Frame()) knocks.Add(Find<MeshRenderer>("Knock").material.mainTexture.name);
		Assert.Equal(new[] { "knock0", "knock1" }, knocks.OrderBy(k => k));
		Assert.NotNull(BundleManager.GetBundle("anims"));

		Engine.Click(281, 384);
		while (!Drew("intro")) Engine.Frame();
		Engine.DrawItem face = Engine.Drawn.Single(d => d.texture != null && d.texture.name == "intro0");
		// The face is first drawn faded and left of 204, so it slides and fades in.
		Assert.True(face.color.a < 1 && face.rect.x < 204);
		var seen = new List<string>();
		for (int i = 0; i < 30; i++, Engine.Frame())
		{
			// The last item that is 32 high and below y 700 is taken as the face; a name is added
			// only when it differs from the one before.
			string f = Engine.Drawn.Last(d => d.rect.height == 32 && d.rect.y > 700).texture.name;
			if (seen.Count == 0 || seen.Last() != f) seen.Add(f);
		}
		Assert.Equal(new[] { "intro0", "intro1", "talk0", "talk1", "talk0", "talk1" }, seen.Take(6));
		var anims = Find<GUIAnimationPlayer>("Face").animations;
		// The talk replays follow the line's duration as ceil((duration - 0.2) / 0.2); a 1.0 s
		// line gives 0.8 / 0.2 = 4.
		Assert.Equal(Mathf.CeilToInt((Find<ScriptDialogTextBoxed>("Text").GetDuration() - 0.2f) / 0.2f), anims[1].numberOfReplays);
		Assert.Equal(0, anims[2].numberOfReplays);
		Tap(0.3f);
		Assert.True(Drew("idle0"));
		Tap(1f);
		Assert.False(Drew("idle0"));

		Engine.Click(742, 384);
		var road = Find<MeshRenderer>("Road");
		Vector2[] was = road.sharedMaterials.Select(m => m.mainTextureOffset).ToArray();
		Engine.Run(0.2f);
		Assert.True(road.sharedMaterials[0].mainTextureOffset.x > was[0].x && road.sharedMaterials[1].mainTextureOffset.y > was[1].y);
		Application.Quit();
		// The anims bundle, loaded with the scene, is gone after Application.Quit.
		Assert.Null(BundleManager.GetBundle("anims"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AFrameSetsTheOverlayWhoseCheckPassesFirst()
	{
		OverlayParams ovr = null;
		Scenes.RegisterStreetWith(bg => { Scenes.BuildOverlays(bg); ovr = GameObject.Find("Overlay").GetComponent<SetOverlay>().ovr; });
		Start();
		Engine.Click(281, 384);
		Engine.Run(1f);
		// While the frame runs, the night overlay fills a 1024×512 band from y 128; back in the
		// neutral state, rain is drawn as a centred 768 square.
		Assert.Equal(new Rect(0, 128, 1024, 512), Engine.Drawn.Single(d => d.texture != null && d.texture.name == "night").rect);
		Tap();
		Tap(1f);
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.Equal(new Rect(128, 0, 768, 768), Engine.Drawn.Single(d => d.texture != null && d.texture.name == "rain").rect);
		ovr.overlayItems = new[] { ovr.overlayItems[0] };
		GameVariables.Instance.values[2] = 0;
		Engine.Frame();
		Assert.False(Drew("rain"));	// no check passes now
		Engine.Click(742, 384);
		Engine.Run(1f);
		Assert.False(Drew("rain") || Drew("night"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void NonConcurrentEffectsRunOneAfterAnotherEachTimeTheFrameOpens()
	{
		Scenes.RegisterStreetWith(bg =>
		{
			Scenes.Lights();
			GameObject line = GameObject.Find("Line");
			Scenes.Add<Delay>(line, d => { d.random = false; d.maxDelay = 1; });
			Scenes.Add<CameraCenterZoom>(line, z => { z.zoomRatio = 0.5f; z.transitionTime = 0; });
			Scenes.Add<ScriptChangeEnvironmentalLight>(line, l => l.isConcurrent = true);
			// A TextEffect that starts at the END of the line and has a 1 s delay of its own, set
			// as the line's only text effect.
			var end = Scenes.Add<TextEffect>(Scenes.Obj("End", line.transform.GetChild(0)), e => e.startType = TextEffect.StartType.END);
			Scenes.Add<Delay>(end.gameObject, d => { d.random = false; d.maxDelay = 1; });
			Find<ScriptDialogTextBoxed>("Text").textEffects = new[] { end };
		});
		Start();
		Light main = Find<Light>("Main Light");
		// Two runs of the same frame check that the effects play again, in order, each time it
		// opens.
		for (int run = 0; run < 2; run++)
		{
			Engine.Click(281, 384);
			Engine.Run(0.8f);
			// At 0.8 s the 1 s delay still holds back the zoom; by 1.5 s the instant zoom and the
			// concurrent light at 0.5 have been applied.
			Assert.Equal(5, Camera.main.orthographicSize);
			Engine.Run(0.7f);
			Assert.Equal(2.5f, Camera.main.orthographicSize);
			Assert.Equal(0.5f, main.intensity);
			Tap();
			Tap(0.3f);
			Assert.Contains("must have the key.", Texts());
			Engine.Run(0.5f);
			Tap();
			Assert.Equal(GameState.State.NEUTRAL, State);
			Assert.Equal(1, main.intensity);
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnimationsPlayTheirReplaysInOrderAndZeroLoopsTheLast()
	{
		Scenes.RegisterStreetWith(bg =>
		{
			Cutscene cs = Scenes.BuildIntro(bg);
			// Player A's items are 32 high: three ra frames played with 2, then two rb frames.
			cs.events[1].actions = new[] { Scenes.Player<GUIAnimationPlayer>(cs.transform, "A", Scenes.Play(Scenes.Frames(cs.transform, "ra", 3, 10), 2), Scenes.Play(Scenes.Frames(cs.transform, "rb", 2, 10))) };
			// Player B's items are 128 high: one rc frame, then rd with 0 replays, which the
			// asserts expect to loop for as long as the cutscene runs.
			cs.events[2].actions = new[] { Scenes.Player<GUIAnimationPlayer>(cs.transform, "B", Scenes.Play(Scenes.Frames(cs.transform, "rc", 1, 10, 128)), Scenes.Play(Scenes.Frames(cs.transform, "rd", 2, 10, 128), 0)) };
		});
		Start();
		Engine.Click(512, 154);
		var a = new List<string>();
		var b = new List<string>();
		for (int i = 0; i < 150; i++, Engine.Frame())
			foreach (Engine.DrawItem d in Engine.Drawn.Where(d => d.texture != null && d.texture.name.StartsWith("r")))
			{
				// Items go to A or B by height, and only a change of texture adds a name, so each
				// new frame gives one entry.
				List<string> seen = d.rect.height == 32 ? a : b;
				if (seen.Count == 0 || seen.Last() != d.texture.name) seen.Add(d.texture.name);
			}
		Assert.Equal("ra0 ra1 ra2 ra0 ra1 ra2 rb0 rb1", string.Join(" ", a));
		Assert.Equal("rc0 rd0 rd1 rd0 rd1 rd0 rd1", string.Join(" ", b.Take(7)));
		Assert.True(b.Count > 20);
		Assert.Equal(GameState.State.CUTSCENE, State);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void APerspectiveZoomStaysInsideTheLocationAndGoesBack()
	{
		Scenes.RegisterStreetWith(bg =>
		{
			GameObject line = GameObject.Find("Line");
			line.transform.position = new Vector3(-10, 10, 0);
			Scenes.Add<CameraCenterZoom_persp>(line, z => z.zoomRatio = 0.5f);
		});
		Start();
		Camera cam = Camera.main;
		Engine.Click(281, 384);
		cam.orthographic = false;
		// tan(fov / 2) = 0.5, so from z -10 the visible half-height at z 0 is 5, the same as
		// orthographic size 5.
		cam.fieldOfView = 2 * Mathf.Atan(0.5f) * Mathf.Rad2Deg;
		Engine.Run(1.5f);
		// A zoom by 0.5 moves the camera to z -5, a half-height of 2.5, and holds x at -3.367 and
		// y at 2.5 rather than at the line's -10 and 10.
		Near(-3.367f, cam.transform.position.x);
		Near(2.5f, cam.transform.position.y);
		Near(-5, cam.transform.position.z);
		Tap();
		Tap();
		Near(0, cam.transform.position.x, 0.05f);
		Near(0, cam.transform.position.y);
		Near(-10, cam.transform.position.z);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ACutsceneWithNoParentIsDestroyedAtItsEnd()
	{
		Cutscene cs = null;
		// The cutscene is built in the core scene with no parent, and the book's Read action in
		// the street starts it.
		Engine.RegisterScene(Scenes.Core, () =>
		{
			Scenes.BuildCore();
			cs = Scenes.Add<Cutscene>(Scenes.Obj("Prologue"));
			Scenes.Event(cs, "Say", null, Scenes.CutsceneLine(cs.transform, "Line", "Long ago."));
		});
		Scenes.RegisterStreetWith(bg => Scenes.Interactive(bg.GetComponentInChildren<ScriptLayer>(), "Book", new Vector3(0, 3, -1)).actions = new ScriptNextBase[] { Scenes.Next(bg.transform, "Read", n => n.cutscene = cs) });
		Start();
		Assert.False(cs.gameObject.activeSelf);
		Engine.Click(512, 154);
		Engine.Run(4f);
		Assert.Contains("Long ago.", Texts());
		Tap();
		Assert.Equal(GameState.State.NEUTRAL, State);
		// cs == null uses UnityEngine.Object's == operator, which also holds for a destroyed
		// object whose reference is still kept.
		Assert.True(cs == null);
		Assert.Empty(Engine.Errors);
	}
}
