/*
 * Three panel looks; GlassPanelBlack is 0, the default value.
 */
namespace iGUI{
	
	public enum iGUIPanelType {
		GlassPanelBlack,
		GlassPanelBlue,
		Box
	}
}
