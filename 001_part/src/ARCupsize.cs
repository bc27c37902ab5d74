using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AOT;

public class Main : MonoBehaviour {
	public enum AppState { MAIN, ABOUT, USERCUPSIZE, EDITZOOM, AJUSTMODEL, SETCUPSIZE, VIEWCUPSIZE };
	public static AppState appState;
	
	private GameObject materialNode;
	public GameObject MainMenu;
	public GameObject NextBackButton;		// globle Button
	public GameObject ButtonNext; 			// NextButton in SetCupSize Menu
	
	// App flow Menu
	public GameObject UserCupSize;			// START UserCupSize
	public GameObject EditZoom;				// START EditZoom
	public GameObject AjustModel;				// START AjustModel
	public GameObject SetCupSize;				// START SetCupSize
	public GameObject ViewCupSize;			// START ViewCupSize
	// END
	
	public GameObject ArModel;
	public GameObject About;
	public GameObject Overlay;
	public static Main main;
	
	
	///////////////////////////////////////////////////////////////////////////
	// Body editing variables
	public Transform shoulderBoneControl;
	public Transform leftArmBoneControl;
	public Transform rightArmBoneControl;
	public Transform breastBoneControl;
	public Transform stomachBoneControl;
	public Transform waistBoneControl;
	public Transform leftBreastBoneControl;
	public Transform rightBreastBoneControl;
	public GameObject modelObject;
	public SkinnedMeshRenderer bodyRenderer;
	private Mesh bodyMesh;
	private Vector2[] originalBodyUVs;
	private Vector2[] preModelScaleUVs;
	private Vector2 textureOffset = new Vector2(0.0f, 0.0f);
	private Vector2 xyScalePostZoomPan;
	private Vector2 uvCenter = new Vector2(0.5f, 0.5f);
	private float userCupSize = 1.0f;
	public Renderer overlayImageRenderer;
	public Material defaultOverlayMat;
	private float textureOrientation;
	private Vector2 aspectScale = new Vector2(0.2f, 1.0f);
	private Vector3 startLeftBreastPosition;
	private Vector3 startRightBreastPosition;
	
	public Texture2D modelTexture;
	private List<BodyVertex> upperBodyVerts;
	private List<BodyVertex> midBodyVerts;
	private List<BodyVertex> lowerBodyVerts;
	private float implantSize;
	private Vector3 defaultLeftPos;
	private Vector3 defaultRightPos;
	private static int UPPER_BODY_Y = 13;  // hardcoded heights
	private static int MID_BODY_Y = 5;
	///////////////////////////////////////////////////////////////////////////
	
	
	
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	// [Controll App State]
	//		Call from Awake, Only use this function for load state - [appState = Main.AppState.MAIN]
	private void Awake(){
		main = this;
		appState = AppState.MAIN;
		MenuNavigate(appState);
		if( materialNode == null ){
			materialNode = GameObject.FindGameObjectWithTag("MaterialNode");
		}
		// The material node stays hidden until the user cup size step shows it.
		materialNode.renderer.enabled = false;
	}
	
	//		Only used to navigate between MAIN and USERCUPSIZE. For all others, use BackButton(appState) or NextButton(appState)
	//
	public void MenuNavigate(AppState thisState){
		switch ( thisState ){
			case AppState.MAIN:
				appState = AppState.MAIN;
				AllItemDisabled();
				MainMenu.SetActiveRecursively(true);
				break;
			
			case AppState.USERCUPSIZE:
				appState = AppState.USERCUPSIZE;
				AllItemDisabled();
				materialNode.renderer.enabled = true;
				ArModel.SetActiveRecursively(true);
				// Clearing the main texture shows the model untextured while the user sets their
				// cup size.
				bodyRenderer.material.SetTexture("_MainTex", null);
				UserCupSize.SetActiveRecursively(true);
				NextBackButton.SetActiveRecursively(true);
				break;
				
			case AppState.ABOUT:
				appState = AppState.ABOUT;
				AllItemDisabled();
				About.SetActiveRecursively(true);
				break;
		}
	}
	//	Back Button Navigate
	public void BackButton(AppState thisState){
		switch ( thisState ){
			case AppState.USERCUPSIZE:
				AllItemDisabled();
				MainMenu.SetActiveRecursively(true);
				ArModel.SetActiveRecursively(false);
				NextBackButton.SetActiveRecursively(false);
				appState = AppState.MAIN;
				break;
			
			case AppState.EDITZOOM:
				AllItemDisabled();
				appState = AppState.USERCUPSIZE;
				materialNode.renderer.enabled = true;
				ArModel.SetActiveRecursively(true);
				bodyRenderer.material.SetTexture("_MainTex", null);
				UserCupSize.SetActiveRecursively(true);
				UserCupSize.SetActiveRecursively(true);
				break;
			
			case AppState.AJUSTMODEL:
				AllItemDisabled();
				appState = AppState.EDITZOOM;
				Overlay.active = true;
				if( modelTexture == null ){
					bodyRenderer.material.SetTexture("_MainTex", defaultOverlayMat.GetTexture("_MainTex"));
				} else {
					bodyRenderer.material.SetTexture("_MainTex", modelTexture);
				}
				// Clamp stops the photo from repeating across UVs that fall outside 0 to 1 after
				// panning or scaling.
				bodyRenderer.material.mainTexture.wrapMode = TextureWrapMode.Clamp;
				// Without a user photo the default overlay is reset at a square aspect; a loaded
				// photo keeps its current fit.
				if( modelTexture == null ){
					aspectScale = new Vector2(1.0f, 1.0f);
					resetOverlayImage();
				}
				EditZoom.SetActiveRecursively(true);
				break;
			
			case AppState.SETCUPSIZE:
				AllItemDisabled();
				appState = AppState.AJUSTMODEL;
				AjustModel.SetActiveRecursively(true);
				break;
			
			case AppState.VIEWCUPSIZE:
				AllItemDisabled();
				SetCupSize.SetActiveRecursively(true);
				ButtonNext.SetActiveRecursively(true);
				appState = AppState.SETCUPSIZE;
				break;
			
		}
	}
	private void gotoMainMenu(){
		MenuNavigate(AppState.MAIN);
	}
	//	Next Button Navigate
	public void NextButton(AppState thisState){
		switch ( thisState ){
			case AppState.USERCUPSIZE:
				AllItemDisabled();
				Overlay.active = true;
				if( modelTexture == null ){
					bodyRenderer.material.SetTexture("_MainTex", defaultOverlayMat.GetTexture("_MainTex"));
				} else {
					bodyRenderer.material.SetTexture("_MainTex", modelTexture);
				}
				bodyRenderer.material.mainTexture.wrapMode = TextureWrapMode.Clamp;
				if( modelTexture == null ){
					aspectScale = new Vector2(1.0f, 1.0f);
					resetOverlayImage();
				}
				EditZoom.SetActiveRecursively(true);
				appState = AppState.EDITZOOM;
				break;
			
			case AppState.EDITZOOM:
				AllItemDisabled();
				AjustModel.SetActiveRecursively(true);
				appState = AppState.AJUSTMODEL;
				break;
			
			case AppState.AJUSTMODEL:
				AllItemDisabled();
				SetCupSize.SetActiveRecursively(true);
				appState = AppState.SETCUPSIZE;
				break;
			
			case AppState.SETCUPSIZE:
				AllItemDisabled();
				ViewCupSize.SetActiveRecursively(true);
				ButtonNext.SetActiveRecursively(false);
				appState = AppState.VIEWCUPSIZE;
				break;
		}
	}
	//	Default setup: Disabled all
	private void AllItemDisabled(){
		MainMenu.SetActiveRecursively(false);
		UserCupSize.SetActiveRecursively(false);
		EditZoom.SetActiveRecursively(false);
		AjustModel.SetActiveRecursively(false);
		SetCupSize.SetActiveRecursively(false);
		ViewCupSize.SetActiveRecursively(false);
		About.SetActiveRecursively(false);
		Overlay.active = false;
	}
	// END of [Controll App State]
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	
	
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	// [Edit Body]
	void Start () {
	
		// do all one time operations
		Mesh originalMesh = bodyRenderer.sharedMesh;
		// The shared mesh is copied so UV edits here do not change the imported asset; the
		// renderer and the collider both point at the copy, and raycast texture coordinates depend
		// on the collider using this mesh.
		bodyMesh = (Mesh) Instantiate(originalMesh);
		bodyRenderer.sharedMesh = bodyMesh;
		bodyRenderer.quality = SkinQuality.Bone4;
		
		// update mesh collider
		MeshCollider meshCollider = modelObject.GetComponent("MeshCollider") as MeshCollider;
		meshCollider.sharedMesh = bodyMesh;
		
		// store the original texuture mesh
		originalBodyUVs = bodyMesh.uv.Clone() as Vector2[];
		preModelScaleUVs = bodyMesh.uv.Clone() as Vector2[];
		xyScalePostZoomPan = Vector2.zero;
		
		startLeftBreastPosition = leftBreastBoneControl.localPosition;
		startRightBreastPosition = rightBreastBoneControl.localPosition;
		
		// Create a list of upper body verts to apply specific scaling to
		upperBodyVerts = new List<BodyVertex>();
		// Vertices are split by world height into three disjoint bands: y at least 13, y from 5 up
		// to but not including 13, and y below 5. Each vertex lands in exactly one list, so the
		// width passes never overlap.
		for(int i = 0; i < bodyMesh.vertexCount; i++){
			if(bodyMesh.vertices[i].y + bodyRenderer.transform.position.y >= UPPER_BODY_Y){
				upperBodyVerts.Add(new BodyVertex(bodyMesh.vertices[i], i));
			}
		}
		
		
		// Create a list of mid body verts to apply specific scaling to
		midBodyVerts = new List<BodyVertex>();
		for(int i = 0; i < bodyMesh.vertexCount; i++){
			if(bodyMesh.vertices[i].y + bodyRenderer.transform.position.y >= MID_BODY_Y){
				if(bodyMesh.vertices[i].y + bodyRenderer.transform.position.y < UPPER_BODY_Y){
					midBodyVerts.Add(new BodyVertex(bodyMesh.vertices[i], i));
				}
			}
		}
		
		
		// Create a list of lower body verts to apply specific scaling to
		lowerBodyVerts = new List<BodyVertex>();
		for(int i = 0; i < bodyMesh.vertexCount; i++){
			if(bodyMesh.vertices[i].y + bodyRenderer.transform.position.y < MID_BODY_Y){
				lowerBodyVerts.Add(new BodyVertex(bodyMesh.vertices[i], i));
			}
		}
		
		defaultLeftPos = leftBreastBoneControl.localPosition;
		defaultRightPos = rightBreastBoneControl.localPosition;
		
		resetOverlayImage();
	}
	
	
	// takes UnityEngine mesh UV's and centers them around the UV center of the model
	public void CenterUVCoordsOnModel(){
		
		Bounds bodyBounds = bodyMesh.bounds;
		Vector3 bodyCenter = bodyMesh.bounds.center;
			
		float minx = bodyBounds.min.x;
		float maxx = bodyBounds.max.x;
		
		float maxy = bodyBounds.max.y;
		float miny = bodyBounds.min.y;
		
		float xrange = maxx - minx;
		float yrange = maxy - miny;
		
		Vector2[] centeredUVs = bodyMesh.uv.Clone() as Vector2[];

		// calculate centered uv coordinates based on vertices
		for(int i = 0; i < bodyMesh.vertexCount; i++){
			centeredUVs[i].x = -(minx - bodyMesh.vertices[i].x)/(xrange);
			// v runs from 0 at the bottom of the bounds to 1 at the top.
			centeredUVs[i].y = 1f - (maxy - bodyMesh.vertices[i].y)/(yrange);
		}
		
		bodyMesh.uv = centeredUVs;
	}
	
	
	// gets the UV coordinate on the model that is in the center of the screen
	public Vector2 GetCenterUV(){
		RaycastHit hit = new RaycastHit();
		MeshCollider meshCollider = modelObject.GetComponent("MeshCollider") as MeshCollider; // get collider
		if(meshCollider.Raycast(Camera.main.ScreenPointToRay(new Vector2(Screen.width/2, Screen.height/2)), out hit, Mathf.Infinity)){
			Debug.Log("Textcoord " + hit.textureCoord);
		}
		// On a miss the default RaycastHit is returned, so the result is a zero UV and later
		// scaling centres on the UV origin.
		return hit.textureCoord;
	}
	
	// gets the UV coordinate on the model at the given screen point, or the screen center if it misses
	public Vector2 GetCenterUV(Vector2 p){
		RaycastHit hit = new RaycastHit();
		MeshCollider meshCollider = modelObject.GetComponent("MeshCollider") as MeshCollider; // get collider
		if(meshCollider.Raycast(Camera.main.ScreenPointToRay(p), out hit, Mathf.Infinity)){
			Debug.Log("Textcoord " + hit.textureCoord);
		}else{
			return GetCenterUV();
		}
		return hit.textureCoord;
	}
	
	// builds matrix to scale texture around a given point. Point and scale is in texture UV space. (CURRENTLY BROKEN!)
	public Matrix4x4 BuildScaleAroundPoint(float x, float y, float sx, float sy){
		Matrix4x4 matrix = new Matrix4x4();
		
		matrix = Matrix4x4.TRS(new Vector3(x, y), Quaternion.identity, new Vector3(sx, sy, 1)) *  // scale	
				 Matrix4x4.TRS(new Vector3(-x, -y, 0), Quaternion.identity, new Vector3(1, 1, 1));  // apply translation
		
		// This second assignment replaces the composite built above, so the returned matrix only
		// scales about the UV origin; callers therefore subtract the centre first and add a
		// translation afterwards.
		matrix = Matrix4x4.TRS( new Vector3(0f, 0f, 0f),
								Quaternion.identity, 
							   	new Vector3(sx, sy, 1));
		return matrix;
	}
	
	public void RotateTextureOverlay(float degrees, Vector2 pivot){
	}
	
	public void PanTextureOverlay(Vector2 deltaPos){
	
		// get the current UV center against the primary model
		Vector2 uvTranslationFromCenter = GetCenterUV();
		textureOffset += deltaPos;
		
		if(deltaPos.magnitude > 0){
			Debug.Log(deltaPos.ToString());
		}
		
		Vector2[] modUVs = bodyMesh.uv.Clone() as Vector2[];
		Quaternion rotation = Quaternion.AngleAxis(textureOrientation, new Vector3(0, 0, 1));
		Matrix4x4 rotationMatrix = new Matrix4x4();
		
		rotationMatrix = Matrix4x4.TRS( new Vector3(0, 0, 0), // translation
													rotation, // rotation
													new Vector3(1.0f, 1.0f, 1.0f)); // scale 
		
		// The drag delta is rotated by the overlay orientation so the pan follows the image's own
		// axes; with textureOrientation 0 it is unchanged.
		deltaPos = (Vector2) rotationMatrix.MultiplyPoint3x4(deltaPos);												
		
		for(int i = 0; i < bodyMesh.vertexCount; i++){
			// pan UVs
			preModelScaleUVs[i] += deltaPos;
		}
		
		bodyMesh.uv = preModelScaleUVs;
		
		// apply body bones width
		applyModelUpperBodyWidth();
		applyModelMidBodyWidth();
		applyModelLowerBodyWidth();
	}
	
	public void ScaleTextureOverlay(Vector2 scale, Vector2 pivot){
		Vector2[] modUVs = bodyMesh.uv.Clone() as Vector2[];
		Vector2 pivotUV = GetCenterUV(pivot);
		Quaternion rotation = Quaternion.AngleAxis(textureOrientation, new Vector3(0, 0, 1));
		Matrix4x4 rotationMatrix = new Matrix4x4();
		
		rotationMatrix = Matrix4x4.TRS( new Vector3(0, 0, 0), // translation
													rotation, // rotation
													new Vector3(1.0f, 1.0f, 1.0f)); // scale 
		
		for(int i = 0; i < bodyMesh.vertexCount; i++){
			// Scaling is about the UV under the pivot point, so the texel under the finger stays
			// put. The result also becomes the new preModelScaleUVs, so repeated pinches compound.
			modUVs[i] = preModelScaleUVs[i] - pivotUV;
			modUVs[i] = new Vector2(modUVs[i].x * scale.x, modUVs[i].y * scale.y) + pivotUV;
		}
		
		bodyMesh.uv = modUVs;
		
		preModelScaleUVs = modUVs;
		
		
		// apply body bones width
		applyModelUpperBodyWidth();
		applyModelMidBodyWidth();
		applyModelLowerBodyWidth();
	}
	
	
	public void scaleOverlayImage(Vector3 newScale, float degrees){
	}
	
	public void resetOverlayImage(){
		
		// reset values
		textureOrientation = 0.0f;
		textureOffset.Set(0.0f, 0.0f);
		
		// scale image to maintain original aspect ratio
		Matrix4x4 scaleMatrix = BuildScaleAroundPoint(0.5f, 0.5f, aspectScale.x*0.94f, aspectScale.y*0.94f);
		Vector2 centeredUV = new Vector2(0.5f, 0.5f);
		
		// hardcoded for this project
		Vector2 postScaleTranslation = new Vector2(0.5f, 0.47f);
		
		// apply UV's from the center of the model
		Vector2[] modUVs = bodyMesh.uv.Clone() as Vector2[];
		
		for(int i = 0; i < bodyMesh.vertexCount; i++){
			// Each UV is moved so 0.5,0.5 sits at the origin, scaled, then shifted by
			// postScaleTranslation. With aspectScale 1,1 the factor is 0.94, so an original UV of
			// 1.0,1.0 becomes 0.47*0.94+0.5 = 0.9418 in x and 0.47*0.94+0.47 = 0.9118 in y.
			modUVs[i] = (Vector2) scaleMatrix.MultiplyPoint3x4(originalBodyUVs[i] - centeredUV) + postScaleTranslation;
		}
		// preModelScaleUVs holds the UVs before body width scaling; the width functions always
		// read from it, so it must be set before they run or they would scale stale UVs.
		preModelScaleUVs = modUVs;
		bodyMesh.uv = modUVs;
		
		// apply body bones width
		applyModelUpperBodyWidth();
		applyModelMidBodyWidth();
		applyModelLowerBodyWidth();
	}
	
	
	
	// Body Width Functions
	
	// apply the upper body width
	private void applyModelUpperBodyWidth(){
		float xScale = shoulderBoneControl.localScale.x;
		
		Vector2[] modUVs = bodyMesh.uv.Clone() as Vector2[];
		Vector2 uvcenter = GetCenterUV();
		
		Quaternion rotation = Quaternion.AngleAxis(textureOrientation*0.0f, new Vector3(0, 0, 1));
		Matrix4x4 m = new Matrix4x4();
		
		m = Matrix4x4.TRS( new Vector3(0, 0, 0), // translation
													rotation, // rotation
													new Vector3(1.0f, 1.0f, 1.0f)); // scale 
		
		// pan over original UVs
		foreach(BodyVertex v in upperBodyVerts){
			// Only x is scaled about the UV under the screen centre; y is kept. With xScale 1.2, a
			// UV 0.1 left of that centre moves to 0.12 left. The rotation here is always identity
			// because textureOrientation is multiplied by zero.
			modUVs[v.index] = uvcenter + Vector2.Scale(preModelScaleUVs[v.index] - uvcenter, m.MultiplyPoint3x4(new Vector2(xScale, 1)));
		}
		
		bodyMesh.uv = modUVs;
	}
	
	// apply the mid body width
	private void applyModelMidBodyWidth(){
		float xScale = stomachBoneControl.localScale.x;
		
		Vector2[] modUVs = bodyMesh.uv.Clone() as Vector2[];
		Vector2 uvcenter = GetCenterUV();
		
		// pan over original UVs
		foreach(BodyVertex v in midBodyVerts){
			modUVs[v.index] = uvcenter + Vector2.Scale(preModelScaleUVs[v.index] - uvcenter, new Vector2(xScale, 1));
		}
		
		bodyMesh.uv = modUVs;
	}
	
	// apply the lower body width
	private void applyModelLowerBodyWidth(){
		float xScale = waistBoneControl.localScale.x;
		
		Vector2[] modUVs = bodyMesh.uv.Clone() as Vector2[];
		Vector2 uvcenter = GetCenterUV();
		
		// pan over original UVs
		foreach(BodyVertex v in lowerBodyVerts){
			modUVs[v.index] = uvcenter + Vector2.Scale(preModelScaleUVs[v.index] - uvcenter, new Vector2(xScale, 1));
		}
		
		bodyMesh.uv = modUVs;
	}
	
	public void scaleModelsUpperBodyWidth(float xScale){
		// breastBoneControl follows the same width, but only shoulderBoneControl's x scale drives
		// the upper UV pass.
		shoulderBoneControl.localScale = new Vector3(xScale, 1, 1);
		breastBoneControl.localScale = new Vector3(xScale, 1, 1);
		applyModelUpperBodyWidth();
	}
	
	public void scaleModelsMidBodyWidth(float xScale){
		stomachBoneControl.localScale = new Vector3(xScale, 1, 1);
		applyModelMidBodyWidth();
	}
	
	public void scaleModelsLowerBodyWidth(float xScale){
		waistBoneControl.localScale = new Vector3(xScale, 1, 1);
		applyModelLowerBodyWidth();
	}
	
	// take a screenshot and save. Currently deprecated.
	public void saveScreenShot(){
	}
	
	IEnumerator textureFileName(string msg){
		WWW fileLoader = new WWW("file://" + msg);
		yield return fileLoader;
		
		modelTexture = fileLoader.texture;
		
		// calculate correct aspect ratio and max it all out.
		if(modelTexture.width < modelTexture.height){
			// aspectScale keeps the image ratio by stretching the UV axis of the shorter side; for
			// a 600 by 800 photo x becomes 800/600, about 1.33.
			aspectScale.x = (float)modelTexture.height/(float)modelTexture.width;
			aspectScale.y = 1.0f;
		}else{
			aspectScale.y = (float)modelTexture.width/(float)modelTexture.height;
			aspectScale.x = 1.0f;
		}
		
		resetOverlayImage();
	}
	
	// logistic curve over the unit range
	public float LogisticFunctionUnit(float x){
		float k = 12.0f;
		float x0 = 0.5f;
		float L = 1.0f;
		
		return L / (1 + Mathf.Pow(2.7182818f, -k*(x-x0)));
	}
	
	// the main function for manipulating the asset based on bra volume
	public void adjustBreastBonesForSize(float newBreastSize, bool isUserCupSize){
		// Calculate the implant size by subtracting the user's bra size if it's not already set
		if(!isUserCupSize){
			float mlToCup = 0.0016f;
			float implantMl = newBreastSize * mlToCup;
			// This power-based value is always replaced below for volumes under 600; it only
			// survives for 600 and above.
			implantSize = Mathf.Pow(implantMl, (1.0f/userCupSize));
			
			if(newBreastSize < 100){
				// Piecewise volume to size: 50 gives 0.15, 100 gives 0.30, 400 gives 0.66, both
				// before the 0.75 factor. The two pieces meet at 100, so the curve is continuous
				// there.
				implantSize = (0.30f * (float)newBreastSize/100.0f);
			}else if(newBreastSize < 600){
				implantSize = (0.12f * (float)newBreastSize/100.0f) + 0.18f;
			}
			
			implantSize *= 0.75f;
		}else{
			// Setting the user's own cup size keeps the previous implantSize, so the sum below
			// still includes any implant chosen earlier.
			userCupSize = newBreastSize;
		}
		
		// Now that it's been calculated, sum the user's size and the implant size
		newBreastSize = userCupSize + implantSize;
		Debug.Log(newBreastSize);
		
		// voodoo magic for handling spherical scaling
		float newScale = (-Mathf.Sqrt(1-Mathf.Pow(((float)newBreastSize-0.5f)/2.0f, 2))+1) * 1.8f + 0.8f + 1.0f; // quadratic handling
		
		newScale /= 2.0f;
		// A larger implant enlarges the breast further; implantSize 0.3 multiplies by 1.1.
		newScale *= implantSize/3.0f + 1.0f;
		
		Debug.Log("new scale " + newScale);
		
		// adjust breast X-bone to be more mild and lateral - it's hardcoded right now
		float newXScale = Mathf.Sin( (float)(newBreastSize-1.5f)/2.0f*Mathf.PI/2.5f )/2.0f - 1.0f;
		
		// Handling for outward pushup of breast bones
		float newZScale =  ((float)newBreastSize - 0.9f) * 1.5f + 1.0f;
		float newYScale = 1.1f;
		float depthScale = (Mathf.Sin( (float)(newBreastSize+0.6f)/2.5f*Mathf.PI/2.0f )*2.0f-0.05f)/2.0f;
		
		// Width and height use 85 percent of the growth beyond 1, so a newScale of 1.2 gives 1.17;
		// depth uses the full scale times depthScale.
		leftBreastBoneControl.localScale = new Vector3((newScale-1.0f)*0.85f+1.0f, (newScale-1.0f)*0.85f+1.0f, newScale*depthScale);
		rightBreastBoneControl.localScale = new Vector3((newScale-1.0f)*0.85f+1.0f, (newScale-1.0f)*0.85f+1.0f, newScale*depthScale);
		
		// apply new breast bone position
		leftBreastBoneControl.localPosition = startLeftBreastPosition + new Vector3(-1.0f*newXScale, -1.0f*newYScale, 1.0f*newZScale);
		rightBreastBoneControl.localPosition = startRightBreastPosition + new Vector3(1.0f*newXScale, -1.0f*newYScale, 1.0f*newZScale);
	}
	
	// mostly used for debugging/camera position setup
	public void rotateModelYAxis(float rot){
		Vector3 oldRot = modelObject.transform.localEulerAngles;
		oldRot.y -= rot*0.8f;
		modelObject.transform.localEulerAngles = oldRot;
	}
	
	// mostly used for debugging/camera position setup
	public void setDefaultTexture(){
		Texture2D n = Resources.Load("testPhoto3", typeof(Texture2D)) as Texture2D;
		materialNode.renderer.material.mainTexture = n;
		Debug.Log(materialNode.renderer.material.mainTexture);
	}
}
/////////////////////////////////////////////////////////////////////////////////////////////////////
// END Edit Body



// helper class created to contain data within bodies by vertex for transforming the body shape
class BodyVertex{
	public Vector2 vert;
	public int index;
	
	public BodyVertex(Vector2 vert, int index){
		this.vert = vert;
		this.index = index;
	}
}


public enum TTSQueueMode{ Flush, Add }
