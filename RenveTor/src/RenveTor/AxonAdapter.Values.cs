/*
 * Moves Axon settings between an AxonModel and the device buffer bd32_t, one settings group per
 * method. Most values sit in the signed byte array ee at INDEX_* positions. The software version
 * comes from csdata.bd32app_version, and the diagnosis values come from csdata.rc_channels. Every
 * ee write goes through Put, which narrows an int to one sbyte, so a model value survives a write
 * and a later read only inside -128 to 127. Update methods assign through the model's properties,
 * so AxonModel.Set marks the model dirty whenever a read brings a different value.
 */
namespace RenveTor {
	/// <summary>
	/// The Update* and Write* methods of AxonAdapter: each parameter is the signed byte ee[INDEX_*].
	/// An Update method reads its group into the model, the Write method of the same group writes
	/// it back. Diagnosis, vibration result, gyro availability and the flash version are only read.
	/// </summary>
	public partial class AxonAdapter {

		/// <summary>
		/// Puts setup back to SETUPSTATE_NONE; only the setup field of the buffer changes.
		/// </summary>
		unsafe public void SetSetupStateZero (NativeMethods.bd32_t *bd32Array) {
			bd32Array->setup = (uint)NativeMethods.SETUPSTATE.SETUPSTATE_NONE;
		}

		/// <summary>
		/// Stores STATUS_PAR_RESET in the command field; nothing in ee changes here.
		/// </summary>
		unsafe public void ResetDevice (NativeMethods.bd32_t *bd32Array) {
			bd32Array->command = STATUS_PAR_RESET;
		}

		/// <summary>
		/// This is the single write path into ee. In the default unchecked context the cast keeps
		/// only the low 8 bits: 100 stays 100, 200 becomes -56, and -130 becomes 126. The Update
		/// methods read that same sbyte back, so a model value of 200 returns as -56.
		/// </summary>
		unsafe private static void Put (NativeMethods.bd32_t *bd32Array, int index, int value) {
			bd32Array->ee[index] = (sbyte)value;
		}

		/// <summary>
		/// Availability comes from the same bytes that UpdateTxRxValues reads as ChannelHeadGyro
		/// and ChannelTailGyro. Any nonzero byte, including a negative one, counts as available,
		/// and 0 counts as not available. These two are plain auto properties, so this read never
		/// marks the model dirty.
		/// </summary>
		unsafe private void UpdateGyroAvailabilityValues (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			axonModel.IsHeadGyroAvailable = bd32Array->ee[INDEX_CHANNEL_HEAD_GYRO] != 0;
			axonModel.IsTailGyroAvailable = bd32Array->ee[INDEX_CHANNEL_TAIL_GYRO] != 0;
		}

		unsafe private void UpdateDashboardValues (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			// ee is taken as a pointer into the buffer, so each ee[...] reads the buffer in place
			// instead of a copy of it.
			sbyte *ee = bd32Array->ee;
			// The sbyte is cast straight to the enum, so a code outside 0 to 2, such as 5, gives
			// an AxonModelSize with no named member rather than an error. The same holds for
			// FlightStyle.
			axonModel.ModelSize = (AxonModel.AxonModelSize)ee[INDEX_MODEL_SIZE];
			axonModel.FlightStyle = (AxonModel.AxonFlightStyle)ee[INDEX_FLIGHT_STYLE];
			axonModel.SetupWizardStep = ee[INDEX_SETUP_WIZARD_STEP];
			axonModel.FlashVersion = ee[INDEX_FLASH_VERSION];
			axonModel.MountingOrientation = ee[INDEX_MOUNTING_ORIENTATION];
			axonModel.RotationDirection = ee[INDEX_ROTATION_DIRECTION];
			// Unlike the rest of this method, this value comes from csdata, not from ee. It is a
			// plain auto property, so assigning it never marks the model dirty.
			axonModel.MinimalMajorSoftwareVersion = bd32Array->csdata.bd32app_version;

			// up to MAX_LENGTH_DEVICE_ID characters, ending at the first zero
			string deviceId = string.Empty;
			// The index walks ee upward from CHAR_1, so the id bytes are taken to lie at
			// consecutive indices. The write loop below uses the same layout, CHAR_1 + i.
			for (int i = INDEX_DEVICE_ID_CHAR_1; i <= INDEX_DEVICE_ID_CHAR_16 && ee[i] != 0; i++) {
				// Going through byte first maps negative sbytes to 128..255 before the char cast:
				// -61 becomes byte 195 and then char U+00C3, not a 0xFFC3 code.
				deviceId += (char)(byte)ee[i];
			}
			// The id is assigned once, at the end, so DeviceId changes, and the model turns dirty,
			// only when the whole string differs.
			axonModel.DeviceId = deviceId;
		}

		unsafe private void WriteDashboardValuesToBDProcess (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			// Enum members go out as their numeric codes, so LARGE is written as 2 and SPORT as 2.
			Put (bd32Array, INDEX_MODEL_SIZE, (int)axonModel.ModelSize);
			Put (bd32Array, INDEX_FLIGHT_STYLE, (int)axonModel.FlightStyle);
			Put (bd32Array, INDEX_SETUP_WIZARD_STEP, axonModel.SetupWizardStep);
			Put (bd32Array, INDEX_MOUNTING_ORIENTATION, axonModel.MountingOrientation);
			Put (bd32Array, INDEX_ROTATION_DIRECTION, axonModel.RotationDirection);

			// padded with zeros to MAX_LENGTH_DEVICE_ID characters
			string deviceId = axonModel.DeviceId ?? string.Empty;
			// A null DeviceId is written as an empty id, so every id byte becomes zero.
			for (int i = 0; i < MAX_LENGTH_DEVICE_ID; i++) {
				// Each char is passed as its int code, and Put keeps its low 8 bits. For example,
				// U+00E9 goes out as -23 and reads back as U+00E9, but U+0141 goes out as 0x41 and
				// reads back as 'A'. An id longer than MAX_LENGTH_DEVICE_ID is cut to that length.
				// A shorter id gets zeros in the remaining slots, which is where the read loop
				// stops.
				Put (bd32Array, INDEX_DEVICE_ID_CHAR_1 + i, i < deviceId.Length ? deviceId[i] : 0);
			}
		}

		/// <summary>
		/// Reads the input signal byte, the dual Rx byte and nine channel numbers.
		/// </summary>
		unsafe private void UpdateTxRxValues (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			sbyte *ee = bd32Array->ee;
			axonModel.InputSignal = ee[INDEX_INPUT_SIGNAL];
			axonModel.DualRx = ee[INDEX_DUAL_RX];
			axonModel.ChannelAileron = ee[INDEX_CHANNEL_AILERON];
			axonModel.ChannelElevator = ee[INDEX_CHANNEL_ELEVATOR];
			axonModel.ChannelPitch = ee[INDEX_CHANNEL_PITCH];
			axonModel.ChannelTail = ee[INDEX_CHANNEL_TAIL];
			axonModel.ChannelThrottle = ee[INDEX_CHANNEL_THROTTLE];
			axonModel.ChannelTailGyro = ee[INDEX_CHANNEL_TAIL_GYRO];
			axonModel.ChannelHeadGyro = ee[INDEX_CHANNEL_HEAD_GYRO];
			axonModel.ChannelHorizon = ee[INDEX_CHANNEL_HORIZON];
			axonModel.ChannelAux = ee[INDEX_CHANNEL_AUX];
		}

		/// <summary>
		/// Writes the same eleven indices that UpdateTxRxValues reads. The head and tail gyro
		/// channel bytes set here are also what UpdateGyroAvailabilityValues tests, so writing 0 to
		/// either one reads back as that gyro being unavailable.
		/// </summary>
		unsafe private void WriteTxRxValuesToBDPRocess (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			Put (bd32Array, INDEX_INPUT_SIGNAL, axonModel.InputSignal);
			Put (bd32Array, INDEX_DUAL_RX, axonModel.DualRx);
			Put (bd32Array, INDEX_CHANNEL_AILERON, axonModel.ChannelAileron);
			Put (bd32Array, INDEX_CHANNEL_ELEVATOR, axonModel.ChannelElevator);
			Put (bd32Array, INDEX_CHANNEL_PITCH, axonModel.ChannelPitch);
			Put (bd32Array, INDEX_CHANNEL_TAIL, axonModel.ChannelTail);
			Put (bd32Array, INDEX_CHANNEL_THROTTLE, axonModel.ChannelThrottle);
			Put (bd32Array, INDEX_CHANNEL_TAIL_GYRO, axonModel.ChannelTailGyro);
			Put (bd32Array, INDEX_CHANNEL_HEAD_GYRO, axonModel.ChannelHeadGyro);
			Put (bd32Array, INDEX_CHANNEL_HORIZON, axonModel.ChannelHorizon);
			Put (bd32Array, INDEX_CHANNEL_AUX, axonModel.ChannelAux);
		}

		/// <summary>
		/// Each of the four failsafe values has its own Update method, so a caller can refresh one
		/// of them without rereading the others.
		/// </summary>
		unsafe private void UpdateFailsafePitchFromBDProcess (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			axonModel.FailsafePitch = bd32Array->ee[INDEX_FAILSAFE_PITCH];
		}

		unsafe private void UpdateFailsafeThrottleFromBDProcess (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			axonModel.FailsafeThrottle = bd32Array->ee[INDEX_FAILSAFE_THROTTLE];
		}

		unsafe private void UpdateFailsafeHorizonFromBDProcess (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			axonModel.FailsafeHorizon = bd32Array->ee[INDEX_FAILSAFE_HORIZON];
		}

		unsafe private void UpdateFailsafeAuxFromBDProcess (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			axonModel.FailsafeAux = bd32Array->ee[INDEX_FAILSAFE_AUX];
		}

		/// <summary>
		/// These INDEX_DIAGNOSIS_* positions address csdata.rc_channels, not ee. The targets are
		/// plain auto properties, so these reads never mark the model dirty.
		/// </summary>
		unsafe private void UpdateDiagnosisValues (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			sbyte *rc = bd32Array->csdata.rc_channels;
			axonModel.DiagnosisHorizon = rc[INDEX_DIAGNOSIS_HORIZON];
			axonModel.DiagnosisAileron = rc[INDEX_DIAGNOSIS_AILERON];
			axonModel.DiagnosisElevator = rc[INDEX_DIAGNOSIS_ELEVATOR];
			axonModel.DiagnosisPitch = rc[INDEX_DIAGNOSIS_PITCH];
			axonModel.DiagnosisTail = rc[INDEX_DIAGNOSIS_TAIL];
			axonModel.DiagnosisThrottle = rc[INDEX_DIAGNOSIS_THROTTLE];
			axonModel.DiagnosisHeadGyro = rc[INDEX_DIAGNOSIS_HEAD_GYRO];
			axonModel.DiagnosisTailGyro = rc[INDEX_DIAGNOSIS_TAIL_GYRO];
		}

		unsafe private void UpdateServoValues (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			sbyte *ee = bd32Array->ee;
			axonModel.ServotypeHead = ee[INDEX_SERVOTYPE_HEAD];
			axonModel.ServotypeTail = ee[INDEX_SERVOTYPE_TAIL];
			axonModel.HeadServo1 = ee[INDEX_HEAD_SERVO1];
			axonModel.HeadServo2 = ee[INDEX_HEAD_SERVO2];
			axonModel.HeadServo3 = ee[INDEX_HEAD_SERVO3];
			axonModel.HeadServo4 = ee[INDEX_HEAD_SERVO4];
			axonModel.TailServo = ee[INDEX_TAIL_SERVO];
		}

		unsafe private void WriteServoValuesToBDProcess (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			Put (bd32Array, INDEX_SERVOTYPE_HEAD, axonModel.ServotypeHead);
			Put (bd32Array, INDEX_SERVOTYPE_TAIL, axonModel.ServotypeTail);
			Put (bd32Array, INDEX_HEAD_SERVO1, axonModel.HeadServo1);
			Put (bd32Array, INDEX_HEAD_SERVO2, axonModel.HeadServo2);
			Put (bd32Array, INDEX_HEAD_SERVO3, axonModel.HeadServo3);
			Put (bd32Array, INDEX_HEAD_SERVO4, axonModel.HeadServo4);
			Put (bd32Array, INDEX_TAIL_SERVO, axonModel.TailServo);
		}

		/// <summary>
		/// WriteSwashValuesToBDProcess writes the same eleven indices. A value read here and left
		/// unchanged in the model therefore goes back to ee unchanged.
		/// </summary>
		unsafe private void UpdateSwashValues (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			sbyte *ee = bd32Array->ee;
			axonModel.Deadband = ee[INDEX_DEADBAND];
			axonModel.ServoTravelAileron = ee[INDEX_SERVO_TRAVEL_AILERON];
			axonModel.ServoTravelElevator = ee[INDEX_SERVO_TRAVEL_ELEVATOR];
			axonModel.ServoTravelPitch = ee[INDEX_SERVO_TRAVEL_PITCH];
			axonModel.PitchOffset = ee[INDEX_PITCH_OFFSET];
			axonModel.DirectionReverse = ee[INDEX_DIRECTION_REVERSE];
			axonModel.TailTravelPos = ee[INDEX_TAIL_TRAVEL_POS];
			axonModel.TailTravelNeg = ee[INDEX_TAIL_TRAVEL_NEG];
			axonModel.SwashType = ee[INDEX_SWASH_TYPE];
			axonModel.ServoReverse = ee[INDEX_SERVO_REVERSE];
			axonModel.SwashplateRotation = ee[INDEX_SWASHPLATE_ROTATION];
		}

		/// <summary>
		/// Like every Write method here, this returns nothing and cannot report an out-of-range
		/// value; Put narrows each one without notice.
		/// </summary>
		unsafe private void WriteSwashValuesToBDProcess (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			Put (bd32Array, INDEX_DEADBAND, axonModel.Deadband);
			Put (bd32Array, INDEX_SERVO_TRAVEL_AILERON, axonModel.ServoTravelAileron);
			Put (bd32Array, INDEX_SERVO_TRAVEL_ELEVATOR, axonModel.ServoTravelElevator);
			Put (bd32Array, INDEX_SERVO_TRAVEL_PITCH, axonModel.ServoTravelPitch);
			Put (bd32Array, INDEX_PITCH_OFFSET, axonModel.PitchOffset);
			Put (bd32Array, INDEX_DIRECTION_REVERSE, axonModel.DirectionReverse);
			Put (bd32Array, INDEX_TAIL_TRAVEL_POS, axonModel.TailTravelPos);
			Put (bd32Array, INDEX_TAIL_TRAVEL_NEG, axonModel.TailTravelNeg);
			Put (bd32Array, INDEX_SWASH_TYPE, axonModel.SwashType);
			Put (bd32Array, INDEX_SERVO_REVERSE, axonModel.ServoReverse);
			Put (bd32Array, INDEX_SWASHPLATE_ROTATION, axonModel.SwashplateRotation);
		}

		/// <summary>
		/// Banks 1 and 2 have the same fourteen fields at their own INDEX_BANKn_* positions, while
		/// bank 3 adds HeadGain and so has fifteen. PresetValues.Set overwrites HeadAgility,
		/// TailGain and TailAgility in all three banks of the model at once.
		/// </summary>
		unsafe private void UpdateHeadTailBank1Values (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			sbyte *ee = bd32Array->ee;
			axonModel.Bank1RatioAileronElevator = ee[INDEX_BANK1_RATIO_AILERON_ELEVATOR];
			axonModel.Bank1HeadBypass = ee[INDEX_BANK1_HEAD_BYPASS];
			axonModel.Bank1HeadAgility = ee[INDEX_BANK1_HEAD_AGILITY];
			axonModel.Bank1HeadDecayClip = ee[INDEX_BANK1_HEAD_DECAY_CLIP];
			axonModel.Bank1HeadDecay = ee[INDEX_BANK1_HEAD_DECAY];
			axonModel.Bank1HeadNickfilter = ee[INDEX_BANK1_HEAD_NICKFILTER];
			axonModel.Bank1TailGain = ee[INDEX_BANK1_TAIL_GAIN];
			axonModel.Bank1TailAgility = ee[INDEX_BANK1_TAIL_AGILITY];
			axonModel.Bank1TailDelay = ee[INDEX_BANK1_TAIL_DELAY];
			axonModel.Bank1RevoMix = ee[INDEX_BANK1_REVO_MIX];
			axonModel.Bank1TailPGain = ee[INDEX_BANK1_TAIL_P_GAIN];
			axonModel.Bank1TailDGain = ee[INDEX_BANK1_TAIL_D_GAIN];
			axonModel.Bank1ProportionalHardness = ee[INDEX_BANK1_PROPORTIONAL_HARDNESS];
			axonModel.Bank1IntegralHardness = ee[INDEX_BANK1_INTEGRAL_HARDNESS];
		}

		/// <summary>
		/// Values outside the sbyte range wrap as described at Put; for example, a tail gain of 130
		/// is stored as -126.
		/// </summary>
		unsafe private void WriteHeadTailBank1ValuesToBDProcess (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			Put (bd32Array, INDEX_BANK1_RATIO_AILERON_ELEVATOR, axonModel.Bank1RatioAileronElevator);
			Put (bd32Array, INDEX_BANK1_HEAD_BYPASS, axonModel.Bank1HeadBypass);
			Put (bd32Array, INDEX_BANK1_HEAD_AGILITY, axonModel.Bank1HeadAgility);
			Put (bd32Array, INDEX_BANK1_HEAD_DECAY_CLIP, axonModel.Bank1HeadDecayClip);
			Put (bd32Array, INDEX_BANK1_HEAD_DECAY, axonModel.Bank1HeadDecay);
			Put (bd32Array, INDEX_BANK1_HEAD_NICKFILTER, axonModel.Bank1HeadNickfilter);
			Put (bd32Array, INDEX_BANK1_TAIL_GAIN, axonModel.Bank1TailGain);
			Put (bd32Array, INDEX_BANK1_TAIL_AGILITY, axonModel.Bank1TailAgility);
			Put (bd32Array, INDEX_BANK1_TAIL_DELAY, axonModel.Bank1TailDelay);
			Put (bd32Array, INDEX_BANK1_REVO_MIX, axonModel.Bank1RevoMix);
			Put (bd32Array, INDEX_BANK1_TAIL_P_GAIN, axonModel.Bank1TailPGain);
			Put (bd32Array, INDEX_BANK1_TAIL_D_GAIN, axonModel.Bank1TailDGain);
			Put (bd32Array, INDEX_BANK1_PROPORTIONAL_HARDNESS, axonModel.Bank1ProportionalHardness);
			Put (bd32Array, INDEX_BANK1_INTEGRAL_HARDNESS, axonModel.Bank1IntegralHardness);
		}

		/// <summary>
		/// The fields are the same as in bank 1, at the INDEX_BANK2_* positions. Values read here
		/// always lie in -128..127, because ee holds sbytes.
		/// </summary>
		unsafe private void UpdateHeadTailBank2Values (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			sbyte *ee = bd32Array->ee;
			axonModel.Bank2RatioAileronElevator = ee[INDEX_BANK2_RATIO_AILERON_ELEVATOR];
			axonModel.Bank2HeadBypass = ee[INDEX_BANK2_HEAD_BYPASS];
			axonModel.Bank2HeadAgility = ee[INDEX_BANK2_HEAD_AGILITY];
			axonModel.Bank2HeadDecayClip = ee[INDEX_BANK2_HEAD_DECAY_CLIP];
			axonModel.Bank2HeadDecay = ee[INDEX_BANK2_HEAD_DECAY];
			axonModel.Bank2HeadNickfilter = ee[INDEX_BANK2_HEAD_NICKFILTER];
			axonModel.Bank2TailGain = ee[INDEX_BANK2_TAIL_GAIN];
			axonModel.Bank2TailAgility = ee[INDEX_BANK2_TAIL_AGILITY];
			axonModel.Bank2TailDelay = ee[INDEX_BANK2_TAIL_DELAY];
			axonModel.Bank2RevoMix = ee[INDEX_BANK2_REVO_MIX];
			axonModel.Bank2TailPGain = ee[INDEX_BANK2_TAIL_P_GAIN];
			axonModel.Bank2TailDGain = ee[INDEX_BANK2_TAIL_D_GAIN];
			axonModel.Bank2ProportionalHardness = ee[INDEX_BANK2_PROPORTIONAL_HARDNESS];
			axonModel.Bank2IntegralHardness = ee[INDEX_BANK2_INTEGRAL_HARDNESS];
		}

		unsafe private void WriteHeadTailBank2ValuesToBDProcess (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			Put (bd32Array, INDEX_BANK2_RATIO_AILERON_ELEVATOR, axonModel.Bank2RatioAileronElevator);
			Put (bd32Array, INDEX_BANK2_HEAD_BYPASS, axonModel.Bank2HeadBypass);
			Put (bd32Array, INDEX_BANK2_HEAD_AGILITY, axonModel.Bank2HeadAgility);
			Put (bd32Array, INDEX_BANK2_HEAD_DECAY_CLIP, axonModel.Bank2HeadDecayClip);
			Put (bd32Array, INDEX_BANK2_HEAD_DECAY, axonModel.Bank2HeadDecay);
			Put (bd32Array, INDEX_BANK2_HEAD_NICKFILTER, axonModel.Bank2HeadNickfilter);
			Put (bd32Array, INDEX_BANK2_TAIL_GAIN, axonModel.Bank2TailGain);
			Put (bd32Array, INDEX_BANK2_TAIL_AGILITY, axonModel.Bank2TailAgility);
			Put (bd32Array, INDEX_BANK2_TAIL_DELAY, axonModel.Bank2TailDelay);
			Put (bd32Array, INDEX_BANK2_REVO_MIX, axonModel.Bank2RevoMix);
			Put (bd32Array, INDEX_BANK2_TAIL_P_GAIN, axonModel.Bank2TailPGain);
			Put (bd32Array, INDEX_BANK2_TAIL_D_GAIN, axonModel.Bank2TailDGain);
			Put (bd32Array, INDEX_BANK2_PROPORTIONAL_HARDNESS, axonModel.Bank2ProportionalHardness);
			Put (bd32Array, INDEX_BANK2_INTEGRAL_HARDNESS, axonModel.Bank2IntegralHardness);
		}

		unsafe private void UpdateHeadTailBank3Values (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			sbyte *ee = bd32Array->ee;
			axonModel.Bank3HeadGain = ee[INDEX_BANK3_HEAD_GAIN];
			axonModel.Bank3RatioAileronElevator = ee[INDEX_BANK3_RATIO_AILERON_ELEVATOR];
			axonModel.Bank3HeadBypass = ee[INDEX_BANK3_HEAD_BYPASS];
			axonModel.Bank3HeadAgility = ee[INDEX_BANK3_HEAD_AGILITY];
			axonModel.Bank3HeadDecayClip = ee[INDEX_BANK3_HEAD_DECAY_CLIP];
			axonModel.Bank3HeadDecay = ee[INDEX_BANK3_HEAD_DECAY];
			axonModel.Bank3HeadNickfilter = ee[INDEX_BANK3_HEAD_NICKFILTER];
			axonModel.Bank3TailGain = ee[INDEX_BANK3_TAIL_GAIN];
			axonModel.Bank3TailAgility = ee[INDEX_BANK3_TAIL_AGILITY];
			axonModel.Bank3TailDelay = ee[INDEX_BANK3_TAIL_DELAY];
			axonModel.Bank3RevoMix = ee[INDEX_BANK3_REVO_MIX];
			axonModel.Bank3TailPGain = ee[INDEX_BANK3_TAIL_P_GAIN];
			axonModel.Bank3TailDGain = ee[INDEX_BANK3_TAIL_D_GAIN];
			axonModel.Bank3ProportionalHardness = ee[INDEX_BANK3_PROPORTIONAL_HARDNESS];
			axonModel.Bank3IntegralHardness = ee[INDEX_BANK3_INTEGRAL_HARDNESS];
		}

		/// <summary>
		/// Mirrors UpdateHeadTailBank3Values index for index, including INDEX_BANK3_HEAD_GAIN,
		/// which has no bank 1 or bank 2 counterpart.
		/// </summary>
		unsafe private void WriteHeadTailBank3ValuesToBDProcess (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			Put (bd32Array, INDEX_BANK3_HEAD_GAIN, axonModel.Bank3HeadGain);
			Put (bd32Array, INDEX_BANK3_RATIO_AILERON_ELEVATOR, axonModel.Bank3RatioAileronElevator);
			Put (bd32Array, INDEX_BANK3_HEAD_BYPASS, axonModel.Bank3HeadBypass);
			Put (bd32Array, INDEX_BANK3_HEAD_AGILITY, axonModel.Bank3HeadAgility);
			Put (bd32Array, INDEX_BANK3_HEAD_DECAY_CLIP, axonModel.Bank3HeadDecayClip);
			Put (bd32Array, INDEX_BANK3_HEAD_DECAY, axonModel.Bank3HeadDecay);
			Put (bd32Array, INDEX_BANK3_HEAD_NICKFILTER, axonModel.Bank3HeadNickfilter);
			Put (bd32Array, INDEX_BANK3_TAIL_GAIN, axonModel.Bank3TailGain);
			Put (bd32Array, INDEX_BANK3_TAIL_AGILITY, axonModel.Bank3TailAgility);
			Put (bd32Array, INDEX_BANK3_TAIL_DELAY, axonModel.Bank3TailDelay);
			Put (bd32Array, INDEX_BANK3_REVO_MIX, axonModel.Bank3RevoMix);
			Put (bd32Array, INDEX_BANK3_TAIL_P_GAIN, axonModel.Bank3TailPGain);
			Put (bd32Array, INDEX_BANK3_TAIL_D_GAIN, axonModel.Bank3TailDGain);
			Put (bd32Array, INDEX_BANK3_PROPORTIONAL_HARDNESS, axonModel.Bank3ProportionalHardness);
			Put (bd32Array, INDEX_BANK3_INTEGRAL_HARDNESS, axonModel.Bank3IntegralHardness);
		}

		unsafe private void UpdateHorizonValues (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			sbyte *ee = bd32Array->ee;
			axonModel.HelpflagsPos = ee[INDEX_HELPFLAGS_POS];
			axonModel.RescueModus = ee[INDEX_RESCUE_MODUS];
			axonModel.RescueClimbRate = ee[INDEX_RESCUE_CLIMB_RATE];
			axonModel.ManualOverride = ee[INDEX_MANUAL_OVERRIDE];
		}

		/// <summary>
		/// Each Put changes only ee; nothing here lowers the model's IsDirty flag.
		/// </summary>
		unsafe private void WriteHorizonValuesToBDProcess (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			Put (bd32Array, INDEX_HELPFLAGS_POS, axonModel.HelpflagsPos);
			Put (bd32Array, INDEX_RESCUE_MODUS, axonModel.RescueModus);
			Put (bd32Array, INDEX_RESCUE_CLIMB_RATE, axonModel.RescueClimbRate);
			Put (bd32Array, INDEX_MANUAL_OVERRIDE, axonModel.ManualOverride);
		}

		/// <summary>
		/// ChannelGasMaximum and ChannelGasStop belong to this governor group, not to the TxRx
		/// channels, so a TxRx write leaves their bytes in ee as they are.
		/// </summary>
		unsafe private void UpdateGovernorValues (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			sbyte *ee = bd32Array->ee;
			axonModel.GovernorMode = ee[INDEX_GOVERNOR_MODE];
			axonModel.GovernorDelay = ee[INDEX_GOVERNOR_DELAY];
			axonModel.RampUp = ee[INDEX_RAMP_UP];
			axonModel.RpmStart = ee[INDEX_RPM_START];
			axonModel.ChannelGasMaximum = ee[INDEX_CHANNEL_GAS_MAXIMUM];
			axonModel.ChannelGasStop = ee[INDEX_CHANNEL_GAS_STOP];
		}

		unsafe private void WriteGovernorValuesToBDProcess (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			Put (bd32Array, INDEX_GOVERNOR_MODE, axonModel.GovernorMode);
			Put (bd32Array, INDEX_GOVERNOR_DELAY, axonModel.GovernorDelay);
			Put (bd32Array, INDEX_RAMP_UP, axonModel.RampUp);
			Put (bd32Array, INDEX_RPM_START, axonModel.RpmStart);
			Put (bd32Array, INDEX_CHANNEL_GAS_MAXIMUM, axonModel.ChannelGasMaximum);
			Put (bd32Array, INDEX_CHANNEL_GAS_STOP, axonModel.ChannelGasStop);
		}

		/// <summary>
		/// This reads a single byte from ee. VibrationResult is an [XmlIgnore] auto property, so
		/// the read never marks the model dirty and never reaches a saved file.
		/// </summary>
		unsafe private void UpdateVibrationAnalysisValues (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			axonModel.VibrationResult = bd32Array->ee[INDEX_VIBRATION_RESULT];
		}
	}
}
