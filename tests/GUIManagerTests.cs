// GUIManager on the scene example/ builds (Scenes.BuildGui), driven through the player loop.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GUIManagerTests {
	const string PhotoVariable = "PHOTO_LIBRARY_FILE";
	const string Title = "iAugment 3D";
	const string ZoomHelp = "Position and scale your photo to fit over the 3D model.";
	const string AdjustHelp = "Adjust the 3D model's shape to match your contour";
	const string CupHelp = "Use the size options at the bottom to augment the breasts";
	// A 6x4 RGB PNG.
	const string Png6x4 = "iVBORw0KGgoAAAANSUhEUgAAAAYAAAAECAIAAAAiZtkUAAAAEUlEQVR42mM4kWKEhhjIFQIA7Xgg0aWo6noAAAAASUVORK5CYII=";

	// The scene as the start builds it, not yet started; the photo picker is cancelled unless a test sets a file.
	static GUIManager Build(RuntimePlatform platform = RuntimePlatform.WindowsPlayer) {
		Harness.Reset(platform);
		Environment.SetEnvironmentVariable(PhotoVariable, null);
		return Scenes.BuildGui();
	}

	// Started at the main menu, then Select Photo and `nexts` clicks of Next.
	static GUIManager At(int nexts, RuntimePlatform platform = RuntimePlatform.WindowsPlayer) {
		GUIManager g = Build(platform);
		Player.Frame();
		SelectPhoto();
		for (int i = 0; i < nexts; i++) Next();
		return g;
	}

	static void SelectPhoto() { Player.Click(Screen.width / 2, 172); }
	static void Next() { Player.Click(Screen.width - 32, Screen.height - 32); }
	static void Back() { Player.Click(32, Screen.height - 32); }

	// Presses a slider in its middle and drags it to x (its rect runs from 30 to Screen.width - 30).
	static void Slide(float y, float x) {
		Player.Down(Screen.width / 2, y);
		Player.Frame();
		Player.Drag(x, y);
		Player.Frame();
		Player.Up(x, y);
		Player.Frame();
	}

	static Transform Find(string name) { return GameObject.Find(name).transform; }

	static string Drawn() { return string.Join("\n", Player.DrawList); }

	[Fact]
	public void StartsOnTheMainScreenWithTheTitleAndTheMaterialNodeHidden() {
		GUIManager g = Build();
		Player.Frame();
		Assert.Equal(0, g.state);
		Assert.True(Harness.Drew("GUIText", Title), Drawn());
		Assert.Contains("DrawTexture (0,0 640x960) Default", Player.DrawList);
		Assert.Contains("Button (10,150 748x44) Select Photo", Player.DrawList);
		Assert.False(Find("materialNode").GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void SelectPhotoLoadsThePhotoOntoTheMaterialNodeAndGoesToZoomPan() {
		GUIManager g = Build();
		Player.Frame();
		string dir = Directory.CreateTempSubdirectory("guimanager").FullName;
		string file = Path.Combine(dir, "photo.png");
		File.WriteAllBytes(file, Convert.FromBase64String(Png6x4));
		try {
			Environment.SetEnvironmentVariable(PhotoVariable, file);
			SelectPhoto();
			Player.Frames(3);
		} finally {
			Environment.SetEnvironmentVariable(PhotoVariable, null);
			Directory.Delete(dir, true);
		}
		Renderer node = Find("materialNode").GetComponent<Renderer>();
		Assert.Equal(1, g.state);
		Assert.Equal(6, node.material.mainTexture.width);
		Assert.Equal(4, node.material.mainTexture.height);
		Assert.True(node.enabled);
		Assert.True(g.pictureOverlay.gameObject.active);
		Assert.True(Harness.Drew("GUIText", ZoomHelp), Drawn());
	}

	// The state changes at once, whether or not the picker sends a photo.
	[Fact]
	public void SelectPhotoWithThePickerCancelledStillGoesToZoomPanWithoutATexture() {
		GUIManager g = At(0);
		Player.Frames(3);
		Assert.Equal(1, g.state);
		Assert.Null(Find("materialNode").GetComponent<Renderer>().material.mainTexture);
	}

	// Next sits at the bottom right and Back at the bottom left of whatever screen; Back from the
	// model step returns to the main menu, as its backButtonTo says.
	[Theory]
	[InlineData(768, 1024)]
	[InlineData(640, 960)]
	public void NextAndBackWalkTheStatesWithTheirHelpTexts(int width, int height) {
		GUIManager g = Build();
		Player.SetScreen(width, height);
		Player.Frame();
		var steps = new (Action click, int state, string help)[] {
			(SelectPhoto, 1, ZoomHelp), (Back, 0, Title), (SelectPhoto, 1, ZoomHelp), (Next, 2, AdjustHelp),
			(Next, 4, CupHelp), (Next, 5, ""), (Back, 4, CupHelp), (Back, 2, AdjustHelp), (Back, 0, Title),
		};
		foreach (var step in steps) {
			step.click();
			Assert.Equal(step.state, g.state);
			Assert.True(Harness.Drew("GUIText", step.help), step.help + "\n" + Drawn());
		}
		Assert.False(Find("materialNode").GetComponent<Renderer>().enabled);
	}

	// Scale x and y run 0.5..2 and offset x -2.5..2.5, offset y -5..5; x 561 is 3/4 across, 207 is 1/4.
	[Fact]
	public void AdjustModelSlidersSetTheTorsoScaleAndTheBodyTextureOffset() {
		GUIManager g = At(1);
		int h = Screen.height;
		Slide(h - 80, 561);
		Slide(h - 110, 207);
		Slide(h - 140, 561);
		Slide(h - 170, 207);
		Transform torso = Find("torso");
		Assert.Equal(1.625f, torso.localScale.x, 4);
		Assert.Equal(0.875f, torso.localScale.y, 4);
		Vector2 offset = g.bodyMeshRenderer.material.GetTextureOffset("_MainTex");
		Assert.Equal(1.25f, offset.x, 4);
		Assert.Equal(-2.5f, offset.y, 4);
	}

	// The placeholder mesh has 5 vertices a row, rows at world y 0..20, uv.x 1 in the last column.
	// Shoulders are above 15, stomach (bone "waist") 5..15, waist (bone "pelvis") 0..10.
	[Theory]
	[InlineData(300, 115, "shoulders", 1.1f, 18, 12)]
	[InlineData(700, 115, "shoulders", 0.9f, 18, 12)]
	[InlineData(300, 290, "waist", 1.1f, 12, 3)]
	[InlineData(700, 290, "waist", 0.9f, 12, 17)]
	[InlineData(300, 465, "pelvis", 1.1f, 3, 12)]
	[InlineData(700, 465, "pelvis", 0.9f, 3, 17)]
	public void WidenAndNarrowScaleTheirBoneAndTheUVsOfTheirBandOnly(float x, float y, string bone, float factor, int inRow, int outRow) {
		GUIManager g = Build();
		Mesh asset = g.bodyMeshRenderer.sharedMesh;
		Player.Frame();
		SelectPhoto();
		Next();
		Player.Click(x, y);
		Assert.Equal(factor, Find(bone).localScale.x, 4);
		Assert.Equal(factor, Find(bone).localScale.y, 4);
		Vector2[] uv = g.bodyMeshRenderer.sharedMesh.uv;
		Assert.Equal(factor > 1 ? 1.05f : 0.95f, uv[inRow * 5 + 4].x, 4);
		Assert.Equal(1f, uv[outRow * 5 + 4].x, 4);
		Assert.Equal(1f, asset.uv[inRow * 5 + 4].x, 4);
	}

	// The slider runs 0.5..1.4 across x 30..738; the rest positions are x -1.5 and 1.5 at y 13. A
	// slide back below 1.148 returns the bones to rest.
	[Theory]
	[InlineData(0, 750, 1.4f, 0.963144f)]
	[InlineData(0, 384, 0.95f, 0f)]
	[InlineData(750, 384, 0.95f, 0f)]
	public void CupSizeSliderScalesTheBreastBonesAndPushesThemApartAbove1148(float before, float x, float size, float push) {
		At(2);
		if (before > 0) Slide(Screen.height - 75, before);
		Slide(Screen.height - 75, x);
		Transform left = Find("leftboob"), right = Find("rightboob");
		Assert.Equal(size, left.localScale.x, 4);
		Assert.Equal(size, right.localScale.z, 4);
		Assert.Equal(-1.5f - push, left.localPosition.x, 4);
		Assert.Equal(1.5f + push, right.localPosition.x, 4);
		Assert.Equal(13f, right.localPosition.y, 4);
	}

	[Theory]
	[InlineData(30, 210f)]
	[InlineData(384, 185f)]
	[InlineData(738, 160f)]
	public void ViewRotationSliderTurnsTheTorso(float x, float angle) {
		At(3);
		Slide(Screen.height - 120, x);
		Assert.Equal(angle, Find("torso").eulerAngles.y, 3);
	}

	// On the device the plug-in answers screenshotSaved a frame later; in the editor it goes straight back.
	[Theory]
	[InlineData(RuntimePlatform.IPhonePlayer, 6)]
	[InlineData(RuntimePlatform.OSXEditor, 5)]
	public void SaveToPhotoAlbumReturnsToTheView(RuntimePlatform platform, int stateAfterClick) {
		GUIManager g = At(3, platform);
		Player.Click(384, 32);
		Assert.Equal(stateAfterClick, g.state);
		Player.Frame();
		Assert.Equal(5, g.state);
		Assert.Contains("Button (10,10 748x44) Save to Photo Album", Player.DrawList);
	}
}
