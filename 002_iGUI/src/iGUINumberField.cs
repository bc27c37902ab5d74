/*
 * An immediate-mode numeric text field with an optional label that keeps a float value in sync
 * with the typed text. Each draw renders the label and field, strips spaces and one leading zero,
 * and parses the text against minValue, maxValue and the decimal rules. If the text does not
 * validate, it reverts to the text from the start of the frame. When the parsed value changes,
 * ValueChange fires through the event name, the callback and the action list. Focus is compared
 * across frames to fire Focus and Blur, and Return fires EnterKey. On some touch devices the field
 * is drawn as a button that opens a numeric keyboard, and the keyboard text is read back each
 * frame until it reports done.
 */
using UnityEngine;
using System.Collections.Generic;

namespace iGUI
{
public class iGUINumberField : iGUIElement
{
    
    public GUIStyle style;

    public GUIStyle labelStyle;

    /// <summary>
    /// Persists across frames and changes only when the text parses to an in-range number or is
    /// empty.
    /// </summary>
    private float newValue;
    private Rect labelRect, textboxRect;
    /// <summary>
    /// The value at the end of the last draw. A difference at the next draw means value was changed
    /// from outside, so the text is regenerated.
    /// </summary>
    private float lastValue;

    public iGUIAction[] onFocus = new iGUIAction[0];
    public iGUIAction[] onBlur = new iGUIAction[0];
    public iGUIAction[] onEnterKey = new iGUIAction[0];
    public iGUIAction[] onValueChange = new iGUIAction[0];

    [System.NonSerialized]
    [HideInInspector]
    public iGUIEventCallback focusCallback = null;
    [System.NonSerialized]
    [HideInInspector]
    public iGUIEventCallback blurCallback = null;
    [System.NonSerialized]
    [HideInInspector]
    public iGUIEventCallback enterKeyCallback = null;
    [System.NonSerialized]
    [HideInInspector]
    public iGUIEventCallback valueChangeCallback = null;

    public float labelWidth = 0.4f;
    public bool readOnly = false;
    public float value = 0;
    /// <summary>
    /// A value of zero or less means no length limit is passed to the text field.
    /// </summary>
    public int maxLength = -1;
    public float maxValue = 32000;
    public float minValue = -32000;
    public bool allowDecimals = true;
    public string format = "0.00";
    public float labelDynamicFontSize = 0;
    public float dynamicFontSize = 0;

    private string strValue = "";
    private string originalStrValue="";
    private bool hasLabel = false;
    private bool isEditMode = false;
    private bool lastHasFocus = false;

    /// <summary>
    /// Computed by setFormat. For "0.00" it is length 4 minus dot index 1, which gives 3. Draw
    /// compares this against the text's length minus its dot index, so it counts the digits after
    /// the dot plus one.
    /// </summary>
    private int decimalPlaces = 0;
    private bool isTouchDevice = false;


    private void Start() {
        // True only when iGUIRoot reports touch, outside the editor and not on Android. Android
        // therefore takes the plain text-field path in draw.
        this.isTouchDevice = iGUIRoot.isTouchDevice && !Application.isEditor && Application.platform != RuntimePlatform.Android;
    }

    public override List<string> getEventNames() {
        // The base call fills eventNames, and the four field events are appended after the base
        // ones.
        base.getEventNames();
        eventNames.Add("Focus");
        eventNames.Add("Blur");
        eventNames.Add("EnterKey");
        eventNames.Add("ValueChange");
        return eventNames;
    }

    public void setLabelWidth(float labelWidth) {
        this.labelWidth = labelWidth;
        refreshRect();
    }

    public override void refreshStyle()
    {
		// A style with a fixed height overrides the element's own height.
		if(style != null && style.fixedHeight > 0f)
		{
			this.positionAndSize.height = style.fixedHeight;
		}
		if(!allowDecimals)
		{
			format = "0";
		}
		setDynamicFontSize(labelDynamicFontSize, dynamicFontSize);
    }

    public override void onCreate()
    {
        style = getCopyStyle("textField");
        labelStyle = getCopyStyle("label");

        // When all four positionAndSize values are 0.5, width and height are set to 1.
        if(Mathf.Approximately(this.positionAndSize.x, 0.5f) && Mathf.Approximately(this.positionAndSize.y, 0.5f) && Mathf.Approximately(this.positionAndSize.width, 0.5f) && Mathf.Approximately(this.positionAndSize.height, 0.5f))
		{
			positionAndSize.width = 1;
			positionAndSize.height = 1;
		}
    }

    public override void refreshRect() {
        base.refreshRect();

        if (labelWidth > 0) {
            hasLabel = true;
            labelRect = rect;
            textboxRect = rect;
            float labelW = labelWidth;
            // A labelWidth up to 1 is a fraction of the rect width, and a larger value is pixels.
            // For example, 0.4 of a 250 px rect gives a 100 px label, and the text box takes the
            // remaining 150 px starting 100 px to the right.
            if (labelWidth <= 1)
            {
                labelW = rect.width * labelWidth;
            }
            int newLabelWidth = (int)Mathf.RoundToInt(labelW);

            labelRect.width = newLabelWidth;
            textboxRect.width -= newLabelWidth;
            textboxRect.x += newLabelWidth;

            // The label is set to iGUIRoot.labelHeight and shifted so it stays vertically centred
            // on the rect.
            labelRect.y -= (iGUIRoot.labelHeight - labelRect.height) * 0.5f;
            labelRect.height = iGUIRoot.labelHeight;
        } else {
            hasLabel = false;
            textboxRect = rect;
        }

        setDynamicFontSize(labelDynamicFontSize, dynamicFontSize);
    }

    protected override void afterInit()
    {
        initActions(onFocus);
        initActions(onBlur);
        initActions(onEnterKey);
        initActions(onValueChange);

        strValue = value.ToString(format);
        originalStrValue = strValue;
        // setFormat computes decimalPlaces, which the decimal validation in draw relies on.
        setFormat(format);
        lastValue = value;
    }

    /// <summary>
    /// On the touch path this also enters edit mode and opens the keyboard with the current text.
    /// </summary>
    public void focus() {
        GUI.FocusControl(variableName);
        if (isTouchDevice) {
            isEditMode = true;
            iGUIRoot.openiPhoneNumericKeyboard(strValue);
        }
    }

    public void unFocus() {
        GUI.FocusControl("");
    }

    public bool hasFocus() {
        // Focus is matched by control name, which draw assigns with
        // SetNextControlName(variableName).
        return GUI.GetNameOfFocusedControl().Equals(variableName);
    }

    internal override void draw()
    {
        beforeDraw();

        if (lastValue != value) {
            strValue = value.ToString(format);
        }

        // This snapshot is what the field falls back to when this frame's edit fails validation.
        originalStrValue = strValue;

        //check readonly property
        if (iGUIRoot.isTouchDevice)
        {
            if (readOnly)
            {
                if (hasLabel)
                {
                    GUI.Label(labelRect, label, labelStyle);
                }

                GUI.Label(textboxRect, strValue, style);
                base.draw();
                return;
            }
        }
        else if (readOnly)
        {
            if (hasLabel)
            {
                GUI.Label(labelRect, label, labelStyle);
            }
            GUI.TextField(textboxRect, strValue, style); 
            base.draw();
            return;
        }

        bool currentHasFocus = hasFocus();

        if (!isTouchDevice) {
            // Reject unwanted characters on PC
            if (allowDecimals) {
                if (currentHasFocus && e.isKey) {
                    // Letters and commas are consumed before the text field sees them, and integer
                    // mode also consumes the dot. Other characters pass through and are left to
                    // parsing.
                    if ((e.character >= 'a' && e.character <= 'z') || (e.character >= 'A' && e.character <= 'Z') || e.character == ',') {
                        e.Use();
                    }
                }
            } else {
                if (currentHasFocus && e.isKey) {
                    if ((e.character >= 'a' && e.character <= 'z') || (e.character >= 'A' && e.character <= 'Z') || e.character == ',' || e.character == '.') {
                        e.Use();
                    }
                }
            }

        } else {
            // Outside edit mode the field is a button, and a tap opens the keyboard.
            if(!isEditMode) {
                if (hasLabel)
                {
                    GUI.Label(labelRect, label, labelStyle);
                }

                if (GUI.Button(textboxRect, strValue, style) && iGUIRoot.isTapped) {
                    isEditMode = true;
                    iGUIRoot.openiPhoneNumericKeyboard(strValue);
                }

                base.draw();
                return;
            } else {
                // In edit mode, the keyboard text replaces the field text each frame. Once the
                // keyboard is done, the text reverts to the formatted value.
                if (iGUIRoot.isiPhoneKeyboardDone) {
                    isEditMode = false;
                    strValue = value.ToString(format);
                } else {
                    strValue = iGUIRoot.iPhoneKeyboardText;
                }
            }
        }
        
        //do base components
        if (hasLabel)
        {
            GUI.Label(labelRect, label, labelStyle);
        }

        // The name must be set right before the TextField call so that hasFocus can match this
        // control.
        GUI.SetNextControlName(variableName);
        iGUIRoot.useLayout = true;
        if (maxLength > 0) {
            strValue = GUI.TextField(textboxRect, strValue, maxLength, style);
        } else {
            strValue = GUI.TextField(textboxRect, strValue, style);
        }

        //remove white spaces
        strValue = strValue.Replace(" ", "");

        //remove leading 0s
        if (strValue.StartsWith("00")) {
            strValue = strValue.Remove(0, 1);
        }

        //validate string value
        if (strValue == "" || strValue == "-") {
            newValue = 0;
        } else if (!allowDecimals) { //integer values within the allowed range, no decimals
            int i;
            if (int.TryParse(strValue, out i)) {
                if (i >= minValue && i <= maxValue) {
                    newValue = i;
                    //normalize the text, removing the leading 0s
                    strValue = newValue.ToString();
                } else {
                    strValue = originalStrValue;
                }
            } else {
                strValue = originalStrValue;
            }

        } else { //normal floating point values, which show 2 decimal points by default (100.99)
            float f;
            int dotIndex = strValue.IndexOf('.');
            // With "0.00", decimalPlaces is 3. "1.23" passes because length 4 minus dot index 1 is
            // 3, while "1.234" gives 4 and is rejected. Any comma after the first character also
            // rejects the text.
            if (strValue.IndexOf(',') < 1 && (dotIndex < 0 || strValue.Length - dotIndex <= decimalPlaces) && float.TryParse(strValue, out f)) {
                if (f >= minValue && f <= maxValue) {
                    newValue = f;
                } else {
                    strValue = originalStrValue;
                }
            } else {
                strValue = originalStrValue;
            }
        }

        if (isEditMode) {
            // The cleaned text is written back so the keyboard shows what the field accepted.
            iGUIRoot.iPhoneKeyboardText = strValue;
        }
        
        // Events fire only when the parsed value differs from the current value.
        if (newValue != value) {
            value = newValue;
            executeEvent("ValueChange");
            if(valueChangeCallback != null){valueChangeCallback(this);}
            executeActions(onValueChange);
        }

        //detect enter key
        if (currentHasFocus && e != null && e.type == EventType.KeyUp && e.keyCode == KeyCode.Return) {
            unFocus();
            executeEvent("EnterKey");
            if(enterKeyCallback != null){enterKeyCallback(this);}
            executeActions(onEnterKey);
        }

        //detect blur and focus events
        if (lastHasFocus && !currentHasFocus) {
            // On blur the text is reformatted, so "3.5" is shown as "3.50" with the default
            // format.
            strValue = value.ToString(format);
            executeEvent("Blur");
            if(blurCallback != null){blurCallback(this);}
            executeActions(onBlur);
        } else if (currentHasFocus && !lastHasFocus) {
            executeEvent("Focus");
            if(focusCallback != null){focusCallback(this);}
            executeActions(onFocus);
        }
        lastHasFocus = currentHasFocus;

        //enforce edit mode on ios and android devices
        if (isEditMode && !currentHasFocus) {
            focus();
        }

        lastValue = value;

        base.draw();
    }

    public void setFormat(string format) {
        this.format = format;

        if (allowDecimals) {
            int strLength = format.Length;
            int indexOfDot = format.IndexOf('.');
            decimalPlaces = strLength - indexOfDot;
        } else {
            decimalPlaces = 0;
        }
    }

    /// <summary>
    /// With dynamic resizing, font sizes are fractions of the rect height, so height 40 and 0.5
    /// gives 20. Otherwise, touch devices reset both sizes to 0, which uses the font's default
    /// size.
    /// </summary>
    public void setDynamicFontSize(float labelFontSize, float fontSize)
    {
        labelDynamicFontSize = labelFontSize;
        dynamicFontSize = fontSize;
        if (iGUIRoot.instance.dynamicFontResizing)
        {
            labelStyle.fontSize = Mathf.RoundToInt(this.rect.height * labelFontSize);
            style.fontSize = Mathf.RoundToInt(this.rect.height * fontSize);
        }
        else if (iGUIRoot.isTouchDevice)
        {
            style.fontSize = 0;
            labelStyle.fontSize = 0;
        }
    }

    /// <summary>
    /// Fires ValueChange even if the value is unchanged. The text is not updated here: the next
    /// draw sees lastValue differ and reformats it.
    /// </summary>
    public void setValue(float value) {
        this.value = value;
        executeEvent("ValueChange");
        if(valueChangeCallback != null){valueChangeCallback(this);}
        executeActions(onValueChange);
    }

    /// <summary>
    /// Returns "" unless this field has focus.
    /// </summary>
    public string getHighlightedText() {
        if (hasFocus()) {
            return iGUIRoot.getHighlightedText();
        } else {
            return "";
        }
    }

}


}
