// Properties that can set current mouse cursor
namespace iGUI{
	/// <summary>
	/// The cursor shapes that the editor's SetCursor hook can set.
	/// </summary>
	public enum iGUIMouseCursor {
		Arrow, Text, ResizeVertical, ResizeHorizontal, Link, SlideArrow, ResizeUpRight, ResizeUpLeft, MoveArrow, RotateArrow, ScaleArrow
	}
}
