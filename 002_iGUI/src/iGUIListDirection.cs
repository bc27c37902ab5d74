// This script defines some constants that used for searching and other stuffs.

namespace iGUI {
	/// <summary>
	/// The order in which list items are placed.
	/// </summary>
	public enum iGUIListDirection{
		TopToBottom,BottomToTop,LeftToRight,RightToLeft
	}
}
