// iGUI actions and animations: the actions a click runs, tween animations and their onComplete
// lists, texture animations and swipe gestures, each through a root built as the editor builds one.
using System.Collections.Generic;
using System.IO;
using iGUI;
using UnityEngine;
using Xunit;

/// <summary>
/// Code component for the root that Build makes. Its two fields have the same names as the button
/// and label that Build adds.
/// </summary>
public class ActionCode : MonoBehaviour {
	public iGUIButton goButton;
	public iGUILabel target;
}

public class iGUIActionTests {
	/// <summary>
	/// These three fields are shared by every test in the class. Each test calls Build first, which
	/// replaces all three, so no test sees another test's elements.
	/// </summary>
	static iGUIRoot root;
	static iGUIButton go;
	static iGUILabel target;

	// A root with a button "goButton" and a label "target", not yet started.
	static void Build(RuntimePlatform platform = RuntimePlatform.WindowsPlayer) {
		// The reset comes before the log is cleared and the root is built. Clearing CoreCode.log
		// means the log assertions only see entries written by this test.
		Harness.Reset(platform);
		CoreCode.log.Clear();
		root = Harness.Root<ActionCode>();
		go = Harness.Add<iGUIButton>(root, "goButton", new Rect(0, 0, 100, 40));
		target = Harness.Add<iGUILabel>(root, "target", new Rect(10, 100, 100, 40));
		// The label text "T" is what Harness.Drew looks for when a test checks whether the target
		// was drawn.
		target.label.text = "T";
	}

	// An action on owner, as the editor adds one, aimed at targets.
	static T Act<T>(iGUIElement owner, params iGUIElement[] targets) where T : iGUIAction {
		// The action is added as a component on the owner's GameObject, as the editor does. The
		// targets are set after the component is added, and the caller still has to list the
		// action in one of the owner's action arrays before it runs.
		T action = owner.gameObject.AddComponent<T>();
		action.targets = targets;
		return action;
	}

	static CoreLogAction Log(iGUIElement owner, string text) {
		CoreLogAction action = Act<CoreLogAction>(owner);
		action.text = text;
		return action;
	}

	// A click, then long enough for the next click not to be a double click.
	static void Click(iGUIElement button) {
		// Harness.Click does the press and the release.
		Harness.Click(button.rect);
		Player.Frames(10);
	}

	[Theory]
	[InlineData(1f)]
	[InlineData(0f)]
	public void ActionWaitsItsDelayInRealTime(float timeScale) {
		Build();
		iGUIOpacityAction fade = Act<iGUIOpacityAction>(go, target);
		fade.opacity = 0.3f;
		fade.delay = 0.5f;
		go.onClick = new iGUIAction[] { fade };
		Harness.Start(root);
		// The time scale is set after Start. At 0, scaled time stands still, so the fade only
		// lands if the delay is counted in real time.
		Time.timeScale = timeScale;
		Harness.Click(go.rect);
		// The test brackets the 0.5 s delay: it has not passed 13 frames after the click, and it
		// has passed 3 frames later.
		Player.Frames(13);
		Assert.Equal(1f, target.opacity);
		Player.Frames(3);
		Assert.Equal(0.3f, target.opacity);
	}

	[Theory]
	[InlineData(false, false, "FFF")]
	[InlineData(false, true, "FTF")]
	[InlineData(true, false, "TTT")]
	[InlineData(true, true, "TFT")]
	public void EnableAndDisableActionsSetOrToggleTheTargets(bool enable, bool toggle, string expected) {
		Build();
		iGUILabel other = Harness.Add<iGUILabel>(root, "other", new Rect(10, 200, 100, 40));
		// Both targets start in the opposite state to the action, so the first click always
		// changes them. With toggle set, each click flips them. For example, disable with toggle
		// goes T→F, F→T, T→F, which records "FTF". Enable without toggle keeps setting them on,
		// which records "TTT".
		target.enabled = other.enabled = !enable;
		if (enable) {
			iGUIEnableAction action = Act<iGUIEnableAction>(go, target, other);
			action.toggle = toggle;
			go.onClick = new iGUIAction[] { action };
		} else {
			iGUIDisableAction action = Act<iGUIDisableAction>(go, target, other);
			action.toggle = toggle;
			go.onClick = new iGUIAction[] { action };
		}
		Harness.Start(root);
		string states = "";
		for (int i = 0; i < 3; i++) {
			Click(go);
			// One action drives both targets, so they must stay in step after every click.
			Assert.Equal(target.enabled, other.enabled);
			states += target.enabled ? "T" : "F";
		}
		Assert.Equal(expected, states);
		// The label is drawn only while it is enabled, so the draw list must match the final
		// state.
		Assert.Equal(target.enabled, Harness.Drew("Label", "T"));
	}

	[Fact]
	public void EnableDisableActionRunsEachListAfterItsDelay() {
		Build();
		target.enabled = false;
		iGUILabel other = Harness.Add<iGUILabel>(root, "other", new Rect(10, 200, 100, 40));
		iGUIEnableDisableAction swap = Act<iGUIEnableDisableAction>(go);
		swap.enableThese = new iGUIElement[] { target };
		swap.disableThese = new iGUIElement[] { other };
		swap.disableDelay = 0.5f;
		go.onClick = new iGUIAction[] { swap };
		Harness.Start(root);
		Harness.Click(go.rect);
		Assert.True(target.enabled);
		Player.Frames(13);
		Assert.True(other.enabled);
		Player.Frames(3);
		Assert.False(other.enabled);
	}

	[Fact]
	public void ColourOpacityRotateAndPositionActionsSetTheirTargets() {
		Build();
		iGUILabel other = Harness.Add<iGUILabel>(root, "other", new Rect(10, 200, 100, 40));
		iGUIColorAction colour = Act<iGUIColorAction>(go, target, other);
		colour.color = Color.red;
		iGUIOpacityAction opacity = Act<iGUIOpacityAction>(go, target, other);
		opacity.opacity = 0.4f;
		iGUIRotateAction rotate = Act<iGUIRotateAction>(go, target, other);
		rotate.rotation = 30;
		// Sizes up to 1 act as screen fractions. The expected rect implies a 768 by 1024 screen:
		// width 0.5 gives 384, height 0.25 gives 256, and left 1 puts the rect against the right
		// edge at 768 − 384 = 384. Top is left at 0.
		iGUIPositionAndSizeAction place = Act<iGUIPositionAndSizeAction>(go, target, other);
		place.left = 1;
		place.width = 0.5f;
		place.height = 0.25f;
		// All four actions run from one click, and each one writes to both targets.
		go.onClick = new iGUIAction[] { colour, opacity, rotate, place };
		Harness.Start(root);
		Harness.Click(go.rect);
		foreach (iGUIElement e in new iGUIElement[] { target, other }) {
			Assert.Equal(Color.red, e.backgroundColor);
			Assert.Equal(Color.red, e.labelColor);
			Assert.Equal(0.4f, e.opacity);
			Assert.Equal(30f, e.rotation);
			Assert.Equal(new Rect(384, 0, 384, 256), e.rect);
		}
	}

	[Fact]
	public void TweenAnimationsReachTheirTargetsAndRunOnCompleteOnce() {
		Build();
		iGUILabel other = Harness.Add<iGUILabel>(root, "other", new Rect(10, 300, 200, 60));
		iGUIOpacityAnimation fade = Act<iGUIOpacityAnimation>(go, target);
		fade.from = 1;
		fade.to = 0.2f;
		iGUIRotateAnimation turn = Act<iGUIRotateAnimation>(go, target);
		turn.to = 90;
		iGUIColorAnimation tint = Act<iGUIColorAnimation>(go, target);
		tint.to = Color.red;
		iGUIPositionAndSizeAnimation move = Act<iGUIPositionAndSizeAnimation>(go, target, other);
		// Only Left is animated, so every other side of each rect must keep its own value. toCount
		// matches the single key and value.
		move.toKeys = new[] { RectEnum.Left };
		move.toValues = new[] { 300f };
		move.toCount = 1;
		move.onComplete = new iGUIAction[] { Log(go, "moved") };
		iGUITweenActionBase[] all = { fade, turn, tint, move };
		foreach (iGUITweenActionBase a in all) a.time = 0.5f;
		go.onClick = all;
		Harness.Start(root);
		Harness.Click(go.rect);
		// Seven frames is part way through the 0.5 s tweens.
		Player.Frames(7);
		// Each target moves from its own rect.
		Assert.InRange(target.rect.x, 50f, 250f);
		Assert.Equal("100,40 300,200,60", target.rect.y + "," + target.rect.height + " " + other.rect.y + "," + other.rect.width + "," + other.rect.height);
		Assert.InRange(target.opacity, 0.3f, 0.9f);
		// onComplete must not run while the move is still under way.
		Assert.Empty(CoreCode.log);
		Player.Frames(10);
		Assert.Equal(new Rect(300, 100, 100, 40), target.rect);
		Assert.Equal(new Rect(300, 300, 200, 60), other.rect);
		Assert.Equal(0.2f, target.opacity);
		Assert.Equal(90f, target.rotation);
		Assert.Equal(Color.red, target.backgroundColor);
		// Exactly one "moved" entry shows that onComplete ran once for the move, although the move
		// had two targets.
		Assert.Equal(new[] { "moved" }, CoreCode.log);
	}

	[Fact]
	public void AnimationAddedToEnableAnimationPlaysOnEnable() {
		Build();
		target.enabled = false;
		target.onEnable = new iGUIAction[] { Log(target, "onEnable") };
		Harness.Start(root);
		// The animation is added after Start, into the list named "enableAnimation". The returned
		// component is then set up through the reference.
		iGUIOpacityAnimation fade = target.addAction<iGUIOpacityAnimation>("enableAnimation");
		fade.time = 0.5f;
		// By type name too, into the other animation list.
		Assert.Same(target.addAction("iGUIRotateAnimation", "disableAnimation"), Assert.Single(target.disableAnimation));
		target.setEnabled(true);
		Player.Frames(7);
		// Part way through, the fade is still running, yet the label is already drawn. onEnable
		// has not run yet; it waits until the animation ends.
		Assert.InRange(target.opacity, 0.2f, 0.8f);
		Assert.True(Harness.Drew("Label", "T"));
		Assert.Empty(CoreCode.log);
		Player.Frames(10);
		Assert.Equal(1f, target.opacity);
		Assert.Equal(new[] { "onEnable" }, CoreCode.log);
	}

	[Fact]
	public void AddActionToAnUnknownListWarnsAndReturnsNull() {
		Build();
		Harness.Start(root);
		// Console output is redirected so the warning can be read. The finally block puts the old
		// writer back even if the assertion throws, so later tests still write to the real
		// console.
		TextWriter console = System.Console.Out;
		StringWriter output = new StringWriter();
		System.Console.SetOut(output);
		try {
			Assert.Null(target.addAction<iGUIOpacityAction>("onNothing"));
		} finally {
			System.Console.SetOut(console);
		}
		Assert.Contains("Warning: An action or animation list with name onNothing cannot be found", output.ToString());
		// No component is left behind for the unknown list.
		Assert.Null(target.GetComponent<iGUIOpacityAction>());
	}

	[Fact]
	public void PauseAndResumeActionsSetTheTimeScale() {
		Build();
		iGUIButton resume = Harness.Add<iGUIButton>(root, "resume", new Rect(200, 0, 100, 40));
		go.onClick = new iGUIAction[] { Act<iGUIPauseAction>(go) };
		resume.onClick = new iGUIAction[] { Act<iGUIResumeAction>(resume) };
		Harness.Start(root);
		Click(go);
		Assert.Equal(0f, Time.timeScale);
		Click(resume);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void SoundVolumeActionOnASliderScalesTheVolumeAndMutesAtTheBottom() {
		Build();
		AudioSource music = new GameObject("music").AddComponent<AudioSource>();
		music.volume = 0.8f;
		iGUIFloatHorizontalSlider slider = Harness.Add<iGUIFloatHorizontalSlider>(root, "volume", new Rect(100, 200, 400, 30));
		// With no label, the track spans the whole 400 px from x = 100. A click at 300 is halfway
		// along, and volume 0.4 is half of the source's 0.8.
		slider.labelWidth = 0;
		slider.onValueChange = new iGUIAction[] { Act<iGUISoundVolumeAction>(slider) };
		slider.value = 0.3f;
		Harness.Start(root);
		// After Start the slider reads 1, not the 0.3 set before Start.
		Assert.Equal(1f, slider.value);
		Player.Click(300, 206);
		Assert.Equal(0.4f, music.volume, 2);
		Assert.False(music.mute);
		// The left end of the track, value 0, mutes the source instead of setting its volume to
		// zero.
		Player.Click(100, 206);
		Assert.True(music.mute);
		// Unmuting goes back to the slider's level, from the level before the mute.
		Player.Click(499, 206);
		Assert.False(music.mute);
		Assert.Equal(0.8f, music.volume, 2);
		Player.Click(300, 206);
		Assert.Equal(0.4f, music.volume, 2);
	}

	[Fact]
	public void SoundVolumeActionOnAButtonMutesAndUnmutes() {
		Build();
		AudioSource music = new GameObject("music").AddComponent<AudioSource>();
		go.onClick = new iGUIAction[] { Act<iGUISoundVolumeAction>(go) };
		Harness.Start(root);
		Click(go);
		Assert.True(music.mute);
		Click(go);
		Assert.False(music.mute);
		// On a button the action only toggles the mute. The volume stays at the AudioSource
		// default of 1.
		Assert.Equal(1f, music.volume);
		Assert.Empty(UnityEngine.Debug.errors);
	}

	// A texture animation of three frames at 10 frames a second on the element's field; shown logs each
	// frame written and each completed cycle.
	static iGUITextureAnimation Animate(iGUIElement element, string field, List<string> shown) {
		iGUITextureAnimation anim = element.gameObject.AddComponent<iGUITextureAnimation>();
		for (int i = 0; i < 3; i++) anim.images.Add(Texture("f" + i));
		anim.framesPerSecond = 10;
		anim.targetField = field;
		// The callback reads back the texture the element now shows and records its index in
		// images. A texture that isn't in images records -1.
		anim.textureChangeCallback = a => shown.Add(a.images.IndexOf(Shown(element, field)).ToString());
		anim.cycleCompleteCallback = a => shown.Add("cycle");
		return anim;
	}

	static Texture2D Texture(string name) {
		return new Texture2D(2, 2, TextureFormat.RGBA32, false) { name = name };
	}

	static Texture Shown(iGUIElement element, string field) {
		// Any field name other than "image" is read as the button style's normal background.
		return field == "image" ? ((iGUIImage)element).image : ((iGUIButton)element).style.normal.background;
	}

	[Theory]
	[InlineData(iGUITextureAnimationLoopType.Loop, iGUITextureAnimationState.Playing, "f1")]
	[InlineData(iGUITextureAnimationLoopType.Pause, iGUITextureAnimationState.Paused, "f2")]
	[InlineData(iGUITextureAnimationLoopType.RewindAndPause, iGUITextureAnimationState.Paused, "f0")]
	[InlineData(iGUITextureAnimationLoopType.Stop, iGUITextureAnimationState.Stopped, "still")]
	public void TextureAnimationEndsACycleAsItsLoopTypeSays(iGUITextureAnimationLoopType loop, iGUITextureAnimationState state, string last) {
		Build();
		iGUIImage image = Harness.Add<iGUIImage>(root, "picture", new Rect(0, 200, 50, 50));
		image.image = Texture("still");
		List<string> shown = new List<string>();
		iGUITextureAnimation anim = Animate(image, "image", shown);
		anim.loopType = loop;
		Harness.Start(root);
		// The first image is written by the first Update and held until a whole 1/fps has passed.
		Assert.True(Harness.Drew("DrawTexture", "f0"));
		Player.Frame();
		Assert.True(Harness.Drew("DrawTexture", "f0"));
		Player.Frame();
		Assert.True(Harness.Drew("DrawTexture", "f1"));
		// Nine more frames go past the end of the first 3-frame cycle but stop short of a second
		// "cycle" entry. By then Loop is on f1 again, Pause holds f2, RewindAndPause holds f0, and
		// Stop has put the still texture back.
		Player.Frames(9);
		Assert.Equal(state, anim.state);
		Assert.Equal(last, image.image.name);
		Assert.Single(shown, "cycle");
		Assert.StartsWith("0 1 2 cycle", string.Join(" ", shown));
	}

	[Fact]
	public void PingPongTextureAnimationShowsEveryFrameThereAndBack() {
		Build();
		iGUIImage image = Harness.Add<iGUIImage>(root, "picture", new Rect(0, 200, 50, 50));
		List<string> shown = new List<string>();
		iGUITextureAnimation anim = Animate(image, "image", shown);
		anim.pingPong = true;
		Harness.Start(root);
		Player.Frames(20);
		// One ping-pong cycle ends back on frame 0. The next pass goes on from 1, so 0 is not
		// shown twice in a row.
		Assert.Equal("0 1 2 1 0 cycle 1 2 1", string.Join(" ", shown));
	}

	[Fact]
	public void TextureAnimationOnStyleNormalWritesTheStyleBackground() {
		Build();
		Texture2D still = Texture("still");
		go.style.normal.background = still;
		List<string> shown = new List<string>();
		iGUITextureAnimation anim = Animate(go, "style.normal", shown);
		Harness.Start(root);
		Player.Frames(2);
		Assert.Equal("f1", go.style.normal.background.name);
		Assert.Equal("0 1", string.Join(" ", shown));
		anim.stop();
		// stop puts back the very texture object that was set before the animation started.
		Assert.Same(still, go.style.normal.background);
	}

	[Theory]
	[InlineData(200, 0, 1)]
	[InlineData(-200, 0, 2)]
	[InlineData(0, -200, 3)]
	[InlineData(0, 200, 4)]
	[InlineData(10, 0, 0)]
	public void FastDragGivesASwipe(float dx, float dy, int gesture) {
		Build(RuntimePlatform.IPhonePlayer);
		Harness.Start(root);
		Player.Down(384, 512);
		Player.Frame();
		Player.Drag(384 + dx, 512 + dy);
		Player.Frame();
		Player.Drag(384 + 2 * dx, 512 + 2 * dy);
		Player.Frame();
		Assert.Equal(gesture, GestureManager.gestureId);
	}
}
