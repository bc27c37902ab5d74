/*
 * Sets the background and label colour of every target element to the one colour; the caller
 * argument is ignored.
 */
using UnityEngine;

namespace iGUI
{
    public class iGUIColorAction : iGUIAction
    {
        public Color color;

        public override void act(iGUIElement caller)
        {
            foreach (iGUIElement target in targets)
            {
                target.backgroundColor = color;
                target.labelColor = color;
            }
        }
    }	
}
