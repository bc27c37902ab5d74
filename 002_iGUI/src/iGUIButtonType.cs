/*
 * Button variants: big and small ones named by colour, plus plain Button and ListItem.
 */
namespace iGUI{
	
	public enum iGUIButtonType {
		Button,
		ButtonBigBlack,
		ButtonBigGreen,
		ButtonBigRed,
		ButtonBigSilver,
		ButtonBigYellow,
		ButtonSmallBlack,
		ButtonSmallBlue,
		ButtonSmallLightBlue,
		ButtonSmallRed,
		ButtonSmallSilver,
		ButtonSmallForward,
		ButtonSmallBack,
		ListItem
	}
}
