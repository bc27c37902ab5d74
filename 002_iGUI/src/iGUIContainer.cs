/*
 * Holds and lays out child elements: children are created from a generic type, a type name or a
 * smart-object prefab loaded from Resources, parented to this transform, and named with a numeric
 * prefix plus a name. After every add or remove, refreshRect recomputes this container's rect,
 * refetches the child list, places each child with initItems according to layout, padding and
 * itemsMargin, and then runs afterInit. draw renders the children each GUI pass, and
 * positionToChildOrder turns a screen point into a child index for the current layout.
 */
using System;
using UnityEngine;

namespace iGUI
{
    /// <summary>
    /// iGUI container class.
    /// </summary>
    public class iGUIContainer : iGUIElement
    {
        #region --Members--

        /// <summary>
        /// Layout style.
        /// </summary>
        [SerializeField]
        public iGUILayout layout = iGUILayout.Free;

        /// <summary>
        /// Draw is child elements with reverse order.
        /// </summary>
        [SerializeField]
        public bool reverseOrder = false;

        /// <summary>
        /// Ignore disabled child elements when draw.
        /// </summary>
        public bool ignoreDisabledElements = false;

        /// <summary>
        /// Space between container edge and items.
        /// </summary>
        [SerializeField]
        public RectOffset padding = new RectOffset(0, 0, 0, 0);

        /// <summary>
        /// Space between container items.
        /// </summary>
        [SerializeField]
        public RectOffset itemsMargin = new RectOffset(0, 0, 0, 0);

        /// <summary>
        /// True only when the runtime type is exactly iGUIContainer, not a subclass; draw calls
        /// beforeDraw only in that case.
        /// </summary>
        private bool isContainer = false;

        #endregion

        #region --Method--

        /// <summary>
        /// Add a smart object element.
        /// </summary>
        /// <param name="smartObjectName">Smart object name.</param>
        /// <returns>Added smart object element.</returns>
        public iGUIElement addSmartObject(string smartObjectName)
        {
            // The "<name>Prefab" resource is tried first, then the bare name, both under the
            // SmartObjects resource folder.
            GameObject prefab = Resources.Load("SmartObjects/" + smartObjectName + "Prefab") as GameObject;
            if (prefab == null)
            {
                prefab = Resources.Load("SmartObjects/" + smartObjectName) as GameObject;
            }
            if (prefab != null)
            {
                GameObject newSmartObject = null;
                // Any exception while instantiating or wiring the copy lands in the catch, which
                // removes the partly built object and logs; the method then returns null, as it
                // does when no prefab is found.
                try
                {
                    newSmartObject = (GameObject)GameObject.Instantiate(prefab);
                    // Parenting before refreshRect lets the refresh pick up the new object as one
                    // of this container's items.
                    newSmartObject.transform.parent = transform;
                    iGUIElement newSmartObjectElement = newSmartObject.GetComponent<iGUIElement>();
                    iGUISmartObject smartCtr = newSmartObject.GetComponent<iGUISmartObject>();
                    // For a smart object, the variable name is emptied, the code type is resolved
                    // from its stored type name, and a component of that type is added to the new
                    // object.
                    if (smartCtr)
                    {
                        smartCtr.variableName = "";
                        smartCtr.codeType = TypeHelper.findType(smartCtr.codeTypeName);
                        smartCtr.codeComponent = newSmartObject.AddComponent(smartCtr.codeType);
                    }
                    refreshRect();
                    return newSmartObjectElement;
                }
                catch
                {
                    // The half set up copy is not left among the children.
                    if (newSmartObject != null)
                        DestroyImmediate(newSmartObject);
                    Debug.LogError("Smart object with name " + smartObjectName + " cannot created.");
                }
            }
            else
            {
                Debug.LogError("Prefab with name " + smartObjectName + "Prefab cannot be found in iGUI/Resources/SmartObjects folder. Probably a prefab isn't generated for runtime.");
            }
            return null;
        }

        //Create element.
        private T _addElement<T>() where T : iGUIElement
        {
            // onCreate runs before parenting. The name prefix is the child count after parenting
            // and the suffix is the type name with "iGUI" and dots removed: with no children, an
            // iGUI.iGUIButton becomes "1-Button".
            GameObject obj = new GameObject();
            T element = obj.AddComponent<T>();
            element.onCreate();
            element.transform.parent = transform;
            element.name = (transform.GetChildCount()).ToString() + "-" + element.GetType().ToString().Replace("iGUI", "").Replace(".", "");
            return element;
        }

        /// <summary>
        /// Add element.
        /// </summary>
        /// <typeparam name="T">Element type.</typeparam>
        public T addElement<T>() where T : iGUIElement
        {
            // refreshRect makes the new child part of the fetched items and gives it a rect before
            // it is returned.
            T element = _addElement<T>();
            refreshRect();
            return element;
        }

        /// <summary>
        /// Add element with name.
        /// </summary>
        /// <typeparam name="T">Element type.</typeparam>
        /// <param name="name">Element name.</param>
        /// <returns>New element.</returns>
        public T addElement<T>(string name) where T : iGUIElement
        {
            T element = _addElement<T>();
            // A custom name keeps the child-count prefix; the name set by _addElement is
            // overwritten.
            element.name = (transform.GetChildCount()).ToString() + "-" + name;
            refreshRect();
            return element;
        }

        /// <summary>
        /// Add element with order.
        /// </summary>
        /// <typeparam name="T">Element type.</typeparam>
        /// <param name="order">Order in container's children.</param>
        /// <returns>New element.</returns>
        public T addElement<T>(int order, string name) where T : iGUIElement
        {
            T element = _addElement<T>();
            // The caller's order replaces the child count as the numeric prefix of the name.
            element.name = order.ToString() + "-" + name;
            refreshRect();
            return element;
        }

        /// <summary>
        /// Add element with order.
        /// </summary>
        /// <typeparam name="T">Element type.</typeparam>
        /// <param name="order">Order in container's children.</param>
        /// <returns>New element.</returns>
        public T addElement<T>(int order) where T : iGUIElement
        {
            T element = _addElement<T>();
            element.name = order.ToString() + "-" + element.GetType().ToString().Replace("iGUI", "").Replace(".", "");
            refreshRect();
            return element;
        }

        //Create element.
        private iGUIElement _addElement(string elementTypeName)
        {
            GameObject obj = new GameObject();
            // The component is added by its type name string, then cast to iGUIElement.
            iGUIElement element = (iGUIElement)obj.AddComponent(elementTypeName);
            element.onCreate();
            element.transform.parent = transform;
            element.name = (transform.GetChildCount()).ToString() + "-" + element.GetType().ToString().Replace("iGUI", "").Replace(".", "");
            return element;
        }

        /// <summary>
        /// Add element.
        /// </summary>
        /// <param name="elementTypeName">Element type name.</param>
        /// <returns>New element.</returns>
        public iGUIElement addElement(string elementTypeName)
        {
            iGUIElement element = this._addElement(elementTypeName);
            refreshRect();
            return element;
        }

        /// <summary>
        /// Add element with name.
        /// </summary>
        /// <param name="elementTypeName">Element type name.</param>
        /// <param name="name">Element name.</param>
        /// <returns>New element.</returns>
        public iGUIElement addElement(string elementTypeName, string name)
        {
            iGUIElement element = this._addElement(elementTypeName);
            element.name = (transform.GetChildCount()).ToString() + "-" + name;
            refreshRect();
            return element;
        }

        /// <summary>
        /// Add element with order.
        /// </summary>
        /// <param name="elementTypeName">Element type name.</param>
        /// <param name="order">Order in container's children.</param>
        /// <returns>New element.</returns>
        public iGUIElement addElement(string elementTypeName, int order, string name)
        {
            iGUIElement element = this._addElement(elementTypeName);
            element.name = order.ToString() + "-" + name;
            refreshRect();
            return element;
        }

        /// <summary>
        /// Add element with order.
        /// </summary>
        /// <param name="elementTypeName">Element type name.</param>
        /// <param name="order">Order in container's children.</param>
        /// <returns>New element.</returns>
        public iGUIElement addElement(string elementTypeName, int order)
        {
            iGUIElement element = this._addElement(elementTypeName);
            element.name = order.ToString() + "-" + element.GetType().ToString().Replace("iGUI", "").Replace(".", "");
            refreshRect();
            return element;
        }

        /// <summary>
        /// Add element with position and size.
        /// </summary>
        /// <param name="elementTypeName">Element type name.</param>
        /// <param name="positionAndSize">Position and size.</param>
        /// <returns>New element.</returns>
        public iGUIElement addElement(string elementTypeName, Rect positionAndSize)
        {
            iGUIElement element = this._addElement(elementTypeName);
            // positionAndSize is set before refreshRect, so the first layout pass already uses it.
            element.positionAndSize = positionAndSize;
            refreshRect();
            return element;
        }

        /// <summary>
        /// Add element name and with position and size.
        /// </summary>
        /// <param name="elementTypeName">Element type name.</param>
        /// <param name="name">Element name.</param>
        /// <param name="positionAndSize">Position and size.</param>
        /// <returns>New element.</returns>
        public iGUIElement addElement(string elementTypeName, string name, Rect positionAndSize)
        {
            iGUIElement element = this._addElement(elementTypeName);
            element.positionAndSize = positionAndSize;
            element.name = (transform.GetChildCount()).ToString() + "-" + name;
            refreshRect();
            return element;
        }

        /// <summary>
        /// Add element with order and with position and size.
        /// </summary>
        /// <param name="elementTypeName">Element type name.</param>
        /// <param name="order">Order in parent's children.</param>
        /// <param name="positionAndSize">Position and size.</param>
        /// <returns>New element.</returns>
        public iGUIElement addElement(string elementTypeName, int order, string name, Rect positionAndSize)
        {
            iGUIElement element = this._addElement(elementTypeName);
            element.positionAndSize = positionAndSize;
            element.name = order.ToString() + "-" + name;
            refreshRect();
            return element;
        }

        /// <summary>
        /// Add element with order and with position and size.
        /// </summary>
        /// <param name="elementTypeName">Element type name.</param>
        /// <param name="order">Order in parent's children.</param>
        /// <param name="positionAndSize">Position and size.</param>
        /// <returns>New element.</returns>
        public iGUIElement addElement(string elementTypeName, int order, Rect positionAndSize)
        {
            iGUIElement element = this._addElement(elementTypeName);
            element.positionAndSize = positionAndSize;
            element.name = order.ToString() + "-" + element.GetType().ToString().Replace("iGUI", "").Replace(".", "");
            refreshRect();
            return element;
        }

        /// <summary>
        /// Remove an specified element.
        /// </summary>
        /// <param name="element">Element to removed.</param>
        /// <returns>True if removed succeed.</returns>
        public bool removeElement(iGUIElement element)
        {
            // Only an element currently among this container's items is destroyed; any other
            // element is left alone and false is returned.
            bool isFounded = false;
            foreach (iGUIElement item in items)
            {
                if (item == element)
                {
                    isFounded = true;
                }
            }
            if (isFounded)
            {
                // Destroyed at once rather than at frame end, so the following refreshRect no
                // longer sees it.
                GameObject.DestroyImmediate(element.gameObject);
                refreshRect();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clear all elements.
        /// </summary>
        public void removeAll()
        {
            // Null entries are skipped; the refresh afterwards rebuilds the item list from the
            // remaining children.
            foreach (iGUIElement item in items)
            {
                if (item != null)
                {
                    GameObject.DestroyImmediate(item.gameObject);
                }
            }
            refreshRect();
        }

        internal override void draw()
        {
            if (isContainer)
            {
                beforeDraw();
            }
            drawItems();
            base.draw();
        }

        public override void onCreate()
        {
            // A rect that is 0.5 in all four fields is widened to width and height 1 while x and y
            // stay 0.5.
            if (Mathf.Approximately(positionAndSize.x, 0.5f) && Mathf.Approximately(positionAndSize.y, 0.5f) &&
                Mathf.Approximately(positionAndSize.width, 0.5f) && Mathf.Approximately(positionAndSize.height, 0.5f))
            {
                positionAndSize.width = 1;
                positionAndSize.height = 1;
            }
        }

        public override void refreshRect()
        {
            // Order matters: the own rect comes first because initItems derives every child rect
            // from it, and afterInit sets isContainer for the next draw.
            rect = generateRect(containerRect, positionAndSize);
            fetchItems(ignoreDisabledElements);
            initItems();
            afterInit();
        }

        protected override void afterInit()
        {
            isContainer = GetType().Equals(typeof(iGUIContainer));
        }

        protected internal override void initItems()
        {
            // Children share the padded area: rect (0,0,200,100) with padding 10 on every side
            // gives (10,10,180,80).
            Rect childRect = rect;

            //Padding
            childRect.x += padding.left;
            childRect.y += padding.top;
            childRect.width -= padding.left + padding.right;
            childRect.height -= padding.top + padding.bottom;

            if (Application.isPlaying)
            {
                // Variable injection runs only in play mode, not in the editor.
                injectVariables();
            }

            if (reverseOrder)
            {
                // The item array is reversed in place before placement, so children are laid out
                // from last to first.
                Array.Reverse(m_items);
            }

            switch (layout)
            {
                //Free layout, all elements using same size.
                case (iGUILayout.Free):
                    for (int i = 0; i < itemCount; i++)
                    {
                        if (items[i] != null)
                        {
                            // Each child gets the container rect as its base, copies isRectStatic
                            // and is initialized inside the slot computed for it.
                            items[i].baseRect = rect;
                            items[i].isRectStatic = isRectStatic;
                            items[i].init(this, childRect);
                        }
                    }
                    break;

                //Vertical layout.
                case iGUILayout.Vertical:
                    childRect.x += itemsMargin.left;
                    childRect.width -= itemsMargin.left + itemsMargin.right;
                    if (itemCount > 1)
                    {
                        // Margins are taken off once per item, then the rest is split evenly.
                        // Height 300, 3 items and margins 5 top and 5 bottom give (300 - 30) / 3 =
                        // 90, so each slot starts 100 below the last. With one item the height is
                        // not divided.
                        childRect.height = (childRect.height -= (itemsMargin.top + itemsMargin.bottom) * itemCount) / itemCount;
                    }
                    for (int i = 0; i < itemCount; i++)
                    {
                        if (items[i] != null)
                        {
                            childRect.y += itemsMargin.top;
                            items[i].baseRect = rect;
                            items[i].isRectStatic = isRectStatic;
                            items[i].init(this, childRect);
                            childRect.y += itemsMargin.bottom;
                            childRect.y += childRect.height;
                        }
                    }
                    break;

                //Horizontal layout.
                case iGUILayout.Horizontal:
                    childRect.y += itemsMargin.top;
                    childRect.height -= itemsMargin.top + itemsMargin.bottom;
                    if (itemCount > 1)
                    {
                        // Same split across the width: width 300, 3 items and margins 5 left and 5
                        // right give slots 90 wide, each starting 100 after the previous one.
                        childRect.width = (childRect.width -= (itemsMargin.left + itemsMargin.right) * itemCount) / itemCount;
                    }
                    for (int i = 0; i < itemCount; i++)
                    {
                        if (items[i] != null)
                        {
                            childRect.x += itemsMargin.left;
                            items[i].baseRect = rect;
                            items[i].isRectStatic = isRectStatic;
                            items[i].init(this, childRect);
                            childRect.x += itemsMargin.right;
                            childRect.x += childRect.width;
                        }
                    }
                    break;

                //VertialDense layout.
                case iGUILayout.VerticalDense:
                    childRect.x += itemsMargin.left;
                    childRect.width -= itemsMargin.left + itemsMargin.right;
                    for (int i = 0; i < itemCount; i++)
                    {
                        if (items[i] != null)
                        {
                            childRect.y += itemsMargin.top;
                            items[i].baseRect = rect;
                            items[i].isRectStatic = isRectStatic;
                            items[i].init(this, childRect);

                            // Dense layouts start the next slot at the placed child's real top
                            // plus its height, so children keep their own sizes instead of sharing
                            // equal slots.
                            childRect.y = items[i].rect.y;
                            childRect.y += itemsMargin.bottom;
                            childRect.y += items[i].rect.height;
                        }
                    }
                    break;

                //HorizontalDense layout.
                case iGUILayout.HorizontalDense:
                    childRect.y += itemsMargin.top;
                    childRect.height -= itemsMargin.top + itemsMargin.bottom;
                    for (int i = 0; i < itemCount; i++)
                    {
                        if (items[i] != null)
                        {
                            childRect.x += itemsMargin.left;
                            items[i].baseRect = rect;
                            items[i].isRectStatic = isRectStatic;
                            items[i].init(this, childRect);

                            // Same rule horizontally: the next slot starts after the child's real
                            // x and width plus the right margin.
                            childRect.x = items[i].rect.x;
                            childRect.x += itemsMargin.right;
                            childRect.x += items[i].rect.width;
                        }
                    }
                    break;

                //VertialDense from bottom layout.
                case iGUILayout.VerticalDenseFromBottom:
                    childRect.x += itemsMargin.left;
                    childRect.width -= itemsMargin.left + itemsMargin.right;
                    for (int i = 0; i < itemCount; i++)
                    {
                        if (items[i] != null)
                        {
                            // Children stack upward: each is placed in the remaining area, and the
                            // area then ends above it. A child at y 250 in an area starting at 0,
                            // with top margin 5, leaves height 245 for the next one.
                            childRect.height -= itemsMargin.bottom;
                            items[i].baseRect = rect;
                            items[i].isRectStatic = isRectStatic;
                            items[i].init(this, childRect);
                            // The bottom margin is subtracted again at the start of the next item.
                            childRect.height = items[i].rect.y - childRect.y - itemsMargin.top;
                        }
                    }
                    break;

                //HorizontalDense from right layout.
                case iGUILayout.HorizontalDenseFromRight:
                    childRect.y += itemsMargin.top;
                    childRect.height -= itemsMargin.top + itemsMargin.bottom;
                    for (int i = 0; i < itemCount; i++)
                    {
                        if (items[i] != null)
                        {
                            // Children stack leftward: the area's right edge moves to the placed
                            // child's x minus the left margin, after the right margin is taken off
                            // for each item.
                            childRect.width -= itemsMargin.right;
                            items[i].baseRect = rect;
                            items[i].isRectStatic = isRectStatic;
                            items[i].init(this, childRect);
                            childRect.width = items[i].rect.x - childRect.x - itemsMargin.left;
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Returns -1 for a point outside the container. Free layout returns itemCount, and so do
        /// the layouts not listed in the switch. Vertical layouts return the first child whose top
        /// lies below the point: tops at 0, 50 and 100 with y 70 give 2, and a point below every
        /// child gives itemCount.
        /// </summary>
        public override int positionToChildOrder(Vector2 position)
        {
            // Absolute rects are used on both sides, since the point is compared in absolute
            // coordinates.
            Rect newRect = getAbsoluteRect();

            int order = -1;

            if (newRect.Contains(position))
            {
                order = itemCount;
                switch (layout)
                {
                    //Free layout, all elements using same size.
                    case (iGUILayout.Free):
                        return itemCount;
                    case iGUILayout.Vertical:
                    case iGUILayout.VerticalDense:
                        for (int i = 0; i < itemCount; i++)
                        {
                            if (items[i] != null)
                            {
                                if (items[i].getAbsoluteRect().y > position.y)
                                {
                                    return i;
                                }
                            }
                        }
                        break;
                    case iGUILayout.Horizontal:
                    case iGUILayout.HorizontalDense:
                        for (int i = 0; i < itemCount; i++)
                        {
                            if (items[i] != null)
                            {
                                // The horizontal layouts apply the same rule along x, returning
                                // the first child whose left edge lies right of the point.
                                if (items[i].getAbsoluteRect().x > position.x)
                                {
                                    return i;
                                }
                            }
                        }
                        break;
                }
            }

            return order;
        }

        #endregion
    }
}
