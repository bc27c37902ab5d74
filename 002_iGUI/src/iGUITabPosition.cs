// This script defines the possible position a tabbar may have.

namespace iGUI{
	/// <summary>
	/// Whether the tab bar is above or below its pages.
	/// </summary>
	public enum iGUITabPosition{
		Up, Down
	}
}
