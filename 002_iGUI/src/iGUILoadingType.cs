// This enumeration is used for kind of loadings, which is able to generate over a selected element.
namespace iGUI{
	/// <summary>
	/// Smooth or Stepped loading animation, or a Custom one.
	/// </summary>
	public enum iGUILoadingType {
		Smooth,Stepped,Custom
	}
}
