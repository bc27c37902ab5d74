/*
 * Four image scale modes; OriginalSize is 0, the default value.
 */
namespace iGUI
{
	public enum iGUIImageScaleMode{
		OriginalSize,
		ScaleAndFit,
		ScaleAndCrop,
		StretchToFill
	}
}
