// Stand-in for Unity's engine (UnityEngine): the player loop, the one class here that is not Unity's.
// A host (example/ or a test) builds a scene in code, then drives frames and input through it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public static class Player {
		public const float FrameTime = 1f / 30f;

		enum Pointer { Down, Drag, Up, Wheel }
		struct Action {
			public Pointer pointer;
			public Vector2 position;
			public KeyCode key;
			public string text;
			public bool isKey, shift;
		}

		static readonly List<Action> queue = new List<Action>();
		static List<string> drawList = new List<string>(), drawing;
		static Vector2 pointer;
		static bool pointerDown;
		static int tapCount, clickCount;
		static float lastUpTime = -10f;
		static Vector2 lastUpPosition;
		static int nextGuiOwner = 1;
		static readonly Dictionary<MonoBehaviour, int> guiOwners = new Dictionary<MonoBehaviour, int>();

		internal static int frameCount { get; private set; }

		internal static bool IsTouchPlatform {
			get { return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android; }
		}

		// The last Repaint's draw list: one line a drawn control, GUI text or texture.
		public static IReadOnlyList<string> DrawList { get { return drawList; } }

		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }

		public static void SetScreen(int width, int height) {
			Screen.width = width;
			Screen.height = height;
		}

		// Puts an object where Resources.Load finds it, as the editor does with a prefab; a GameObject
		// placed here leaves the scene and is only copied by Instantiate.
		public static void PlaceResource(string path, Object asset) {
			if (asset is GameObject go) MarkAsset(go);
			Resources.Place(path, asset);
		}

		static void MarkAsset(GameObject go) {
			go.isAsset = true;
			GameObject.s_Scene.Remove(go);
			foreach (Transform child in go.transform.m_Children) MarkAsset(child.gameObject);
		}

		// Pointer input in GUI coordinates (origin top-left), taken by the next frame.
		public static void Down(float x, float y) { Queue(Pointer.Down, x, y); }
		public static void Drag(float x, float y) { Queue(Pointer.Drag, x, y); }
		public static void Up(float x, float y) { Queue(Pointer.Up, x, y); }
		public static void Wheel(float deltaY) { Queue(Pointer.Wheel, 0, deltaY); }
		public static void Key(KeyCode key, bool shift = false) { queue.Add(new Action { isKey = true, key = key, shift = shift }); }
		public static void Type(string text) { queue.Add(new Action { isKey = true, text = text }); }

		static void Queue(Pointer kind, float x, float y) {
			queue.Add(new Action { pointer = kind, position = new Vector2(x, y) });
		}

		// A press and a release at one point, each in its own frame.
		public static void Click(float x, float y) {
			Down(x, y);
			Frame();
			Up(x, y);
			Frame();
		}

		public static void Frames(int count) {
			for (int i = 0; i < count; i++) Frame();
		}

		// Everything made in the scene goes, and the clock, input and screen start again.
		public static void Reset() {
			foreach (GameObject go in GameObject.s_Scene.ToArray()) {
				if (go && go.transform.parent == null) Object.DestroyImmediate(go);
			}
			GameObject.s_Scene.Clear();
			MonoBehaviour.s_Behaviours.Clear();
			Resources.Clear();
			queue.Clear();
			drawList = new List<string>();
			guiOwners.Clear();
			pointer = Vector2.zero;
			pointerDown = false;
			lastUpTime = -10f;
			Input.s_MousePosition = Vector3.zero;
			Input.s_Touches = new Touch[0];
			Input.s_Down = Input.s_Up = false;
			Time.realtimeSinceStartup = Time.time = Time.deltaTime = 0;
			Time.timeScale = 1f;
			frameCount = 0;
			Application.platform = RuntimePlatform.IPhonePlayer;
			Application.s_Quit = false;
			SetScreen(768, 1024);
			TouchScreenKeyboard.s_Open = null;
			GUIUtility.ResetState();
			Debug.errors.Clear();
		}

		// One frame: the clock, this frame's input, Start and Update, coroutines, then OnGUI once per event.
		public static void Frame() {
			frameCount++;
			// The clock moves a fixed 1/30 second a frame, whatever real time passes; in Unity
			// realtimeSinceStartup is wall time and deltaTime varies from frame to frame.
			Time.realtimeSinceStartup += FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			List<Event> events = TakeInput();

			List<MonoBehaviour> live = Live();
			foreach (MonoBehaviour mb in live) StartOnce(mb);
			foreach (MonoBehaviour mb in live) {
				// Only Update runs here; this loop sends no FixedUpdate or LateUpdate, which
				// Unity's player loop also calls.
				if (IsLive(mb)) mb.Call("Update");
			}
			foreach (MonoBehaviour mb in Live()) {
				if (mb.gameObject.activeInHierarchy) mb.StepCoroutines();
			}

			bool layout = false;
			foreach (MonoBehaviour mb in Live()) layout |= mb.useGUILayout;
			// Layout goes once a frame, ahead of all the events; Unity sends a Layout before each
			// event, Repaint included, so OnGUI code sees fewer Layout passes here than in Unity.
			if (layout) SendGUIEvent(new Event(EventType.Layout, pointer), true);
			foreach (Event e in events) SendGUIEvent(e, false);
			drawing = new List<string>();
			SendGUIEvent(new Event(EventType.Repaint, pointer), false);
			foreach (Object o in Object.FindObjectsOfType(typeof(GUIText))) {
				GUIText text = (GUIText)o;
				if (!text.enabled) continue;
				Vector3 at = text.transform.position;
				Record("GUIText", new Rect(at.x * Screen.width + text.pixelOffset.x, (1 - at.y) * Screen.height - text.pixelOffset.y, 0, 0), text.text);
			}
			drawList = drawing;
			drawing = null;
			Input.s_Down = Input.s_Up = false;
		}

		static List<MonoBehaviour> Live() {
			return MonoBehaviour.s_Behaviours.FindAll(IsLive);
		}

		// Start runs once, before the behaviour's first Update or OnGUI.
		static void StartOnce(MonoBehaviour mb) {
			if (!mb.m_Started && IsLive(mb)) {
				mb.m_Started = true;
				mb.Call("Start");
			}
		}

		static bool IsLive(MonoBehaviour mb) {
			return mb && mb.m_Awoken && mb.enabled && !mb.gameObject.isAsset && mb.gameObject.activeInHierarchy;
		}

		static void SendGUIEvent(Event e, bool layoutOnly) {
			Event.s_Current.CopyFrom(e);
			foreach (MonoBehaviour mb in Live()) {
				StartOnce(mb);
				if ((layoutOnly && !mb.useGUILayout) || !IsLive(mb)) continue;
				if (!guiOwners.TryGetValue(mb, out int owner)) guiOwners[mb] = owner = nextGuiOwner++;
				Event.current = Event.s_Current;
				GUIUtility.BeginOnGUI(owner);
				try {
					mb.Call("OnGUI");
					GUI.EndWindows();
				} finally {
					GUIUtility.EndOnGUI();
					Event.current = null;
				}
			}
		}

		// Turns the queued input into this frame's Input state and GUI events.
		static List<Event> TakeInput() {
			List<Event> events = new List<Event>();
			bool began = false, ended = false, moved = false;
			foreach (Action a in queue) {
				if (a.isKey) {
					KeyEvents(a, events);
					continue;
				}
				switch (a.pointer) {
				case Pointer.Down:
					pointer = a.position;
					pointerDown = began = Input.s_Down = true;
					bool again = Time.realtimeSinceStartup - lastUpTime < 0.5f && (pointer - lastUpPosition).magnitude < 20f;
					tapCount = again ? tapCount + 1 : 1;
					clickCount = tapCount;
					events.Add(new Event(EventType.MouseDown, pointer) { button = 0, clickCount = clickCount });
					break;
				case Pointer.Drag:
					Vector2 delta = a.position - pointer;
					pointer = a.position;
					moved = true;
					if (pointerDown) events.Add(new Event(EventType.MouseDrag, pointer) { button = 0, delta = delta });
					break;
				case Pointer.Up:
					pointer = a.position;
					pointerDown = false;
					ended = Input.s_Up = true;
					lastUpTime = Time.realtimeSinceStartup;
					lastUpPosition = pointer;
					events.Add(new Event(EventType.MouseUp, pointer) { button = 0, clickCount = clickCount });
					break;
				case Pointer.Wheel:
					events.Add(new Event(EventType.ScrollWheel, pointer) { delta = new Vector2(0, a.position.y) });
					break;
				}
			}
			queue.Clear();
			Input.s_MousePosition = new Vector3(pointer.x, Screen.height - pointer.y, 0);
			if (IsTouchPlatform && (pointerDown || ended)) {
				Touch touch = new Touch();
				touch.position = new Vector2(pointer.x, Screen.height - pointer.y);
				touch.deltaTime = FrameTime;
				touch.tapCount = tapCount;
				touch.phase = ended ? TouchPhase.Ended : began ? TouchPhase.Began : moved ? TouchPhase.Moved : TouchPhase.Stationary;
				Input.s_Touches = new Touch[] { touch };
			} else {
				Input.s_Touches = new Touch[0];
			}
			return events;
		}

		// A key gives KeyDown then KeyUp; typed text gives a KeyDown a character. An open touch
		// keyboard takes them instead.
		static void KeyEvents(Action a, List<Event> events) {
			TouchScreenKeyboard keyboard = TouchScreenKeyboard.s_Open;
			bool toKeyboard = keyboard != null && keyboard.active && !keyboard.done;
			if (a.text != null) {
				foreach (char c in a.text) {
					if (toKeyboard) keyboard.Edit(KeyCode.None, c);
					else events.Add(new Event(EventType.KeyDown, pointer) { character = c });
				}
				return;
			}
			char character = a.key == KeyCode.Return ? '\n' : a.key == KeyCode.Space ? ' ' : '\0';
			if (toKeyboard) {
				keyboard.Edit(a.key, character);
				return;
			}
			events.Add(new Event(EventType.KeyDown, pointer) { keyCode = a.key, character = character, shift = a.shift });
			events.Add(new Event(EventType.KeyUp, pointer) { keyCode = a.key, shift = a.shift });
		}

		internal static void Record(string kind, Rect screen, string text) {
			if (drawing == null) return;
			drawing.Add(string.Format(CultureInfo.InvariantCulture, "{0} ({1},{2} {3}x{4}) {5}", kind,
				Mathf.RoundToInt(screen.x), Mathf.RoundToInt(screen.y), Mathf.RoundToInt(screen.width), Mathf.RoundToInt(screen.height), text));
		}

		// Reads commands, one a line, and runs frames for them (see the README for the list).
		public static void Run(TextReader input) {
			string line;
			while (!Application.s_Quit && (line = input.ReadLine()) != null) {
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				int space = line.IndexOf(' ');
				string command = space < 0 ? line : line.Substring(0, space);
				string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
				try {
					RunCommand(command, rest);
				} catch (FormatException) {
					Console.WriteLine("bad number in: " + line);
				}
			}
		}

		static void RunCommand(string command, string rest) {
			string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			switch (command) {
			case "click": Click(Number(args, 0), Number(args, 1)); break;
			case "down": Down(Number(args, 0), Number(args, 1)); Frame(); break;
			case "drag": Drag(Number(args, 0), Number(args, 1)); Frame(); break;
			case "up": Up(Number(args, 0), Number(args, 1)); Frame(); break;
			case "wheel": Wheel(Number(args, 0)); Frame(); break;
			case "key":
				KeyCode key;
				bool shift = rest.StartsWith("shift+", StringComparison.OrdinalIgnoreCase);
				if (!Enum.TryParse(shift ? rest.Substring(6) : rest, true, out key)) {
					Console.WriteLine("unknown key: " + rest);
					return;
				}
				Key(key, shift);
				Frame();
				break;
			case "type": Type(rest); Frame(); break;
			case "frames": Frames((int)Number(args, 0)); break;
			case "wait": Frames(Mathf.CeilToInt(Number(args, 0) / FrameTime - 0.001f)); break;
			case "show":
				foreach (string drawn in drawList) Console.WriteLine(drawn);
				break;
			case "platform":
				RuntimePlatform platform;
				if (!Enum.TryParse(rest, true, out platform)) {
					Console.WriteLine("unknown platform: " + rest);
					return;
				}
				SetPlatform(platform);
				break;
			case "screen": SetScreen((int)Number(args, 0), (int)Number(args, 1)); break;
			default: Console.WriteLine("unknown command: " + command); break;
			}
		}

		static float Number(string[] args, int index) {
			if (index >= args.Length) throw new FormatException();
			return float.Parse(args[index], NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}
}
