/*
 * Tweens the target's colour between two colours through iTween, with setColor as the update
 * callback; toggle reverses the direction on each call, and isDynamic reruns init first.
 */
using UnityEngine;
using System.Collections;

namespace iGUI
{
	public class iGUIColorAnimation : iGUITweenActionBase
	{
		public bool isDynamic = false;
		public bool toggle = false;
		
		public Color from = Color.white;
		public Color to = Color.black;
		
		public override void act (iGUIElement target, Hashtable ht)
		{
		    if(isDynamic)
                init(target);
			ht.Add ("from", from);
			ht.Add ("to", to);
			ht.Add ("onUpdate", "setColor");
			iTween.ValueTo(target.gameObject, ht);
			if(toggle)
			{
				Color cachedColor = from;
				from = to;
				to = cachedColor;
			}
		}
		
		
	}	
}
