/*
 * Adds one gyro-mode dropdown, gain, stick-priority and lock-in sliders, and per-channel gain
 * sliders and toggles to the bank controls.
 */
using UnityEngine;
using UnityEngine.UI;

public class CortexPitchBanksBindings : BankBindings {
    public Dropdown gyroMode;
    public RadialSlider gyroGain;
    public RadialSlider stickPriority;
	public RadialSlider lockInCharacteristics;
	public RadialSlider[] channelGainSliders;
	public Toggle[] channelToggles;
}
