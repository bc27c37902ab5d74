using UnityEngine;
using System.Collections.Generic;

namespace iGUI
{
	/// <summary>
	/// Represents iGUI DropDownList Element.
	/// </summary>
	public class iGUIDropDownList : iGUIElement
	{
		/// <summary>
		/// Style for the DropDown Button.
		/// </summary>
		public GUIStyle style;
		
		/// <summary>
		/// Style for the list item.
		/// </summary>
		public GUIStyle listItemStyle;
		
		/// <summary>
		/// Style for the label.
		/// </summary>
		public GUIStyle labelStyle;
		
		/// <summary>
		/// Content shown on the DropDown Button.
		/// </summary>
		private GUIContent content = new GUIContent();
		
		/// <summary>
		/// Was the object pressed?
		/// </summary>
		private bool isPressed = false;
		
		/// <summary>
		/// Rectangle of the label if any.
		/// </summary>
		private Rect labelRect;
		
		/// <summary>
		/// Does this DropDownList has a label?
		/// </summary>
		private bool hasLabel = false;

		/// <summary>
		/// Rectangle of the ComboBox
		/// </summary>
		private Rect comboRect;

		/// <summary>
		/// The squeeze ratio of the label to the combo.
		/// </summary>
		public float labelWidth = 0.4f;
		
		/// <summary>
		/// The scroll position of the list.
		/// </summary>
		private Vector2 scrollPosition = Vector2.zero;

		/// <summary>
		/// Rectangle of the list.
		/// </summary>
		private Rect listRect;

		/// <summary>
		/// Rectangle of the list area.
		/// </summary>
		private Rect listArea;

		/// <summary>
		/// Rectangle of the item in the list.
		/// </summary>
		private Rect itemRect;

		/// <summary>
		/// Is list active / open?
		/// </summary>
		private bool isListActive = false;

		/// <summary>
		/// The last state of the list.
		/// </summary>
		private bool lastIsListActive = false;

		/// <summary>
		/// How many items does this list have?
		/// </summary>
		private int numOfItems;

		/// <summary>
		/// If true, the selection can't be changed from the list.
		/// </summary>
		public bool readOnly = false;
		

		/// <summary>
		/// How many items will be visible on list at once.
		/// If the options amount is more than this, they will scroll rather than expanding.
		/// </summary>
		public int visibleListItemCount = 3;

		/// <summary>
		/// The direction of the DropDownList.
		/// </summary>
		public iGUIDropDownListDirection listPopupDirection = iGUIDropDownListDirection.Down;
		
		/// <summary>
		/// Emptiness Text.
		/// </summary>
		public GUIContent emptyText = new GUIContent("Select...");
		
		/// <summary>
		/// The index of the selected element in the options list.
		/// </summary>
		public int selectedIndex = -1;
		
		/// <summary>
		/// The options list.
		/// </summary>
		public List<GUIContent> options = new List<GUIContent>();

		/// <summary>
		/// What should be the font size of the DropDownList relative to its height.
		/// </summary>
		public float dynamicFontSize = 0;

		/// <summary>
		/// What should be the font size of the List Items relative to Participant's height.
		/// </summary>
		public float listItemDynamicFontSize = 0;

		/// <summary>
		/// What should be the font size of the label relative to participant's height.
		/// </summary>
		public float labelDynamicFontSize = 0;
		
		/// <summary>
		/// The scroll brake speed.
		/// </summary>
		public float scrollBrakeSpeed = 5;
		
		/// <summary>
		/// The velocity of the scroll.
		/// </summary>
		private Vector2 velocity;
		
		/// <summary>
		/// Internal representation of the empty style, because this shouldn't be displayed in the inspector.
		/// </summary>
		private GUIStyle emptyStyle = new GUIStyle();
		
		/// <summary>
		/// Rectangle of the window.
		/// </summary>
		private Rect winListRect;
		
		/// <summary>
		/// Object internal representation of ValueChange event so this event can have more than one callback and also actions set in the inspector.
		/// </summary>
		public iGUIAction[] onValueChange = new iGUIAction[0];
		
		/// <summary>
		/// Object internal representation of ValueChange callback field so this callback can also be set in the inspector using node references.
		/// </summary>
		[System.NonSerialized]
		[HideInInspector]
		public iGUIEventCallback valueChangeCallback = null;
		
		/// <summary>
		/// Is it the first late draw call?
		/// </summary>
		private bool isFirstLateDraw = true;
		
		private int windowId = -1;
		
		/// <summary>
		/// Internal value to detect whether this windowed is activated too close to first tap coinciding with deactivation.
		/// </summary>
		private float activeSince = 0;
		
		/// <summary>
		/// Constructor for serialization purpose.
		/// </summary>
		public iGUIDropDownList() { }
		
		/// <summary>
		/// Gets the absolute list rectangle.
		/// Important for containers so that a List rect doesn't get limited by the container.
		/// </summary>
		/// <returns>
		/// The absolute list rectangle.
		/// </returns>
		private Rect getAbsoluteListRect()
		{
			// Absolute coordinates let the popup window escape clipping by its container.
			Rect absoluteListRect = getAbsoluteRect();
			if (listPopupDirection == iGUIDropDownListDirection.Down)
			{
				absoluteListRect.x += labelRect.width;
				absoluteListRect.y += absoluteListRect.height;
				absoluteListRect.height = listRect.height;
				absoluteListRect.width = listRect.width;
			}
			else
			{
				absoluteListRect.x += labelRect.width;
				absoluteListRect.y -= listRect.height;
				absoluteListRect.height = listRect.height;
				absoluteListRect.width = listRect.width;
			}
			
			return absoluteListRect;
		}
		
		/// <summary>
		/// Sets the label width.
		/// </summary>
		/// <param name='labelWidth'>
		/// Label width.
		/// </param>
		public void setLabelWidth(float labelWidth)
		{
			this.labelWidth = labelWidth;
			refreshRect();
		}
		
		public override List<string> getEventNames ()
		{
			base.getEventNames();
			eventNames.Add("ValueChange");
		
			return eventNames;
		}
		
		public override void refreshStyle()
		{
			if (style != null && style.fixedHeight > 0)
			{
				positionAndSize.height = style.fixedHeight;
			}
			
			setDynamicFontSize(dynamicFontSize, listItemDynamicFontSize, labelDynamicFontSize);
		}
		
		public override void refreshRect()
		{
			base.refreshRect();
		
			//Seperating options area from the label area
			if (labelWidth > 0)
			{
				hasLabel = true;
				
				labelRect = rect;
				comboRect = rect;

				// Values of 1 or less are a fraction of the width; larger values are pixels. For
				// example, 0.4 of 200 gives 80, while 120 gives 120.
				float tmpWidth = labelWidth;
				if (labelWidth <= 1)
				{
					tmpWidth = rect.width * labelWidth;
				}
				
				int labelWidthInt = Mathf.RoundToInt(tmpWidth);

				labelRect.width = labelWidthInt;
				comboRect.width -= labelWidthInt;
				comboRect.x += labelWidthInt;
				
				//Label should use whole height in order to let text anchor positioned in the middle.
				labelRect.y -= (iGUIRoot.labelHeight - labelRect.height) * 0.5f;
				labelRect.height = iGUIRoot.labelHeight;
			}
			else
			{
				hasLabel = false;
				labelRect.width = 0;
				comboRect = rect;
			}
			
			if (options != null)
			{
				numOfItems = options.Count;
			}
			
			setDynamicFontSize(dynamicFontSize, listItemDynamicFontSize, labelDynamicFontSize);

			//Calculating list area
			float listItemHeight = 0;
			if (listItemStyle.fixedHeight > 0)
			{
				listItemHeight = listItemStyle.fixedHeight;
			}
			else
			{
				listItemHeight = rect.height;
			}
			
			// The visible list shows visibleListItemCount rows; listArea below holds all items,
			// and the scroll view takes up the difference.
			listRect = new Rect(comboRect.x, comboRect.y + comboRect.height, comboRect.width, (visibleListItemCount) * (listItemHeight));
			listRect.width -= 3; //field padding for list.

			listArea = listRect;
			listArea.height = numOfItems * listItemHeight;
			
			//For scrollbar width
			try
			{
				// GUI.skin can only be read inside OnGUI. Outside it this throws, and the width is
				// then left without the scrollbar allowance.
				listArea.width -= GUI.skin.verticalScrollbarThumb.fixedWidth + 2;
			}
			catch
			{
			}

			listArea.x = 0;
			listArea.y = 0;
			
			itemRect = listArea;
			itemRect.height = listItemHeight;
			
			//Lateral padding
			itemRect.width -= 3;
		}

		protected override void afterInit ()
		{	
			// The window id is taken only once, so re-initialising does not use up another id.
			if (windowId < 0 && iGUIRoot.instance != null)
			{
				windowId = iGUIRoot.instance.getWindowId();
			}

			initActions(onValueChange);
		}

		public override void onCreate()
		{
			base.onCreate();
			
			style = getCopyStyle("DropDown", "button");
			
			listItemStyle = getCopyStyle("ListItem", "button");
			
			labelStyle = getCopyStyle("label");

			// A height of zero would make every list item height depend on the row height; 25 is
			// the default.
			if (listItemStyle.fixedHeight == 0)
			{
				listItemStyle.fixedHeight = 25;
			}
			
			if (Mathf.Approximately(positionAndSize.x, 0.5f)
				&& Mathf.Approximately(positionAndSize.y, 0.5f)
				&& Mathf.Approximately(positionAndSize.width, 0.5f)
				&& Mathf.Approximately(positionAndSize.height, 0.5f))
			{
				positionAndSize.width = 1f;
				positionAndSize.height = 1f;
			}
			
			if (!Application.isPlaying && options.Count == 0)
			{
				options.Add(new GUIContent("Option 1"));
				options.Add(new GUIContent("Option 2"));
				options.Add(new GUIContent("Option 3"));
			}
		}

		internal override void draw()
		{
			beforeDraw();
			
			//Need to use Layout
			if (isListActive)
			{
				iGUIRoot.useLayout = true;
			}
			
			//If list has deactivated and just now activated or vice versa, then change style for tricking Unity.
			if (lastIsListActive != isListActive)
			{
				if (isListActive)
				{
					style.focused = style.normal;
					style.normal = style.active;
				}
				else
				{
					style.active = style.normal;
					style.normal = style.focused;
				}
			}
			lastIsListActive = isListActive;
		
			// Draw content
			content.tooltip = label.tooltip;
			
			//draw label if any
			if (hasLabel)
			{
				GUI.Label(labelRect, label, labelStyle);
			}
			
			if (options == null)
			{
				options = new List<GUIContent>();
			}
			
			//Write empty text on screen.
			if (selectedIndex < 0 || options.Count <= selectedIndex)
			{
				// Any out-of-range index, including one left behind after removing options, shows
				// emptyText.
				content = emptyText;
			}
			else
			{
				content = options[selectedIndex];
			}
			
			content.tooltip = label.tooltip;
			
			if (!isListActive)
			{
				isPressed = GUI.Button(comboRect, content, style);
				
				if(Application.isPlaying)
				{
					if(isPressed)
					{
						// On touch devices the list opens only on a tap, so a drag that ends over
						// the button does not open it.
						if(iGUIRoot.isTapped || !iGUIRoot.hasTouch)
						{
							activateList();
						}
					}
				}
			}
			else
			{
				isPressed = GUI.Button(comboRect, content, style);
				
				if (isPressed)
				{
					deactivateList();
				}
			}

			//If the list is open, make it consume drag events.
			if (isListActive)
			{
				
				if (iGUIRoot.hasTouch)
				{
					switch (iGUIRoot.touch.phase)
					{
					// Only one element can be dragged at a time. The list claims the drag only if
					// the touch starts inside it.
					case TouchPhase.Began:
						if (iGUIRoot._draggedElement == null)
						{
							if (getAbsoluteListRect().Contains(iGUIRoot.mousePositionGUI2D))
							{
								iGUIRoot._draggedElement = this;
								velocity = Vector2.zero;
							}
						}
						
						break;
					case TouchPhase.Ended:
					case TouchPhase.Canceled:
						if (iGUIRoot._draggedElement == this)
						{
							// The release velocity carries the scroll on. Update then slows it by
							// scrollBrakeSpeed.
							velocity = GestureManager.velocityVector;
							iGUIRoot._draggedElement = null;
						}
						break;
					}
				}

				
				// Display
				GUI.Window(windowId, getAbsoluteListRect(), listWindow, "", emptyStyle);
				GUI.BringWindowToFront(windowId);
			}
			
			// Reposition children and reConstraint
			base.draw();
		}

		void Update ()
		{
			activeSince += iGUIRoot.deltaTime;
			if (iGUIRoot._draggedElement == this)
			{
				// The delta is skipped on the frame the touch begins, because the last position is
				// still from an earlier touch.
				if (iGUIRoot.touch.phase != TouchPhase.Began)
				{
					scrollPosition -= iGUIRoot.mousePositionGUI2D - iGUIRoot.lastMousePositionGUI2D;
				}	
			}
			else
			{
				scrollPosition += velocity * iGUIRoot.deltaTime;
				velocity = iTween.Vector2Update(velocity, Vector2.zero, scrollBrakeSpeed);
			}
		}
		
		/// <summary>
		/// This is drawn again after all other elements, with the matrix and colours saved from the
		/// normal pass, so the list appears above them. The previous GUI state is restored
		/// afterwards.
		/// </summary>
		protected internal override void lateDraw()
		{
			//Draws the list at the end of the draw list so that list items show up above all the other elements.
			if (isListActive)
			{
				Matrix4x4 prevMatrix = GUI.matrix;
				Color oldColor = GUI.color;
				Color oldBackgroundColor = GUI.backgroundColor;
				Color oldContentColor = GUI.contentColor;
				
				// On the first late draw, lateMatrix has not been recorded yet, so the current
				// matrix is kept.
				if (!isFirstLateDraw)
				{
					GUI.matrix = lateMatrix;
				}
				GUI.backgroundColor = lateBackgroundColor;
				GUI.contentColor = lateLabelColor;
				GUI.color = lateColor;
				
				GUI.Window(windowId, getAbsoluteListRect(), listWindow, "", emptyStyle);
				GUI.BringWindowToFront(windowId);
				
				GUI.matrix = prevMatrix;
				GUI.color = oldColor;
				GUI.backgroundColor = oldBackgroundColor;
				GUI.contentColor = oldContentColor;
				
				isFirstLateDraw = false;
			}
		}

		/// <summary>
		/// List window.
		/// </summary>
		/// <param name='id'>
		/// Identifier.
		/// </param>
		void listWindow(int id)
		{	
			winListRect = listRect;
			winListRect.x = 0;
			winListRect.y = 0;
			
			scrollPosition = GUI.BeginScrollView(winListRect, scrollPosition, listArea);

			itemRect.x = 0;
			itemRect.y = 0;
			//Use button to anchor list items
			
			for (int i = 0; i < numOfItems; i++)
			{
				bool pressed = GUI.Button(itemRect, options[i], listItemStyle);
				
				if(pressed)
				{
					if(iGUIRoot.isTapped || !iGUIRoot.hasTouch)
					{
						// A read-only list, or re-picking the current item, closes the list
						// without raising ValueChange.
						if (!readOnly & selectedIndex != i)
						{
							selectedIndex = i;
							executeEvent("ValueChange");
							
							if (valueChangeCallback != null)
							{
								valueChangeCallback(this);
							}
							
							executeActions(onValueChange);
						}

						//close the list
						deactivateList();
					}
				}
				
				itemRect.y += itemRect.height;
			}
			
			//Close the list when clicked off
			if (e.type == EventType.MouseUp)
			{
				deactivateList();
			}

			GUI.EndScrollView();
		}
		
		/// <summary>
		/// Adds an Option to end of the options list.
		/// </summary>
		/// <returns>
		/// The option.
		/// </returns>
		/// <param name='option'>
		/// Option.
		/// </param>
		public int addOption(GUIContent option)
		{
			options.Add(option);
			refreshRect();
			
			return (options.Count - 1); //last option.
		}
		
		/// <summary>
		/// Adds the option.
		/// </summary>
		/// <returns>
		/// The option.
		/// </returns>
		/// <param name='label'>
		/// Label.
		/// </param>
		public int addOption(string label)
		{
			return addOption(new GUIContent(label));
		}
		
		/// <summary>
		/// Removes the option.
		/// </summary>
		/// <returns>
		/// The option.
		/// </returns>
		/// <param name='index'>
		/// Index.
		/// </param>
		public GUIContent removeOption(int index)
		{
			if (index < 0 || index >= options.Count)
			{
				return null;
			}
			
			GUIContent removedOption = options[index];
			options.RemoveAt(index);
			// Removing before the selection moves the index back, so the same option stays
			// selected; removing the selected option leaves none selected.
			if (index < selectedIndex)
			{
				selectedIndex--;
			}
			else if (index == selectedIndex)
			{
				selectedIndex = -1;
			}
			refreshRect();
			
			return removedOption;
		}
		
		/// <summary>
		/// Removes the option.
		/// </summary>
		/// <returns>
		/// The option.
		/// </returns>
		/// <param name='option'>
		/// Option.
		/// </param>
		public bool removeOption(GUIContent option)
		{
			if (options.Contains(option))
			{
				removeOption(options.IndexOf(option));
				
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Removes the elements.
		/// </summary>
		public void removeAll()
		{
			options.Clear();
			refreshRect();
		}
		
		/// <summary>
		/// Inserts the option.
		/// </summary>
		/// <param name='index'>
		/// Index.
		/// </param>
		/// <param name='option'>
		/// Option.
		/// </param>
		public void insertOption(int index, GUIContent option)
		{
			options.Insert(index, option);
			// Inserting at or before the selection moves the index along, so the same option stays
			// selected.
			if (index <= selectedIndex)
			{
				selectedIndex++;
			}
			
			refreshRect();
		}
		
		/// <summary>
		/// Inserts the option.
		/// </summary>
		/// <param name='index'>
		/// Index.
		/// </param>
		/// <param name='label'>
		/// Label.
		/// </param>
		public void insertOption(int index, string label)
		{
			insertOption(index, new GUIContent(label));
		}
		
		/// <summary>
		/// Sets the dynamic font size of the GUI.
		/// </summary>
		/// <param name='fontSize'>
		/// Font size.
		/// </param>
		/// <param name='listItemFontSize'>
		/// List item font size.
		/// </param>
		/// <param name='labelFontSize'>
		/// Label font size.
		/// </param>
		public void setDynamicFontSize(float fontSize, float listItemFontSize, float labelFontSize)
		{
			dynamicFontSize = fontSize;
			listItemDynamicFontSize = listItemFontSize;
			labelDynamicFontSize = labelFontSize;
			
			// Font sizes scale with the row height. For example, a height of 40 and a factor of
			// 0.5 give 20. A size of 0 means the style uses the font's default size.
			if (iGUIRoot.instance.dynamicFontResizing)
			{
				style.fontSize = Mathf.RoundToInt(rect.height * fontSize);
				listItemStyle.fontSize = Mathf.RoundToInt(rect.height * listItemFontSize);
				labelStyle.fontSize = Mathf.RoundToInt(rect.height * labelFontSize);
			}
			else if (iGUIRoot.isTouchDevice)
			{
				style.fontSize = 0;
				listItemStyle.fontSize = 0;
				labelStyle.fontSize = 0;
			}
		}
		
		/// <summary>
		/// tells unity to activate an invisible window thorugh next draw call.
		/// </summary>
		private void activateList()
		{
			isListActive = true;
			activeSince = 0;
		}
		
		/// <summary>
		/// tells unity to deactivate the invisible window.
		/// </summary>
		private void deactivateList()
		{
			// Closing within 0.3 s of opening is ignored, so the closing request is simply lost
			// and the list stays open.
			if (activeSince > 0.3f)
			{
				isListActive = false;
			}
		}
	};
}
