// The host's part that Unity's scene files would do: each controller's scene built in code, with the
// objects, components and fields that the controllers name, a blank placeholder mesh and textures.
using UnityEngine;
using iGUI;

public static class Scenes {
	// The scene of Main (ARCupsize.cs) with its iGUI screens.
	public static Main BuildMain() {
		// Tagged MainCamera so Camera.main finds it. With no rotation set it looks along +z, and
		// from height 10 and 30 units back it faces the middle of the placeholder grid, which
		// spans heights 0 to 20 in the z = 0 plane.
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 10, -30);

		// No field keeps this object; it can be reached only by its tag or its name.
		GameObject materialNode = new GameObject("MaterialNode");
		materialNode.tag = "MaterialNode";
		materialNode.AddComponent<Renderer>();

		// ArModel starts inactive, and so does Body under it. The MeshCollider reports no hit
		// while Body is inactive in the hierarchy, so the model can be picked only once ArModel is
		// activated.
		GameObject arModel = new GameObject("ArModel");
		arModel.active = false;
		GameObject model = new GameObject("Body");
		model.transform.parent = arModel.transform;
		SkinnedMeshRenderer body = model.AddComponent<SkinnedMeshRenderer>();
		body.sharedMesh = PlaceholderMesh();
		// The collider shares the renderer's mesh, so rays hit exactly the drawn grid and the
		// hit's textureCoord comes from the grid's uv.
		model.AddComponent<MeshCollider>().sharedMesh = body.sharedMesh;

		// Screens stays inactive until every menu is built and is activated just before Main. Each
		// menu object is inactive itself, so the menus stay hidden after that.
		GameObject screens = new GameObject("Screens");
		screens.active = false;
		GameObject nextBack = new GameObject("NextBackButton");
		nextBack.transform.parent = screens.transform;
		// The Next button gets a root of its own under NextBackButton. The object is kept so it
		// can be handed to Main as ButtonNext.
		GameObject buttonNext = Menu("ButtonNext", nextBack.transform,
			Button("nextButton", "Next", new Rect(628, 944, 120, 60)));

		// Main is added while its object is inactive, so it does not wake before the fields below
		// are set. It is activated last of all.
		GameObject main = new GameObject("Main");
		main.active = false;
		Main m = main.AddComponent<Main>();
		m.modelObject = model;
		m.bodyRenderer = body;
		m.ArModel = arModel;
		m.Overlay = new GameObject("Overlay");
		m.overlayImageRenderer = m.Overlay.AddComponent<Renderer>();
		m.defaultOverlayMat = new Material();
		m.defaultOverlayMat.mainTexture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
		m.shoulderBoneControl = Bone("shoulders", model, 0, 15);
		m.leftArmBoneControl = Bone("leftArm", model, -4, 15);
		m.rightArmBoneControl = Bone("rightArm", model, 4, 15);
		m.breastBoneControl = Bone("breasts", model, 0, 13);
		m.leftBreastBoneControl = Bone("leftBreast", model, -1.5f, 13);
		m.rightBreastBoneControl = Bone("rightBreast", model, 1.5f, 13);
		m.stomachBoneControl = Bone("stomach", model, 0, 9);
		m.waistBoneControl = Bone("waist", model, 0, 3);
		// Each element's variableName matches a handler in MainScreens, as startButton matches
		// startButton_Click, so a renamed element needs a renamed handler.
		m.MainMenu = Menu("MainMenu", screens.transform,
			Button("selectPhotoButton", "Select Photo", new Rect(234, 300, 300, 60)),
			Button("startButton", "Start", new Rect(234, 400, 300, 60)),
			Button("aboutButton", "About", new Rect(234, 500, 300, 60)));
		m.About = Menu("About", screens.transform,
			Label("aboutLabel", "Fits a photo onto a 3D body model and reshapes it.", new Rect(84, 200, 600, 100)),
			Button("aboutBackButton", "Back", new Rect(234, 800, 300, 60)));
		m.UserCupSize = Menu("UserCupSize", screens.transform,
			Label("userCupSizeLabel", "What is your current cup size?", new Rect(84, 100, 600, 60)),
			Slider("cupSizeSlider", "Cup size", 0, 2, 1));
		m.EditZoom = Menu("EditZoom", screens.transform,
			Label("editZoomLabel", "Position and scale your photo to fit over the 3D model.", new Rect(84, 100, 600, 60)),
			Slider("moveAcrossSlider", "Move across", -0.5f, 0.5f, 0, 700),
			Slider("moveUpSlider", "Move up", -0.5f, 0.5f, 0, 760),
			Slider("zoomSlider", "Zoom", 0.5f, 2, 1, 820));
		m.AjustModel = Menu("AjustModel", screens.transform,
			Slider("upperWidthSlider", "Upper", 0.5f, 1.5f, 1, 700),
			Slider("midWidthSlider", "Middle", 0.5f, 1.5f, 1, 760),
			Slider("lowerWidthSlider", "Lower", 0.5f, 1.5f, 1, 820));
		m.SetCupSize = Menu("SetCupSize", screens.transform,
			Slider("implantSlider", "Implant ml", 0, 800, 0));
		m.ViewCupSize = Menu("ViewCupSize", screens.transform,
			Slider("rotationSlider", "Rotation", -180, 180, 0));
		// The Back screen is not kept; it is reached as a child of NextBackButton.
		Menu("BackButton", nextBack.transform, Button("backButton", "Back", new Rect(20, 944, 120, 60)));
		m.NextBackButton = nextBack;
		m.ButtonNext = buttonNext;
		screens.active = true;
		main.active = true;
		return m;
	}

	// The scene of GUIManager.
	public static GUIManager BuildGui() {
		GameObject torso = new GameObject("torso");
		GameObject materialNode = new GameObject("materialNode");
		materialNode.tag = "MaterialNode";
		materialNode.AddComponent<Renderer>();
		materialNode.transform.parent = torso.transform;
		GameObject helpText = new GameObject("HelpText");
		helpText.AddComponent<GUIText>();
		// GUIText takes its place from the transform in viewport units, 0 to 1, so this puts the
		// help text near the top left.
		helpText.transform.position = new Vector3(0.05f, 0.95f, 0);
		GameObject body = new GameObject("body");
		body.transform.parent = torso.transform;
		SkinnedMeshRenderer renderer = body.AddComponent<SkinnedMeshRenderer>();
		renderer.sharedMesh = PlaceholderMesh();

		GameObject manager = new GameObject("GUIManager");
		manager.active = false;
		GUIManager g = manager.AddComponent<GUIManager>();
		g.bodyMeshRenderer = renderer;
		g.shoulders = Bone("shoulders", body, 0, 15);
		g.breasts = Bone("breasts", body, 0, 13);
		g.waist = Bone("waist", body, 0, 9);
		g.pelvis = Bone("pelvis", body, 0, 3);
		// These two bones are made but given to no field; they exist only as children of body
		// named leftboob and rightboob.
		Bone("leftboob", body, -1.5f, 13);
		Bone("rightboob", body, 1.5f, 13);
		g.pictureOverlay = new GameObject("pictureOverlay").transform;
		g.pictureOverlay.gameObject.active = false;
		manager.active = true;
		return g;
	}

	// A flat grid facing the camera: 10 wide, world height 0 to 20, uv 0 to 1.
	static Mesh PlaceholderMesh() {
		// With 4 columns and 20 rows there are 5 × 21 = 105 vertices and 4 × 20 × 6 = 480 triangle
		// indices. Vertex x runs -5, -2.5, 0, 2.5, 5 and y runs 0 to 20 in steps of 1.
		const int columns = 4, rows = 20;
		Vector3[] vertices = new Vector3[(columns + 1) * (rows + 1)];
		Vector2[] uv = new Vector2[vertices.Length];
		int[] triangles = new int[columns * rows * 6];
		for (int y = 0, i = 0; y <= rows; y++) {
			for (int x = 0; x <= columns; x++, i++) {
				vertices[i] = new Vector3(-5 + 10f * x / columns, y, 0);
				uv[i] = new Vector2((float)x / columns, (float)y / rows);
			}
		}
		for (int y = 0, t = 0; y < rows; y++) {
			for (int x = 0; x < columns; x++, t += 6) {
				// i is the cell's bottom-left vertex, i + 1 its right neighbour and i + columns +
				// 1 the vertex above it. For the first cell the two triangles are 0, 5, 1 and 1,
				// 5, 6.
				int i = y * (columns + 1) + x;
				triangles[t] = i;
				triangles[t + 1] = i + columns + 1;
				triangles[t + 2] = i + 1;
				triangles[t + 3] = i + 1;
				triangles[t + 4] = i + columns + 1;
				triangles[t + 5] = i + columns + 2;
			}
		}
		Mesh mesh = new Mesh();
		mesh.name = "Placeholder";
		// Vertices are set before uv because the uv setter rejects an array whose length differs
		// from the vertex count, 105 each here.
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uv;
		return mesh;
	}

	static Transform Bone(string name, GameObject parent, float x, float y) {
		GameObject bone = new GameObject(name);
		bone.transform.parent = parent.transform;
		// The bone is a plain child transform placed at x and y on the grid; nothing binds it to
		// the mesh's vertices.
		bone.transform.localPosition = new Vector3(x, y, 0);
		return bone.transform;
	}

	// A screen: an inactive object holding an iGUI root whose code class is MainScreens, with the
	// given elements as its children.
	static GameObject Menu(string name, Transform parent, params GameObject[] elements) {
		GameObject screen = new GameObject(name);
		screen.active = false;
		screen.transform.parent = parent;
		// codeTypeName is set while the screen is inactive, so the root's Awake, which runs only
		// once the screen becomes active, already looks up MainScreens.
		iGUIRoot root = screen.AddComponent<iGUIRoot>();
		root.codeTypeName = "MainScreens";
		foreach (GameObject element in elements) element.transform.parent = screen.transform;
		return screen;
	}

	static T Element<T>(string variableName, string text, Rect positionAndSize) where T : iGUIElement {
		GameObject go = new GameObject(variableName);
		// Made inactive so the component does not wake until its fields are set.
		go.active = false;
		T element = go.AddComponent<T>();
		// onCreate runs before the fields below are set, so whatever it gives them is replaced.
		element.onCreate();
		element.variableName = variableName;
		element.label.text = text;
		element.positionAndSize = positionAndSize;
		// Reactivated before it is parented; under an inactive screen it still stays inactive in
		// the hierarchy.
		go.active = true;
		return element;
	}

	static GameObject Button(string variableName, string text, Rect positionAndSize) {
		return Element<iGUIButton>(variableName, text, positionAndSize).gameObject;
	}

	static GameObject Label(string variableName, string text, Rect positionAndSize) {
		return Element<iGUILabel>(variableName, text, positionAndSize).gameObject;
	}

	static GameObject Slider(string variableName, string text, float min, float max, float value, float y = 700) {
		// Every slider is 600 wide and 40 high at x 84; only its height on the screen differs.
		iGUIFloatHorizontalSlider slider = Element<iGUIFloatHorizontalSlider>(variableName, text, new Rect(84, y, 600, 40));
		slider.min = min;
		slider.max = max;
		slider.value = value;
		return slider.gameObject;
	}
}
