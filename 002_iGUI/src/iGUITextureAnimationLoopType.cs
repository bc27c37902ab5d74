// This script defines different iGUI animation loop types.

namespace iGUI{
	/// <summary>
	/// Says what happens when an animation finishes a cycle. Loop keeps playing.
	/// </summary>
	public enum iGUITextureAnimationLoopType {
		Stop, 			// Stops the animation
		Pause,			// Pauses the animation
		RewindAndPause, // rewinds animation and then pauses it.
		Loop			// Loops the animation
	}
}
