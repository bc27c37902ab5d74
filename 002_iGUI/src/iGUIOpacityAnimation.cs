/*
 * Tweens the target's opacity from one value to another through iTween, calling setOpacity on each
 * update; with toggle, from and to swap after each start, e.g. 0 to 1, then 1 to 0.
 */
using UnityEngine;
using System.Collections;

namespace iGUI
{
	public class iGUIOpacityAnimation : iGUITweenActionBase
	{
		public bool toggle = false;
		
		public float from = 0;
		public float to = 1;
		
		public override void act (iGUIElement target, Hashtable ht)
		{
			ht.Add ("from", from);
			ht.Add ("to", to);
			ht.Add ("onUpdate", "setOpacity");
			iTween.ValueTo(target.gameObject, ht);
			if(toggle)
			{
				float cachedOpacity = from;
				from = to;
				to = cachedOpacity;
			}
		}
	}	
}
