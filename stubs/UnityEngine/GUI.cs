// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUIStyle, GUIContent, GUISkin,
// GUIUtility, Event).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIContent
	{
		public string text;
		public Texture image;

		public GUIContent() { text = ""; }
		public GUIContent(string text) { this.text = text; }
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset padding = new RectOffset();
		public RectOffset overflow = new RectOffset();
		public RectOffset margin = new RectOffset();
		public TextAnchor alignment;
		public Vector2 contentOffset;
		public float fixedWidth;
		public float fixedHeight;
		public Font font;
		public int fontSize;
		public bool richText;
		public bool wordWrap;

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			normal.background = other.normal.background;
			normal.textColor = other.normal.textColor;
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
			overflow = new RectOffset(other.overflow.left, other.overflow.right, other.overflow.top, other.overflow.bottom);
			alignment = other.alignment;
			contentOffset = other.contentOffset;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
			font = other.font;
			fontSize = other.fontSize;
			richText = other.richText;
			wordWrap = other.wordWrap;
		}

		private static GUIStyle pNone_;
		public static GUIStyle none { get { return pNone_ ?? (pNone_ = new GUIStyle()); } }

		/// The height of the content laid out in the width: lines of fontSize (12 when unset) at
		/// about half a font size a character, wrapped when wordWrap is set.
		public float CalcHeight(GUIContent content, float width)
		{
			float fSize = fontSize > 0 ? fontSize : 12f;
			int iLines = 0;
			foreach (string sLine in (content.text ?? "").Split('\n'))
			{
				float fTextWidth = sLine.Length * fSize * 0.5f;
				float fInner = width - padding.left - padding.right;
				iLines += wordWrap && fInner > 0f ? Math.Max(1, (int)Math.Ceiling(fTextWidth / fInner)) : 1;
			}
			return iLines * fSize * 1.2f + padding.top + padding.bottom;
		}
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle horizontalScrollbar = new GUIStyle();
		public GUIStyle horizontalScrollbarThumb = new GUIStyle();
		public GUIStyle verticalScrollbar = new GUIStyle();
		public GUIStyle verticalScrollbarThumb = new GUIStyle();
	}

	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		KeyDown = 4,
		Repaint = 7,
		Layout = 8
	}

	public sealed class Event
	{
		public EventType type = EventType.Repaint;
		public KeyCode keyCode;
		public string sKey_ = "";

		internal static Event pCurrent_ = new Event();

		public static Event current { get { return pCurrent_; } }

		public static Event KeyboardEvent(string key)
		{
			Event e = new Event();
			e.type = EventType.KeyDown;
			e.sKey_ = key;
			return e;
		}

		public override bool Equals(object obj)
		{
			Event e = obj as Event;
			return e != null && e.type == type && e.sKey_ == sKey_ && e.keyCode == keyCode;
		}

		public override int GetHashCode() { return (int)type ^ sKey_.GetHashCode(); }
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector3 p = new Vector3(pivotPoint.x, pivotPoint.y, 0f);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, Vector3.one) * Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, 0f, angle), Vector3.one)
				* Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		private static Matrix4x4 mMatrix_ = Matrix4x4.identity;

		public static Color color = Color.white;
		public static int depth;
		public static GUISkin skin;
		public static Matrix4x4 matrix { get { return mMatrix_; } set { mMatrix_ = value; } }

		private static string sNextControlName_;
		private static string sFocused_ = "";

		public static void SetNextControlName(string name) { sNextControlName_ = name; }
		public static string GetNameOfFocusedControl() { return sFocused_; }

		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }

		public static void Box(Rect position, string text) { Box(position, text, GUIStyle.none); }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, string text) { Label(position, text, GUIStyle.none); }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }

		public static bool Button(Rect position, string text) { return Button(position, text, GUIStyle.none); }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }

		public static string TextField(Rect position, string text, GUIStyle style) { sNextControlName_ = null; return text; }
		public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style) { sNextControlName_ = null; return password; }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			func(id);
			return clientRect;
		}
	}
}
