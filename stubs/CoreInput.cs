// Stand-in for part of UnityEngine (Unity is not available here): Input, touches, Screen and Camera.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Touch? _touch;
		static bool _clicked;
		public static Vector3 mousePosition;
		public static bool multiTouchEnabled = true;

		internal static void BeginFrame(Vector2? click, ref Vector2? begin, ref Vector2? move, ref bool end)
		{
			_clicked = click.HasValue;
			if (click.HasValue) mousePosition = new Vector3(click.Value.x, Screen.height - click.Value.y, 0);
			if (_touch.HasValue && (_touch.Value.phase == TouchPhase.Ended || _touch.Value.phase == TouchPhase.Canceled)) _touch = null;
			if (begin.HasValue)
			{
				_touch = new Touch { fingerId = 0, position = begin.Value, phase = TouchPhase.Began, tapCount = 1, deltaTime = Time.deltaTime };
				mousePosition = begin.Value;
			}
			else if (_touch.HasValue)
			{
				Touch t = _touch.Value;
				t.deltaPosition = Vector2.zero;
				t.phase = TouchPhase.Stationary;
				if (move.HasValue)
				{
					t.deltaPosition = move.Value - t.position;
					t.position = move.Value;
					t.phase = TouchPhase.Moved;
					mousePosition = move.Value;
				}
				if (end) t.phase = TouchPhase.Ended;
				_touch = t;
			}
			begin = move = null;
			end = false;
		}

		internal static void Reset() { _touch = null; _clicked = false; mousePosition = Vector3.zero; }

		/// <summary>
		/// At most one touch exists here, whatever multiTouchEnabled holds, while Unity reports
		/// every finger on the screen.
		/// </summary>
		public static int touchCount { get { return _touch.HasValue ? 1 : 0; } }
		public static Touch[] touches { get { return _touch.HasValue ? new[] { _touch.Value } : new Touch[0]; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		/// <summary>
		/// Only "Fire1" is known here, and it is true on any click or live touch; other names give
		/// false, while Unity looks names up in the project's input settings.
		/// </summary>
		public static bool GetButton(string name) { return name == "Fire1" && (_clicked || _touch.HasValue); }
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static bool fullScreen = true;
		/// <summary>
		/// The new size applies at once here; Unity switches resolution only when the current frame
		/// is finished.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public float depth;
		public Color backgroundColor = Color.black;

		public static Camera main
		{
			get
			{
				foreach (var go in Engine._objects)
				{
					if (go._destroyed || go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					foreach (var c in go._components) if (c is Camera && !c._destroyed && ((Camera)c)._enabled) return (Camera)c;
				}
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// Half the height of the view at a distance in front of the camera.
		float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		/// <summary>
		/// Rotation is ignored here, as if the camera always faced +z, while Unity applies the
		/// camera's full transform.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = HalfHeight(p.z), half = Screen.height * 0.5f;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width * 0.5f) / half * h, c.y + (p.y - half) / half * h, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float z = p.z - c.z, h = HalfHeight(z), half = Screen.height * 0.5f;
			if (h == 0) h = 1;
			return new Vector3(Screen.width * 0.5f + (p.x - c.x) / h * half, half + (p.y - c.y) / h * half, z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward);
			Vector3 far = ScreenToWorldPoint(new Vector3(p.x, p.y, 1f));
			return new Ray(transform.position, (far - transform.position).normalized);
		}
	}
}
