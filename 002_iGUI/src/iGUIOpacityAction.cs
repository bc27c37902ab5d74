/*
 * Sets the same opacity value on every target element each time the action fires.
 */
using UnityEngine;

namespace iGUI{
	public class iGUIOpacityAction : iGUIAction
	{
		public float opacity;
			
		public override void act(iGUIElement caller)
		{
			
			foreach(iGUIElement target in targets){
				target.opacity=opacity;
			}
		}
	}
}
