/*
 * Three actions change whether iGUI elements are enabled when fired. The disable and enable
 * actions apply a stored state to every target and, with toggle set, flip that state after each
 * call, so successive calls alternate. The combined action starts two coroutines that wait on real
 * time, then enable one list and disable the other.
 */
using UnityEngine;
using System.Collections;

namespace iGUI{
	public class iGUIDisableAction : iGUIAction
	{
		public bool toggle=false;
		/// <summary>
		/// Starts false, so the first call disables; with toggle set the second call enables and
		/// the third disables again.
		/// </summary>
		bool targetState=false;
	
		public override void act(iGUIElement caller)
		{
			foreach(iGUIElement target in targets){
				target.setEnabled(targetState);
			}
			if(toggle){
				targetState=!targetState;
			}
		}
	}

	public class iGUIEnableAction : iGUIAction
	{
		public bool toggle=false;
		bool targetState=true;
		
		public override void act(iGUIElement caller)
		{
			foreach(iGUIElement target in targets){
				target.setEnabled(targetState);
			}
			if(toggle){
				targetState=!targetState;
			}
		}
	}

	public class iGUIEnableDisableAction : iGUIAction{
		public iGUIElement[] disableThese;
		public iGUIElement[] enableThese;
		public float disableDelay=0;
		public float enableDelay=0;
		
		public override void act(iGUIElement caller){

			StartCoroutine(enableRoutine());
			StartCoroutine(disableRoutine());
	
			
		}
		
		IEnumerator enableRoutine(){
			// Real time keeps the delay running while Time.timeScale is 0; with a delay of 0 the
			// loop is skipped and the elements change at once.
			float timer=Time.realtimeSinceStartup+enableDelay;
			while(Time.realtimeSinceStartup<timer){
				yield return null;
			}
			foreach(iGUIElement target in enableThese){
				target.setEnabled(true);
			}
		}
		
				IEnumerator disableRoutine(){
			float timer=Time.realtimeSinceStartup+disableDelay;
			while(Time.realtimeSinceStartup<timer){
				yield return null;
			}
			foreach(iGUIElement target in disableThese){
				target.setEnabled(false);
			}
		}
		
	}

}
