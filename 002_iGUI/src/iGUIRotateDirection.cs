/*
 * Two rotation senses; ClockWise is 0, the default value.
 */
namespace iGUI
{
	public enum iGUIRotateDirection{
ClockWise,CounterClockWise
	}
}
