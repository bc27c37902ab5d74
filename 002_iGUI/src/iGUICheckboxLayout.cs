/*
 * Two checkbox layouts; Vertical is 0, so it is the default.
 */
namespace iGUI{
	public enum iGUICheckboxLayout{
		Vertical,Horizontal
	}
}
