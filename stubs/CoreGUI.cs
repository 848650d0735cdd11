// Stand-in for part of UnityEngine (Unity is not available here): the immediate-mode GUI. Nothing is
// drawn; each label, button, box and texture is recorded in Engine.Drawn, and a click reaches the
// topmost button under it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout }

	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
		public Vector2 mousePosition;
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public static GUIStyle none { get { return new GUIStyle(); } }
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public TextAnchor alignment;
		public bool wordWrap, richText;
		public float fixedWidth, fixedHeight;
		public RectOffset padding = new RectOffset(), margin = new RectOffset(), border = new RectOffset();

		public GUIStyle() { }
		/// <summary>
		/// Only the font, text settings, size, the normal state and padding are copied. Hover,
		/// active, margin and border keep fresh empty values. Unity's copy constructor copies every
		/// setting.
		/// </summary>
		public GUIStyle(GUIStyle other)
		{
			font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle;
			normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
			alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText;
			fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
		}

		public float lineHeight { get { return fontSize > 0 ? fontSize * 1.2f : 16f; } }

		/// <summary>A plain fixed-width metric: each character is 0.6 of the font size wide (8 px by default).</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			string text = content == null ? "" : content.text ?? "";
			int lines = 1, longest = 0, cur = 0;
			foreach (char ch in text)
			{
				if (ch == '\n') { lines++; cur = 0; continue; }
				if (++cur > longest) longest = cur;
			}
			float cw = fontSize > 0 ? fontSize * 0.6f : 8f;
			return new Vector2(longest * cw + padding.horizontal, lines * lineHeight + padding.vertical);
		}
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle();
		public GUIStyle verticalScrollbar = new GUIStyle { fixedWidth = 15 };
	}

	public class GUIContent
	{
		public static GUIContent none { get { return new GUIContent(""); } }
		public string text;
		public Texture image;
		public GUIContent() { text = ""; }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
	}

	public static class GUIUtility
	{
		public static int hotControl;
		/// <summary>
		/// This has an empty body, so later GUI calls are neither turned nor recorded as turned.
		/// Unity rotates the GUI matrix around the pivot.
		/// </summary>
		public static void RotateAroundPivot(float angle, Vector2 pivot) { }
	}

	public static class GUI
	{
		static GUISkin _defaultSkin = new GUISkin();
		internal static Vector2? _clickPending;
		static readonly List<Vector2> _offsets = new List<Vector2>();
		static readonly List<Rect> _clips = new List<Rect>();

		public static int depth;
		public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		public static bool enabled = true;
		public static GUISkin skin = _defaultSkin;

		internal static void BeginCall()
		{
			depth = 0;
			color = backgroundColor = contentColor = Color.white;
			enabled = true;
			skin = _defaultSkin;
			_offsets.Clear();
			_clips.Clear();
		}

		static Rect ToScreen(Rect r)
		{
			foreach (var o in _offsets) { r.x += o.x; r.y += o.y; }
			return r;
		}

		/// <summary>
		/// Style arguments are ignored everywhere and nothing is rendered. Only the kind, the rect
		/// moved by any open scroll views, the text, the texture and the current GUI.color are
		/// kept.
		/// </summary>
		static void Record(string kind, Rect r, string text, Texture tex)
		{
			Engine.Drawn.Add(new Engine.DrawItem { kind = kind, rect = ToScreen(r), text = text, texture = tex, color = color });
		}

		public static void Label(Rect r, string text) { Record("label", r, text, null); }
		public static void Label(Rect r, string text, GUIStyle style) { Record("label", r, text, null); }
		public static void Label(Rect r, GUIContent c) { Record("label", r, c.text, c.image); }
		public static void Label(Rect r, GUIContent c, GUIStyle style) { Record("label", r, c.text, c.image); }
		public static void Label(Rect r, Texture t) { Record("label", r, null, t); }
		public static void Label(Rect r, Texture t, GUIStyle style) { Record("label", r, null, t); }

		public static void Box(Rect r, string text) { Record("box", r, text, null); }
		public static void Box(Rect r, string text, GUIStyle style) { Record("box", r, text, null); }
		public static void Box(Rect r, GUIContent c) { Record("box", r, c.text, c.image); }
		public static void Box(Rect r, GUIContent c, GUIStyle style) { Record("box", r, c.text, c.image); }
		public static void Box(Rect r, Texture t) { Record("box", r, null, t); }

		public static void DrawTexture(Rect r, Texture t) { Record("texture", r, null, t); }
		public static void DrawTexture(Rect r, Texture t, ScaleMode mode) { Record("texture", r, null, t); }
		public static void DrawTexture(Rect r, Texture t, ScaleMode mode, bool alphaBlend) { Record("texture", r, null, t); }
		public static void DrawTexture(Rect r, Texture t, ScaleMode mode, bool alphaBlend, float aspect) { Record("texture", r, null, t); }
		public static void DrawTextureWithTexCoords(Rect r, Texture t, Rect texCoords) { Record("texture", r, null, t); }
		public static void DrawTextureWithTexCoords(Rect r, Texture t, Rect texCoords, bool alphaBlend) { Record("texture", r, null, t); }

		public static bool Button(Rect r, string text) { return DoButton(r, text, null); }
		public static bool Button(Rect r, string text, GUIStyle style) { return DoButton(r, text, null); }
		public static bool Button(Rect r, GUIContent c) { return DoButton(r, c.text, c.image); }
		public static bool Button(Rect r, GUIContent c, GUIStyle style) { return DoButton(r, c.text, c.image); }
		public static bool Button(Rect r, Texture t) { return DoButton(r, null, t); }
		public static bool Button(Rect r, Texture t, GUIStyle style) { return DoButton(r, null, t); }

		/// <summary>
		/// A button reports a click on the frame the point lands inside its rect and every open
		/// scroll clip. Unity needs a press and a release on the same control. The first button to
		/// take the click clears it, so later buttons in the same pass see none.
		/// </summary>
		static bool DoButton(Rect r, string text, Texture tex)
		{
			Record("button", r, text, tex);
			if (!_clickPending.HasValue || !enabled) return false;
			Vector2 p = _clickPending.Value;
			if (!ToScreen(r).Contains(p)) return false;
			foreach (var clip in _clips) if (!clip.Contains(p)) return false;
			_clickPending = null;
			return true;
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view) { return BeginScrollView(position, scroll, view, false, false); }
		public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view, bool alwaysH, bool alwaysV)
		{
			// As Unity: the view scrolls no further than its content goes past the position's rect.
			scroll.x = Mathf.Clamp(scroll.x, 0, Mathf.Max(view.width - position.width, 0));
			scroll.y = Mathf.Clamp(scroll.y, 0, Mathf.Max(view.height - position.height, 0));
			_clips.Add(ToScreen(position));
			_offsets.Add(new Vector2(position.x - scroll.x - view.x, position.y - scroll.y - view.y));
			return scroll;
		}
		public static void EndScrollView()
		{
			if (_offsets.Count > 0) _offsets.RemoveAt(_offsets.Count - 1);
			if (_clips.Count > 0) _clips.RemoveAt(_clips.Count - 1);
		}
	}
}
