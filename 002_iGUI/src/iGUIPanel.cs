using UnityEngine;

namespace iGUI
{
	/// <summary>
	/// A page of elements drawn on a box; the box style is the skin's style named after type.
	/// </summary>
	public class iGUIPanel : iGUIContainer {

		public iGUIPanelType type = iGUIPanelType.GlassPanelBlack;
		public GUIStyle style;

		// The type the style was taken for, so a later change of type takes a new style.
		[SerializeField]
		[HideInInspector]
		private iGUIPanelType styleType;

		/// <summary>
		/// The style is taken again only when there is none yet or the type has changed since, so
		/// changes made to the style itself are kept otherwise.
		/// </summary>
		public override void refreshStyle() {
			if (style == null || styleType != type) {
				style = getCopyStyle(type.ToString(), "box");
				styleType = type;
			}
		}

		internal override void draw() {
			beforeDraw();
			GUI.Box(rect, label, style);
			// iGUIContainer.draw draws the items and restores what beforeDraw changed; it skips its
			// own beforeDraw for subclasses.
			base.draw();
		}
	}
}
