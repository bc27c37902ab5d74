using UnityEngine;
using System;
using System.Collections.Generic;

namespace iGUI {
	public class iGUIPasswordField : iGUIElement {
		
		public GUIStyle style;
		public GUIStyle labelStyle;
		private Rect labelRect;
		private Rect textboxRect;
		
		/** If the label width is higher than 0, the field will have a label preceding it. */
		public float labelWidth = 0.4f;
		/** If true, the user won't be able to type in the field. */
		public bool readOnly = false;
		/** The string value in the field. This represents the password. */
		public string value = "";
		/** Maximum length in characters of the password. */
		public int maxLength = -1;
		/** A single character that will be displayed instead of the actual password characters. Common values are '*' or '·'. */
		public string maskCharacter = "*";
		/** The initial size of the label font. If the font size is zero, then it will be the same as resolution height/resolution base ratio. See dynamicFontResizing property in iGUIRoot to control if the label font should automatically adjust when changing resolution sizes.
		 * An optimal way to set the font size of a text field is respecting the ratio between labelDynamicFontSize and dynamicFontSize arbitrary at design time. Then, change the dynamicFontSize property of iGUIRoot to resize the controls interactively in realtime.
		 * Recomended values for label and text sizes: 0.6 and 0.5.
		 * You can modify the font size in the GUIStyle at any time, but you will have to call refreshRect to resize the rect. Resizing this way will leave the label font size and the text font size with the same value as positionAndSize.height * initial_font_size.*/
		public float labelDynamicFontSize = 0f;
		/** The initial size of the text font. If zero, then it will be the resolution height/resolution base ratio.
		 * You can modify the font size in the GUIStyle at any time, but you will have to call refreshRect to resize the rect. Resizing this way will leave the label font size and the text font size with the same value as positionAndSize.height * initial_font_size.
		 */
		public float dynamicFontSize = 0f;
		
		/** Called when the field is focused. See getEventNames. */
		public iGUIAction[] onFocus = new iGUIAction[0];
		/** Called when the field loses focus. See getEventNames. */
		public iGUIAction[] onBlur = new iGUIAction[0];
		/** Called when the user presses the enter key while focused. See getEventNames. */
		public iGUIAction[] onEnterKey = new iGUIAction[0];
		/** Called when the value has changed. See getEventNames. */
		public iGUIAction[] onValueChange = new iGUIAction[0];
		
		/** If you want to, you can reference a function to be called when the field is focused. You can add more functions at runtime with focusCallback += yourFunction; */
		[NonSerialized]
		[HideInInspector]
		public iGUIEventCallback focusCallback = null;
		/** If you want to, you can reference a function to be called when the field loses focus. You can add more functions at runtime with blurCallback += yourFunction; */
		[NonSerialized]
		[HideInInspector]
		public iGUIEventCallback blurCallback = null;
		/** If you want to, you can reference a function to be called when the user presses the enter key while focused. You can add more functions at runtime with enterKeyCallback += yourFunction; */
		[NonSerialized]
		[HideInInspector]
		public iGUIEventCallback enterKeyCallback = null;
		/** If you want to, you can reference a function to be called when the value has changed. You can add more functions at runtime with valueChangeCallback += yourFunction; */
		[NonSerialized]
		[HideInInspector]
		public iGUIEventCallback valueChangeCallback = null;

		public iGUIPasswordField() : base() {
		}
		
		public override List<string> getEventNames () {
			base.getEventNames ();
			eventNames.Add("Focus");
			eventNames.Add("Blur");
			eventNames.Add("EnterKey");
			eventNames.Add("ValueChange");
			return eventNames;
		}

		/** 
		* Changes the label width ratio programatically.
		* Call this if you modify labelWidth from runtime to make it effective.
		*/
		public void setLabelWidth(float labelWidth) {
			this.labelWidth = labelWidth;
			refreshRect();
		}
		
		public override void refreshStyle() {
			if (style != null) {
				if (style.fixedHeight > 0f) {
					positionAndSize.height = style.fixedHeight;
				}
			}
			setDynamicFontSize(labelDynamicFontSize, dynamicFontSize);
		}
		
		public override void onCreate () {
			style = getCopyStyle("textField"); 
			labelStyle = getCopyStyle("label"); 
			// A new element still at the default 0.5 on every axis is widened to fill its whole
			// parent; any other placement is left as set.
			if(Mathf.Approximately(positionAndSize.x, 0.5f) && Mathf.Approximately(positionAndSize.y, 0.5f) && Mathf.Approximately(positionAndSize.width, 0.5f) && Mathf.Approximately(positionAndSize.height, 0.5f)) {
				positionAndSize.width = 1f;
				positionAndSize.height = 1f;
			}
		}

		private bool hasLabel = false;

		public override void refreshRect() {
			base.refreshRect();
			if (labelWidth > 0) {
				hasLabel = true;
				labelRect = rect;
				textboxRect = rect;
				float labelWidthValue = labelWidth;
				// A ratio up to 1 is a fraction of the field width, and anything larger is taken
				// as pixels. For example, 0.4 on a 300-pixel rect gives a 120-pixel label and a
				// 180-pixel text box starting 120 pixels to the right.
				if (labelWidth <= 1f) {
					labelWidthValue = rect.width * labelWidth;
				}
				int labelWidthIntValue = Mathf.RoundToInt(labelWidthValue);
				labelRect.width = labelWidthIntValue;
				textboxRect.width -= labelWidthIntValue;
				textboxRect.x += labelWidthIntValue;
				// The label is recentred vertically at the shared label height, so it may extend
				// above and below the field's rect.
				labelRect.y -= (iGUIRoot.labelHeight - labelRect.height) * 0.5f;
				labelRect.height = iGUIRoot.labelHeight;
			} else {
				hasLabel = false;
				textboxRect = rect;
			}
			// Font sizes depend on rect.height, so they are recomputed after every rect change.
			setDynamicFontSize(labelDynamicFontSize, dynamicFontSize);
		}
		
		protected override void afterInit() {
			initActions(onFocus);
			initActions(onBlur);
			initActions(onEnterKey);
			initActions(onValueChange);
		}

		/**
		 * Gives this field focus programmatically
		 */
		public void focus() {
			GUI.FocusControl(variableName);
		}

		/**
		 * Removes focus from this control (passes focus to the background).
		 */
		public void unFocus() {
			GUI.FocusControl("");
		}

		/**
		 * Determines if this field has focus or not.
		 */
		public bool hasFocus() {
			return (GUI.GetNameOfFocusedControl().Equals(variableName));
		}

		private string newValue;
		private char maskChar;
		private bool lastHasFocus = false;
		private bool isEditMode = false;
		private string visibleValue = "";

		internal override void draw () {
			beforeDraw();
			// An empty maskCharacter falls back to a space; only its first character is ever used.
			if (maskCharacter.Length > 0) {
				maskChar = maskCharacter[0];
			} else {
				maskChar = ' ';
			}
			if (hasLabel) {
				GUI.Label(labelRect, label, labelStyle);
			}
			// Read-only fields only show the mask and return early, so no focus, enter-key or
			// change events fire for them.
			if (iGUIRoot.isTouchDevice) {
				if (readOnly) {
					visibleValue = "";
					for (int i = 0; i < value.Length; i++) {
						visibleValue += maskChar;
					}
					GUI.Label(textboxRect, visibleValue, style);
					base.draw();
					return;
				}
			} else {
				if (readOnly) {
					GUI.PasswordField(textboxRect, value, maskChar, style);
					base.draw();
					return;
				}
			}
			// On touch devices other than Android and outside the editor, the field is a button
			// until tapped, and then it mirrors the native keyboard's text.
			if (iGUIRoot.isTouchDevice && !Application.isEditor && Application.platform != RuntimePlatform.Android) {
				if (!isEditMode) {
					visibleValue = "";
					for (int i = 0; i < value.Length; i++) {
						visibleValue += maskChar;
					}
					if (GUI.Button(textboxRect, visibleValue, style)) {
						// Only a real tap opens the keyboard, not a button press alone.
						if (iGUIRoot.isTapped) {
							isEditMode = true;
							iGUIRoot.openiPhoneKeyboard(value, false, false, true);
						}
					}
					base.draw();
					return;
				} else {
					if (iGUIRoot.isiPhoneKeyboardDone) {
						isEditMode = false;
						unFocus();
					} else {
						// The keyboard text is cut to maxLength here because the native keyboard
						// is not given the limit.
						if (maxLength > 0 && iGUIRoot.iPhoneKeyboardText.Length > maxLength) {
							newValue = iGUIRoot.iPhoneKeyboardText.Substring(0, maxLength);
						} else {
							newValue = iGUIRoot.iPhoneKeyboardText;
						}
						bool hasChanged = !newValue.Equals (value);
						if (hasChanged) {
							value = newValue;
							executeEvent("ValueChange");
							if (valueChangeCallback != null) {
								valueChangeCallback.Invoke(this);
							}
							executeActions(onValueChange);
						}
					}
				}
			}
			// The control name is what focus, unFocus and hasFocus find the field by, so it must
			// be set right before the field is drawn.
			GUI.SetNextControlName (variableName);
			iGUIRoot.useLayout = true;
			// Zero or a negative value means no length limit.
			if (maxLength > 0) {
				newValue = GUI.PasswordField (textboxRect, value, maskChar, maxLength, style);
			} else {
				newValue = GUI.PasswordField (textboxRect, value, maskChar, style);
			}
			// ValueChange fires only when the text actually differs, so redrawing the same text
			// does not repeat it.
			bool hasChangedNow = !newValue.Equals (value);
			if (hasChangedNow) {
				value = newValue;
				executeEvent("ValueChange");
				if (valueChangeCallback != null) {
					valueChangeCallback.Invoke(this);
				}
				executeActions(onValueChange);
			}
			if (isEditMode) {
				// The typed text is written back so the native keyboard and the field stay in step
				// while editing.
				iGUIRoot.iPhoneKeyboardText = newValue;
			}
			bool hasFocus = this.hasFocus ();
			// Enter fires on key release and drops focus first, so the Blur check below also fires
			// in the same pass.
			if (hasFocus && e != null && e.type == EventType.KeyUp && e.keyCode == KeyCode.Return) {
				unFocus();
				executeEvent("EnterKey");
				if (enterKeyCallback != null) {
					enterKeyCallback.Invoke(this);
				}
				executeActions(onEnterKey);
			}
			// Focus and Blur are found by comparing with the previous draw, so each fires once per
			// transition.
			if (lastHasFocus && !hasFocus) {
				executeEvent("Blur");
				if (blurCallback != null) {
					blurCallback.Invoke(this);
				}
				executeActions(onBlur);
			} else if (hasFocus && !lastHasFocus) {
				executeEvent("Focus");
				if (focusCallback != null) {
					focusCallback.Invoke(this);
				}
				executeActions(onFocus);
			}
			lastHasFocus = hasFocus;
			// While the keyboard is open, the field takes focus back every draw.
			if (isEditMode && !hasFocus) {
				focus();
			}
			base.draw();
		}

		/** Change the font size of both the label and the text field programtically. See labelDynamicFontSize for more information. **/
		public void setDynamicFontSize(float labelFontSize, float fontSize) {
			labelDynamicFontSize = labelFontSize;
			dynamicFontSize = fontSize;
			if (iGUIRoot.instance.dynamicFontResizing) {
				// With dynamic resizing on, font sizes are fractions of the rect height. For
				// example, a 40-pixel rect and a size of 0.5 give 20.
				labelStyle.fontSize = Mathf.RoundToInt(rect.height * labelFontSize);
				style.fontSize = Mathf.RoundToInt(rect.height * fontSize);
			} else {
				if (iGUIRoot.isTouchDevice) {
					// On touch devices without dynamic resizing, a size of 0 leaves the style's
					// default font size.
					style.fontSize = 0;
					labelStyle.fontSize = 0;
				}
			}
		}

		/**
		 * Programmatically sets the value of the text in the field, calling all actions assigned to the onValueChange events.
		 */
		public void setValue(string value) {
			this.value = value;
			executeEvent("ValueChange");
			if (valueChangeCallback != null) {
				valueChangeCallback.Invoke(this);
			}
			executeActions(onValueChange);
		}
	}
}
