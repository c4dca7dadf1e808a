/*
 * Shows the Cortex model's gyro mode, gyro gain, stick priority and lock-in values for the
 * aileron, elevator and pitch axes of one bank, and copies one whole bank onto the other. Awake
 * fetches the screen's bindings and hands them to the base class. Init then fills the widgets from
 * the model and passes this screen's menu button to SetActiveMenuButton. UpdateBankedValues picks
 * the bank from selectedBank and gives each axis's four widgets and four model values to ShowAxis.
 * CopyBank changes only the model, so the widgets keep their old values until UpdateBankedValues
 * runs again.
 */
using RenveTor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cortex aileron, elevator and pitch screen. Its values come in two banks, and each bank can be
/// copied into the other.
/// </summary>
public class CortexAileronElevatorPitchController : BankedSceneController
{
	/// <summary>
	/// Resolved once in Awake. UpdateBankedValues and ShowAxis write through it, so they rely on
	/// Awake having run first.
	/// </summary>
	private CortexAileronElevatorPitchBindings bindings;

	public override void Awake ()
	{
		bindings = SingletonComponent<CortexAileronElevatorPitchBindings>.instance;
		// The same bindings instance is registered with the base class through SetBankBindings, so
		// the base class and this class work on one object.
		SetBankBindings (bindings);
	}

	public override void Init ()
	{
		base.Init ();
		// This runs after base.Init, so the widgets show the model for whatever bank selectedBank
		// holds at that point.
		UpdateBankedValues ();
		SetActiveMenuButton (SingletonComponent<CortexMenuBindings>.instance.buttonAileronElevatorPitch);
	}

	public override void UpdateBankedValues ()
	{
		CortexModel model = cortexModel;
		// Any selectedBank other than 1, such as 0 or 3, falls to the else branch and shows bank
		// 2.
		if (selectedBank == 1) {
			ShowAxis (bindings.aileronGyroMode, bindings.aileronGyroGain, bindings.aileronStickPriority, bindings.aileronLockInCharacteristics,
				model.AileronBank1GyroMode, model.AileronBank1GyroGain, model.AileronBank1StickPriority, model.AileronBank1LockInCharacteristics);
			ShowAxis (bindings.elevatorGyroMode, bindings.elevatorGyroGain, bindings.elevatorStickPriority, bindings.elevatorLockInCharacteristics,
				model.ElevatorBank1GyroMode, model.ElevatorBank1GyroGain, model.ElevatorBank1StickPriority, model.ElevatorBank1LockInCharacteristics);
			ShowAxis (bindings.pitchGyroMode, bindings.pitchGyroGain, bindings.pitchStickPriority, bindings.pitchLockInCharacteristics,
				model.PitchBank1GyroMode, model.PitchBank1GyroGain, model.PitchBank1StickPriority, model.PitchBank1LockInCharacteristics);
		} else {
			ShowAxis (bindings.aileronGyroMode, bindings.aileronGyroGain, bindings.aileronStickPriority, bindings.aileronLockInCharacteristics,
				model.AileronBank2GyroMode, model.AileronBank2GyroGain, model.AileronBank2StickPriority, model.AileronBank2LockInCharacteristics);
			ShowAxis (bindings.elevatorGyroMode, bindings.elevatorGyroGain, bindings.elevatorStickPriority, bindings.elevatorLockInCharacteristics,
				model.ElevatorBank2GyroMode, model.ElevatorBank2GyroGain, model.ElevatorBank2StickPriority, model.ElevatorBank2LockInCharacteristics);
			ShowAxis (bindings.pitchGyroMode, bindings.pitchGyroGain, bindings.pitchStickPriority, bindings.pitchLockInCharacteristics,
				model.PitchBank2GyroMode, model.PitchBank2GyroGain, model.PitchBank2StickPriority, model.PitchBank2LockInCharacteristics);
		}
	}

	/// <summary>
	/// Writes one axis's four model values into its widgets. The int values widen to the sliders'
	/// float value, so a gain of 40 becomes 40f.
	/// </summary>
	private void ShowAxis (Dropdown gyroMode, RadialSlider gyroGain, RadialSlider stickPriority, RadialSlider lockInCharacteristics,
		CortexModel.CortexGyroMode gyroModeValue, int gyroGainValue, int stickPriorityValue, int lockInCharacteristicsValue)
	{
		// The enum's numeric code is used as the dropdown's option index, so the dropdown's
		// options must follow CortexGyroMode's order.
		gyroMode.value = (int) gyroModeValue;
		gyroGain.value = gyroGainValue;
		stickPriority.value = stickPriorityValue;
		lockInCharacteristics.value = lockInCharacteristicsValue;
	}

	/// <summary>
	/// The Cortex has two banks, so the target is the other one.
	/// </summary>
	public override void CopyBank (int targetBank)
	{
		CortexModel model = cortexModel;
		// Bank 1 overwrites bank 2, including the three deadband values that UpdateBankedValues
		// does not show. Any targetBank other than 1 or 2 leaves the model unchanged.
		if (targetBank == 2) {
			model.AileronBank2GyroMode = model.AileronBank1GyroMode;
			model.AileronBank2GyroGain = model.AileronBank1GyroGain;
			model.AileronBank2StickPriority = model.AileronBank1StickPriority;
			model.AileronBank2LockInCharacteristics = model.AileronBank1LockInCharacteristics;
			model.DeadbandAileronBank2 = model.DeadbandAileronBank1;
			model.ElevatorBank2GyroMode = model.ElevatorBank1GyroMode;
			model.ElevatorBank2GyroGain = model.ElevatorBank1GyroGain;
			model.ElevatorBank2StickPriority = model.ElevatorBank1StickPriority;
			model.ElevatorBank2LockInCharacteristics = model.ElevatorBank1LockInCharacteristics;
			model.DeadbandElevatorBank2 = model.DeadbandElevatorBank1;
			model.PitchBank2GyroMode = model.PitchBank1GyroMode;
			model.PitchBank2GyroGain = model.PitchBank1GyroGain;
			model.PitchBank2StickPriority = model.PitchBank1StickPriority;
			model.PitchBank2LockInCharacteristics = model.PitchBank1LockInCharacteristics;
			model.DeadbandPitchBank2 = model.DeadbandPitchBank1;
		} else if (targetBank == 1) {
			model.AileronBank1GyroMode = model.AileronBank2GyroMode;
			model.AileronBank1GyroGain = model.AileronBank2GyroGain;
			model.AileronBank1StickPriority = model.AileronBank2StickPriority;
			model.AileronBank1LockInCharacteristics = model.AileronBank2LockInCharacteristics;
			model.DeadbandAileronBank1 = model.DeadbandAileronBank2;
			model.ElevatorBank1GyroMode = model.ElevatorBank2GyroMode;
			model.ElevatorBank1GyroGain = model.ElevatorBank2GyroGain;
			model.ElevatorBank1StickPriority = model.ElevatorBank2StickPriority;
			model.ElevatorBank1LockInCharacteristics = model.ElevatorBank2LockInCharacteristics;
			model.DeadbandElevatorBank1 = model.DeadbandElevatorBank2;
			model.PitchBank1GyroMode = model.PitchBank2GyroMode;
			model.PitchBank1GyroGain = model.PitchBank2GyroGain;
			model.PitchBank1StickPriority = model.PitchBank2StickPriority;
			model.PitchBank1LockInCharacteristics = model.PitchBank2LockInCharacteristics;
			model.DeadbandPitchBank1 = model.DeadbandPitchBank2;
		}
	}
}
