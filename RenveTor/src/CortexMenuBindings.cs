/*
 * Holds the Cortex menu's navigation buttons, both one by one and as an array, and its background
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CortexMenuBindings : SingletonComponent<CortexMenuBindings> {
	public Button buttonDashboard, buttonChannelAssignment, buttonDiagnosis, buttonAileronElevatorPitch, buttonChannelSelection;
	public Button[] allNavButtons;
	public GameObject backgroundPanel;
}
