/*
 * Holds the channel assignment screen's widgets: signal labels, ten channel labels, a servo-type
 * dropdown, Spektrum-bind and dual-receiver panels, and on/off toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class CortexChannelAssignmentBindings : SingletonComponent<CortexChannelAssignmentBindings> {
	public Text inputSignal, outputSignal;
	public Image panelBindSpektrum, panelServoType;
	public Text channelA, channelB, channelC, channelD, channelE, channelF, channelA7, channelThrottle, channelOutput2, channelGyro;
	public Dropdown servoType;
	public Image panelDualRx;
	public Toggle dualRxOn, dualRxOff;
}
