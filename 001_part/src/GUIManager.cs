/*
 * Runs a menu-driven state machine that takes the user from a main menu through placing a photo,
 * reshaping a torso model and choosing a breast size, to a rotatable view that can be saved to the
 * photo album. Start finds the scene objects, gives the renderer its own writable copy of the body
 * mesh and enters the main menu. On each GUI pass OnGUI draws the controls for the current state
 * and calls changeStateTo when a button is pressed; changeStateTo sets the help text, applies the
 * new state's side effects and stores the state. Update writes rotationValue to the torso every
 * frame, so the view-state slider turns the model.
 */
using UnityEngine;
using System.Collections;

public class GUIManager : MonoBehaviour
{
	// slider limits configured here
	private const float MIN_SIZE = 0.5f;
	private const float MAX_SIZE = 1.4f;
	/// <summary>
	/// These are passed to the view-state slider as (MAX_ROT, MIN_ROT), so the left end gives 210
	/// degrees and the right end gives 160.
	/// </summary>
	private const float MIN_ROT = 160f;
	private const float MAX_ROT = 210f;

	/// <summary>
	/// Holds the previous frame's pointer position, so Update can compute how far the pointer moved
	/// in one frame.
	/// </summary>
	Vector3 lastTouch;
	Vector3 defaultCamPosition;
	/// <summary>
	/// Rest positions recorded in Start. adjustBreastBonesForSize offsets the bones from these
	/// values, or puts them back to these values.
	/// </summary>
	Vector3 defaultLeftPos;
	Vector3 defaultRightPos;
	/// <summary>
	/// Yaw in degrees. It is written to the torso at the end of every Update, so it replaces any
	/// auto-spin angle set earlier in that frame.
	/// </summary>
	float rotationValue;
	GameObject bodyRoot;
	GameObject materialNode;
	GameObject breastBoneLeft;
	GameObject breastBoneRight;
	bool shouldRotate;
	float breastSizeSliderValue;
	/// <summary>
	/// Torso x and y scale taken from the adjust-model sliders. The z scale is left as it is.
	/// </summary>
	Vector2 modelScale;

	// app states
	const int STATE_MAIN_MENU = 0;
	const int STATE_EDIT_ZOOMPAN = 1;
	const int STATE_EDIT_ADJUST_MODEL = 2;
	const int STATE_SET_USERS_CUPSIZE = 3;
	const int STATE_SET_CUPSIZE = 4;
	const int STATE_VIEW_CUPSIZE = 5;
	const int STATE_SAVING_SCREENSHOT = 6;
	
	/// <summary>
	/// Read by OnGUI to choose what to draw. The view state's explicit Back button writes it
	/// directly, which skips the entry side effects in changeStateTo.
	/// </summary>
	public int state;
	
	private GUISkin iAugSkin;
	private Texture2D backgroundTexture;
	private GUIText helpText;
	private Mesh bodyMesh;
	public SkinnedMeshRenderer bodyMeshRenderer;
	private Material bodyMat;
	/// <summary>
	/// The shoulder, stomach and waist buttons multiply shoulders, waist and pelvis by 1.1 or 0.9.
	/// Nothing in this class reads breasts.
	/// </summary>
	public Transform shoulders, waist, pelvis, breasts;
	public Transform pictureOverlay;
	
	// Use this for initialization
	void Start ()
	{
		// The starting yaw of 180 lies inside the 160–210 slider range.
		rotationValue = 180f;
		shouldRotate = false;
		breastSizeSliderValue = .88f;
		modelScale = new Vector2(1f, 1f);
		
		// Find things we need
		if (bodyRoot == null) bodyRoot = GameObject.Find("torso");
		if (materialNode == null) materialNode = GameObject.Find("materialNode");
		if (breastBoneLeft == null) breastBoneLeft = GameObject.Find("leftboob");
		if (breastBoneRight == null) breastBoneRight = GameObject.Find("rightboob");
		// If no object is named HelpText, Find returns null and GetComponent throws, so Start
		// stops here.
		if (helpText == null) helpText = GameObject.Find("HelpText").GetComponent< GUIText > ();
		
		// hide the overlay
		materialNode.renderer.enabled = false;
		
		// Recorded before any size change, so these are the true rest positions.
		defaultLeftPos = breastBoneLeft.transform.localPosition;
		defaultRightPos = breastBoneRight.transform.localPosition;
		
		// prepare textures
		backgroundTexture = Resources.Load("Default", typeof(Texture2D)) as Texture2D;
		
		// set up the help text above the buttons
		helpText.pixelOffset = new Vector2(0,0);
		helpText.transform.position = new Vector3(helpText.transform.position.x,
		                                          helpText.transform.position.y,0.1f);
		
		// make the mesh read and write so we can adjust its UVs
		// lossy compression is read only, so we do this to make things writeable
		Mesh orig = bodyMeshRenderer.sharedMesh;
		// The copy is the mesh whose UVs the shoulder, stomach and waist buttons rewrite, so the
		// imported asset is not changed.
		bodyMesh = (Mesh)Instantiate(orig);
		bodyMeshRenderer.sharedMesh = bodyMesh;

		// get the material
		bodyMat = bodyMeshRenderer.material;

		changeStateTo(STATE_MAIN_MENU);
	}

	/// <summary>
	/// Above 1.148, each bone moves sideways by 1.5·size² − 1.5·1.148². At 1.148 or below, both
	/// bones go back to rest. In every case, both bones are scaled uniformly to the size.
	/// </summary>
	void adjustBreastBonesForSize(float newBreastSize)
	{
		float defaultSize = 1.148f;

		// when size is over default, push the breasts apart a little to keep them from clipping too much
		float minimumBreastDistance = 1.5f * defaultSize*defaultSize;

		// if breasts are beyond the minimum distance, we need to move the bones apart
		if (newBreastSize > defaultSize) {
			// Worked example: the minimum is 1.5·1.317904 = 1.976856. At the slider maximum of
			// 1.4, 1.5·1.96 = 2.94, so each bone moves about 0.963 outward: left x decreases,
			// right x increases.
			float newPos = (1.5f*newBreastSize*newBreastSize)-minimumBreastDistance;
		
			Vector3 newLeftBonePos = new Vector3(defaultLeftPos.x - newPos,defaultLeftPos.y,defaultLeftPos.z);
			Vector3 newRightBonePos = new Vector3(defaultRightPos.x + newPos,defaultRightPos.y,defaultRightPos.z);
		
			breastBoneLeft.transform.localPosition = newLeftBonePos;
			breastBoneRight.transform.localPosition = newRightBonePos;
		} else {
			breastBoneLeft.transform.localPosition = defaultLeftPos;
			breastBoneRight.transform.localPosition = defaultRightPos;
		}

		// scale the bones in the direction of the breast size
		breastBoneLeft.transform.localScale = new Vector3(newBreastSize,newBreastSize,newBreastSize);
		breastBoneRight.transform.localScale = new Vector3(newBreastSize,newBreastSize,newBreastSize);
	}

	// Update is called once per frame
	void Update ()
	{
		// find the mouse position
		Vector3 currentTouch = Input.mousePosition;
		foreach (var touch in Input.touches) {
		}
		
		// find the distance between the current touch, and where the touch was last frame
		Vector3 touchDistance = currentTouch-lastTouch;
		// Storing the position now makes the next frame's delta relative to this frame.
		lastTouch = currentTouch;
		
		
		if (bodyRoot == null) {
			Debug.Log("Bodyroot is null");		
		}
		else {
			float scaleCameraBy= 10f;

			if (shouldRotate) {
				// The spin starts at 180 degrees and makes a full turn every two seconds.
				// shouldRotate starts false in Start, and nothing in this class sets it true.
				bodyRoot.transform.eulerAngles = new Vector3(0,
				                                             (Time.time*180f+180f)%360f,
				                                             0);
			}
		}

		// after any auto rotations calculated, check for manual rotation modification
		bodyRoot.transform.eulerAngles = new Vector3(0,rotationValue,0);
	}
	
	
	/// <summary>
	/// Must be called from OnGUI, because GUI.Button only works during GUI events. It places a
	/// 44-pixel button in the bottom-left corner with a 10-pixel margin.
	/// </summary>
	void backButtonTo(int newState)
	{
		float borderSizeSide = 10;
		
		if (GUI.Button(new Rect(borderSizeSide,Screen.height-44-borderSizeSide,44,44),"Back"))
			changeStateTo(newState);
	}
	
	/// <summary>
	/// The string argument is ignored. The only effect is returning to the view state.
	/// </summary>
	void screenshotSaved(string nothing)
	{
		changeStateTo(STATE_VIEW_CUPSIZE);
	}
	
	public void changeStateTo(int newState)
	{
		switch (newState) 
		{
		case STATE_MAIN_MENU:
			materialNode.renderer.enabled = false;
			helpText.text = "iAugment 3D";
			break;
		case STATE_EDIT_ZOOMPAN:
			helpText.text = "Position and scale your photo to fit over the 3D model.";
			pictureOverlay.gameObject.SetActiveRecursively(true);
			materialNode.renderer.enabled = true;
			break;
		case STATE_SET_USERS_CUPSIZE:
			helpText.text = "What is your current cup size?";
			break;
		case STATE_EDIT_ADJUST_MODEL:
			helpText.text = "Adjust the 3D model's shape to match your contour";
			break;
		case STATE_SET_CUPSIZE:
			helpText.text = "Use the size options at the bottom to augment the breasts";
			break;
		case STATE_VIEW_CUPSIZE:
			helpText.text = "";
			break;
		case STATE_SAVING_SCREENSHOT:
			helpText.text = "";
			// In the macOS editor no screenshot is saved. The recursive call stores the view
			// state, and the return skips the final assignment so that newState does not overwrite
			// it.
			if (Application.platform == RuntimePlatform.OSXEditor)
			{
				changeStateTo(STATE_VIEW_CUPSIZE);
				return;
			}
			// On the device the plug-in saves the screen and answers with screenshotSaved.
			Plugin.saveToPhotoAlbum();
			break;
		}
		// On a device the state stays at saving until screenshotSaved moves it on.
		state = newState;
	}
	
	/// <summary>
	/// Mirrors backButtonTo in the bottom-right corner: x = Screen.width − 10 − 44.
	/// </summary>
	void nextButtonTo(int newState)
	{
		float borderSizeSide = 10;
		
		if (GUI.Button(new Rect(Screen.width-borderSizeSide-44, Screen.height-44-borderSizeSide,44,44),"Next"))
			changeStateTo(newState);
	}
	
	public void setDefaultTexture()
	{
	}
	
	/// <summary>
	/// Used as a coroutine: it loads a local image file through WWW, waits for it to finish, then
	/// sets it as materialNode's main texture.
	/// </summary>
	IEnumerator textureFileName(string msg)
	{
		
		WWW fileLoader = new WWW("file://" + msg);

		yield return fileLoader;
		
		materialNode.renderer.material.mainTexture = fileLoader.texture;
		
		yield break;
	}
		
	void OnGUI() 
	{
		float borderSizeSide = 10;
		
		
		// OnGUI can run more than once per frame (layout and repaint events), so every case
		// redraws its controls from the stored fields.
		switch (state) 
		{
		case STATE_MAIN_MENU:
		{					
			// The background is drawn at a fixed 640×960 size whatever the screen size.
			Rect backgroundRect = new Rect(0,0,640,960);
			GUI.DrawTexture(backgroundRect, backgroundTexture as Texture);
			
			if (GUI.Button(new Rect(borderSizeSide,150,Screen.width-borderSizeSide*2,44),"Select Photo"))
			{
				// The state changes right away. The chosen image arrives later, separately from
				// this call.
				Plugin.openPhotoLibrary();
				changeStateTo(STATE_EDIT_ZOOMPAN);
			}
			
			break;	
		}	
		case STATE_EDIT_ZOOMPAN:
		{
			backButtonTo(STATE_MAIN_MENU);
			nextButtonTo(STATE_EDIT_ADJUST_MODEL);
			break;
		}
		case STATE_EDIT_ADJUST_MODEL:
		{
			// Both scale sliders run from MIN_SIZE to 2 and take their start values from
			// modelScale, so settings persist across visits.
			float modelScaleX = GUI.HorizontalSlider(new Rect(30, Screen.height-90, Screen.width-60, 20), modelScale.x, MIN_SIZE, 2f);
			float modelScaleY = GUI.HorizontalSlider(new Rect(30, Screen.height-120, Screen.width-60, 20), modelScale.y, MIN_SIZE, 2f);
			modelScale = new Vector2(modelScaleX, modelScaleY);
			bodyRoot.transform.localScale = new Vector3( modelScale.x, modelScale.y, bodyRoot.transform.localScale.z );
			
			// The offsets are read back from the material on each pass, so the sliders always show
			// the current offset: x in ±2.5, y in ±5.
			float offsetX = GUI.HorizontalSlider(new Rect(30, Screen.height-150, Screen.width-60, 20), bodyMat.GetTextureOffset("_MainTex").x, -2.5f, 2.5f);
			float offsetY = GUI.HorizontalSlider(new Rect(30, Screen.height-180, Screen.width-60, 20), bodyMat.GetTextureOffset("_MainTex").y, -5f, 5f);
			bodyMat.SetTextureOffset("_MainTex", new Vector2(offsetX,offsetY));

			// Vertices whose height (mesh y plus the renderer's world y) is over 15 get u' = 1.1u
			// − 0.05, which stretches about u = 0.5. For example, 0.2 becomes 0.17 and 0.8 becomes
			// 0.83.
			if (GUI.Button(new Rect(250, 75, 100, 80),"Widen Shoulders"))
			{
				shoulders.localScale = shoulders.localScale*1.1f;
				Vector2[] uv = new Vector2[bodyMesh.vertexCount];
				for (int i = 0; i < bodyMesh.vertexCount; i++) {
					// The height test ignores the renderer's rotation and scale; only its y
					// position is added.
					if (bodyMesh.vertices[i].y + bodyMeshRenderer.transform.position.y > 15f)
						uv[i] = new Vector2(bodyMesh.uv[i].x*1.1f - 0.05f, bodyMesh.uv[i].y);
					else
						uv[i] = bodyMesh.uv[i];
				}
				bodyMesh.uv = uv;
			}
			// Narrowing uses u' = 0.9u + 0.05, also fixed at 0.5. This does not exactly undo
			// widening: 0.2 goes to 0.17 and then to 0.203.
			if (GUI.Button(new Rect(650, 75, 100, 80),"Narrow Shoulders"))
			{
				shoulders.localScale = shoulders.localScale*0.9f;
				Vector2[] uv = new Vector2[bodyMesh.vertexCount];
				for (int i = 0; i < bodyMesh.vertexCount; i++) {
					if (bodyMesh.vertices[i].y + bodyMeshRenderer.transform.position.y > 15f)
						uv[i] = new Vector2(bodyMesh.uv[i].x*0.9f + 0.05f, bodyMesh.uv[i].y);
					else
						uv[i] = bodyMesh.uv[i];
				}
				bodyMesh.uv = uv;
			}

			// The stomach band is 5 < y < 15 and the waist band is 0 < y < 10. Vertices in 5–10
			// are changed by both, and a vertex at exactly 15 by neither.
			if (GUI.Button(new Rect(250, 250, 100, 80),"Widen Stomach"))
			{
				waist.localScale = waist.localScale*1.1f;
				Vector2[] uv = new Vector2[bodyMesh.vertexCount];
				for (int i = 0; i < bodyMesh.vertexCount; i++) {
					if ((bodyMesh.vertices[i].y + bodyMeshRenderer.transform.position.y > 5f) &&
						(bodyMesh.vertices[i].y + bodyMeshRenderer.transform.position.y < 15f) )
						uv[i] = new Vector2(bodyMesh.uv[i].x*1.1f - 0.05f, bodyMesh.uv[i].y);
					else
						uv[i] = bodyMesh.uv[i];
				}
				bodyMesh.uv = uv;
			}
			if (GUI.Button(new Rect(650, 250, 100, 80),"Narrow Stomach"))
			{
				waist.localScale = waist.localScale*0.9f;
				Vector2[] uv = new Vector2[bodyMesh.vertexCount];
				for (int i = 0; i < bodyMesh.vertexCount; i++) {
					if ((bodyMesh.vertices[i].y + bodyMeshRenderer.transform.position.y > 5f) &&
					    (bodyMesh.vertices[i].y + bodyMeshRenderer.transform.position.y < 15f) )
						uv[i] = new Vector2(bodyMesh.uv[i].x*0.9f + 0.05f, bodyMesh.uv[i].y);
					else
						uv[i] = bodyMesh.uv[i];
				}
				bodyMesh.uv = uv;
			}

			if (GUI.Button(new Rect(250, 425, 100, 80),"Widen Waist"))
			{
				pelvis.localScale = pelvis.localScale*1.1f;
				Vector2[] uv = new Vector2[bodyMesh.vertexCount];
				for (int i = 0; i < bodyMesh.vertexCount; i++) {
					if ((bodyMesh.vertices[i].y + bodyMeshRenderer.transform.position.y > 0f) &&
					    (bodyMesh.vertices[i].y + bodyMeshRenderer.transform.position.y < 10f) )
						uv[i] = new Vector2(bodyMesh.uv[i].x*1.1f - 0.05f, bodyMesh.uv[i].y);
					else
						uv[i] = bodyMesh.uv[i];
				}
				bodyMesh.uv = uv;
			}

			if (GUI.Button(new Rect(650, 425, 100, 80),"Narrow Waist"))
			{
				pelvis.localScale = pelvis.localScale*0.9f;
				Vector2[] uv = new Vector2[bodyMesh.vertexCount];
				for (int i = 0; i < bodyMesh.vertexCount; i++) {
					if ((bodyMesh.vertices[i].y + bodyMeshRenderer.transform.position.y > 0f) &&
					    (bodyMesh.vertices[i].y + bodyMeshRenderer.transform.position.y < 10f) )
						uv[i] = new Vector2(bodyMesh.uv[i].x*0.9f + 0.05f, bodyMesh.uv[i].y);
					else
						uv[i] = bodyMesh.uv[i];
				}
				bodyMesh.uv = uv;
			}

			backButtonTo(STATE_MAIN_MENU);
			nextButtonTo(STATE_SET_CUPSIZE);
			break;
		}
		case STATE_SET_USERS_CUPSIZE: // not yet implemented
		{
			break;
		}
		case STATE_SET_CUPSIZE:
		{
			backButtonTo(STATE_EDIT_ADJUST_MODEL);
			nextButtonTo(STATE_VIEW_CUPSIZE);
			// The slider runs from 0.5 to 1.4, and the bones are updated on every GUI pass, not
			// only when the value changes.
			breastSizeSliderValue = GUI.HorizontalSlider(new Rect(30, Screen.height-90, Screen.width-60, 60), breastSizeSliderValue, MIN_SIZE, MAX_SIZE);
			adjustBreastBonesForSize(breastSizeSliderValue);
			break;
		}
		case STATE_VIEW_CUPSIZE:
		{
			backButtonTo(STATE_SET_CUPSIZE);

			// rotation slider
			rotationValue = GUI.HorizontalSlider(new Rect(30, Screen.height-90-60, Screen.width-60, 60), rotationValue, MAX_ROT, MIN_ROT);

			// back button
			if (GUI.Button(new Rect(borderSizeSide,Screen.height-44-borderSizeSide,44,44),"Back"))
				state = STATE_SET_CUPSIZE;
			
			// save to photo album button
			if (GUI.Button(new Rect(borderSizeSide,10,Screen.width-borderSizeSide*2,44),"Save to Photo Album"))
				changeStateTo(STATE_SAVING_SCREENSHOT);
			
			break;
		}
		// No controls are drawn while waiting for screenshotSaved.
		case STATE_SAVING_SCREENSHOT:
		{
			break;
		}
		}
	}
}
