// iGUI text fields, number field, countdown, loading indicator, slideshow, scroll view, tab panel,
// window, panel and smart objects, each on a root built as Harness builds it and run through the
// player loop.
using System.Collections.Generic;
using System.Globalization;
using iGUI;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests iGUI input and container elements on a root made by Harness with FieldContainerCode as its
/// code component, driving them with Player input and frames and reading what they drew back from
/// Player.DrawList. FieldContainerCode's handlers are picked by element variable name plus event
/// name and only append short words to a shared static log. NewRoot clears that log together with
/// the harness state, so each test reads only its own events. Elements in different tests log the
/// same words, such as Focus, so the expected lists read the same across controls. The draw-list
/// lines have the form "Kind (x,y wxh) text", which Drawn parses back into rects for position
/// checks.
/// </summary>
public class FieldContainerCode : MonoBehaviour {
	public static List<string> log = new List<string>();
	public void nameField_Focus(iGUIElement caller) { log.Add("Focus"); }
	public void nameField_Blur(iGUIElement caller) { log.Add("Blur"); }
	public void nameField_EnterKey(iGUIElement caller) { log.Add("EnterKey"); }
	public void notesArea_Focus(iGUIElement caller) { log.Add("Focus"); }
	public void notesArea_Blur(iGUIElement caller) { log.Add("Blur"); }
	/// <summary>
	/// pinField has an EnterKey handler but no Focus or Blur handler, so the password tests log
	/// only EnterKey.
	/// </summary>
	public void pinField_EnterKey(iGUIElement caller) { log.Add("EnterKey"); }
	public void countdown_Complete(iGUIElement caller) { log.Add("Complete"); }
	public void show_Complete(iGUIElement caller) { log.Add("Complete"); }
	public void tabs_TabChange(iGUIElement caller) { log.Add("TabChange"); }
	public void aButton_Click(iGUIElement caller) { log.Add("a"); }
	public void bButton_Click(iGUIElement caller) { log.Add("b"); }
}

public class FieldContainerCardCode : MonoBehaviour {
	/// <summary>
	/// Static, so clicks on a copy made at run time can be counted; the smart-object test sets it
	/// to 0 before use.
	/// </summary>
	public static int clicks;
	/// <summary>
	/// Filled in on the copy from the button named cardButton; the test asserts that it is the
	/// copy's first item.
	/// </summary>
	public iGUIButton cardButton;
	public void cardButton_Click(iGUIElement caller) { clicks++; }
}

public class iGUIFieldAndContainerTests {
	/// <summary>
	/// The same static list that FieldContainerCode writes to.
	/// </summary>
	static List<string> Log { get { return FieldContainerCode.log; } }

	static iGUIRoot NewRoot(RuntimePlatform platform = RuntimePlatform.WindowsPlayer) {
		Harness.Reset(platform);
		FieldContainerCode.log.Clear();
		return Harness.Root<FieldContainerCode>();
	}

	// The screen rect of the first draw-list line of this kind and text.
	static Rect Drawn(string kind, string text) {
		foreach (string line in Player.DrawList) {
			if (line.StartsWith(kind + " (") && line.EndsWith(") " + text)) {
				// The text between "Kind (" and the first ')' is split on commas, spaces and 'x',
				// so "250,113 500x150" gives the four numbers 250, 113, 500 and 150.
				string[] n = line.Substring(kind.Length + 2, line.IndexOf(')') - kind.Length - 2).Split(',', ' ', 'x');
				float[] v = new float[4];
				// Invariant culture keeps '.' as the decimal point whatever the machine's locale.
				for (int i = 0; i < 4; i++) v[i] = float.Parse(n[i], CultureInfo.InvariantCulture);
				return new Rect(v[0], v[1], v[2], v[3]);
			}
		}
		// Assert.Fail throws, and its message lists every drawn line so that a missing element can
		// be found.
		Assert.Fail("not drawn: " + kind + " " + text + "\n" + string.Join("\n", Player.DrawList));
		return new Rect();
	}

	static void Type(string text) {
		// One frame after the typing lets the field take the characters in.
		Player.Type(text);
		Player.Frame();
	}

	static void Key(KeyCode key, int frames = 1) {
		Player.Key(key);
		Player.Frames(frames);
	}

	// ---- text field, text area, password field ----

	// Selects the two characters before the cursor.
	static void ShiftLeftTwice() {
		// Both key presses go in before the single frame, so two characters are selected in one
		// step.
		Player.Key(KeyCode.LeftArrow, true);
		Player.Key(KeyCode.LeftArrow, true);
		Player.Frame();
	}

	/// <summary>
	/// Every kind gets the same 300x60 rect at 100,100 and a variable name that matches a handler
	/// in FieldContainerCode; any kind other than "text" or "area" makes a password field.
	/// </summary>
	static iGUIElement AddTextControl(iGUIRoot root, string kind, int maxLength) {
		Rect r = new Rect(100, 100, 300, 60);
		switch (kind) {
		case "text":
			iGUITextfield t = Harness.Add<iGUITextfield>(root, "nameField", r);
			t.maxLength = maxLength;
			return t;
		case "area":
			iGUITextarea a = Harness.Add<iGUITextarea>(root, "notesArea", r);
			a.maxLength = maxLength;
			return a;
		default:
			iGUIPasswordField p = Harness.Add<iGUIPasswordField>(root, "pinField", r);
			p.maxLength = maxLength;
			return p;
		}
	}

	/// <summary>
	/// Reads value from whichever of the three types the element is; an element of any other type
	/// fails the cast.
	/// </summary>
	static string TextOf(iGUIElement field) {
		if (field is iGUITextfield t) return t.value;
		if (field is iGUITextarea a) return a.value;
		return ((iGUIPasswordField)field).value;
	}

	[Fact]
	public void TextFieldTakesTypingAndFiresFocusEnterAndBlur() {
		iGUIRoot root = NewRoot();
		iGUITextfield field = Harness.Add<iGUITextfield>(root, "nameField", new Rect(100, 100, 300, 30));
		field.focusCallback = c => Log.Add("focusCallback");
		field.enterKeyCallback = c => Log.Add("enterKeyCallback");
		field.blurCallback = c => Log.Add("blurCallback");
		field.value = "Hello";
		Harness.Start(root);
		// focus() selects the whole text, and a click then leaves the cursor at the end with
		// nothing selected.
		field.focus();
		Player.Frame();
		Assert.Equal("Hello", field.getHighlightedText());
		Harness.Click(field.rect);
		Assert.Equal("", field.getHighlightedText());
		ShiftLeftTwice();
		// Two shift-left presses from the end of "Hello" select "lo", and typing "p" replaces the
		// selection, giving "Help".
		Assert.Equal("lo", field.getHighlightedText());
		Type("p");
		Assert.Equal("Help", field.value);
		Assert.True(Harness.Drew("TextField", "Help"), string.Join("\n", Player.DrawList));
		// The second frame lets the blur that follows Return be logged. Each event logs the code
		// handler before its callback.
		Key(KeyCode.Return, 2);
		Assert.Equal(new[] { "Focus", "focusCallback", "EnterKey", "enterKeyCallback", "Blur", "blurCallback" }, Log);
	}

	[Fact]
	public void TextAreaTakesTypingWithANewLineOnReturnAndBlursOnAClickOutside() {
		iGUIRoot root = NewRoot();
		iGUITextarea area = (iGUITextarea)AddTextControl(root, "area", -1);
		Harness.Start(root);
		Harness.Click(area.rect);
		Type("ab");
		// In a text area Return adds a new line instead of ending the input, so no EnterKey is
		// logged.
		Key(KeyCode.Return);
		Type("c");
		Assert.Equal("ab\nc", area.value);
		ShiftLeftTwice();
		// The selection runs across the line break, and typing "d" replaces both characters,
		// giving "abd".
		Assert.Equal("\nc", area.getHighlightedText());
		Type("d");
		Assert.Equal("abd", area.value);
		Assert.Equal(new[] { "Focus" }, Log);
		// A click outside the area takes the focus away, and that logs Blur.
		Player.Click(700, 900);
		Assert.Equal(new[] { "Focus", "Blur" }, Log);
	}

	[Fact]
	public void PasswordFieldShowsTheMaskOfWhatIsTypedAndFiresEnter() {
		iGUIRoot root = NewRoot();
		iGUIPasswordField field = (iGUIPasswordField)AddTextControl(root, "password", -1);
		Harness.Start(root);
		Harness.Click(field.rect);
		Type("abc");
		Assert.Equal("abc", field.value);
		// The drawn text is one mask character for each typed character, while value keeps the
		// typed text.
		Assert.True(Harness.Drew("PasswordField", "***"), string.Join("\n", Player.DrawList));
		Key(KeyCode.Return);
		Assert.Equal(new[] { "EnterKey" }, Log);
		// Return both fires EnterKey and takes the focus away.
		Assert.False(field.hasFocus());
	}

	[Theory]
	[InlineData("text")]
	[InlineData("area")]
	[InlineData("password")]
	public void TypingStopsAtMaxLength(string kind) {
		iGUIRoot root = NewRoot();
		iGUIElement field = AddTextControl(root, kind, 3);
		Harness.Start(root);
		Harness.Click(field.rect);
		// Only the first three of the six typed characters are kept, for each of the three control
		// kinds.
		Type("abcdef");
		Assert.Equal("abc", TextOf(field));
	}

	// Issue 6: the read-only and touch paths masked with '\0' before maskChar was set.
	[Theory]
	[InlineData(RuntimePlatform.WindowsPlayer, "PasswordField")]
	[InlineData(RuntimePlatform.IPhonePlayer, "Label")]
	public void ReadOnlyPasswordFieldShowsItsMask(RuntimePlatform platform, string kind) {
		iGUIRoot root = NewRoot(platform);
		iGUIPasswordField field = (iGUIPasswordField)AddTextControl(root, "password", -1);
		field.value = "secret";
		field.readOnly = true;
		field.maskCharacter = "#";
		Harness.Start(root);
		// The desktop draws a password field and the iPhone a label, and both show six '#'
		// characters for the six characters of "secret".
		Assert.True(Harness.Drew(kind, "######"), string.Join("\n", Player.DrawList));
	}

	[Theory]
	[InlineData("text", "hi")]
	[InlineData("area", "hi")]
	[InlineData("password", "**")]
	public void OnIPhoneATapOpensTheKeyboardWhoseTextFillsTheFieldUntilReturn(string kind, string shown) {
		iGUIRoot root = NewRoot(RuntimePlatform.IPhonePlayer);
		iGUIElement field = AddTextControl(root, kind, -1);
		Harness.Start(root);
		// On iPhone the tap opens the keyboard, and the keyboard's text fills the field as it is
		// typed.
		Harness.Click(field.rect);
		Type("hi");
		Assert.Equal("hi", TextOf(field));
		Key(KeyCode.Return, 2);
		// After Return the field draws as a button showing the text, or the mask for a password
		// field.
		Assert.True(Harness.Drew("Button", shown), string.Join("\n", Player.DrawList));
		Type("x");
		// Once Return has closed the keyboard, further typing leaves the value unchanged.
		Assert.Equal("hi", TextOf(field));
	}

	// ---- number field ----

	// The field shows its value ("0.00") when clicked; four Backspaces clear it before the typing.
	static void ClearAndType(iGUINumberField field, string typed) {
		Harness.Click(field.rect);
		// All four Backspaces go in before one frame, enough to remove the four characters of
		// "0.00".
		for (int i = 0; i < 4; i++) Player.Key(KeyCode.Backspace);
		Player.Frame();
		Type(typed);
	}

	[Theory]
	[InlineData(true, "4x2.5", 42.5f, "42.50")]
	[InlineData(true, "1.255", 1.25f, "1.25")]
	[InlineData(false, "4x2.5", 425f, "425")]
	public void NumberFieldFiltersTypingAndShowsItsFormatAfterEnter(bool allowDecimals, string typed, float value, string shown) {
		iGUIRoot root = NewRoot();
		iGUINumberField field = Harness.Add<iGUINumberField>(root, "amount", new Rect(100, 100, 300, 30));
		field.allowDecimals = allowDecimals;
		Harness.Start(root);
		ClearAndType(field, typed);
		Assert.Equal(value, field.value);
		Key(KeyCode.Return, 2);
		Assert.True(Harness.Drew("TextField", shown), string.Join("\n", Player.DrawList));
	}

	[Fact]
	public void NumberFieldKeepsTheLastNumberInRangeWhenTypingGoesPastIt() {
		iGUIRoot root = NewRoot();
		iGUINumberField field = Harness.Add<iGUINumberField>(root, "amount", new Rect(100, 100, 300, 30));
		field.maxValue = 100;
		Harness.Start(root);
		// After "15" the next '0' would make 150, which is over maxValue, so the value stays at 15
		// and no error is logged.
		ClearAndType(field, "150");
		Assert.Equal(15f, field.value);
		Assert.True(Harness.Drew("TextField", "15"), string.Join("\n", Player.DrawList));
		Assert.Empty(UnityEngine.Debug.errors);
	}

	// ---- countdown and loading indicator ----

	// Issue 6: it counted on every GUI event, so frames with input counted faster.
	[Fact]
	public void CountdownOfThreeCompletesAfterThreeSecondsOfFramesAndNotSoonerWithInput() {
		iGUIRoot root = NewRoot();
		iGUICountdown countdown = Harness.Add<iGUICountdown>(root, "countdown", new Rect(100, 100, 100, 100));
		countdown.value = 3;
		Harness.Start(root);
		// Each of the 80 frames carries a key press. The label still shows "1", so frames with
		// input count no faster than plain frames, and 15 more frames pass the three seconds.
		for (int i = 0; i < 80; i++) Key(KeyCode.Space);
		Assert.Empty(Log);
		Assert.True(Harness.Drew("Label", "1"), string.Join("\n", Player.DrawList));
		Player.Frames(15);
		Assert.Equal(new[] { "Complete" }, Log);
		// On completion the countdown logs Complete and disables itself.
		Assert.False(countdown.enabled);
	}

	[Theory]
	[InlineData(iGUILoadingType.Smooth, "loadingSmooth")]
	[InlineData(iGUILoadingType.Stepped, "loadingStepped")]
	public void LoadingIndicatorDrawsItsImageTurning(iGUILoadingType type, string image) {
		iGUIRoot root = NewRoot();
		iGUILoadingIndicator indicator = Harness.Add<iGUILoadingIndicator>(root, "loading", new Rect(100, 100, 100, 100));
		indicator.type = type;
		Harness.Start(root);
		// Two frames give the indicator time to turn away from its starting angle.
		Player.Frames(2);
		// A turned square has wider bounds than the square itself.
		Assert.True(Drawn("DrawTexture", image).width > 105, string.Join("\n", Player.DrawList));
	}

	// ---- slideshow ----

	static iGUISlideShow AddShow(iGUIRoot root, bool loop) {
		iGUISlideShow show = Harness.Add<iGUISlideShow>(root, "show", new Rect(0, 0, 200, 100));
		// The five arrays run in parallel, one entry for each image; the labels "first" and
		// "second" let the tests tell the images apart in the draw list.
		show.images = new[] { new Texture2D(2, 2, TextureFormat.ARGB32, false), new Texture2D(2, 2, TextureFormat.ARGB32, false) };
		show.labels = new[] { new GUIContent("first"), new GUIContent("second") };
		show.styles = new[] { new GUIStyle(), new GUIStyle() };
		show.sizes = new[] { new Vector2(2, 2), new Vector2(2, 2) };
		show.scaleModes = new iGUIImageScaleMode[2];
		show.imageDuration = 1;
		show.imageFadeInTime = 0.5f;
		show.imageFadeOutTime = 0.5f;
		show.loop = loop;
		return show;
	}

	static bool ShowDrew(string label) {
		// Each image is drawn as a Box with its label as the text.
		return Harness.Drew("Box", label);
	}

	// With a 1 s start delay, 0.5 s fades and 1 s on screen: first from 1 s to 3 s, second from 3 s to 5 s.
	[Fact]
	public void SlideShowShowsItsImagesInTurnThenCompletes() {
		iGUIRoot root = NewRoot();
		iGUISlideShow show = AddShow(root, false);
		Harness.Start(root);
		// At about 30 frames a second, 60 frames fall inside the first image's time and 120 inside
		// the second's. 165 frames pass the end at 5 s, where Complete is logged and the show
		// disables itself.
		Player.Frames(60);
		Assert.True(ShowDrew("first") && !ShowDrew("second"), string.Join("\n", Player.DrawList));
		Player.Frames(60);
		Assert.True(!ShowDrew("first") && ShowDrew("second"), string.Join("\n", Player.DrawList));
		Assert.Empty(Log);
		Player.Frames(45);
		Assert.Equal(new[] { "Complete" }, Log);
		Assert.False(show.enabled);
		Assert.False(ShowDrew("second"));
	}

	[Fact]
	public void LoopingSlideShowStartsOverInsteadOfCompleting() {
		iGUIRoot root = NewRoot();
		AddShow(root, true);
		Harness.Start(root);
		// 165 frames is the same point at which a show without looping completes. A looping show
		// is back on its first image and logs nothing.
		Player.Frames(165);
		Assert.True(ShowDrew("first") && !ShowDrew("second"), string.Join("\n", Player.DrawList));
		Assert.Empty(Log);
	}

	// Issue 6: disabling did not stop the show, so its old run went on and completed it.
	[Fact]
	public void SlideShowDisabledAndEnabledAgainRestartsFromTheFirstImage() {
		iGUIRoot root = NewRoot();
		iGUISlideShow show = AddShow(root, false);
		Harness.Start(root);
		// Disabling 100 frames in, then running 66 more, ends past the 5 s at which the first run
		// would have completed. The first image on screen and the empty log show that the run
		// started again.
		Player.Frames(100);
		show.setEnabled(false);
		Player.Frame();
		show.setEnabled(true);
		Player.Frames(66);
		Assert.True(ShowDrew("first") && !ShowDrew("second"), string.Join("\n", Player.DrawList));
		Assert.True(show.enabled);
		Assert.Empty(Log);
	}

	// refreshStyle, which the start runs, shuffles a shuffled show; either of two images can come first.
	[Fact]
	public void ShuffledSlideShowPutsEitherOfTwoImagesFirst() {
		iGUIRoot root = NewRoot();
		iGUISlideShow show = AddShow(root, false);
		show.shuffle = true;
		Harness.Start(root);
		HashSet<string> firsts = new HashSet<string>();
		for (int i = 0; i < 20; i++) {
			// Each refreshStyle call shuffles the show again, so over 20 calls both labels turn up
			// in first place.
			show.refreshStyle();
			firsts.Add(show.labels[0].text);
		}
		Assert.Equal(new HashSet<string> { "first", "second" }, firsts);
	}

	// A looping show of one image flashes it twice; one added to an empty show at run time is shown.
	[Fact]
	public void ImageAddedToAnEmptyLoopingSlideShowIsShown() {
		iGUIRoot root = NewRoot();
		iGUISlideShow show = Harness.Add<iGUISlideShow>(root, "show", new Rect(0, 0, 200, 100));
		show.loop = true;
		Harness.Start(root);
		// The image is added after the start, to a show that started with no images.
		show.addImage(new Texture2D(2, 2, TextureFormat.ARGB32, false), iGUIImageScaleMode.StretchToFill);
		Player.Frames(60);
		// The image's entry has an empty label, so the check looks for a Box with empty text.
		Assert.True(Harness.Drew("Box", ""), string.Join("\n", Player.DrawList));
		Assert.Empty(UnityEngine.Debug.errors);
	}

	// ---- scroll view ----

	static iGUIScrollView AddScrollView(iGUIRoot root) {
		iGUIScrollView view = Harness.Add<iGUIScrollView>(root, "scroller", new Rect(0, 0, 200, 200));
		// With areaHeight 3 the view is 200 high with 600 of content, and the row at y 150 starts
		// out in view.
		view.areaHeight = 3;
		Harness.Add<iGUILabel>(view, "row", new Rect(0, 150, 100, 30)).label.text = "row";
		return view;
	}

	[Fact]
	public void ScrollViewScrollsWithTheWheel() {
		iGUIRoot root = NewRoot();
		iGUIScrollView view = AddScrollView(root);
		Harness.Start(root);
		Player.Drag(100, 100);
		// Three wheel steps scroll by 60, so the row at 150 draws at 90.
		Player.Wheel(3);
		Player.Frame();
		Assert.Equal(new Vector2(0, 60), view.scrollPosition);
		Assert.Equal(90, Drawn("Label", "row").y);
	}

	[Fact]
	public void ScrollViewFollowsATouchDragAndCoastsAfterRelease() {
		iGUIRoot root = NewRoot(RuntimePlatform.IPhonePlayer);
		iGUIScrollView view = AddScrollView(root);
		Harness.Start(root);
		// The finger goes down at 150 and moves to 90 in steps of 20, 60 in all, so the scroll
		// position matches the distance dragged.
		Player.Down(100, 150);
		Player.Frame();
		for (int y = 130; y >= 90; y -= 20) {
			Player.Drag(100, y);
			Player.Frame();
		}
		Player.Up(100, 90);
		Player.Frame();
		Assert.Equal(60, view.scrollPosition.y, 3);
		Player.Frames(30);
		// After release the view keeps moving in the drag direction, past 70 within 30 frames.
		Assert.True(view.scrollPosition.y > 70, view.scrollPosition.ToString());
	}

	[Fact]
	public void ScrollViewScrollsToAPositionOverTime() {
		iGUIRoot root = NewRoot();
		iGUIScrollView view = AddScrollView(root);
		Harness.Start(root);
		view.scrollTo(new Vector2(0, 120), 1);
		// Fifteen frames is part way through the one-second scroll and 35 frames is past it. At
		// 120 the row at 150 draws at 30.
		Player.Frames(15);
		Assert.InRange(view.scrollPosition.y, 1, 119);
		Player.Frames(20);
		Assert.Equal(new Vector2(0, 120), view.scrollPosition);
		Assert.Equal(30, Drawn("Label", "row").y);
		// A root with no skin of its own scrolls as far as GUI.skin's scrollbars allow.
		view.scrollToBottom();
		Player.Frames(35);
		view.scrollToRight();
		Player.Frames(35);
		// The y value of 400 is the 600 of content less the 200 view height.
		Assert.Equal(new Vector2(200, 400), view.scrollPosition);
	}

	// ---- tab panel, window, panel ----

	// onCreate gives a new tab panel two panels, "Game Stats" and "Settings", with tabs "Stats" and "Settings".
	static iGUITabPanel AddTabs(iGUIRoot root) {
		return Harness.Add<iGUITabPanel>(root, "tabs", new Rect(0, 0, 400, 300));
	}

	[Fact]
	public void TabPanelShowsThePanelOfAClickedTab() {
		iGUIRoot root = NewRoot();
		AddTabs(root);
		Harness.Start(root);
		Assert.True(Harness.Drew("Box", "Game Stats") && !Harness.Drew("Box", "Settings"));
		// The tab buttons are found in the draw list by their text and clicked at their drawn
		// rect.
		Harness.Click(Drawn("Button", "Settings"));
		Assert.True(!Harness.Drew("Box", "Game Stats") && Harness.Drew("Box", "Settings"), string.Join("\n", Player.DrawList));
		// Switching tabs logs TabChange once.
		Assert.Equal(new[] { "TabChange" }, Log);
	}

	[Fact]
	public void TabPanelNewPanelAddsATabThatOpensIt() {
		iGUIRoot root = NewRoot();
		iGUITabPanel tabs = AddTabs(root);
		Harness.Start(root);
		// newPanel adds a third panel, index 2, and its tab. The panel is not shown until its tab
		// is clicked.
		iGUIPanel extra = tabs.newPanel("Extra");
		extra.label.text = "Extra page";
		Player.Frame();
		Assert.False(Harness.Drew("Box", "Extra page"));
		Harness.Click(Drawn("Button", "Extra"));
		Assert.True(Harness.Drew("Box", "Extra page"), string.Join("\n", Player.DrawList));
		Assert.Equal(2, tabs.activePanel);
	}

	[Fact]
	public void TabPanelRemovingTheOpenPanelOpensTheOneBefore() {
		iGUIRoot root = NewRoot();
		iGUITabPanel tabs = AddTabs(root);
		Harness.Start(root);
		Harness.Click(Drawn("Button", "Settings"));
		Log.Clear();
		// Removing the open panel at index 1 opens panel 0 and logs TabChange.
		Assert.True(tabs.removePanel(tabs.items[1]));
		Player.Frame();
		Assert.True(Harness.Drew("Box", "Game Stats") && !Harness.Drew("Button", "Settings"), string.Join("\n", Player.DrawList));
		Assert.Equal(new[] { "TabChange" }, Log);
		// The root is not a panel of the tab panel, so removePanel returns false.
		Assert.False(tabs.removePanel(root));
	}

	// The selected tab's style takes the dynamic font size with the others.
	[Fact]
	public void TabPanelDynamicFontSizeReachesTheSelectedTab() {
		iGUIRoot root = NewRoot();
		root.dynamicFontResizing = true;
		iGUITabPanel tabs = AddTabs(root);
		Harness.Start(root);
		tabs.setDynamicFontSize(0.5f);
		// The selected tab's style is a private field, read here through reflection so the test
		// can compare its size with that of tabLeft.
		GUIStyle selected = (GUIStyle)typeof(iGUITabPanel).GetField("tabLeftActive", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tabs);
		Assert.Equal(22, tabs.tabLeft.fontSize);
		Assert.Equal(22, selected.fontSize);
	}

	// Issue 6: centring left out the gap between the tabs.
	[Fact]
	public void CentredTabsWithAGapAreCentred() {
		iGUIRoot root = NewRoot();
		iGUITabPanel tabs = AddTabs(root);
		tabs.tabButtonBetweenPadding = 40;
		Harness.Start(root);
		Rect first = Drawn("Button", "Stats"), last = Drawn("Button", "Settings");
		// For the two tabs, the space between them must equal the 40 gap, and the margins left and
		// right of the 400-wide panel must be equal.
		Assert.Equal(40, last.x - first.xMax, 0);
		Assert.Equal(first.x - 0, 400 - last.xMax, 0);
	}

	[Theory]
	[InlineData(105, 100)]
	[InlineData(160, 0)]
	public void WindowDragsByItsTitleOnly(float grabY, float moved) {
		iGUIRoot root = NewRoot();
		iGUIWindow window = Harness.Add<iGUIWindow>(root, "win", new Rect(100, 100, 300, 200));
		window.label.text = "Tools";
		window.isDraggable = true;
		Harness.Start(root);
		// A grab at y 105 is in the window's title area and one at 160 is in its body. Only a
		// title grab moves the window, by the drag's 100 across and 50 down, which is why moved/2
		// is used for y.
		Player.Down(200, grabY);
		Player.Frame();
		Player.Drag(300, grabY + 50);
		Player.Frame();
		Player.Up(300, grabY + 50);
		Player.Frame();
		Rect r = new Rect(100 + moved, 100 + moved / 2, 300, 200);
		Assert.Equal(r, window.rect);
		Assert.Equal(r, Drawn("Window", "Tools"));
	}

	// A click in the overlap reaches the front window only; windows paint after the other controls,
	// the front one last.
	[Fact]
	public void WindowBroughtToFrontTakesTheClickAndPaintsLastAndToBackGivesWay() {
		iGUIRoot root = NewRoot();
		// The number prefixes put the windows and the caption in order, and the 0,0,1,1 buttons
		// fill each window so a click in the overlap lands on one of them.
		iGUIWindow a = Harness.Add<iGUIWindow>(root, "1-a", new Rect(100, 100, 300, 200));
		iGUIWindow b = Harness.Add<iGUIWindow>(root, "2-b", new Rect(150, 150, 300, 200));
		a.label.text = "A";
		b.label.text = "B";
		Harness.Add<iGUIButton>(a, "aButton", new Rect(0, 0, 1, 1));
		Harness.Add<iGUIButton>(b, "bButton", new Rect(0, 0, 1, 1));
		Harness.Add<iGUILabel>(root, "3-caption", new Rect(0, 0, 100, 30)).label.text = "Caption";
		Harness.Start(root);
		// Before any reordering the overlap click reaches window a, and after bringToFront it
		// reaches b.
		Player.Click(250, 220);
		b.bringToFront();
		Player.Click(250, 220);
		List<string> shown = new List<string>(Player.DrawList);
		// The caption is drawn before both windows, and A before B once B is at the front.
		Assert.True(shown.FindIndex(l => l.EndsWith(") Caption")) < shown.FindIndex(l => l.EndsWith(") A")), string.Join("\n", shown));
		Assert.True(shown.FindIndex(l => l.EndsWith(") A")) < shown.FindIndex(l => l.EndsWith(") B")), string.Join("\n", shown));
		b.bringToBack();
		Player.Click(250, 220);
		// After bringToBack the same click reaches a again, which gives the log a, b, a.
		Assert.Equal(new[] { "a", "b", "a" }, Log);
	}

	// The box style is the root skin's style named after the type, else "box".
	[Fact]
	public void PanelDrawsItsBoxAndItsChildrenInsideIt() {
		iGUIRoot root = NewRoot();
		// The skin holds one custom style named after the panel type that the first panel uses.
		root.guiSkin = new GUISkin { customStyles = new[] { new GUIStyle { name = "GlassPanelBlue" } } };
		iGUIPanel panel = Harness.Add<iGUIPanel>(root, "page", new Rect(50, 50, 300, 200));
		panel.type = iGUIPanelType.GlassPanelBlue;
		panel.label.text = "Page";
		Harness.Add<iGUILabel>(panel, "caption", new Rect(10, 20, 100, 30)).label.text = "Caption";
		iGUIPanel black = Harness.Add<iGUIPanel>(root, "black", new Rect(400, 50, 300, 200));
		Harness.Start(root);
		Assert.Equal(new Rect(50, 50, 300, 200), Drawn("Box", "Page"));
		// A child's rect is relative to the panel, so 10,20 inside a panel at 50,50 draws at
		// 60,70.
		Assert.Equal(new Rect(60, 70, 100, 30), Drawn("Label", "Caption"));
		Assert.Equal("GlassPanelBlue", panel.style.name);
		// The panel with no matching style falls back to the "box" style.
		Assert.Equal("box", black.style.name);
	}

	// ---- smart object ----

	[Fact]
	public void SmartObjectFromAPrefabIsCopiedWiredLaidOutAndDrawn() {
		iGUIRoot root = NewRoot();
		FieldContainerCardCode.clicks = 0;
		iGUIContainer box = Harness.Add<iGUIContainer>(root, "box", new Rect(100, 100, 400, 300));
		GameObject prefab = new GameObject("Card");
		// The prefab is built inactive, placed as a resource, and only made active afterwards.
		prefab.active = false;
		iGUIPanel card = prefab.AddComponent<iGUIPanel>();
		card.positionAndSize = new Rect(10, 10, 200, 100);
		card.label.text = "Card";
		card.smartObject = prefab.AddComponent<iGUISmartObject>();
		// The smart object records the code component's type by name, and the copy gets a
		// component of that type.
		card.smartObject.codeTypeName = typeof(FieldContainerCardCode).Name;
		iGUIButton button = Harness.Add<iGUIButton>(card, "cardButton", new Rect(10, 10, 80, 30));
		button.label.text = "Open";
		button.smartObject = card.smartObject;
		Player.PlaceResource("SmartObjects/CardPrefab", prefab);
		prefab.active = true;
		Harness.Start(root);

		// The copy is made from the resource under the name "Card", placed under box and laid out
		// within it.
		iGUIElement added = box.addSmartObject("Card");
		Player.Frame();
		Assert.NotSame(card, added);
		Assert.Same(box.transform, added.transform.parent);
		FieldContainerCardCode code = added.GetComponent<FieldContainerCardCode>();
		Assert.NotNull(code);
		Assert.Same(added.items[0], code.cardButton);
		// The positions are box-relative: the card at 10,10 in the box at 100,100 draws at
		// 110,110, and its button a further 10,10 in, at 120,120.
		Assert.Equal(new Rect(110, 110, 200, 100), Drawn("Box", "Card"));
		Assert.Equal(new Rect(120, 120, 80, 30), Drawn("Style", "Open"));
		// The click goes to the copy's button, and its handler on the copy's code component counts
		// it.
		Harness.Click(code.cardButton.rect);
		Assert.Equal(1, FieldContainerCardCode.clicks);
	}
}
