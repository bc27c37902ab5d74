/*
 * A vertical float slider element with an optional label strip above the slider, which reports
 * changes through a "ValueChange" event, a code callback and configured actions. afterInit carves
 * the label strip off the top of the element rect, and draw renders the label and the slider on
 * each GUI pass, with max at the top and min at the bottom. A moved thumb is clamped to the
 * allowed range when restrictValue is set, shown in a tip placed from the element's horizontal
 * centre, and stored; notifications fire only in play mode. With touch input, changes are accepted
 * only while this element is the dragged element, which it claims when a touch begins on the
 * slider area.
 */
using System.Collections.Generic;
using UnityEngine;

namespace iGUI{
	
	public class iGUIFloatVerticalSlider:iGUIElement
	{
		public float value;
		public GUIStyle sliderStyle;
		public GUIStyle thumbStyle;
		public GUIStyle labelStyle;
		public GUIStyle tipStyle;
		
		
		Rect labelRect;
		Rect sliderRect;
		float newValue;
		Vector2 tipSize;
		Rect tipRect;
		Rect tipDrawRect;
		
		float tipTimer;
		
		public iGUIAction[] onValueChange=new iGUIAction[0];
		[System.NonSerialized]
		[HideInInspector]
		public iGUIEventCallback valueChangeCallback=null;
		public string valueTipFormat="0.00";
		public float valueTipDuration=0.5f;
		
		/// <summary>
		/// Values up to 1 are a fraction of the element height, larger values are pixels, and 0 or
		/// less removes the label.
		/// </summary>
		public float labelHeight=25;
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
		
		public override void onCreate()
		{
			base.onCreate();
			
			sliderStyle=getCopyStyle("verticalSlider");
			thumbStyle=getCopyStyle("verticalSliderThumb");
			labelStyle=getCopyStyle("label");
			// Label text is clipped to its strip and anchored at the top centre.
			labelStyle.clipping=TextClipping.Clip;
			labelStyle.alignment=TextAnchor.UpperCenter;
			tipStyle=getCopyStyle("SliderTip","Box");
			
			if(Mathf.Approximately(positionAndSize.x,0.5f)&&Mathf.Approximately(positionAndSize.y,0.5f)&&Mathf.Approximately(positionAndSize.width,0.5f)&&Mathf.Approximately(positionAndSize.height,0.5f)){
				positionAndSize.width=1;
				positionAndSize.height=1;
			}
		}
		
		public override void refreshStyle(){
			// A style with a fixed width forces the element width to match it.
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
				
				// Example: a rect height of 200 and a labelHeight of 25 give a 25-pixel label and
				// a 175-pixel slider that starts 25 pixels lower; a labelHeight of 0.25 gives 50.
				// The fractional height is truncated, not rounded.
				float presetHeight=labelHeight;
				if(labelHeight<=1)
				{
					presetHeight=(rect.height*labelHeight);

				}
				
				int h=(int)presetHeight;
				labelRect.height=h;
				sliderRect.height-=h;
				sliderRect.y+=h;
				// The label is moved down 4 pixels after the split, so its height and the slider
				// area are unchanged.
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
		
		public void setValue(float value){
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
			
			
			// Unity's vertical slider takes the top value before the bottom one, so passing max
			// and then min puts larger values at the top.
			newValue=GUI.VerticalSlider(sliderRect,value,max,min,sliderStyle,thumbStyle);
			
			// When the element is read-only or does not own the touch drag, the returned value is
			// discarded and only the timed tip and the base drawing happen.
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

			// Ending or cancelling the touch releases the drag claim, so the next touch can be
			// claimed afresh.
			if(iGUIRoot.hasTouch&&iGUIRoot._draggedElement==this){
				if(iGUIRoot.touch.phase==TouchPhase.Ended||iGUIRoot.touch.phase==TouchPhase.Canceled){
					iGUIRoot._draggedElement=null;
				}
			}

			base.draw();


			if(newValue!=value){
				if(valueTipDuration>0){
					tipContent.text=newValue.ToString(valueTipFormat);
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
			// The slider area is the absolute rect minus the top label strip, which matches the
			// split in afterInit apart from the 4-pixel label offset.
			r.y+=labelRect.height;
			r.height-=labelRect.height;
			return r;
		}
	}
}
