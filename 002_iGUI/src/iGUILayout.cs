/*
 * Seven layout modes; Free is 0, so default(iGUILayout) is Free.
 */
namespace iGUI{
	public enum iGUILayout{
			Free,
			Vertical,
			Horizontal,
			VerticalDense,
			HorizontalDense,
			VerticalDenseFromBottom,
			HorizontalDenseFromRight
	}
}
