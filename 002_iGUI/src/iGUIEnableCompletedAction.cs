using UnityEngine;

namespace iGUI
{
	/// <summary>
	/// Appended to the longest enable animation: marks the targets' enable animations as done.
	/// </summary>
	public class iGUIEnableCompletedAction : iGUIAction {

		public override void act(iGUIElement caller) {
			foreach (iGUIElement target in targets) {
				target.isEnableAnimRunning = false;
			}
		}
	}
}
