/*
 * Implements a labeled single-line text input. refreshRect splits the element's rect into a label
 * part and a box part. draw raises Focus, Blur, EnterKey and ValueChange by comparing the current
 * focus and text with the previous draw. On touch devices outside the editor and other than
 * Android, a tap opens the on-screen keyboard, and its text is copied into value each frame until
 * the keyboard is done. Read-only fields show value without keeping edits.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace iGUI
{
	public class iGUITextfield : iGUIElement {

		public GUIStyle style;
		public GUIStyle labelStyle;
		public float labelWidth = 0.4f;
		public bool readOnly = false;
		/// <summary>
		/// Set by refreshRect whenever labelWidth is above zero.
		/// </summary>
		private bool hasLabel = false;
		public string value = "";
		private string newValue;
		private Rect labelRect;
		private Rect textboxRect;
		/// <summary>
		/// Values of 0 or below mean no limit; a positive value is passed on to GUI.TextField.
		/// </summary>
		public int maxLength = -1;
		public float labelDynamicFontSize = 0f; // Value between 0-1.0f
		public float dynamicFontSize = 0f; // Value between 0-1.0f
		
		public iGUIAction[] onFocus = new iGUIAction[0];
		public iGUIAction[] onBlur = new iGUIAction[0];
		public iGUIAction[] onEnterKey = new iGUIAction[0];
		public iGUIAction[] onValueChange = new iGUIAction[0];
		
		[NonSerialized][HideInInspector] public iGUIEventCallback focusCallback = null;
		[NonSerialized][HideInInspector] public iGUIEventCallback blurCallback = null;
		[NonSerialized][HideInInspector] public iGUIEventCallback enterKeyCallback = null;
		[NonSerialized][HideInInspector] public iGUIEventCallback valueChangeCallback = null;
		
		/// <summary>
		/// Focus state from the previous draw; comparing it with the current state raises Focus or
		/// Blur once per change.
		/// </summary>
		private bool lastHasFocus = false;
		/// <summary>
		/// True while the on-screen keyboard is open for this field.
		/// </summary>
		private bool isEditMode = false;
		
		public iGUITextfield() {
		}
		
		public override List<string> getEventNames() {
			base.getEventNames();
			eventNames.Add("Focus");
			eventNames.Add("Blur");
			eventNames.Add("EnterKey");
			eventNames.Add("ValueChange");
			return eventNames;
		}
		
		public void setLabelWidth(float labelWidth) {
			this.labelWidth = labelWidth;
			refreshRect();
		}
		
		public override void refreshStyle() {
			// A fixed style height overrides the element's own height.
			if (style != null && style.fixedHeight > 0f) {
				positionAndSize.height = style.fixedHeight;
			}
			setDynamicFontSize(this.labelDynamicFontSize, this.dynamicFontSize);
		}
		
		public override void onCreate() {
			style = getCopyStyle("textField");
			labelStyle = getCopyStyle("label");
			// Change default size if position and size are default
			if (Mathf.Approximately(positionAndSize.x, 0.5f) && Mathf.Approximately(positionAndSize.y, 0.5f)
				&& Mathf.Approximately(positionAndSize.width, 0.5f) && Mathf.Approximately(positionAndSize.height, 0.5f)) {
				positionAndSize.width = 1f;
				positionAndSize.height = 1f;
			}
		}
		
		public override void refreshRect() {
			base.refreshRect();
			if (labelWidth > 0f) {
				hasLabel = true;
				labelRect = rect;
				textboxRect = rect;
				float labelWidthPixels = labelWidth;
				// A labelWidth up to 1 is a fraction of the width; above 1 it is a pixel count.
				// Example: with a width of 300, 0.4 gives 120 px, and the box starts 120 px
				// further right with a width of 180.
				if (labelWidth <= 1f) {
					labelWidthPixels = rect.width * labelWidth;
				}
				int intLabelWidth = Mathf.RoundToInt(labelWidthPixels);
				labelRect.width = intLabelWidth;
				textboxRect.width -= intLabelWidth;
				textboxRect.x += intLabelWidth;
				// Centers a label of height iGUIRoot.labelHeight on the row. Example: a row height
				// of 30 and a label height of 20 move y down by 5.
				labelRect.y -= (iGUIRoot.labelHeight - labelRect.height) * 0.5f;
				labelRect.height = iGUIRoot.labelHeight;
			} else {
				hasLabel = false;
				textboxRect = rect;
			}
			setDynamicFontSize(this.labelDynamicFontSize, this.dynamicFontSize);
		}
		
		protected override void afterInit() {
			initActions(onFocus);
			initActions(onBlur);
			initActions(onEnterKey);
			initActions(onValueChange);
		}
		
		public void focus() {
			// This works only after draw has named the text control with variableName.
			GUI.FocusControl(this.variableName);
		}
		
		public void unFocus() {
			GUI.FocusControl("");
		}
		
		public bool hasFocus() {
			return GUI.GetNameOfFocusedControl().Equals(this.variableName);
		}
		
		internal override void draw() {
			beforeDraw();
			if (hasLabel) {
				GUI.Label(labelRect, label, labelStyle);
			}
			if (iGUIRoot.isTouchDevice) {
				// On touch, a read-only value is a plain label. On desktop, the TextField's
				// returned text is discarded, so edits never reach value.
				if (readOnly) {
					GUI.Label(textboxRect, value, style);
					base.draw();
					return;
				}
			} else {
				if (readOnly) {
					GUI.TextField(textboxRect, value, style);
					base.draw();
					return;
				}
			}
			// The keyboard flow shows the value as a button; a tap opens the keyboard, and later
			// frames copy its text into value.
			if (iGUIRoot.isTouchDevice && !Application.isEditor && Application.platform != RuntimePlatform.Android) {
				if (!isEditMode) {
					if (GUI.Button(textboxRect, value, style)) {
						if (iGUIRoot.isTapped) {
							isEditMode = true;
							iGUIRoot.openiPhoneKeyboard(value, false, false, false);
						}
					}
					base.draw();
					return;
				} else {
					// Once the keyboard reports done, edit mode ends and the normal TextField
					// below is drawn in the same frame.
					if (iGUIRoot.isiPhoneKeyboardDone) {
						isEditMode = false;
					} else {
						newValue = iGUIRoot.iPhoneKeyboardText;
						if (!newValue.Equals(value)) {
							value = newValue;
							executeEvent("ValueChange");
							if (valueChangeCallback != null) {
								valueChangeCallback(this);
							}
							executeActions(onValueChange);
						}
					}
				}
			}
		
			
			// This must come right before the TextField so the name attaches to it; hasFocus
			// compares against this name.
			GUI.SetNextControlName(this.variableName);
			
			iGUIRoot.useLayout = true;
			if (maxLength > 0) {
				newValue = GUI.TextField(textboxRect, value, maxLength, style);
			} else {
				newValue = GUI.TextField(textboxRect, value, style);
			}
			bool hasFocus = this.hasFocus();
			// Newlines are stripped so the value stays a single line.
			newValue = newValue.Replace(Environment.NewLine, "");
			if (!newValue.Equals(value)) {
				value = newValue;
				if (isEditMode) {
					// In edit mode, desktop-style edits are sent back to the keyboard text so the
					// two stay equal.
					iGUIRoot.iPhoneKeyboardText = value;
				}
				executeEvent("ValueChange");
				if (valueChangeCallback != null) {
					valueChangeCallback(this);
				}
				executeActions(onValueChange);
			}
			// Enter on key-up drops focus. hasFocus was already read as true this draw, so Blur
			// fires on the next draw.
			if (hasFocus && e != null && (e.type == EventType.KeyUp) && e.keyCode == KeyCode.Return) {
				unFocus();
				executeEvent("EnterKey");
				if (enterKeyCallback != null) {
					enterKeyCallback(this);
				}
				executeActions(onEnterKey);
			}
			
			if (lastHasFocus && !hasFocus) {
				executeEvent("Blur");
				if (blurCallback != null) {
					blurCallback(this);
				}
				executeActions(onBlur);
			} else if (hasFocus && !lastHasFocus) {
				executeEvent("Focus");
				if (focusCallback != null) {
					focusCallback(this);
				}
				executeActions(onFocus);
			}
			lastHasFocus = hasFocus;
			// Keeps focus on the field while the keyboard is open.
			if (isEditMode && !hasFocus) {
				focus();
			}
			base.draw();
		}

		public void setDynamicFontSize(float labelFontSize, float fontSize) {
			this.labelDynamicFontSize = labelFontSize;
			this.dynamicFontSize = fontSize;
			if (iGUIRoot.instance.dynamicFontResizing) {
				// Both sizes scale with the rect height; a height of 30 with 0.5 gives 15.
				labelStyle.fontSize = Mathf.RoundToInt(rect.height * labelFontSize);
				style.fontSize = Mathf.RoundToInt(rect.height * fontSize);
			} else {
				if (iGUIRoot.isTouchDevice) {
					style.fontSize = 0;
					labelStyle.fontSize = 0;
				}
			}
		}
		
		/// <summary>
		/// Unlike draw, this raises ValueChange even when the new value equals the old one.
		/// </summary>
		public void setValue(string value) {
			this.value = value;
			executeEvent("ValueChange");
			if (valueChangeCallback != null) {
				valueChangeCallback(this);
			}
			executeActions(onValueChange);
		}
		
		public string getHighlightedText() {
			// Highlighted text is returned only while this field has focus.
			if (hasFocus()) {
				return iGUIRoot.getHighlightedText();
			} else {
				return "";
			}
		}
		
	}
}
