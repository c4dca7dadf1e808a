/*
 * Adds per-channel gain sliders, toggles and labels to the bank controls.
 */
using UnityEngine;
using UnityEngine.UI;

public class CortexChannelSelectionBindings : BankBindings {
	public BDButtonSlider[] channelGainSliders;
	public BDToggle[] channelToggles;
	public Text[] channelLabels;
}
