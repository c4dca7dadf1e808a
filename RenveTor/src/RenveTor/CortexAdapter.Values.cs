/*
 * Moves Cortex settings between a CortexModel and the native bd32_t structure reached through a
 * pointer. The Update methods copy bytes of the struct's ee buffer, plus a few csdata values, into
 * model properties. The Write methods copy model properties back into ee, turning the model's ints
 * and enums into signed bytes. Each Update assignment goes through the model's setters, so reading
 * a value that differs from the model's current one marks the model dirty. Two public helpers
 * change single control fields of the struct instead of settings: the setup state and the command.
 */
using RenveTor;

namespace RenveTor {
	/// <summary>
	/// The Update* and Write* methods of CortexAdapter: each parameter is the signed byte
	/// ee[INDEX], diagnosis values come from csdata.rc_channels and are never written back.
	/// </summary>
	public partial class CortexAdapter {

		/// <summary>
		/// Overwrites only the setup field, with SETUPSTATE_NONE cast to the field's unsigned type;
		/// the ee settings and the model are untouched.
		/// </summary>
		unsafe public void SetSetupStateZero (NativeMethods.bd32_t *bd32Array) {
			bd32Array->setup = (uint) NativeMethods.SETUPSTATE.SETUPSTATE_NONE;
		}

		/// <summary>
		/// Stores STATUS_PAR_RESET in the command field and changes nothing else in the struct or
		/// the model.
		/// </summary>
		unsafe public void ResetDevice (NativeMethods.bd32_t *bd32Array) {
			bd32Array->command = STATUS_PAR_RESET;
		}

		// Dashboard
		unsafe private void UpdateDashboardValues (CortexModel cortexModel, NativeMethods.bd32_t *bd32Array) {
			// getServoType turns an unknown code into ANALOG_55HZ instead of failing, so a device
			// byte outside 1 to 3 still yields a valid enum value here.
			cortexModel.ServoType = this.getServoType(bd32Array->ee[INDEX_SERVOTYPE]);
			// Converting sbyte to int sign-extends, so a stored byte 0xF6 reads as -10 rather than
			// 246; the matching Write cast turns -10 back into the same byte.
			cortexModel.MountingOrientation = bd32Array->ee[INDEX_MOUNTING_ORIENTATION];
			cortexModel.FlashVersion = bd32Array->ee[INDEX_FLASH_VERSION];
			// This value comes from the csdata block rather than ee, and no method here writes it
			// back.
			cortexModel.MinimalMajorSoftwareVersion = bd32Array->csdata.bd32app_version;

			// Characters are collected until MAX_LENGTH_DEVICE_ID of them are read or a zero byte
			// is met, whichever comes first; an ID that fills every slot has no terminator and
			// still reads back whole.
			string deviceId = "";
			for (int i = 0; i < MAX_LENGTH_DEVICE_ID && bd32Array->ee[INDEX_DEVICE_ID_CHAR_1 + i] != 0; i++) {
				// The cast goes through byte so that a negative sbyte maps into 128..255 rather
				// than being sign-extended: -23 becomes 233, which is U+00E9, where a direct cast
				// to char would give U+FFE9.
				deviceId += (char) (byte) bd32Array->ee[INDEX_DEVICE_ID_CHAR_1 + i];
			}
			cortexModel.DeviceId = deviceId;
		}

		unsafe private void WriteServoTypeToBDProcess (CortexModel cortexModel, NativeMethods.bd32_t *bd32Array) {
			// Only the ee byte in the struct changes here; the model is not modified.
			bd32Array->ee[INDEX_SERVOTYPE] = this.getServoTypeValue(cortexModel.ServoType);
		}

		unsafe private void WriteMountingOrientationToBDProcess (CortexModel cortexModel, NativeMethods.bd32_t *bd32Array) {
			// With C#'s default unchecked conversion the cast keeps the low eight bits, so values
			// outside -128..127 wrap: 200 is stored as -56.
			bd32Array->ee[INDEX_MOUNTING_ORIENTATION] = (sbyte) cortexModel.MountingOrientation;
		}

		/// <summary>
		/// Writes at most MAX_LENGTH_DEVICE_ID characters and pads the rest with zeros.
		/// </summary>
		unsafe private void WriteBluetoothDeviceIdToBDProcess (CortexModel cortexModel, NativeMethods.bd32_t *bd32Array) {
			// DeviceId must not be null, since its Length is read on every pass; the model's field
			// starts as an empty string.
			string deviceId = cortexModel.DeviceId;
			for (int i = 0; i < MAX_LENGTH_DEVICE_ID; i++) {
				// Each char is cut to its low byte. Characters up to U+00FF therefore round-trip
				// through the reader's byte cast, for example 233 stored as -23, while higher code
				// points lose their upper byte. A zero char inside the ID ends it when it is read
				// back.
				bd32Array->ee[INDEX_DEVICE_ID_CHAR_1 + i] = i < deviceId.Length ? (sbyte) deviceId[i] : (sbyte) 0;
			}
		}

		/// <summary>
		/// Reverse of getServoTypeValue: codes 1 to 3 are the digital types, anything else reads as
		/// 55 Hz analog.
		/// </summary>
		private CortexModel.CortexServoType getServoType (sbyte value) {
			switch (value) {
			case 1:
				return CortexModel.CortexServoType.DIGITAL1_166HZ;
			case 2:
				return CortexModel.CortexServoType.DIGITAL2_200HZ;
			case 3:
				return CortexModel.CortexServoType.DIGITAL3_333HZ;
			default:
				// This branch also takes 0, every negative code and anything above 3.
				return CortexModel.CortexServoType.ANALOG_55HZ;
			}
		}

		// Diagnosis
		unsafe private void UpdateDiagnosisValues (CortexModel cortexModel, NativeMethods.bd32_t *bd32Array) {
			// The diagnosis properties are plain auto-properties that bypass the model's Set
			// helper, so refreshing these four rc_channels readings never marks the model dirty.
			cortexModel.DiagnosisAileron = bd32Array->csdata.rc_channels[INDEX_DIAGNOSIS_AILERON];
			cortexModel.DiagnosisElevator = bd32Array->csdata.rc_channels[INDEX_DIAGNOSIS_ELEVATOR];
			cortexModel.DiagnosisRudder = bd32Array->csdata.rc_channels[INDEX_DIAGNOSIS_RUDDER];
			cortexModel.DiagnosisGyro = bd32Array->csdata.rc_channels[INDEX_DIAGNOSIS_GYRO];
		}

		// Channel Assignment
		unsafe private void UpdateChannelAssignmentValues (CortexModel cortexModel, NativeMethods.bd32_t *bd32Array) {
			// The pointer addresses the struct's own ee buffer, so the reads below see the live
			// bytes and nothing is copied first.
			sbyte *ee = bd32Array->ee;
			// The byte is cast straight to the enum with no range check, so a value outside 0..11
			// produces a CortexInputSignal that has no named member.
			cortexModel.InputSignal = (CortexModel.CortexInputSignal) ee[INDEX_INPUT_SIGNAL];
			// OutputSignal is derived from the input signal; the byte at INDEX_OUTPUT_SIGNAL is
			// not read here, though the matching write stores it.
			cortexModel.OutputSignal = this.GetOutputSignalFromInputSignal(cortexModel.InputSignal);
			cortexModel.DualRx = ee[INDEX_DUAL_RX];
			cortexModel.ExtraFailsafe = ee[INDEX_EXTRA_FAILSAFE];

			// The ten channel and ten failsafe bytes are copied as sign-extended numbers, in the
			// same order the write method stores them back.
			cortexModel.ChannelA = ee[INDEX_CHANNEL_A];
			cortexModel.ChannelB = ee[INDEX_CHANNEL_B];
			cortexModel.ChannelC = ee[INDEX_CHANNEL_C];
			cortexModel.ChannelD = ee[INDEX_CHANNEL_D];
			cortexModel.ChannelE = ee[INDEX_CHANNEL_E];
			cortexModel.ChannelF = ee[INDEX_CHANNEL_F];
			cortexModel.ChannelA7 = ee[INDEX_CHANNEL_A7];
			cortexModel.ChannelThrottle = ee[INDEX_CHANNEL_THROTTLE];
			cortexModel.ChannelOutput2 = ee[INDEX_CHANNEL_OUTPUT2];
			cortexModel.ChannelGyro = ee[INDEX_CHANNEL_GYRO];

			cortexModel.FailsafeChannelA = ee[INDEX_FAILSAFE_CHANNEL_A];
			cortexModel.FailsafeChannelB = ee[INDEX_FAILSAFE_CHANNEL_B];
			cortexModel.FailsafeChannelC = ee[INDEX_FAILSAFE_CHANNEL_C];
			cortexModel.FailsafeChannelD = ee[INDEX_FAILSAFE_CHANNEL_D];
			cortexModel.FailsafeChannelE = ee[INDEX_FAILSAFE_CHANNEL_E];
			cortexModel.FailsafeChannelF = ee[INDEX_FAILSAFE_CHANNEL_F];
			cortexModel.FailsafeChannelA7 = ee[INDEX_FAILSAFE_CHANNEL_A7];
			cortexModel.FailsafeChannelThrottle = ee[INDEX_FAILSAFE_CHANNEL_THROTTLE];
			cortexModel.FailsafeChannelOutput2 = ee[INDEX_FAILSAFE_CHANNEL_OUTPUT2];
			cortexModel.FailsafeChannelGyro = ee[INDEX_FAILSAFE_CHANNEL_GYRO];
		}

		/// <summary>
		/// The output signal always follows the input signal; the model's OutputSignal is brought in
		/// line before it is written.
		/// </summary>
		unsafe private void WriteChannelAssignmentValuesToBDPRocess (CortexModel cortexModel, NativeMethods.bd32_t *bd32Array) {
			sbyte *ee = bd32Array->ee;
			// This goes through the model's setter, so if the stored OutputSignal differed,
			// writing to the struct also sets the model's IsDirty.
			cortexModel.OutputSignal = this.GetOutputSignalFromInputSignal(cortexModel.InputSignal);
			// Each enum is stored as its numeric value in one byte; the two enums declare the same
			// members in the same order, so like-named input and output members share a number.
			ee[INDEX_INPUT_SIGNAL] = (sbyte) cortexModel.InputSignal;
			ee[INDEX_OUTPUT_SIGNAL] = (sbyte) cortexModel.OutputSignal;
			ee[INDEX_DUAL_RX] = (sbyte) cortexModel.DualRx;
			ee[INDEX_EXTRA_FAILSAFE] = (sbyte) cortexModel.ExtraFailsafe;

			// Every int keeps only its low byte here, the same wrap as elsewhere in this file.
			ee[INDEX_CHANNEL_A] = (sbyte) cortexModel.ChannelA;
			ee[INDEX_CHANNEL_B] = (sbyte) cortexModel.ChannelB;
			ee[INDEX_CHANNEL_C] = (sbyte) cortexModel.ChannelC;
			ee[INDEX_CHANNEL_D] = (sbyte) cortexModel.ChannelD;
			ee[INDEX_CHANNEL_E] = (sbyte) cortexModel.ChannelE;
			ee[INDEX_CHANNEL_F] = (sbyte) cortexModel.ChannelF;
			ee[INDEX_CHANNEL_A7] = (sbyte) cortexModel.ChannelA7;
			ee[INDEX_CHANNEL_THROTTLE] = (sbyte) cortexModel.ChannelThrottle;
			ee[INDEX_CHANNEL_OUTPUT2] = (sbyte) cortexModel.ChannelOutput2;
			ee[INDEX_CHANNEL_GYRO] = (sbyte) cortexModel.ChannelGyro;

			ee[INDEX_FAILSAFE_CHANNEL_A] = (sbyte) cortexModel.FailsafeChannelA;
			ee[INDEX_FAILSAFE_CHANNEL_B] = (sbyte) cortexModel.FailsafeChannelB;
			ee[INDEX_FAILSAFE_CHANNEL_C] = (sbyte) cortexModel.FailsafeChannelC;
			ee[INDEX_FAILSAFE_CHANNEL_D] = (sbyte) cortexModel.FailsafeChannelD;
			ee[INDEX_FAILSAFE_CHANNEL_E] = (sbyte) cortexModel.FailsafeChannelE;
			ee[INDEX_FAILSAFE_CHANNEL_F] = (sbyte) cortexModel.FailsafeChannelF;
			ee[INDEX_FAILSAFE_CHANNEL_A7] = (sbyte) cortexModel.FailsafeChannelA7;
			ee[INDEX_FAILSAFE_CHANNEL_THROTTLE] = (sbyte) cortexModel.FailsafeChannelThrottle;
			ee[INDEX_FAILSAFE_CHANNEL_OUTPUT2] = (sbyte) cortexModel.FailsafeChannelOutput2;
			ee[INDEX_FAILSAFE_CHANNEL_GYRO] = (sbyte) cortexModel.FailsafeChannelGyro;
		}

		// Aileron, Elevator, Pitch
		unsafe private void UpdateAileronElevatorPitchValues (CortexModel cortexModel, NativeMethods.bd32_t *bd32Array) {
			sbyte *ee = bd32Array->ee;
			// getGyroMode converts the stored code into a CortexGyroMode; the other four values of
			// each bank are sign-extended bytes.
			cortexModel.AileronBank1GyroMode = this.getGyroMode(ee[INDEX_AILERON_BANK1_GYRO_MODE]);
			cortexModel.AileronBank1StickPriority = ee[INDEX_AILERON_BANK1_STICK_PRIORITY];
			cortexModel.AileronBank1LockInCharacteristics = ee[INDEX_AILERON_BANK1_LOCK_IN_CHARACTERISTICS];
			cortexModel.AileronBank1GyroGain = ee[INDEX_AILERON_BANK1_GYRO_GAIN];
			cortexModel.DeadbandAileronBank1 = ee[INDEX_DEADBAND_AILERON_BANK1];
			cortexModel.AileronBank2GyroMode = this.getGyroMode(ee[INDEX_AILERON_BANK2_GYRO_MODE]);
			cortexModel.AileronBank2StickPriority = ee[INDEX_AILERON_BANK2_STICK_PRIORITY];
			cortexModel.AileronBank2LockInCharacteristics = ee[INDEX_AILERON_BANK2_LOCK_IN_CHARACTERISTICS];
			cortexModel.AileronBank2GyroGain = ee[INDEX_AILERON_BANK2_GYRO_GAIN];
			cortexModel.DeadbandAileronBank2 = ee[INDEX_DEADBAND_AILERON_BANK2];

			// Reading covers all three axes in one method, while writing is split into three
			// methods, one per axis.
			cortexModel.ElevatorBank1GyroMode = this.getGyroMode(ee[INDEX_ELEVATOR_BANK1_GYRO_MODE]);
			cortexModel.ElevatorBank1StickPriority = ee[INDEX_ELEVATOR_BANK1_STICK_PRIORITY];
			cortexModel.ElevatorBank1LockInCharacteristics = ee[INDEX_ELEVATOR_BANK1_LOCK_IN_CHARACTERISTICS];
			cortexModel.ElevatorBank1GyroGain = ee[INDEX_ELEVATOR_BANK1_GYRO_GAIN];
			cortexModel.DeadbandElevatorBank1 = ee[INDEX_DEADBAND_ELEVATOR_BANK1];
			cortexModel.ElevatorBank2GyroMode = this.getGyroMode(ee[INDEX_ELEVATOR_BANK2_GYRO_MODE]);
			cortexModel.ElevatorBank2StickPriority = ee[INDEX_ELEVATOR_BANK2_STICK_PRIORITY];
			cortexModel.ElevatorBank2LockInCharacteristics = ee[INDEX_ELEVATOR_BANK2_LOCK_IN_CHARACTERISTICS];
			cortexModel.ElevatorBank2GyroGain = ee[INDEX_ELEVATOR_BANK2_GYRO_GAIN];
			cortexModel.DeadbandElevatorBank2 = ee[INDEX_DEADBAND_ELEVATOR_BANK2];

			cortexModel.PitchBank1GyroMode = this.getGyroMode(ee[INDEX_PITCH_BANK1_GYRO_MODE]);
			cortexModel.PitchBank1StickPriority = ee[INDEX_PITCH_BANK1_STICK_PRIORITY];
			cortexModel.PitchBank1LockInCharacteristics = ee[INDEX_PITCH_BANK1_LOCK_IN_CHARACTERISTICS];
			cortexModel.PitchBank1GyroGain = ee[INDEX_PITCH_BANK1_GYRO_GAIN];
			cortexModel.DeadbandPitchBank1 = ee[INDEX_DEADBAND_PITCH_BANK1];
			cortexModel.PitchBank2GyroMode = this.getGyroMode(ee[INDEX_PITCH_BANK2_GYRO_MODE]);
			cortexModel.PitchBank2StickPriority = ee[INDEX_PITCH_BANK2_STICK_PRIORITY];
			cortexModel.PitchBank2LockInCharacteristics = ee[INDEX_PITCH_BANK2_LOCK_IN_CHARACTERISTICS];
			cortexModel.PitchBank2GyroGain = ee[INDEX_PITCH_BANK2_GYRO_GAIN];
			cortexModel.DeadbandPitchBank2 = ee[INDEX_DEADBAND_PITCH_BANK2];
		}

		unsafe private void WriteAileronValuesToBDProcess (CortexModel cortexModel, NativeMethods.bd32_t *bd32Array) {
			sbyte *ee = bd32Array->ee;
			// getGyroModeValue turns the enum back into the byte code; bank 2 uses its own five
			// indices.
			ee[INDEX_AILERON_BANK1_GYRO_MODE] = this.getGyroModeValue(cortexModel.AileronBank1GyroMode);
			ee[INDEX_AILERON_BANK1_STICK_PRIORITY] = (sbyte) cortexModel.AileronBank1StickPriority;
			ee[INDEX_AILERON_BANK1_LOCK_IN_CHARACTERISTICS] = (sbyte) cortexModel.AileronBank1LockInCharacteristics;
			ee[INDEX_AILERON_BANK1_GYRO_GAIN] = (sbyte) cortexModel.AileronBank1GyroGain;
			ee[INDEX_DEADBAND_AILERON_BANK1] = (sbyte) cortexModel.DeadbandAileronBank1;
			ee[INDEX_AILERON_BANK2_GYRO_MODE] = this.getGyroModeValue(cortexModel.AileronBank2GyroMode);
			ee[INDEX_AILERON_BANK2_STICK_PRIORITY] = (sbyte) cortexModel.AileronBank2StickPriority;
			ee[INDEX_AILERON_BANK2_LOCK_IN_CHARACTERISTICS] = (sbyte) cortexModel.AileronBank2LockInCharacteristics;
			ee[INDEX_AILERON_BANK2_GYRO_GAIN] = (sbyte) cortexModel.AileronBank2GyroGain;
			ee[INDEX_DEADBAND_AILERON_BANK2] = (sbyte) cortexModel.DeadbandAileronBank2;
		}

		unsafe private void WriteElevatorValuesToBDProcess (CortexModel cortexModel, NativeMethods.bd32_t *bd32Array) {
			sbyte *ee = bd32Array->ee;
			ee[INDEX_ELEVATOR_BANK1_GYRO_MODE] = this.getGyroModeValue(cortexModel.ElevatorBank1GyroMode);
			ee[INDEX_ELEVATOR_BANK1_STICK_PRIORITY] = (sbyte) cortexModel.ElevatorBank1StickPriority;
			ee[INDEX_ELEVATOR_BANK1_LOCK_IN_CHARACTERISTICS] = (sbyte) cortexModel.ElevatorBank1LockInCharacteristics;
			ee[INDEX_ELEVATOR_BANK1_GYRO_GAIN] = (sbyte) cortexModel.ElevatorBank1GyroGain;
			ee[INDEX_DEADBAND_ELEVATOR_BANK1] = (sbyte) cortexModel.DeadbandElevatorBank1;
			ee[INDEX_ELEVATOR_BANK2_GYRO_MODE] = this.getGyroModeValue(cortexModel.ElevatorBank2GyroMode);
			ee[INDEX_ELEVATOR_BANK2_STICK_PRIORITY] = (sbyte) cortexModel.ElevatorBank2StickPriority;
			ee[INDEX_ELEVATOR_BANK2_LOCK_IN_CHARACTERISTICS] = (sbyte) cortexModel.ElevatorBank2LockInCharacteristics;
			ee[INDEX_ELEVATOR_BANK2_GYRO_GAIN] = (sbyte) cortexModel.ElevatorBank2GyroGain;
			ee[INDEX_DEADBAND_ELEVATOR_BANK2] = (sbyte) cortexModel.DeadbandElevatorBank2;
		}

		unsafe private void WritePitchValuesToBDProcess (CortexModel cortexModel, NativeMethods.bd32_t *bd32Array) {
			sbyte *ee = bd32Array->ee;
			ee[INDEX_PITCH_BANK1_GYRO_MODE] = this.getGyroModeValue(cortexModel.PitchBank1GyroMode);
			ee[INDEX_PITCH_BANK1_STICK_PRIORITY] = (sbyte) cortexModel.PitchBank1StickPriority;
			ee[INDEX_PITCH_BANK1_LOCK_IN_CHARACTERISTICS] = (sbyte) cortexModel.PitchBank1LockInCharacteristics;
			ee[INDEX_PITCH_BANK1_GYRO_GAIN] = (sbyte) cortexModel.PitchBank1GyroGain;
			ee[INDEX_DEADBAND_PITCH_BANK1] = (sbyte) cortexModel.DeadbandPitchBank1;
			ee[INDEX_PITCH_BANK2_GYRO_MODE] = this.getGyroModeValue(cortexModel.PitchBank2GyroMode);
			ee[INDEX_PITCH_BANK2_STICK_PRIORITY] = (sbyte) cortexModel.PitchBank2StickPriority;
			ee[INDEX_PITCH_BANK2_LOCK_IN_CHARACTERISTICS] = (sbyte) cortexModel.PitchBank2LockInCharacteristics;
			ee[INDEX_PITCH_BANK2_GYRO_GAIN] = (sbyte) cortexModel.PitchBank2GyroGain;
			ee[INDEX_DEADBAND_PITCH_BANK2] = (sbyte) cortexModel.DeadbandPitchBank2;
		}

		// Channel Selection: ten channel gyro gains per bank, CHANNEL_A to CHANNEL_GYRO
		unsafe private void UpdateChannelSelectionValues (CortexModel cortexModel, NativeMethods.bd32_t *bd32Array) {
			// Fresh arrays are built instead of filling the model's arrays in place. The model's
			// setter compares arrays by reference, so assigning new ones always marks the model
			// dirty, while changing elements of the old arrays would not.
			int[] bank1 = new int[10], bank2 = new int[10];
			for (int i = 0; i < 10; i++) {
				// Entry i of each bank is the byte at that bank's BEGIN index plus i, so i = 9
				// reads BEGIN + 9.
				bank1[i] = bd32Array->ee[INDEX_BANK1_CHANNEL_GYRO_GAIN_BEGIN + i];
				bank2[i] = bd32Array->ee[INDEX_BANK2_CHANNEL_GYRO_GAIN_BEGIN + i];
			}
			cortexModel.Bank1ChannelGyroGain = bank1;
			cortexModel.Bank2ChannelGyroGain = bank2;
		}

		unsafe private void WriteChannelGyroGain (CortexModel cortexModel, NativeMethods.bd32_t *bd32Array) {
			// Both model arrays need at least ten elements. A shorter array, for example from a
			// loaded model, throws IndexOutOfRangeException partway through, after the earlier
			// bytes have already been written; a null array throws NullReferenceException.
			for (int i = 0; i < 10; i++) {
				bd32Array->ee[INDEX_BANK1_CHANNEL_GYRO_GAIN_BEGIN + i] = (sbyte) cortexModel.Bank1ChannelGyroGain[i];
				bd32Array->ee[INDEX_BANK2_CHANNEL_GYRO_GAIN_BEGIN + i] = (sbyte) cortexModel.Bank2ChannelGyroGain[i];
			}
		}
	}
}
