// Stand-in for Unity's engine (UnityEngine): the immediate-mode GUI (GUI, GUIUtility, GUIStyle, GUISkin, GUIContent, Event, TextEditor) and its control logic. Not Unity's code; written from the callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine {
	public enum EventType {
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6,
		Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12,
		mouseDown = 0, mouseUp = 1
	}

	public enum FocusType { Native, Keyboard, Passive }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum TextClipping { Overflow, Clip }

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	// One GUI event. The Player makes one per input event, per Layout and per Repaint, and copies each
	// in turn into one object, as Unity does, so an Event kept from earlier reads the current one.
	public class Event {
		public static Event current { get; internal set; }
		internal static readonly Event s_Current = new Event(EventType.Ignore, Vector2.zero);
		static int s_Serial;
		internal int serial; // which event the object holds now

		internal Vector2 screenPosition; // GUI coordinates: origin top-left of the screen
		public EventType type { get; internal set; }
		public KeyCode keyCode { get; internal set; }
		public char character { get; internal set; }
		internal Vector2 delta { get; set; }
		internal int button { get; set; }
		internal int clickCount { get; set; }
		internal bool shift { get; set; }

		internal Event(EventType type, Vector2 screenPosition) {
			this.type = type;
			this.screenPosition = screenPosition;
		}

		// The pointer in the local space of the current GUI.matrix, window and scroll view.
		public Vector2 mousePosition => GUIUtility.ScreenToLocal(screenPosition);

		public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;

		internal bool isMouse => type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag;

		// Repaint and Layout cannot be used up; every other event becomes Used.
		public void Use() {
			if (type != EventType.Repaint && type != EventType.Layout) type = EventType.Used;
		}

		// While GUI.enabled is false mouse events are Ignore, except MouseUp/MouseDrag for the hot control.
		public EventType GetTypeForControl(int controlID) {
			if (!GUI.enabled && isMouse) {
				if ((type == EventType.MouseUp || type == EventType.MouseDrag) && GUIUtility.hotControl == controlID) return type;
				return EventType.Ignore;
			}
			return type;
		}

		internal void CopyFrom(Event o) {
			type = o.type;
			screenPosition = o.screenPosition;
			keyCode = o.keyCode;
			character = o.character;
			delta = o.delta;
			button = o.button;
			clickCount = o.clickCount;
			shift = o.shift;
			serial = ++s_Serial;
		}

		public override string ToString() => "Event:" + type + " " + screenPosition;
	}

	public static class GUIUtility {
		// A clip level: a window or a scroll view. offset maps local coordinates to the unclipped space
		// (the space GUI.matrix applies to); visible is the visible area in that unclipped space.
		internal sealed class Clip {
			internal Vector2 offset;
			internal Rect visible;
			internal GUI.ScrollState scroll;
			internal GUI.WindowState window;
		}

		public static int hotControl { get; set; }
		public static int keyboardControl { get; set; }

		internal static int s_NextId = 1;
		static int s_LastSerial;
		static EventType s_LastType = EventType.Ignore;
		static bool s_FocusClaimed;
		static Matrix4x4 s_Matrix = Matrix4x4.identity, s_Inverse = Matrix4x4.identity;
		internal static readonly List<Clip> s_Clips = new List<Clip>();
		static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
		static readonly Dictionary<int, object> s_States = new Dictionary<int, object>();
		static string s_PendingFocus;

		// Ids run in order from the base set in BeginOnGUI, so a control gets the same id in every event.
		public static int GetControlID(int hint, FocusType focus) => s_NextId++;

		// The state kept for a control across events (a TextEditor for a text control), made when first asked for.
		public static object GetStateObject(Type t, int controlID) {
			object state;
			if (!s_States.TryGetValue(controlID, out state) || state.GetType() != t) s_States[controlID] = state = Activator.CreateInstance(t);
			return state;
		}

		internal static Matrix4x4 matrix {
			get => s_Matrix;
			set { s_Matrix = value; s_Inverse = value.inverse; }
		}

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) {
			AroundPivot(Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scale.x, scale.y, 1f)), pivotPoint);
		}

		// Positive angles turn clockwise on screen (y grows downwards).
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) {
			AroundPivot(Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(angle, new Vector3(0f, 0f, 1f)), Vector3.one), pivotPoint);
		}

		// The pivot is in the current GUI space; the point under it stays where it is on screen.
		static void AroundPivot(Matrix4x4 m, Vector2 pivot) {
			Vector2 q = pivot + ClipOffset;
			Matrix4x4 to = Matrix4x4.TRS(new Vector3(q.x, q.y, 0f), Quaternion.identity, Vector3.one);
			Matrix4x4 back = Matrix4x4.TRS(new Vector3(-q.x, -q.y, 0f), Quaternion.identity, Vector3.one);
			matrix = s_Matrix * to * m * back;
		}

		// Called by the Player before each behaviour's OnGUI call, for every event.
		internal static void BeginOnGUI(int owner) {
			Event e = Event.current;
			if (e.serial != s_LastSerial) NewEvent(e);
			s_NextId = owner * 100000 + 1;
			matrix = Matrix4x4.identity;
			s_Clips.Clear();
			GUI.ResetState();
			GUI.BeginWindows(owner);
		}

		// Called by the Player after each OnGUI call; closes what the call left open.
		internal static void EndOnGUI() {
			s_Clips.Clear();
			GUI.s_WindowStack.Clear();
			matrix = Matrix4x4.identity;
		}

		// Forgets all GUI state kept across frames (Player.Reset).
		internal static void ResetState() {
			hotControl = keyboardControl = 0;
			s_LastSerial = 0;
			s_LastType = EventType.Ignore;
			s_FocusClaimed = false;
			s_Names.Clear();
			s_States.Clear();
			s_PendingFocus = null;
			matrix = Matrix4x4.identity;
			s_Clips.Clear();
			GUI.ResetState();
			GUI.ForgetAll();
		}

		// The first sight of an event settles the one before: a MouseDown that no text control
		// claimed drops keyboard focus, and a MouseUp ends any hot control left behind.
		static void NewEvent(Event e) {
			if (s_LastType == EventType.MouseDown && !s_FocusClaimed) keyboardControl = 0;
			if (s_LastType == EventType.MouseUp) hotControl = 0;
			s_LastSerial = e.serial;
			s_LastType = e.type;
			s_FocusClaimed = false;
		}

		internal static void TakeFocus(int id) {
			keyboardControl = id;
			s_FocusClaimed = true;
		}

		// Attaches a name (from SetNextControlName) to a text control's id; a pending FocusControl
		// for that name gives it focus now.
		internal static void NameControl(int id, string name) {
			if (name == null) {
				s_Names.Remove(id);
				return;
			}
			s_Names[id] = name;
			if (s_PendingFocus != null && s_PendingFocus == name) {
				s_PendingFocus = null;
				TakeFocus(id);
			}
		}

		internal static void FocusControl(string name) {
			s_PendingFocus = null;
			keyboardControl = 0;
			if (string.IsNullOrEmpty(name)) return;
			foreach (KeyValuePair<int, string> kv in s_Names) {
				if (kv.Value == name) {
					TakeFocus(kv.Key);
					return;
				}
			}
			s_PendingFocus = name;
		}

		internal static string FocusedName() {
			string name;
			if (keyboardControl != 0 && s_Names.TryGetValue(keyboardControl, out name)) return name;
			return "";
		}

		internal static Vector2 ClipOffset => s_Clips.Count == 0 ? Vector2.zero : s_Clips[s_Clips.Count - 1].offset;

		// area is in the current local space; origin is the local point that becomes the new (0,0).
		internal static Clip PushClip(Rect area, Vector2 origin) {
			Vector2 off = ClipOffset;
			Rect vis = new Rect(area.x + off.x, area.y + off.y, area.width, area.height);
			if (s_Clips.Count > 0) vis = Intersect(vis, s_Clips[s_Clips.Count - 1].visible);
			Clip c = new Clip { offset = off + origin, visible = vis };
			s_Clips.Add(c);
			return c;
		}

		internal static void PopClip(Clip c) {
			int i = s_Clips.LastIndexOf(c);
			if (i >= 0) s_Clips.RemoveRange(i, s_Clips.Count - i);
		}

		static Rect Intersect(Rect a, Rect b) {
			float x0 = Math.Max(a.x, b.x), y0 = Math.Max(a.y, b.y);
			float x1 = Math.Min(a.xMax, b.xMax), y1 = Math.Min(a.yMax, b.yMax);
			return new Rect(x0, y0, Math.Max(0f, x1 - x0), Math.Max(0f, y1 - y0));
		}

		internal static Vector2 ScreenToLocal(Vector2 screen) {
			Vector3 p = s_Inverse.MultiplyPoint3x4(new Vector3(screen.x, screen.y, 0f));
			return new Vector2(p.x, p.y) - ClipOffset;
		}

		// The axis-aligned bounds on screen of a local rect.
		internal static Rect LocalToScreen(Rect r) {
			Vector2 off = ClipOffset;
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			for (int i = 0; i < 4; i++) {
				Vector3 p = new Vector3(r.x + off.x + ((i & 1) == 0 ? 0f : r.width), r.y + off.y + ((i & 2) == 0 ? 0f : r.height), 0f);
				p = s_Matrix.MultiplyPoint3x4(p);
				x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y);
				x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y);
			}
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}

		// Whether a local rect shows inside the current window or scroll view.
		internal static bool IsVisible(Rect r) {
			if (s_Clips.Count == 0) return true;
			Vector2 off = ClipOffset;
			Rect v = s_Clips[s_Clips.Count - 1].visible;
			return r.x + off.x < v.xMax && r.xMax + off.x > v.x && r.y + off.y < v.yMax && r.yMax + off.y > v.y;
		}

		// Whether a local point lies in the visible part of the current window or scroll view.
		internal static bool InClip(Vector2 p) {
			if (s_Clips.Count == 0) return true;
			return s_Clips[s_Clips.Count - 1].visible.Contains(p + ClipOffset);
		}
	}

	public static class GUI {
		public delegate void WindowFunction(int id);

		// Per-window state kept by id across events and frames: the function and the GUI state of the
		// last GUI.Window call, which the window runs in.
		internal sealed class WindowState {
			internal int id, owner, ranFor, paintedFrame = -1; // ranFor: the serial of the event its function last ran for
			internal Rect rect;
			internal bool moved; // dragged since the last GUI.Window call, which then keeps the dragged rect
			internal Vector2 origin; // the window's x,y when its function was called (its clip origin)
			internal Vector2 dragStart, dragRectStart;
			internal WindowFunction func;
			internal GUIContent title;
			internal Matrix4x4 matrix;
			internal GUISkin skin;
			internal bool enabled;
		}

		// Per-scroll-view state kept by control id; the wheel sets pos and apply, read by the next Begin.
		internal sealed class ScrollState {
			internal Vector2 pos;
			internal bool apply;
			internal Rect position, view;
		}

		static GUISkin s_Skin, s_DefaultSkin;
		static string s_Tooltip = "";
		static string s_NextName;
		static readonly Dictionary<int, WindowState> s_Windows = new Dictionary<int, WindowState>();
		internal static readonly List<WindowState> s_WindowStack = new List<WindowState>();
		internal static readonly List<int> s_WindowOrder = new List<int>(); // front first
		static readonly List<WindowState> s_Drawn = new List<WindowState>(); // by the current OnGUI call
		static int s_Owner;
		static readonly Dictionary<int, ScrollState> s_Scrolls = new Dictionary<int, ScrollState>();
		static readonly int s_ButtonHash = "Button".GetHashCode(), s_ToggleHash = "Toggle".GetHashCode(),
			s_SliderHash = "Slider".GetHashCode(), s_TextHash = "TextField".GetHashCode(),
			s_ScrollHash = "ScrollView".GetHashCode(), s_DragHash = "DragWindow".GetHashCode();

		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;

		public static string tooltip {
			get => s_Tooltip;
			set => s_Tooltip = value ?? "";
		}

		public static Matrix4x4 matrix {
			get => GUIUtility.matrix;
			set => GUIUtility.matrix = value;
		}

		// Readable outside OnGUI too (Unity throws there), since elements fetch their styles in Start.
		public static GUISkin skin {
			get => currentSkin;
			set => s_Skin = value;
		}

		internal static GUISkin defaultSkin => s_DefaultSkin ?? (s_DefaultSkin = new GUISkin { name = "GameSkin" });
		internal static GUISkin currentSkin => s_Skin != null ? s_Skin : defaultSkin;

		internal static void ResetState() {
			color = backgroundColor = contentColor = Color.white;
			enabled = true;
			s_Skin = null;
			s_Tooltip = "";
			s_NextName = null;
			s_WindowStack.Clear();
		}

		internal static void ForgetAll() {
			s_Windows.Clear();
			s_WindowOrder.Clear();
			s_Scrolls.Clear();
		}

		// ---- helpers shared by the controls ----

		static EventType TypeFor(int id) => Event.current == null ? EventType.Ignore : Event.current.GetTypeForControl(id);

		// The pointer is over a local rect, inside the visible part of the current clip.
		internal static bool Hit(Rect r) {
			Event e = Event.current;
			if (e == null) return false;
			Vector2 m = e.mousePosition;
			return r.Contains(m) && GUIUtility.InClip(m);
		}

		internal static void Tooltip(Rect r, GUIContent c) {
			if (c != null && !string.IsNullOrEmpty(c.tooltip) && Hit(r)) s_Tooltip = c.tooltip;
		}

		internal static string Text(GUIContent c) {
			if (c == null) return "";
			if (!string.IsNullOrEmpty(c.text)) return c.text;
			return c.image != null ? c.image.name ?? "" : "";
		}

		// Adds one line to the draw list, only on Repaint and only when visible in the current clip.
		internal static void Record(string kind, Rect r, string text) {
			Event e = Event.current;
			if (e == null || e.type != EventType.Repaint || !GUIUtility.IsVisible(r)) return;
			Player.Record(kind, GUIUtility.LocalToScreen(r), text ?? "");
		}

		// ---- Label, Box, DrawTexture: drawing only ----

		public static void Label(Rect position, GUIContent content) => Label(position, content, currentSkin.label);

		public static void Label(Rect position, string text, GUIStyle style) => Label(position, new GUIContent(text), style);

		public static void Label(Rect position, GUIContent content, GUIStyle style) {
			Tooltip(position, content);
			Record("Label", position, Text(content));
		}

		public static void Box(Rect position, string text, GUIStyle style) => Box(position, new GUIContent(text), style);

		public static void Box(Rect position, GUIContent content, GUIStyle style) {
			Tooltip(position, content);
			Record("Box", position, Text(content));
		}

		public static void DrawTexture(Rect position, Texture image) => DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f);

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) {
			if (image == null) return;
			Record("DrawTexture", position, image.name);
		}

		// ---- Button and Toggle ----

		public static bool Button(Rect position, string text) => DoButton(position, new GUIContent(text), currentSkin.button);

		public static bool Button(Rect position, string text, GUIStyle style) => DoButton(position, new GUIContent(text), style);

		public static bool Button(Rect position, GUIContent content, GUIStyle style) => DoButton(position, content, style);

		// True on a MouseUp inside after a MouseDown inside.
		static bool DoButton(Rect r, GUIContent content, GUIStyle style) {
			int id = GUIUtility.GetControlID(s_ButtonHash, FocusType.Passive);
			Tooltip(r, content);
			if (Click(id, r)) return true;
			if (TypeFor(id) == EventType.Repaint) Record("Button", r, Text(content));
			return false;
		}

		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style) {
			int id = GUIUtility.GetControlID(s_ToggleHash, FocusType.Passive);
			Tooltip(position, content);
			if (Click(id, position)) value = !value;
			if (TypeFor(id) == EventType.Repaint) Record("Toggle", position, (value ? "[x] " : "[ ] ") + Text(content));
			return value;
		}

		// The press-and-release logic of Button and Toggle, through hotControl.
		static bool Click(int id, Rect r) {
			Event e = Event.current;
			switch (TypeFor(id)) {
			case EventType.MouseDown:
				if (Hit(r)) {
					GUIUtility.hotControl = id;
					e.Use();
				}
				break;
			case EventType.MouseDrag:
				if (GUIUtility.hotControl == id) e.Use();
				break;
			case EventType.MouseUp:
				if (GUIUtility.hotControl == id) {
					GUIUtility.hotControl = 0;
					e.Use();
					return Hit(r);
				}
				break;
			}
			return false;
		}

		// ---- Sliders ----

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) =>
			DoSlider("HorizontalSlider", position, value, leftValue, rightValue, true);

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) =>
			DoSlider("HorizontalSlider", position, value, leftValue, rightValue, true);

		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb) =>
			DoSlider("VerticalSlider", position, value, topValue, bottomValue, false);

		// start is the value at the left (top) end and end at the right (bottom); either order works.
		static float DoSlider(string kind, Rect r, float value, float start, float end, bool horizontal) {
			int id = GUIUtility.GetControlID(s_SliderHash, FocusType.Passive);
			Event e = Event.current;
			switch (TypeFor(id)) {
			case EventType.MouseDown:
				if (Hit(r)) {
					GUIUtility.hotControl = id;
					value = SliderValue(r, start, end, horizontal);
					e.Use();
				}
				break;
			case EventType.MouseDrag:
				if (GUIUtility.hotControl == id) {
					value = SliderValue(r, start, end, horizontal);
					e.Use();
				}
				break;
			case EventType.MouseUp:
				if (GUIUtility.hotControl == id) {
					GUIUtility.hotControl = 0;
					e.Use();
				}
				break;
			}
			value = Mathf.Clamp(value, Math.Min(start, end), Math.Max(start, end));
			if (TypeFor(id) == EventType.Repaint) Record(kind, r, value.ToString("0.###", CultureInfo.InvariantCulture));
			return value;
		}

		static float SliderValue(Rect r, float start, float end, bool horizontal) {
			Vector2 m = Event.current.mousePosition;
			float length = horizontal ? r.width : r.height;
			float t = length <= 0f ? 0f : Mathf.Clamp01(horizontal ? (m.x - r.x) / length : (m.y - r.y) / length);
			return start + (end - start) * t;
		}

		// ---- Text controls ----

		public static string TextField(Rect position, string text, GUIStyle style) => DoText("TextField", position, text, -1, false, '\0');

		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) => DoText("TextField", position, text, maxLength, false, '\0');

		public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style) => DoText("PasswordField", position, password, -1, false, maskChar);

		public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style) => DoText("PasswordField", position, password, maxLength, false, maskChar);

		public static string TextArea(Rect position, string text, GUIStyle style) => DoText("TextArea", position, text, -1, true, '\0');

		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) => DoText("TextArea", position, text, maxLength, true, '\0');

		// A MouseDown inside takes keyboard focus with the cursor at the end; focus given by FocusControl
		// selects a single-line control's whole text. KeyDown events edit the focused control's text.
		static string DoText(string kind, Rect r, string text, int maxLength, bool multiline, char mask) {
			int id = GUIUtility.GetControlID(s_TextHash, FocusType.Keyboard);
			GUIUtility.NameControl(id, s_NextName);
			s_NextName = null;
			if (text == null) text = "";
			if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
			TextEditor editor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), id);
			editor.text = text;
			editor.pos = Math.Min(editor.pos, text.Length);
			editor.selectPos = Math.Min(editor.selectPos, text.Length);
			bool focused = GUIUtility.keyboardControl == id;
			if (focused && !editor.hasFocus) {
				editor.pos = multiline ? 0 : text.Length;
				editor.selectPos = 0;
			}
			editor.hasFocus = focused;
			Event e = Event.current;
			switch (TypeFor(id)) {
			case EventType.MouseDown:
				if (Hit(r)) {
					GUIUtility.TakeFocus(id);
					editor.hasFocus = true;
					editor.pos = editor.selectPos = text.Length;
					e.Use();
				}
				break;
			case EventType.KeyDown:
				if (focused && enabled) text = EditText(e, editor, maxLength, multiline);
				break;
			case EventType.Repaint:
				Record(kind, r, mask != '\0' ? new string(mask, text.Length) : text);
				break;
			}
			return text;
		}

		// Left/Right/Home/End move the cursor; with Shift the other end stays, selecting what is between.
		// A printable character replaces the selection or goes in at the cursor, Backspace removes the
		// selection or the character before the cursor, Return adds a line only in a TextArea.
		static string EditText(Event e, TextEditor editor, int maxLength, bool multiline) {
			string text = editor.text, insert;
			char c = e.character;
			int start = Math.Min(editor.pos, editor.selectPos), selected = Math.Abs(editor.pos - editor.selectPos);
			switch (e.keyCode) {
			case KeyCode.LeftArrow:
			case KeyCode.RightArrow:
			case KeyCode.Home:
			case KeyCode.End:
				editor.pos = e.keyCode == KeyCode.Home ? 0 : e.keyCode == KeyCode.End ? text.Length :
					Mathf.Clamp(editor.pos + (e.keyCode == KeyCode.LeftArrow ? -1 : 1), 0, text.Length);
				if (!e.shift) editor.selectPos = editor.pos;
				e.Use();
				return text;
			}
			if (e.keyCode == KeyCode.Backspace || c == '\b') {
				if (selected == 0 && start > 0) {
					start--;
					selected = 1;
				}
				insert = "";
			} else if (e.keyCode == KeyCode.Return || c == '\n' || c == '\r') {
				if (!multiline) return text;
				insert = "\n";
			} else if (c >= ' ' && c != '\u007f') {
				insert = c.ToString();
			} else {
				return text;
			}
			if (insert.Length == 0 || maxLength < 0 || text.Length - selected < maxLength) {
				text = editor.text = text.Remove(start, selected).Insert(start, insert);
				editor.pos = editor.selectPos = start + insert.Length;
			}
			e.Use();
			return text;
		}

		public static void SetNextControlName(string name) {
			s_NextName = name;
		}

		public static void FocusControl(string name) {
			GUIUtility.FocusControl(name);
		}

		public static string GetNameOfFocusedControl() => GUIUtility.FocusedName();

		// ---- Scroll views ----

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) =>
			BeginScrollView(position, scrollPosition, viewRect, false, false);

		// Contents are drawn at position.xy - scrollPosition; the scroll position is clamped to the view.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) {
			int id = GUIUtility.GetControlID(s_ScrollHash, FocusType.Passive);
			ScrollState st;
			if (!s_Scrolls.TryGetValue(id, out st)) s_Scrolls[id] = st = new ScrollState();
			if (st.apply) {
				scrollPosition = st.pos;
				st.apply = false;
			}
			st.position = position;
			st.view = viewRect;
			st.pos = scrollPosition = ClampScroll(scrollPosition, st);
			GUIUtility.PushClip(position, new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y)).scroll = st;
			return scrollPosition;
		}

		// The wheel over the view scrolls it by delta * 20 per unit; the new position is returned by
		// the next BeginScrollView for this view (the Repaint of the same frame).
		public static void EndScrollView() {
			List<GUIUtility.Clip> clips = GUIUtility.s_Clips;
			int i = clips.Count - 1;
			while (i >= 0 && clips[i].scroll == null) i--;
			if (i < 0) return;
			ScrollState st = clips[i].scroll;
			GUIUtility.PopClip(clips[i]);
			Event e = Event.current;
			if (e != null && e.type == EventType.ScrollWheel && Hit(st.position)) {
				Vector2 p = ClampScroll(st.pos + e.delta * 20f, st);
				if (p.x != st.pos.x || p.y != st.pos.y) {
					st.pos = p;
					st.apply = true;
				}
				e.Use();
			}
		}

		static Vector2 ClampScroll(Vector2 p, ScrollState st) {
			float mx = Math.Max(0f, st.view.width - st.position.width), my = Math.Max(0f, st.view.height - st.position.height);
			return new Vector2(Mathf.Clamp(p.x, 0f, mx), Mathf.Clamp(p.y, 0f, my));
		}

		// ---- Windows ----

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) =>
			DoWindow(id, clientRect, func, new GUIContent(text), style);

		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent title, GUIStyle style) =>
			DoWindow(id, clientRect, func, title, style);

		// The window is kept with its function and this call's GUI state; the function runs after the
		// OnGUI call, or before it for input (BeginWindows). The result is the rect after any drag.
		static Rect DoWindow(int id, Rect rect, WindowFunction func, GUIContent title, GUIStyle style) {
			WindowState w;
			if (!s_Windows.TryGetValue(id, out w)) s_Windows[id] = w = new WindowState { id = id };
			if (!s_WindowOrder.Contains(id)) s_WindowOrder.Add(id);
			if (!w.moved) w.rect = rect;
			w.moved = false;
			w.func = func;
			w.title = title;
			w.owner = s_Owner;
			w.matrix = GUIUtility.matrix;
			w.skin = currentSkin;
			w.enabled = enabled;
			if (!s_Drawn.Contains(w)) s_Drawn.Add(w);
			return w.rect;
		}

		// Before a behaviour's OnGUI: an input event goes first to the windows it painted at the last
		// Repaint, front first, and a mouse event on one of them reaches nothing underneath.
		internal static void BeginWindows(int owner) {
			s_Owner = owner;
			s_Drawn.Clear();
			Event e = Event.current;
			if (e.type == EventType.Layout || e.type == EventType.Repaint) return;
			foreach (int id in s_WindowOrder.ToArray()) {
				WindowState w = s_Windows[id];
				if (e.type == EventType.Used) break;
				if (w.owner != owner || w.paintedFrame != Player.frameCount - 1) continue;
				if (RunWindow(w) && e.type != EventType.Used && (e.isMouse || e.type == EventType.ScrollWheel) && GUIUtility.hotControl == 0) e.Use();
			}
		}

		// After a behaviour's OnGUI: the windows it drew that have not run for this event, back first,
		// so windows paint over the other controls and the front one last.
		internal static void EndWindows() {
			while (true) {
				WindowState next = null;
				foreach (WindowState w in s_Drawn) {
					if (w.ranFor != Event.current.serial && (next == null || s_WindowOrder.IndexOf(w.id) > s_WindowOrder.IndexOf(next.id))) next = w;
				}
				if (next == null) return;
				RunWindow(next);
			}
		}

		// Calls a window's function in its GUI state, with window-local coordinates and control ids of
		// its own; true when the pointer is on the window.
		static bool RunWindow(WindowState w) {
			Event e = Event.current;
			Matrix4x4 matrix = GUIUtility.matrix;
			GUISkin skin = s_Skin;
			bool wasEnabled = enabled;
			int nextId = GUIUtility.s_NextId;
			GUIUtility.matrix = w.matrix;
			s_Skin = w.skin;
			enabled = w.enabled;
			GUIUtility.s_NextId = -(w.id + 1) * 10000;
			w.ranFor = e.serial;
			if (e.type == EventType.Repaint) w.paintedFrame = Player.frameCount;
			bool over = w.rect.Contains(e.mousePosition);
			w.origin = new Vector2(w.rect.x, w.rect.y);
			Tooltip(w.rect, w.title);
			Record("Window", w.rect, Text(w.title));
			GUIUtility.Clip clip = GUIUtility.PushClip(w.rect, w.origin);
			clip.window = w;
			s_WindowStack.Add(w);
			try {
				if (w.func != null) w.func(w.id);
			} finally {
				GUIUtility.PopClip(clip);
				s_WindowStack.Remove(w);
				GUIUtility.matrix = matrix;
				s_Skin = skin;
				enabled = wasEnabled;
				GUIUtility.s_NextId = nextId;
			}
			return over;
		}

		// Inside a window function: a MouseDown in position (window-local) starts a drag, MouseDrag
		// moves the window by the pointer's movement.
		public static void DragWindow(Rect position) {
			if (s_WindowStack.Count == 0) return;
			WindowState w = s_WindowStack[s_WindowStack.Count - 1];
			int id = GUIUtility.GetControlID(s_DragHash, FocusType.Passive);
			Event e = Event.current;
			switch (TypeFor(id)) {
			case EventType.MouseDown:
				if (Hit(position)) {
					GUIUtility.hotControl = id;
					w.dragStart = e.mousePosition + w.origin;
					w.dragRectStart = new Vector2(w.rect.x, w.rect.y);
					e.Use();
				}
				break;
			case EventType.MouseDrag:
				if (GUIUtility.hotControl == id) {
					Vector2 d = e.mousePosition + w.origin - w.dragStart;
					w.rect.x = w.dragRectStart.x + d.x;
					w.rect.y = w.dragRectStart.y + d.y;
					w.moved = true;
					e.Use();
				}
				break;
			case EventType.MouseUp:
				if (GUIUtility.hotControl == id) {
					GUIUtility.hotControl = 0;
					e.Use();
				}
				break;
			}
		}

		public static void BringWindowToFront(int windowID) {
			s_WindowOrder.Remove(windowID);
			s_WindowOrder.Insert(0, windowID);
		}

		public static void BringWindowToBack(int windowID) {
			s_WindowOrder.Remove(windowID);
			s_WindowOrder.Add(windowID);
		}
	}

	// The editing state of a text control, kept by GUIUtility.GetStateObject: the cursor (pos) and the
	// selection's other end (selectPos).
	public class TextEditor {
		internal string text = "";
		internal bool hasFocus;
		public int pos, selectPos;

		public string SelectedText => text.Substring(Math.Min(pos, selectPos), Math.Abs(pos - selectPos));
	}

	public class GUIStyleState {
		public Texture2D background { get; set; }
		public Color textColor { get; set; } = Color.black;

		internal GUIStyleState Copy() => new GUIStyleState { background = background, textColor = textColor };
	}

	public class GUIStyle {
		GUIStyleState m_Normal = new GUIStyleState(), m_Active = new GUIStyleState(), m_Focused = new GUIStyleState();
		RectOffset m_Border = new RectOffset(), m_Padding = new RectOffset(), m_Overflow = new RectOffset();

		public string name { get; set; } = "";

		public GUIStyleState normal { get => m_Normal; set => m_Normal = value ?? new GUIStyleState(); }
		public GUIStyleState active { get => m_Active; set => m_Active = value ?? new GUIStyleState(); }
		public GUIStyleState focused { get => m_Focused; set => m_Focused = value ?? new GUIStyleState(); }
		public RectOffset border { get => m_Border; set => m_Border = value ?? new RectOffset(); }
		public RectOffset padding { get => m_Padding; set => m_Padding = value ?? new RectOffset(); }
		public RectOffset overflow { get => m_Overflow; set => m_Overflow = value ?? new RectOffset(); }
		public TextAnchor alignment { get; set; }
		public TextClipping clipping { get; set; }
		public float fixedHeight { get; set; }
		public float fixedWidth { get; set; }
		public int fontSize { get; set; }

		public GUIStyle() { }

		// A deep copy: the states and offsets are new objects (textures are shared).
		public GUIStyle(GUIStyle other) {
			if (other == null) return;
			name = other.name;
			m_Normal = other.m_Normal.Copy();
			m_Active = other.m_Active.Copy();
			m_Focused = other.m_Focused.Copy();
			m_Border = CopyOffset(other.m_Border);
			m_Padding = CopyOffset(other.m_Padding);
			m_Overflow = CopyOffset(other.m_Overflow);
			alignment = other.alignment;
			clipping = other.clipping;
			fixedHeight = other.fixedHeight;
			fixedWidth = other.fixedWidth;
			fontSize = other.fontSize;
		}

		static RectOffset CopyOffset(RectOffset o) => new RectOffset(o.left, o.right, o.top, o.bottom);

		// A plain estimate: each character is 0.6 of the font size wide, each line 1.25 of it high
		// (font size 13 when 0); padding and any image add to it; fixed sizes win.
		public Vector2 CalcSize(GUIContent content) {
			float size = fontSize > 0 ? fontSize : 13f;
			string[] lines = (content == null || content.text == null ? "" : content.text).Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			float w = longest * 0.6f * size, h = lines.Length * 1.25f * size;
			Texture image = content == null ? null : content.image;
			if (image != null) {
				w += image.width;
				h = Math.Max(h, image.height);
			}
			w += m_Padding.left + m_Padding.right;
			h += m_Padding.top + m_Padding.bottom;
			if (fixedWidth > 0f) w = fixedWidth;
			if (fixedHeight > 0f) h = fixedHeight;
			return new Vector2(w, h);
		}

		public void Draw(Rect position, GUIContent content, int controlID) {
			GUI.Tooltip(position, content);
			GUI.Record("Style", position, GUI.Text(content));
		}

		public override string ToString() => "GUIStyle '" + name + "'";
	}

	public class GUIContent {
		string m_Text = "", m_Tooltip = "";

		public string text { get => m_Text; set => m_Text = value ?? ""; }
		public string tooltip { get => m_Tooltip; set => m_Tooltip = value ?? ""; }
		internal Texture image { get; set; }

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }

		public override string ToString() => m_Text;
	}

	// A skin holds a plain set of built-in styles under the names the project asks for, and the
	// custom styles that its maker adds.
	public class GUISkin : ScriptableObject {
		readonly List<GUIStyle> m_Styles = new List<GUIStyle>();

		public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];

		internal GUIStyle box, button, toggle, label, textField, textArea, window, horizontalSlider, horizontalSliderThumb,
			verticalSlider, verticalSliderThumb, horizontalScrollbarThumb, scrollView;
		GUIStyle m_HorizontalScrollbar, m_VerticalScrollbar, m_VerticalScrollbarThumb;

		public GUIStyle horizontalScrollbar => m_HorizontalScrollbar;
		public GUIStyle verticalScrollbar => m_VerticalScrollbar;
		public GUIStyle verticalScrollbarThumb => m_VerticalScrollbarThumb;

		public GUISkin() {
			box = Add("box", 4, 4, 4, 4, 6, TextAnchor.UpperCenter);
			button = Add("button", 6, 6, 3, 3, 6, TextAnchor.MiddleCenter);
			toggle = Add("toggle", 15, 0, 3, 0, 0, TextAnchor.UpperLeft);
			label = Add("label", 2, 2, 1, 2, 0, TextAnchor.UpperLeft);
			textField = Add("textField", 3, 3, 3, 3, 3, TextAnchor.UpperLeft);
			textField.clipping = TextClipping.Clip;
			textArea = Add("textArea", 3, 3, 3, 3, 3, TextAnchor.UpperLeft);
			textArea.clipping = TextClipping.Clip;
			window = Add("window", 8, 8, 18, 8, 8, TextAnchor.UpperCenter);
			window.border.top = 18;
			horizontalSlider = Add("horizontalSlider", 0, 0, 0, 0, 3, TextAnchor.UpperLeft, 0f, 12f);
			horizontalSliderThumb = Add("horizontalSliderThumb", 0, 0, 0, 0, 4, TextAnchor.UpperLeft, 10f, 12f);
			verticalSlider = Add("verticalSlider", 0, 0, 0, 0, 3, TextAnchor.UpperLeft, 12f, 0f);
			verticalSliderThumb = Add("verticalSliderThumb", 0, 0, 0, 0, 4, TextAnchor.UpperLeft, 12f, 10f);
			m_HorizontalScrollbar = Add("horizontalScrollbar", 0, 0, 0, 0, 4, TextAnchor.UpperLeft, 0f, 15f);
			horizontalScrollbarThumb = Add("horizontalScrollbarThumb", 0, 0, 0, 0, 4, TextAnchor.UpperLeft, 0f, 13f);
			m_VerticalScrollbar = Add("verticalScrollbar", 0, 0, 0, 0, 4, TextAnchor.UpperLeft, 15f, 0f);
			m_VerticalScrollbarThumb = Add("verticalScrollbarThumb", 0, 0, 0, 0, 4, TextAnchor.UpperLeft, 15f, 0f);
			scrollView = Add("scrollView", 0, 0, 0, 0, 0, TextAnchor.UpperLeft);
			foreach (GUIStyle s in m_Styles) s.normal.textColor = s == label || s == button || s == toggle || s == window || s == box ? Color.white : Color.black;
		}

		GUIStyle Add(string name, int left, int right, int top, int bottom, int border, TextAnchor alignment, float fixedWidth = 0f, float fixedHeight = 0f) {
			GUIStyle s = new GUIStyle {
				name = name, alignment = alignment, fixedWidth = fixedWidth, fixedHeight = fixedHeight,
				padding = new RectOffset(left, right, top, bottom), border = new RectOffset(border, border, border, border)
			};
			m_Styles.Add(s);
			return s;
		}

		// Built-in styles, then custom ones; case-insensitive; null when the skin has no style of that name.
		public GUIStyle FindStyle(string styleName) {
			if (styleName == null) return null;
			foreach (GUIStyle s in m_Styles.Concat(customStyles)) {
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			}
			return null;
		}
	}
}
