/*
 * Snaps every target to a fixed position and size by writing width, height, left and top into its
 * positionAndSize, then calls refreshRect so its drawn rect is recomputed.
 */
namespace iGUI
{
    public class iGUIPositionAndSizeAction : iGUIAction
    {
        public float width;
        public float height;
        public float left;
        public float top;


        public override void act(iGUIElement caller)
        {
            foreach (iGUIElement target in targets)
            {
                target.positionAndSize.width = width;
                target.positionAndSize.height = height;
                target.positionAndSize.x = left;
                target.positionAndSize.y = top;
                target.refreshRect();
            }
        }
    }
}
