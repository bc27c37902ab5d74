/*
 * Two dropdown list directions; Down is 0, so it is the default.
 */
namespace iGUI{
	public enum iGUIDropDownListDirection {
		Down,Up
	}
}
