// Main (001_part/src/ARCupsize.cs) on the scene that example/ builds: its menus through clicks on the iGUI
// buttons, and the body mesh, overlay UVs and bones that the screens and the photo plug-in drive.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using Xunit;

public class MainTests {
	// Button centres in the scene of Scenes.BuildMain (screen pixels, origin top-left).
	const float MenuX = 384, SelectPhotoY = 330, StartY = 430, AboutY = 530, AboutBackY = 830;
	const float NextX = 688, BackX = 80, NextBackY = 974;
	// Slider tracks run from x 324 to 684; rows at y 700 (first slider of a screen), 760 and 820.
	const float TrackX = 324, TrackWidth = 360;

	static Main Build() {
		Harness.Reset();
		Scenes.BuildMain();
		Player.Frame();
		return Main.main;
	}

	// Each click is followed by 10 frames (1/3 s), so quick clicks on one button are not double clicks.
	static void Next(int times = 1) {
		for (int i = 0; i < times; i++) {
			Player.Click(NextX, NextBackY);
			Player.Frames(10);
		}
	}

	static void Back() {
		Player.Click(BackX, NextBackY);
		Player.Frames(10);
	}
	static void Slide(float y, float t) { Player.Click(TrackX + TrackWidth * t, y + 6); }
	// Press the slider at one point of its track, drag to another and let go.
	static void Drag(float y, float from, float to) {
		Player.Down(TrackX + TrackWidth * from, y + 6);
		Player.Frame();
		Player.Drag(TrackX + TrackWidth * to, y + 6);
		Player.Frame();
		Player.Up(TrackX + TrackWidth * to, y + 6);
		Player.Frame();
	}

	static Renderer MaterialNode() { return GameObject.FindGameObjectWithTag("MaterialNode").renderer; }
	static Vector2[] Uvs(Main m) { return m.bodyRenderer.sharedMesh.uv; }
	static Vector3[] Vertices(Main m) { return m.bodyRenderer.sharedMesh.vertices; }
	static Texture BodyTexture(Main m) { return m.bodyRenderer.material.mainTexture; }

	// The vertex at world (0,10,0), the point under the screen centre.
	const int CentreVertex = 52;

	static void Near(float expected, float actual, string what) {
		Assert.True(Math.Abs(expected - actual) < 1e-4, what + ": expected " + expected.ToString("F5") + ", got " + actual.ToString("F5"));
	}

	static void Near(Vector3 expected, Vector3 actual, string what) {
		Near(expected.x, actual.x, what + ".x");
		Near(expected.y, actual.y, what + ".y");
		Near(expected.z, actual.z, what + ".z");
	}

	// Exactly one of the seven screens is active.
	static void OnlyScreen(Main m, GameObject screen) {
		foreach (GameObject s in new[] { m.MainMenu, m.About, m.UserCupSize, m.EditZoom, m.AjustModel, m.SetCupSize, m.ViewCupSize }) {
			Assert.True(s.active == (s == screen), s.name + (s.active ? " is active" : " is not active"));
		}
	}

	static string Drawn() { return string.Join("\n", Player.DrawList); }

	[Fact]
	public void StartsOnTheMainMenuWithTheMaterialNodeHidden() {
		Main m = Build();
		Assert.Equal(Main.AppState.MAIN, Main.appState);
		OnlyScreen(m, m.MainMenu);
		Assert.False(MaterialNode().enabled);
		Assert.True(Harness.Drew("Style", "Start"), Drawn());
	}

	[Fact]
	public void StartShowsTheCupSizeStepAndBackReturnsToTheMainMenu() {
		Main m = Build();
		Player.Click(MenuX, StartY);
		Assert.Equal(Main.AppState.USERCUPSIZE, Main.appState);
		OnlyScreen(m, m.UserCupSize);
		Assert.True(MaterialNode().enabled);
		Assert.True(m.ArModel.active && m.NextBackButton.active);
		Assert.Null(BodyTexture(m));
		Assert.True(Harness.Drew("Label", "What is your current cup size?"), Drawn());

		Back();
		Assert.Equal(Main.AppState.MAIN, Main.appState);
		OnlyScreen(m, m.MainMenu);
		Assert.False(m.ArModel.active || m.NextBackButton.active);
		Assert.True(Harness.Drew("Style", "Start") && !Harness.Drew("Style", "Back"), Drawn());
	}

	[Fact]
	public void AboutAndItsBackButton() {
		Main m = Build();
		Player.Click(MenuX, AboutY);
		Assert.Equal(Main.AppState.ABOUT, Main.appState);
		OnlyScreen(m, m.About);
		Assert.True(Harness.Drew("Label", "Fits a photo onto a 3D body model and reshapes it."), Drawn());

		Player.Click(MenuX, AboutBackY);
		Assert.Equal(Main.AppState.MAIN, Main.appState);
		OnlyScreen(m, m.MainMenu);
		Assert.True(Harness.Drew("Style", "About"), Drawn());
	}

	static void AtStep(Main m, Main.AppState state, GameObject screen, string label) {
		Assert.Equal(state, Main.appState);
		OnlyScreen(m, screen);
		Assert.True(Harness.Drew("Label", label), Drawn());
	}

	// EDITZOOM shows the overlay and puts the default overlay texture, clamped, on the body.
	static void AtEditZoom(Main m) {
		AtStep(m, Main.AppState.EDITZOOM, m.EditZoom, "Position and scale your photo to fit over the 3D model.");
		Assert.True(m.Overlay.active);
		Assert.Same(m.defaultOverlayMat.mainTexture, BodyTexture(m));
		Assert.Equal(TextureWrapMode.Clamp, BodyTexture(m).wrapMode);
	}

	[Fact]
	public void NextThroughTheStepsAndBackThroughThem() {
		Main m = Build();
		Player.Click(MenuX, StartY);
		Next();
		AtEditZoom(m);
		Next();
		AtStep(m, Main.AppState.AJUSTMODEL, m.AjustModel, "Upper");
		Assert.False(m.Overlay.active);
		Next();
		AtStep(m, Main.AppState.SETCUPSIZE, m.SetCupSize, "Implant ml");
		Next();
		AtStep(m, Main.AppState.VIEWCUPSIZE, m.ViewCupSize, "Rotation");
		Assert.False(m.ButtonNext.active);
		Assert.False(Harness.Drew("Style", "Next"), Drawn());

		Back();
		AtStep(m, Main.AppState.SETCUPSIZE, m.SetCupSize, "Implant ml");
		Assert.True(m.ButtonNext.active);
		Assert.True(Harness.Drew("Style", "Next"), Drawn());
		Back();
		AtStep(m, Main.AppState.AJUSTMODEL, m.AjustModel, "Upper");
		BodyTexture(m).wrapMode = TextureWrapMode.Repeat;
		Back();
		AtEditZoom(m);
		Back();
		AtStep(m, Main.AppState.USERCUPSIZE, m.UserCupSize, "What is your current cup size?");
		Assert.False(m.Overlay.active);
		Assert.Null(BodyTexture(m));
	}

	// Start splits the vertices by world height into >= 13, 5..13 and < 5; each width slider scales the
	// u of its band only, about the UV under the screen centre, and sets its bone's x scale.
	[Theory]
	[InlineData(700f, 13f, 99f)]
	[InlineData(760f, 5f, 13f)]
	[InlineData(820f, -99f, 5f)]
	public void AWidthSliderScalesOnlyItsBandsUVs(float sliderY, float bandMin, float bandMax) {
		Main m = Build();
		Player.Click(MenuX, StartY);
		Next(2);
		Vector2[] before = Uvs(m);
		Vector2 centre = before[CentreVertex];
		Slide(sliderY, 0.8f);	// 0.5 + 0.8 = 1.3

		Transform bone = sliderY == 700f ? m.shoulderBoneControl : sliderY == 760f ? m.stomachBoneControl : m.waistBoneControl;
		Near(1.3f, bone.localScale.x, bone.name + " scale");
		if (sliderY == 700f) Near(1.3f, m.breastBoneControl.localScale.x, "breasts scale");
		Vector2[] after = Uvs(m);
		Vector3[] vertices = Vertices(m);
		int moved = 0;
		for (int i = 0; i < after.Length; i++) {
			bool inBand = vertices[i].y >= bandMin && vertices[i].y < bandMax;
			float u = inBand ? centre.x + (before[i].x - centre.x) * 1.3f : before[i].x;
			Near(u, after[i].x, "u of vertex " + i);
			Near(before[i].y, after[i].y, "v of vertex " + i);
			if (inBand && Math.Abs(after[i].x - before[i].x) > 1e-3) moved++;
		}
		Assert.True(moved > 0);
	}

	// The widths always start from the UVs before width scaling: applying one twice does not compound.
	[Fact]
	public void WidthsDoNotCompound() {
		Main m = Build();
		Player.Click(MenuX, StartY);
		Next();
		m.scaleModelsLowerBodyWidth(1.2f);
		Vector2[] once = Uvs(m);
		m.scaleModelsLowerBodyWidth(1.2f);
		Vector2[] twice = Uvs(m);
		for (int i = 0; i < once.Length; i++) Near(once[i].x, twice[i].x, "u of vertex " + i);
	}

	// The overlay fit: each UV is the original UV moved so 0.5,0.5 sits at the origin, scaled by one
	// factor an axis (in the ratio of aspectScale), then shifted by (0.5, 0.47).
	static void AssertFit(Main m, float aspectX, float aspectY) {
		Vector2[] uv = Uvs(m);
		Vector3[] vertices = Vertices(m);
		float sx = uv[104].x - uv[0].x, sy = uv[104].y - uv[0].y;
		Near(aspectX / aspectY, sx / sy, "aspect of the fit");
		for (int i = 0; i < uv.Length; i++) {
			Near(0.5f + ((vertices[i].x + 5) / 10 - 0.5f) * sx, uv[i].x, "u of vertex " + i);
			Near(0.47f + (vertices[i].y / 20 - 0.5f) * sy, uv[i].y, "v of vertex " + i);
		}
	}

	// At EDITZOOM without a photo the fit is reset at a square aspect from the original UVs, however
	// the UVs were panned before; the Move slider keeps its value, so it pans on from there.
	[Fact]
	public void ResetOverlayImageFitsTheOriginalUVs() {
		Main m = Build();
		Player.Click(MenuX, StartY);
		Next();
		AssertFit(m, 1, 1);
		Vector2[] fitted = Uvs(m);
		Slide(700, 0.7f);	// Move across -0.5..0.5: 0.2
		Back();
		Next();
		Vector2[] uv = Uvs(m);
		for (int i = 0; i < uv.Length; i++) {
			Near(fitted[i].x, uv[i].x, "u of vertex " + i);
			Near(fitted[i].y, uv[i].y, "v of vertex " + i);
		}
		Slide(700, 0.9f);	// 0.4
		for (int i = 0; i < uv.Length; i++) Near(fitted[i].x - 0.2f, Uvs(m)[i].x, "u of vertex " + i);
	}

	// The Move sliders pan every UV against each change, so the photo moves the slider's way on the
	// model; Zoom scales the UVs by last / new value about the UV under the screen centre, so the photo
	// grows as it goes up.
	[Fact]
	public void EditZoomSlidersPanAndZoomThePhoto() {
		Main m = Build();
		Player.Click(MenuX, StartY);
		Next();
		Vector2[] before = Uvs(m);
		Drag(700, 0.6f, 0.8f);	// Move across -0.5..0.5: 0.1, then 0.3
		Slide(760, 0.4f);	// Move up: -0.1
		Vector2[] panned = Uvs(m);
		for (int i = 0; i < panned.Length; i++) {
			Near(before[i].x - 0.3f, panned[i].x, "u of vertex " + i);
			Near(before[i].y + 0.1f, panned[i].y, "v of vertex " + i);
		}
		Vector2 centre = m.GetCenterUV();
		Drag(820, 0.5f, 1);	// Zoom 0.5..2: 1.25, then 2
		Vector2[] zoomed = Uvs(m);
		for (int i = 0; i < zoomed.Length; i++) {
			Near(centre.x + (panned[i].x - centre.x) / 2, zoomed[i].x, "u of vertex " + i);
			Near(centre.y + (panned[i].y - centre.y) / 2, zoomed[i].y, "v of vertex " + i);
		}
	}

	// A pan keeps the body widths: the band is scaled again about the new centre UV.
	[Fact]
	public void PanKeepsTheBodyWidths() {
		Main m = Build();
		Player.Click(MenuX, StartY);
		Next();
		Vector2[] before = Uvs(m);
		m.scaleModelsUpperBodyWidth(1.2f);
		Vector2 delta = new Vector2(0.2f, 0);
		Slide(700, 0.3f);	// Move across: -0.2
		Vector2 centre = before[CentreVertex] + delta;
		Vector2[] after = Uvs(m);
		Vector3[] vertices = Vertices(m);
		for (int i = 0; i < after.Length; i++) {
			float u = before[i].x + delta.x;
			if (vertices[i].y >= 13) u = centre.x + (u - centre.x) * 1.2f;
			Near(u, after[i].x, "u of vertex " + i);
			Near(before[i].y + delta.y, after[i].y, "v of vertex " + i);
		}
	}

	// Scaling is about the UV under the pivot (screen pixels, origin bottom-left), or under the screen
	// centre when the pivot misses the model; repeated scales compound.
	[Theory]
	[InlineData(484f, 612f, 484f, 612f)]
	[InlineData(0f, 0f, 384f, 512f)]
	public void ScaleKeepsTheTexelUnderThePivot(float pivotX, float pivotY, float fixedX, float fixedY) {
		Main m = Build();
		Player.Click(MenuX, StartY);
		Next();
		Vector2 pivot = new Vector2(pivotX, pivotY), fixedPoint = new Vector2(fixedX, fixedY);
		Vector2 texel = m.GetCenterUV(fixedPoint);
		float spread = Uvs(m)[104].x - Uvs(m)[0].x;
		m.ScaleTextureOverlay(new Vector2(2, 2), pivot);
		m.ScaleTextureOverlay(new Vector2(2, 2), pivot);
		Near(texel.x, m.GetCenterUV(fixedPoint).x, "u under the fixed point");
		Near(texel.y, m.GetCenterUV(fixedPoint).y, "v under the fixed point");
		Near(spread * 4, Uvs(m)[104].x - Uvs(m)[0].x, "u spread");
	}

	[Fact]
	public void CenterUVCoordsSpansTheBounds() {
		Main m = Build();
		Player.Click(MenuX, StartY);
		Next();
		m.CenterUVCoordsOnModel();
		Vector2[] uv = Uvs(m);
		Vector3[] vertices = Vertices(m);
		for (int i = 0; i < uv.Length; i++) {
			Near((vertices[i].x + 5) / 10, uv[i].x, "u of vertex " + i);
			Near(vertices[i].y / 20, uv[i].y, "v of vertex " + i);
		}
	}

	// The breast bones for a total size (the user's size plus the implant size), by the formula in
	// adjustBreastBonesForSize; the bones start at (-1.5,13,0) and (1.5,13,0).
	static void AssertBreastBones(Main m, float user, float implant) {
		float size = user + implant;
		float scale = ((-Mathf.Sqrt(1 - Mathf.Pow((size - 0.5f) / 2f, 2)) + 1) * 1.8f + 1.8f) / 2f * (implant / 3f + 1f);
		float x = Mathf.Sin((size - 1.5f) / 2f * Mathf.PI / 2.5f) / 2f - 1f;
		float z = (size - 0.9f) * 1.5f + 1f;
		float depth = (Mathf.Sin((size + 0.6f) / 2.5f * Mathf.PI / 2f) * 2f - 0.05f) / 2f;
		float wide = (scale - 1f) * 0.85f + 1f;
		Vector3 expected = new Vector3(wide, wide, scale * depth);
		Near(expected, m.leftBreastBoneControl.localScale, "left scale");
		Near(expected, m.rightBreastBoneControl.localScale, "right scale");
		Near(new Vector3(-1.5f - x, 13 - 1.1f, z), m.leftBreastBoneControl.localPosition, "left position");
		Near(new Vector3(1.5f + x, 13 - 1.1f, z), m.rightBreastBoneControl.localPosition, "right position");
	}

	[Fact]
	public void CupSizeAndImplantSlidersSetTheBreastBones() {
		Main m = Build();
		Player.Click(MenuX, StartY);
		Slide(700, 0.6f);	// cup size 0..2: 1.2
		AssertBreastBones(m, 1.2f, 0);
		Next(3);
		Slide(700, 0.5f);	// implant 0..800 ml: 400
		AssertBreastBones(m, 1.2f, 0.66f * 0.75f);
	}

	// Implant ml to size (before the 0.75 factor): 0.30 per 100 ml below 100, 0.12 per 100 ml + 0.18
	// from 100 to 600 (the pieces meet at 100), (ml * 0.0016) ^ (1 / user size) from 600 (here
	// 1.12 ^ (1 / 1.2)). Setting the user's size afterwards keeps the implant.
	[Theory]
	[InlineData(50f, 0.15f)]
	[InlineData(99.9f, 0.2997f)]
	[InlineData(100f, 0.30f)]
	[InlineData(400f, 0.66f)]
	[InlineData(700f, 1.0990438f)]
	public void ImplantVolumeCurve(float ml, float size) {
		Main m = Build();
		m.adjustBreastBonesForSize(1.2f, true);
		m.adjustBreastBonesForSize(ml, false);
		AssertBreastBones(m, 1.2f, size * 0.75f);
		m.adjustBreastBonesForSize(1.5f, true);
		AssertBreastBones(m, 1.5f, size * 0.75f);
	}

	[Fact]
	public void RotationSliderTurnsTheModel() {
		Main m = Build();
		Player.Click(MenuX, StartY);
		Next(4);
		Player.Down(TrackX + TrackWidth * 0.75f, 706);	// -180..180: 90
		Player.Frame();
		Near(-72f, m.modelObject.transform.localEulerAngles.y, "after 90");
		Player.Drag(TrackX + TrackWidth * 0.25f, 706);	// -90
		Player.Frame();
		Player.Up(TrackX + TrackWidth * 0.25f, 706);
		Player.Frame();
		Near(72f, m.modelObject.transform.localEulerAngles.y, "after -90");
	}

	// The plug-in picks the file named by PHOTO_LIBRARY_FILE; the photo keeps its aspect by stretching
	// the UVs of its shorter side, and EDITZOOM shows it clamped without resetting that fit.
	[Theory]
	[InlineData(600, 800, 800f / 600f, 1f)]
	[InlineData(800, 600, 1f, 800f / 600f)]
	public void APickedPhotoLoadsWithItsAspect(int width, int height, float aspectX, float aspectY) {
		string dir = Path.Combine(Path.GetTempPath(), "MainTests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		try {
			Environment.SetEnvironmentVariable("PHOTO_LIBRARY_FILE", WritePng(Path.Combine(dir, "photo.png"), width, height));
			Main m = Build();
			Player.Click(MenuX, SelectPhotoY);
			Player.Frames(2);
			Assert.NotNull(m.modelTexture);
			Assert.Equal(width, m.modelTexture.width);
			Assert.Equal(height, m.modelTexture.height);

			Player.Click(MenuX, StartY);
			Next();
			Assert.Same(m.modelTexture, BodyTexture(m));
			Assert.Equal(TextureWrapMode.Clamp, m.modelTexture.wrapMode);
			AssertFit(m, aspectX, aspectY);
		} finally {
			Environment.SetEnvironmentVariable("PHOTO_LIBRARY_FILE", null);
			Directory.Delete(dir, true);
		}
	}

	[Fact]
	public void SetDefaultTextureShowsTestPhoto3OnTheMaterialNode() {
		Main m = Build();
		m.setDefaultTexture();
		Assert.Equal("testPhoto3", MaterialNode().material.mainTexture.name);
	}

	[Theory]
	[InlineData(0f)]
	[InlineData(0.5f)]
	[InlineData(1f)]
	public void LogisticFunctionUnit(float x) {
		Main m = Build();
		Near((float)(1 / (1 + Math.Exp(-12 * (x - 0.5)))), m.LogisticFunctionUnit(x), "at " + x);
	}

	// A grey PNG of the given size (stored scanlines, zlib-compressed).
	static string WritePng(string path, int width, int height) {
		MemoryStream pixels = new MemoryStream();
		using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Fastest, true)) {
			byte[] row = new byte[1 + width];
			for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
		}
		byte[] header = new byte[13];
		BinaryPrimitives.WriteInt32BigEndian(header, width);
		BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
		header[8] = 8;	// bit depth; colour type 0 (grey)
		using (FileStream file = File.Create(path)) {
			file.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			Chunk(file, "IHDR", header);
			Chunk(file, "IDAT", pixels.ToArray());
			Chunk(file, "IEND", new byte[0]);
		}
		return path;
	}

	static void Chunk(Stream s, string type, byte[] data) {
		byte[] length = new byte[4], crc = new byte[4];
		BinaryPrimitives.WriteInt32BigEndian(length, data.Length);
		byte[] typed = new byte[4 + data.Length];
		for (int i = 0; i < 4; i++) typed[i] = (byte)type[i];
		data.CopyTo(typed, 4);
		uint c = 0xFFFFFFFF;
		foreach (byte b in typed) {
			c ^= b;
			for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
		}
		BinaryPrimitives.WriteUInt32BigEndian(crc, ~c);
		s.Write(length);
		s.Write(typed);
		s.Write(crc);
	}
}
