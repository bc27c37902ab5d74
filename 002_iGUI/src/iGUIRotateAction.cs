/*
 * Sets the rotation of every target element to one fixed value.
 */
namespace iGUI
{
    public class iGUIRotateAction : iGUIAction
    {
        public float rotation;

        public override void act(iGUIElement caller)
        {
            foreach (iGUIElement target in targets)
            {
				target.rotation = rotation;
            }
        }
    }	
}
