/*
 * Two fit options, ScaleUp (value 0) and ScaleDown (value 1).
 */
namespace iGUI {
	public enum AspectRatioFitStrategy {
		ScaleUp, ScaleDown
	}
}
