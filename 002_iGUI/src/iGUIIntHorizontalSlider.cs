/*
 * A horizontal integer slider element with an optional label on the left and a GUI slider on the
 * rest, which fires a "ValueChange" event, a code callback and configured actions when the
 * whole-number value changes. The GUI slider works in floats, so draw rounds its result to the
 * nearest integer before the allowed-range clamp and before comparing it with value. A drag that
 * moves the thumb without reaching another integer therefore fires nothing. afterInit sets the
 * label and slider areas that draw uses, and touch input is accepted only while this element holds
 * iGUIRoot._draggedElement. Value tips show the plain integer for valueTipDuration seconds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace iGUI{
	
	public class iGUIIntHorizontalSlider:iGUIElement
	{
		public int value;

		public GUIStyle sliderStyle;
		public GUIStyle thumbStyle;
		public GUIStyle labelStyle;
		public GUIStyle tipStyle;
		
		public iGUIAction[] onValueChange=new iGUIAction[0];
		/// <summary>
		/// This callback is set from code only and kept out of serialization and the inspector; it
		/// is called with this element on each change.
		/// </summary>
		[System.NonSerialized]
		[HideInInspector]
		public iGUIEventCallback valueChangeCallback=null;

		

		public float valueTipDuration=0.5f;
		
		public float labelWidth=0.4f;
		public bool readOnly=false;
		
		public int min=0;
		public int max=20;
		public bool restrictValue=false;
		public int allowedMin=0;
		public int allowedMax=20;
		
		public float labelDynamicFontSize=0f;
		public float tipDynamicFontSize=0f;
		
		bool hasLabel=false;
		int newValue;
		/// <summary>
		/// Raw float position from the last slider pass, before rounding.
		/// </summary>
		float newFloatValue=0;
		float lastFloatValue=0;
		Rect labelRect;
		Rect sliderRect;
		Vector2 tipSize;
		Rect tipRect;
		Rect tipDrawRect;
		GUIContent tipContent=new GUIContent();
		float tipTimer;
		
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
		
		public override void onCreate(){
			base.onCreate();
			
			sliderStyle=getCopyStyle("horizontalSlider");
			thumbStyle=getCopyStyle("horizontalSliderThumb");
			labelStyle=getCopyStyle("label");
			tipStyle=getCopyStyle("SliderTip","Box");
			
			// A size of about 0.5 in every component is turned into a width and height of 1.
			if(Mathf.Approximately(positionAndSize.x,0.5f)&&Mathf.Approximately(positionAndSize.y,0.5f)&&Mathf.Approximately(positionAndSize.width,0.5f)&&Mathf.Approximately(positionAndSize.height,0.5f)){
				positionAndSize.width=1;
				positionAndSize.height=1;
			}
		}
		
		public override void refreshStyle(){
			if(sliderStyle!=null&&sliderStyle.fixedHeight>0){
				positionAndSize.height=sliderStyle.fixedHeight;
			}
			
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
				
				// Example: a rect width of 150 and a labelWidth of 0.4 give a 60-pixel label and a
				// 90-pixel slider; the cast truncates, so 0.337 of 100 gives 33.
				float presetWidth=labelWidth;
				if(labelWidth<=1)
				{
					presetWidth=(rect.width*labelWidth);

				}
				
				int w=(int)presetWidth;
				labelRect.width=w;
				// Centres a label of the root's label height vertically on the element rect.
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
		
		//API Start
		
		public void setValue(int value){
			// The comparison is on the integer, so setting the current value again does nothing;
			// the float copy is kept in step with the new value.
			if(this.value!=value){
				this.value=value;
				this.newValue=value;
				this.newFloatValue=value;
				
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
			
			
			// The slider is fed the integer value, so from one pass to the next the thumb is drawn
			// at a whole number.
			newFloatValue=GUI.HorizontalSlider(sliderRect,value,min,max,sliderStyle,thumbStyle);

			if(readOnly||(iGUIRoot.hasTouch&&iGUIRoot._draggedElement!=this)){
				if(Time.realtimeSinceStartup<tipTimer){
					iGUIRoot.instance.drawTooltip();
				}

				base.draw();


				return;
			}

			// Example: a drag to 7.6 gives 8, and with restrictValue and an allowedMax of 5 it
			// then becomes 5.
			newValue=Mathf.RoundToInt(newFloatValue);
			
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
			
			if(lastFloatValue!=newFloatValue){
				lastFloatValue=newFloatValue;

			}
			
			if(iGUIRoot.hasTouch&&iGUIRoot._draggedElement==this){
				if(iGUIRoot.touch.phase==TouchPhase.Ended||iGUIRoot.touch.phase==TouchPhase.Canceled){
					iGUIRoot._draggedElement=null;
				}
			}

			base.draw();
			
			
			// In the editor outside play mode the new integer is stored, but no notification
			// fires.
			if(newValue!=value){
				
				if(valueTipDuration>0){
					tipContent.text=newValue.ToString();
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
			// Example: a rect height of 40 and a label factor of 0.5 give a label font size of 20;
			// on touch devices without dynamic resizing both sizes drop back to 0.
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

		Rect getAbsoluteSliderRect(){
			Rect r=getAbsoluteRect();
			r.x+=labelRect.width;
			r.width-=labelRect.width;
			return r;
		}

	}
}
