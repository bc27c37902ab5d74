/*
 * Only delegate types are declared here, so each hook does whatever method is assigned to a
 * variable of that type. Rect and GameObject come from UnityEngine, and the bool-returning
 * delegates give the caller a yes-or-no answer.
 */
using UnityEngine;


/*
Here we define iGUIEditor events that will be fired from where needed.	
*/
namespace iGUI{
	public delegate bool IsEditorAvailable();
	public delegate void Focus();
	public delegate void OpenContext(Rect rect, iGUIElement elem);
	public delegate bool IsBuildTargetTouch();
	public delegate string GetCodeFilePath();
	public delegate bool ChangeVariableName(string codeFileName, string oldName, string newName);
	public delegate void RegisterUndo(iGUIElement[] elems, string description);
	public delegate void SetActiveGameObject(GameObject obj);
	public delegate void AddToSelection(GameObject obj);
	public delegate void ConvertToSmartObject(iGUIElement targetElement);
	public delegate void SetCursor(iGUIMouseCursor cursor);
}
