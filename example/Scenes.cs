// The example's scenes: what Unity's scene files would hold for the episode's core scene and a small
// location, built on the stand-in engine. The tests build their extra scenes on these helpers.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	public const string Core = "00_core_ep1";
	public const string Street = "loc_street";

	/// <summary>Registers the core scene, the location and the title scene with the engine.</summary>
	public static void Register()
	{
		Engine.RegisterScene(Core, BuildCore);
		Engine.RegisterScene(Street, BuildStreet);
		RegisterItems();
		Engine.RegisterScene(Title, BuildTitle);
	}

	// ---- helpers ----

	/// <summary>Registers the location with extra objects that build adds to its background.</summary>
	public static void RegisterStreetWith(Action<ScriptSceneController> build)
	{
		Engine.RegisterScene(Street, () =>
		{
			BuildStreet();
			build(GameObject.Find(Street).GetComponentInChildren<ScriptSceneController>());
		});
	}

	/// <summary>A new object under parent; a scene's objects get Awake once its builder returns.</summary>
	public static GameObject Obj(string name, Transform parent = null, string tag = null, Vector3 pos = default(Vector3))
	{
		var go = new GameObject(name);
		if (tag != null) go.tag = tag;
		go.transform.parent = parent;
		go.transform.localPosition = pos;
		return go;
	}

	/// <summary>Adds a component, lets init set its fields, and gives its missing art blank placeholders.</summary>
	public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (init != null) init(c);
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.GetValue(c) != null) continue;
			if (f.FieldType == typeof(Texture2D) || f.FieldType == typeof(Texture)) f.SetValue(c, Blank());
			else if (f.FieldType == typeof(Font)) f.SetValue(c, new Font("blank"));
			else if (f.FieldType == typeof(Material)) f.SetValue(c, new Material { name = "blank" });
			else if (f.FieldType == typeof(GUISkin)) f.SetValue(c, new GUISkin());
		}
		return c;
	}

	public static Texture2D Blank() { return new Texture2D(1, 1) { name = "blank" }; }

	public static Texture2D[] Blanks(int n)
	{
		var a = new Texture2D[n];
		for (int i = 0; i < n; i++) a[i] = Blank();
		return a;
	}

	/// <summary>A location: a root with LocationParams and its Background child with ScriptSceneController.</summary>
	public static ScriptSceneController Location(string name, float x = 0)
	{
		GameObject root = Obj(name, null, null, new Vector3(x, 0, 0));
		Add<LocationParams>(root);
		GameObject bg = Obj("Background", root.transform, "Background");
		var sc = Add<ScriptSceneController>(bg, s => s.orthoSize = 5);
		bg.GetComponent<BoxCollider>().size = new Vector3(13.4f, 10, 0.1f);
		GameObject spawn = Obj("Spawn", bg.transform, null, new Vector3(0, 0, 0));
		sc.spawnPoints = new[] { spawn.transform };
		return sc;
	}

	public static ScriptLayer Layer(ScriptSceneController bg, string name = "Layer")
	{
		GameObject go = Obj(name, bg.transform);
		Add<MeshFilter>(go).sharedMesh = new Mesh();
		Add<MeshRenderer>(go).sharedMaterials = new[] { new Material { name = "layer" } };
		return Add<ScriptLayer>(go);
	}

	/// <summary>An interactive object of the layer at a world offset, running the given actions.</summary>
	public static ScriptInteractiveObject Interactive(ScriptLayer layer, string name, Vector3 pos, params ScriptNextBase[] actions)
	{
		GameObject go = Obj(name, layer.transform, null, pos);
		Add<BoxCollider>(go).size = new Vector3(2, 4, 0.1f);
		return Add<ScriptInteractiveObject>(go, o => o.actions = actions);
	}

	/// <summary>A next step under parent.</summary>
	public static ScriptNextDialogFrame Next(Transform parent, string name = "Next", Action<ScriptNextDialogFrame> init = null)
	{
		return Add<ScriptNextDialogFrame>(Obj(name, parent), init);
	}

	public static ScriptDialogHolder Dialog(Transform parent, string name)
	{
		return Add<ScriptDialogHolder>(Obj(name, parent));
	}

	public static ScriptDialogTextBoxed Text(Transform frame, string id, string speaker = "hero")
	{
		return Add<ScriptDialogTextBoxed>(Obj("Text", frame), t => { t.Text = id; t.Name = speaker; t.TextSource = ScriptDialogBaseChildTextItem.Source.RetrieveByID; });
	}

	/// <summary>A reply frame showing one line; its next step is returned through next.</summary>
	public static ScriptDialogFrameReply Reply(ScriptDialogHolder dlg, string name, string textId, out ScriptNextDialogFrame next)
	{
		var frame = Add<ScriptDialogFrameReply>(Obj(name, dlg.transform));
		Text(frame.transform, textId);
		next = Next(frame.transform);
		return frame;
	}

	public static ScriptDialogPlayerChoose Option(ScriptDialogFrameSelect select, string textId, ScriptDialogBaseRootItem target, int priority = 0)
	{
		var opt = Add<ScriptDialogPlayerChoose>(Obj("Option " + textId, select.transform), o => { o.Text = textId; o.priority = priority; });
		opt.nexts = new ScriptNextBase[] { Next(opt.transform, "Next", n => n.nextFrame = target) };
		return opt;
	}

	/// <summary>A step that opens a dialog, for an interactive object's actions.</summary>
	public static ScriptNextDialogFrame Opens(ScriptInteractiveObject io, ScriptDialogHolder dlg)
	{
		var next = Next(io.transform, "Open " + dlg.name, n => n.nextDialog = dlg);
		io.actions = new ScriptNextBase[] { next };
		return next;
	}

	// ---- the core scene ----

	public static void BuildCore()
	{
		GameObject config = Obj("GameConfig", null, "GameConfig");
		Add<GameVariables>(config, v =>
		{
			v.count = 3;
			v.variables = new[] { "Stage_number", "door_known", "gold" };
			v.values = new[] { 1, 0, 0 };
			v.characterCount = 1;
			v.characterNames = new[] { "stranger" };
			v.reputation = new int[1];
			v.characterIcons = Blanks(1);
		});
		Add<Items>(config, i => i.itemList = new[]
		{
			new Items.Item { name = "key", sceneName = "item_key" },
			new Items.Item { name = "photo", sceneName = "item_photo" },
		});

		GameObject stuff = Obj("GameConfig_stuff", null, "GameConfig_stuff");
		Add<TextManager>(stuff, t =>
		{
			t.defaultTextFile = "default";
			t.nameTextFile = "names";
			t.phoneTextFile = "phone";
			t.itemTextFile = "items";
			t.interfaceTextFile = "interface";
		});
		Add<BottomDialogBlueDefaultParams>(stuff, p =>
		{
			// one font of each family: the families are picked by screen resolution
			p.headerFonts = p.textFonts = p.smallFonts = new[] { new Font("blank"), new Font("blank"), new Font("blank"), new Font("blank") };
			DescriptionLayout(p);
		});
		Add<ScriptDefaultReplyParams>(stuff);
		Add<PhoneCallWindowParams>(stuff, w => { w.defaultAvatarArea = new Rect(0.55f, 0.15f, 0.3f, 0.45f); w.defaultButtonArea = new Rect(0.45f, 0.75f, 0.5f, 0.15f); });
		GameObject phone = Obj("Phone", stuff.transform);
		GameObject contact = Obj("Contact stranger", phone.transform);
		var pc = Add<PhoneContact>(contact, c => { c.contactName = "stranger"; c.isKnown = true; });
		Add<ScriptPhoneItem>(phone, p =>
		{
			FillPhone(p, pc);
			p.exitArea = new Rect(0.85f, 0.02f, 0.1f, 0.1f);
			p.contactsArea = new Rect(0.1f, 0.2f, 0.8f, 0.6f);
		});

		Add<SoundCfg>(Obj("SoundCfg", null, "SoundCfg"));

		GameObject cam = Obj("Main Camera", null, "MainCamera", new Vector3(0, 0, -10));
		Add<Camera>(cam, c => { c.orthographic = true; c.orthographicSize = 5; });
		Add<AudioListener>(cam);
		Add<GameState>(cam);
		Add<ScriptInventory>(cam, i =>
		{
			i.buttonArea = new Rect(0.9f, 0.85f, 0.08f, 0.12f);
			i.inventoryExitArea = new Rect(0.9f, 0.02f, 0.08f, 0.1f);
			i.phoneArea = new Rect(0.02f, 0.02f, 0.1f, 0.15f);
			i.inventoryItemArea = new Rect(0.1f, 0.2f, 0.8f, 0.6f);
		});
		Add<SoundManager>(cam);
		Add<InGameMenu>(cam, m => m.animationMenuMinMax = Blanks(4));
		Add<ScriptDialogSkipParams>(cam);
		Add<ScriptDate>(cam);
		Add<LoadingGUI>(cam, l => l.imgs = Blanks(4));
		Add<ObjectHint>(cam);
		Add<NPCHelper>(cam);

		GameObject start = Obj("StartingState", null, "StartingState");
		Add<LevelLoader>(start);
		Add<ScriptSceneStarter>(start, s => s.startingLoc = Street);
	}

	// ---- the location ----

	public static void BuildStreet()
	{
		ScriptSceneController bg = Location(Street);
		ScriptLayer layer = Layer(bg);

		// The door: a dialog of one line.
		ScriptInteractiveObject door = Interactive(layer, "Door", new Vector3(-3, 0, -1));
		ScriptDialogHolder doorDlg = Dialog(bg.transform, "DoorDialog");
		ScriptNextDialogFrame close;
		doorDlg.startingFrame = new ScriptDialogBaseRootItem[] { Reply(doorDlg, "Line", "door_line", out close) };
		Opens(door, doorDlg);

		// The stranger: a question with two options, each leading to its own frame.
		ScriptInteractiveObject stranger = Interactive(layer, "Stranger", new Vector3(3, 0, -1));
		ScriptDialogHolder talk = Dialog(bg.transform, "StrangerDialog");
		var ask = Add<ScriptDialogFrameSelect>(Obj("Ask", talk.transform));
		Text(ask.transform, "stranger_ask", "stranger");
		ScriptDialogFrameReply key = Reply(talk, "AnswerKey", "answer_key", out close);
		close.phoneContact = 1; close.phoneCall = 0; // then the janitor calls
		ScriptDialogFrameReply nothing = Reply(talk, "AnswerNothing", "answer_nothing", out close);
		Option(ask, "option_key", key, 2);
		Option(ask, "option_nothing", nothing, 1);
		talk.startingFrame = new ScriptDialogBaseRootItem[] { ask };
		Opens(stranger, talk);
		Parcel(layer);
	}
}
