// This script defines the different possible tab styles.

namespace iGUI {
	/// <summary>
	/// The looks available for tabs.
	/// </summary>
	public enum iGUITabType {
		Black, Button
	}
}
