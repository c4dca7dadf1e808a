/*
 * Converts between the native bd32_t block and a CortexModel. GetModelFromBDProcess reads the
 * dashboard, diagnosis, channel assignment, aileron/elevator/pitch and channel selection sections
 * into a new model and marks it initialized. WriteToBDProcessFromModel writes the dashboard,
 * channel assignment, the three axes and the channel gyro gains, then clears the dirty flag.
 * Private helpers map gyro modes and servo types to signed byte codes and back, and map an input
 * signal to the output signal with the same name.
 */
using UnityEngine;
using RenveTor;

namespace RenveTor {
public partial class CortexAdapter {

	// dashboard
public static uint STATUS_CMD_DSM2_BIND = 0x40000000;
/// <summary>
/// DSMX bind is bit 31, which does not fit in an int, so these masks are uint.
/// </summary>
public static uint STATUS_CMD_DSMX_BIND = 0x80000000;

public static uint STATUS_PAR_RESET = 0x00000004;
public static uint STATUS_CMD_RCFAIL = 0x02000000;

public static int INDEX_INPUT_SIGNAL = 1;
public static int INDEX_DUAL_RX = 2;
public static int INDEX_OUTPUT_SIGNAL = 3;
public static int INDEX_SERVOTYPE = 5;
public static int INDEX_EXTRA_FAILSAFE = 6;

// channel assignment
	public static int INDEX_CHANNEL_A = 10;
		/// <summary>
		/// Each channel's failsafe index is its channel index plus 33: for example A is 10/43,
		/// throttle is 17/50 and gyro is 19/52.
		/// </summary>
		public static int INDEX_FAILSAFE_CHANNEL_A = 43;
	public static int INDEX_CHANNEL_B = 11;
		public static int INDEX_FAILSAFE_CHANNEL_B = 44;
	public static int INDEX_CHANNEL_C = 12;
		public static int INDEX_FAILSAFE_CHANNEL_C = 45;
	public static int INDEX_CHANNEL_D = 13;
		public static int INDEX_FAILSAFE_CHANNEL_D = 46;
	public static int INDEX_CHANNEL_E = 14;
		public static int INDEX_FAILSAFE_CHANNEL_E = 47;
	public static int INDEX_CHANNEL_F = 15;
		public static int INDEX_FAILSAFE_CHANNEL_F = 48;
	public static int INDEX_CHANNEL_A7 = 16;
		public static int INDEX_FAILSAFE_CHANNEL_A7 = 49;
	public static int INDEX_CHANNEL_THROTTLE = 17;
		public static int INDEX_FAILSAFE_CHANNEL_THROTTLE = 50;
	public static int INDEX_CHANNEL_OUTPUT2 = 18;
		public static int INDEX_FAILSAFE_CHANNEL_OUTPUT2 = 51;
	public static int INDEX_CHANNEL_GYRO = 19;
		public static int INDEX_FAILSAFE_CHANNEL_GYRO = 52;

public static int INDEX_MOUNTING_ORIENTATION = 38;
public static int INDEX_FLASH_VERSION = 248;
public static int INDEX_DEVICE_ID_CHAR_1 = 83;
public static int INDEX_DEVICE_ID_CHAR_16 = 98;

// Diagnosis
public static int INDEX_DIAGNOSIS_AILERON; // aileron
/// <summary>
/// Aileron above has no initializer and so is 0, which makes the diagnosis indexes 0, 1, 2 and 16.
/// </summary>
public static int INDEX_DIAGNOSIS_ELEVATOR = 1; //elevator
public static int INDEX_DIAGNOSIS_RUDDER = 2; // rudder
public static int INDEX_DIAGNOSIS_GYRO = 16; // gyro

/// <summary>
/// Within a bank the axis deadbands are 15 apart (121, 136, 151), and each bank 2 deadband is its
/// bank 1 value plus 60.
/// </summary>
public static int INDEX_DEADBAND_AILERON_BANK1 = 121;
public static int INDEX_DEADBAND_ELEVATOR_BANK1 = 136;
public static int INDEX_DEADBAND_PITCH_BANK1 = 151;
public static int INDEX_DEADBAND_AILERON_BANK2 = 181;
public static int INDEX_DEADBAND_ELEVATOR_BANK2 = 196;
public static int INDEX_DEADBAND_PITCH_BANK2 = 211;

// Bank 1
public static int INDEX_BANK1_CHANNEL_GYRO_GAIN_BEGIN = 164;
/// <summary>
/// Bank 1 axis blocks start 15 apart (aileron 124, elevator 139, pitch 154). Within each block,
/// gyro mode is at +0, stick priority at +1, lock-in at +2, gyro gain at +5, and the axis deadband
/// at −3.
/// </summary>
public static int INDEX_AILERON_BANK1_GYRO_MODE = 124;
public static int INDEX_AILERON_BANK1_STICK_PRIORITY = 125;
public static int INDEX_AILERON_BANK1_LOCK_IN_CHARACTERISTICS = 126;
public static int INDEX_AILERON_BANK1_GYRO_GAIN = 129;
public static int INDEX_ELEVATOR_BANK1_GYRO_MODE = 139;
public static int INDEX_ELEVATOR_BANK1_STICK_PRIORITY = 140;
public static int INDEX_ELEVATOR_BANK1_LOCK_IN_CHARACTERISTICS = 141;
public static int INDEX_ELEVATOR_BANK1_GYRO_GAIN = 144;
public static int INDEX_PITCH_BANK1_GYRO_MODE = 154;
public static int INDEX_PITCH_BANK1_STICK_PRIORITY = 155;
public static int INDEX_PITCH_BANK1_LOCK_IN_CHARACTERISTICS = 156;
public static int INDEX_PITCH_BANK1_GYRO_GAIN = 159;

// Bank 2
public static int INDEX_BANK2_CHANNEL_GYRO_GAIN_BEGIN = 224;
/// <summary>
/// Bank 2 is bank 1 shifted by 60 throughout: aileron gyro mode goes from 124 to 184, pitch gyro
/// gain from 159 to 219, and the channel gain start from 164 to 224.
/// </summary>
public static int INDEX_AILERON_BANK2_GYRO_MODE = 184;
public static int INDEX_AILERON_BANK2_GYRO_GAIN = 189;
public static int INDEX_AILERON_BANK2_STICK_PRIORITY = 185;
public static int INDEX_AILERON_BANK2_LOCK_IN_CHARACTERISTICS = 186;
public static int INDEX_ELEVATOR_BANK2_GYRO_MODE = 199;
public static int INDEX_ELEVATOR_BANK2_STICK_PRIORITY = 200;
public static int INDEX_ELEVATOR_BANK2_LOCK_IN_CHARACTERISTICS = 201;
public static int INDEX_ELEVATOR_BANK2_GYRO_GAIN = 204;
public static int INDEX_PITCH_BANK2_GYRO_MODE = 214;
public static int INDEX_PITCH_BANK2_STICK_PRIORITY = 215;
public static int INDEX_PITCH_BANK2_LOCK_IN_CHARACTERISTICS = 216;
public static int INDEX_PITCH_BANK2_GYRO_GAIN = 219;

		public CortexAdapter () {
		}

		/// <summary>
		/// Readers run in the order dashboard, diagnosis, channel assignment, axes, channel
		/// selection, and IsInitialized is set only after all of them have returned.
		/// </summary>
		unsafe public CortexModel GetModelFromBDProcess (NativeMethods.bd32_t *bd32Array) {
			CortexModel cortexModel = new CortexModel();

			// Dashboard
			this.UpdateDashboardValues(cortexModel, bd32Array);

			// Diagnosis
			this.UpdateDiagnosisValues(cortexModel, bd32Array);

			// Channel Assignment
			this.UpdateChannelAssignmentValues(cortexModel, bd32Array);

			this.UpdateAileronElevatorPitchValues(cortexModel, bd32Array);

			// Channel Selection
			this.UpdateChannelSelectionValues(cortexModel, bd32Array);

			cortexModel.IsInitialized = true;
			
			return cortexModel;
		}

		/// <summary>
		/// Maps each listed input signal to the output signal with the same name; any other input
		/// value gets NO_SIGNAL.
		/// </summary>
		private CortexModel.CortexOutputSignal GetOutputSignalFromInputSignal(CortexModel.CortexInputSignal inputSignal) {
			CortexModel.CortexOutputSignal outputSignal = CortexModel.CortexOutputSignal.NO_SIGNAL;

			switch(inputSignal) {
			case CortexModel.CortexInputSignal.FUTABA_S_BUS:
				outputSignal = CortexModel.CortexOutputSignal.FUTABA_S_BUS;
				break;
			case CortexModel.CortexInputSignal.GRAUPNER_SUM_D:
				outputSignal = CortexModel.CortexOutputSignal.GRAUPNER_SUM_D;
				break;
			case CortexModel.CortexInputSignal.HITEC_S_BUS:
				outputSignal = CortexModel.CortexOutputSignal.HITEC_S_BUS;
				break;
			case CortexModel.CortexInputSignal.JETI_EX:
				outputSignal = CortexModel.CortexOutputSignal.JETI_EX;
				break;			case CortexModel.CortexInputSignal.JR_DMSS:
				outputSignal = CortexModel.CortexOutputSignal.JR_DMSS;
				break;
			case CortexModel.CortexInputSignal.JR_X_BUS_A:
				outputSignal = CortexModel.CortexOutputSignal.JR_X_BUS_A;
				break;			case CortexModel.CortexInputSignal.JR_X_BUS_B:
				outputSignal = CortexModel.CortexOutputSignal.JR_X_BUS_B;
				break;
			case CortexModel.CortexInputSignal.PPM_SUM:
				outputSignal = CortexModel.CortexOutputSignal.PPM_SUM;
				break;
			case CortexModel.CortexInputSignal.PWM_SINGLE_CHANNEL:
				outputSignal = CortexModel.CortexOutputSignal.PWM_SINGLE_CHANNEL;
				break;
			case CortexModel.CortexInputSignal.SPEKTRUM_SAT:
				outputSignal = CortexModel.CortexOutputSignal.SPEKTRUM_SAT;
				break;
			case CortexModel.CortexInputSignal.SRXL:
				outputSignal = CortexModel.CortexOutputSignal.SRXL;
				break;
			// Unlisted inputs land here and keep the NO_SIGNAL value set at the start.
			default:
				break;
			}

			return outputSignal;
		}


		/// <summary>
		/// Diagnosis values are read by GetModelFromBDProcess but have no writer here. IsDirty is
		/// cleared only after every write below returns.
		/// </summary>
		unsafe public void WriteToBDProcessFromModel (CortexModel cortexModel, NativeMethods.bd32_t *bd32Array) {
			// Dashboard
			this.WriteDashboardValuesToBDProcess(cortexModel, bd32Array);

			// Channel Assignment
			this.WriteChannelAssignmentValuesToBDPRocess(cortexModel, bd32Array);
			this.WriteAileronValuesToBDProcess(cortexModel, bd32Array);
			this.WriteElevatorValuesToBDProcess(cortexModel, bd32Array);
			this.WritePitchValuesToBDProcess(cortexModel, bd32Array);
			this.WriteChannelGyroGain(cortexModel, bd32Array);

			cortexModel.IsDirty = false;
		}

		/// <summary>
		/// Dashboard writes cover servo type, mounting orientation and Bluetooth device ID, in that
		/// order.
		/// </summary>
		unsafe private void WriteDashboardValuesToBDProcess(CortexModel cortexModel, NativeMethods.bd32_t *bd32Array) {
			this.WriteServoTypeToBDProcess(cortexModel, bd32Array);
			this.WriteMountingOrientationToBDProcess(cortexModel, bd32Array);
			this.WriteBluetoothDeviceIdToBDProcess(cortexModel, bd32Array);
		}

		/// <summary>
		/// Encodes OFF, NORM and HOLD as 0, 1 and 2; an enum value outside these cases keeps the
		/// initial 0 and so is written as OFF.
		/// </summary>
		private sbyte getGyroModeValue(CortexModel.CortexGyroMode gyroMode) {
			sbyte value = 0;
			switch (gyroMode) {
            case CortexModel.CortexGyroMode.OFF:
                value = 0;
                break;
            case CortexModel.CortexGyroMode.NORM:
                value = 1;
                break;
            case CortexModel.CortexGyroMode.HOLD:
                value = 2;
                break;
            }

            return value;
        }

        /// <summary>
        /// Encodes the four servo types as 0–3 in order of rate (55, 166, 200, 333 Hz); any
        /// unmatched value also falls back to 0, the analog code.
        /// </summary>
        private sbyte getServoTypeValue(CortexModel.CortexServoType servoType) {
            sbyte value = 0;
            switch (servoType) {
                case CortexModel.CortexServoType.ANALOG_55HZ:
                    value = 0;
                    break;
                case CortexModel.CortexServoType.DIGITAL1_166HZ:
                    value = 1;
                    break;
                case CortexModel.CortexServoType.DIGITAL2_200HZ:
                    value = 2;
                    break;
                case CortexModel.CortexServoType.DIGITAL3_333HZ:
                    value = 3;
                    break;
            }
            return value;
        }

		/// <summary>
		/// Inverse of getGyroModeValue but not symmetric on bad input: 0 gives OFF, 1 gives NORM,
		/// and every other byte, including negatives and values from 3 up, gives HOLD.
		/// </summary>
		private CortexModel.CortexGyroMode getGyroMode(sbyte value) {
			switch (value) {
            case 0:
                return CortexModel.CortexGyroMode.OFF;
            case 1:
                return CortexModel.CortexGyroMode.NORM;
            default:
                return CortexModel.CortexGyroMode.HOLD;
            }
        }

        /// <summary>
        /// Same sixteen-character device ID limit as AxonAdapter uses.
        /// </summary>
        private const int MAX_LENGTH_DEVICE_ID = 16;
	}
}
