using System;
using UnityEngine;
using System.Collections.Generic;

namespace iGUI
{
    /// <summary>
    /// iGUI checkbox group class.
    /// </summary>
    public class iGUICheckboxGroup : iGUIElement
    {
        #region --Members--

        /// <summary>
        /// iGUI checkbox group GUI style.
        /// </summary>
        [SerializeField]
        public GUIStyle style;

        /// <summary>
        /// iGUI checkbox group label style.
        /// </summary>
        [SerializeField]
        public GUIStyle labelStyle;

        /// <summary>
        /// Label width. (percent of width or fixed width.)
        /// </summary>
        [SerializeField]
        public float labelWidth = 0.4f;

        /// <summary>
        /// Actions for value change.
        /// </summary>
        [SerializeField]
        public iGUIAction[] onValueChange = new iGUIAction[0];

        /// <summary>
        /// Group is read only;
        /// </summary>
        [SerializeField]
        public bool readOnly = false;

        /// <summary>
        /// Group has only one option can be selected.
        /// </summary>
        [SerializeField]
        public bool isSingleSelect = false;

        /// <summary>
        /// Options to display in group.
        /// </summary>
        [SerializeField]
        public List<GUIContent> optionList = new List<GUIContent>();

        [HideInInspector]
        [SerializeField]
        private List<string> options = new List<string>();

        [HideInInspector]
        [SerializeField]
        private bool isOptionsCopied = false;

        /// <summary>
        /// Values of group. (True/False corresponding to options.)
        /// </summary>
        [SerializeField]
        public List<bool> values = new List<bool>();

        /// <summary>
        /// Layout style.
        /// </summary>
        [SerializeField]
        public iGUICheckboxLayout layout = iGUICheckboxLayout.Vertical;

        /// <summary>
        /// Checkbox group type.
        /// </summary>
        [SerializeField]
        public iGUICheckboxType type = iGUICheckboxType.Toggle;

        /// <summary>
        /// Dynamic font size.
        /// </summary>
        [SerializeField]
        public float labelDynamicFontSize = 0;
        [SerializeField]
        public float optionDynamicFontSize = 0;

        /// <summary>
        /// Checkbox group value change callback.
        /// </summary>
        [NonSerialized]
        [HideInInspector]
        public iGUIEventCallback valueChangeCallback = null;

        private Rect unitRect, labelRect, groupRect;
        private int optionCount;
        private bool newValue;
        private bool hasLabel = false;
        private int m_selectedIndex = -1;
        private List<int> m_selectedIndexes = new List<int>();

        [HideInInspector]
        [SerializeField]
        private iGUICheckboxType lastType;

        #endregion

        #region --Properties--

        /// <summary>
        /// The first selected option index.
        /// </summary>
        public int selectedIndex { get { return m_selectedIndex; } }

        /// <summary>
        /// The selected option indexes.
        /// </summary>
        public List<int> selectedIndexes { get { return m_selectedIndexes; } }

        /// <summary>
        /// The selected options.
        /// </summary>
        public List<GUIContent> selectedOptions
        {
            // A new list is built on each read, in the order of selectedIndexes.
            get
            {
                List<GUIContent> selectedOptions = new List<GUIContent>();
                foreach (int i in m_selectedIndexes)
                {
                    selectedOptions.Add(optionList[i]);
                }
                return selectedOptions;
            }
        }

        #endregion

        #region --Methods--

        void Awake()
        {
            lastType = type;
        }

        public override List<string> getEventNames()
        {
            base.getEventNames();
            eventNames.Add("ValueChange");
            return eventNames;
        }

        public override void onCreate()
        {
            base.onCreate();

            // Styles are copies so that changing a font size here does not change the shared skin
            // style.
            labelStyle = getCopyStyle("label");
            style = getCopyStyle(type.ToString(), "toggle");

            // A new element still at the default of 0.5 for position and size is made to fill the
            // whole width and height instead.
            if (Mathf.Approximately(positionAndSize.x, 0.5f) && Mathf.Approximately(positionAndSize.y, 0.5f) &&
                Mathf.Approximately(positionAndSize.width, 0.5f) && Mathf.Approximately(positionAndSize.height, 0.5f))
            {
                positionAndSize.width = 1;
                positionAndSize.height = 1;
            }

            // Three placeholder options are added only in the editor and only to an empty list;
            // marking them as copied stops refreshRect from appending the hidden options too.
            if (!Application.isPlaying && optionList.Count == 0)
            {
                optionList.Add(new GUIContent("Option1"));
                optionList.Add(new GUIContent("Option2"));
                optionList.Add(new GUIContent("Option3"));
                isOptionsCopied = true;
            }
        }

        /// <summary>
        /// Set space between left and right.
        /// </summary>
        /// <param name="labelWidth">Percentage of space in relation to the size of Toggle group.</param>
        public void setLabelWidth(float labelWidth)
        {
            this.labelWidth = labelWidth;
            refreshRect();
        }

        public override void refreshStyle()
        {
            if (lastType != type)
            {
                style = getCopyStyle(type.ToString(), "toggle");
                lastType = type;
                // The font sizes are applied again because the new style copy carries its own font
                // size.
                setDynamicFontSize(labelDynamicFontSize, optionDynamicFontSize);
            }
        }

        /// <summary>
        /// Set toggle group type.
        /// </summary>
        /// <param name="type">Type [Toggle/Radio Button/Image Radio Button]</param>
        public void setType(iGUICheckboxType type)
        {
            this.type = type;
            refreshStyle();
            refreshRect();
        }

        /// <summary>
        /// Set Layout.
        /// </summary>
        /// <param name="layout">Layout [Horizontal/Vertical]</param>
        public void setLayout(iGUICheckboxLayout layout)
        {
            this.layout = layout;
            refreshRect();
        }

        public override void refreshRect()
        {

            // Options stored in the hidden string list are copied once into optionList, in the
            // editor only; the flag stops them from being added again on every refresh.
            if (!isOptionsCopied && !Application.isPlaying)
            {
                foreach (string option in options)
                {
                    optionList.Add(new GUIContent(option));
                }
                isOptionsCopied = true;
            }

            base.refreshRect();


            if (labelWidth > 0)
            {
                hasLabel = true;
                labelRect = rect;
                groupRect = rect;
                float labelPixelWidth = labelWidth;
                // A labelWidth of 1 or less is a fraction of the element's width, above 1 it is a
                // pixel width. For a 300 px wide group, 0.4 gives a 120 px label and 150 gives 150
                // px.
                if (labelWidth <= 1)
                {
                    labelPixelWidth = rect.width * labelWidth;
                }
                int newWidth = Mathf.RoundToInt(labelPixelWidth);
                labelRect.width = newWidth;
                // The options fill what the label leaves; with a 300 px group and a 120 px label
                // they get 180 px starting 120 px to the right.
                groupRect.width -= newWidth;
                labelRect.height = style.fixedHeight;
                // Centres a label of root label height on the option row: with a 20 px fixed
                // height and a 30 px label height, the label moves up 5 px.
                labelRect.y -= (iGUIRoot.labelHeight - labelRect.height) * 0.5f;
                labelRect.height = iGUIRoot.labelHeight;
                groupRect.x += newWidth;
            }
            else
            {
                // A labelWidth of 0 or less gives the options the whole rect and draws no label.
                hasLabel = false;
                groupRect = rect;
            }

            if (optionList == null)
            {
                optionList = new List<GUIContent>();
            }

            if (values == null)
            {
                values = new List<bool>();
            }

            optionCount = optionList.Count;

            unitRect = groupRect;
            if (layout == iGUICheckboxLayout.Horizontal)
            {
                // Each option gets an equal share along the layout direction; 3 options in 180 px
                // get 60 px each.
                unitRect.width = groupRect.width / optionCount;
            }
            else
            {
                unitRect.height = groupRect.height / optionCount;
            }

            setDynamicFontSize(labelDynamicFontSize, optionDynamicFontSize);

            // values is padded with false or trimmed from the end so that it has exactly one entry
            // per option, which draw relies on when indexing both lists.
            if (values.Count != optionCount)
            {
                int addNum = optionCount - values.Count;
                if (addNum > 0)
                {
                    for (int i = 0; i < addNum; i++)
                    {
                        values.Add(false);
                    }
                }
                else if (addNum < 0)
                {
                    for (int i = 0; i < -addNum; i++)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                }
            }

            // The selected indexes are rebuilt from values, so they come out in ascending order
            // after every refresh, whatever order they were selected in.
            m_selectedIndexes.Clear();
            int k = 0;
            foreach (bool value in values)
            {
                if (value) m_selectedIndexes.Add(k);
                k++;
            }

            // The current selectedIndex is kept while it is still selected; otherwise the lowest
            // selected index takes over, or -1 when nothing is selected.
            if (!m_selectedIndexes.Contains(m_selectedIndex))
            {
                if (m_selectedIndexes.Count > 0)
                {
                    m_selectedIndex = m_selectedIndexes[0];
                }
                else
                {
                    m_selectedIndex = -1;
                }
            }


            // The base refresh runs a second time after the option layout has been updated.
            base.refreshRect();
        }

        protected override void afterInit()
        {
            initActions(onValueChange);
        }

        //Update selected values.
        private void updateSelect(int i)
        {
            if (isSingleSelect)
            {
                // In a single-select group, only turning an option on counts; clicking the option
                // already on, or trying to turn it off, changes nothing, so one option stays
                // selected once any is chosen.
                if (newValue && newValue != values[i])//If single select group value is changed.
                {
                    // All values are cleared before the new one is set, so at most one value is
                    // true afterwards.
                    for (int j = 0; j < optionCount; j++)
                    {
                        values[j] = false;
                    }
                    m_selectedIndexes.Clear();
                    m_selectedIndexes.Add(i);
                    m_selectedIndex = i;
                    values[i] = true;
                    //Firing onValueChange event
                    executeEvent("ValueChange");
                    if (valueChangeCallback != null) valueChangeCallback(this);
                    executeActions(onValueChange);
                }
            }
            else if (newValue != values[i])
            {
                values[i] = newValue;
                if (newValue) //Add new select.
                {
                    m_selectedIndexes.Add(i);
                    // The most recent selection becomes the first selected index, even though
                    // selectedIndexes keeps selection order.
                    m_selectedIndex = i;
                }
                else //Remove select.
                {
                    m_selectedIndexes.Remove(i);
                    // After a deselect, the first index still in the list takes over as
                    // selectedIndex, or -1 when none is left.
                    if (m_selectedIndexes.Count > 0)
                    {
                        m_selectedIndex = m_selectedIndexes[0];
                    }
                    else
                    {
                        m_selectedIndex = -1;
                    }
                }
                //Firing onValueChange event
                executeEvent("ValueChange");
                if (valueChangeCallback != null) valueChangeCallback(this);
                executeActions(onValueChange);
            }
        }

        internal override void draw()
        {
            beforeDraw();

            if (hasLabel) GUI.Label(labelRect, label, labelStyle);

            if (layout == iGUICheckboxLayout.Horizontal)
            {
                // The unit rect is moved back to the group's start on every draw, since the loop
                // shifts it by one unit per option.
                unitRect.x = groupRect.x;
                for (int i = 0; i < optionCount; i++)
                {
                    // The toggle reads the stored value and returns the clicked state; a read-only
                    // group draws its toggles but never stores a change.
                    newValue = GUI.Toggle(unitRect, values[i], optionList[i], style);
                    // updateSelect reads newValue, so it must run right after the toggle call for
                    // the same index.
                    if (!readOnly) updateSelect(i);
                    unitRect.x += unitRect.width;
                }
            }
            else
            {
                unitRect.y = groupRect.y;
                for (int i = 0; i < optionCount; i++)
                {
                    newValue = GUI.Toggle(unitRect, values[i], optionList[i], style);
                    if (!readOnly) updateSelect(i);
                    unitRect.y += unitRect.height;
                }
            }

            base.draw();
        }

        #region Option Actions

        /// <summary>
        /// Add an option.
        /// </summary>
        /// <param name="option">New option label.</param>
        /// <returns>New option index.</returns>
        public int addOption(string option)
        {
            optionList.Add(new GUIContent(option));
            // Every add and insert changes both lists together and refreshes, so the selection
            // state is rebuilt right away.
            values.Add(false);
            refreshRect();
            return optionList.Count - 1;
        }

        /// <summary>
        /// Add an option with specified icon and text.
        /// </summary>
        /// <param name="option">New option with icon and text.</param>
        /// <returns>New option index.</returns>
        public int addOption(GUIContent option)
        {
            optionList.Add(option);
            values.Add(false);
            refreshRect();
            return optionList.Count - 1;
        }

        /// <summary>
        /// Add an option.
        /// </summary>
        /// <param name="option">New option label.</param>
        /// <returns>New option index.</returns>
        public int addOption(string option, bool value)
        {
            optionList.Add(new GUIContent(option));
            values.Add(value);
            refreshRect();
            return optionList.Count - 1;
        }

        /// <summary>
        /// Add an option with specified icon and text.
        /// </summary>
        /// <param name="option">New option with icon and text.</param>
        /// <returns>New option index.</returns>
        public int addOption(GUIContent option, bool value)
        {
            optionList.Add(option);
            values.Add(value);
            refreshRect();
            return optionList.Count - 1;
        }

        /// <summary>
        /// Remove the specified option.
        /// </summary>
        /// <param name="index">Option index.</param>
        /// <returns>Removed option with icon and text.</returns>
        public GUIContent removeOption(int index)
        {
            // Returns null for an index past the end without changing anything.
            if (index >= optionList.Count)
            {
                return null;
            }
            else
            {
                GUIContent removedOption = optionList[index];
                optionList.RemoveAt(index);
                // Options and values are removed at the same index so that they stay paired.
                values.RemoveAt(index);
                refreshRect();
                return removedOption;
            }
        }

        /// <summary>
        /// Remove the specified option.
        /// </summary>
        /// <param name="option">Option label.</param>
        /// <returns>True if the option is found and removed, false otherwise.</returns>
        public bool removeOption(string option)
        {
            int i = 0;
            foreach (GUIContent o in optionList)
            {
                if (o.text == option)
                {
                    // The list is changed and the method returns at once, so the loop never goes
                    // on over the changed list; only the first option with a matching text is
                    // removed.
                    optionList.Remove(o);
                    values.RemoveAt(i);
                    refreshRect();
                    return true;
                }
                i++;
            }
            return false;
        }

        /// <summary>
        /// Remove all options.
        /// </summary>
        public void removeAll()
        {
            optionList.Clear();
            values.Clear();
            refreshRect();
        }

        /// <summary>
        /// Insert an option to the specified position.
        /// </summary>
        /// <param name="index">Insert position index.</param>
        /// <param name="option">New option.</param>
        public void insertOption(int index, string option)
        {
            optionList.Insert(index, new GUIContent(option));
            values.Insert(index, false);
            refreshRect();
        }

        /// <summary>
        /// Insert an option to the specified position.
        /// </summary>
        /// <param name="index">Insert position index.</param>
        /// <param name="option">New option.</param>
        public void insertOption(int index, GUIContent option)
        {
            optionList.Insert(index, option);
            values.Insert(index, false);
            refreshRect();
        }

        /// <summary>
        /// Insert an option to the specified position.
        /// </summary>
        /// <param name="index">Insert position index.</param>
        /// <param name="option">New option.</param>
        public void insertOption(int index, string option, bool value)
        {
            optionList.Insert(index, new GUIContent(option));
            values.Insert(index, value);
            refreshRect();
        }

        /// <summary>
        /// Insert an option to the specified position.
        /// </summary>
        /// <param name="index">Insert position index.</param>
        /// <param name="option">New option.</param>
        public void insertOption(int index, GUIContent option, bool value)
        {
            optionList.Insert(index, option);
            values.Insert(index, value);
            refreshRect();
        }

        #endregion

        /// <summary>
        /// Set dynamic font size.
        /// </summary>
        /// <param name="labelFontSize">Label font size ratio. (0~1)</param>
        /// <param name="optionFontSize">Option font size ratio. (0~1)</param>
        public void setDynamicFontSize(float labelFontSize, float optionFontSize)
        {
            labelDynamicFontSize = labelFontSize;
            optionDynamicFontSize = optionFontSize;
            if (iGUIRoot.instance.dynamicFontResizing)
            {
                // Both fonts scale with the group's full height; a 100 px high group with ratios
                // 0.2 and 0.15 gets a 20 px label font and a 15 px option font.
                labelStyle.fontSize = Mathf.RoundToInt(rect.height * labelFontSize);
                style.fontSize = Mathf.RoundToInt(rect.height * optionFontSize);
            }
            else if (iGUIRoot.isTouchDevice)
            {
                labelStyle.fontSize = 0;
                style.fontSize = 0;
            }
        }

        #endregion
    }

}
