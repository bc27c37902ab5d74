using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace iGUI{		
/// <summary>
/// Plays the textures in images one after another on a field of the iGUIElement on the same
/// GameObject, driven by iGUIRoot.deltaTime while the state is Playing.
/// </summary>
public class iGUITextureAnimation : MonoBehaviour {
	
	public List<Texture> images=new List<Texture>();//the images used in this animation.
	public float framesPerSecond=25f;// How many images are passed by in a seconds? 
	public bool autoPlay = true;// play animation automatically?
	
	public bool pingPong=false;
	public iGUITextureAnimationLoopType loopType = iGUITextureAnimationLoopType.Loop;
	
	private iGUITextureAnimationState m_state = iGUITextureAnimationState.Stopped;
	
	
	
	
	[System.NonSerialized]
	[HideInInspector]
	public iGUIAnimationEventCallback
		playCallback = null,
		playFromStartCallback = null,
		pauseCallback = null,
		stopCallback = null,
		cycleCompleteCallback = null,
		textureChangeCallback = null;
	
	/// <summary>
	/// Setting a new target first writes the saved original texture back to the old target, then
	/// clears the cached reflection members so Update looks up the new one.
	/// </summary>
	public string targetField{			// when creating animation over a field in a element, use this field to assign where it should look for the field to present animation.
		set{
			m_target = value;
			if(targetProperty == null){
				if(targetFieldInfo != null){
					targetFieldInfo.SetValue(targetElement, originalTexture);
				}
			}else{
				targetProperty.SetValue(targetObject,originalTexture,null);
			}
			targetFieldInfo = null;
			targetProperty = null;
		}
		get{
			return m_target;
		}
	}
	
	public iGUITextureAnimationState state{
		get{
			return m_state;
		}
	}
	
	private float totalTimePassed=0f;// How much time has passed up to now.
	/// <summary>
	/// -10 can never equal a real frame index, so the next Update always writes a texture after a
	/// reset.
	/// </summary>
	private int lastFrame = -10;// Last rendered frame.
	private int imagesCount = 0;// images.Count 
	private int currentFrame = -10;// Current frame 
	private bool isPongCompleted = false;// used when looptype is for example to rewind and pause.
	
	[SerializeField]
	[HideInInspector]
	private string m_target = "";// target field name. can be propertyized (first part will be field name, other parts will be property name.)
	private FieldInfo targetFieldInfo;// FieldInfo will be generated when updating animation
	private PropertyInfo targetProperty;// PropertyInfo will be generated when updating animation (if target field is propertyzied)
	
	public string name="animation1";// Name of the animation. can be accessed from scripts by name or id, or when event is raised.
	
	private Texture originalTexture = null;
	private iGUIElement targetElement = null;
	private object targetObject = null;// the object whose "background" property targetProperty is (for example the element's style.normal)
	
	private void Start(){
		if(autoPlay){
			playFromStart();
		}
	}
	
	public void play(){
		m_state = iGUITextureAnimationState.Playing;
		// Ping-pong starts half a frame early so frame 0 is first shown for a whole frame. For
		// example, at 25 fps the start is -0.02 + 0.001 = -0.019 s.
		if(pingPong && totalTimePassed == 0){
			totalTimePassed = -1f/(2*framesPerSecond) + 0.001f;
		}
		executeCallback(playCallback);
	}
	
	private void executeCallback(iGUIAnimationEventCallback callback){
		if(callback != null){
			callback(this);
		}
	}
	
	public void playFromStart(){
		// Frame tracking and time are reset before play(), so play() sees zero time and applies
		// the ping-pong offset.
		lastFrame = -10;
		totalTimePassed = 0;
		isPongCompleted = false;
		play();
		executeCallback(playFromStartCallback);
	}
	
	/// <summary>
	/// Puts the original texture back on the target before the state is reset. This only happens if
	/// the target field was already looked up.
	/// </summary>
	public void stop(){
		if(targetElement == null){
			targetElement = this.GetComponent<iGUIElement>();
		}
		if(targetProperty == null){
			if(targetFieldInfo != null){
				targetFieldInfo.SetValue(targetElement, originalTexture);
			}
		}else{
			targetProperty.SetValue(targetObject,originalTexture,null);
		}
		totalTimePassed = 0f;
		lastFrame = -10;
		isPongCompleted = false;
		m_state = iGUITextureAnimationState.Stopped;
		executeCallback(stopCallback);
	}
	
	public void pause(){
		m_state = iGUITextureAnimationState.Paused;
		
		executeCallback(pauseCallback);
	}
	
	private void Update(){
		if(m_state != iGUITextureAnimationState.Playing){
			return;
		}
		// The count is read again every frame, so images can change while the animation plays.
		// With one image or an empty target name, nothing is written.
		imagesCount = images.Count;
		totalTimePassed += iGUIRoot.deltaTime;
		if(targetElement == null){
			targetElement = this.GetComponent<iGUIElement>();
		}
		if(targetElement != null){
			
			if(imagesCount>1  && m_target.Length > 0){
				if(pingPong){
					// PingPong runs from 0 to (count-1)/fps and back again. The extra half frame
					// makes the flooring go through frames 0..count-1 evenly, for example
					// 0,1,2,3,2,1,0 for 4 images.
					currentFrame = Mathf.FloorToInt(((Mathf.PingPong(totalTimePassed,(imagesCount-1)/framesPerSecond)+1f/(2*framesPerSecond)) * framesPerSecond)) % imagesCount;
				}else{
					// The flooring reaches count at the end of a cycle, so the modulo wraps it
					// to 0.
					currentFrame = Mathf.FloorToInt(totalTimePassed * framesPerSecond) % imagesCount;
				}
				if(lastFrame != currentFrame){
					
					// In ping-pong, a step from 1 down to 0 marks the end of the return trip. The
					// cycle is only counted as complete on the next step from 0 to 1.
					if(pingPong && currentFrame == 0 && lastFrame == 1){
						isPongCompleted = true;
					}else if(pingPong && currentFrame == 1 && lastFrame==0 && isPongCompleted){
						isPongCompleted = false;
						switch(loopType){
						case iGUITextureAnimationLoopType.Pause:
						case iGUITextureAnimationLoopType.RewindAndPause:
							pause();
							lastFrame = -10;
							totalTimePassed = 0;
							executeCallback(cycleCompleteCallback);
							return;
						case iGUITextureAnimationLoopType.Stop:
							stop();
							executeCallback(cycleCompleteCallback);
							return;
						default:
							executeCallback(cycleCompleteCallback);
							break;
						}
					}
					
					// A wrap from the last frame to frame 0 marks a completed forward cycle.
					if(!pingPong && currentFrame == 0 && lastFrame==imagesCount - 1){
						switch(loopType){
						case iGUITextureAnimationLoopType.Pause:
							pause();
							lastFrame = -10;
							totalTimePassed = 0;
							executeCallback(cycleCompleteCallback);
							return;
						// Unlike Pause, this case falls through, so frame 0 is still written
						// before the animation is paused.
						case iGUITextureAnimationLoopType.RewindAndPause:
							pause();
							lastFrame = -10;
							totalTimePassed = 0;
							break;
						case iGUITextureAnimationLoopType.Stop:
							stop();
							executeCallback(cycleCompleteCallback);
							return;
						}
						executeCallback(cycleCompleteCallback);
					}
					if(targetProperty != null){
					targetProperty.SetValue(targetObject, images[currentFrame], null);
					executeCallback(textureChangeCallback);
					}else if(targetFieldInfo == null){
						// "a.b" means field a, then property b on that field's type, then the
						// "background" property of b's type. The current texture is saved first so
						// stop can restore it.
						string[] parts = m_target.Split(new char[]{'.'});
						targetFieldInfo = targetElement.GetType().GetField(parts[0]);
						
						
						if(parts.Length > 1){
							targetObject = targetFieldInfo.FieldType.GetProperty(parts[1]).GetValue(targetFieldInfo.GetValue(targetElement), null);
							targetProperty = targetFieldInfo.FieldType.GetProperty(parts[1]).PropertyType.GetProperty("background");
							originalTexture = targetProperty.GetValue(targetObject,null) as Texture;
						}else{
							originalTexture = targetFieldInfo.GetValue(targetElement) as Texture;
						}		
						
						if(targetProperty != null){
							targetProperty.SetValue(targetObject, images[currentFrame], null);
							executeCallback(textureChangeCallback);
						}else if(targetFieldInfo != null){
							
							targetFieldInfo.SetValue(targetElement,images[currentFrame]);
							executeCallback(textureChangeCallback);
						}
					}else{
						targetFieldInfo.SetValue(targetElement,images[currentFrame]);
						executeCallback(textureChangeCallback);
					}			
					lastFrame = currentFrame;
				}
			}
		}
	}
}
}
