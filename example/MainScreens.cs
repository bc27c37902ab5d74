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

	// The slider keeps its last value in userData, so the model turns by each change.
	public void rotationSlider_ValueChange(iGUIElement caller) {
		float last = caller.userData is float ? (float)caller.userData : 0;
		Main.main.rotateModelYAxis(value(caller) - last);
		caller.userData = value(caller);
	}

	static float value(iGUIElement slider) { return ((iGUIFloatHorizontalSlider)slider).value; }
}
