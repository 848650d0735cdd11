// Stand-in for part of UnityEngine (Unity is not available here): objects, components and their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool _destroyed, _pendingDestroy;
		public virtual string name { get { return _name; } set { _name = value ?? ""; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }
		public override bool Equals(object o) { return o is Object && this == (Object)o || o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj)
		{
			if (IsNull(obj) || obj._pendingDestroy) return;
			obj._pendingDestroy = true;
			Engine._toDestroy.Add(obj);
		}
		public static void Destroy(Object obj, float t)
		{
			if (t <= 0) Destroy(obj);
			else if (!IsNull(obj)) Engine._timedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (var go in Engine._objects.ToArray())
			{
				if (go._destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (var c in go._components) if (type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		public string tag = "Untagged";
		public readonly Transform transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Engine._objects.Add(this);
			transform = new Transform();
			transform._go = this;
			_components.Add(transform);
		}

		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy
		{
			get { return !_destroyed && _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public GameObject gameObject { get { return this; } }
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			Engine.HierarchyChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			c._go = this;
			Engine.InitFields(c, 0);
			_components.Add(c);
			if (activeInHierarchy && Engine._suspend == 0) Engine.Wake(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in _components) if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in _components) if (!c._destroyed && c is T) list.Add((T)(object)c);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			T mine = GetComponent<T>();
			if (mine != null && !(mine is Object && !(Object)(object)mine)) return mine;
			foreach (var child in transform._children.ToArray())
			{
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null && !(found is Object && !(Object)(object)found)) return found;
			}
			return default(T);
		}

		public void SendMessage(string methodName)
		{
			foreach (var c in _components.ToArray())
				if (c is MonoBehaviour && !c._destroyed) Engine.Call(c, methodName);
		}

		/// <summary>
		/// Only an exact whole-name match is found here. Unity's GameObject.Find also takes a path
		/// of names separated by '/'.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (var go in Engine._objects) if (!go._destroyed && go.activeInHierarchy && go.name == name) return go;
			return null;
		}
		/// <summary>
		/// An unknown tag just gives null here. Unity throws when the tag is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var go in Engine._objects) if (!go._destroyed && go.activeInHierarchy && go.tag == tag) return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject _go;
		internal bool _awoken;
		public GameObject gameObject { get { return _go; } }
		public Transform transform { get { return _go.transform; } }
		public override string name { get { return _go.name; } set { _go.name = value; } }
		public string tag { get { return _go.tag; } set { _go.tag = value; } }
		public bool CompareTag(string t) { return _go.tag == t; }
		public T GetComponent<T>() { return _go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _go.GetComponent(type); }
		public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }
		public void SendMessage(string methodName) { _go.SendMessage(methodName); }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (!_awoken || !_go.activeInHierarchy) return;
				if (value) Engine.Enabled(this); else Engine.Call(this, "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && _go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal float _guiDepth;
		internal bool _started;
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));
		}
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		/// <summary>
		/// Rotation is a plain field that nothing here reads. It does not turn children or change
		/// their position the way Unity's rotation does.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (_parent == value) return;
				Vector3 pos = position, scale = lossyScale;
				bool was = _go.activeInHierarchy;
				if (_parent != null) _parent._children.Remove(this);
				_parent = value;
				if (value != null) value._children.Add(this);
				position = pos;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				Engine.HierarchyChanged(_go, was);
			}
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 lossyScale
		{
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}
		public Vector3 position
		{
			// World position is the parent's position plus the local position scaled by the
			// parent's lossy scale, with rotation left out. For example, a parent at (10,0,0) with
			// scale (2,2,2) and a child at local (1,0,0) gives (12,0,0). Unity also applies the
			// parent's rotation, so a rotated parent places the child elsewhere there.
			get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
			set
			{
				if (_parent == null) { localPosition = value; return; }
				Vector3 d = value - _parent.position, s = _parent.lossyScale;
				localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
			}
		}
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int i) { return _children[i]; }
		/// <summary>
		/// Only direct children with exactly this name are searched. Unity's Transform.Find also
		/// follows paths such as "a/b" down through descendants.
		/// </summary>
		public Transform Find(string n)
		{
			foreach (var c in _children) if (c.name == n) return c;
			return null;
		}
		public void Translate(Vector3 v) { position += v; }
		public void Translate(float x, float y, float z) { position += new Vector3(x, y, z); }
		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
		public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
	}
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class HideInInspector : Attribute { }
	public sealed class SerializeField : Attribute { }
}
