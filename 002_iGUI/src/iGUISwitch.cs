using System.Collections.Generic;
using UnityEngine;

namespace iGUI
{
/// <summary>
/// iGUI Switch element
/// Used to get boolean value from user.
/// </summary>
public class iGUISwitch : iGUIElement
{
	#region VARIABLES
	
	/// <summary>
	/// Current value of switch element.
	/// </summary>
	public bool value;

	/// <summary>
	/// Actions which will be invoked when switch element's value changes.
	/// </summary>
	public iGUIAction[] onValueChange = new iGUIAction[0];
	
	/// <summary>
	/// Smart callback function called when switch element's value changes.
	/// </summary>
	[System.NonSerializedAttribute]
	[HideInInspector]
	public iGUIEventCallback valueChangeCallback = null;
	
	/// <summary>
	/// Label width.
	/// </summary>
	public float labelWidth = 0.4f;
	
	/// <summary>
	/// Flag to set this switch in read-only mode. This means it won't get any value by user.
	/// </summary>
	public bool readOnly = false;
	
	/// <summary>
	/// Internal usage.
	/// </summary>
	private bool newValue;
	
	/// <summary>
	/// Internal usage.
	/// </summary>
	private float realValue;    
	
	/// <summary>
	/// Internal usage.
	/// </summary>
	private float newRealValue;
	
	/// <summary>
	/// Internal usage.
	/// </summary>
	private int intValue;
	
	/// <summary>
	/// Internal usage.
	/// </summary>
	private bool hasLabel = false;
	
	/// <summary>
	/// Internal usage.
	/// </summary>
	private bool isPicked;
	
	/// <summary>
	/// Internal usage.
	/// </summary>
	private Rect labelRect;
	
	/// <summary>
	/// Internal usage.
	/// </summary>
	private Rect sliderRect;

	/// <summary>
	/// On-off style.
	/// </summary>
	public GUIStyle onOffStyle;
	
	/// <summary>
	/// Thumb style.
	/// </summary>
	public GUIStyle thumbStyle;
	
	/// <summary>
	/// Label style.
	/// </summary>
	public GUIStyle labelStyle;

	/// <summary>
	/// Internal usage.
	/// </summary>
	public float labelDynamicFontSize = 0;

	#endregion

	#region METHODS
	
	/// <summary>
	/// Returns a list of events on this element.
	/// </summary>
	/// <returns>
	/// List of string objects which represents event names.
	/// </returns>
	public override List<string> getEventNames()
	{
		base.getEventNames();
		eventNames.Add("ValueChange");
		return eventNames;
	}
	
	/// <summary>
	/// Sets the width of the label as relative.
	/// </summary>
	/// <param name='labelWidth'>
	/// Label width in relative.
	/// </param>
	/// <example>To set 40% of width of the element,<code>switch.setLabelWidth(0.4f);</code>will do the job.</example>
	public void setLabelWidth(float labelWidth)
	{
		this.labelWidth = labelWidth;
		refreshRect();
	}

	/// <summary>
	/// A style with a fixed height forces the element height to match it.
	/// </summary>
	public override void refreshStyle()
	{
		if(onOffStyle != null && onOffStyle.fixedHeight > 0)
		{
			positionAndSize.height = onOffStyle.fixedHeight;
			setDynamicFontSize(labelDynamicFontSize);
		}
	}
	public override void refreshRect()
	{
		base.refreshRect();
		setDynamicFontSize(labelDynamicFontSize);
	}
	
	/// <summary>
	/// Maintains initialization.
	/// </summary>
	public override void onCreate()
	{
		onOffStyle = iGUIElement.getCopyStyle("Switch","HorizontalSlider");
		thumbStyle = iGUIElement.getCopyStyle("SwitchThumb","HorizontalSliderThumb");
		labelStyle = iGUIElement.getCopyStyle("label");
		if( Mathf.Approximately(positionAndSize.x,0.5f) && Mathf.Approximately(positionAndSize.y,0.5f) 
			&& Mathf.Approximately(positionAndSize.width,0.5f) && Mathf.Approximately(positionAndSize.height,0.5f))
		{
			positionAndSize.width = 1f;
			positionAndSize.height = 1f;
		}
	}
	
	/// <summary>
	/// Maintains special initializations.
	/// </summary>
	protected override void afterInit()
	{
		if(labelWidth > 0)
		{
			hasLabel = true;
			labelRect=rect;
			sliderRect=rect;
			labelRect.width = iGUIElement.inputValueToRectValue(rect.width,labelWidth);
			// Centres the label vertically: a 30 px element with a 20 px label height moves the
			// label down 5 px.
			labelRect.y -= (iGUIRoot.labelHeight-labelRect.height)/2;
			labelRect.height = iGUIRoot.labelHeight;
			sliderRect.width-=labelRect.width;
			// A fixed-width on/off style overrides the remaining width, which can leave space
			// after the slider.
			if(onOffStyle.fixedWidth > 0)
			{
				sliderRect.width = onOffStyle.fixedWidth;
			}
			sliderRect.x=rect.x+labelRect.width;
		}
		else
		{
			hasLabel = false;
			sliderRect=rect;
			if(onOffStyle.fixedWidth > 0)
			{
				sliderRect.width = onOffStyle.fixedWidth;
			}
		}
		if(value)
		{
			realValue = 1;
		}
		else
		{
			realValue = 0;
		}
		initActions(onValueChange);
	}
	
	#region DRAW
	/// <summary>
	/// Draw this instance.
	/// </summary>
	internal override void draw()
	{
		beforeDraw();

		// the element has picked
		if(iGUIRoot.hasTouch && iGUIRoot.touch.phase == TouchPhase.Began)
		{
			// Only the slider part, not the label, starts a touch drag, and it claims the dragged
			// element so scroll views do not scroll.
			if(getAbsoluteSliderRect().Contains(iGUIRoot.mousePositionGUI2D))
			{
				iGUIRoot._draggedElement = this;
				isPicked = true;
			}
		}

		if(Input.GetMouseButtonDown(0))
		{
			if(getAbsoluteSliderRect().Contains(iGUIRoot.mousePositionGUI2D))
			{
				isPicked = true;
			}
		}

		// In the editor the thumb always shows the stored value, since no animation runs.
		if(!Application.isPlaying)
		{
			if(value)
			{
				realValue = 1;
			}
			else
			{
				realValue = 0;
			}
		}
		if(hasLabel)
		{
			GUI.Label(labelRect,label,labelStyle);
		}
		
		// The slider is drawn before the read-only check so a read-only switch still shows its
		// state.
		newRealValue = GUI.HorizontalSlider(sliderRect,realValue,0f,1f,onOffStyle,thumbStyle);
		
		// With touch input, a switch that does not own the drag ignores slider changes.
		if(readOnly || (iGUIRoot.hasTouch && iGUIRoot._draggedElement != this))
		{
			base.draw();
			return;
		}
		
		// Check if finger is lifted
		if(iGUIRoot.hasTouch && iGUIRoot._draggedElement == this)
		{
			if(iGUIRoot.touch.phase == TouchPhase.Ended || iGUIRoot.touch.phase == TouchPhase.Canceled)
			{
				iGUIRoot._draggedElement = null;
				isPicked = false;
			}
		}
		if(Input.GetMouseButtonUp(0))
		{
			isPicked = false;
		}

		realValue = newRealValue;
		if(value)
		{
			// The 0.1 dead zone adds hysteresis: an on switch turns off only once the thumb drops
			// below 0.1, and an off switch turns on only above 0.9.
			intValue = Mathf.CeilToInt(realValue-0.1f);
		}
		else
		{
			intValue = Mathf.FloorToInt(realValue+0.1f);
		}
		if(intValue == 1)
		{
			newValue = true;
		}
		else if(intValue == 0)
		{
			newValue = false;
		}
		
		// Events fire only on a real change, after value is updated, so handlers read the new
		// state.
		if(newValue != value)
		{
			value = newValue;
			
			// send events
			executeEvent("ValueChange");
			if(valueChangeCallback != null)
			{
				valueChangeCallback(this);
			}
			
			// execute actions
			executeActions(onValueChange);
		}
		
		// When released, the thumb slides toward its end at 3 units per second, about a third of a
		// second end to end; GUI.HorizontalSlider clamps it next frame.
		if(!isPicked)
		{
			if(value)
			{
				realValue+=iGUIRoot.deltaTime*3f;
			}
			else
			{
				realValue-=iGUIRoot.deltaTime*3f;
			}
		}
		
		base.draw();
	}
	#endregion
	
	/// <summary>
	/// Sets the value of this switch.
	/// </summary>
	/// <param name='value'>
	/// If set to <c>true</c> value.
	/// </param>
	public void setValue(bool value)
	{
		// Events fire only when the value differs; the thumb jumps straight to the end without
		// animating.
		if(this.value != value)
		{
			this.value = value;
			if(value)
			{
				realValue=1;
			}
			else
			{
				realValue=0;
			}

			// send events
			executeEvent("ValueChange");
			if(valueChangeCallback != null)
			{
				valueChangeCallback(this);
			}
			
			// execute actions
			executeActions(onValueChange);
		}
	}
	
	#region dynamic font resizing
	/// <summary>
	/// Sets the dynamic font size.
	/// </summary>
	/// <param name='labelFontSize'>
	/// Label font size.
	/// </param>
	public void setDynamicFontSize(float labelFontSize)
	{
		labelDynamicFontSize = labelFontSize;
		if(iGUIRoot.instance.dynamicFontResizing)
		{
			// The label font scales with element height, e.g. 40 px height and 0.5 gives 20.
			labelStyle.fontSize = Mathf.RoundToInt(rect.height*labelFontSize);
		}
		else if(iGUIRoot.isTouchDevice)
		{
			labelStyle.fontSize = 0;
		}
	}
	#endregion

	/// <summary>
	/// Absolute slider bounds start after the label width, so touches and clicks on the label do
	/// not pick the thumb.
	/// </summary>
	private Rect getAbsoluteSliderRect()
	{
		Rect newRect = getAbsoluteRect();
		newRect.x += labelRect.width;
		newRect.width = sliderRect.width;
		return newRect;
	}

	#endregion
	
}
}
