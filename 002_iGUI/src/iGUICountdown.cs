using UnityEngine;
using System.Collections.Generic;

namespace iGUI
{
	/// <summary>
	/// Represents iGUI countdown Element.
	/// </summary>
	public class iGUICountdown : iGUILoadingIndicator
	{
		/// <summary>
		/// Local Integer Value
		/// Mainly for toString method and for preventing unnecessary recreation of the integer.
		/// </summary>
		private int intValue;
		
		/// <summary>
		/// The difference between the changes.
		/// </summary>
		private float diff;
		
		/// <summary>
		/// The current value.
		/// </summary>
		public float value = 9;
		
		/// <summary>
		/// Object internal representation of Complete event so this event can have more than one callback and also actions set in the inspector.
		/// </summary>
		public iGUIAction[] onComplete = new iGUIAction[0];
		
		/// <summary>
		/// Object internal representation of Complete callback field so this callback can also be set in the inspector using node references.
		/// </summary>
		[System.NonSerialized]
		[HideInInspector]
		public iGUIEventCallback completeCallback = null;
		
		/// <summary>
		/// Constructor for serialization purpose
		/// </summary>
		public iGUICountdown () { }
		
		/// <summary>
		/// base.onCreate sets "Loading ..." first; that text is then replaced with the starting
		/// number.
		/// </summary>
		public override void onCreate ()
		{
			base.onCreate ();
			intValue = (int)value;
			label.text = intValue.ToString();
		}
		
		public override List<string> getEventNames ()
		{
			base.getEventNames();
			eventNames.Add("Complete");
			return eventNames;
		}
		
		protected override void afterInit ()
		{
			base.afterInit ();
			initActions(onComplete);
		}
		
		protected override void generateLabelStyle()
		{
			labelStyle.alignment = TextAnchor.MiddleCenter;
			labelStyle.clipping = TextClipping.Overflow;
			
			float fixedHeight = inputValueToRectValue(containerRect.height, positionAndSize.height);
		
			// On non-touch devices the font is 70% of the height, which overrides dynamicFontSize.
			if (!iGUIRoot.isTouchDevice)
			{
				labelStyle.fontSize = Mathf.RoundToInt(fixedHeight * 0.7f);
			}
			else
			{
				labelStyle.fontSize = Mathf.RoundToInt(fixedHeight * dynamicFontSize);
			}
		}
		
		/// <summary>
		/// isRotate is still from the previous draw, since base.draw sets it; the first frame
		/// therefore does not count down.
		/// </summary>
		internal override void draw()
		{
			if (isRotate && e.type == EventType.Repaint)
			{
				// rotationSpeed doubles as units counted per second.
				diff = rotationSpeed * iGUIRoot.deltaTime;
				value -= diff;
				// The +1 shows the ceiling, so 8.3 displays as 9 and 0.2 displays as 1. The text
				// reaches 0 only after completion.
				intValue = (int)(value + 1);
				
				label.text = intValue.ToString();
			}

			//Complete
			if (value < 0)
			{
				setEnabled(false);
				
				executeEvent("Complete");
				
				if (completeCallback != null)
				{
					completeCallback(this);
				}
				
				executeActions(onComplete);
			}
			else
			{
				base.draw();
			}
		}
		
		/// <summary>
		/// Starts the countdown.
		/// </summary>
		/// <param name='startValue'>
		/// Start value.
		/// </param>
		public void startCountdown(int startValue)
		{
			// The count restarts from this value on the next draw calls.
			value = startValue;
			setEnabled(true);
		}
	};
}
