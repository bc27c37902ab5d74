/*
 * Four rectangle parts, valued 0 to 3 in the order listed.
 */
namespace iGUI{
	public enum RectEnum{
		Width,Height,Left,Top
	}
}
