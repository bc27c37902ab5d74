/*
 * Tweens an element between two rects, where each end lists only the rect fields it sets, as
 * parallel key and value arrays. init decodes those arrays into eight per-field values, with NaN
 * marking an unset field. act fills any unset field from the target's current positionAndSize,
 * converts both ends through the target's generateRect, and hands them to iTween with updateRect
 * as the update callback. init must run before act, or every field stays NaN and the tween runs
 * from the current rect to itself.
 */
using UnityEngine;
using System.Collections;

namespace iGUI
{
	public class iGUIPositionAndSizeAnimation : iGUITweenActionBase
	{
		[HideInInspector]
		public RectEnum[] fromKeys = new RectEnum[]{};
		[HideInInspector]
		public float[] fromValues;
		[HideInInspector]
		public int fromCount = 0;
		
		[HideInInspector]
		public RectEnum[] toKeys = new RectEnum[]{};
		[HideInInspector]
		public float[] toValues;
		[HideInInspector]
		public int toCount = 0;
		
		private Rect fromRect;
		private Rect toRect;
		
		/// <summary>
		/// NaN means the field was not given, so act takes it from the target.
		/// </summary>
		private float fromWidth = float.NaN;
	    private float fromHeight = float.NaN;
	    private float fromLeft = float.NaN;
	    private float fromTop = float.NaN;
	    private float toWidth = float.NaN;
	    private float toHeight = float.NaN;
	    private float toLeft = float.NaN;
	    private float toTop = float.NaN;
		
		public override void init(iGUIElement caller)
		{
			base.init(caller);
			
			// Reset first so keys dropped since the last init do not keep old values; a key listed
			// twice keeps its last value.
			fromWidth = float.NaN;
	        fromHeight = float.NaN;
	        fromLeft = float.NaN;
	        fromTop = float.NaN;
	        toWidth = float.NaN;
	        toHeight = float.NaN;
	        toLeft = float.NaN;
	        toTop = float.NaN;
			
			for(int i=0;i<fromCount;i++)
				switch(fromKeys[i])
				{
				case RectEnum.Height:
					fromHeight = fromValues[i];
					break;
				case RectEnum.Left:
					fromLeft = fromValues[i];
					break;
				case RectEnum.Top:
					fromTop = fromValues[i];
					break;
				case RectEnum.Width:
					fromWidth = fromValues[i];
					break;
				}
			for(int i=0;i<toCount;i++)
				switch(toKeys[i])
				{
				case RectEnum.Height:
					toHeight = toValues[i];
					break;
				case RectEnum.Left:
					toLeft = toValues[i];
					break;
				case RectEnum.Top:
					toTop = toValues[i];
					break;
				case RectEnum.Width:
					toWidth = toValues[i];
					break;
				}
		}
		
		public override void act (iGUIElement target, Hashtable ht)
		{
			// Filling locals leaves the fields NaN, so every call re-reads the target's current
			// positionAndSize for any field not given.
			float fromWidth = this.fromWidth, fromHeight = this.fromHeight, fromLeft = this.fromLeft, fromTop = this.fromTop;
			float toWidth = this.toWidth, toHeight = this.toHeight, toLeft = this.toLeft, toTop = this.toTop;
			if(float.IsNaN(fromWidth))
				fromWidth = target.positionAndSize.width;
			if(float.IsNaN(fromHeight))
				fromHeight = target.positionAndSize.height;
			if(float.IsNaN(fromLeft))
				fromLeft = target.positionAndSize.x;
			if(float.IsNaN(fromTop))
				fromTop = target.positionAndSize.y;
			if(float.IsNaN(toWidth))
				toWidth = target.positionAndSize.width;
			if(float.IsNaN(toHeight))
				toHeight = target.positionAndSize.height;
			if(float.IsNaN(toLeft))
				toLeft = target.positionAndSize.x;
			if(float.IsNaN(toTop))
				toTop = target.positionAndSize.y;
			
			fromRect = target.generateRect(new Rect(fromLeft, fromTop, fromWidth, fromHeight));
			toRect = target.generateRect(new Rect(toLeft, toTop, toWidth, toHeight));
			
			ht.Add ("from", fromRect);
			ht.Add ("to", toRect);
			ht.Add ("onUpdate", "updateRect");
			iTween.ValueTo(target.gameObject, ht);
		}
	}	
}
