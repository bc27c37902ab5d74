/*
 * Draws a box with the element's label in its rect, using a style made in onCreate whose normal
 * background refreshStyle sets to image.
 */
using UnityEngine;
namespace iGUI
{
    public class iGUIBox : iGUIElement
    {
        public Texture2D image;
        public GUIStyle style;

        public override void onCreate()
        {
            style = new GUIStyle();
        }

        public override void refreshStyle()
        {
            style.normal.background = image;
        }

        internal override void draw()
        {
            beforeDraw();
            GUI.Box(rect, label, style);
            base.draw();
        }
    }
}
