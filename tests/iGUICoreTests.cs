// iGUI core: the root, container layouts, adding and removing elements, enabling and disabling,
// hover events and the element tweens, each through a root built as the editor builds one.
using System.Collections.Generic;
using iGUI;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests the iGUI core by building a root through Harness with CoreCode as its code component and
/// an okButton child, then stepping frames through Player and checking the draw list, element rects
/// and what the handlers logged. CoreCode's handlers are picked by element variable name plus event
/// name, and they write to static lists, so Build clears both lists and resets Harness before each
/// test. The root is kept in a static field that Build sets and the tests then read. Actions made
/// by LogAction write to the same log, so one string shows the order in which code handlers,
/// callbacks and actions ran.
/// </summary>
public class CoreCode : MonoBehaviour {
	public iGUIButton okButton;
	/// <summary>
	/// Hover events go to their own list, so the hover test can clear it after the start and
	/// compare only MouseOver and MouseOut entries.
	/// </summary>
	public static List<string> log = new List<string>(), hover = new List<string>();
	public static bool injectedAtInit;
	/// <summary>
	/// The test asserts that this comparison is true, which means the okButton field already holds
	/// the element by the time its Init handler runs.
	/// </summary>
	public void okButton_Init(iGUIElement caller) { log.Add("okButton_Init"); injectedAtInit = okButton == caller; }
	public void okButton_Click(iGUIElement caller) { log.Add("okButton_Click"); }
	public void okButton_Enable(iGUIElement caller) { log.Add("okButton_Enable"); }
	public void okButton_Disable(iGUIElement caller) { log.Add("okButton_Disable"); }
	public void okButton_MouseOver(iGUIElement caller) { hover.Add("okButton_MouseOver"); }
	public void okButton_MouseOut(iGUIElement caller) { hover.Add("okButton_MouseOut"); }
	// Elements added at run time have no variableName, so their handlers are "_Event".
	public void _Init(iGUIElement caller) { log.Add("_Init " + caller.name); }
}

// An action that only says it ran.
public class CoreLogAction : iGUIAction {
	/// <summary>
	/// Appended to CoreCode.log each time act runs.
	/// </summary>
	public string text;
	public override void act(iGUIElement caller) { CoreCode.log.Add(text); }
}

public class iGUICoreTests {
	/// <summary>
	/// Set by every Build call and read by the test that called it.
	/// </summary>
	static iGUIRoot root;

	/// <summary>
	/// Resets Harness for the given platform, clears both logs, makes a root with CoreCode and adds
	/// okButton. Values of 1 or less in the rect are read as fractions, which the expected draw
	/// positions in the tests show.
	/// </summary>
	static iGUIButton Build(RuntimePlatform platform, Rect rect) {
		Harness.Reset(platform);
		CoreCode.log.Clear();
		CoreCode.hover.Clear();
		root = Harness.Root<CoreCode>();
		iGUIButton ok = Harness.Add<iGUIButton>(root, "okButton", rect);
		ok.label.text = "OK";
		return ok;
	}

	/// <summary>
	/// Puts the action on the owner's own game object and wraps it in a one-item array, the form
	/// that onEnable and onDisable take.
	/// </summary>
	static iGUIAction[] LogAction(iGUIElement owner, string text) {
		CoreLogAction a = owner.gameObject.AddComponent<CoreLogAction>();
		a.text = text;
		return new iGUIAction[] { a };
	}

	static string Log() { return string.Join(" ", CoreCode.log); }

	/// <summary>
	/// Formats a rect as "x,y,width,height" so a whole layout can be compared as one string.
	/// </summary>
	static string Px(Rect r) { return r.x + "," + r.y + "," + r.width + "," + r.height; }

	[Theory]
	[InlineData(RuntimePlatform.WindowsPlayer)]
	[InlineData(RuntimePlatform.IPhonePlayer)]
	public void RootLaysOutInjectsInitsOnceAndRoutesAClick(RuntimePlatform platform) {
		// The default screen is 768x1024. A width of 0.5 gives 384, and x 0.5 of the 384 left over
		// gives 192. A height of 0.25 gives 256, and y 0.25 of the 768 left over gives 192.
		iGUIButton ok = Build(platform, new Rect(0.5f, 0.25f, 0.5f, 0.25f));
		Harness.Start(root);
		Assert.Contains("Style (192,192 384x256) OK", Player.DrawList);
		Assert.Same(ok, root.GetComponent<CoreCode>().okButton);
		Assert.True(CoreCode.injectedAtInit);
		// Three frames let the click be processed. The log still shows one Init, so starting and
		// clicking do not run it a second time.
		Harness.Click(ok.rect);
		Player.Frames(3);
		Assert.Equal("okButton_Init okButton_Click", Log());
	}

	[Fact]
	public void RootLaysOutAgainWhenTheScreenChanges() {
		iGUIButton ok = Build(RuntimePlatform.WindowsPlayer, new Rect(0.5f, 0.25f, 0.5f, 0.25f));
		Harness.Start(root);
		// Worked numbers: the width is 0.5 of 1000, giving 500, and x is 0.5 of the 500 left over,
		// giving 250. The height is 0.25 of 600, giving 150, and y is 0.25 of the 450 left over,
		// giving 112.5, which is drawn as 113.
		Player.SetScreen(1000, 600);
		Player.Frame();
		Assert.Equal("0,0,1000,600", Px(root.rect));
		Assert.Contains("Style (250,113 500x150) OK", Player.DrawList);
		// Laying out again after the screen change does not fire Init a second time.
		Assert.Equal("okButton_Init", Log());
	}

	[Theory]
	[InlineData(iGUILayout.Free, 0f, 0f, 1f, 1f, "20,30,400,300 20,30,400,300 20,30,400,300 20,30,400,300")]
	[InlineData(iGUILayout.Vertical, 0f, 0f, 1f, 1f, "30,35,380,65 30,110,380,65 30,185,380,65 30,260,380,65")]
	[InlineData(iGUILayout.Horizontal, 0f, 0f, 1f, 1f, "30,35,80,290 130,35,80,290 230,35,80,290 330,35,80,290")]
	[InlineData(iGUILayout.VerticalDense, 0f, 0f, 1f, 50f, "30,35,380,50 30,95,380,50 30,155,380,50 30,215,380,50")]
	[InlineData(iGUILayout.HorizontalDense, 0f, 0f, 50f, 1f, "30,35,50,290 100,35,50,290 170,35,50,290 240,35,50,290")]
	[InlineData(iGUILayout.VerticalDenseFromBottom, 0f, 1f, 1f, 50f, "30,275,380,50 30,215,380,50 30,155,380,50 30,95,380,50")]
	[InlineData(iGUILayout.HorizontalDenseFromRight, 1f, 0f, 50f, 1f, "360,35,50,290 290,35,50,290 220,35,50,290 150,35,50,290")]
	public void ContainerLaysOutItsChildrenWithPaddingAndMargins(iGUILayout layout, float x, float y, float w, float h, string expected) {
		// The box's content area is 20,30 400x300 after padding. Vertical splits the 300 into four
		// slots of 75, each cut to 65 by the 5+5 margins and inset 10 at the sides. Horizontal
		// splits the 400 into slots of 100, each cut to 80. Dense layouts use the children's own
		// 50 plus margins as the step, 60 or 70. The FromBottom and FromRight layouts start at the
		// far edge, for example 420-10-50=360.
		Build(RuntimePlatform.WindowsPlayer, new Rect(0, 0, 10, 10));
		iGUIContainer box = Harness.Add<iGUIContainer>(root, "box", new Rect(10, 10, 420, 340));
		box.layout = layout;
		box.padding = new RectOffset(10, 10, 20, 20);
		box.itemsMargin = new RectOffset(10, 10, 5, 5);
		List<iGUIElement> children = new List<iGUIElement>();
		foreach (string name in new[] { "a", "b", "c", "d" }) {
			children.Add(Harness.Add<iGUILabel>(box, name, new Rect(x, y, w, h)));
		}
		Harness.Start(root);
		Assert.Equal(expected, string.Join(" ", children.ConvertAll(c => Px(c.rect))));
	}

	[Fact]
	public void AddElementLaysOutNamesAndInitsTheNewChild() {
		Build(RuntimePlatform.WindowsPlayer, new Rect(0, 0, 100, 40));
		Harness.Start(root);
		iGUIButton added = root.addElement<iGUIButton>();
		// The new child is the root's second item. It is centred at half the 768x1024 screen, so
		// 384x512 at 192,256.
		Assert.Equal("2-Button", added.name);
		Assert.Equal("192,256,384,512", Px(added.rect));
		Assert.Equal("okButton_Init _Init 2-Button", Log());
		Assert.Equal(2, root.items.Length);
		Player.Frame();
		Assert.Contains("Style (192,256 384x512) ", Player.DrawList);
	}

	[Fact]
	public void RemoveElementTakesOnlyItsOwnChildren() {
		iGUIButton ok = Build(RuntimePlatform.WindowsPlayer, new Rect(0, 0, 100, 40));
		iGUIContainer box = Harness.Add<iGUIContainer>(root, "box", new Rect(0, 100, 200, 200));
		iGUILabel inner = Harness.Add<iGUILabel>(box, "inner", new Rect(0, 0, 1, 1));
		Harness.Start(root);
		// A grandchild is not the root's own item, so removeElement returns false and the item
		// list stays as it was.
		Assert.False(root.removeElement(inner));
		Assert.Equal(new iGUIElement[] { box, ok }, root.items);
		Assert.True(root.removeElement(ok));
		Assert.Equal(new iGUIElement[] { box }, root.items);
		Player.Frame();
		Assert.False(Harness.Drew("Style", "OK"));
	}

	[Fact]
	public void SetEnabledFiresEventCallbackAndActionsOnlyOnAChange() {
		iGUIButton ok = Build(RuntimePlatform.WindowsPlayer, new Rect(0, 0, 100, 40));
		ok.onEnable = LogAction(ok, "onEnable");
		ok.onDisable = LogAction(ok, "onDisable");
		Harness.Start(root);
		ok.enableCallback = c => CoreCode.log.Add("enableCallback");
		ok.disableCallback = c => CoreCode.log.Add("disableCallback");
		CoreCode.log.Clear();
		// The second call changes nothing, so it fires nothing; the log holds each entry once.
		ok.setEnabled(false);
		ok.setEnabled(false);
		Player.Frame();
		Assert.False(Harness.Drew("Style", "OK"));
		// For one change the order is the code handler, then the callback, then the actions.
		Assert.Equal("okButton_Disable disableCallback onDisable", Log());
		ok.setEnabled(true);
		ok.setEnabled(true);
		Player.Frame();
		Assert.True(Harness.Drew("Style", "OK"));
		Assert.Equal("okButton_Disable disableCallback onDisable okButton_Enable enableCallback onEnable", Log());
	}

	[Fact]
	public void DisableAnimationKeepsTheElementDrawnUntilItEnds() {
		iGUIButton ok = Build(RuntimePlatform.WindowsPlayer, new Rect(0, 0, 100, 40));
		iGUIOpacityAnimation fade = ok.gameObject.AddComponent<iGUIOpacityAnimation>();
		fade.from = 1;
		fade.to = 0;
		fade.time = 0.5f;
		ok.disableAnimation = new iGUITweenActionBase[] { fade };
		ok.onDisable = LogAction(ok, "onDisable");
		Harness.Start(root);
		// During the fade the element stays enabled and drawn. onDisable only runs once the
		// disable animation has ended, although okButton_Disable is logged at once.
		ok.setEnabled(false);
		// The frame counts straddle the 0.5 s fade. After 7 frames the opacity is part way down;
		// after 19 in all the fade is over and the element is disabled at opacity 0.
		Player.Frames(7);
		Assert.True(ok.enabled);
		Assert.True(Harness.Drew("Style", "OK"));
		Assert.InRange(ok.opacity, 0.1f, 0.9f);
		Assert.Equal("okButton_Init okButton_Disable", Log());
		Player.Frames(12);
		Assert.False(ok.enabled);
		Assert.False(Harness.Drew("Style", "OK"));
		Assert.Equal(0f, ok.opacity);
		Assert.Equal("okButton_Init okButton_Disable onDisable", Log());
	}

	[Theory]
	[InlineData(RuntimePlatform.WindowsPlayer, "okButton_MouseOver okButton_MouseOut")]
	[InlineData(RuntimePlatform.IPhonePlayer, "")]
	public void PointerOverAndOutFireOnDesktopOnly(RuntimePlatform platform, string expected) {
		iGUIButton ok = Build(platform, new Rect(100, 100, 100, 40));
		Harness.Start(root);
		CoreCode.hover.Clear();
		// Drag moves the pointer over the 100,100 100x40 button without pressing. Only the desktop
		// player raises the hover state and its events.
		Player.Drag(150, 120);
		Player.Frame();
		Assert.Equal(platform == RuntimePlatform.WindowsPlayer, ok.isMouseOver);
		Player.Frame();
		Player.Drag(400, 400);
		Player.Frame();
		Assert.False(ok.isMouseOver);
		Assert.Equal(expected, string.Join(" ", CoreCode.hover));
	}

	[Theory]
	[InlineData(0f)]
	[InlineData(0.5f)]
	public void TweensReachTheirTargetsAfterTheDelayAndTime(float delay) {
		iGUIButton ok = Build(RuntimePlatform.WindowsPlayer, new Rect(10, 20, 100, 40));
		Harness.Start(root);
		Rect to = new Rect(50, 60, 200, 100);
		// With no delay the three-argument overloads are used. With a delay, the checks after 13
		// frames show that nothing has moved before the delay ends.
		if (delay == 0) {
			ok.fadeTo(0.2f, 0.5f);
			ok.rotateTo(90, 0.5f);
			ok.colorTo(Color.red, 0.5f);
			ok.scaleTo(new Vector2(2, 3), 0.5f);
			ok.moveTo(to, 0.5f);
		} else {
			ok.fadeTo(0.2f, delay, 0.5f);
			ok.rotateTo(90, delay, 0.5f);
			ok.colorTo(Color.red, delay, 0.5f);
			ok.scaleTo(new Vector2(2, 3), delay, 0.5f);
			ok.moveTo(to, delay, 0.5f);
			Player.Frames(13);
			Assert.Equal("1,0,10,20", ok.opacity + "," + ok.rotation + "," + ok.rect.x + "," + ok.rect.y);
			Assert.Equal(Color.white, ok.backgroundColor);
			Assert.Equal(Vector2.one, ok.scale);
			Player.Frames(3);
		}
		// Seven frames into the 0.5 s tween every value sits between its start and target, for
		// example x between the starting 10 and the target 50.
		Player.Frames(7);
		Assert.InRange(ok.opacity, 0.3f, 0.9f);
		Assert.InRange(ok.rotation, 10f, 80f);
		Assert.InRange(ok.rect.x, 15f, 45f);
		// Once the tween time has passed, every value equals its target exactly. colorTo is
		// checked on both the background and the label colour.
		Player.Frames(10);
		Assert.Equal(0.2f, ok.opacity);
		Assert.Equal(90f, ok.rotation);
		Assert.Equal(Color.red, ok.backgroundColor);
		Assert.Equal(Color.red, ok.labelColor);
		Assert.Equal(new Vector2(2, 3), ok.scale);
		Assert.Equal("50,60,200,100", Px(ok.rect));
	}
}
