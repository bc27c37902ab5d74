/*
 * Three tab alignments: Left (0), Center (1), Right (2).
 */
namespace iGUI{
	public enum iGUITabAlignment{
		Left,Center,Right
	}
}
