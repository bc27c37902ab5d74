// The code class of Main's iGUI screens: iGUI calls <variableName>_<Event>(element) on it, and each
// handler hands the control on to Main, as the screens built in Scenes.BuildMain name it.
using UnityEngine;
using iGUI;

public class MainScreens : MonoBehaviour {

	public void selectPhotoButton_Click(iGUIElement caller) { Plugin.openPhotoLibrary(); }
	public void startButton_Click(iGUIElement caller) { Main.main.MenuNavigate(Main.AppState.USERCUPSIZE); }
	public void aboutButton_Click(iGUIElement caller) { Main.main.MenuNavigate(Main.AppState.ABOUT); }
	public void aboutBackButton_Click(iGUIElement caller) { Main.main.MenuNavigate(Main.AppState.MAIN); }
	public void backButton_Click(iGUIElement caller) { Main.main.BackButton(Main.appState); }
	public void nextButton_Click(iGUIElement caller) { Main.main.NextButton(Main.appState); }

	public void cupSizeSlider_ValueChange(iGUIElement caller) { Main.main.adjustBreastBonesForSize(value(caller), true); }
	public void implantSlider_ValueChange(iGUIElement caller) { Main.main.adjustBreastBonesForSize(value(caller), false); }
	public void upperWidthSlider_ValueChange(iGUIElement caller) { Main.main.scaleModelsUpperBodyWidth(value(caller)); }
	public void midWidthSlider_ValueChange(iGUIElement caller) { Main.main.scaleModelsMidBodyWidth(value(caller)); }
	public void lowerWidthSlider_ValueChange(iGUIElement caller) { Main.main.scaleModelsLowerBodyWidth(value(caller)); }

	// These sliders act by each change: the model turns by it, the photo's UVs pan against it (so the
	// photo moves the slider's way) and scale by last / new about the UV under the screen centre.
	public void rotationSlider_ValueChange(iGUIElement caller) { Main.main.rotateModelYAxis(value(caller) - last(caller, 0)); }
	public void moveAcrossSlider_ValueChange(iGUIElement caller) { Main.main.PanTextureOverlay(new Vector2(last(caller, 0) - value(caller), 0)); }
	public void moveUpSlider_ValueChange(iGUIElement caller) { Main.main.PanTextureOverlay(new Vector2(0, last(caller, 0) - value(caller))); }
	public void zoomSlider_ValueChange(iGUIElement caller) {
		float ratio = last(caller, 1) / value(caller);
		Main.main.ScaleTextureOverlay(new Vector2(ratio, ratio), new Vector2(Screen.width / 2, Screen.height / 2));
	}

	static float value(iGUIElement slider) { return ((iGUIFloatHorizontalSlider)slider).value; }

	// The slider's value before this change (start until it first changes), kept in userData.
	static float last(iGUIElement slider, float start) {
		float last = slider.userData is float ? (float)slider.userData : start;
		slider.userData = value(slider);
		return last;
	}
}
