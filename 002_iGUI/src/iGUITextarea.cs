using System.Collections.Generic;
using UnityEngine;

namespace iGUI
{
/// <summary>
/// iGUI Textarea
/// Used to show big texts.
/// </summary>
public class iGUITextarea : iGUIElement
{
	#region VARIABLES
	
	/// <summary>
	/// Actions which will be invoked when focus is taken by this element.
	/// </summary>
	public iGUIAction[] onFocus = new iGUIAction[0];
	
	/// <summary>
	/// Actions which will be invoked when focus is released from this element.
	/// </summary>
	public iGUIAction[] onBlur = new iGUIAction[0];
	
	/// <summary>
	/// Actions which will be invoked when value of the text changes
	/// </summary>
	public iGUIAction[] onValueChange = new iGUIAction[0];
	
	/// <summary>
	/// Smart callback function which will be invoked when focus is taken by this element.
	/// </summary>
	[System.NonSerializedAttribute]
	[HideInInspector]
	public iGUIEventCallback focusCallback = null;
	
	/// <summary>
	/// Smart callback function which will be invoked when focus is released from this element.
	/// </summary>
	[System.NonSerializedAttribute]
	[HideInInspector]
	public iGUIEventCallback blurCallback = null;

	/// <summary>
	/// Smart callback function which will be invoked when value of the text changes.
	/// </summary>
	[System.NonSerializedAttribute]
	[HideInInspector]
	public iGUIEventCallback valueChangeCallback = null;
	
	/// <summary>
	/// Label width.
	/// </summary>
	public float labelWidth = 0.4f;
	
	/// <summary>
	/// Flag to set the element on read-only mode. This means text cannot be edit by end-user.
	/// </summary>
	public bool readOnly = false;
	
	/// <summary>
	/// Equals current text's value at initialization.
	/// </summary>
	public string value = "";
	
	/// <summary>
	/// Maximum length of a String value of this element.
	/// </summary>
	/// <remarks>
	/// maxLength = -1 means there is not limit.
	/// </remarks>
	public int maxLength = -1;

	/// <summary>
	/// Internal usage.
	/// </summary>
	public GUIStyle style;
	
	/// <summary>
	/// Internal usage.
	/// </summary>
	public GUIStyle labelStyle;

	/// <summary>
	/// Internal usage.
	/// </summary>
	private bool lastHasFocus = false;
	
	/// <summary>
	/// Internal usage.
	/// </summary>
	private string newValue;
	
	/// <summary>
	/// Internal usage.
	/// </summary>
	private bool hasLabel = false;
	
	/// <summary>
	/// Internal usage.
	/// </summary>
	private bool isEditMode = false;
	
	/// <summary>
	/// Internal usage.
	/// </summary>
	private Rect labelRect;
	
	/// <summary>
	/// Internal usage.
	/// </summary>
	private Rect textboxRect;

	/// <summary>
	/// Internal usage.
	/// </summary>
	public float dynamicFontSize = 0;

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
		eventNames.Add("Focus");
		eventNames.Add("Blur");
		eventNames.Add("ValueChange");
		return eventNames;
	}
	
	/// <summary>
	/// Sets the width of the label as relative.
	/// </summary>
	/// <param name='labelWidth'>
	/// Label width in relative.
	/// </param>
	public void setLabelWidth(float labelWidth)
	{
		this.labelWidth = labelWidth;
		refreshRect();
	}

	public override void refreshStyle()
	{
		if(style != null && style.fixedHeight > 0)
		{
			positionAndSize.height = style.fixedHeight;
		}
		setDynamicFontSize(labelDynamicFontSize, dynamicFontSize);
	}

	/// <summary>
	/// Maintains initialization.
	/// </summary>
	public override void onCreate()
	{
		// Styles are copies so per-element font size changes do not alter the shared skin.
		style = iGUIElement.getCopyStyle("textArea");
		labelStyle = iGUIElement.getCopyStyle("label");
		if( Mathf.Approximately(positionAndSize.x,0.5f) && Mathf.Approximately(positionAndSize.y,0.5f) 
		   && Mathf.Approximately(positionAndSize.width,0.5f) && Mathf.Approximately(positionAndSize.height,0.5f))
		{
			positionAndSize.width = 1f;
			positionAndSize.height = 1f;
		}
	}
	
	public override void refreshRect()
	{
		base.refreshRect();
		if(labelWidth > 0)
		{
			hasLabel = true;
			labelRect=rect;
			textboxRect=rect;
			float calculatedLabelWidth = labelWidth;
			// labelWidth up to 1 is a fraction of the width; above 1 it is pixels. E.g. 0.4 of 250
			// px gives a 100 px label and a 150 px text box.
			if(labelWidth <= 1)
			{
				calculatedLabelWidth = rect.width * labelWidth;
			}
			int roundedLabelWidth = Mathf.RoundToInt(calculatedLabelWidth);
			labelRect.width = roundedLabelWidth;
			textboxRect.width-=roundedLabelWidth;
			textboxRect.x+=roundedLabelWidth;
			labelRect.height = iGUIRoot.labelHeight;
		}
		else
		{
			hasLabel = false;
			textboxRect=rect;
		}
		setDynamicFontSize(labelDynamicFontSize, dynamicFontSize);
	}
	
	/// <summary>
	/// Maintains special initializations.
	/// </summary>
	protected override void afterInit()
	{
		initActions(onFocus);
		initActions(onBlur);
		initActions(onValueChange);
	}
	
	/// <summary>
	/// Takes the focus for this text area element.
	/// </summary>
	public void focus()
	{
		// Focus works through the control name set before drawing, so variableName must be unique
		// and non-empty for focus and hasFocus to work.
		GUI.FocusControl(variableName);
	}
	
	/// <summary>
	/// Unfocuses this instance.
	/// </summary>
	public void unFocus()
	{
		GUI.FocusControl("");
	}
	
	/// <summary>
	/// Returns if this element has focus.
	/// </summary>
	/// <returns>
	/// <c>true</c>, if this element has focus, <c>false</c> otherwise.
	/// </returns>
	public bool hasFocus()
	{
		return GUI.GetNameOfFocusedControl().Equals(variableName);
	}
	
	#region DRAW
	/// <summary>
	/// Draw this instance.
	/// </summary>
	internal override void draw()
	{
		beforeDraw();
		
		
		// Draw Label
		if(hasLabel)
		{
			GUI.Label(labelRect,label,labelStyle);
		}
		
		// Draw TextArea
		if(iGUIRoot.isTouchDevice)
		{
			// Read-only draws and returns before the focus tracking, so Focus and Blur never fire.
			if(readOnly)
			{
				// Draw text as label
				GUI.Label (textboxRect, value, style);
				base.draw();
				return;
			}
		}
		else
		{
			if(readOnly)
			{
				// Draw text as a text area whose changes are ignored
				GUI.TextArea(textboxRect, value, style);
				base.draw();
				return;
			}
		}

		// Draw textarea button to handle user action
		if(iGUIRoot.isTouchDevice && !Application.isEditor && Application.platform != RuntimePlatform.Android) // TextArea button for touch devices other than Android, outside the Editor
		{
			if(!isEditMode)
			{
				if(GUI.Button (textboxRect, value, style) && iGUIRoot.isTapped)
				{
					isEditMode = true;
					iGUIRoot.openiPhoneKeyboard(value,false,true,false);
				}
				base.draw();
				return;
			}
			else
			{	// Get text from iPhone Keyboard
				if(iGUIRoot.isiPhoneKeyboardDone)
				{
					isEditMode = false;
				}
				else
				{
					// Keyboard text is mirrored into value each frame while editing and fires
					// ValueChange on every difference.
					newValue = iGUIRoot.iPhoneKeyboardText;
					if(!(newValue.Equals(value)))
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
				}
			}
		}
		
		// The name must be set right before TextArea so the focus helpers can find this control.
		GUI.SetNextControlName(variableName);
		iGUIRoot.useLayout = true;
		// maxLength below 1 means no limit, covering the -1 default and 0.
		if(maxLength < 1)
		{
			newValue = GUI.TextArea (textboxRect,value,style);
		}
		else
		{
			newValue = GUI.TextArea (textboxRect,value,maxLength,style);
		}
		
		// Update value if changed
		if(!(newValue.Equals(value)))
		{
			value = newValue;
			if(isEditMode)
			{
				// Edits made in the text area are pushed back to the keyboard so both stay the
				// same.
				iGUIRoot.iPhoneKeyboardText = value;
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
		
		// Control focuses
		bool hasFocusNow = hasFocus();
		// Called lost focus
		if(lastHasFocus && !hasFocusNow)
		{
			// send events
			executeEvent("Blur");
			if(blurCallback != null)
			{
				blurCallback(this);
			}
			
			// execute actions
			executeActions(onBlur);
		}
		
		// Called focus
		if(hasFocusNow && !lastHasFocus)
		{
			// send events
			executeEvent("Focus");
			if(focusCallback != null)
			{
				focusCallback(this);
			}
			
			// execute actions
			executeActions(onFocus);
		}
		lastHasFocus = hasFocusNow;
		
		// During keyboard edit mode focus is taken back whenever lost.
		if(isEditMode && !hasFocusNow)
		{
			focus();
		}
		base.draw();
	}
	#endregion
	
	#region dynamic font resizing
	/// <summary>
	/// Sets the dynamic font size.
	/// </summary>
	/// <param name='labelFontSize'>
	/// Label font size.
	/// </param>
	/// <param name='fontSize'>
	/// Font size.
	/// </param>
	public void setDynamicFontSize(float labelFontSize, float fontSize)
	{
		labelDynamicFontSize = labelFontSize;
		dynamicFontSize = fontSize;
		// Both fonts scale with element height; without dynamic resizing, touch devices reset them
		// to 0, the default size.
		if(iGUIRoot.instance.dynamicFontResizing)
		{
			labelStyle.fontSize = Mathf.RoundToInt(rect.height*labelFontSize);
			style.fontSize = Mathf.RoundToInt(rect.height*fontSize);
		}
		else if(iGUIRoot.isTouchDevice)
		{
			style.fontSize = 0;
			labelStyle.fontSize = 0;
		}
	}
	#endregion
	
	/// <summary>
	/// Sets the value.
	/// </summary>
	/// <param name='value'>
	/// Value of textarea to be set.
	/// </param>
	public void setValue(string value)
	{
		// Unlike the switch, events fire even when the new text equals the old one.
		this.value = value;
		
		// send events
		executeEvent("ValueChange");
		if(valueChangeCallback != null)
		{
			valueChangeCallback(this);
		}
		
		// execute actions
		executeActions(onValueChange);
	}
	
	/// <summary>
	/// Gets the highlighted text.
	/// </summary>
	/// <returns>
	/// The highlighted String value.
	/// </returns>
	public string getHighlightedText()
	{
		// Highlighted text is only reported while this area has focus, otherwise an empty string.
		if(hasFocus())
		{
			return iGUIRoot.getHighlightedText();
		}
		else
		{
			return "";
		}
	}
	#endregion
}
}
