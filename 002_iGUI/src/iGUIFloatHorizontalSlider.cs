/*
 * A horizontal float slider element that draws an optional label on the left and a GUI slider in
 * the remaining width. It reports changes through a "ValueChange" event, a code callback and
 * configured actions. afterInit splits the element rect into label and slider areas, and draw uses
 * them on every GUI pass. draw reads the slider's new position, clamps it when restrictValue is
 * set, shows a formatted value tip for valueTipDuration seconds and fires notifications only while
 * the application is playing. On touch input the element claims iGUIRoot._draggedElement when a
 * touch begins over the slider, and it only accepts changes while it holds that claim.
 */
using System.Collections.Generic;
using UnityEngine;

namespace iGUI{
	
	public class iGUIFloatHorizontalSlider:iGUIElement
	{
		public float value;
		public GUIStyle sliderStyle;
		public GUIStyle thumbStyle;
		public GUIStyle labelStyle;
		public GUIStyle tipStyle;
		
		float newValue;
		Rect labelRect;
		Rect sliderRect;
		Vector2 tipSize;
		Rect tipRect;
		Rect tipDrawRect;
		
		float tipTimer;
		
		public iGUIAction[] onValueChange=new iGUIAction[0];
		/// <summary>
		/// Set from code only, since it is neither serialized nor shown in the inspector; it is
		/// called with this element after each value change, between the event and the actions.
		/// </summary>
		[System.NonSerialized]
		[HideInInspector]
		public iGUIEventCallback valueChangeCallback=null;
		public string valueTipFormat="0.00";
		public float valueTipDuration=0.5f;
		
		/// <summary>
		/// Values up to 1 are a fraction of the element width, larger values are pixels, and 0 or
		/// less means no label.
		/// </summary>
		public float labelWidth=0.4f;
		public bool readOnly=false;
		
		public float min=0;
		public float max=1f;
		public bool restrictValue=false;
		public float allowedMin=0;
		public float allowedMax=1f;
		
		public float labelDynamicFontSize=0f;
		public float tipDynamicFontSize=0f;
		
		bool hasLabel=false;
		GUIContent tipContent=new GUIContent();
		
		public override List<string> getEventNames()
		{
			base.getEventNames();
			eventNames.Add("ValueChange");
			return eventNames;
		}
		
		public void setLabelWidth(float labelWidth){
			this.labelWidth=labelWidth;
			refreshRect();
		}
		
		public override void onCreate()
		{
			base.onCreate();
			
			sliderStyle=getCopyStyle("horizontalSlider");
			thumbStyle=getCopyStyle("horizontalSliderThumb");
			labelStyle=getCopyStyle("label");
			tipStyle=getCopyStyle("SliderTip","Box");
			
			// When all four position and size components are about 0.5, width and height are
			// replaced by 1 while x and y stay.
			if(Mathf.Approximately(positionAndSize.x,0.5f)&&Mathf.Approximately(positionAndSize.y,0.5f)&&Mathf.Approximately(positionAndSize.width,0.5f)&&Mathf.Approximately(positionAndSize.height,0.5f)){
				positionAndSize.width=1;
				positionAndSize.height=1;
			}
		}
		
		public override void refreshStyle(){
			if(sliderStyle!=null&&sliderStyle.fixedHeight>0){
				positionAndSize.height=sliderStyle.fixedHeight;
			}
			// The tip size starts as the sum of the tip style's left and right borders and of its
			// top and bottom borders.
			tipSize=new Vector2(tipStyle.border.left+tipStyle.border.right,tipStyle.border.top+tipStyle.border.bottom);
			tipRect=new Rect(0,0,tipSize.x,tipSize.y);
			
			setDynamicFontSize(labelDynamicFontSize,tipDynamicFontSize);
		}
		
		public override void refreshRect()
		{
			base.refreshRect();
			setDynamicFontSize(labelDynamicFontSize,tipDynamicFontSize);
		}
		
		protected override void afterInit()
		{
			if(labelWidth>0)
			{
				hasLabel=true;
				labelRect=rect;
				sliderRect=rect;
				
				// Example: a rect width of 200 and a labelWidth of 0.4 give an 80-pixel label, and
				// the slider then starts 80 pixels to the right with a width of 120.
				float presetWidth=labelWidth;
				if(labelWidth<=1)
				{
					presetWidth=(rect.width*labelWidth);
				}
				
				int w=Mathf.RoundToInt(presetWidth);
				labelRect.width=w;
				// The label takes the root's label height and stays centred on the element, so a
				// 20-high rect with a label height of 30 moves the label up by 5.
				labelRect.y-=(iGUIRoot.labelHeight-labelRect.height)*0.5f;
				labelRect.height=iGUIRoot.labelHeight;
				
				sliderRect.width-=w;
				sliderRect.x+=w;
			}
			else
			{
				hasLabel=false;
				sliderRect=rect;
			}
			initActions(onValueChange);
		}
		
		Rect getAbsoluteSliderRect(){
			Rect r=getAbsoluteRect();
			r.x+=labelRect.width;
			r.width-=labelRect.width;
			return r;
		}
		
		//API Start
		
		public void setValue(float value){
			// Unlike a drag, this skips the allowed-range clamp and the value tip, and it notifies
			// even when the application is not playing.
			if(this.value!=value){
				this.value=value;
				this.newValue=value;
				
				executeEvent("ValueChange");
				if(valueChangeCallback!=null){
					valueChangeCallback(this);
				}
				executeActions(onValueChange);
			}
		}
		
		//API End
		
		internal override void draw()
		{
			beforeDraw();
			if(iGUIRoot.hasTouch){
				if(iGUIRoot.touch.phase==TouchPhase.Began){
					if(getAbsoluteSliderRect().Contains(iGUIRoot.mousePositionGUI2D)){
						iGUIRoot._draggedElement=this;
					}
				}
			}
			if(hasLabel)
				GUI.Label(labelRect,label,labelStyle);
			
			newValue=GUI.HorizontalSlider(sliderRect,value,min,max,sliderStyle,thumbStyle);
			
			// The element is read-only, or another element owns the touch drag, so the slider's
			// result is dropped and value stays the same; a tip that is still running is drawn
			// anyway.
			if(readOnly||(iGUIRoot.hasTouch&&iGUIRoot._draggedElement!=this)){
				if(Time.realtimeSinceStartup<tipTimer){
					iGUIRoot.instance.drawTooltip();
				}
				
				base.draw();
				
				return;
			}
			
			if(restrictValue){
				if(newValue<allowedMin){
					newValue=allowedMin;
				}
				if(newValue>allowedMax){
					newValue=allowedMax;
				}
			}
			
			if(Time.realtimeSinceStartup<tipTimer){
				iGUIRoot.instance.drawTooltip();
			}
			
			if(iGUIRoot.hasTouch&&iGUIRoot._draggedElement==this){
				if(iGUIRoot.touch.phase==TouchPhase.Ended||iGUIRoot.touch.phase==TouchPhase.Canceled){
					iGUIRoot._draggedElement=null;
				}
			}
			
			base.draw();
			
			// In the editor outside play mode the value is still stored, but no event, callback or
			// action fires.
			if(newValue!=value){
				if(valueTipDuration>0){
					tipContent.text=newValue.ToString(valueTipFormat);
					iGUIRoot.instance.prepareTooltipFixedBottom(tipContent,getRectCenter(getAbsoluteRect()).y);
					tipTimer=Time.realtimeSinceStartup+valueTipDuration;
				}
				
				value=newValue;
				
				if(Application.isPlaying==false)return;
				
				executeEvent("ValueChange");
				if(valueChangeCallback!=null){
					valueChangeCallback(this);
				}
				executeActions(onValueChange);
			}
		}
		
		public void setDynamicFontSize(float labelFontSize,float tipFontSize){
			labelDynamicFontSize=labelFontSize;
			tipDynamicFontSize=tipFontSize;
			// Example: a rect height of 30 with a factor of 0.5 gives font size 15; on touch
			// devices without dynamic resizing both sizes are reset to 0, which is the style's
			// default size.
			if(iGUIRoot.instance.dynamicFontResizing)
			{
				labelStyle.fontSize=Mathf.RoundToInt(rect.height*labelFontSize);
				tipStyle.fontSize=Mathf.RoundToInt(rect.height*tipFontSize);
			}
			else if(iGUIRoot.isTouchDevice)
			{
				tipStyle.fontSize=0;
				labelStyle.fontSize=0;
			}
		}
	}
}
