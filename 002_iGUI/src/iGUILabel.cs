/*
 * Draws a text label with style, or with hoverStyle while the mouse is over it when useHover is
 * set. The font size follows the element's height through dynamicFontSize and is reapplied on
 * every rect refresh.
 */
using UnityEngine;

namespace iGUI
{
	public class iGUILabel : iGUIElement {

		public GUIStyle style;
		public GUIStyle hoverStyle;

		public float dynamicFontSize = 0f; // Value between 0-1.0f
		public bool useHover = false;
		
		public iGUILabel() {
		}
		
		public override void onCreate() {
			style = getCopyStyle("label");
			style.alignment = TextAnchor.UpperLeft;
			// Change default size if position and size are default
			if (Mathf.Approximately(positionAndSize.x, 0.5f) && Mathf.Approximately(positionAndSize.y, 0.5f)
				&& Mathf.Approximately(positionAndSize.width, 0.5f) && Mathf.Approximately(positionAndSize.height, 0.5f)) {
				positionAndSize.width = 1f;
				positionAndSize.height = 1f;
			}
			// The copy is made after the alignment is set, so both styles start out identical.
			hoverStyle = new GUIStyle(style);
		}
		
		internal override void draw() {
			beforeDraw();
			if (useHover) {
				if (isMouseOver) {
					GUI.Label(rect, label, hoverStyle);
				} else {
					GUI.Label(rect, label, style);
				}
			} else {
				GUI.Label(rect, label, style);
			}
			base.draw();
		}
		
		public void setDynamicFontSize(float fontSize) {
			this.dynamicFontSize = fontSize;
			if (iGUIRoot.instance.dynamicFontResizing) {
				// Example: a rect height of 40 with fontSize 0.5 gives a font size of 20.
				style.fontSize = Mathf.RoundToInt(rect.height * fontSize);
				hoverStyle.fontSize = style.fontSize;
			} else {
				if (iGUIRoot.isTouchDevice) {
					// A GUIStyle font size of 0 means the font's default size is used.
					style.fontSize = 0;
					hoverStyle.fontSize = 0;
				}
			}
			
		}
		
		public override void refreshRect() {
			// The rect must be refreshed first, because the font size is derived from rect.height.
			base.refreshRect();
			setDynamicFontSize(this.dynamicFontSize);
		}
		
	}
}
