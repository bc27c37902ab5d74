using UnityEngine;

namespace iGUI
{
	/// <summary>
	/// Appended to the longest disable animation: hides the targets once it has played.
	/// </summary>
	public class iGUIDisableCompletedAction : iGUIAction {

		public override void act(iGUIElement caller) {
			foreach (iGUIElement target in targets) {
				// enabled is set directly: setEnabled(false) would start the disable animations
				// again, since the element is still enabled while they play.
				target.enabled = false;
				target.isDisableAnimRunning = false;
			}
		}
	}
}
