/*
 * Callbacks receive their sender; texture animations pass themselves through executeCallback.
 */
using UnityEngine;

namespace iGUI{
	
	
	
	public delegate void iGUIEventCallback(iGUIElement caller);
	public delegate void iGUIAnimationEventCallback(iGUITextureAnimation caller);
}
