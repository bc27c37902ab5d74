using UnityEngine;

namespace iGUI
{	
	/// <summary>
	/// Represents the iGUI progress bar Element.
	/// </summary>
	public class iGUIProgressBar : iGUIElement
	{
		/// <summary>
		/// Style for the empty bar.
		/// </summary>
		public GUIStyle emptyStyle;
		
		/// <summary>
		/// Style for the filled bar.
		/// </summary>
		public GUIStyle fillStyle;
		
		/// <summary>
		/// Rectangle of the filled bar.
		/// </summary>
		private Rect barRect;
		
		/// <summary>
		/// Max value for the progress bar.
		/// </summary>
		private float maxSize;
		
		/// <summary>
		/// The minimum value.
		/// </summary>
		public float min = 0;
		
		/// <summary>
		/// The maximum value.
		/// </summary>
		public float max = 100;
		
		/// <summary>
		/// The current value.
		/// </summary>
		public float value = 50;
		
		/// <summary>
		/// Constructor for serialization purpose
		/// </summary>
		public iGUIProgressBar() { }
		
		/// <summary>
		/// Copies the styles so that edits do not change the shared skin styles.
		/// </summary>
		public override void onCreate()
		{
			emptyStyle = getCopyStyle("ProgressEmpty", "horizontalSlider");
			fillStyle = getCopyStyle("ProgressFull", "horizontalSlider");
		}
		
		/// <summary>
		/// A fixed-height empty style forces the element's height to match it.
		/// </summary>
		public override void refreshStyle ()
		{
			if (emptyStyle.fixedHeight > 0)
			{
				positionAndSize.height = emptyStyle.fixedHeight;
			}
		}
		
		internal override void draw()
		{
			beforeDraw();
			
			if(value < min)
			{
				value = min;
			}
			else if(value > max)
			{
				value = max;
			}
			
			// Value is clamped to the range first, so the ratio lies between 0 and 1. For example,
			// with min 0, max 100, value 25 and a width of 200, the bar is 50 wide. If max equals
			// min, the ratio is NaN.
			barRect.width = maxSize * ((value - min)/(max - min));
		
			// A minimum of 10 keeps the fill visible even at or near the minimum value.
			if (barRect.width < 10)
			{
				barRect.width = 10;
			}
			
			GUI.Box(rect, "", emptyStyle);
			GUI.Box(barRect, "", fillStyle);
			
			base.draw();
		}
		
		/// <summary>
		/// maxSize captures the full width after every layout change; draw only scales
		/// barRect.width against it.
		/// </summary>
		public override void refreshRect ()
		{
			base.refreshRect ();
			barRect = rect;
			maxSize = barRect.width;
		}
	};
}
