using UnityEngine;
using System.Collections;
using System;

namespace iGUI
{
/// <summary>
/// iGUI ScrollView
/// Used to show scrollable view for it's child iGUI elements.
/// </summary>
public class iGUIScrollView : iGUIElement
{	
	#region VARIABLES

	/// <summary>
	/// The actual absolute position of the scrolled area.
	/// </summary>
	public Vector2 scrollPosition;

	/// <summary>
	/// Left or right orientation sense of this element.
	/// </summary>
	public iGUILayout layout = iGUILayout.Free;

	/// <summary>
	/// When this is active, elements are added like stacks. For example, first added element will be at the most bottom.
	/// </summary>
	public bool reverseOrder = false;

	/// <summary>
	/// This variable marks, if this element ignore to manage disabled elements
	/// </summary>
	public bool ignoreDisabledElements = false;

	/// <summary>
	/// Padding for scrollable area.
	/// </summary>
	public RectOffset padding = new RectOffset(0,0,0,0);

	/// <summary>
	/// Margin of items, when arranged in a layout.
	/// </summary>
	public RectOffset itemsMargin = new RectOffset(0,0,0,0);

	/// <summary>
	/// Is area width relative. Being relative means the total width of the scrollable area is relative to the width of this ScrollView.
	/// </summary>
	public bool isAreaWidthRelative = true;

	/// <summary>
	/// The width of the scrollable area.
	/// </summary>
	public float areaWidth = 2;

	/// <summary>
	/// Is area height relative. Being relative means the total height of the scrollable area is relative to the height of this ScrollView.
	/// </summary>
	public bool isAreaHeightRelative = true;
    
	/// <summary>
	/// The height of the scrollable area;
	/// </summary>
    public float areaHeight = 2;

	/// <summary>
	/// Show horizontal scrollbar even if there is no need for scrolling.
	/// </summary>
	public bool alwaysShowHorizontalScrollbar = false;

	/// <summary>
	/// Show vertical scrollbar even if there is no need for scrolling.
	/// </summary>
    public bool alwaysShowVerticalScrollbar = false;

	/// <summary>
	/// iGUI Scrollview's area.
	/// </summary>
    protected Rect scrollArea = new Rect(0,0,0,0);

	/// <summary>
	/// The power to stop scrolling after user releases the area
	/// </summary>
	public float brakeSpeed = 5;

	/// <summary>
	/// The scroll velocity.
	/// </summary>
	protected Vector2 velocity;

	/// <summary>
	/// Is this scrollview currentrly dragged by user
	/// </summary>
	protected bool dragged;
	#endregion

#region METHODS
	
	/// <summary>
	/// Add a smart object directly.
	/// </summary>
	/// <returns>
	/// A reference to added iGUIElement object.
	/// </returns>
	/// <param name='smartObjectName'>
	/// A smart object name.
	/// </param>
	public iGUIElement addSmartObject(string smartObjectName)
	{
		// Looks for a prefab named with the "Prefab" suffix first and falls back to the bare name,
		// so both naming styles under Resources/SmartObjects load.
		GameObject loadedObject = Resources.Load("SmartObjects/" + smartObjectName + "Prefab") as GameObject;
		if(!loadedObject)
		{
			loadedObject = Resources.Load("SmartObjects/" + smartObjectName) as GameObject;
		}
		if(loadedObject)
		{
			// Any failure while instantiating or wiring the smart object is logged and the method
			// returns null; the instance may already exist under this view at that point.
			try
			{
				GameObject loadedObjectInstance = (GameObject)GameObject.Instantiate(loadedObject);
				loadedObjectInstance.transform.parent = transform;
				iGUIElement newElement = loadedObjectInstance.GetComponent<iGUIElement>();
				iGUISmartObject smartObject = loadedObjectInstance.GetComponent<iGUISmartObject>();
				if(smartObject)
				{
					// Clears the variable name copied from the prefab, so the new instance does
					// not carry over the template's binding name.
					smartObject.variableName = "";
					smartObject.codeType = TypeHelper.findType(smartObject.codeTypeName);
					// The code component is added at runtime from the stored type name; if the
					// type cannot be resolved, the catch below reports it.
					smartObject.codeComponent = loadedObjectInstance.AddComponent(smartObject.codeType);
				}
				// Relayout is needed so the new child is fetched into items and positioned before
				// the caller uses it.
				refreshRect();
				return newElement;
			}
			catch
			{
				Debug.LogError("Smart object with name " + smartObjectName + " cannot created.");
			}
		}
		else
		{
			Debug.LogError("Prefab with name " + smartObjectName + "Prefab cannot be found in iGUI/Resources/SmartObjects folder. Probably a prefab isn't generated for runtime.");
		}
		return null;
	}
	
	/// <summary>
	/// Add an iGUIElement directly
	/// </summary>
	private T _addElement<T>() where T : iGUIElement
	{
		GameObject newObject = new GameObject();
		T newElement = newObject.AddComponent<T>();
		// onCreate runs before parenting, while positionAndSize still holds its defaults, so the
		// default-size adjustment in onCreate can apply.
		newElement.onCreate();
		newElement.transform.parent = transform;
		// The name prefix is the child count after parenting, e.g. the third child of type
		// iGUIButton becomes "3-Button"; the number sets the child order.
		newElement.name = transform.GetChildCount() + "-" + newElement.GetType().ToString().Replace("iGUI","").Replace(".","");
		return newElement;
	}
	
	/// <summary>
	/// Add an iGUIElement element between generic brackets
	/// </summary>
	public T addElement<T>() where T : iGUIElement
	{
		T newElement = _addElement<T>();
		refreshRect();
		return newElement;
	}
	
	/// <summary>
	/// Adds a named object
	/// </summary>
	/// <param name="name">Name.</param>
	public T addElement<T>(string name) where T : iGUIElement
	{
		T newElement = _addElement<T>();
		// Overrides the generated name with the given one, keeping the count prefix, e.g.
		// "4-header".
		newElement.name = transform.GetChildCount() + "-" + name;
		refreshRect();
		return newElement;
	}
	
	/// <summary>
	/// Adds a named object at specific order
	/// </summary>
	/// <param name="order">Order.</param>
	/// <param name="name">Name.</param>
	public T addElement<T>(int order, string name) where T : iGUIElement
	{
		T newElement = _addElement<T>();
		// The caller's order replaces the child count as the prefix, so "2-title" sorts before
		// "3-Button" regardless of when it was added.
		newElement.name = order + "-" + name;
		refreshRect();
		return newElement;
	}
	
	/// <summary>
	/// Adds an object at specific order
	/// </summary>
	/// <param name="order">Order.</param>
	public T addElement<T>(int order) where T : iGUIElement
	{
		T newElement = (T)_addElement<T>();
		newElement.name = order + "-" + newElement.GetType().ToString().Replace("iGUI","").Replace(".","");
		refreshRect();
		return newElement;
	}
	
	/// <summary>
	/// Add an iGUIElement directly
	/// </summary>
	private iGUIElement _addElement(string elementTypeName)
	{
		GameObject newObject = new GameObject();
		// Adds the component by type name; an unknown name fails here before onCreate is reached.
		iGUIElement newElement =  (iGUIElement)newObject.AddComponent(elementTypeName);
		newElement.onCreate();
		newElement.transform.parent = transform;
		newElement.name = transform.GetChildCount() + "-" + newElement.GetType().ToString().Replace("iGUI","").Replace(".","");
		return newElement;
	}
	
	/// <summary>
	/// Add an iGUIElement directly
	/// </summary>
	public iGUIElement addElement(string elementTypeName)
	{
		iGUIElement newElement = _addElement(elementTypeName);
		refreshRect();
		return newElement;
	}
	
	/// <summary>
	/// Adds a named object
	/// </summary>
	/// <param name="name">See addElement().</param>
	public iGUIElement addElement(string elementTypeName, string name)
	{
		iGUIElement newElement = _addElement(elementTypeName);
		newElement.name = transform.GetChildCount() + "-" + name;
		refreshRect();
		return newElement;
	}
	
	/// <summary>
	/// Adds a named object at specific order
	/// </summary>
	/// <param name="order">See addElement().</param>
	/// <param name="name">See addElement().</param>
	public iGUIElement addElement(string elementTypeName, int order, string name)
	{
		iGUIElement newElement = _addElement(elementTypeName);
		newElement.name = order + "-" + name;
		refreshRect();
		return newElement;
	}
	
	/// <summary>
	/// Adds an object at specific order
	/// </summary>
	/// <param name="order">See addElement().</param>
	public iGUIElement addElement(string elementTypeName, int order)
	{
		iGUIElement newElement = _addElement(elementTypeName);
		newElement.name = order + "-" + newElement.GetType().ToString().Replace("iGUI","").Replace(".","");
		refreshRect();
		return newElement;
	}
	
	/// <summary>
	/// Add an iGUIElement directly
	/// </summary>
	public iGUIElement addElement(string elementTypeName, Rect positionAndSize)
	{
		iGUIElement newElement = _addElement(elementTypeName);
		// positionAndSize is assigned after onCreate, so the explicit rect replaces any default
		// onCreate set.
		newElement.positionAndSize = positionAndSize;
		refreshRect();
		return newElement;
	}
	
	/// <summary>
	/// Adds a named object
	/// </summary>
	/// <param name="name">See addElement().</param>
	/// <param name="positionAndSize">See addElement().</param>
	public iGUIElement addElement(string elementTypeName, string name, Rect positionAndSize)
	{
		iGUIElement newElement = _addElement(elementTypeName);
		newElement.positionAndSize = positionAndSize;
		newElement.name = transform.GetChildCount() + "-" + name;
		refreshRect();
		return newElement;
	}
	
	/// <summary>
	/// Adds a named object at specific order
	/// </summary>
	/// <param name="order">See addElement().</param>
	/// <param name="name">See addElement().</param>
	/// <param name="positionAndSize">See addElement().</param>
	public iGUIElement addElement(string elementTypeName, int order, string name, Rect positionAndSize)
	{
		iGUIElement newElement = _addElement(elementTypeName);
		newElement.positionAndSize = positionAndSize;
		newElement.name = order + "-" + name;
		refreshRect();
		return newElement;
	}
	
	/// <summary>
	/// Adds an object at specific order
	/// </summary>
	/// <param name="order">See addElement().</param>
	/// <param name="positionAndSize">See addElement().</param>
	public iGUIElement addElement(string elementTypeName, int order, Rect positionAndSize)
	{
		iGUIElement newElement = _addElement(elementTypeName);
		newElement.positionAndSize = positionAndSize;
		newElement.name = order + "-" + newElement.GetType().ToString().Replace("iGUI","").Replace(".","");
		refreshRect();
		return newElement;
	}
	
	/// <summary>
	/// Removes an element.
	/// </summary>
	/// <param name="element">Element to be removed.</param>
	public bool removeElement (iGUIElement element)
	{
		bool hasElement = false;
		// The loop only checks membership; an element that is not a child of this view is left
		// alone and false is returned.
		foreach(iGUIElement item in items)
		{
			if(item == element)
			{
				hasElement = true;
			}
		}
		if(hasElement)
		{
			// DestroyImmediate removes the child at once, so refreshRect right after no longer
			// finds it; a deferred Destroy would leave it in the relayout.
			GameObject.DestroyImmediate(element.gameObject);
			refreshRect();
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Removes all the child elements.
	/// </summary>
	public void removeAll ()
	{
		// Null items are skipped because an entry may already have been destroyed.
		foreach(iGUIElement item in items)
		{
			if(item != null)
			{
				GameObject.DestroyImmediate(item.gameObject);
			}
		}
		refreshRect();
	}
		
	/// <summary>
	/// Computes this view's own rect, then lays out children inside the larger scroll area rather
	/// than the visible rect.
	/// </summary>
	public override void refreshRect()
	{
		rect = generateRect(containerRect, positionAndSize);
		fetchItems(ignoreDisabledElements);
		afterInit();
		// A relative size multiplies the view size, e.g. a 300 px wide view with areaWidth 2 gives
		// a 600 px scroll area; an absolute size is used as pixels. Both are truncated to whole
		// pixels.
		if(isAreaWidthRelative)
		{
			scrollArea.width = (int)(rect.width * areaWidth);
		}
		else
		{
			scrollArea.width = (int)areaWidth;
		}
		if(isAreaHeightRelative)
		{
			scrollArea.height = (int)(rect.height * areaHeight);
		}
		else
		{
			scrollArea.height = (int)areaHeight;
		}
		// rect is swapped for scrollArea only while initItems runs, so children are placed against
		// the full scrollable area; it must be restored afterwards or the view would draw at the
		// scroll area's size.
		Rect tempRect = rect;
		rect = scrollArea;
		initItems();
		rect = tempRect;
	}	

	/// <summary>
	/// A rect of exactly 0.5 on all four fields is treated as the untouched default and widened to
	/// fill the container.
	/// </summary>
	public override void onCreate()
	{
		if( Mathf.Approximately(positionAndSize.x,0.5f) && Mathf.Approximately(positionAndSize.y,0.5f) 
			&& Mathf.Approximately(positionAndSize.width,0.5f) && Mathf.Approximately(positionAndSize.height,0.5f))
		{
			positionAndSize.width = 1f;
			positionAndSize.height = 1f;
		}
	}

	/// <summary>
	/// Children are offset by the negative scroll position, so scrolling down by 50 moves every
	/// child up 50 px.
	/// </summary>
	public override Vector2 getXYDiff(bool self)
	{
		if(self)
		{
			if(isRectStatic)
			{
				return -scrollPosition;
			}
			else
			{
				return container.getXYDiff(false) - scrollPosition;
			}
		}
		else
		{
			if(isRectStatic)
			{
				return new Vector2(rect.x,rect.y)-scrollPosition;
			}
			else
			{
				return container.getXYDiff(false) + new Vector2(rect.x,rect.y) - scrollPosition;
			}
		}
	}
	
	internal override void draw()
	{
		beforeDraw();
		// GUI.BeginScrollView returns the position after user scrolling this frame, so the stored
		// value stays in sync with scrollbar and wheel input.
		scrollPosition = GUI.BeginScrollView(rect, scrollPosition, scrollArea, alwaysShowHorizontalScrollbar, alwaysShowVerticalScrollbar);
		drawItems();

		// Deferred items are drawn inside the scroll view's clip region and the list is cleared so
		// they are not drawn again by an outer container.
		foreach(iGUIElement elem in iGUIRoot._itemsToDrawLater)
		{
			elem.lateDraw();
		}
		iGUIRoot._itemsToDrawLater.Clear();

		// ScrollView drag and drop support for touch devices
		if(iGUIRoot.hasTouch)
		{
			switch (iGUIRoot.touch.phase)
			{
			// A new touch stops any inertia and claims the drag only if no other element holds it
			// and the touch lands inside this view.
			case TouchPhase.Began:
				velocity = Vector2.zero;
				if(iGUIRoot._draggedElement == null)
				{
					if(getAbsoluteRect().Contains(iGUIRoot.mousePositionGUI2D))
					{
						iGUIRoot._draggedElement = this;
					}
				}
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				// On release the gesture velocity becomes the inertia that Update then decays;
				// only the view that owns the drag takes it.
				if(iGUIRoot._draggedElement == this)
				{
					velocity = GestureManager.velocityVector;
					iGUIRoot._draggedElement = null;
				}
				break;
			}

			// A tap is not a fling, so any leftover velocity is dropped.
			if(iGUIRoot.isTapped)
			{
				velocity = Vector2.zero;
			}
		}

		// EndScrollView must pair with BeginScrollView on every path before base.draw.
		GUI.EndScrollView();
		
		base.draw();
	}

	void Update ()
	{
		// Decrease scroll velocity by time and drag support for touch devices
		if(iGUIRoot._draggedElement == this)
		{
			// The Began frame is skipped because the previous mouse position still belongs to an
			// earlier touch and would cause a jump.
			if(iGUIRoot.touch.phase != TouchPhase.Began)
			{
				// Subtracts the finger movement so content follows the finger: a finger moving 20
				// px down lowers scrollPosition.y by 20.
				scrollPosition -= iGUIRoot.mousePositionGUI2D-iGUIRoot.lastMousePositionGUI2D;
			}
		}
		else if(iGUIRoot._draggedElement == null)
		{
			// Inertia runs only while no element is dragged, and velocity eases toward zero at
			// brakeSpeed each frame.
			scrollPosition += velocity * iGUIRoot.deltaTime;
			velocity = iTween.Vector2Update(velocity, Vector2.zero, brakeSpeed);
		}
	}
	
	protected internal override void initItems ()
	{
		Rect newRect = rect;
		newRect.x = padding.left;
		newRect.y = padding.top;
		newRect.width -= padding.left+padding.right;
		newRect.height -= padding.top+padding.bottom;
		
		// Variables are injected only in play mode so editor layout does not bind runtime
		// variables.
		if(Application.isPlaying)
		{
			injectVariables();
		}
		
		if(reverseOrder)
		{
			// Reverses the item array in place, so each relayout with reverseOrder set flips it
			// again after fetchItems refills it.
			Array.Reverse (m_items);
		}
		
		switch(layout)
		{
		case iGUILayout.Free:
			// Free layout gives every child the same padded area; children place themselves inside
			// it.
			for(int i=0; i<itemCount; i++)
			{
				if(items[i] != null)
				{
					items[i].baseRect = rect;
					items[i].isRectStatic = false;
					items[i].init(this, newRect);
				}
			}
			break;
		case iGUILayout.Vertical:
			newRect.x += itemsMargin.left;
			newRect.width -= itemsMargin.left+itemsMargin.right;
			if(itemCount > 1)
			{
				// Splits height evenly after margins, e.g. 400 px, 3 items, margins 5+5 gives
				// (400-30)/3 ≈ 123.3 px each. With one item it keeps the full height minus
				// padding.
				newRect.height = ( newRect.height - (itemsMargin.top+itemsMargin.bottom) * itemCount ) / itemCount;
			}
			for(int i=0; i<itemCount; i++)
			{
				if(items[i] != null)
				{
					newRect.y += itemsMargin.top;
					items[i].baseRect = rect;
					items[i].isRectStatic = false;
					items[i].init(this, newRect);
					newRect.y += itemsMargin.bottom;
					newRect.y += newRect.height;
				}
			}
			break;
		case iGUILayout.Horizontal:
			newRect.y += itemsMargin.top;
			newRect.height -= itemsMargin.top+itemsMargin.bottom;
			if(itemCount > 1)
			{
				// Same equal split along the width, with left and right margins counted for every
				// item.
				newRect.width = ( newRect.width - (itemsMargin.left+itemsMargin.right) * itemCount ) / itemCount;
			}
			for(int i=0; i<itemCount; i++)
			{
				if(items[i] != null)
				{
					newRect.x += itemsMargin.left;
					items[i].baseRect = rect;
					items[i].isRectStatic = false;
					items[i].init(this, newRect);
					newRect.x += itemsMargin.right;
					newRect.x += newRect.width;
				}
			}
			break;
		case iGUILayout.VerticalDense:
			newRect.x += itemsMargin.left;
			newRect.width -= itemsMargin.left+itemsMargin.right;
			for(int i=0; i<itemCount; i++)
			{
				if(items[i] != null)
				{
					newRect.y += itemsMargin.top;
					items[i].baseRect = rect;
					items[i].isRectStatic = false;
					items[i].init(this, newRect);
					// Dense layouts continue from where the child actually ended up, so children
					// with their own heights stack without gaps beyond the margins.
					newRect.y = items[i].rect.y;
					newRect.y += itemsMargin.bottom;
					newRect.y += items[i].rect.height;
				}
			}
			break;
		case iGUILayout.HorizontalDense:
			newRect.y += itemsMargin.top;
			newRect.height -= itemsMargin.top+itemsMargin.bottom;
			for(int i=0; i<itemCount; i++)
			{
				if(items[i] != null)
				{
					newRect.x += itemsMargin.left;
					items[i].baseRect = rect;
					items[i].isRectStatic = false;
					items[i].init(this, newRect);
					newRect.x = items[i].rect.x;
					newRect.x += itemsMargin.right;
					newRect.x += items[i].rect.width;
				}
			}
			break;
		case iGUILayout.VerticalDenseFromBottom:
			newRect.x += itemsMargin.left;
			newRect.width -= itemsMargin.left+itemsMargin.right;
			for(int i=0; i<itemCount; i++)
			{
				if(items[i] != null)
				{
					// Bottom-up stacking shrinks the available height so each next child sits
					// above the previous one's top edge minus the top margin.
					newRect.height -= itemsMargin.bottom;
					items[i].baseRect = rect;
					items[i].isRectStatic = false;
					items[i].init(this, newRect);
					newRect.height = items[i].rect.y-newRect.y-itemsMargin.top;
				}
			}
			break;
		case iGUILayout.HorizontalDenseFromRight:
			newRect.y += itemsMargin.top;
			newRect.height -= itemsMargin.top+itemsMargin.bottom;
			for(int i=0; i<itemCount; i++)
			{
				if(items[i] != null)
				{
					newRect.width -= itemsMargin.right;
					items[i].baseRect = rect;
					items[i].isRectStatic = false;
					items[i].init(this, newRect);
					// Right-to-left counterpart: the available width ends at the previous child's
					// left edge minus its left margin.
					newRect.width = items[i].rect.x-newRect.x-itemsMargin.left;
				}
			}
			break;
		}	
	}
	
	/// <summary>
	/// Returns the insertion index for a point: -1 outside the view, itemCount for free layout or
	/// past the last child, otherwise the first child starting beyond the point.
	/// </summary>
	public override int positionToChildOrder(Vector2 position)
	{
		Rect rect = getAbsoluteRect();
		int result = -1;
		if(rect.Contains(position))
		{
			result = itemCount;
			switch(layout)
			{
			case iGUILayout.Free:
				return itemCount;
			case iGUILayout.Vertical:
			case iGUILayout.VerticalDense:
			case iGUILayout.VerticalDenseFromBottom:
				for(int i=0; i<itemCount; i++)
				{
					if(items[i] != null)
					{
						if(items[i].getAbsoluteRect().y > position.y)
						{
							return i;
						}
					}
				}
				break;
			case iGUILayout.Horizontal:
			case iGUILayout.HorizontalDense:
			case iGUILayout.HorizontalDenseFromRight:
				for(int i=0; i<itemCount; i++)
				{
					if(items[i] != null)
					{
						if(items[i].getAbsoluteRect().x > position.x)
						{
							return i;
						}
					}
				}
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Scrolls to bottom in 1 second.
	/// </summary>
	public void scrollToBottom()
	{
		scrollToBottom(1);
	}
	
	/// <summary>
	/// Scrolls to bottom.
	/// </summary>
	/// <param name="time">Time in seconds that will pass to complete scroll to bottom.</param>
	public void scrollToBottom(float time)
	{
		// The target is area height minus view height plus the horizontal scrollbar height, so the
		// last row is not hidden behind the scrollbar.
		scrollToVertical(scrollArea.height-rect.height+getStyle("horizontalScrollbar").fixedHeight,time);
	}

	/// <summary>
	/// Scrolls to right in 1 second.
	/// </summary>
	public void scrollToRight()
	{
		scrollToRight(1);
	}
	
	/// <summary>
	/// Scrolls to right.
	/// </summary>
	/// <param name="time">Time in seconds that will pass to complete scroll to right.</param>
	public void scrollToRight(float time)
	{
		// Same as scrollToBottom, adding the vertical scrollbar width.
		scrollToHorizontal(scrollArea.width-rect.width+getStyle("verticalScrollbar").fixedWidth,time);
	}

	/// <summary>
	/// Scrolls to top in 1 second.
	/// </summary>
	public void scrollToTop()
	{
		scrollToTop(1);
	}
	
	/// <summary>
	/// Scrolls to top.
	/// </summary>
	/// <param name="time">Time in seconds that will pass to complete scroll to top.</param>
	public void scrollToTop(float time)
	{
		scrollToVertical(0,time);
	}

	/// <summary>
	/// Scrolls to left in 1 second.
	/// </summary>
	public void scrollToLeft()
	{
		scrollToLeft(1);
	}
    
	/// <summary>
	/// Scrolls to left.
	/// </summary>
	/// <param name="time">Time in seconds that will pass to complete scroll to left.</param>
	public void scrollToLeft(float time)
	{
		scrollToHorizontal(0,time);
	}
	
	/// <summary>
	/// Scrolls to specific point in 1 second.
	/// </summary>
	/// <param name="targetPosition">Target position that will scrollPosition variable will reach after full scroll.</param>
	public void scrollTo(Vector2 targetPosition)
	{
		scrollTo(targetPosition,1);
	}
	
	/// <summary>
	/// Scrolls to specific point in in a time.
	/// </summary>
	/// <param name="targetPosition">Target position that will scrollPosition variable will reach after full scroll.</param>
	/// <param name="time">Time in seconds that will pass to complete scroll to specific point.</param>
	public void scrollTo(Vector2 targetPosition, float time)
	{
		// iTween calls setScrollPosition by name every frame with the eased value; renaming those
		// setters breaks the animation silently.
		Hashtable ht = new Hashtable();
		ht.Add("from",scrollPosition);
		ht.Add("to",targetPosition);
		ht.Add("time",time);
		ht.Add("easetype",iTween.EaseType.easeOutQuad);
		ht.Add("onupdate","setScrollPosition");
		iTween.ValueTo(gameObject,ht);

	}
	
	/// <summary>
	/// Scrolls to vertical in a time.
	/// </summary>
	/// <param name="targetPosition">Target vertical position that will scrollPosition.y variable will reach after full scroll.</param>
	/// <param name="time">Time in seconds that will pass to complete scroll to vertical position.</param>
	public void scrollToVertical(float targetPosition, float time)
	{
		Hashtable ht = new Hashtable();
		ht.Add("from",scrollPosition.y);
		ht.Add("to",targetPosition);
		ht.Add("time",time);
		ht.Add("easetype",iTween.EaseType.easeOutQuad);
		ht.Add("onupdate","setVerticalScrollPosition");
		iTween.ValueTo(gameObject,ht);
	}
	
	/// <summary>
	/// Scrolls to horizontal in a time.
	/// </summary>
	/// <param name="targetPosition">Target horizontal position that will scrollPosition.x variable will reach after full scroll.</param>
	/// <param name="time">Time in seconds that will pass to complete scroll to horizontal position.</param>
	public void scrollToHorizontal(float targetPosition, float time)
	{
		Hashtable ht = new Hashtable();
		ht.Add("from",scrollPosition.x);
		ht.Add("to",targetPosition);
		ht.Add("time",time);
		ht.Add("easetype",iTween.EaseType.easeOutQuad);
		ht.Add("onupdate","setHorizontalScrollPosition");
		iTween.ValueTo(gameObject,ht);
	}
	
	public void setVerticalScrollPosition(float newPosition)
	{
		scrollPosition.y = newPosition;
	}
	public void setHorizontalScrollPosition(float newPosition)
	{
		scrollPosition.x = newPosition;
	}
	public void setScrollPosition(Vector2 newPosition)
	{
		scrollPosition = newPosition;
	}
#endregion
}
}
