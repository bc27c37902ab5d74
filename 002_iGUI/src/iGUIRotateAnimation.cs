/*
 * Tweens the target's rotation, 0 to 360 by default, through iTween's setRotation callback; with
 * toggle, the ends swap after each start so the next call reverses.
 */
using UnityEngine;
using System.Collections;

namespace iGUI
{
	public class iGUIRotateAnimation : iGUITweenActionBase
	{
		public bool toggle = false;
		
		public float from = 0;
		public float to = 360;
		
		public override void act (iGUIElement target, Hashtable ht)
		{
			ht.Add ("from", from);
			ht.Add ("to", to);
			ht.Add ("onUpdate", "setRotation");
			iTween.ValueTo(target.gameObject, ht);
			if(toggle)
			{
				float cachedRotation = from;
				from = to;
				to = cachedRotation;
			}
		}
	}	
}
