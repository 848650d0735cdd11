// Stand-in for part of UnityEngine (Unity is not available here): the host side that Unity hides
// (scenes, the frame loop, input), coroutines, Time, Application and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>What a host needs and Unity hides: scenes, frames, clicks and touches, what the GUI drew.</summary>
	public static class Engine
	{
		public class DrawItem
		{
			public string kind, text;
			public Rect rect;
			public Texture texture;
			public Color color;
			public override string ToString() { return kind + " " + (text ?? (texture != null ? texture.name : "")) + " " + rect; }
		}

		internal static List<GameObject> _objects = new List<GameObject>();
		internal static List<Object> _toDestroy = new List<Object>();
		internal static List<KeyValuePair<Object, float>> _timedDestroy = new List<KeyValuePair<Object, float>>();
		internal static List<Coroutine> _coroutines = new List<Coroutine>();
		internal static List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
		internal static List<AsyncOperation> _asyncOps = new List<AsyncOperation>();
		internal static int _suspend;
		internal static bool _inEndPhase;
		internal static string _pendingLevel;
		static Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		static Vector2? _click;
		static Vector2? _touchBegin, _touchMove;
		static bool _touchEnd;

		/// <summary>What the GUI drew in the last frame.</summary>
		public static List<DrawItem> Drawn = new List<DrawItem>();
		/// <summary>Errors and exceptions logged since the last reset.</summary>
		public static List<string> Errors = new List<string>();
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static bool HasQuit;

		public static void Log(string line) { Console.WriteLine(line); }

		public static void RegisterScene(string name, Action builder) { _scenes[name] = builder; }
		public static bool HasScene(string name) { return name != null && _scenes.ContainsKey(name); }

		/// <summary>Destroys every object and builds the named scene now, as Unity does at start.</summary>
		public static void LoadScene(string name)
		{
			foreach (var go in _objects.ToArray()) if (!go._destroyed && go.transform.parent == null) DestroyNow(go);
			_pendingStart.Clear();
			Application.loadedLevelName = name;
			Build(name);
		}

		internal static bool Build(string name)
		{
			if (!HasScene(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return false;
			}
			int first = _objects.Count;
			_suspend++;
			try { _scenes[name](); }
			finally { _suspend--; }
			foreach (var go in _objects.GetRange(first, _objects.Count - first).ToArray())
				if (go.activeInHierarchy)
					foreach (var c in go._components.ToArray()) Wake(c);
			return true;
		}

		/// <summary>Clicks at a screen point (GUI coordinates, origin top left) and runs the frame that takes it.</summary>
		public static void Click(float x, float y) { _click = new Vector2(x, y); Frame(); }
		public static void TouchBegin(float x, float y) { _touchBegin = new Vector2(x, Screen.height - y); Frame(); }
		public static void TouchMove(float x, float y) { _touchMove = new Vector2(x, Screen.height - y); Frame(); }
		public static void TouchEnd() { _touchEnd = true; Frame(); }

		public static void Run(float seconds)
		{
			int n = Mathf.CeilToInt(seconds / Time.deltaTime - 0.001f);
			for (int i = 0; i < n && !HasQuit; i++) Frame();
		}

		/// <summary>Runs one frame.</summary>
		public static void Frame()
		{
			Time.time += Time.deltaTime;
			Time.frameCount++;
			Input.BeginFrame(_click, ref _touchBegin, ref _touchMove, ref _touchEnd);
			foreach (var b in _pendingStart.ToArray())
			{
				if (b._destroyed) { _pendingStart.Remove(b); continue; }
				if (!b._enabled || !b._go.activeInHierarchy) continue;
				_pendingStart.Remove(b);
				b._started = true;
				Call(b, "Start");
			}
			if (_click.HasValue) MouseEvents();
			foreach (var b in Behaviours()) if (b._started && b.isActiveAndEnabled) Call(b, "Update");
			StepCoroutines(false);
			Camera cam = Camera.main;
			if (cam != null)
			{
				foreach (var c in cam._go._components.ToArray()) if (c is MonoBehaviour && !c._destroyed && ((MonoBehaviour)c)._started && ((MonoBehaviour)c).isActiveAndEnabled) Call(c, "OnPreRender");
				foreach (var c in cam._go._components.ToArray()) if (c is MonoBehaviour && !c._destroyed && ((MonoBehaviour)c)._started && ((MonoBehaviour)c).isActiveAndEnabled) Call(c, "OnPostRender");
			}
			GuiPass();
			_click = null;
			StepCoroutines(true);
			foreach (var d in _timedDestroy.ToArray())
				if (Time.time >= d.Value - 0.0001f) { _timedDestroy.Remove(d); Object.Destroy(d.Key); }
			DestroyPending();
			foreach (var op in _asyncOps.ToArray()) op.Step();
			if (_pendingLevel != null)
			{
				string level = _pendingLevel;
				_pendingLevel = null;
				LoadScene(level);
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in _objects.ToArray())
				if (!go._destroyed && go.activeInHierarchy)
					foreach (var c in go._components) if (c is MonoBehaviour && !c._destroyed) list.Add((MonoBehaviour)c);
			return list;
		}

		static void MouseEvents()
		{
			Camera cam = Camera.main;
			if (cam == null) return;
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			Collider best = null;
			float bestDist = float.MaxValue;
			foreach (var go in _objects.ToArray())
			{
				if (go._destroyed || !go.activeInHierarchy) continue;
				foreach (var c in go._components)
				{
					var col = c as Collider;
					RaycastHit hit;
					if (col != null && !col._destroyed && col.enabled && col.Raycast(ray, out hit, float.MaxValue) && hit.distance < bestDist)
					{
						best = col;
						bestDist = hit.distance;
					}
				}
			}
			if (best == null) return;
			// One click sends OnMouseDown and then OnMouseUp in the same frame. Unity sends
			// OnMouseDown when the button is pressed and OnMouseUp when it is released, which can
			// be frames apart.
			foreach (var msg in new[] { "OnMouseDown", "OnMouseUp" })
				foreach (var c in best._go._components.ToArray())
					if (c is MonoBehaviour && !c._destroyed && ((MonoBehaviour)c).isActiveAndEnabled) Call(c, msg);
		}

		static void GuiPass()
		{
			Drawn = new List<DrawItem>();
			GUI._clickPending = _click;
			Event.current = new Event { type = EventType.Repaint, mousePosition = _click ?? new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y) };
			var list = Behaviours().FindAll(b => b._started && b.isActiveAndEnabled && Find(b.GetType(), "OnGUI") != null);
			foreach (var b in list.OrderBy(b => b._guiDepth).ToList())
			{
				if (b._destroyed || !b.isActiveAndEnabled) continue;
				GUI.BeginCall();
				Call(b, "OnGUI");
				b._guiDepth = GUI.depth;
			}
			GUI._clickPending = null;
		}

		// ---- lifecycle ----

		internal static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			_methods[key] = m;
			return m;
		}

		internal static void Call(Component c, string name)
		{
			if (!(c is MonoBehaviour)) return;
			MethodInfo m = Find(c.GetType(), name);
			if (m == null) return;
			try
			{
				object r = m.Invoke(c, null);
				if (r is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
		}

		internal static void LogException(Exception e)
		{
			Errors.Add(e.ToString());
			Console.WriteLine(e);
		}

		internal static void Wake(Component c)
		{
			if (c._awoken || c._destroyed) return;
			c._awoken = true;
			Call(c, "Awake");
			var b = c as Behaviour;
			if (b != null && b._enabled && !c._destroyed && c._go.activeInHierarchy) Enabled(b);
		}

		internal static void Enabled(Behaviour b)
		{
			Call(b, "OnEnable");
			var mb = b as MonoBehaviour;
			if (mb != null && !mb._started && !_pendingStart.Contains(mb)) _pendingStart.Add(mb);
		}

		internal static void HierarchyChanged(GameObject go, bool wasActive)
		{
			if (go.activeInHierarchy == wasActive || _suspend > 0) return;
			if (wasActive) Deactivate(go, true); else Activate(go);
		}

		static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (var c in go._components.ToArray())
			{
				if (c._destroyed || !go.activeInHierarchy) continue;
				if (!c._awoken) Wake(c);
				else if (c is Behaviour && ((Behaviour)c)._enabled) Enabled((Behaviour)c);
			}
			foreach (var t in go.transform._children.ToArray()) Activate(t._go);
		}

		static void Deactivate(GameObject go, bool root)
		{
			if (!root && !go._activeSelf) return;
			foreach (var c in go._components.ToArray())
			{
				var b = c as Behaviour;
				if (b != null && b._awoken && b._enabled && !b._destroyed) Call(b, "OnDisable");
			}
			_coroutines.RemoveAll(co => { bool mine = co._owner._go == go; if (mine) co._done = true; return mine; });
			foreach (var t in go.transform._children.ToArray()) Deactivate(t._go, false);
		}

		static void DestroyPending()
		{
			while (_toDestroy.Count > 0)
			{
				var list = _toDestroy.ToArray();
				_toDestroy.Clear();
				foreach (var o in list) if (!o._destroyed) DestroyNow(o);
			}
		}

		static void DestroyNow(Object o)
		{
			var go = o as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) Deactivate(go, true);
				MarkDestroyed(go);
				if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
				return;
			}
			var c = (Component)o;
			var b = c as Behaviour;
			if (b != null && b._awoken && b._enabled && c._go.activeInHierarchy) Call(b, "OnDisable");
			if (c._awoken) Call(c, "OnDestroy");
			c._destroyed = true;
			c._go._components.Remove(c);
			_coroutines.RemoveAll(co => { bool mine = co._owner == c; if (mine) co._done = true; return mine; });
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (var c in go._components.ToArray()) if (c._awoken) Call(c, "OnDestroy");
			foreach (var t in go.transform._children.ToArray()) MarkDestroyed(t._go);
			foreach (var c in go._components) c._destroyed = true;
			go._destroyed = true;
			_objects.Remove(go);
			_coroutines.RemoveAll(co => { bool mine = co._owner._go == go; if (mine) co._done = true; return mine; });
		}

		internal static void InitFields(object o, int depth)
		{
			if (depth > 7) return;
			foreach (var f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(o) != null) continue;
				if (!f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(o, "");
				else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
				else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null)
				{
					object v = Activator.CreateInstance(t);
					f.SetValue(o, v);
					InitFields(v, depth + 1);
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner._go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { _owner = owner };
			co._stack.Push(routine);
			_coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (!co._done)
			{
				IEnumerator top = co._stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { LogException(e); more = false; co._stack.Clear(); }
				if (!more)
				{
					if (co._stack.Count > 0) co._stack.Pop();
					if (co._stack.Count == 0) { co._done = true; _coroutines.Remove(co); }
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator) { co._stack.Push((IEnumerator)cur); continue; }
				co._wait = cur;
				co._resumeFrame = Time.frameCount + (cur is WaitForEndOfFrame && !_inEndPhase ? 0 : 1);
				if (cur is WaitForSeconds) co._resumeTime = Time.time + ((WaitForSeconds)cur)._seconds;
				return;
			}
		}

		static void StepCoroutines(bool endPhase)
		{
			_inEndPhase = endPhase;
			foreach (var co in _coroutines.ToArray())
			{
				if (co._done) continue;
				if (co._owner._destroyed || !co._owner._go.activeInHierarchy) { co._done = true; _coroutines.Remove(co); continue; }
				if ((co._wait is WaitForEndOfFrame) != endPhase || Time.frameCount < co._resumeFrame) continue;
				if (co._wait is WaitForSeconds && Time.time < co._resumeTime - 0.0001f) continue;
				if (co._wait is Coroutine && !((Coroutine)co._wait)._done) continue;
				if (co._wait is AsyncOperation && !((AsyncOperation)co._wait).isDone) continue;
				Step(co);
			}
			_inEndPhase = false;
		}

		/// <summary>Forgets every object, scene, coroutine and input, and sets the clock back.</summary>
		public static void Reset()
		{
			foreach (var go in _objects) { go._destroyed = true; foreach (var c in go._components) c._destroyed = true; }
			_objects.Clear(); _toDestroy.Clear(); _timedDestroy.Clear(); _coroutines.Clear(); _pendingStart.Clear(); _asyncOps.Clear();
			_scenes.Clear(); _pendingLevel = null; _click = null; _touchBegin = _touchMove = null; _touchEnd = false;
			_suspend = 0; Drawn = new List<DrawItem>(); Errors.Clear(); HasQuit = false;
			Time.time = 0; Time.frameCount = 0;
			Input.Reset();
			Screen.SetResolution(1024, 768, true);
			Application.loadedLevelName = "";
			AudioListener.pause = false;
			UnityEngine.PlayerPrefs.Reset();
			PreviewLabs.PlayerPrefs.Reset();
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _wait;
		internal int _resumeFrame;
		internal float _resumeTime;
		internal bool _done;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string _scene;
		int _steps;
		public bool isDone { get; private set; }
		public float progress { get; private set; }
		public int priority;

		internal AsyncOperation(string scene)
		{
			_scene = scene;
			if (Engine.HasScene(scene)) Engine._asyncOps.Add(this);
			else { Engine.Build(scene); isDone = true; progress = 1; }
		}

		internal void Step()
		{
			// Loading takes a fixed three frames, however big the scene is and whatever priority
			// is set. The steps give progress 0.45, then 0.9, then the scene is built and progress
			// becomes 1. In Unity, loading time depends on the scene's content.
			if (++_steps < 3) { progress = _steps * 0.45f; return; }
			Engine._asyncOps.Remove(this);
			Engine.Build(_scene);
			progress = 1;
			isDone = true;
		}
	}

	public enum ThreadPriority { Low, BelowNormal, Normal, High }

	public static class Application
	{
		public static string loadedLevelName = "";
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;
		/// <summary>
		/// This is a folder under the system temp directory, not the platform-specific path Unity
		/// uses.
		/// </summary>
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");
		public static bool isPlaying = true;

		public static void LoadLevel(string name) { Engine._pendingLevel = name; }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return new AsyncOperation(name); }
		/// <summary>
		/// This only logs the URL and opens nothing, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		/// <summary>
		/// Nothing shuts down here. OnApplicationQuit goes to every component of every object,
		/// inactive ones too, and then HasQuit is set. Run checks HasQuit and stops stepping
		/// frames, but a host calling Frame directly keeps going.
		/// </summary>
		public static void Quit()
		{
			foreach (var go in Engine._objects.ToArray())
				foreach (var c in go._components.ToArray()) Engine.Call(c, "OnApplicationQuit");
			Engine.HasQuit = true;
		}
	}

	public static class Time
	{
		public static float time;
		/// <summary>
		/// The frame step is fixed at a thirtieth of a second. In Unity, deltaTime is measured anew
		/// each frame.
		/// </summary>
		public static float deltaTime = 1f / 30f;
		public static int frameCount;
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Warnings go out as plain log lines, with nothing to mark them apart from Log, unlike
		/// Unity, which tags them as warnings.
		/// </summary>
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message)
		{
			Engine.Errors.Add(message == null ? "Null" : message.ToString());
			Log(message);
		}
		public static void LogException(Exception e) { Engine.LogException(e); }
	}
}
