// The iGUI controls (issue 7): button, label, box, image, gradient, progress and power bars, checkbox
// group, drop-down list, switch, the four sliders with their value tip, tooltips and dynamic font size.
// Each screen is a root with ControlTestsCode and one element named "control", built as Harness does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using iGUI;
using UnityEngine;
using Xunit;

public class ControlTestsCode : MonoBehaviour {
	public static List<string> log = new List<string>();
	public void control_Click(iGUIElement caller) { log.Add("Click"); }
	public void control_DoubleClick(iGUIElement caller) { log.Add("DoubleClick"); }
	public void control_ClickDown(iGUIElement caller) { log.Add("ClickDown"); }
	public void control_ClickUp(iGUIElement caller) { log.Add("ClickUp"); }
	public void control_ValueChange(iGUIElement caller) { log.Add("ValueChange"); }
	public void button_Click(iGUIElement caller) { log.Add("button Click"); }
}

public class iGUIControlTests {
	iGUIRoot root;

	// A reset player and a root holding the element under test, not yet started.
	E Control<E>(Rect rect, RuntimePlatform platform = RuntimePlatform.WindowsPlayer) where E : iGUIElement {
		Harness.Reset(platform);
		ControlTestsCode.log.Clear();
		root = Harness.Root<ControlTestsCode>();
		return Harness.Add<E>(root, "control", rect);
	}

	static string Log(params string[] only) {
		return string.Join(" ", ControlTestsCode.log.Where(s => only.Length == 0 || only.Contains(s)));
	}

	static string[] Lines(string kind) {
		return Player.DrawList.Where(l => l.StartsWith(kind + " (")).ToArray();
	}

	static string Shown() {
		return string.Join("\n", Player.DrawList);
	}

	// The screen rect of a draw-list line "Kind (x,y wxh) text".
	static Rect RectOf(string line) {
		string[] p = line.Substring(line.IndexOf('(') + 1, line.IndexOf(')') - line.IndexOf('(') - 1).Split(' ', ',', 'x');
		float[] v = p.Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
		return new Rect(v[0], v[1], v[2], v[3]);
	}

	static void Press(float x, float y, float releaseX) {
		Player.Down(x, y);
		Player.Frame();
		if (releaseX != x) {
			Player.Drag(releaseX, y);
			Player.Frame();
		}
		Player.Up(releaseX, y);
		Player.Frame();
	}

	// ---- button ----

	[Fact]
	public void ButtonClickFiresClick() {
		iGUIButton button = Control<iGUIButton>(new Rect(10, 10, 100, 40));
		button.label.text = "OK";
		Harness.Start(root);
		Assert.Contains("Style (10,10 100x40) OK", Player.DrawList);
		Harness.Click(button.rect);
		Assert.Equal("Click", Log("Click", "DoubleClick"));
	}

	[Fact]
	public void ButtonFiresClickDownOnPressAndClickUpOnRelease() {
		Control<iGUIButton>(new Rect(10, 10, 100, 40));
		Harness.Start(root);
		Player.Down(60, 30);
		Player.Frame();
		Assert.Equal("ClickDown", Log());
		Player.Up(60, 30);
		Player.Frame();
		Assert.Equal("ClickDown Click ClickUp", Log());
	}

	[Fact]
	public void ButtonReleasedOutsideGivesNoClickNorClickUp() {
		Control<iGUIButton>(new Rect(10, 10, 100, 40));
		Harness.Start(root);
		Press(60, 30, 300);
		Assert.Equal("ClickDown", Log());
	}

	// Releases within 0.3 s of a click make a double click; a third quick one starts a new click.
	[Theory]
	[InlineData(2, 0, true, "Click Click DoubleClick")]
	[InlineData(2, 0, false, "Click DoubleClick")]
	[InlineData(2, 10, true, "Click Click")]
	[InlineData(3, 0, false, "Click DoubleClick Click")]
	public void ButtonDoubleClick(int clicks, int framesBetween, bool fireClick, string expected) {
		iGUIButton button = Control<iGUIButton>(new Rect(10, 10, 100, 40));
		button.fireClickEventOnDoubleClick = fireClick;
		Harness.Start(root);
		for (int i = 0; i < clicks; i++) {
			Harness.Click(button.rect);
			Player.Frames(framesBetween);
		}
		Assert.Equal(expected, Log("Click", "DoubleClick"));
	}

	[Fact]
	public void RepeatButtonClicksEachFrameWhileHeldInside() {
		iGUIButton button = Control<iGUIButton>(new Rect(10, 10, 100, 40));
		button.isRepeat = true;
		Harness.Start(root);
		Player.Down(60, 30);
		Player.Frames(3);
		Assert.Equal(3, ControlTestsCode.log.Count(s => s == "Click"));
		Player.Drag(300, 30);
		Player.Frames(3);
		Player.Up(300, 30);
		Player.Frames(3);
		Assert.Equal(3, ControlTestsCode.log.Count(s => s == "Click"));
	}

	// On IPhonePlayer a tap clicks, a second tap double-clicks, and a touch that slid away is no tap.
	[Theory]
	[InlineData(1, 0, "ClickDown Click ClickUp")]
	[InlineData(2, 0, "ClickDown Click ClickUp ClickDown Click DoubleClick ClickUp")]
	[InlineData(1, 30, "ClickDown ClickUp")]
	public void ButtonTapOnIPhone(int taps, int slide, string expected) {
		Control<iGUIButton>(new Rect(10, 10, 100, 40), RuntimePlatform.IPhonePlayer);
		Harness.Start(root);
		for (int i = 0; i < taps; i++) Press(50, 30, 50 + slide);
		Assert.Equal(expected, Log());
	}

	// ---- label, box, image, gradient, bars ----

	[Fact]
	public void LabelAndBoxDrawTheirText() {
		Control<iGUILabel>(new Rect(10, 10, 200, 30)).label.text = "Hello";
		Harness.Add<iGUIBox>(root, "box", new Rect(10, 50, 200, 30)).label.text = "World";
		Harness.Start(root);
		Assert.Contains("Label (10,10 200x30) Hello", Player.DrawList);
		Assert.Contains("Box (10,50 200x30) World", Player.DrawList);
	}

	// One release or tap gives one Click; a second one soon after gives Click and DoubleClick.
	[Theory]
	[InlineData(RuntimePlatform.WindowsPlayer, 1, "Click")]
	[InlineData(RuntimePlatform.IPhonePlayer, 1, "Click")]
	[InlineData(RuntimePlatform.WindowsPlayer, 2, "Click Click DoubleClick")]
	[InlineData(RuntimePlatform.IPhonePlayer, 2, "Click Click DoubleClick")]
	public void ImageClick(RuntimePlatform platform, int clicks, string expected) {
		iGUIImage image = Control<iGUIImage>(new Rect(10, 10, 100, 100), platform);
		image.image = new Texture2D(4, 4, TextureFormat.ARGB32, false) { name = "photo" };
		Harness.Start(root);
		Assert.Contains("DrawTexture (10,10 100x100) photo", Player.DrawList);
		for (int i = 0; i < clicks; i++) Harness.Click(image.rect);
		Assert.Equal(expected, Log());
	}

	[Fact]
	public void ImageTapOutsideGivesNoClick() {
		Control<iGUIImage>(new Rect(10, 10, 100, 100), RuntimePlatform.IPhonePlayer);
		Harness.Start(root);
		Player.Click(300, 300);
		Assert.Equal("", Log());
	}

	[Fact]
	public void GradientSharpnessRebuildsTheTexture() {
		iGUIGradient gradient = Control<iGUIGradient>(new Rect(0, 0, 30, 100));
		gradient.autoGraininess = false;
		gradient.graininess = 0;
		Harness.Start(root);
		Assert.Contains("Box (0,0 30x100) ", Player.DrawList);
		Texture2D texture = (Texture2D)typeof(iGUIGradient).GetField("texture", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gradient);
		// Row 25 of 100: a quarter into the blend at sharpness 1; above the narrow band at sharpness 10.
		Assert.True(texture.GetPixels()[25 * texture.width] == Color.Lerp(Color.black, Color.white, 0.25f));
		gradient.setSharpness(10);
		Assert.True(texture.GetPixels()[25 * texture.width] == Color.black);
	}

	// The fill is the value's share of the width, clamped into the range and at least 10 wide.
	[Theory]
	[InlineData(25f, 25f, 50)]
	[InlineData(150f, 100f, 200)]
	[InlineData(0f, 0f, 10)]
	public void ProgressBarFillsItsShare(float value, float shown, int fillWidth) {
		iGUIProgressBar bar = Control<iGUIProgressBar>(new Rect(10, 10, 200, 20));
		bar.value = value;
		Harness.Start(root);
		Assert.Equal(new[] { "Box (10,10 200x12) ", "Box (10,10 " + fillWidth + "x12) " }, Lines("Box"));
		Assert.Equal(shown, bar.value);
	}

	// Added in code after the start: a vertical bar grows up from the bottom, a horizontal one from the left.
	[Theory]
	[InlineData(iGUILayout.Vertical, "Box (10,85 40x25) ")]
	[InlineData(iGUILayout.Horizontal, "Box (10,10 10x100) ")]
	public void PowerBarAddedInCodeDraws(iGUILayout orientation, string fill) {
		Harness.Reset();
		root = Harness.Start(Harness.Root<ControlTestsCode>());
		iGUIPowerBar bar = root.addElement<iGUIPowerBar>();
		bar.orientation = orientation;
		bar.value = 0.25f;
		bar.setPositionAndSize(new Rect(10, 10, 40, 100));
		Player.Frame();
		Assert.Equal(new[] { "Box (10,10 40x100) ", fill }, Lines("Box"));
	}

	// ---- checkbox group, drop-down list, switch ----

	// Options 0, 2, then 2 again: single selection keeps one on and ignores the repeat; multi toggles.
	[Theory]
	[InlineData(true, "False False True", 2, 2)]
	[InlineData(false, "True False False", 3, 0)]
	public void CheckboxGroupSelection(bool single, string values, int changes, int selected) {
		iGUICheckboxGroup group = Control<iGUICheckboxGroup>(new Rect(10, 10, 300, 90));
		group.isSingleSelect = single;
		group.optionList = new List<GUIContent> { new GUIContent("A"), new GUIContent("B"), new GUIContent("C") };
		Harness.Start(root);
		// The label takes 0.4 of the width; the options share the rest, 30 px high each.
		foreach (int option in new[] { 0, 2, 2 }) Player.Click(220, 25 + 30 * option);
		Assert.Equal(values, string.Join(" ", group.values));
		Assert.Equal(changes, ControlTestsCode.log.Count);
		Assert.Equal(selected, group.selectedIndex);
		Assert.Equal(Enumerable.Range(0, 3).Where(i => group.values[i]), group.selectedIndexes);
		Assert.Contains("Toggle (130,70 180x30) " + (single ? "[x] C" : "[ ] C"), Player.DrawList);
	}

	// The open list is a window: it takes the click before the buttons under it, drawn before ("button")
	// or after ("over") the list, and paints over both.
	[Fact]
	public void DropDownListOpensSelectsAndCloses() {
		iGUIDropDownList list = Control<iGUIDropDownList>(new Rect(10, 10, 300, 30));
		list.options = new List<GUIContent> { new GUIContent("A"), new GUIContent("B"), new GUIContent("C") };
		Harness.Add<iGUIButton>(root, "button", new Rect(130, 40, 180, 100)).label.text = "Under";
		Harness.Add<iGUIButton>(root, "over", new Rect(130, 40, 180, 100)).label.text = "Under";
		Harness.Start(root);
		Assert.Contains("Button (130,10 180x30) Select...", Player.DrawList);
		Player.Click(220, 25);
		Player.Frames(10); // a list closes only once it has been open 0.3 s
		Assert.Single(Lines("Window"));
		Assert.True(Player.DrawList.ToList().FindLastIndex(l => l.EndsWith(") Under")) < Player.DrawList.ToList().IndexOf(Lines("Window")[0]), Shown());
		Assert.StartsWith("Button (130,65 ", Lines("Button").Single(l => l.EndsWith(") B")));
		Player.Click(200, 77);
		Assert.Equal(1, list.selectedIndex);
		Assert.Equal("ValueChange", Log());
		Assert.Empty(Lines("Window"));
		Assert.Contains("Button (130,10 180x30) B", Player.DrawList);
	}

	// Removing an option before the selection keeps the same option selected; removing the selected
	// one leaves none.
	[Theory]
	[InlineData(0, "B", 0)]
	[InlineData(1, "Select...", -1)]
	public void DropDownListRemovingAnOptionKeepsTheSelectedOption(int index, string shown, int selected) {
		iGUIDropDownList list = Control<iGUIDropDownList>(new Rect(10, 10, 300, 30));
		list.options = new List<GUIContent> { new GUIContent("A"), new GUIContent("B"), new GUIContent("C") };
		list.selectedIndex = 1;
		Harness.Start(root);
		list.removeOption(index);
		Player.Frame();
		Assert.Equal(selected, list.selectedIndex);
		Assert.Contains("Button (130,10 180x30) " + shown, Player.DrawList);
	}

	// Without a label the list opens right under the button, which then takes the whole width.
	[Fact]
	public void DropDownListWhoseLabelIsRemovedOpensUnderItsButton() {
		iGUIDropDownList list = Control<iGUIDropDownList>(new Rect(10, 10, 300, 30));
		list.options = new List<GUIContent> { new GUIContent("A") };
		Harness.Start(root);
		list.setLabelWidth(0);
		Player.Click(160, 25);
		Player.Frames(2);
		Assert.Contains("Button (10,10 300x30) Select...", Player.DrawList);
		Assert.StartsWith("Window (10,40 ", Assert.Single(Lines("Window")));
	}

	[Fact]
	public void DropDownListShowsEmptyTextForIndexOutsideOptions() {
		iGUIDropDownList list = Control<iGUIDropDownList>(new Rect(10, 10, 300, 30));
		list.options = new List<GUIContent> { new GUIContent("A") };
		list.selectedIndex = 5;
		Harness.Start(root);
		Assert.Contains("Button (130,10 180x30) Select...", Player.DrawList);
	}

	// A press near the on end turns the switch on and the thumb slides there; one in the middle
	// (inside the dead zone) leaves it off and the thumb slides back.
	[Theory]
	[InlineData(0.95f, true, "ValueChange", "1")]
	[InlineData(0.6f, false, "", "0")]
	public void SwitchTurnsOnAndThumbSlides(float at, bool on, string events, string thumb) {
		iGUISwitch control = Control<iGUISwitch>(new Rect(10, 10, 300, 30));
		Harness.Start(root);
		// The label takes 120 px; the track is the remaining 180, 12 high.
		Player.Click(130 + at * 180, 16);
		Player.Frames(15);
		Assert.Equal(on, control.value);
		Assert.Equal(events, Log());
		Assert.Contains("HorizontalSlider (130,10 180x12) " + thumb, Player.DrawList);
	}

	// ---- sliders ----

	static iGUIElement AddSlider(iGUIRoot root, string kind) {
		Rect across = new Rect(100, 100, 400, 30), upright = new Rect(100, 100, 30, 225);
		switch (kind) {
		case "FloatHorizontal": return Harness.Add<iGUIFloatHorizontalSlider>(root, "control", across);
		case "IntHorizontal": return Harness.Add<iGUIIntHorizontalSlider>(root, "control", across);
		case "FloatVertical": return Harness.Add<iGUIFloatVerticalSlider>(root, "control", upright);
		default: return Harness.Add<iGUIIntVerticalSlider>(root, "control", upright);
		}
	}

	// A horizontal track starts after a 160 px label (260..500, 100..112 high); a vertical one under
	// a 25 px label (125..325, max at the top). Each drag goes 0.73 of the way to the max, and an int
	// slider rounds 14.6 to 15.
	[Theory]
	[InlineData("FloatHorizontal", 0.73, "0.73")]
	[InlineData("IntHorizontal", 15, "15")]
	[InlineData("FloatVertical", 0.73, "0.73")]
	[InlineData("IntVertical", 15, "15")]
	public void SliderDragSetsValueAndShowsValueTip(string kind, double expected, string tip) {
		Harness.Reset();
		ControlTestsCode.log.Clear();
		root = Harness.Root<ControlTestsCode>();
		iGUIElement slider = AddSlider(root, kind);
		Harness.Start(root);
		bool across = kind.EndsWith("Horizontal");
		Vector2 start = across ? new Vector2(261, 106) : new Vector2(106, 324);
		Vector2 to = across ? new Vector2(435, 106) : new Vector2(106, 179);
		Player.Down(start.x, start.y);
		Player.Frame();
		Player.Drag(to.x, to.y);
		Player.Frame();
		Assert.Equal(expected, Convert.ToDouble(slider.GetType().GetField("value").GetValue(slider)), 2);
		Assert.Contains("ValueChange", ControlTestsCode.log);
		string line = Lines("Box").SingleOrDefault(l => l.EndsWith(") " + tip));
		Assert.True(line != null, Shown());
		Rect tipRect = RectOf(line);
		Assert.True((iGUIElement.getRectCenter(tipRect) - to).magnitude < 60, line);
		Player.Up(to.x, to.y);
		Player.Frames(20); // the tip stays valueTipDuration (0.5 s)
		Assert.Empty(Lines("Box"));
	}

	[Theory]
	[InlineData(true, false, 0f, "")]
	[InlineData(false, true, 0.5f, "ValueChange")]
	public void SliderReadOnlyAndRestrictedValue(bool readOnly, bool restrict, float expected, string events) {
		iGUIFloatHorizontalSlider slider = Control<iGUIFloatHorizontalSlider>(new Rect(100, 100, 400, 30));
		slider.readOnly = readOnly;
		slider.restrictValue = restrict;
		slider.allowedMax = 0.5f;
		Harness.Start(root);
		Player.Click(440, 106);
		Assert.Equal(expected, slider.value);
		Assert.Equal(events, Log());
	}

	// ---- tooltips and font size ----

	// On a desktop the tooltip of the element under the pointer shows by it, kept on the screen.
	[Theory]
	[InlineData(TooltipRenderStrategy.Window, 50, 20, "Box (62,40 ")]
	[InlineData(TooltipRenderStrategy.Plain, 50, 20, "Label (62,40 ")]
	[InlineData(TooltipRenderStrategy.Window, 760, 20, "Box (690,40 ")]
	[InlineData(TooltipRenderStrategy.Window, 50, 500, null)]
	public void TooltipOfElementUnderPointer(TooltipRenderStrategy strategy, float x, float y, string expected) {
		iGUILabel label = Control<iGUILabel>(new Rect(10, 10, 758, 30));
		label.label = new GUIContent("Name", "Your name");
		root.tooltipRenderStrategy = strategy;
		Harness.Start(root);
		Player.Drag(x, y);
		Player.Frame();
		string[] tips = Player.DrawList.Where(l => l.EndsWith(") Your name")).ToArray();
		if (expected == null) Assert.Empty(tips);
		else Assert.StartsWith(expected, Assert.Single(tips));
	}

	[Fact]
	public void DynamicFontSizeFollowsRectHeight() {
		Harness.Reset();
		Player.SetScreen(768, 1000);
		root = Harness.Root<ControlTestsCode>();
		root.dynamicFontResizing = true;
		iGUILabel label = Harness.Add<iGUILabel>(root, "control", new Rect(0, 0, 1f, 0.1f));
		Harness.Start(root);
		label.setDynamicFontSize(0.5f);
		Assert.Equal(50, label.style.fontSize);
		Player.SetScreen(768, 500);
		Player.Frame();
		Assert.Equal(25, label.style.fontSize);
	}

	// Without dynamic resizing a touch device uses the font's own size (0); a desktop keeps the style's.
	[Theory]
	[InlineData(true, RuntimePlatform.WindowsPlayer, 20)]
	[InlineData(false, RuntimePlatform.IPhonePlayer, 0)]
	[InlineData(false, RuntimePlatform.WindowsPlayer, 13)]
	public void ButtonDynamicFontSize(bool resizing, RuntimePlatform platform, int expected) {
		iGUIButton button = Control<iGUIButton>(new Rect(10, 10, 100, 40), platform);
		root.dynamicFontResizing = resizing;
		Harness.Start(root);
		button.style.fontSize = 13;
		button.setDynamicFontSize(0.5f);
		Assert.Equal(expected, button.style.fontSize);
	}
}
