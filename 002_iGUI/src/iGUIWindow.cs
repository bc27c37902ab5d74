/*
 * Acts as a container drawn as a Unity GUI window that creates, names, removes and lays out child
 * elements. Adding or removing a child reruns refreshRect, which recomputes the window rect,
 * refetches items and lays them out in initItems inside the padding according to layout. Child
 * names start with an order number and a dash, either given or taken from the child count. draw
 * passes windowFunc to GUI.Window, which draws the children, the deferred late draws and the drag
 * strip. Children are placed in window-local coordinates, so layout starts at the padding offsets,
 * not at the rect position.
 */
using UnityEngine;
using System.Collections;
using System;

namespace iGUI
{
	public class iGUIWindow : iGUIElement {

		public GUIStyle style;
		public bool isDraggable = false;
		public iGUILayout layout = iGUILayout.Free;
		public bool reverseOrder = false;
		public bool ignoreDisabledElements = false;
		
		/// <summary>
		/// This default is replaced in onCreate by values derived from the window style's border.
		/// </summary>
		public RectOffset padding = new RectOffset (10, 10, 50, 10);
		public RectOffset itemsMargin = new RectOffset (0, 0, 0, 0);
		
		public float dynamicFontSize = 0f; // Value between 0-1.0f
		
		/// <summary>
		/// Stays -1 until initItems takes an id from the root. GUI.Window, bringToFront and
		/// bringToBack all use it.
		/// </summary>
		[HideInInspector] public int windowId = -1;
		
		public iGUIWindow() {
		}
		
		/// <summary>
		/// onCreate runs before the element is parented. The name uses the child count after
		/// parenting, so it includes the new child. Example: a window with 2 children adding an
		/// iGUILabel gets "3-Label", because "iGUI.iGUILabel" loses "iGUI" and ".".
		/// </summary>
		private T _addElement<T>() where T : iGUIElement {
			GameObject go = new GameObject();
			T element = (T)go.AddComponent(typeof(T));
			element.onCreate();
			element.transform.parent = this.transform;
			element.name = transform.GetChildCount().ToString() + "-" + element.GetType().ToString().Replace("iGUI","").Replace(".","");
			return element;
		}
		
		public T addElement<T>() where T : iGUIElement {
			T element = this._addElement<T>();
			// refreshRect refetches items, so the new child is picked up and laid out.
			refreshRect();
			return element;
		}
		
		public T addElement<T>(string name) where T : iGUIElement {
			T element = this._addElement<T>();
			// Renaming after parenting means the count includes the new child.
			element.name = transform.GetChildCount().ToString() + "-" + name;
			refreshRect();
			return element;
		}
		
		public T addElement<T>(int order, string name) where T : iGUIElement {
			T element = this._addElement<T>();
			element.name = order.ToString() + "-" + name;
			refreshRect();
			return element;
		}
		
		public T addElement<T>(int order) where T : iGUIElement {
			T element = this._addElement<T>();
			element.name = order.ToString() + "-" + element.GetType().ToString().Replace("iGUI","").Replace(".","");
			refreshRect();
			return element;
		}
		
		private iGUIElement _addElement(string elementTypeName) {
			GameObject go = new GameObject();
			// The component is found by type name and cast to iGUIElement.
			iGUIElement element = (iGUIElement)go.AddComponent(elementTypeName);
			element.onCreate();
			element.transform.parent = this.transform;
			element.name = transform.GetChildCount().ToString() + "-" + element.GetType().ToString().Replace("iGUI","").Replace(".","");
			return element;
		}
		
		public iGUIElement addElement(string elementTypeName) {
			iGUIElement element = _addElement(elementTypeName);
			refreshRect();
			return element;
		}
		
		public iGUIElement addElement(string elementTypeName, string name) {
			iGUIElement element = _addElement(elementTypeName);
			element.name = transform.GetChildCount().ToString() + "-" + name;
			refreshRect();
			return element;
		}
		
		public iGUIElement addElement(string elementTypeName, int order, string name) {
			iGUIElement element = _addElement(elementTypeName);
			element.name = order.ToString() + "-" + name;
			refreshRect();
			return element;
		}
		
		public iGUIElement addElement(string elementTypeName, int order) {
			iGUIElement element = _addElement(elementTypeName);
			element.name = order.ToString() + "-" + element.GetType().ToString().Replace("iGUI","").Replace(".","");
			refreshRect();
			return element;
		}
		
		public iGUIElement addElement(string elementTypeName, Rect positionAndSize) {
			iGUIElement element = _addElement(elementTypeName);
			// positionAndSize is set after onCreate, so it overrides any default size onCreate
			// applied.
			element.positionAndSize = positionAndSize;
			refreshRect();
			return element;
		}
		
		public iGUIElement addElement(string elementTypeName, string name, Rect positionAndSize) {
			iGUIElement element = _addElement(elementTypeName);
			element.positionAndSize = positionAndSize;
			element.name = transform.GetChildCount().ToString() + "-" + name;
			refreshRect();
			return element;
		}
		
		public iGUIElement addElement(string elementTypeName, int order, string name, Rect positionAndSize) {
			iGUIElement element = _addElement(elementTypeName);
			element.positionAndSize = positionAndSize;
			element.name = order.ToString() + "-" + name;
			refreshRect();
			return element;
		}
		
		public iGUIElement addElement(string elementTypeName, int order, Rect positionAndSize) {
			iGUIElement element = _addElement(elementTypeName);
			element.positionAndSize = positionAndSize;
			element.name = order.ToString() + "-" + element.GetType().ToString().Replace("iGUI","").Replace(".","");
			refreshRect();
			return element;
		}
		
		public bool removeElement(iGUIElement element) {
			bool childFound = false;
			// Only a child found among items is destroyed; otherwise nothing changes and false is
			// returned.
			foreach(iGUIElement child in items) {
				if (child == element) {
					childFound = true;
				}
			}
			if (childFound) {
				// DestroyImmediate removes the child before refreshRect refetches items.
				DestroyImmediate(element.gameObject);
				refreshRect();
				return true;
			}
			return false;
		}
		
		public void removeAll() {
			foreach(iGUIElement child in items) {
				if (child != null) {
					DestroyImmediate (child.gameObject);
				}
			}
			refreshRect();
		}
		
		public override void refreshRect() {
			// The window repeats the rect, item, init and font steps itself, with fetchItems
			// honoring ignoreDisabledElements.
			rect = generateRect(containerRect, positionAndSize);
			fetchItems(ignoreDisabledElements);
			initItems();
			afterInit();
			setDynamicFontSize(this.dynamicFontSize);
		}
		
		public override void onCreate () {
			style = getCopyStyle("window");
			// Example: a border top of 50 gives p = 10 and padding (10, 10, 50, 10).
			int p = Mathf.RoundToInt(style.border.top / 5f);
			padding = new RectOffset(p,p, style.border.top, p);
		}
		
		protected override void beforeInit() {
		}
		
		public override Vector2 getXYDiff(bool self) {
			// With self set, the window's own position is left out. With self false, its rect
			// origin is added, plus the container's offset unless the rect is static.
			if (self) {
				if (isRectStatic) {
					return Vector2.zero;
				} else {
					return container.getXYDiff(false);
				}
			} else {
				if (isRectStatic) {					
					return new Vector2(rect.x, rect.y);
				} else {
					return container.getXYDiff(false) + new Vector2(rect.x, rect.y);
				}
			}
		}
		
		internal override void draw() {
			beforeDraw();
			style.alignment = TextAnchor.UpperCenter;
			iGUIRoot.useLayout = true;
			// GUI.Window returns the rect as moved by dragging, so it is stored back.
			rect = GUI.Window(windowId, rect, windowFunc, label, style);
			// e is taken again after the window function has run.
			e = Event.current;
			base.draw();
		}
		
		private IEnumerator enableWithDelay(float delay) {
			// Polls real time once per frame and enables the component when the delay has passed.
			float timer = Time.realtimeSinceStartup + delay;
			while ( Time.realtimeSinceStartup < timer )
				yield return null;
			enabled = true;
		}
		
		protected internal override void initItems() {
			// The id is taken once, on the first init with a root present.
			if (windowId < 0 && iGUIRoot.instance != null) {
				windowId = iGUIRoot.instance.getWindowId();
			}
			// Example: a 400x300 rect with padding (10, 10, 50, 10) gives a layout area of (10,
			// 50, 380, 240).
			Rect padded = rect;
			padded.x = padding.left;
			padded.y = padding.top;
			padded.width -= padding.left + padding.right;
			padded.height -= padding.top + padding.bottom;
			
			if (Application.isPlaying) {
				injectVariables();
			}
			
			if (reverseOrder) {
				// m_items is reversed in place before the layout loop.
				Array.Reverse(m_items);
			}
			
			switch (layout) {
			case iGUILayout.Free:
				for (int i = 0; i < itemCount; i++) {
					if (items[i] != null) {
						items[i].baseRect = rect;
						items[i].isRectStatic = false;
						items[i].init(this, padded);
					}
				}
				break;
			case iGUILayout.Vertical:
				padded.x += itemsMargin.left;
				padded.width -= itemsMargin.left + itemsMargin.right;
				if (itemCount > 1) {
					// Example: height 240, 3 items, top and bottom margins of 5: each item gets
					// (240 - 30) / 3 = 70, and y advances 5 + 70 + 5 per item.
					padded.height = (padded.height - (itemsMargin.top + itemsMargin.bottom) * itemCount) / itemCount;
				}
				for (int i = 0; i < itemCount; i++) {
					if (items[i] != null) {
						padded.y += itemsMargin.top;
						items[i].baseRect = rect;
						items[i].isRectStatic = false;
						items[i].init(this, padded);
						padded.y += itemsMargin.bottom;
						padded.y += padded.height;
					}
				}
				break;
			case iGUILayout.Horizontal:
				padded.y += itemsMargin.top;
				padded.height -= itemsMargin.top + itemsMargin.bottom;
				if (itemCount > 1 ) {
					padded.width = (padded.width - (itemsMargin.left + itemsMargin.right) * itemCount) / itemCount;
				}
				for (int i = 0; i < itemCount; i++) {
					if (items[i] != null) {
						padded.x += itemsMargin.left;
						items[i].baseRect = rect;
						items[i].isRectStatic = false;
						items[i].init(this, padded);
						padded.x += itemsMargin.right;
						padded.x += padded.width;
					}
				}
				break;
			case iGUILayout.VerticalDense:
				padded.x += itemsMargin.left;
				padded.width -= itemsMargin.left + itemsMargin.right;
				for (int i = 0; i < itemCount; i++) {
					if (items[i] != null) {
						padded.y += itemsMargin.top;
						items[i].baseRect = rect;
						items[i].isRectStatic = false;
						items[i].init(this, padded);
						// Dense layouts place the next child right after the previous child's real
						// rect, not after an even share.
						padded.y = items[i].rect.y;
						padded.y += itemsMargin.bottom;
						padded.y += items[i].rect.height;
					}
				}
				break;
			case iGUILayout.HorizontalDense:
				padded.y += itemsMargin.top;
				padded.height -= itemsMargin.top + itemsMargin.bottom;
				for (int i = 0; i < itemCount; i++) {
					if (items[i] != null) {
						padded.x += itemsMargin.left;
						items[i].baseRect = rect;
						items[i].isRectStatic = false;
						items[i].init(this, padded);
						padded.x = items[i].rect.x;
						padded.x += itemsMargin.right;
						padded.x += items[i].rect.width;
					}
				}
				break;
			case iGUILayout.VerticalDenseFromBottom:
				padded.x += itemsMargin.left;
				padded.width -= itemsMargin.left + itemsMargin.right;
				for (int i = 0; i < itemCount; i++) {
					if (items[i] != null) {
						padded.height -= itemsMargin.bottom;
						items[i].baseRect = rect;
						items[i].isRectStatic = false;
						items[i].init(this, padded);
						// From the bottom, the area shrinks upward: after each child, the height
						// is cut to end at that child's top minus itemsMargin.top.
						padded.height = items[i].rect.y - padded.y - itemsMargin.top;
					}
				}
				break;
			case iGUILayout.HorizontalDenseFromRight:
				padded.y += itemsMargin.top;
				padded.height -= itemsMargin.top + itemsMargin.bottom;
				for (int i = 0; i < itemCount; i++) {
					if (items[i] != null) {
						padded.width -= itemsMargin.right;
						items[i].baseRect = rect;
						items[i].isRectStatic = false;
						items[i].init(this, padded);
						// The same cut is applied horizontally, ending the area at the child's
						// left edge minus itemsMargin.left.
						padded.width = items[i].rect.x - padded.x - itemsMargin.left;
					}
				}
				break;
			}
		}
		
		private void windowFunc(int windowID) { 
			// Inside the window function, e is set to the event GUI is processing for this window.
			e = Event.current;
			drawItems();
			// Deferred elements draw after all children, so they appear over them; the queue is
			// cleared for the next pass.
			foreach(iGUIElement element in iGUIRoot._itemsToDrawLater) {
				element.lateDraw();
			}
			iGUIRoot._itemsToDrawLater.Clear();
			if (isDraggable && Application.isPlaying) {
				// The drag strip spans the top border's height, and its 10000 px width covers the
				// window's full width.
				GUI.DragWindow(new Rect(0, 0, 10000, style.border.top));
			}
			if (e.type == EventType.Repaint) { 
				// The tooltip is only taken on Repaint events.
				iGUIRoot.tooltip = GUI.tooltip;
			}
		}

		/// <summary>
		/// Returns -1 outside the window and itemCount in Free layout. Otherwise it returns the
		/// first child whose top or left edge lies past the point, or itemCount if none does.
		/// </summary>
		public override int positionToChildOrder(Vector2 position) {
			Rect absoluteRect = getAbsoluteRect();
			int foundOrder = -1;
			if (absoluteRect.Contains(position)) {
				foundOrder = itemCount;
				switch (layout) {
				case iGUILayout.Free :
					return itemCount;
				case iGUILayout.Vertical:
				case iGUILayout.VerticalDense:
				case iGUILayout.VerticalDenseFromBottom:
					for (int i = 0; i < itemCount; i++) {
						if (items[i] != null) {
							if (items[i].getAbsoluteRect().y > position.y) {
								return i;
							}
						}
					}
					break;
				case iGUILayout.Horizontal:
				case iGUILayout.HorizontalDense:
				case iGUILayout.HorizontalDenseFromRight:
					for (int i = 0; i < itemCount; i++) {
						if (items[i] != null) {
							if (items[i].getAbsoluteRect().x > position.x) {
								return i;
							}
						}
					}
					break;
				}
			}
			return foundOrder;
		}
		
		public void setDynamicFontSize(float fontSize) {
			this.dynamicFontSize = fontSize;
			if (iGUIRoot.instance.dynamicFontResizing) {
				// Example: a window height of 300 and fontSize 0.05 give 15.
				style.fontSize = Mathf.RoundToInt(rect.height * fontSize);
			} else {
				if (iGUIRoot.isTouchDevice) {
					style.fontSize = 0;
				}
			}
		}
		
		public void bringToFront() {
			// Needs windowId, which initItems assigns.
			GUI.BringWindowToFront( this.windowId );
		}
		
		public void bringToBack() {
			GUI.BringWindowToBack( this.windowId );
		}
	}
}
