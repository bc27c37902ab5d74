/*
 * Runs an immediate-mode button: draw handles one GUI event per call, taking the mouse on a press
 * inside the rect, deciding on release whether it was a click or a double click, and drawing the
 * style on Repaint. Each of the four events (ClickDown, ClickUp, Click, DoubleClick) is raised
 * three ways in a fixed order: by name through executeEvent, then through its optional callback
 * delegate, then through its action array. Style and font size are recomputed from type,
 * style.fixedHeight and dynamicFontSize by refreshStyle and refreshRect, and setType calls both.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace iGUI
{
    /// <summary>
    /// iGUI button class.
    /// </summary>
    public class iGUIButton : iGUIElement
    {
        #region --Members--

        /// <summary>
        /// GUI style for button.
        /// </summary>
        [SerializeField]
        public GUIStyle style;

        /// <summary>
        /// Actions for clicking button down.
        /// </summary>
        [SerializeField]
        public iGUIAction[] onClickDown = new iGUIAction[0];

        /// <summary>
        /// Actions for clicking button up.
        /// </summary>
        [SerializeField]
        public iGUIAction[] onClickUp = new iGUIAction[0];

        /// <summary>
        /// Actions for button click.
        /// </summary>
        [SerializeField]
        public iGUIAction[] onClick = new iGUIAction[0];

        /// <summary>
        /// Actions for button double click.
        /// </summary>
        [SerializeField]
        public iGUIAction[] onDoubleClick = new iGUIAction[0];

        /// <summary>
        /// Fire the click event on double click.
        /// </summary>
        [SerializeField]
        public bool fireClickEventOnDoubleClick = true;

        /// <summary>
        /// Button will trigger on hold.
        /// </summary>
        [SerializeField]
        public bool isRepeat = false;

        /// <summary>
        /// Button type.
        /// </summary>
        [SerializeField]
        public iGUIButtonType type = iGUIButtonType.Button;

        /// <summary>
        /// Dynamic font size.
        /// </summary>
        [SerializeField]
        public float dynamicFontSize = 0;

        /// <summary>
        /// Button click callback.
        /// </summary>
        [NonSerialized]
        [HideInInspector]
        public iGUIEventCallback clickDownCallback = null;

        /// <summary>
        /// Button click callback.
        /// </summary>
        [NonSerialized]
        [HideInInspector]
        public iGUIEventCallback clickUpCallback = null;

        /// <summary>
        /// Button click callback.
        /// </summary>
        [NonSerialized]
        [HideInInspector]
        public iGUIEventCallback clickCallback = null;

        /// <summary>
        /// Button double click callback.
        /// </summary>
        [NonSerialized]
        [HideInInspector]
        public iGUIEventCallback doubleClickCallback = null;

        //Button is pressed.
        private bool m_isPressed;
        /// <summary>
        /// Set by a press inside the rect, updated during drags for repeat buttons and cleared on
        /// every mouseUp; Repaint reads it to fire repeated clicks while the button is held.
        /// </summary>
        private bool m_isButtonDown = false;
        /// <summary>
        /// Reassigned on every draw call, so the hotControl comparisons always use the ID from the
        /// current event pass.
        /// </summary>
        private int id;
        /// <summary>
        /// Hint for GetControlID, so the IDs handed out here are keyed to this control kind rather
        /// than shared with other controls.
        /// </summary>
        private static int buttonHash = "iGUIButton".GetHashCode();
        [HideInInspector]
        [SerializeField]
        private iGUIButtonType lastType;
        /// <summary>
        /// Starting at -10 puts the previous click far in the past, so the first mouse click is
        /// never taken as the second half of a double click; clickBetweenTime is the 0.3 second
        /// double-click window.
        /// </summary>
        private float lastClickTime = -10f;
        private float clickBetweenTime = .3f;

        #endregion

        #region --Properties--

        /// <summary>
        /// Is button pressed.
        /// </summary>
        public bool isPressed
        {
            // Stays true only from a mouseUp inside the rect until the next Repaint clears it.
            get { return m_isPressed; }
        }

        #endregion

        #region --Methods--

        /// <summary>
        /// Set dynamic font size.
        /// </summary>
        /// <param name="fontSize">Font size ratio. (0~1)</param>
        public void setDynamicFontSize(float fontSize)
        {
            // The ratio is stored even when it is not applied, so later refreshRect and
            // refreshStyle calls can reapply it.
            dynamicFontSize = fontSize;
            if (iGUIRoot.instance.dynamicFontResizing)
            {
                // Font size follows the current rect height, e.g. height 40 and ratio 0.5 give 20;
                // this is why refreshRect reapplies it after the rect changes.
                style.fontSize = Mathf.RoundToInt(rect.height * fontSize);
            }
            else if (iGUIRoot.isTouchDevice)
            {
                // A GUIStyle font size of 0 means the font's own default size.
                style.fontSize = 0;
            }
        }

        void Awake()
        {
            // Syncing lastType on load keeps the first refreshStyle from replacing the serialized
            // style.
            lastType = type;
        }

        public override List<string> getEventNames()
        {
            base.getEventNames();
            // These are the same strings draw passes to executeEvent.
            eventNames.Add("ClickDown");
            eventNames.Add("ClickUp");
            eventNames.Add("DoubleClick");
            eventNames.Add("Click");
            return eventNames;
        }

        protected override void afterInit()
        {
            // Prepares each action array that draw later passes to executeActions.
            initActions(onClick);
            initActions(onDoubleClick);
            initActions(onClickDown);
            initActions(onClickUp);
        }

        public override void onCreate()
        {
            base.onCreate();
            // Picks the style from the current type's name; refreshStyle repeats this later only
            // when type no longer matches lastType.
            style = getCopyStyle(type.ToString(), "button");
        }

        public override void refreshStyle()
        {
            if (lastType != type)
            {
                style = getCopyStyle(type.ToString(), "button");
                lastType = type;
            }
            if (style != null && style.fixedHeight > 0)
            {
                // A style with a fixed height overrides the stored height, so the element's height
                // follows the style.
                positionAndSize.height = style.fixedHeight;
            }
            setDynamicFontSize(dynamicFontSize);
        }

        public override void refreshRect()
        {
            base.refreshRect();
            setDynamicFontSize(dynamicFontSize);
        }

        /// <summary>
        /// Set button type.
        /// </summary>
        /// <param name="type">Type [Button/Image Button]</param>
        public void setType(iGUIButtonType type)
        {
            this.type = type;
            // Style first, so a new style's fixedHeight is already in positionAndSize when
            // refreshRect computes the rect.
            refreshStyle();
            refreshRect();
        }

        //Draw button.
        internal override void draw()
        {
            beforeDraw();

            // GetControlID is called in every event pass, whatever the event type, so the same
            // button receives the same ID in each pass.
            id = GUIUtility.GetControlID(buttonHash, FocusType.Passive);

            //General events for common 
            switch (e.GetTypeForControl(id))
            {
                case EventType.mouseDown:
                    if (rect.Contains(e.mousePosition))
                    {
                        m_isButtonDown = true;

                        // Capturing hotControl routes the matching drag and mouseUp events to this
                        // button even when the pointer has left the rect.
                        GUIUtility.hotControl = id;
                        //Firing onClickDown event.
                        executeEvent("ClickDown");
                        if (clickDownCallback != null) clickDownCallback(this);
                        executeActions(onClickDown);

                        // Consuming the press keeps controls drawn later in this pass from also
                        // reacting to it.
                        e.Use();
                    }
                    break;
                case EventType.MouseDrag:
                    // Only repeat buttons track drags: leaving the rect pauses repeated clicks and
                    // coming back resumes them.
                    if (isRepeat && GUIUtility.hotControl == id)
                    {
                        if (rect.Contains(e.mousePosition))
                        {
                            m_isButtonDown = true;
                        }
                        else
                        {
                            m_isButtonDown = false;
                        }
                    }
                    break;
                case EventType.mouseUp:
                    // Only a button that captured the press reacts; it releases hotControl, and
                    // click events fire only when the release is still inside the rect.
                    if (GUIUtility.hotControl == id)
                    {
                        GUIUtility.hotControl = 0;

                        if (rect.Contains(e.mousePosition))
                        {
                            m_isPressed = true;

                            if (iGUIRoot.hasTouch)
                            {
                                // On touch input a second tap fires DoubleClick, preceded by Click
                                // if fireClickEventOnDoubleClick; a single tap fires Click only
                                // when iGUIRoot.isTapped.
                                if (iGUIRoot.touch.tapCount == 2)
                                {

                                    if (fireClickEventOnDoubleClick)
                                    {
                                        //Firing onClick event.
                                        executeEvent("Click");
                                        if (clickCallback != null) clickCallback(this);
                                        executeActions(onClick);
                                    }
                                    executeEvent("DoubleClick");
                                    if (doubleClickCallback != null) doubleClickCallback(this);
                                    executeActions(onDoubleClick);

                                }
                                else if (iGUIRoot.isTapped)
                                {
                                    //Firing onClick event.
                                    executeEvent("Click");
                                    if (clickCallback != null) clickCallback(this);
                                    executeActions(onClick);
                                }
                            }
                            else
                            {
                                // With the mouse, a release more than 0.3 s after the last
                                // recorded click is a single click. Clicks at 5.0 and 5.2 give
                                // 0.2, a double click; lastClickTime then resets to -10, so a
                                // third click at 5.4 counts as single again.
                                if (Time.realtimeSinceStartup - lastClickTime > clickBetweenTime)
                                {
                                    //Firing onClick event.
                                    executeEvent("Click");
                                    if (clickCallback != null) clickCallback(this);
                                    executeActions(onClick);
                                    lastClickTime = Time.realtimeSinceStartup;
                                }
                                else
                                {
                                    lastClickTime = -10f;

                                    if (fireClickEventOnDoubleClick)
                                    {
                                        //Firing onClick event.
                                        executeEvent("Click");
                                        if (clickCallback != null) clickCallback(this);
                                        executeActions(onClick);
                                    }
                                    executeEvent("DoubleClick");
                                    if (doubleClickCallback != null) doubleClickCallback(this);
                                    executeActions(onDoubleClick);
                                }
                            }

                            //Firing onClickUp event.
                            executeEvent("ClickUp");
                            if (clickUpCallback != null) clickUpCallback(this);
                            executeActions(onClickUp);
                        }

                    }
                    // Cleared on any mouseUp, so repeat clicks stop after a release.
                    m_isButtonDown = false;
                    break;
                case EventType.Repaint:

                    // Clearing here limits isPressed to the span between a qualifying release and
                    // the next repaint.
                    m_isPressed = false;

                    style.Draw(rect, label, id);

                    //Firing onClick event.
                    if (isRepeat && m_isButtonDown)
                    {
                        executeEvent("Click");
                        if (clickCallback != null) clickCallback(this);
                        executeActions(onClick);
                    }
                    break;
            }

            base.draw();
        }

        #endregion
    }

}
