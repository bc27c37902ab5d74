/*
 * Three checkbox kinds; Toggle is 0, the default when unset.
 */
namespace iGUI{
	public enum iGUICheckboxType{
		Toggle,Radio,BigCheck
	}
}
