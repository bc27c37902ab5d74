/*
 * Shows one child panel at a time under a bar of tab buttons, one button per panel, and switches
 * panels when a button is clicked. onCreate sets up the styles and, for an object with no
 * children, two default panels. refreshRect recomputes the rect, refetches items and lays out the
 * content area, title bar and buttons in initItems. draw renders the bar and buttons; when a click
 * changes activePanel, it disables the old panel, enables the new one and fires the TabChange
 * event, callback and actions. titles is indexed like items, and the last* fields record settings
 * so styles are rebuilt only when one of them changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace iGUI
{
    public class iGUITabPanel : iGUIElement
    {
        /// <summary>
        /// Button contents, one per item by index; initItems appends a title built from the item's
        /// label for each item beyond the end of this list.
        /// </summary>
        public List<GUIContent> titles;
        /// <summary>
        /// Index into items of the one enabled panel; a button click sets it and draw applies the
        /// change.
        /// </summary>
        public int activePanel = 0;
        public GUIStyle style;
        public iGUITabPosition tabPosition = iGUITabPosition.Down;
        public iGUITabAlignment tabAlignment = iGUITabAlignment.Center;
        public int tabButtonSidePadding = 5;
        public int tabButtonBetweenPadding = 0;
        public iGUITabType tabType = iGUITabType.Black;
        /// <summary>
        /// Font size as a fraction of the title bar height, used only when dynamic font resizing is
        /// on; e.g. 0.4 with a 44-pixel bar gives 18.
        /// </summary>
        public float dynamicFontSize = 0;

        public GUIStyle tabLeft;
        public GUIStyle tabCenter;
        public GUIStyle tabRight;

        public iGUIAction[] onTabChange = new iGUIAction[] { };
        [System.NonSerialized][HideInInspector]
        public iGUIEventCallback tabChangeCallback = null;

        private Rect titleRect;
        /// <summary>
        /// One rect is shared by every button: its size is the largest title's, and draw moves its
        /// x along the row each frame.
        /// </summary>
        private Rect tabButtonRect = new Rect(0, 0, 0, 0);
        private float tabButtonsLeft;
        [SerializeField][HideInInspector]
        private int lastActivePanel = 0;
        [SerializeField][HideInInspector]
        private iGUITabPosition lastTabPosition;
        [SerializeField][HideInInspector]
        private iGUITabAlignment lastTabAlignment;
        [SerializeField][HideInInspector]
        private iGUITabType lastTabType;
        [SerializeField][HideInInspector]
        private int lastSidePadding;
        /// <summary>
        /// Copies of the button styles whose normal state shows the active look; they are used for
        /// the selected tab.
        /// </summary>
        private GUIStyle tabLeftActive;
        private GUIStyle tabCenterActive;
        private GUIStyle tabRightActive;

        void Awake()
        {
            // Seeding the recorded values from the current ones keeps the next refreshStyle from
            // rebuilding styles unless a setting changes afterwards.
            this.lastTabPosition = tabPosition;
            this.lastTabAlignment = tabAlignment;
            this.lastSidePadding = tabButtonSidePadding;
            this.lastTabType = this.tabType;

        }

        public override List<string> getEventNames()
        {
            // The base call's return value is unused; the eventNames field is extended and
            // returned, so TabChange comes after the base names.
            base.getEventNames();
            eventNames.Add("TabChange");
            return eventNames;
        }

        private void initStyles()
        {
            // Black points all three button styles at one copied style; the other type gets a
            // separate style for each position.
            if (tabType == iGUITabType.Black)
            {
                style = getCopyStyle("TabTitleBlack");
                tabLeft = getCopyStyle("TabGlassButton", "button");
                tabCenter = tabLeft;
                tabRight = tabLeft;
            }
            else
            {
                style = getCopyStyle("TitleBlue");
                tabLeft = getCopyStyle("TabLeft", "button");
                tabCenter = getCopyStyle("TabCenter", "button");
                tabRight = getCopyStyle("TabRight", "button");
            }

            // A bar height of 0 would leave the content area full size and the bar zero-height, so
            // 44 pixels is the fallback.
            if (style.fixedHeight == 0)
                style.fixedHeight = 44f;
        }

        public override void onCreate()
        {
            initStyles();

            // Only when all four values are approximately 0.5 are width and height raised to 1; x
            // and y stay at 0.5.
            if (Mathf.Approximately(positionAndSize.x, 0.5f)
                && Mathf.Approximately(positionAndSize.y, 0.5f)
                && Mathf.Approximately(positionAndSize.width, 0.5f)
                && Mathf.Approximately(positionAndSize.height, 0.5f))
            {
                positionAndSize.width = 1;
                positionAndSize.height = 1;
            }
            // An object without children gets two starter panels, the second of the blue glass
            // type, plus a matching title for each.
            if (this.transform.childCount == 0)
            {
                GameObject statsGo = new GameObject("1-Stats");
                iGUIPanel statsPanel = statsGo.AddComponent<iGUIPanel>();
                statsPanel.label.text = "Game Stats";
                statsGo.transform.parent = this.transform;
                GameObject settingsGo = new GameObject("2-Settings");
                iGUIPanel settingsPanel = settingsGo.AddComponent<iGUIPanel>();
                settingsPanel.label.text = "Settings";
                settingsPanel.type = iGUIPanelType.GlassPanelBlue;
                settingsGo.transform.parent = this.transform;

                titles = new List<GUIContent>();
                Texture2D icon1 = null;
                Texture2D icon2 = null;

                // Icons load only in edit mode; in play mode the titles have text and a tooltip
                // but no image.
                if (!Application.isPlaying)
                {
                    icon1 = iGUIRoot.getTexture("icons/graph");
                    icon2 = iGUIRoot.getTexture("icons/preferences");
                }

                titles.Add(new GUIContent("Stats", icon1, "Detailed Game Statistics"));
                titles.Add(new GUIContent("Settings", icon2, "Custom Game Settings"));
            }
        }

        public override void refreshStyle()
        {
            // A change in any of these four settings replaces the base styles through initStyles;
            // otherwise the existing ones are kept.
            if (this.lastTabType != this.tabType || this.lastTabPosition != this.tabPosition
                || this.lastTabAlignment != this.tabAlignment || this.lastSidePadding != this.tabButtonSidePadding)
            {
                initStyles();
                this.lastTabType = this.tabType;
                this.lastTabPosition = this.tabPosition;
                this.lastTabAlignment = this.tabAlignment;
                this.lastSidePadding = this.tabButtonSidePadding;
            }
            // Active copies are rebuilt on every call so they follow the current base styles;
            // copying active into normal makes the selected tab always show its active look.
            tabLeftActive = new GUIStyle(tabLeft);
            tabCenterActive = new GUIStyle(tabCenter);
            tabRightActive = new GUIStyle(tabRight);

            tabLeftActive.normal = tabLeftActive.active;
            tabCenterActive.normal = tabCenterActive.active;
            tabRightActive.normal = tabRightActive.active;
            setDynamicFontSize(dynamicFontSize);
        }

        public void setTabType(iGUITabType tabType)
        {
            this.tabType = tabType;
            // Setting the same type again does nothing further.
            if (this.lastTabType != this.tabType)
            {
                // refreshStyle rebuilds the styles and their active copies and records the type.
                refreshStyle();
                refreshRect();
            }
        }

        public void setTabPosition(iGUITabPosition tabPosition)
        {
            this.tabPosition = tabPosition;
            if (this.lastTabPosition != this.tabPosition)
            {
                // Recording the new value after refreshRect means a later refreshStyle sees no
                // change and keeps the current styles.
                refreshRect();
                this.lastTabPosition = this.tabPosition;
            }
        }

        public void setTabAlignment(iGUITabAlignment tabAlignment)
        {
            this.tabAlignment = tabAlignment;
            if (this.lastTabAlignment != this.tabAlignment)
            {
                refreshRect();
                this.lastTabAlignment = this.tabAlignment;
            }
        }

        public void setSidePadding(int sidePadding)
        {
            this.tabButtonSidePadding = sidePadding;
            if (this.lastSidePadding != sidePadding)
            {
                refreshRect();
                this.lastSidePadding = sidePadding;
            }
        }

        public override void refreshRect()
        {
            // Order matters: items are fetched before layout, actions are set up after it, and
            // font size comes last because it reads titleRect, which initItems sets.
            this.rect = generateRect(containerRect, positionAndSize);
            fetchItems();
            initItems();
            afterInit();
            setDynamicFontSize(dynamicFontSize);
        }

        protected override void afterInit()
        {
            initActions(this.onTabChange);
        }

        protected internal override void initItems()
        {
            Rect newRect = rect;
            if (itemCount == 0)
                return;

            // The content area loses the bar's height and moves down by it when tabs are on top;
            // e.g. rect y 0, height 300, bar 44: Up gives content y 44, height 256 and bar y 0,
            // while Down gives content y 0 and bar y 256.
            if (this.tabPosition == iGUITabPosition.Up)
                newRect.y += style.fixedHeight;
            newRect.height -= style.fixedHeight;

            if (this.tabPosition == iGUITabPosition.Up)
                titleRect = new Rect(rect.x, rect.y, rect.width, style.fixedHeight);
            else
                titleRect = new Rect(rect.x, rect.y + newRect.height, rect.width, style.fixedHeight);

            //add new GUIContent
            int si = titles.Count;
            // If there are fewer titles than items, e.g. 2 titles and 3 items, one title is built
            // from items[2]'s label text and tooltip; extra titles are kept.
            int lenssi = itemCount - si;
            for (int i = 0; i < lenssi; ++i)
                titles.Add(new GUIContent((items[si + i]).label.text, (items[si + i]).label.tooltip));

            // Reset so the loop below can take the largest title size over all items.
            this.tabButtonRect.width = 0;
            this.tabButtonRect.height = 0;

            // Variables are injected only in play mode, before the items are initialised.
            if (Application.isPlaying)
                injectVariables();
            for (int i = 0; i < itemCount; i++)
                if (items[i] != null)
                {
                    items[i].baseRect = this.rect;
                    // Each panel gets the content area beside the bar; only the one at activePanel
                    // stays enabled.
                    items[i].init(this, newRect);
                    if (activePanel == i)
                        items[i].enabled = true;
                    else
                        items[i].enabled = false;
                    items[i].isRectStatic = isRectStatic;
                    // Every title is measured with the left style, so all buttons share one width
                    // and height.
                    Vector2 textSize = tabLeft.CalcSize(titles[i]);
                    if (textSize.x > this.tabButtonRect.width)
                        this.tabButtonRect.width = textSize.x;
                    if (textSize.y > this.tabButtonRect.height)
                        this.tabButtonRect.height = textSize.y;
                }

            // The enabled panel now matches activePanel, so draw sees no pending switch.
            this.lastActivePanel = this.activePanel;

            // A fixed style height overrides the measured one, and the horizontal padding is added
            // to the width once.
            if (tabLeft.fixedHeight > 0)
                this.tabButtonRect.height = tabLeft.fixedHeight;
            this.tabButtonRect.width += tabLeft.padding.left + tabLeft.padding.right;

            switch (tabAlignment)
            {
                case iGUITabAlignment.Center:
                    // Centre ignores side padding; e.g. rect x 0, width 400, three 100-wide
                    // buttons and gaps of 10: (400 - 300 - 20) * 0.5 = 40.
                    this.tabButtonsLeft = rect.x + (rect.width - (tabButtonRect.width * itemCount) - tabButtonBetweenPadding * (itemCount - 1)) * 0.5f;
                    break;
                case iGUITabAlignment.Left:
                    this.tabButtonsLeft = rect.x + tabButtonSidePadding;
                    break;
                case iGUITabAlignment.Right:
                    // Right alignment leaves the side padding between the last button and the
                    // rect's right edge.
                    this.tabButtonsLeft = rect.x + (rect.width - (tabButtonRect.width * itemCount) - tabButtonBetweenPadding * (itemCount - 1) - tabButtonSidePadding);
                    break;
            }
            // Buttons are centred vertically in the bar; e.g. a 44 bar and a 30 button put them 7
            // below the bar's top.
            this.tabButtonRect.y = titleRect.y + (style.fixedHeight - this.tabButtonRect.height) * 0.5f;
        }

        internal override void draw()
        {
            // With no items nothing is drawn, not even the base element.
            if (itemCount == 0)
                return;
            beforeDraw();
            GUI.Box(titleRect, "", style);

            // x is reset each frame because the loop below advances it by one button width plus
            // the gap for each tab.
            tabButtonRect.x = tabButtonsLeft;
            // The caller's GUI.enabled is saved so passive items' buttons can be disabled and the
            // state restored after the row.
            bool isGUIEnable = GUI.enabled;
            for (int i = 0; i < itemCount; i++)
            {
                if (items[i].passive)
                    GUI.enabled = false;
                else
                    GUI.enabled = isGUIEnable;
                // The first tab uses the left style, the last the right style and any others the
                // centre style; a single tab is drawn with the left style.
                if (i == 0)
                {
                    // The selected tab is drawn with its active style, and its click result is
                    // ignored.
                    if (activePanel == i)
                        GUI.Button(tabButtonRect, titles[i], tabLeftActive);
                    else
                    {
                        if (GUI.Button(tabButtonRect, titles[i], tabLeft))
                        {
                            activePanel = i;
                        }
                    }
                }
                else if (i == itemCount - 1)
                {
                    tabButtonRect.x += tabButtonRect.width + tabButtonBetweenPadding;
                    if (activePanel == i)
                        GUI.Button(tabButtonRect, titles[i], tabRightActive);
                    else
                    {
                        if (GUI.Button(tabButtonRect, titles[i], tabRight))
                        {
                            activePanel = i;
                        }
                    }
                }
                else
                {
                    tabButtonRect.x += tabButtonRect.width + tabButtonBetweenPadding;
                    if (activePanel == i)
                        GUI.Button(tabButtonRect, titles[i], tabCenterActive);
                    else
                    {
                        if (GUI.Button(tabButtonRect, titles[i], tabCenter))
                        {
                            activePanel = i;
                        }
                    }
                }
            }
            GUI.enabled = isGUIEnable;
            // A click only changes activePanel; the panels are switched here, after the row is
            // drawn, followed by the event, callback and actions; a thrown exception is logged and
            // skips the steps after it.
            if (lastActivePanel != activePanel)
            {
                try
                {
                    items[lastActivePanel].setEnabled(false);
                    items[activePanel].setEnabled(true);
                    executeEvent("TabChange");
                    if (tabChangeCallback != null)
                        tabChangeCallback(this);
                    executeActions(this.onTabChange);
                }
                catch (System.Exception exception)
                {
                    Debug.LogError(exception);
                }
                // Set whether or not a handler threw, so the switch does not run again on the
                // next draw.
                lastActivePanel = activePanel;
            }
            drawItems();
            base.draw();
        }


        public iGUIPanel newPanel(GUIContent buttonTitle)
        {
            // The panel starts disabled and becomes the last child; refreshRect then enables it
            // only if it sits at activePanel.
            GameObject panelObject = new GameObject();
            iGUIPanel panel = panelObject.AddComponent<iGUIPanel>();
            panel.enabled = false;
            panel.positionAndSize = new Rect(0.5f, 0.5f, 1, 1);
            panel.onCreate();
            panel.transform.parent = this.transform;
            // The name is set after parenting, so the count includes the new panel; e.g. a third
            // child becomes 3- Panel.
            panel.name = this.transform.GetChildCount().ToString() + "- Panel";
            // Adding the title before refreshRect keeps titles aligned with items; otherwise
            // initItems would build one from the panel's label.
            titles.Add(buttonTitle);
            refreshRect();
            return panel;
        }

        public iGUIPanel newPanel(string buttonTitle)
        {
            return newPanel(new GUIContent(buttonTitle));
        }

        public iGUIPanel newPanel(string buttonTitle, Texture icon)
        {
            return newPanel(new GUIContent(buttonTitle, icon));
        }

        public bool removePanel(iGUIElement element)
        {
            bool found = false;
            int index = 0;
            int currentIndex = 0;
            // Scans every item; if the element appears more than once, the last index wins.
            foreach (iGUIElement child in items)
            {
                if (child == element)
                {
                    found = true;
                    index = currentIndex;
                }
                currentIndex++;
            }
            if (found)
            {
                // The title at the same index is removed so the two lists stay aligned before the
                // layout is rebuilt.
                DestroyImmediate(element.gameObject);
                titles.RemoveAt(index);
                refreshRect();
                // Removing the selected tab selects the one before it and fires the change; e.g.
                // with tabs A, B, C and C selected, removing C selects B. When the removed tab was
                // first, activePanel stays 0 and points at the former second tab.
                if (activePanel == index && index > 0)
                { //if current panel, make new panel before
                    // After the last tab is removed, the old index equals itemCount and is out of
                    // range, so that panel is not touched.
                    if (activePanel != itemCount)
                        items[activePanel].enabled = false;
                    activePanel--;
                    items[activePanel].setEnabled(true);
                    executeEvent("TabChange");
                    if (tabChangeCallback != null)
                        tabChangeCallback(this);
                    executeActions(this.onTabChange);
                }
                // A selection after the removed tab moves back one to keep the same panel; e.g.
                // with C selected at 2, removing A gives 1.
                if (activePanel > index)
                { //if behind current panel, reduce to point to the right panel
                    if (activePanel != itemCount)
                        items[activePanel].enabled = false;
                    activePanel--;
                    items[activePanel].enabled = true;
                }
                lastActivePanel = activePanel;
                return true;
            }
            // Nothing is destroyed or refreshed when the element is not among the items.
            return false;
        }

        public void setDynamicFontSize(float fontSize)
        {

            dynamicFontSize = fontSize;
            // With resizing on, every style gets the bar height times the fraction, rounded; on
            // touch devices without resizing, size 0 falls back to the font's default size;
            // otherwise the sizes stay as they are.
            if (iGUIRoot.instance.dynamicFontResizing)
            {
                tabLeft.fontSize = Mathf.RoundToInt(titleRect.height * fontSize);
                tabCenter.fontSize = tabLeft.fontSize;
                tabRight.fontSize = tabLeft.fontSize;
                tabLeftActive.fontSize = tabLeft.fontSize;
                tabCenterActive.fontSize = tabLeft.fontSize;
                tabRightActive.fontSize = tabLeft.fontSize;
            }
            else if (iGUIRoot.isTouchDevice)
            {
                tabLeft.fontSize = 0;
                tabCenter.fontSize = 0;
                tabRight.fontSize = 0;
                tabLeftActive.fontSize = 0;
                tabCenterActive.fontSize = 0;
                tabRightActive.fontSize = 0;
            }
        }
    }
}
