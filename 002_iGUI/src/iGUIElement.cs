using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace iGUI
{
	/*
	 *  This is the base class of all iGUIElements.
	 *  All the functionalities that any iGUIElement needs to have are implemented here.
	 */
	public class iGUIElement : MonoBehaviour {

		[HideInInspector]
		public Rect rect; // The actual rect of the element, after all the refreshes from the container.
		private iGUIElement m_container = null; // The iGUIElement that contains this element
		public iGUIElement container { get { return m_container; } } // The iGUIElement that contains this element (public, read-only)
		[HideInInspector]
		public Rect containerRect; // The rect of the container where this element is located
		private Rect parentRect;
		protected Vector2 m_center; // The center point (pivot point) of this element
		public Vector2 center { get { return m_center; } } // The center point (pivot point) of this element (public, read-only)
		internal iGUIElement[] m_items = new iGUIElement[0]; // The iGUIElements contained in this element
		public iGUIElement[] items { get { return m_items; } } // The iGUIElements contained in this element (public, read-only)
		private iGUIElement[] itemsInDrawOrder = new iGUIElement[0];

		public RectOffset margin = new RectOffset (0, 0, 0, 0); // Margin value
		/// <summary>
		/// Change this through setScale so isScaled follows; the tweens already do so.
		/// </summary>
		public Vector2 scale = Vector2.one; // Scale of the iGUIElement
		
		public float rotation = 0f; // Rotation of the iGUIElement
		
		public float opacity = 1f; // Opacity of the iGUIElement
		
		public Color backgroundColor = Color.white; // Background color of the iGUIElement
		
		public Color labelColor = Color.white; // Label color of the iGUIElement

		private Color tempColor = Color.white;

		[HideInInspector]
		internal Rect baseRect = new Rect (0, 0, 0, 0);
		protected Rect absoluteRect = new Rect (0, 0, 0, 0);
		protected Vector2 xyDiff = Vector2.zero;
		public string variableName = ""; // The variableName of current iGUIElement. Can reference this element through code with variableName.
		/// <summary>
		/// With disable animations, this stays true while they play.
		/// </summary>
		public bool enabled = true; // Whether current iGUIElement will be drawn.
		/// <summary>
		/// Passive elements are drawn but get GUI.enabled false and fire no hover events.
		/// </summary>
		public bool passive = false;
		/// <summary>
		/// Each component follows the rule in inputValueToRectValue. The default is half the
		/// container's size, centred. In an 800x600 container that is 400x300 at (200, 150), plus
		/// the container's own offset.
		/// </summary>
		public Rect positionAndSize = new Rect (.5f, .5f, .5f, .5f);
		/// <summary>
		/// Among siblings, higher layers draw above lower ones.
		/// </summary>
		public int layer = 0;
		private bool m_isMouseOver = false;
		public bool isMouseOver { get { return m_isMouseOver; } }
		private bool lastIsMouseOver = false;
		
		private bool originalGUIEnabled = true;
		private float initialOpacity;
		
		private Color originalColor;
		internal Color newColor;
		/// <summary>
		/// This is width over height; 0 or less turns fitting off.
		/// </summary>
		public float elementAspectRatio = 0;
		public AspectRatioFitStrategy aspectRatioFitStrategy = AspectRatioFitStrategy.ScaleDown;
		
		private Matrix4x4 originalMatrix;
		private bool isRotated =  false;
		private bool isScaled = false;
		
		public GUIContent label = new GUIContent();
		
		public iGUITweenActionBase[] enableAnimation = new iGUITweenActionBase[0];
		public iGUITweenActionBase[] disableAnimation = new iGUITweenActionBase[0];
		public iGUIAction[] onInit = new iGUIAction[0];
		public iGUIAction[] onEnable = new iGUIAction[0];
		public iGUIAction[] onDisable = new iGUIAction[0];
		public iGUIAction[] onMouseOver = new iGUIAction[0];
		public iGUIAction[] onMouseOut = new iGUIAction[0];

		[NonSerialized]
		[HideInInspector]
		public iGUIEventCallback initCallback = null;

		[NonSerialized]
		[HideInInspector]
		public iGUIEventCallback enableCallback = null;

		[NonSerialized]
		[HideInInspector]
		public iGUIEventCallback disableCallback = null;

		[NonSerialized]
		[HideInInspector]
		public iGUIEventCallback mouseOverCallback = null;

		[NonSerialized]
		[HideInInspector]
		public iGUIEventCallback mouseOutCallback = null;

		[NonSerialized]
		public object userData;
		
		public static Event e = null;
		
		public int itemCount {
			get {
				return m_itemCount;
			}
		}

		// List containing all events
		protected List<string> eventNames = new List<string> ();

		// Methods to call for each event
		protected Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// Coroutine methods to start for each event
		protected Dictionary<string, MethodInfo> routineMethods = new Dictionary<string, MethodInfo>();

		// Parameters
		protected Dictionary<string, iGUIElement[]> parameters = new Dictionary<string, iGUIElement[]>();

		// Whether Init is called or not
		protected bool isInitCalled = false;

		internal bool isEnableAnimRunning = false;
		internal bool isDisableAnimRunning = false;

		internal bool isRectStatic = true;

		internal static Assembly targetAssembly = null;

		private iGUIDisableCompletedAction disableCompleted;
		private iGUIEnableCompletedAction enableCompleted;

		protected bool isLateDraw = false;
		
		protected Color lateBackgroundColor;
		protected Color lateLabelColor;
		protected Color lateColor;
		protected Matrix4x4 lateMatrix;
		
		private int lastChildCount = -1;
		private string lastVariableName = "";

		protected int m_itemCount = 0;

		[HideInInspector]
		public iGUISmartObject smartObject = null;

		/// <summary>
		/// Gets the list of the available events in the tag.
		/// </summary>
		/// <returns>
		/// The list of the available events in the tag.
		/// </returns>
		public virtual List<string> getEventNames() {
			eventNames.Clear ();
			eventNames.Add ("Init");
			eventNames.Add ("Enable");
			eventNames.Add ("Disable");
			eventNames.Add ("MouseOut");
			eventNames.Add ("MouseOver");
			return eventNames;
		}
		/// <summary>
		/// Adds the action to current iGUIElement.
		/// </summary>
		/// <param name="eventName">
		/// Event name.
		/// </param>
		/// <typeparam name="T">
		/// Action type.
		/// </typeparam>
		public T addAction<T>(string eventName) where T : iGUIAction {
			// eventName is the exact public field name of the list, such as "onEnable" or
			// "enableAnimation", not the event name. The new component goes on this GameObject.
			FieldInfo fieldInfo = GetType ().GetField (eventName);
			if (fieldInfo != null) {
				T action = gameObject.AddComponent<T> ();
				iGUIAction[] actionList = (iGUIAction[])fieldInfo.GetValue(this);
				int len = actionList.Length;
				// A new array of the field's own element type is allocated, so the result has to
				// be written back into the field.
				iGUIAction[] resized = (iGUIAction[])Array.CreateInstance(fieldInfo.FieldType.GetElementType(), len + 1);
				Array.Copy(actionList, resized, len);
				actionList = resized;
				actionList[len] = action;
				fieldInfo.SetValue(this, actionList);
				action.init(this);
				// Animation lists drive onComplete chains, so they are relinked after a change.
				if (eventName.EndsWith("Animation")) {
					refreshAnimations ();
				}
				return action;
			} else {
				UnityEngine.Debug.LogWarning("An action or animation list with name " + eventName + " cannot be found");
				return null;
			}
		}
		public iGUIAction addAction(string actionTypeName, string eventName) {
			FieldInfo fieldInfo = GetType ().GetField (eventName);
			if (fieldInfo != null) {
				iGUIAction action = null;
				try {
					action = (iGUIAction)gameObject.AddComponent(actionTypeName);
				} catch {
					UnityEngine.Debug.LogWarning(actionTypeName + " is not an iGUI action");
					return null;
				}
				iGUIAction[] actionList = (iGUIAction[])fieldInfo.GetValue(this);
				int len = actionList.Length;
				iGUIAction[] resized = (iGUIAction[])Array.CreateInstance(fieldInfo.FieldType.GetElementType(), len + 1);
				Array.Copy(actionList, resized, len);
				actionList = resized;
				actionList[len] = action;
				fieldInfo.SetValue(this, actionList);
				action.init(this);
				if (eventName.EndsWith("Animation")) {
					refreshAnimations ();
				}
				return action;
			} else {
				UnityEngine.Debug.LogWarning("An action or animation list with name " + eventName + " cannot be found in " + GetType().Name);
				return null;
			}
		}
		/// <summary>
		/// Only the first entry equal to action is destroyed and removed, and later entries shift
		/// down one place. If it is not in the list, nothing is destroyed and the array is left as
		/// is.
		/// </summary>
		public void removeAction(iGUIAction action, string actionListName) {
			FieldInfo fieldInfo = GetType ().GetField (actionListName);
			if (fieldInfo != null) {
				iGUIAction[] actionList = (iGUIAction[])fieldInfo.GetValue(this);
				int len = actionList.Length;
				bool passed = false;
				for (int i = 0; i < len; i++) {
					if (!passed) {
						if (actionList[i] == action) {
							// DestroyImmediate removes the component at once, in the editor as
							// well.
							DestroyImmediate(action);
							passed = true;
							if (i != len - 1) {
								actionList[i] = actionList[i + 1];
							}
						} 
					} else {
						if (i != len - 1) {
							actionList[i] = actionList[i + 1];
						}
					}
				}
				if (passed) {
					iGUIAction[] resized = (iGUIAction[])Array.CreateInstance(fieldInfo.FieldType.GetElementType(), len - 1);
					Array.Copy(actionList, resized, len - 1);
					actionList = resized;
					fieldInfo.SetValue(this, actionList);
				}
			}
		}

		internal static Assembly getTargetAssembly() {
			// The first loaded assembly that defines the root code type is cached for the rest of
			// the session. While none is found, the scan repeats on every call.
			if (targetAssembly == null) {
				Assembly[] ass = AppDomain.CurrentDomain.GetAssemblies();
				foreach (Assembly s in ass) {
					if (s.GetType(iGUIRoot.getCodeTypeName()) != null) {
						targetAssembly = s;
						return targetAssembly;
					}
				}
			}
			return targetAssembly;
		}

		public virtual void onCreate() {

		}		
		/// <summary>
		/// Inits all the events.
		/// </summary>
		protected void initEvents() {
			// Event names must be unique, since Dictionary.Add throws on a repeated key.
			List<string> eventList = getEventNames ();
			methods.Clear ();
			routineMethods.Clear ();
			parameters.Clear ();
			if (smartObject == null) {
				foreach (string s in eventList) {
					// Script methods are found by name. An element with variableName "okButton"
					// handles Enable with a public method "okButton_Enable" that receives the
					// element. A method returning IEnumerator is started as a coroutine on this
					// element.
					MethodInfo method = getTargetAssembly().GetType(iGUIRoot.getCodeTypeName()).GetMethod (variableName + "_" + s);
					if (method != null) {
						if (method.ReturnType == typeof(IEnumerator)) {
							routineMethods.Add (s, method);
						} else {
							methods.Add (s, method);
						}
						parameters.Add (s, new iGUIElement[]{ this });
					}
				}
			} else {
				foreach (string s in eventList) {
					MethodInfo method = getTargetAssembly().GetType(smartObject.codeTypeName).GetMethod (variableName + "_" + s);
					if (method != null) {
						if (method.ReturnType == typeof(IEnumerator)) {
							routineMethods.Add (s, method);
						} else {
							methods.Add (s, method);
						}
						parameters.Add (s, new iGUIElement[]{ this });
					}
				}
					
			}
		}
		/// <summary>
		/// Executes the iGUIElement's event.
		/// </summary>
		/// <param name="eventName">
		/// Event name.
		/// </param>
		protected void executeEvent(string eventName) {
			// Script methods run only in play mode. A name is in at most one of the two maps,
			// since initEvents files it by return type.
			if (!Application.isPlaying) return;
			if (smartObject == null) {
				if (methods.ContainsKey (eventName)) {
					methods [eventName].Invoke (iGUIRoot.codeComponent, parameters [eventName]);
				} else if (routineMethods.ContainsKey (eventName)) {
					StartCoroutine ((IEnumerator)routineMethods [eventName].Invoke (iGUIRoot.codeComponent, parameters [eventName]));
				}
			} else {
				if (methods.ContainsKey (eventName)) {
					methods [eventName].Invoke (smartObject.codeComponent, parameters [eventName]);
				} else if (routineMethods.ContainsKey (eventName)) {
					StartCoroutine ((IEnumerator)routineMethods [eventName].Invoke (smartObject.codeComponent, parameters [eventName]));
				}
			}
		}
		/// <summary>
		/// Triggers the event.
		/// </summary>
		/// <param name="eventName">
		/// Event name.
		/// </param>
		public void triggerEvent(string eventName) {
			if (!getEventNames().Contains(eventName)) {
				UnityEngine.Debug.LogWarning("An event with name " + eventName + " cannot be found for " + GetType().Name);
				return;
			}
			// The order is script method, then callback, then the on-list actions. The callback
			// field is the camel-cased name plus "Callback", so "MouseOver" looks up
			// mouseOverCallback. The list is "on" plus the name, giving onMouseOver. Firing Init
			// here does not set isInitCalled.
			executeEvent (eventName);
			FieldInfo msgCbInfo = GetType ().GetField (getCamelCase(eventName) + "Callback");
			if (msgCbInfo != null) {
				iGUIEventCallback msgCb = (iGUIEventCallback)msgCbInfo.GetValue(this);
				if (msgCb != null) {
					msgCb (this);
				}
			}
			FieldInfo actionFieldInfo = GetType ().GetField ("on" + eventName);
			if (actionFieldInfo != null) {
				object action = actionFieldInfo.GetValue (this);
				if (action != null) {
					executeActions ((iGUIAction[])action);
				}
			}
		}
		
		public void setVariableName(string variableName) {
			this.variableName = variableName;
			// The field name is variableName itself, as in injectVariables.
			// Events are then looked up again under the new name.
			System.Reflection.FieldInfo codeFieldInfo = iGUIRoot.codeType.GetField (variableName);
			if (codeFieldInfo != null) {
				codeFieldInfo.SetValue (iGUIRoot.codeComponent, this);
			}
			initEvents ();
		}
		
		/// <summary>
		/// Fades the iGUIElement to the specified opacity, with a specified time.
		/// </summary>
		/// <param name="toOpacity">
		/// The destination opacity to fade.
		/// </param>
		/// <param name="time">
		/// The time that the fade job is fulfilled.
		/// </param>
		public void fadeTo(float toOpacity, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			// ignoretimescale keeps the tween running when Time.timeScale is 0. iTween calls
			// setOpacity by name on this GameObject on each update.
			ht.Add("ignoretimescale", true);
			ht.Add("from", opacity);
			ht.Add("to", toOpacity);
			ht.Add("onUpdate", "setOpacity");
			iTween.ValueTo(gameObject, ht);
		}

		/// <summary>
		/// Fades the iGUIElement to the specified opacity, with a specified delay and a specified time.
		/// </summary>
		/// <param name="toOpacity">
		/// To opacity.
		/// </param>
		/// <param name="delay">
		/// A time that delays the fade job. Note that this decelerates the fade job in terms of time, 
		/// and this in terms of fade velocity.
		/// </param>
		/// <param name="time">
		/// Time.
		/// </param>
		public void fadeTo(float toOpacity, float delay, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("to", toOpacity);
			ht.Add("onUpdate", "setOpacity");
			StartCoroutine(fadeTo(gameObject, ht, delay, false));
		}

		/// <summary>
		/// Fades the element from the specified opacity to the target opacity, with a specified delay and a specified time.
		/// </summary>
		/// <param name="fromOpacity">
		/// The start opacity to fade.
		/// </param>
		/// <param name="toOpacity">
		/// To opacity.
		/// </param>
		/// <param name="delay">
		/// A time that delays the fade job. Note that this decelerates the fade job in terms of time, 
		/// and this in terms of fade velocity.
		/// </param>
		/// <param name="time">
		/// Time.
		/// </param>
		public void fadeTo(float fromOpacity, float toOpacity, float delay, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", fromOpacity);
			ht.Add("to", toOpacity);
			ht.Add("onUpdate", "setOpacity");
			StartCoroutine(fadeTo(gameObject, ht, delay, true));
		}

		public void fadeTo(float toOpacity, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", opacity);
			ht.Add("to", toOpacity);
			ht.Add("onUpdate", "setOpacity");
			ht.Add("easetype", easeType);
			iTween.ValueTo(gameObject, ht);
		}
		
		public void fadeTo(float toOpacity, float delay, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("to", toOpacity);
			ht.Add("onUpdate", "setOpacity");
			ht.Add("easetype", easeType);
			StartCoroutine(fadeTo(gameObject, ht, delay, false));
		}
		
		public void fadeTo(float fromOpacity, float toOpacity, float delay, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", fromOpacity);
			ht.Add("to", toOpacity);
			ht.Add("onUpdate", "setOpacity");
			ht.Add("easetype", easeType);
			StartCoroutine(fadeTo(gameObject, ht, delay, true));
		}
		
		private System.Collections.IEnumerator fadeTo(GameObject go, Hashtable ht, float delay, bool hasFrom) {
			// Real time is used for the delay to match ignoretimescale. Without an explicit start
			// value, the start is read after the delay, not when the call was made.
			float timer = Time.realtimeSinceStartup + delay;
			while (Time.realtimeSinceStartup < timer) yield return null;
			if (!hasFrom)
				ht.Add("from", opacity);
			iTween.ValueTo(go, ht);
		}
		
		/// <summary>
		/// Rotates the iGUIElement to the specified angle, with a specified time.
		/// </summary>
		/// <param name="toAngle">
		/// The destination angle to rotate.
		/// </param>
		/// <param name="time">
		/// The time that the rotation job is fulfilled.
		/// </param>
		public void rotateTo(float toAngle, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", rotation);
			ht.Add("to", toAngle);
			ht.Add("onUpdate", "setRotation");
			iTween.ValueTo(gameObject, ht);
		}

		/// <summary>
		/// Rotates the element to the specified angle, with a specified delay and a specified time.
		/// </summary>
		/// <param name="toAngle">
		/// The destination angle to rotate.
		/// </param>
		/// <param name="delay">
		/// A time that delays the rotation. Note that this decelerates the rotation job in terms of time, 
		/// and this in terms of rotation velocity.
		/// </param>
		/// <param name="time">
		/// Time.
		/// </param>
		public void rotateTo(float toAngle, float delay, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("to", toAngle);
			ht.Add("onUpdate", "setRotation");
			StartCoroutine(rotateTo(gameObject, ht, delay, false));
		}

		/// <summary>
		/// Rotates the element from the specified angle to the target angle, with a specified delay and a specified time.
		/// </summary>
		/// <param name="fromAngle">
		/// The starting angle to rotate.
		/// </param>
		/// <param name="toAngle">
		/// The destination angle to rotate.
		/// </param>
		/// <param name="delay">
		/// A time that delays the rotation. Note that this decelerates the rotation job in terms of time, 
		/// and this in terms of rotation velocity.
		/// </param>
		/// <param name="time">
		/// Time.
		/// </param>
		public void rotateTo(float fromAngle, float toAngle, float delay, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", fromAngle);
			ht.Add("to", toAngle);
			ht.Add("onUpdate", "setRotation");
			StartCoroutine(rotateTo(gameObject, ht, delay, true));
		}
		
		public void rotateTo(float toAngle, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", rotation);
			ht.Add("to", toAngle);
			ht.Add("onUpdate", "setRotation");
			ht.Add("easetype", easeType);
			iTween.ValueTo(gameObject, ht);
		}
		
		public void rotateTo(float toAngle, float delay, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("to", toAngle);
			ht.Add("onUpdate", "setRotation");
			ht.Add("easetype", easeType);
			StartCoroutine(rotateTo(gameObject, ht, delay, false));
		}
		
		public void rotateTo(float fromAngle, float toAngle, float delay, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", fromAngle);
			ht.Add("to", toAngle);
			ht.Add("onUpdate", "setRotation");
			ht.Add("easetype", easeType);
			StartCoroutine(rotateTo(gameObject, ht, delay, true));
		}
		
		private System.Collections.IEnumerator rotateTo(GameObject go, Hashtable ht, float delay, bool hasFrom) {
			float timer = Time.realtimeSinceStartup + delay;
			while (Time.realtimeSinceStartup < timer) yield return null;
			if (!hasFrom)
				ht.Add("from", rotation);
			iTween.ValueTo(go, ht);
		}
		
		public void rotateBy(float angle, float time, iTween.EaseType easeType) {
			rotateTo(rotation + angle, time, easeType);
		}
		
		public void rotateBy(float angle, float delay, float time, iTween.EaseType easeType) {
			// The start rotation is read now, not after the delay, so the turn is measured from
			// the angle at the time of the call.
			rotateTo(rotation, rotation + angle, delay, time, easeType);
		}
		
		public void rotateBy(float angle, float time) {
			rotateTo(rotation + angle, time);
		}
		
		public void rotateBy(float angle, float delay, float time) {
			rotateTo(rotation, rotation + angle, delay, time);
		}

		private System.Collections.IEnumerator rotateBy(float angle, float delay, float time, bool hasFrom) {
			float timer = Time.realtimeSinceStartup + delay;
			while (Time.realtimeSinceStartup < timer) yield return null;
			rotateTo(rotation + angle, time);
		}

		/// <summary>
		/// Colors the element to the specified color, with a specified time.
		/// </summary>
		/// <param name="toColor">
		/// The destination color to change to.
		/// </param>
		/// <param name="time">
		/// The time that the color change job is fulfilled.
		/// </param>
		public void colorTo(Color toColor, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", backgroundColor);
			ht.Add("to", toColor);
			ht.Add("onUpdate", "setColor");
			iTween.ValueTo(gameObject, ht);
		}

		/// <summary>
		/// Colors the element to the specified color, with a specified delay and a specified time.
		/// </summary>
		/// <param name="toColor">
		/// The destination color to change to.
		/// </param>
		/// <param name="delay">
		/// A time that delays the color change. Note that this decelerates the color change job in terms of time.
		/// </param>
		/// <param name="time">
		/// Time.
		/// </param>
		public void colorTo(Color toColor, float delay, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("to", toColor);
			ht.Add("onUpdate", "setColor");
			StartCoroutine(colorTo(gameObject, ht, delay, false));
		}

		/// <summary>
		/// Color the element from the specified color to the target color, with a specified time.
		/// </summary>
		/// <param name="fromColor">
		/// The start color to change.
		/// </param>
		/// <param name="toColor">
		/// The destination color to change to.
		/// </param>
		/// <param name="time">
		/// Time.
		/// </param>
		public void colorTo(Color fromColor, Color toColor, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", fromColor);
			ht.Add("to", toColor);
			ht.Add("onUpdate", "setColor");
			iTween.ValueTo(gameObject, ht);
		}
		
		public void colorTo(Color fromColor, Color toColor, float delay, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", fromColor);
			ht.Add("to", toColor);
			ht.Add("onUpdate", "setColor");
			StartCoroutine(colorTo(gameObject, ht, delay, true));
		}
		
		public void colorTo(Color toColor, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", backgroundColor);
			ht.Add("to", toColor);
			ht.Add("onUpdate", "setColor");
			ht.Add("easetype", easeType);
			iTween.ValueTo(gameObject, ht);
		}
		
		public void colorTo(Color toColor, float delay, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("to", toColor);
			ht.Add("onUpdate", "setColor");
			ht.Add("easetype", easeType);
			StartCoroutine(colorTo(gameObject, ht, delay, false));
		}
		
		public void colorTo(Color fromColor, Color toColor, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", fromColor);
			ht.Add("to", toColor);
			ht.Add("onUpdate", "setColor");
			ht.Add("easetype", easeType);
			iTween.ValueTo(gameObject, ht);
		}
		
		public void colorTo(Color fromColor, Color toColor, float delay, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", fromColor);
			ht.Add("to", toColor);
			ht.Add("onUpdate", "setColor");
			ht.Add("easetype", easeType);
			StartCoroutine(colorTo(gameObject, ht, delay, true));
		}
		
		private System.Collections.IEnumerator colorTo(GameObject go, Hashtable ht, float delay, bool hasFrom) {
			float timer = Time.realtimeSinceStartup + delay;
			while (Time.realtimeSinceStartup < timer) yield return null;
			if (!hasFrom)
				ht.Add("from", backgroundColor);
			iTween.ValueTo(go, ht);
		}
		
		/// <summary>
		/// Scales the element to the specified scale, with a specified time.
		/// </summary>
		/// <param name="toScale">
		/// The destination scale to change to.
		/// </param>
		/// <param name="time">
		/// The time that the scale job is fulfilled.
		/// </param>
		public void scaleTo(Vector2 toScale, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", scale);
			ht.Add("to", toScale);
			ht.Add("onUpdate", "setScale");
			iTween.ValueTo(gameObject, ht);
		}

		/// <summary>
		/// Scales the element to the specified scale, with a specified delay and a specified time.
		/// </summary>
		/// <param name="toScale">
		/// The destination scale to change to.
		/// </param>
		/// <param name="delay">
		/// A time that delays the scale change. Note that this decelerates the scale change job in terms of time, 
		/// and this in terms of scaling velocity.
		/// </param>
		/// <param name="time">
		/// Time.
		/// </param>
		public void scaleTo(Vector2 toScale, float delay, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("to", toScale);
			ht.Add("onUpdate", "setScale");
			StartCoroutine(scaleTo(gameObject, ht, delay, false));
		}

		/// <summary>
		/// Scales the element from the specified scale to the target scale, with a specified time.
		/// </summary>
		/// <param name="fromScale">
		/// The start scale to change.
		/// </param>
		/// <param name="toScale">
		/// The destination scale to change to.
		/// </param>
		/// <param name="time">
		/// Time.
		/// </param>
		public void scaleTo(Vector2 fromScale, Vector2 toScale, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", fromScale);
			ht.Add("to", toScale);
			ht.Add("onUpdate", "setScale");
			iTween.ValueTo(gameObject, ht);
		}
		
		public void scaleTo(Vector2 fromScale, Vector2 toScale, float delay, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", fromScale);
			ht.Add("to", toScale);
			ht.Add("onUpdate", "setScale");
			StartCoroutine(scaleTo(gameObject, ht, delay, true));
		}
		
		public void scaleTo(Vector2 toScale, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", scale);
			ht.Add("to", toScale);
			ht.Add("onUpdate", "setScale");
			ht.Add("easetype", easeType);
			iTween.ValueTo(gameObject, ht);
		}
		
		public void scaleTo(Vector2 toScale, float delay, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("to", toScale);
			ht.Add("onUpdate", "setScale");
			ht.Add("easetype", easeType);
			StartCoroutine(scaleTo(gameObject, ht, delay, false));
		}
		
		public void scaleTo(Vector2 fromScale, Vector2 toScale, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", fromScale);
			ht.Add("to", toScale);
			ht.Add("onUpdate", "setScale");
			ht.Add("easetype", easeType);
			iTween.ValueTo(gameObject, ht);
		}
		
		public void scaleTo(Vector2 fromScale, Vector2 toScale, float delay, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", fromScale);
			ht.Add("to", toScale);
			ht.Add("onUpdate", "setScale");
			ht.Add("easetype", easeType);
			StartCoroutine(scaleTo(gameObject, ht, delay, true));
		}
		
		private System.Collections.IEnumerator scaleTo(GameObject go, Hashtable ht, float delay, bool hasFrom) {
			float timer = Time.realtimeSinceStartup + delay;
			while (Time.realtimeSinceStartup < timer) yield return null;
			if (!hasFrom)
				ht.Add("from", scale);
			iTween.ValueTo(go, ht);
		}
		
		public void scaleTo(float toScale, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			// The start is the larger axis, and setScale(float) writes one value to both axes, so
			// a scale of (2, 1) tweens uniformly from 2.
			ht.Add("from", Mathf.Max (scale.x, scale.y));
			ht.Add("to", toScale);
			ht.Add("onUpdate", "setScale");
			iTween.ValueTo(gameObject, ht);
		}
		
		public void scaleTo(float toScale, float delay, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("to", toScale);
			ht.Add("onUpdate", "setScale");
			StartCoroutine(scaleToF(gameObject, ht, delay, false));
		}
		
		public void scaleTo(float fromScale, float toScale, float delay, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", fromScale);
			ht.Add("to", toScale);
			ht.Add("onUpdate", "setScale");
			StartCoroutine(scaleToF(gameObject, ht, delay, true));
		}
		
		public void scaleTo(float toScale, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", Mathf.Max (scale.x, scale.y));
			ht.Add("to", toScale);
			ht.Add("onUpdate", "setScale");
			ht.Add("easetype", easeType);
			iTween.ValueTo(gameObject, ht);
		}
		
		public void scaleTo(float toScale, float delay, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("to", toScale);
			ht.Add("onUpdate", "setScale");
			ht.Add("easetype", easeType);
			StartCoroutine(scaleToF(gameObject, ht, delay, false));
		}
		
		public void scaleTo(float fromScale, float toScale, float delay, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", fromScale);
			ht.Add("to", toScale);
			ht.Add("onUpdate", "setScale");
			ht.Add("easetype", easeType);
			StartCoroutine(scaleToF(gameObject, ht, delay, true));
		}
		
		private System.Collections.IEnumerator scaleToF(GameObject go, Hashtable ht, float delay, bool hasFrom) {
			float timer = Time.realtimeSinceStartup + delay;
			while (Time.realtimeSinceStartup < timer) yield return null;
			if (!hasFrom)
				ht.Add("from", Mathf.Max (scale.x, scale.y));
			iTween.ValueTo(go, ht);
		}
		
		/// <summary>
		/// Moves (with of rectangles) the element from the start rect to the target rect, with a specified delay
		/// and a specified time.
		/// </summary>
		/// <param name="from">
		/// Start rect.
		/// </param>
		/// <param name="to">
		/// Target rect.
		/// </param>
		/// <param name="delay">
		/// A time that delays. Note that this decelerates the move job in terms of time, 
		/// and this in terms of moving velocity.
		/// </param>
		/// <param name="time">
		/// Time.
		/// </param>
		public void moveTo(Rect from, Rect to, float delay, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", from);
			ht.Add("to", to);
			ht.Add("onUpdate", "setPositionAndSize");
			StartCoroutine(moveTo(gameObject, ht, delay, true));
		}
		
		public void moveTo(Rect to, float delay, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("to", to);
			ht.Add("onUpdate", "setPositionAndSize");
			StartCoroutine(moveTo(gameObject, ht, delay, false));
		}
		
		public void moveTo(Rect from, Rect to, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", from);
			ht.Add("to", to);
			ht.Add("onUpdate", "setPositionAndSize");
			// With a delay of 0 the coroutine's loop exits at once, so the tween starts within
			// this call.
			StartCoroutine(moveTo(gameObject, ht, 0, true));
		}
		
		public void moveTo(Rect to, float time) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("to", to);
			ht.Add("onUpdate", "setPositionAndSize");
			StartCoroutine(moveTo(gameObject, ht, 0, false));
		}
		
		public void moveTo(Rect from, Rect to, float delay, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", from);
			ht.Add("to", to);
			ht.Add("onUpdate", "setPositionAndSize");
			ht.Add("easetype", easeType);
			StartCoroutine(moveTo(gameObject, ht, delay, true));
		}
		
		public void moveTo(Rect to, float delay, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("to", to);
			ht.Add("onUpdate", "setPositionAndSize");
			ht.Add("easetype", easeType);
			StartCoroutine(moveTo(gameObject, ht, delay, false));
		}
		
		public void moveTo(Rect from, Rect to, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("from", from);
			ht.Add("to", to);
			ht.Add("onUpdate", "setPositionAndSize");
			ht.Add("easetype", easeType);
			StartCoroutine(moveTo(gameObject, ht, 0, true));
		}
		
		public void moveTo(Rect to, float time, iTween.EaseType easeType) {
			Hashtable ht = new Hashtable();
			ht.Add("time", time);
			ht.Add("ignoretimescale", true);
			ht.Add("to", to);
			ht.Add("onUpdate", "setPositionAndSize");
			ht.Add("easetype", easeType);
			StartCoroutine(moveTo(gameObject, ht, 0, false));
		}
		
		/// <summary>
		/// Components on opposite sides of the ±2 threshold change meaning mid-tween. An x going
		/// from 0.5 to 100 is a fraction up to just below 2 and pixels after it.
		/// </summary>
		private System.Collections.IEnumerator moveTo(GameObject go, Hashtable ht, float delay, bool hasFrom) {
			float timer = Time.realtimeSinceStartup + delay;
			while (Time.realtimeSinceStartup < timer) yield return null;
			if (!hasFrom)
				ht.Add("from", positionAndSize);
			iTween.ValueTo(go, ht);
		}
		
		private bool isRelativenessMatch(Rect original, Rect target) {
			// This returns false at the first component whose relative or absolute kind differs.
			// Only the relative-to-absolute direction logs a warning.
			if (isRelative (original.x) != isRelative (target.x)) {
				if (isRelative (original.x)) {
					UnityEngine.Debug.LogWarning("moveTo() mismatch warning : Original x is relative but target x is absolute");
				}
				return false;
			}
			if (isRelative (original.y) != isRelative (target.y)) {
				if (isRelative (original.y)) {
					UnityEngine.Debug.LogWarning("moveTo() mismatch warning : Original y is relative but target y is absolute");
				}
				return false;
			}
			if (isRelative (original.width) != isRelative (target.width)) {
				if (isRelative (original.width)) {
					UnityEngine.Debug.LogWarning("moveTo() mismatch warning : Original width is relative but target width is absolute");
				}
				return false;
			}
			if (isRelative (original.height) != isRelative (target.height)) {
				if (isRelative (original.height)) {
					UnityEngine.Debug.LogWarning("moveTo() mismatch warning : Original height is relative but target height is absolute");
				}
				return false;
			}
			return true;
		}
		
		public void setRotation(float rotation) {
			this.rotation = rotation;
		}
		
		/// <summary>
		/// Sets the opacity of the iGUIElement. (Range : 0f ~ 1f)
		/// </summary>
		/// <param name="opacity">
		/// The opacity to set.
		/// </param>
		public void setOpacity(float opacity) {
			this.opacity = opacity;
		}
		
		/// <summary>
		/// Sets the color of the iGUIElement.
		/// </summary>
		/// <param name="color">
		/// The color to set.
		/// </param>
		public void setColor(Color color) {
			// Background and label take the same colour, so colorTo tweens both, starting from
			// backgroundColor.
			backgroundColor = color;
			labelColor = color;
		}

		public void setScale(Vector2 scale) {
			this.isScaled = true;
			if (Mathf.Approximately (scale.x, 1f) && Mathf.Approximately (scale.y, 1f)) {
				this.isScaled = false;
			}
			// Each axis is kept at least 0.01 in magnitude with its sign, so the GUI matrix never
			// collapses. 0 becomes 0.01 and -0.005 becomes -0.01. isScaled is decided before
			// clamping.
			if (Mathf.Abs (scale.x) < 0.01f) {
				scale.x = Mathf.Sign (scale.x) * 0.01f;
			}
			if (Mathf.Abs (scale.y) < 0.01f) {
				scale.y = Mathf.Sign (scale.y) * 0.01f;
			}
			this.scale = scale;
		}
		
		/// <summary>
		/// Sets the scale of the iGUIElement.
		/// </summary>
		/// <param name="scale">
		/// The scale to set.
		/// </param>
		public void setScale(float scale) {
			this.isScaled = true;
			if (Mathf.Approximately (scale, 1f)) {
				this.isScaled = false;
			}
			// Here the sign is dropped for tiny values: -0.005 becomes 0.01, while -0.5 stays
			// -0.5. Both axes get the same value.
			if (Mathf.Abs (scale) < 0.01f) {
				scale = 0.01f;
			}
			this.scale.x = scale;
			this.scale.y = scale;
		}
		
		public void init(iGUIElement container, Rect containerRect) {
			if (!Application.isPlaying) {
				iGUIRoot.assignVariableName(this);
			}

			refreshStyle ();
			if (Application.isPlaying) {
				beforeInit ();
			}

			// container and containerRect must be set before refreshRect, which lays out against
			// containerRect.
			m_container = container;
			this.containerRect = containerRect;
			initialOpacity = opacity;
			refreshRect ();
			// This is seeded with the current pointer state so an element created under the
			// pointer does not fire MouseOver on its first draw.
			lastIsMouseOver = getAbsoluteRect ().Contains (iGUIRoot.mousePositionGUI);
			setEnabled (enabled);
			setScale (scale);
			if (Application.isPlaying) {
				// An existing component on the GameObject is reused, so initialising again does
				// not add a second completion component.
				disableCompleted = GetComponent<iGUIDisableCompletedAction> ();
				if (disableCompleted == null) {
					disableCompleted = gameObject.AddComponent<iGUIDisableCompletedAction> ();
					disableCompleted.targets = new iGUIElement[1];
					disableCompleted.targets[0] = this;
				}
				enableCompleted = GetComponent<iGUIEnableCompletedAction> ();
				if (enableCompleted == null) {
					enableCompleted = gameObject.AddComponent<iGUIEnableCompletedAction> ();
					enableCompleted.targets = new iGUIElement[1];
					enableCompleted.targets[0] = this;
				}
				initActions (enableAnimation);
				initActions (disableAnimation);
				// This must follow the lookup of disableCompleted and enableCompleted above, since
				// refreshAnimations appends them to the longest animations.
				refreshAnimations ();
				initActions (onInit);
				initActions (onEnable);
				initActions (onDisable);
				initActions (onMouseOver);
				initActions (onMouseOut);
				// getEventNames fills eventNames, so after the first initEvents this list is
				// non-empty and script methods are not looked up again here. setVariableName
				// re-runs the lookup.
				if (eventNames.Count == 0) {
					initEvents ();
				}
			}
			afterInit ();
			// During iGUIRoot's first run, Init is left for a later triggerInit call instead of
			// firing here.
			if (!iGUIRoot.isFirstRun) {
				triggerInit ();
			}
		}		

		public void refreshAnimations() {
			foreach (iGUITweenActionBase a in enableAnimation) {
				a.onComplete = onEnable;
			}
			iGUITweenActionBase target = null;
			float longest = 0;
			// Each disable animation ends by running onDisable, which is why setEnabled does not
			// run onDisable itself when animations exist. Only the longest one also gets
			// disableCompleted: on a tie it is the first, and there is none if every time is 0 or
			// less. Because onDisable is assigned afresh before appending, repeated calls never
			// stack extra completion actions. Array.Resize gives the longest animation its own
			// copy, so the onDisable array itself is not grown.
			foreach (iGUITweenActionBase a in disableAnimation) {
				a.onComplete = onDisable;
				if (longest < a.time) {
					target = a;
					longest = a.time;
				}
			}
			if (target != null) {
				appendToArrayLast<iGUIAction>(ref target.onComplete, disableCompleted);
			}
			target = null;
			longest = 0;
			// Enable animations are linked the same way: each runs onEnable when done, and the
			// longest also runs enableCompleted.
			foreach (iGUITweenActionBase a in enableAnimation) {
				a.onComplete = onEnable;
				if (longest < a.time) {
					target = a;
					longest = a.time;
				}
			}
			if (target != null) {
				appendToArrayLast<iGUIAction>(ref target.onComplete, enableCompleted);
			}
		}
		/// <summary>
		/// Triggers the initialization (calls of the Init event) once, then passes it down to all items.
		/// </summary>
		public void triggerInit() {
			// isInitCalled guards only this element's own Init. Children are always visited, so
			// items added later still receive Init once. The flag is set last, so if the script
			// method or an action throws, Init is tried again on the next call.
			if (!isInitCalled) {
				executeEvent ("Init");
				if (initCallback != null) {
					initCallback (this);
				}
				executeActions (onInit);
				isInitCalled = true;
			}
			foreach (iGUIElement element in items) {
				element.triggerInit ();
			}
		}

		protected virtual void beforeInit() {

		}
		/// <summary>
		/// Initializes the iGUIElement with a container.
		/// </summary>
		/// <param name="container">
		/// The iGUIElement where this iGUIElement is located.
		/// </param>
		protected internal void init(iGUIElement container) {
			// The container's rect is used as it is at this moment.
			init (container, container.rect);
		}

		protected virtual void afterInit() {

		}
		/// <summary>
		/// Sets whether this iGUIElement is enabled or not.
		/// </summary>
		/// <param name="val">
		/// If set to <c>true</c> the iGUIElement is enabled.
		/// </param>
		public void setEnabled(bool val) {
			// Only a real change of state fires anything; calling with the current value does
			// nothing. Outside play mode the flag is just set, with no events or actions.
			if (Application.isPlaying) {
				if (val && !enabled) {
					enabled = true;
					executeEvent ("Enable");
					if (enableCallback != null) {
						enableCallback (this);
					}
					// With enable animations, onEnable runs from each animation's completion, as
					// linked in refreshAnimations, rather than here.
					if (enableAnimation.Length > 0) {
						isEnableAnimRunning = true;
						executeActions (enableAnimation);
					} else {
						executeActions (onEnable);
					}
				} else if (!val && enabled) {
					// Without disable animations the element hides at once. With them, enabled
					// stays true so the element keeps drawing while they play. The Disable event
					// and callback still fire immediately either way.
					if (disableAnimation.Length == 0) {
						enabled = false;
						executeEvent ("Disable");
						if (disableCallback != null) {
							disableCallback (this);
						}
						executeActions (onDisable);
					} else {
						isDisableAnimRunning = true;
						executeEvent ("Disable");
						if (disableCallback != null) {
							disableCallback (this);
						}
						executeActions (disableAnimation);
					}
				}
			} else {
				enabled = val;
			}
		}
		/// <summary>
		/// Executes all actions.
		/// </summary>
		/// <param name="actions">
		/// Actions.
		/// </param>
		protected internal void executeActions(iGUIAction[] actions) {
			if (!Application.isPlaying)
				return;
			foreach (iGUIAction action in actions) {
				if (action != null) {
					action.startActRoutine (this);
				}
			}
		}

		public void initActions(iGUIAction[] actions) {
			if (actions == null) {
				actions = new iGUIAction[0];
			}
			foreach (iGUIAction action in actions) {
				if (action != null) {
					action.init (this);
				}
			}
		}

		public void refreshActions(Component[] actions) {
			if (actions == null) {
				actions = new iGUIAction[0];
			}
			foreach (iGUIAction action in actions) {
				if (action != null) {
					action.refresh (this);
				}
			}
		}

		public virtual void refreshStyle() {

		}
		/// <summary>
		/// Late-Draws the iGUIElement.
		/// </summary>
		protected internal virtual void lateDraw() {
		}
		/// <summary>
		/// Like afterDraw, but in this method is called before draw().
		/// </summary>
		protected virtual void beforeDraw() {
			originalColor = GUI.color;
			originalMatrix = GUI.matrix;

			GUI.backgroundColor = backgroundColor;
			GUI.contentColor = labelColor;
			newColor = originalColor;
			// Opacity multiplies whatever alpha GUI.color already holds. An element drawn while
			// its container's colour is still applied gets the product, so 0.5 inside 0.5 shows at
			// 0.25.
			newColor.a *= opacity;
			GUI.color = newColor;

			originalGUIEnabled = GUI.enabled;
			// A passive element, or one drawn while GUI.enabled is already false, gets GUI.enabled
			// false, so its controls ignore input.
			GUI.enabled = originalGUIEnabled && !passive;

			// Set the scale of the iGUIElement, plus make the element
			// scale from the center
			if (isScaled) {
				// ScaleAroundPivot and RotateAroundPivot multiply onto GUI.matrix, so the
				// transforms of enclosing elements compound. isScaled is only updated by setScale,
				// so a value written straight to scale is drawn only if isScaled is already true.
				GUIUtility.ScaleAroundPivot(scale, center);
			}
			
			if (!Mathf.Approximately(rotation, 0)) {
				// The remainder keeps the sign, so -450 becomes -90 and 720 becomes 0. The wrapped
				// value is stored back into rotation.
				rotation = rotation % 360;
				// The rotation here is calculated in CLOCKWISE order.
				GUIUtility.RotateAroundPivot(rotation, center);
				isRotated = true;
			}
			
			if (isLateDraw) {
				lateBackgroundColor = backgroundColor;
				lateLabelColor = labelColor;
				lateColor = newColor;
				// This is captured after scale and rotation so lateDraw can reproduce this
				// element's full GUI state.
				lateMatrix = GUI.matrix;
			}
			
			// On touch devices outside the editor, isMouseOver keeps its last value and no hover
			// events fire.
			if (iGUIRoot.isTouchDevice && !Application.isEditor) {
				// No mouse pointer on touch screens.
			} else {
				m_isMouseOver = false;
				// Every element under the pointer overwrites mouseOverElement, so the one drawn
				// last is left there.
				if (getAbsoluteRect ().Contains (iGUIRoot.mousePositionGUI)) {
					m_isMouseOver = true; // Raw check of the mouse pointer position
					iGUIRoot.mouseOverElement = this;
				}
				// Passive elements still track isMouseOver but fire no events. lastIsMouseOver is
				// updated either way, so clearing passive later fires no stale MouseOver.
				if (!passive) {
					if (!lastIsMouseOver && m_isMouseOver) {
						executeEvent ("MouseOver");
						if (mouseOverCallback != null) {
							mouseOverCallback (this);
						}
						executeActions (onMouseOver);
					} else if (lastIsMouseOver && !m_isMouseOver) {
						executeEvent ("MouseOut");
						if (mouseOutCallback != null) {
							mouseOutCallback (this);
						}
						executeActions (onMouseOut);
					}
				}
				lastIsMouseOver = m_isMouseOver;
			}
		}

		/// <summary>
		/// Draw this iGUIElement. Must be called every OnGUI frame.
		/// </summary>
		internal virtual void draw() {
			if (!Application.isPlaying) {
				try {
					// Only the first non-blank name is recorded here. applyVariableName compares
					// against it when renaming the script field.
					if (lastVariableName != variableName) {
						if (lastVariableName == "" || lastVariableName == " ") {
							lastVariableName = variableName;
						}
					}
				} catch {
					return;
				}
			}
			iGUIRoot.drawnItems.Add (this);

			// afterDraw runs before the state saved in beforeDraw is restored, so anything it
			// draws keeps this element's opacity, colours, enabled state and matrix.
			afterDraw ();
			GUI.backgroundColor = Color.white;
			GUI.contentColor = Color.white;
			GUI.color = originalColor;
			GUI.enabled = originalGUIEnabled;
			GUI.matrix = originalMatrix;
			if (isLateDraw) {
				// The element is queued on iGUIRoot for late drawing, using the state captured in
				// beforeDraw.
				iGUIRoot._itemsToDrawLater.Add (this);
			}
		}
		
		/// <summary>
		/// Converts an input value to a rect value.
		/// </summary>
		/// <returns>
		/// The value to rect value.
		/// </returns>
		/// <param name='parentValue'>
		/// The parent value.
		/// </param>
		/// <param name='inputValue'>
		/// The input value.
		/// </param>
		protected static int inputValueToRectValue(float parentValue, float inputValue) {
			// Inputs strictly between -2 and 2 are fractions of parentValue; anything else is
			// taken as pixels. With parentValue 800, 0.5 gives 400, 1.5 gives 1200, -0.25 gives
			// -200 and 300 gives 300. Exactly 2 or -2 is already absolute, so 2 means two pixels.
			// Results round up, so 0.333 of 800 is 266.4, giving 267.
			if (inputValue <= -2 || inputValue >= 2) {
				return Mathf.CeilToInt (inputValue);
			} else {
				return Mathf.CeilToInt (parentValue * inputValue);
			}
		}

		/// <summary>
		/// Determines whether the given input value is relative or not.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the given input value is relative; otherwise, <c>false</c>.
		/// </returns>
		/// <param name='inputValue'>
		/// Input value.
		/// </param>
		protected static bool isRelative(float inputValue) {
			// This must agree with the threshold in inputValueToRectValue. Layout and
			// isRelativenessMatch both rely on the same open interval (-2, 2).
			return inputValue > -2 && inputValue < 2;
		}
		/// <summary>
		/// Generates the rect with the given parent and source. (called by childrens)
		/// </summary>
		/// <returns>
		/// The rect value
		/// </returns>
		/// <param name='parentRect'>
		/// The parent object
		/// </param>
		/// <param name='source'>
		/// The source
		/// </param>
		protected Rect generateRect(Rect parentRect, Rect source) {
			this.parentRect = parentRect;
			
			Rect rect;
			rect = new Rect();
			// Size is resolved first because the position below depends on it. Margins are then
			// taken off the size and added to the position, so a 400 px width with left and right
			// margins of 10 ends up 380 px wide, starting 10 px in.
			rect.width = (float)inputValueToRectValue(parentRect.width, source.width);
			rect.height = (float)inputValueToRectValue(parentRect.height, source.height);
			rect.width -= margin.left + margin.right;
			rect.height -= margin.top + margin.bottom;
			// Aspect ratio is width over height, and 0 or less leaves the size as laid out.
			// ScaleUp keeps the larger fit and ScaleDown the smaller one. For 400x300 with ratio
			// 2, ScaleDown gives 400x200 and ScaleUp gives 600x300. Any other strategy leaves the
			// size unchanged.
			if (elementAspectRatio > 0) {
				float tempWidth = rect.height * elementAspectRatio;
				switch (aspectRatioFitStrategy) {
					case AspectRatioFitStrategy.ScaleUp:
						if (tempWidth > rect.width) {
							rect.width = tempWidth;
						} else {
							rect.height = rect.width / elementAspectRatio;
						}
						break;
					case AspectRatioFitStrategy.ScaleDown:
						if (tempWidth < rect.width) {
							rect.width = tempWidth;
						} else {
							rect.height = rect.width / elementAspectRatio;
						}
						break;
				}
			}
			// Position is a fraction of the space left after the element's own size, so 0 is flush
			// left, 1 flush right and 0.5 centred. With a parent 800 wide and a width of 400, x
			// 0.5 gives (800 - 400) * 0.5 = 200.
			rect.x = (float)inputValueToRectValue(parentRect.width - rect.width, source.x);
			rect.y = (float)inputValueToRectValue(parentRect.height - rect.height, source.y);
			rect.x += margin.left;
			rect.y += margin.top;
			
			rect.x += parentRect.x;
			rect.y += parentRect.y;
			
			// This is the only place the pivot used for scale and rotation in beforeDraw is
			// refreshed.
			m_center = getRectCenter (rect);
			return rect;
		}
		/// <summary>
		/// Sets the aspect ratio. If this value is used it will override width value.
		/// </summary>
		/// <param name="elementAspectRatio">
		/// The aspect ratio.
		/// </param>
		public void setAspectRatio(float elementAspectRatio) {
			this.elementAspectRatio = elementAspectRatio;
			refreshRect ();
		}
		/// <summary>
		/// Sets the aspect ratio with fit strategy. Fit strategy defines how the iGUI engine calculates 
		/// the widthes when the width and height are different between the container and this iGUIElement.
		/// </summary>
		/// <param name="elementAspectRatio">
		/// The aspect ratio.
		/// </param>
		/// <param name="aspectRatioFitStrategy">
		/// The aspect ratio fit strategy.
		/// </param>
		public void setAspectRatio(float elementAspectRatio, AspectRatioFitStrategy aspectRatioFitStrategy) {
			this.elementAspectRatio = elementAspectRatio;
			this.aspectRatioFitStrategy = aspectRatioFitStrategy;
			refreshRect ();
		}
		/// <summary>
		/// Gets the rect center.
		/// </summary>
		/// <returns>
		/// The rect center.
		/// </returns>
		/// <param name="source">
		/// Source.
		/// </param>
		public static Vector2 getRectCenter(Rect source) {
			Vector2 center = new Vector2 (source.x + source.width * 0.5f, source.y + source.height * 0.5f);
			return center;
		}
		/// <summary>
		/// Gets the XY difference. Usually The result is lsame to "position", but passive AbsoluteLayout elementss have 
		/// negative values and ScrollView contents have scrollPosition values (if self parameter is false).
		/// </summary>
		/// <returns>
		/// The XY diff.
		/// </returns>
		/// <param name="self">
		/// Determines if this iGUIElement calls this method or its parent calls this method.
		/// </param>
		public virtual Vector2 getXYDiff(bool self) {
			// The base version only forwards to its container, so some ancestor must override it
			// to end the chain.
			return container.getXYDiff (false);
		}
		/// <summary>
		/// Gets the absolute rect.
		/// </summary>
		/// <returns>
		/// The absolute rect.
		/// </returns>
		public virtual Rect getAbsoluteRect() {
			// A static rect is already absolute. Otherwise the offset reported by the container
			// chain is added.
			if (isRectStatic)
				return rect;
			absoluteRect = rect;
			xyDiff = container.getXYDiff (false);
			absoluteRect.x += xyDiff.x;
			absoluteRect.y += xyDiff.y;
			
			return absoluteRect;
		}
		
		
		private static int compareElements(iGUIElement x, iGUIElement y) {
			// Elements are sorted by name.
			// If they have names like 00-child, 01-child then they
			// would be comparated by its ahead numbers.
			string[] xarr = x.name.Split (new char[]{ '-' });
			// Names with a leading number before '-' sort numerically, so "2-menu" comes before
			// "10-menu", which a plain string compare would reverse. If either prefix is not a
			// number, the whole names are compared as strings.
			string[] yarr = y.name.Split (new char[]{ '-' });
			if (xarr.Length > 0 && yarr.Length > 0) {
				int xval, yval;
				if (int.TryParse (xarr [0], out xval) && int.TryParse (yarr [0], out yval)) {
					return xval.CompareTo (yval);
				}
			}
			return x.name.CompareTo (y.name);
		}
		
		private static int compareElementsLayer(iGUIElement x, iGUIElement y) {
			// Lower layers are drawn first, so higher layers appear on top. Equal layers fall back
			// to name order.
			int result = x.layer.CompareTo (y.layer);
			if (result == 0) {
				return compareElements (x, y);
			}
			return result;
		}

		/// <summary>
		/// Fetchs all items.
		/// </summary>
		protected internal void fetchItems() {
			fetchItems (false);
		}
		/// <summary>
		/// Fetchs all items.
		/// </summary>
		/// <param name="ignoreDisabled">
		/// Ignore the items which are disabled.
		/// </param>
		protected internal void fetchItems(bool ignoreDisabled) {
			int numElements = transform.childCount;
			
			List<iGUIElement> itemList = new List<iGUIElement> ();
			for (int i = 0; i < numElements; i++) {
				// Only direct children are collected, and every iGUIElement component on a child
				// counts as a separate item.
				itemList.AddRange (transform.GetChild (i).GetComponents<iGUIElement> ());
			}
			if (ignoreDisabled) {
				List<iGUIElement> removes = new List<iGUIElement>();
				foreach (iGUIElement i in itemList) {
					if (!i.enabled) {
						removes.Add(i);
					}
				}
				foreach (iGUIElement j in removes) {
					itemList.Remove(j);
				}
			} 
			// items stay in name order; the layer order used for drawing is kept separately in
			// itemsInDrawOrder.
			m_items = itemList.ToArray ();
			Array.Sort (m_items, compareElements);
			m_itemCount = items.Length;
			refreshLayers ();
		}
		/// <summary>
		/// Initializes the items.
		/// </summary>
		protected internal virtual void initItems() {
			m_itemCount = items.Length;
			if (Application.isPlaying) {
				for (int i = 0; i < itemCount; i++) {
					if (items [i] != null) {
						items [i].baseRect = baseRect;
						items [i].isRectStatic = isRectStatic;
						items [i].init (this);
					}
				}
			} else {
				for (int i = 0; i < itemCount; i++) {
					if (items [i] != null) {
						items [i].baseRect = baseRect;
						// In the editor, children are always non-static, so their absolute rect is
						// recomputed through the containers each time.
						items [i].isRectStatic = false;
						items [i].init (this);
					}
				}
			}
		}
		/// <summary>
		/// An iGUIElement must override this method to tell its container about how to sort its child element sets.
		/// </summary>
		/// <returns>The to child order.</returns>
		/// <param name="position">Position.</param>
		public virtual int positionToChildOrder(Vector2 position) {
			// -1 is the default for elements that define no child order.
			return -1;
		}
		
		public void refreshLayers() {
			// This must run whenever items or itemCount change, since drawItems indexes
			// itemsInDrawOrder up to itemCount.
			itemsInDrawOrder = new iGUIElement[itemCount];
			Array.Copy(items, itemsInDrawOrder, itemCount);
			Array.Sort(itemsInDrawOrder, compareElementsLayer);
		}
		

		public void setLayer(int layer) {
			this.layer = layer;
			// This requires a container. The container's draw order is re-sorted while its items
			// order is untouched.
			container.refreshLayers ();
		}
		
		/// <summary>
		/// Draws all the items.
		/// </summary>
		protected void drawItems() {
			for (int i = 0; i < itemCount; i++) {
				if (itemsInDrawOrder[i].enabled) {
					itemsInDrawOrder [i].draw ();
				}
			}
		}
		
		/// <summary>
		/// Updates the rect of iGUIElement.
		/// </summary>
		/// <param name="newRect">New rect.</param>
		protected internal  void updateRect(Rect newRect) {
			// The rect is used as given, without generateRect, and children are reinitialised
			// against it.
			rect = newRect;
			initItems ();
			afterInit();
		}
		/// <summary>
		/// Refreshs the rect.
		/// </summary>
		public virtual void refreshRect () {
			// This lays out only this element against the stored containerRect. Children keep
			// their rects until they are initialised again.
			rect = generateRect (containerRect, positionAndSize);
			afterInit ();
		}
		
		/// <summary>
		/// Generates the rect.
		/// </summary>
		/// <returns>
		/// The generated rect.
		/// </returns>
		/// <param name="source">
		/// The source of this iGUIElement.
		/// </param>
		protected internal Rect generateRect(Rect source) {
			return generateRect (containerRect, source);
		}

		public string getCodeFilePath() {
			if (smartObject == null) {
				return iGUIRoot.instance.codeFilePath;
			}
			// This drops the first 7 characters; a path shorter than that throws
			// ArgumentOutOfRangeException.
			return smartObject.scriptRelativePath.Substring (7, smartObject.scriptRelativePath.Length - 7);
		}
		protected void injectVariables() {
			if (smartObject == null) {
				foreach (iGUIElement element in items) {
					if (iGUIRoot.codeType == null) {
						UnityEngine.Debug.LogError ("iGUIError 0001 : codeType is null");
						return;
					}
					// A null entry stops the loop, so items after it are not injected.
					if (element == null) {
						UnityEngine.Debug.LogError ("iGUIError 0002 : element in items is null");
						return;
					}
					if (iGUIRoot.codeComponent == null) {
						UnityEngine.Debug.LogError ("iGUIError 0003 : codeComponent is null");
						return;
					}
					if (element.smartObject == null) {
						// Here the field is named exactly as variableName, as in setVariableName.
						// A nested smart object is injected as its code
						// component, under the smart object's variableName.
						FieldInfo codeFieldInfo = iGUIRoot.codeType.GetField (element.variableName);
						if (codeFieldInfo != null) {
							codeFieldInfo.SetValue (iGUIRoot.codeComponent, element);
						}
					} else {
						FieldInfo codeFieldInfo = iGUIRoot.codeType.GetField (element.smartObject.variableName);
						if (codeFieldInfo != null) {
							codeFieldInfo.SetValue (iGUIRoot.codeComponent, element.smartObject.codeComponent);
						}
					}
				}
			} else {
				if (smartObject.codeType == null) {
					// The resolved type is cached on the smart object.
					smartObject.codeType = TypeHelper.findType(smartObject.codeTypeName);
					if (smartObject.codeType == null) {
						UnityEngine.Debug.LogError ("iGUIError 0001 : codeType is null");
						return;
					}
				}
				if (smartObject.codeComponent == null) {
					UnityEngine.Debug.LogError ("iGUIError 0003 : codeComponent is null");
					return;
				}
				foreach (iGUIElement element in items) {
					if (element == null) {
						UnityEngine.Debug.LogError ("iGUIError 0002 : element in items is null");
						return;
					}
					FieldInfo codeFieldInfo = smartObject.codeType.GetField (element.variableName);
					if (codeFieldInfo != null) {
						codeFieldInfo.SetValue (smartObject.codeComponent, element);
					}
				}
				// The smart object's own root element is also injected into its code component.
				FieldInfo selfCodeFieldInfo = smartObject.codeType.GetField (variableName);
				if (selfCodeFieldInfo != null) {
					selfCodeFieldInfo.SetValue (smartObject.codeComponent, this);
				}
			}
		}

		/// <summary>
		/// Gets the camel-case from the original string.
		/// </summary>
		/// <returns>
		/// The camel case.
		/// </returns>
		/// <param name='variableName'>
		/// Original variable name.
		/// </param>
		protected static string getCamelCase(string variableName) {
			if (variableName.Length > 0) {
				// Only the first character is lowered, so "MouseOver" becomes "mouseOver". A null
				// argument throws.
				return variableName.Substring(0, 1).ToLower() + variableName.Substring(1);
			} else {
				return "";
			}
		}
		/// <summary>
		/// Gets the GUIStyle from active skin.
		/// </summary>
		/// <returns>
		/// The GUIStyle from active skin.
		/// </returns>
		/// <param name='styleName'>
		/// Style name.
		/// </param>
		protected static GUIStyle getStyle(string styleName) {
			GUIStyle result;
			// iGUIRoot.skin takes precedence over GUI.skin. FindStyle returns null when no style
			// matches.
			if (iGUIRoot.skin == null) {
				result = GUI.skin.FindStyle (styleName);
			} else {
				result = iGUIRoot.skin.FindStyle (styleName);
			}
			return result;
		}
		/// <summary>
		/// Gets the copy of a style with an alternative style name.
		/// </summary>
		/// <returns>
		/// The copy style.
		/// </returns>
		/// <param name='styleName'>
		/// Style name.
		/// </param>
		/// <param name='alternative'>
		/// The alternative style name. (Used only when no GUIStyle matches styleName)
		/// </param>
		protected static GUIStyle getCopyStyle(string styleName, string alternative) {
			// A copy is returned so changes made by the element do not alter the skin's shared
			// style. If neither name is found, a default GUIStyle is returned.
			GUIStyle style = getStyle(styleName);
			if (style == null) {
				style = getStyle(alternative);
				if (style == null) {
					return new GUIStyle();
				} else {
					return new GUIStyle(style);
				}
			} else {
				return new GUIStyle(style);
			}
		}
		
		
		protected static GUIStyle getCopyStyle(string styleName) {
			GUIStyle style = getStyle(styleName);
			if (style == null) {
				UnityEngine.Debug.LogWarning("iGUI Warning : Any GUIStyle named " + styleName + " cannot be found in skin file.");
				return new GUIStyle();
			} else {
				return new GUIStyle(style);
			}
		}
		
		public void setMargin(RectOffset margin) {
			this.margin = margin;
			refreshRect ();
		}
		
		public void setX(float x) {
			positionAndSize.x = x;
			refreshRect ();
		}
		
		public void setWidth(float width) {
			positionAndSize.width = width;
			refreshRect ();
		}
		
		public void setY(float y) {
			positionAndSize.y = y;
			refreshRect ();
		}
		
		public void setHeight(float height) {
			positionAndSize.height = height;
			refreshRect ();
		}
		
		/// <summary>
		/// Changes the position and size(width and height). Animatable.
		/// </summary>
		/// <param name="positionAndSize">Position and size.</param>
		public void setPositionAndSize(Rect positionAndSize) {
			this.positionAndSize = positionAndSize;
			refreshRect ();
		}

		private static void appendToArrayLast<T>(ref T[] array, T item) {
			int len = array.Length;
			Array.Resize<T> (ref array, len + 1);
			array [len] = item;
		}

		[ContextMenu("Apply new variableName")]
		protected void applyVariableName() {
			if (lastVariableName != variableName) {
				// When either name is empty, nothing is renamed in the script and the new name is
				// only recorded. Otherwise the new name is recorded only when the rename callback
				// reports success.
				if ((lastVariableName != "") && (variableName != "")) {
					if (iGUIRoot._changeVariableName != null) {
						if (iGUIRoot._changeVariableName(getCodeFilePath(), lastVariableName, variableName)) {
							lastVariableName = variableName;
						}
					}
				} else {
					UnityEngine.Debug.LogWarning("variableName cannot be empty.");
					lastVariableName = variableName;
				}
			}
		}

		protected virtual void afterDraw() {

		}
		[ContextMenu("Generate SmartObject")]
		protected void convertToSmartObject() {
			iGUIRoot._convertToSmartObject (this);
		}
		public void _setSmartObject(iGUISmartObject smartObject) {
			this.smartObject = smartObject;
			// Children are refetched first, so the smart object reaches the current child objects
			// at every level.
			fetchItems ();
			foreach (iGUIElement element in items) {
				element._setSmartObject (smartObject);
			}
		}
		public iGUIElement getTargetContainer() {
			// Non-container elements hand back their container.
			if (iGUIRoot.isContainer (this)) {
				return this;
			} else {
				return container;
			}
		}

		public iGUITextureAnimation getTextureAnimation(string animationName) {
			iGUITextureAnimation[] anims = this.GetComponents<iGUITextureAnimation> ();
			foreach (iGUITextureAnimation i in anims) {
				if (i.name == animationName) {
					return i;
				}
			}
			return null;
		}

		[ContextMenu("Add texture animation")]
		public iGUITextureAnimation addTextureAnimation() {
			return gameObject.AddComponent<iGUITextureAnimation> ();
		}
	}
}
