/*
 * Three actions act on the whole application: pausing sets Time.timeScale to 0, resuming sets it
 * back to 1, and quitting calls Application.Quit.
 */
using UnityEngine;

namespace iGUI{
	public class iGUIPauseAction : iGUIAction
	{
		public override void act(iGUIElement caller)
		{

			Time.timeScale = 0;

		}
	}

	public class iGUIQuitAction : iGUIAction
	{
		public override void act(iGUIElement caller)
		{
			Application.Quit();
		}
	}

	public class iGUIResumeAction : iGUIAction
	{
		public override void act(iGUIElement caller)
		{

			Time.timeScale = (1);

		}
	}
}
