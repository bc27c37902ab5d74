/*
 * Base for actions that run iTween animations on elements. init makes the calling element the
 * target when none are set and initialises the onComplete actions. act builds a fresh option table
 * for each target and passes it to the subclass's act(target, ht). iTween sends "completed" to the
 * root's game object with this action as parameter when a tween ends. With completeOnInterrupt
 * set, it also does so when a tween is destroyed.
 */
using UnityEngine;
using System.Collections;

namespace iGUI{
	public abstract class iGUITweenActionBase : iGUIAction
	{
		public float time = 1f;
		public iTween.EaseType easeType = iTween.EaseType.linear;
		public iTween.LoopType loopType = iTween.LoopType.none;
		public iGUIAction[] onComplete=new iGUIAction[0];
		public bool completeOnInterrupt=true;
		bool readyToExecute = false;

		protected Hashtable ht;

		public override void init(iGUIElement caller){
			base.init(caller);
			if(!Application.isPlaying){
				return;
			}
			if(targets.Length==0){
				targets=new iGUIElement[1];
				targets[0]=caller;
			}
			caller.initActions(onComplete);

		}

		public override void act(iGUIElement caller)
		{
			readyToExecute=true;
			foreach(iGUIElement target in targets){
				ht = new Hashtable();
				ht.Add("time", time);
				ht.Add("ignoretimescale",true);
				ht.Add("easetype", easeType);
				ht.Add("looptype", loopType);
				ht.Add("oncomplete","completed");
				ht.Add("oncompletetarget",iGUIRoot.instance.gameObject);
				ht.Add("oncompleteparams",this);
				if(completeOnInterrupt){
					ht.Add("ondestroy","completed");
					ht.Add("ondestroytarget",iGUIRoot.instance.gameObject);
					ht.Add("ondestroyparams",this);
				}
				act(target, ht);
			}
		}
		public abstract void act(iGUIElement target, Hashtable ht);
		
		public void completed(){
			// The flag lets onComplete run only once per act, even though every target's tween
			// reports completion.
			if(readyToExecute){
				caller.executeActions( onComplete);

				readyToExecute=false;
			}
		}
	}
}
