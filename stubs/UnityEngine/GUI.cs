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

	/// One control of a GUI pass: its kind, its rect on the screen, what it shows.
	internal sealed class GUIControl
	{
		internal string sKind_;
		internal Rect cRect_;
		internal string sText_;
		internal string sLook_;
		internal string sKey_;
		/// The id of the window it is drawn in; ids may be negative, so outside any window it is NONE.
		internal int iWindow_ = NONE;
		internal const int NONE = int.MinValue;
		internal int iDepth_;
		internal int iOrder_;
		internal int iWindowOrder_;
		internal Color cColor_;

		internal bool interactive { get { return sKind_ == "Button" || sKind_ == "TextField" || sKind_ == "PasswordField" || sKind_ == "Window"; } }
	}

	/// The immediate-mode GUI. Each frame the host runs a repaint pass over every OnGUI, which
	/// records what is drawn; a tap first runs an event pass, in which the topmost control under the
	/// point in the last record gets it: a button returns true when the touch ends on it, a text
	/// field takes the keyboard. A window takes taps on its rect away from what lies beneath.
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		private static Matrix4x4 mMatrix_ = Matrix4x4.identity;

		public static Color color = Color.white;
		public static int depth;
		public static GUISkin skin;
		public static Matrix4x4 matrix { get { return mMatrix_; } set { mMatrix_ = value; } }

		internal static List<GUIControl> pDrawn_ = new List<GUIControl>();
		private static List<GUIControl> pDrawing_ = new List<GUIControl>();
		internal static object pOwner_;
		private static int iWindow_ = GUIControl.NONE;
		private static int iWindowCount_;
		private static readonly Dictionary<string, int> pCounts_ = new Dictionary<string, int>();
		private static readonly List<Vector2> pOffsets_ = new List<Vector2>();
		private static readonly List<Rect> pClips_ = new List<Rect>();

		internal static string sHot_;
		/// The owner and rect of the control the finger went down on: the same control when the
		/// frame draws others before it than the frame before did.
		internal static string sHotOwner_;
		internal static Rect cHotRect_;
		internal static string sKeyboard_;
		internal static string sTyped_ = "";
		private static string sNextControlName_;
		private static string sFocusedName_ = "";

		public static void SetNextControlName(string name) { sNextControlName_ = name; }
		public static string GetNameOfFocusedControl() { return sFocusedName_; }

		/// Starts a pass over every OnGUI of the frame.
		internal static void beginPass(EventType type)
		{
			Event.pCurrent_ = new Event();
			Event.pCurrent_.type = type;
			pDrawing_ = new List<GUIControl>();
			pCounts_.Clear();
			iWindowCount_ = 0;
			sFocusedName_ = "";
		}

		/// Ends the pass; a repaint pass becomes what the screen shows.
		internal static void endPass()
		{
			if (Event.pCurrent_.type == EventType.Repaint) pDrawn_ = pDrawing_;
			if (Event.pCurrent_.type == EventType.MouseUp) sHot_ = null;
			if (Event.pCurrent_.type == EventType.KeyDown) sTyped_ = "";
			Event.pCurrent_ = new Event();
		}

		/// Before each OnGUI: what it draws belongs to pOwner, at no offset, no clip, no matrix.
		internal static void beginOwner(object pOwner)
		{
			pOwner_ = pOwner;
			pOffsets_.Clear();
			pClips_.Clear();
			mMatrix_ = Matrix4x4.identity;
			color = Color.white;
			iWindow_ = GUIControl.NONE;
		}

		/// The topmost control of the last repaint under the screen point: windows above the rest,
		/// the later window above the earlier; beneath them a lower depth above a higher one, then the
		/// later drawn above the earlier, but of one OnGUI's controls the earlier, as it takes the
		/// touch first. A button over the whole screen, or one with neither text nor
		/// look, is beneath the rest of its window, as the earlier control of a window takes the touch
		/// first: such a button drawn last catches the touches that miss the others. The window itself
		/// is beneath all that is drawn in it, and beneath what its own OnGUI draws after it outside
		/// any window: it takes only the touches that no such control takes.
		internal static GUIControl hit(Vector2 point)
		{
			GUIControl pBest = null;
			foreach (GUIControl c in pDrawn_)
			{
				if (!c.interactive || !c.cRect_.Contains(point)) continue;
				if (pBest == null || above(c, pBest)) pBest = c;
			}
			return pBest;
		}

		private static bool above(GUIControl a, GUIControl b)
		{
			bool aw = a.iWindow_ != GUIControl.NONE, bw = b.iWindow_ != GUIControl.NONE;
			if (a.sKind_ == "Window" && after(b, a)) return false;
			if (b.sKind_ == "Window" && after(a, b)) return true;
			if (aw != bw) return aw;
			if (aw && a.iWindowOrder_ != b.iWindowOrder_) return a.iWindowOrder_ > b.iWindowOrder_;
			if (aw && whole(a) != whole(b)) return whole(b);
			if (aw && blank(a) != blank(b)) return blank(b);
			if (!aw && a.iDepth_ != b.iDepth_) return a.iDepth_ < b.iDepth_;
			return owner(a.sKey_) == owner(b.sKey_) ? a.iOrder_ < b.iOrder_ : a.iOrder_ > b.iOrder_;
		}

		/// Drawn by the window's own OnGUI after the window: in it, in a later window or outside.
		private static bool after(GUIControl c, GUIControl pWindow) { return owner(c.sKey_) == owner(pWindow.sKey_) && c.iOrder_ > pWindow.iOrder_; }

		private static bool whole(GUIControl c) { return c.cRect_.width >= Screen.width && c.cRect_.height >= Screen.height; }

		/// A button with neither text nor look: a touch area laid over a window's pictures.
		private static bool blank(GUIControl c) { return c.sText_ == "" && c.sLook_ == ""; }

		/// Records a control and tells whether it has the current event.
		private static GUIControl control(string kind, Rect position, string text, GUIStyle style, Texture image)
		{
			string sOwner = pOwner_ == null ? "" : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(pOwner_).ToString();
			string sScope = sOwner + "/" + iWindow_;
			int n;
			pCounts_.TryGetValue(sScope, out n);
			pCounts_[sScope] = n + 1;

			GUIControl c = new GUIControl();
			c.sKind_ = kind;
			c.cRect_ = toScreen(position);
			c.sText_ = text ?? "";
			c.sLook_ = image != null ? image.name : style != null && style.normal.background != null ? style.normal.background.name : style != null ? style.name : "";
			c.sKey_ = sScope + "/" + n + "/" + kind;
			c.iWindow_ = iWindow_;
			c.iWindowOrder_ = iWindowCount_;
			c.iDepth_ = depth;
			c.iOrder_ = pDrawing_.Count;
			c.cColor_ = color;
			if (pClips_.Count > 0 && !overlaps(pClips_[pClips_.Count - 1], c.cRect_)) return c;
			pDrawing_.Add(c);
			return c;
		}

		internal static string owner(string sKey) { return sKey.Substring(0, sKey.IndexOf('/')); }

		private static bool overlaps(Rect a, Rect b)
		{
			return a.x < b.x + b.width && b.x < a.x + a.width && a.y < b.y + b.height && b.y < a.y + a.height;
		}

		/// A rect in the current group, window or scroll view, as it stands on the screen.
		private static Rect toScreen(Rect r)
		{
			Vector2 o = pOffsets_.Count > 0 ? pOffsets_[pOffsets_.Count - 1] : Vector2.zero;
			Vector3 a = mMatrix_.MultiplyPoint(new Vector3(r.x + o.x, r.y + o.y, 0f));
			Vector3 b = mMatrix_.MultiplyPoint(new Vector3(r.x + o.x + r.width, r.y + o.y + r.height, 0f));
			Vector3 c = mMatrix_.MultiplyPoint(new Vector3(r.x + o.x + r.width, r.y + o.y, 0f));
			Vector3 d = mMatrix_.MultiplyPoint(new Vector3(r.x + o.x, r.y + o.y + r.height, 0f));
			float x0 = Mathf.Min(Mathf.Min(a.x, b.x), Mathf.Min(c.x, d.x)), x1 = Mathf.Max(Mathf.Max(a.x, b.x), Mathf.Max(c.x, d.x));
			float y0 = Mathf.Min(Mathf.Min(a.y, b.y), Mathf.Min(c.y, d.y)), y1 = Mathf.Max(Mathf.Max(a.y, b.y), Mathf.Max(c.y, d.y));
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}

		private static void push(Rect position, Vector2 scroll)
		{
			Vector2 o = pOffsets_.Count > 0 ? pOffsets_[pOffsets_.Count - 1] : Vector2.zero;
			Rect cClip = toScreen(position);
			if (pClips_.Count > 0)
			{
				Rect p = pClips_[pClips_.Count - 1];
				float x0 = Mathf.Max(p.x, cClip.x), y0 = Mathf.Max(p.y, cClip.y);
				cClip = new Rect(x0, y0, Mathf.Max(0f, Mathf.Min(p.xMax, cClip.xMax) - x0), Mathf.Max(0f, Mathf.Min(p.yMax, cClip.yMax) - y0));
			}
			pOffsets_.Add(new Vector2(o.x + position.x - scroll.x, o.y + position.y - scroll.y));
			pClips_.Add(cClip);
		}

		private static void pop()
		{
			if (pOffsets_.Count == 0) return;
			pOffsets_.RemoveAt(pOffsets_.Count - 1);
			pClips_.RemoveAt(pClips_.Count - 1);
		}

		public static void BeginGroup(Rect position) { push(position, Vector2.zero); }
		public static void EndGroup() { pop(); }

		/// The scroll position comes back within what the content lets it scroll: 0 on an axis where
		/// the content fits.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			control("ScrollView", position, "", null, null);
			Vector2 vScroll = new Vector2(Mathf.Clamp(scrollPosition.x, 0f, Mathf.Max(0f, viewRect.width - position.width)),
			                              Mathf.Clamp(scrollPosition.y, 0f, Mathf.Max(0f, viewRect.height - position.height)));
			push(position, vScroll);
			return vScroll;
		}

		public static void EndScrollView() { pop(); }

		public static void Box(Rect position, string text) { Box(position, text, GUIStyle.none); }
		public static void Box(Rect position, string text, GUIStyle style) { control("Box", position, text, style, null); }
		public static void Label(Rect position, string text) { Label(position, text, GUIStyle.none); }
		public static void Label(Rect position, string text, GUIStyle style) { control("Label", position, text, style, null); }
		public static void DrawTexture(Rect position, Texture image) { control("Texture", position, "", null, image); }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { control("Texture", position, "", null, image); }

		public static bool Button(Rect position, string text) { return Button(position, text, GUIStyle.none); }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			GUIControl c = control("Button", position, text, style, null);
			if (sHot_ != c.sKey_ && !(sHot_ != null && sHotOwner_ == owner(c.sKey_) && cHotRect_ == c.cRect_)) return false;
			if (Event.pCurrent_.type == EventType.MouseDown) sKeyboard_ = null;
			return Event.pCurrent_.type == EventType.MouseUp;
		}

		public static string TextField(Rect position, string text, GUIStyle style) { return field("TextField", position, text, style); }

		public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style)
		{
			string sText = field("PasswordField", position, password, style);
			if (pDrawing_.Count > 0 && pDrawing_[pDrawing_.Count - 1].sKind_ == "PasswordField") pDrawing_[pDrawing_.Count - 1].sText_ = new string(maskChar, sText.Length);
			return sText;
		}

		/// A text field: a tap on it takes the keyboard; what is typed then is added to its text.
		private static string field(string kind, Rect position, string text, GUIStyle style)
		{
			string sName = sNextControlName_;
			sNextControlName_ = null;
			GUIControl c = control(kind, position, text, style, null);
			if (sHot_ == c.sKey_ && Event.pCurrent_.type == EventType.MouseDown) sKeyboard_ = c.sKey_;
			if (sKeyboard_ != c.sKey_) return text;
			sFocusedName_ = sName ?? "";
			if (Event.pCurrent_.type != EventType.KeyDown || sTyped_.Length == 0) return text;
			string sText = text ?? "";
			foreach (char ch in sTyped_)
			{
				if (ch == '\b') { if (sText.Length > 0) sText = sText.Substring(0, sText.Length - 1); }
				else sText += ch;
			}
			c.sText_ = sText;
			return sText;
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			int iOuter = iWindow_;
			iWindowCount_++;
			iWindow_ = id;
			control("Window", clientRect, text, style, null);
			push(clientRect, Vector2.zero);
			Matrix4x4 mOuter = mMatrix_;
			try
			{
				func(id);
			}
			finally
			{
				pop();
				mMatrix_ = mOuter;
				iWindow_ = iOuter;
			}
			return clientRect;
		}
	}
}
