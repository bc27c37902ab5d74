/*
 * Scales the volume of every AudioSource in the scene from a GUI control. For a slider, the
 * position is normalised between min and max; with any other control, each call toggles mute.
 * Start, using reflection, moves the control to its max. act keeps the last applied level and the
 * last audible one, and rescales each source relative to them, so sources keep their loudness
 * relative to each other.
 */
using UnityEngine;

namespace iGUI{
	public class iGUISoundVolumeAction : iGUIAction
	{
		public float startVolume=1.0f;
		/// <summary>
		/// -100 means act has not run yet; the first act replaces it with startVolume.
		/// </summary>
		float lastVolume=-100;
		float audibleVolume;// the last level above mute, which an unmute rescales from
		bool isSlider=false;
		bool isFloat=false;
		
		void Start(){
			iGUIElement control=gameObject.GetComponent<iGUIElement>();
			System.Type controlType=control.GetType();
			if(controlType==typeof(iGUIFloatHorizontalSlider)||
				controlType==typeof(iGUIFloatVerticalSlider)||
				controlType==typeof(iGUIIntHorizontalSlider)||
				controlType==typeof(iGUIIntVerticalSlider)){
				
				isSlider=true;
			}
			if(controlType.Name.Contains("Float")){
				isFloat=true;
				control.GetType().GetField("value").SetValue(control, 
				(float)control.GetType().GetField("max").GetValue(control));
			}else if(isSlider){
				isFloat=false;
				control.GetType().GetField("value").SetValue(control, 
				(int)control.GetType().GetField("max").GetValue(control));
			}
			
			
		}
			
		public override void act(iGUIElement caller)
		{
			float currentVolume;
			if(isSlider){
				if(isFloat){
					float min=((float)caller.GetType().GetField("min").GetValue(caller));
					float max=((float)caller.GetType().GetField("max").GetValue(caller));
					float value=((float)caller.GetType().GetField("value").GetValue(caller));
					// Example: min 0, max 10, value 4 gives 0.4.
					currentVolume=(value-min)/(max-min);
					
				}else{
					int min=((int)caller.GetType().GetField("min").GetValue(caller));
					int max=((int)caller.GetType().GetField("max").GetValue(caller));
					int value=((int)caller.GetType().GetField("value").GetValue(caller));
					
					currentVolume=((float)(value-min))/((float)(max-min));
				}
			}else{
				// With no slider, act toggles: a previous level of 0.05 (muted) switches back to
				// the last audible level, and any other level switches to mute.
				if(Mathf.Approximately(lastVolume, 0.05f)){
					currentVolume=audibleVolume;
				}else{
					currentVolume=0;
				}
			}
			// Levels are floored at 0.05, and anything below 0.06 counts as mute, so a slider at 0
			// mutes the sources instead of making the level 0 that later divisions use.
			if(currentVolume<0.05){
				currentVolume=0.05f;
			}
			if(lastVolume<-99){
				lastVolume=audibleVolume=startVolume;
			}
			Object[] autos=GameObject.FindObjectsOfType(typeof(AudioSource));
			
			foreach(AudioSource item in autos){
				if(currentVolume<0.06f){
					item.mute=true;
				}else if(lastVolume<0.06f){
					item.mute=false;
					// An unmute rescales from audibleVolume; e.g. a source at 0.8 with
					// audibleVolume 1 and a new level 0.5 becomes 0.4.
					item.audio.volume=(item.audio.volume/audibleVolume)*currentVolume;
				}else{
					item.audio.volume=(item.audio.volume/lastVolume)*currentVolume;
				}
				
			}
			
			lastVolume=currentVolume;
			if(currentVolume>=0.06f){
				audibleVolume=currentVolume;
			}
			
		}
	}
}
