/*
 * Draws a bar that fills in proportion to value between min and max, over an empty background
 * texture. refreshRect insets the bar rect by borderOffset and records its full length, which draw
 * then scales each frame after clamping value. Vertical bars shrink toward the bottom edge.
 */
using UnityEngine;

namespace iGUI {
	public class iGUIPowerBar : iGUIElement {
		
		public Texture2D emptyTexture;
		public Texture2D barTexture;
		/** Sets the margin between the bar and the empty background. */
		public RectOffset borderOffset = new RectOffset(0, 0, 0, 0);
		
		/** Sets the minimum value of the bar. */
		public float min = 0f;
		/** Sets the maximum value of the bar. */
		public float max = 1f;
		/** Sets the current value of the bar. */
		public float value = 1f;
		
		public iGUILayout orientation = iGUILayout.Vertical;
		
		private GUIStyle emptyStyle = new GUIStyle();
		private GUIStyle barStyle = new GUIStyle();
		private Rect barRect;
		private float maxSize;
		private float topAtMaxValue;
		
		public iGUIPowerBar() : base() {
		}
		
		/// <summary>
		/// Runs afterInit here as well, so the textures are copied into the styles during this step
		/// too.
		/// </summary>
		protected override void beforeInit() {
			base.beforeInit();
			afterInit();
		}
		
		protected override void afterInit() {
			base.afterInit();
			emptyStyle.normal.background = emptyTexture;
			barStyle.normal.background = barTexture;
		}
		
		internal override void draw () {
			beforeDraw();
			if (value < min) {
				value = min;
			} else if (value > max) {
				value = max;
			}
			if (orientation == iGUILayout.Vertical) {
				// For example, min 0, max 10, value 2.5 and maxSize 200 give height 50, and y
				// shifts down 150 so the bar stays anchored at the bottom.
				barRect.height = maxSize * ((value - min) / (max - min));
				barRect.y = topAtMaxValue + (maxSize - barRect.height);
			} else {
				barRect.width = maxSize * ((value - min) / (max - min));
			}
			GUI.Box(rect, "", emptyStyle);
			GUI.Box(barRect, "", barStyle);
			base.draw();
		}
		
		public override void refreshRect () {
			base.refreshRect();
			barRect = rect;
			barRect.width -= borderOffset.left + borderOffset.right;
			barRect.height -= borderOffset.top + borderOffset.bottom;
			barRect.x += borderOffset.left;
			barRect.y += borderOffset.top;
			if (orientation == iGUILayout.Horizontal) {
				maxSize = barRect.width;
			} else {
				maxSize = barRect.height;
				// Records the top edge only for vertical bars, as horizontal bars keep their x and
				// grow rightward.
				topAtMaxValue = barRect.yMin;
			}
		}

	}
}
