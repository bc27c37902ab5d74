/*
 * Four knob input modes, from PointAt (0) to HorizontalSlider (3).
 */
namespace iGUI
{
	public enum iGUIKnobControlType{
		PointAt,
		PhysicalRotate,
		VerticalSlider,
		HorizontalSlider
	}
}
