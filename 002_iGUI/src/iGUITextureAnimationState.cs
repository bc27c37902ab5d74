// This script defines the different possible states an animation may have.


namespace iGUI{
	/// <summary>
	/// Only Playing moves the animation forward in Update.
	/// </summary>
	public enum iGUITextureAnimationState {
		Stopped,
		Paused,
		Playing,
	}
}
