/*
 * Adds, to the bank controls, the settings for each of aileron, elevator and pitch: a gyro-mode
 * dropdown and radial sliders for gyro gain, stick priority and lock-in characteristics.
 */
using UnityEngine;
using UnityEngine.UI;

public class CortexAileronElevatorPitchBindings : BankBindings {
    public Dropdown aileronGyroMode;
    public RadialSlider aileronGyroGain;
    public RadialSlider aileronStickPriority;
	public RadialSlider aileronLockInCharacteristics;
    public Dropdown elevatorGyroMode;
    public RadialSlider elevatorGyroGain;
    public RadialSlider elevatorStickPriority;
	public RadialSlider elevatorLockInCharacteristics;
    public Dropdown pitchGyroMode;
    public RadialSlider pitchGyroGain;
    public RadialSlider pitchStickPriority;
	public RadialSlider pitchLockInCharacteristics;
}
