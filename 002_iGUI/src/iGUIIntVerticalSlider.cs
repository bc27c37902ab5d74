/*
 * A vertical integer slider element with an optional label strip above it, which reports
 * whole-number changes through a "ValueChange" event, a code callback and configured actions.
 * afterInit splits the element rect into a top label strip and the slider below, and draw renders
 * both on each GUI pass with max at the top. The slider's float result is rounded, clamped when
 * restrictValue is set, and compared with value. Only a change shows a tip beside the element and,
 * in play mode, notifies listeners. On touch devices the element must first claim
 * iGUIRoot._draggedElement with a touch that begins on the slider area.
 */
using System.Collections.Generic;
using UnityEngine;

namespace iGUI{
	
	public class iGUIIntVerticalSlider:iGUIElement
	{
		public int value;
		public GUIStyle sliderStyle;
		public GUIStyle thumbStyle;
		public GUIStyle labelStyle;
		public GUIStyle tipStyle;
		

		Rect labelRect;
		Rect sliderRect;
		int newValue;
		Vector2 tipSize;
		Rect tipRect;
		Rect tipDrawRect;
		
		float tipTimer;
		
		public iGUIAction[] onValueChange=new iGUIAction[0];
		[System.NonSerialized]
		[HideInInspector]
		public iGUIEventCallback valueChangeCallback=null;

		
		public float valueTipDuration=0.5f;
		
		/// <summary>
		/// Values above 1 are pixels, values from 0 to 1 are a fraction of the element height, and
		/// 0 or less means no label.
		/// </summary>
		public float labelHeight=25;
		public bool readOnly=false;
		
		public int min=0;
		public int max=20;
		public bool restrictValue=false;
		public int allowedMin=0;
		public int allowedMax=20;
		
		public float labelDynamicFontSize=0f;
		public float tipDynamicFontSize=0f;
		
		bool hasLabel=false;
		float newFloatValue=0;
		float lastFloatValue=0;
		GUIContent tipContent=new GUIContent();
		
		public override List<string> getEventNames()
		{
			base.getEventNames();
			eventNames.Add("ValueChange");
			return eventNames;
		}
		
		public override void onCreate()
		{
			base.onCreate();
			
			sliderStyle=getCopyStyle("verticalSlider");
			thumbStyle=getCopyStyle("verticalSliderThumb");
			labelStyle=getCopyStyle("label");
			// Clips the label text to its strip and anchors it at the top centre.
			labelStyle.clipping=TextClipping.Clip;
			labelStyle.alignment=TextAnchor.UpperCenter;
			tipStyle=getCopyStyle("SliderTip","Box");
			
			if(Mathf.Approximately(positionAndSize.x,0.5f)&&Mathf.Approximately(positionAndSize.y,0.5f)&&Mathf.Approximately(positionAndSize.width,0.5f)&&Mathf.Approximately(positionAndSize.height,0.5f)){
				positionAndSize.width=1;
				positionAndSize.height=1;
			}
		}
		
		public override void refreshStyle(){
			// A fixed-width slider style sets the element width.
			if(sliderStyle!=null&&sliderStyle.fixedWidth>0){
				positionAndSize.width=sliderStyle.fixedWidth;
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
			if(labelHeight>0)
			{
				hasLabel=true;
				labelRect=rect;
				sliderRect=rect;
				
				// Example: a rect height of 120 and a labelHeight of 0.33 give 39.6, which the
				// cast truncates to 39, leaving 81 pixels for the slider.
				float presetHeight=labelHeight;
				if(labelHeight<=1)
				{
					presetHeight=(rect.height*labelHeight);

				}
				
				int h=(int)presetHeight;
				labelRect.height=h;
				sliderRect.height-=h;
				sliderRect.y+=h;
				labelRect.y+=4;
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
			// This notifies without the range clamp, the tip or the play-mode check that a drag
			// goes through.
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
			
			
			// Top value max and bottom value min; the integer value positions the thumb.
			newFloatValue=GUI.VerticalSlider(sliderRect,value,max,min,sliderStyle,thumbStyle);

			// The slider's result is ignored here, so neither a read-only slider nor one without
			// the touch drag changes value.
			if(readOnly||(iGUIRoot.hasTouch&&iGUIRoot._draggedElement!=this)){
				if(Time.realtimeSinceStartup<tipTimer){
					iGUIRoot.instance.drawTooltip();
				}

				base.draw();


				return;
			}
			
			// Example: 2.4 rounds to 2, so a drag from 2 to 2.4 changes nothing and fires no
			// event.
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
			
			// Releasing the claim when the touch ends or is cancelled lets the next touch be
			// claimed afresh.
			if(iGUIRoot.hasTouch&&iGUIRoot._draggedElement==this){
				if(iGUIRoot.touch.phase==TouchPhase.Ended||iGUIRoot.touch.phase==TouchPhase.Canceled){
					iGUIRoot._draggedElement=null;
				}
			}

			base.draw();
			
			if(newValue!=value){
				if(valueTipDuration>0){
					tipContent.text=newValue.ToString();
					// The tip is placed using the horizontal centre of the element's absolute
					// rect.
					iGUIRoot.instance.prepareTooltipFixedLeft(tipContent,getRectCenter(getAbsoluteRect()).x);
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
			// Example: a rect height of 50 and a tip factor of 0.4 give a tip font size of 20.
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
			// The label strip is skipped, so a touch on the label does not start a drag.
			r.y+=labelRect.height;
			r.height-=labelRect.height;
			return r;
		}
	}
}
