using UnityEngine;
using System;
using System.Collections.Generic;

namespace iGUI
{
	/*
	 *  The root of an iGUI tree: the engine calls it, it reads the pointer once a frame, lays its
	 *  children out against the screen and draws them.
	 */
	public class iGUIRoot : iGUIContainer {

		/// <summary>
		/// The root that ran last (set in Awake, then whenever a root is started, updated or
		/// drawn), so each root's elements find their own root, code class and skin.
		/// </summary>
		public static iGUIRoot instance = null;

		/// <summary>
		/// The name of the class whose fields receive the elements and whose methods
		/// "variableName_Event" handle their events.
		/// </summary>
		public string codeTypeName = "";
		public string codeFilePath = "";
		public bool dynamicFontResizing = false;
		/// <summary>
		/// The skin of this root's elements; null leaves them with GUI.skin.
		/// </summary>
		public GUISkin guiSkin = null;
		public TooltipRenderStrategy tooltipRenderStrategy = TooltipRenderStrategy.Window;

		public static Type codeType = null;
		public static Component codeComponent = null;
		public static GUISkin skin = null;
		public static bool isTouchDevice = false;
		/// <summary>
		/// The height that elements give their side labels.
		/// </summary>
		public static float labelHeight = 25f;

		// Pointer state, read once a frame in Update, before the elements' Update.
		public static float deltaTime = 1f / 60f; // Unscaled seconds since the last frame
		public static Vector2 mousePositionGUI2D = Vector2.zero; // Origin top-left
		public static Vector2 lastMousePositionGUI2D = Vector2.zero;
		public static Vector3 mousePositionGUI = new Vector3(0, 0, 0);
		public static bool hasTouch = false;
		public static Touch touch; // The first touch; the default value when there is none
		public static bool isTapped = false;

		public static iGUIElement _draggedElement = null;
		public static iGUIElement mouseOverElement = null;
		public static bool isFirstRun = false;
		/// <summary>
		/// Set by the elements that need the Layout event (windows, text controls, an open
		/// drop-down list) while they draw.
		/// </summary>
		public static bool useLayout = false;
		/// <summary>
		/// A tooltip from inside a window, where GUI.tooltip of the root does not reach.
		/// </summary>
		public static string tooltip = "";
		public static List<iGUIElement> drawnItems = new List<iGUIElement>();
		public static List<iGUIElement> _itemsToDrawLater = new List<iGUIElement>();

		// Editor hooks; nothing sets them while playing.
		public static ChangeVariableName _changeVariableName = null;
		public static ConvertToSmartObject _convertToSmartObject = null;

		private Type m_codeType = null;
		private Component m_codeComponent = null;
		private bool isStarted = false;
		private int lastScreenWidth;
		private int lastScreenHeight;

		private GUIStyle tooltipBoxStyle;
		private GUIStyle tooltipPlainStyle;
		private GUIContent preparedTip = null;
		private bool isPreparedTipFixedBottom = false;
		private float preparedTipFixed = 0;

		private static int windowIdPool = 0;
		// Roots awake but not started; while there are any, isFirstRun stays true.
		private static int unstartedRoots = 0;
		private static TouchScreenKeyboard keyboard = null;

		// realtimeSinceStartup of the last frame whose pointer was read (several roots run in a
		// frame, and the first one reads it), and of the last frame counted in deltaTime.
		private static float lastInputTime = -1f;
		private static float lastDeltaTime = 0f;
		private static bool isTouchTracked = false;
		private static Vector2 touchStartPosition;
		private static float touchLongestMove;
		// A touch that moves farther than this, in pixels, from where it began is no tap.
		private const float tapMoveLimit = 20f;
		// Where a tooltip sits from the pointer, and how far a value tip keeps off its fixed line.
		private static readonly Vector2 tooltipOffset = new Vector2(12f, 20f);
		private const float valueTipGap = 20f;

		void Awake() {
			float now = Time.realtimeSinceStartup;
			if (now < lastInputTime || now < lastDeltaTime) {
				// The clock started again: what was read belongs to an earlier run.
				resetInput();
			}
			if (lastDeltaTime < now) {
				lastDeltaTime = now;
			}
			instance = this;
			skin = guiSkin;
			isTouchDevice = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
			// Elements added before Start are laid out but get Init only after the first run.
			unstartedRoots++;
			isFirstRun = true;
			GestureManager.init();
			if (codeTypeName != null && codeTypeName != "") {
				findCodeClass();
			}
			codeType = m_codeType;
			codeComponent = m_codeComponent;
		}

		void Start() {
			makeCurrent();
			// The name and the skin may have been given after Awake, by code that added the root.
			if (m_codeType == null) {
				findCodeClass();
				codeType = m_codeType;
				codeComponent = m_codeComponent;
			}
			if (guiSkin != null) {
				skin = guiSkin;
			}
			unstartedRoots--;
			isStarted = true;
			isFirstRun = true;
			try {
				refreshRect();
			} finally {
				isFirstRun = unstartedRoots > 0;
			}
			// Init fires parent first, once everything is injected.
			triggerInit();
		}

		void OnDestroy() {
			if (!isStarted) {
				unstartedRoots--;
				isFirstRun = unstartedRoots > 0;
			}
		}

		void Update() {
			makeCurrent();
			readInput();
			if (isStarted && (Screen.width != lastScreenWidth || Screen.height != lastScreenHeight)) {
				refreshRect();
			}
		}

		void OnGUI() {
			makeCurrent();
			e = Event.current;
			useLayout = false;
			drawnItems.Clear();
			_itemsToDrawLater.Clear();
			mouseOverElement = null;
			if (skin != null) {
				GUI.skin = skin;
			}
			// The items are drawn here rather than through draw(): iGUIContainer.draw skips
			// beforeDraw for subclasses, so it would restore a colour and matrix never saved.
			drawItems();
			foreach (iGUIElement element in _itemsToDrawLater) {
				element.lateDraw();
			}
			_itemsToDrawLater.Clear();
			drawPointerTooltip();
			// Layout is asked for next time only if something drawn now needs it.
			useGUILayout = useLayout;
		}

		/// <summary>
		/// Tween actions send "completed" here with themselves when their tween ends.
		/// </summary>
		public void completed(iGUITweenActionBase action) {
			action.completed();
		}

		public static string getCodeTypeName() {
			if (instance == null) {
				return "";
			}
			return instance.codeTypeName;
		}

		/// <summary>
		/// A new window id on each call; windows and drop-down lists share them.
		/// </summary>
		public int getWindowId() {
			return windowIdPool++;
		}

		/// <summary>
		/// The root is laid out against the screen, whatever its positionAndSize says.
		/// </summary>
		public override void refreshRect() {
			lastScreenWidth = Screen.width;
			lastScreenHeight = Screen.height;
			containerRect = new Rect(0, 0, Screen.width, Screen.height);
			rect = containerRect;
			m_center = getRectCenter(rect);
			fetchItems(ignoreDisabledElements);
			initItems();
			afterInit();
		}

		/// <summary>
		/// The container chain ends here.
		/// </summary>
		public override Vector2 getXYDiff(bool self) {
			return Vector2.zero;
		}

		private void findCodeClass() {
			m_codeType = TypeHelper.findType(codeTypeName);
			m_codeComponent = null;
			if (m_codeType == null) {
				UnityEngine.Debug.LogError("iGUIError : the code class " + codeTypeName + " of " + name + " cannot be found");
				return;
			}
			foreach (Component component in GetComponents<Component>()) {
				if (m_codeType.IsInstanceOfType(component)) {
					m_codeComponent = component;
					break;
				}
			}
			if (m_codeComponent == null) {
				m_codeComponent = gameObject.AddComponent(m_codeType);
			}
		}

		// Makes this root the one its elements reach through the statics. With one root nothing
		// changes after Awake, so values given to the statics directly are kept.
		private void makeCurrent() {
			if (instance != this) {
				instance = this;
				codeType = m_codeType;
				codeComponent = m_codeComponent;
				skin = guiSkin;
			}
		}

		private static void resetInput() {
			unstartedRoots = 0;
			lastInputTime = -1f;
			lastDeltaTime = 0f;
			mousePositionGUI2D = lastMousePositionGUI2D = Vector2.zero;
			mousePositionGUI = mousePositionGUI2D;
			hasTouch = false;
			touch = new Touch();
			isTapped = false;
			isTouchTracked = false;
			_draggedElement = null;
			mouseOverElement = null;
			keyboard = null;
			useLayout = false;
			tooltip = "";
		}

		private static void readInput() {
			float now = Time.realtimeSinceStartup;
			if (now == lastInputTime) {
				return;
			}
			lastInputTime = now;
			if (now > lastDeltaTime) {
				deltaTime = now - lastDeltaTime;
			}
			lastDeltaTime = now;

			lastMousePositionGUI2D = mousePositionGUI2D;
			Touch[] touches = Input.touches;
			hasTouch = touches.Length > 0;
			if (hasTouch) {
				touch = touches[0];
				mousePositionGUI2D = new Vector2(touch.position.x, Screen.height - touch.position.y);
			} else {
				touch = new Touch();
				Vector3 mouse = Input.mousePosition;
				mousePositionGUI2D = new Vector2(mouse.x, Screen.height - mouse.y);
			}
			mousePositionGUI = mousePositionGUI2D;

			isTapped = false;
			if (hasTouch) {
				// A touch is a tap when it ends without having gone far from where it began.
				if (touch.phase == TouchPhase.Began || !isTouchTracked) {
					isTouchTracked = true;
					touchStartPosition = touch.position;
					touchLongestMove = 0;
				}
				touchLongestMove = Mathf.Max(touchLongestMove, (touch.position - touchStartPosition).magnitude);
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
					isTapped = touch.phase == TouchPhase.Ended && touchLongestMove <= tapMoveLimit;
					isTouchTracked = false;
				}
				GestureManager.pushTouch(touch);
			} else {
				isTouchTracked = false;
				_draggedElement = null;
			}
		}

		// GUI.tooltip, or a window's tooltip, by the pointer.
		private void drawPointerTooltip() {
			if (Event.current == null || Event.current.type != EventType.Repaint) {
				return;
			}
			string text = GUI.tooltip;
			if (text == null || text == "") {
				text = tooltip;
			}
			tooltip = "";
			if (text == null || text == "") {
				return;
			}
			GUIContent content = new GUIContent(text);
			Vector2 size = getTooltipStyle().CalcSize(content);
			renderTooltip(new Rect(mousePositionGUI2D.x + tooltipOffset.x, mousePositionGUI2D.y + tooltipOffset.y, size.x, size.y), content);
		}

		/// <summary>
		/// Prepares a value tip whose bottom keeps to the line y while it follows the pointer
		/// sideways; drawTooltip draws it.
		/// </summary>
		public void prepareTooltipFixedBottom(GUIContent content, float y) {
			preparedTip = content;
			isPreparedTipFixedBottom = true;
			preparedTipFixed = y;
		}

		/// <summary>
		/// Prepares a value tip whose left side keeps to the line x while it follows the pointer
		/// up and down; drawTooltip draws it.
		/// </summary>
		public void prepareTooltipFixedLeft(GUIContent content, float x) {
			preparedTip = content;
			isPreparedTipFixedBottom = false;
			preparedTipFixed = x;
		}

		/// <summary>
		/// Draws the prepared value tip, on Repaint only.
		/// </summary>
		public void drawTooltip() {
			if (preparedTip == null || Event.current == null || Event.current.type != EventType.Repaint) {
				return;
			}
			Vector2 size = getTooltipStyle().CalcSize(preparedTip);
			Rect tipRect;
			if (isPreparedTipFixedBottom) {
				tipRect = new Rect(mousePositionGUI2D.x - size.x * 0.5f, preparedTipFixed - valueTipGap - size.y, size.x, size.y);
			} else {
				tipRect = new Rect(preparedTipFixed + valueTipGap, mousePositionGUI2D.y - size.y * 0.5f, size.x, size.y);
			}
			renderTooltip(tipRect, preparedTip);
		}

		private GUIStyle getTooltipStyle() {
			if (tooltipRenderStrategy == TooltipRenderStrategy.Window) {
				if (tooltipBoxStyle == null) {
					tooltipBoxStyle = getCopyStyle("tooltip", "box");
				}
				return tooltipBoxStyle;
			}
			if (tooltipPlainStyle == null) {
				tooltipPlainStyle = getCopyStyle("label", "box");
			}
			return tooltipPlainStyle;
		}

		// Boxed or plain as tooltipRenderStrategy says, kept on the screen.
		private void renderTooltip(Rect tipRect, GUIContent content) {
			if (tipRect.x + tipRect.width > Screen.width) {
				tipRect.x = Screen.width - tipRect.width;
			}
			if (tipRect.y + tipRect.height > Screen.height) {
				tipRect.y = Screen.height - tipRect.height;
			}
			tipRect.x = Mathf.Max(tipRect.x, 0);
			tipRect.y = Mathf.Max(tipRect.y, 0);
			if (tooltipRenderStrategy == TooltipRenderStrategy.Window) {
				GUI.Box(tipRect, content, getTooltipStyle());
			} else {
				GUI.Label(tipRect, content, getTooltipStyle());
			}
		}

		/// <summary>
		/// Opens the touch keyboard; the text fields call it on touch devices outside the editor,
		/// Android aside.
		/// </summary>
		public static void openiPhoneKeyboard(string text, bool autocorrection, bool multiline, bool secure) {
			keyboard = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.Default, autocorrection, multiline, secure);
		}

		public static void openiPhoneNumericKeyboard(string text) {
			keyboard = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.NumberPad, false, false, false);
		}

		/// <summary>
		/// The text of the touch keyboard last opened; "" when there is none.
		/// </summary>
		public static string iPhoneKeyboardText {
			get {
				if (keyboard == null || keyboard.text == null) {
					return "";
				}
				return keyboard.text;
			}
			set {
				if (keyboard != null) {
					keyboard.text = value == null ? "" : value;
				}
			}
		}

		/// <summary>
		/// True once the keyboard last opened is dismissed, until the next one opens.
		/// </summary>
		public static bool isiPhoneKeyboardDone {
			get {
				return keyboard != null && (keyboard.done || !keyboard.active);
			}
		}

		/// <summary>
		/// The selected text of the focused text control, "" when none.
		/// </summary>
		public static string getHighlightedText() {
			return ((TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl)).SelectedText;
		}

		/// <summary>
		/// Fits the style's background, size pixels large, into rect through the style's overflow,
		/// as GUI.Box(rect, ..., style) then draws it. Each call replaces the last fit.
		/// </summary>
		public static void applyImageScaleMode(GUIStyle style, Vector2 size, Rect rect, iGUIImageScaleMode mode) {
			float width = size.x;
			float height = size.y;
			if (mode == iGUIImageScaleMode.StretchToFill || size.x <= 0 || size.y <= 0) {
				width = rect.width;
				height = rect.height;
			} else if (mode == iGUIImageScaleMode.ScaleAndFit || mode == iGUIImageScaleMode.ScaleAndCrop) {
				float scaleX = rect.width / size.x;
				float scaleY = rect.height / size.y;
				// Fit takes the smaller scale, so the whole image shows; crop the larger, so the
				// image covers the rect.
				float imageScale = (scaleX < scaleY) == (mode == iGUIImageScaleMode.ScaleAndFit) ? scaleX : scaleY;
				width = size.x * imageScale;
				height = size.y * imageScale;
			}
			// Centred: the overflow on each side is the part of the image beyond the rect (negative
			// when the image is smaller).
			int left = Mathf.RoundToInt((width - rect.width) * 0.5f);
			int top = Mathf.RoundToInt((height - rect.height) * 0.5f);
			int right = Mathf.RoundToInt(width - rect.width) - left;
			int bottom = Mathf.RoundToInt(height - rect.height) - top;
			style.overflow = new RectOffset(left, right, top, bottom);
		}

		/// <summary>
		/// A texture from Resources (used by elements created in the editor).
		/// </summary>
		public static Texture2D getTexture(string name) {
			return Resources.Load(name, typeof(Texture2D)) as Texture2D;
		}

		/// <summary>
		/// Whether the element is of a type that holds child elements.
		/// </summary>
		public static bool isContainer(iGUIElement element) {
			return element is iGUIContainer || element is iGUIWindow || element is iGUIScrollView || element is iGUITabPanel;
		}

		/// <summary>
		/// Gives an element without a variableName a new one, made of its type and a number that
		/// no other element's name uses, such as "button3".
		/// </summary>
		public static void assignVariableName(iGUIElement element) {
			if (element.variableName != null && element.variableName.Trim() != "") {
				return;
			}
			string baseName = getCamelCase(element.GetType().Name.Replace("iGUI", ""));
			HashSet<string> usedNames = new HashSet<string>();
			foreach (UnityEngine.Object found in FindObjectsOfType(typeof(iGUIElement))) {
				usedNames.Add(((iGUIElement)found).variableName);
			}
			int number = 1;
			while (usedNames.Contains(baseName + number)) {
				number++;
			}
			element.variableName = baseName + number;
		}
	}
}
