/*
 * Holds the diagnosis screen's radial sliders for three axes, the head gyro and deadband, plus the
 * failsafe panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CortexDiagnosisBindings : SingletonComponent<CortexDiagnosisBindings> {
	public RadialSlider diagnosisAileron, diagnosisElevator, diagnosisPitch, diagnosisHeadGyro;
	public Image panelFailsafe;
	public RadialSlider deadband;

	void Start () {
	}

	void Update () {
	}
}
