// Sound on the example's scenes: the core with a clip for each of SoundCfg's sounds and an incoming
// call from the stranger, the street with a knock on its door's line and a gate to the yard, and
// locations with ambients (the yard) and music (the bar and the club).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	public const string Bar = "loc_bar";
	public const string Club = "loc_club";

	/// <summary>Registers the core and the street with their sounds, and the sound's locations.</summary>
	public static void RegisterSound()
	{
		Engine.RegisterScene(Core, BuildSoundCore);
		RegisterStreetWith(BuildSoundStreet);
		Engine.RegisterScene(Yard, BuildSoundYard);
		Engine.RegisterScene(Bar, BuildBar);
		Engine.RegisterScene(Club, BuildClub);
	}

	// One clip object for each name, as an asset is one object wherever it is used.
	static readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();

	/// <summary>A container of one track: the clip named clip, of the given length in seconds.</summary>
	public static T Sound<T>(string clip, float length, float volume = 1, float trackVolume = 1, float delay = 0, float delta = 0) where T : SoundContainerRandom, new()
	{
		AudioClip c;
		if (!_clips.TryGetValue(clip, out c)) _clips[clip] = c = new AudioClip(clip, length);
		return new T { clips = new[] { new AudioTrack { clip = c, volume = trackVolume } }, volume = volume, delay = new SoundDelay { core = delay, delta = delta } };
	}

	public static SoundContainerRandom Sound(string clip, float length, float volume = 1, float trackVolume = 1, float delay = 0, float delta = 0)
	{
		return Sound<SoundContainerRandom>(clip, length, volume, trackVolume, delay, delta);
	}

	/// <summary>An interactive object at x on the layer whose step is set by init.</summary>
	public static ScriptNextDialogFrame Step(ScriptLayer layer, string name, float x, Action<ScriptNextDialogFrame> init)
	{
		ScriptInteractiveObject io = Interactive(layer, name, new Vector3(x, 0, -1));
		ScriptNextDialogFrame next = Next(io.transform, "Next", init);
		io.actions = new ScriptNextBase[] { next };
		return next;
	}

	public static void BuildSoundCore()
	{
		BuildCore();
		// each of SoundCfg's sounds: a clip of its name, one second long, at half volume
		SoundCfg cfg = GameObject.Find("SoundCfg").GetComponent<SoundCfg>();
		foreach (FieldInfo f in typeof(SoundCfg).GetFields())
			if (f.FieldType == typeof(SoundContainerRandom)) f.SetValue(cfg, Sound(f.Name, 1, 0.5f));
		cfg.phoneAmbient = Sound("phone_hum", 30, 0.5f);
		cfg.phoneTune = Sound("ringtone", 30, 0.5f);
		GameObject.Find("GameConfig_stuff").GetComponent<PhoneCallWindowParams>().defaultButtonArea = new Rect(0.1f, 0.8f, 0.8f, 0.15f);

		// the stranger calls: one line, then the call ends
		PhoneContact contact = GameObject.Find("Contact stranger").GetComponent<PhoneContact>();
		PhoneCall call = Add<PhoneCall>(Obj("Call", contact.transform), c => c.timeout = 0);
		ScriptNextDialogFrame end;
		call.startingFrame = new ScriptDialogBaseRootItem[] { Reply(call, "CallLine", "answer_nothing", out end) };
		contact.calls = new[] { call };
	}

	public static void BuildSoundStreet(ScriptSceneController bg)
	{
		GameObject.Find("Line").GetComponent<ScriptDialogFrameReply>().sound = Sound("knock", 1, 0.8f);
		Step(bg.GetComponentInChildren<ScriptLayer>(), "Gate", 0, n => n.location = Yard);
	}

	/// <summary>Wind with birds now and then, rain while gold is 1: the well sets it, the tree clears it; the stranger calls at the bench.</summary>
	public static void BuildSoundYard()
	{
		ScriptSceneController bg = Location(Yard, 40);
		var rain = Add<ScriptConditionCheckVariableDigit>(Obj("Raining", bg.transform), c => { c.VariableToCheck = "gold"; c.VariableComparedTo = 1; });
		bg.ambients = new[]
		{
			new AmbientWithAddons { main = Sound<AmbientContainer>("wind", 10, 0.5f), addons = new[] { Sound("bird", 1, 1, 1, 3) } },
			new AmbientWithAddons { main = Sound<AmbientContainer>("rain", 10), condition = rain },
		};
		ScriptLayer layer = Layer(bg);
		Step(layer, "ToBar", -4, n => n.location = Bar);
		Add<ScriptConditionSet>(Obj("Set", Step(layer, "Well", -2, null).transform), s => { s.Variable = "gold"; s.Value = 1; s.singleTime = false; s.soundEffect = Sound("coin", 1); });
		Step(layer, "Bench", 0, n => { n.phoneContact = 0; n.phoneCall = 0; });
		Add<ScriptConditionSet>(Obj("Unset", Step(layer, "Tree", 2, null).transform), s => { s.Variable = "gold"; s.Value = 0; s.singleTime = false; s.silent = true; });
		Step(layer, "ToStreet", 4, n => n.location = Street);
	}

	/// <summary>Music that fades at its loop, and a crowd muted by it; a TV shows a movie.</summary>
	public static void BuildBar()
	{
		ScriptSceneController bg = Location(Bar, 80);
		bg.music = Sound("bar_theme", 8, 0.5f, 0.8f);
		bg.ambients = new[] { new AmbientWithAddons { main = Sound<AmbientContainer>("crowd", 10) } };
		ScriptLayer layer = Layer(bg);
		Step(layer, "ToClub", -3, n => n.location = Club);
		Step(layer, "TV", 0, n => n.movie = "news");
		Step(layer, "ToYard", 3, n => n.location = Yard);
	}

	/// <summary>Music that waits 3 s, give or take 1, between two plays.</summary>
	public static void BuildClub()
	{
		ScriptSceneController bg = Location(Club, 120);
		bg.music = Sound("club_theme", 6, 1, 1, 3, 1);
		bg.musicFadeOnLoop = false;
		Step(Layer(bg), "ToBar", 3, n => n.location = Bar);
	}
}
