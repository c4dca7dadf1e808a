/*
 * Converts between a packed native bd32_t block, exchanged with the bdengine library through
 * BD32_PROCESS, and an AxonModel. GetModelFromBDProcess builds a new model by running a fixed
 * sequence of section readers (gyro availability, dashboard, transmitter/receiver, diagnosis,
 * servo, swash, three head/tail banks, horizon, governor, vibration) and then marks it
 * initialized. WriteToBDProcessFromModel writes the writable sections back and clears the model's
 * dirty flag. Failsafe values are read separately through UpdateFailsafeValues. The INDEX_
 * constants name parameter indexes, the STATUS_ constants are single-bit masks, and NativeMethods
 * declares the struct layouts that must match the native side byte for byte.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using RenveTor;

namespace RenveTor {
	public partial class AxonAdapter {

		#region static variables
		// dashboard
		public static uint STATUS_CMD_DSM2_BIND = 0x40000000;
		/// <summary>
		/// DSMX bind is bit 31 (0x80000000), which is above int.MaxValue, so these masks are
		/// declared uint; DSM2 bind above is bit 30.
		/// </summary>
		public static uint STATUS_CMD_DSMX_BIND = 0x80000000;

		/// <summary>
		/// Lower status masks: parameter reset is bit 2 and firmware running is bit 0; RC failure
		/// below is bit 25.
		/// </summary>
		public static uint STATUS_PAR_RESET = 0x00000004;
		public static uint STATUS_FW_RUN = 0x00000001;
		public static uint STATUS_CMD_RCFAIL = 0x02000000;

		public static int INDEX_MODEL_SIZE = 37;
		public static int INDEX_FLIGHT_STYLE = 71; // prew smart_cp
		public static int INDEX_SETUP_WIZARD_STEP = 72;
		public static int INDEX_FLASH_VERSION = 248;
		public static int INDEX_MOUNTING_ORIENTATION = 38;
		public static int INDEX_SERVOTYPE_HEAD = 49;
		public static int INDEX_SERVOTYPE_TAIL = 50;
		public static int INDEX_ROTATION_DIRECTION = 41;

		/// <summary>
		/// The device ID spans sixteen consecutive indexes, 83 through 98 inclusive (98 − 83 + 1 =
		/// 16), which matches MAX_LENGTH_DEVICE_ID.
		/// </summary>
		public static int INDEX_DEVICE_ID_CHAR_1 = 83;
		public static int INDEX_DEVICE_ID_CHAR_16 = 98;

		// Diagnosis
		public static int INDEX_INPUT_SIGNAL = 1; //  input signal
		public static int INDEX_DUAL_RX = 2; // status
		public static int INDEX_CHANNEL_AILERON = 5; // aileron
		public static int INDEX_CHANNEL_ELEVATOR = 6; //elevator
		public static int INDEX_CHANNEL_PITCH = 7; // pitch
		public static int INDEX_CHANNEL_TAIL = 8; // rudder
		public static int INDEX_CHANNEL_THROTTLE = 9; // throttle
		/// <summary>
		/// Head gyro is 10 and tail gyro is 11, so the declaration order here does not follow index
		/// order.
		/// </summary>
		public static int INDEX_CHANNEL_TAIL_GYRO = 11; // gyro tail
		public static int INDEX_CHANNEL_HEAD_GYRO = 10; // gyro head
		public static int INDEX_CHANNEL_HORIZON = 4; // horizon
		public static int INDEX_CHANNEL_AUX = 12; // aux

		// Fail Safe
		public static int INDEX_FAILSAFE_PITCH = 27; // fail safe pitch
		public static int INDEX_FAILSAFE_THROTTLE = 29; // fail safe throttle
		public static int INDEX_FAILSAFE_HORIZON = 24; // fail safe horizon
		public static int INDEX_FAILSAFE_AUX = 32; // fail safe aux

		/// <summary>
		/// Has no initializer and so is 0, just before aileron at 1; the diagnosis indexes
		/// therefore run from 0 to 7.
		/// </summary>
		public static int INDEX_DIAGNOSIS_HORIZON;
		public static int INDEX_DIAGNOSIS_AILERON = 1;
		public static int INDEX_DIAGNOSIS_ELEVATOR = 2;
		public static int INDEX_DIAGNOSIS_PITCH = 3;
		public static int INDEX_DIAGNOSIS_TAIL = 4;
		public static int INDEX_DIAGNOSIS_THROTTLE = 5;
		public static int INDEX_DIAGNOSIS_HEAD_GYRO = 6;
		public static int INDEX_DIAGNOSIS_TAIL_GYRO = 7;

		// Setup Swash
		public static int INDEX_DEADBAND = 35; // deadband

		/// <summary>
		/// Head servos 1 to 4 take consecutive indexes 54–57, and the tail servo skips 58 to sit at
		/// 59.
		/// </summary>
		public static int INDEX_HEAD_SERVO1 = 54; // head servo 1
		public static int INDEX_HEAD_SERVO2 = 55; // head servo 2
		public static int INDEX_HEAD_SERVO3 = 56; // head servo 3
		public static int INDEX_HEAD_SERVO4 = 57; // head servo 4
		public static int INDEX_TAIL_SERVO = 59;  // tail servo


		public static int INDEX_SERVO_TRAVEL_AILERON = 65; // LR (Aileron) servo travel
		public static int INDEX_SERVO_TRAVEL_ELEVATOR = 66; // FR (Elevator) servo travel
		public static int INDEX_SERVO_TRAVEL_PITCH = 67; // PN (Pitch) servo travel

		public static int INDEX_PITCH_OFFSET = 70; // pitch limit head
		public static int INDEX_DIRECTION_REVERSE = 46; // direction of swash
		public static int INDEX_TAIL_TRAVEL_POS = 68; // tail travel +
		public static int INDEX_TAIL_TRAVEL_NEG = 69; // tail travel -
		public static int INDEX_SWASH_TYPE = 40; // swash type
		public static int INDEX_SERVO_REVERSE = 47; // servo direction
		public static int INDEX_SWASHPLATE_ROTATION = 43; // set direction of swash


		// Bank 1
		public static int INDEX_BANK1_RATIO_AILERON_ELEVATOR = 141;
		/// <summary>
		/// Every bank field repeats with a stride of 40. For example, head bypass is 151/191/231,
		/// tail gain is 122/162/202, and proportional hardness is 133/173/213. A new bank field
		/// should follow the same offset.
		/// </summary>
		public static int INDEX_BANK1_HEAD_BYPASS = 151; // head response
		public static int INDEX_BANK1_HEAD_AGILITY = 140;
		public static int INDEX_BANK1_HEAD_DECAY_CLIP = 148;
		public static int INDEX_BANK1_HEAD_DECAY = 147;
		public static int INDEX_BANK1_HEAD_NICKFILTER = 159; // Nick Filter

		public static int INDEX_BANK1_TAIL_GAIN = 122;
		public static int INDEX_BANK1_TAIL_AGILITY = 123; // tail brightness agility
		public static int INDEX_BANK1_TAIL_DELAY = 124; // tail response
		public static int INDEX_BANK1_REVO_MIX = 130; // nickcompensation
		public static int INDEX_BANK1_TAIL_P_GAIN = 126; // tail P Gain
		public static int INDEX_BANK1_TAIL_D_GAIN = 127; // tail D Gain

		// Bank 2
		public static int INDEX_BANK2_RATIO_AILERON_ELEVATOR = 181;
		public static int INDEX_BANK2_HEAD_BYPASS = 191; // head response
		public static int INDEX_BANK2_HEAD_AGILITY = 180;
		public static int INDEX_BANK2_HEAD_DECAY_CLIP = 188;
		public static int INDEX_BANK2_HEAD_DECAY = 187;
		public static int INDEX_BANK2_HEAD_NICKFILTER = 199; // Nick Filter

		public static int INDEX_BANK2_TAIL_GAIN = 162; // tail brightness
		public static int INDEX_BANK2_TAIL_AGILITY = 163; // tail brightness agility
		public static int INDEX_BANK2_TAIL_DELAY = 164; // tail response
		public static int INDEX_BANK2_REVO_MIX = 170; // nickcompensation
		public static int INDEX_BANK2_TAIL_P_GAIN = 166; // tail P Gain
		public static int INDEX_BANK2_TAIL_D_GAIN = 167; // tail D Gain

		// Bank 3
		public static int INDEX_BANK3_HEAD_GAIN = 99;

		/// <summary>
		/// The bank 3 head gain above, at 99, is the one bank value outside the 40-step pattern,
		/// and it has no bank 1 or bank 2 counterpart.
		/// </summary>
		public static int INDEX_BANK3_RATIO_AILERON_ELEVATOR = 221;
		public static int INDEX_BANK3_HEAD_BYPASS = 231; // head response
		public static int INDEX_BANK3_HEAD_AGILITY = 220;
		public static int INDEX_BANK3_HEAD_DECAY_CLIP = 228;
		public static int INDEX_BANK3_HEAD_DECAY = 227;
		public static int INDEX_BANK3_HEAD_NICKFILTER = 239; // Nick Filter

		public static int INDEX_BANK3_TAIL_GAIN = 202; // tail brightness
		public static int INDEX_BANK3_TAIL_AGILITY = 203; // tail brightness agility
		public static int INDEX_BANK3_TAIL_DELAY = 204; // tail response
		public static int INDEX_BANK3_REVO_MIX = 210; // nickcompensation
		public static int INDEX_BANK3_TAIL_P_GAIN = 206; // tail P Gain
		public static int INDEX_BANK3_TAIL_D_GAIN = 207; // tail D Gain

		// Helpflags
		public static int INDEX_HELPFLAGS_POS = 101;

		// Rescue Mode
		public static int INDEX_RESCUE_MODUS = 110;
		public static int INDEX_RESCUE_CLIMB_RATE = 112;

		// Manual Override
		public static int INDEX_MANUAL_OVERRIDE = 103;

		// Governor
		public static int INDEX_GOVERNOR_MODE = 115;
		/// <summary>
		/// The governor parameters occupy 115–118; ramp-up (118) is declared before RPM start
		/// (117).
		/// </summary>
		public static int INDEX_GOVERNOR_DELAY = 116;
		public static int INDEX_RAMP_UP = 118;
		public static int INDEX_RPM_START = 117;

		/// <summary>
		/// Throttle maximum and stop sit at 108 and 109, just below the rescue mode index 110.
		/// </summary>
		public static int INDEX_CHANNEL_GAS_MAXIMUM = 108;
		public static int INDEX_CHANNEL_GAS_STOP = 109;

		public static int INDEX_BANK1_PROPORTIONAL_HARDNESS = 133;
		public static int INDEX_BANK1_INTEGRAL_HARDNESS = 134;

		public static int INDEX_BANK2_PROPORTIONAL_HARDNESS = 173;
		public static int INDEX_BANK2_INTEGRAL_HARDNESS = 174;

		public static int INDEX_BANK3_PROPORTIONAL_HARDNESS = 213;
		public static int INDEX_BANK3_INTEGRAL_HARDNESS = 214;

		public static int INDEX_VIBRATION_RESULT = 246;
		#endregion

		/// <summary>
		/// Maximum device ID length in characters, equal to the sixteen device-ID indexes above.
		/// </summary>
		private const int MAX_LENGTH_DEVICE_ID = 16;

		public AxonAdapter () {
		}

		/// <summary>
		/// Each call returns a new model, and bd32Array must point to a bd32_t whose address stays
		/// fixed for the whole call. Gyro availability is read before all other sections.
		/// </summary>
		unsafe public AxonModel GetModelFromBDProcess (NativeMethods.bd32_t *bd32Array) {
			AxonModel axonModel = new AxonModel ();

			// general / dashboard
			this.UpdateGyroAvailabilityValues (axonModel, bd32Array);
			this.UpdateDashboardValues (axonModel, bd32Array);
			this.UpdateTxRxValues (axonModel, bd32Array);

			// Channel Assignment / Pilot Window
			this.UpdateDiagnosisValues (axonModel, bd32Array);

			// Channel Assignment / Servo Setup
			this.UpdateServoValues (axonModel, bd32Array);

			// Channel Assignment / Swash Setup
			this.UpdateSwashValues (axonModel, bd32Array);

			// Bank 1
			this.UpdateHeadTailBank1Values (axonModel, bd32Array);

			// Bank 2
			this.UpdateHeadTailBank2Values (axonModel, bd32Array);

			// Bank 3
			this.UpdateHeadTailBank3Values (axonModel, bd32Array);

			// Advanced
			this.UpdateHorizonValues (axonModel, bd32Array);
			this.UpdateGovernorValues (axonModel, bd32Array);
			this.UpdateVibrationAnalysisValues (axonModel, bd32Array);

			// Set last, so the model is flagged initialized only after every reader above has
			// returned without throwing.
			axonModel.IsInitialized = true;
			return axonModel;
		}

		/// <summary>
		/// Reads only the pitch, throttle, horizon and aux failsafe values into an existing model.
		/// GetModelFromBDProcess does not call this, so callers that need failsafe data must call
		/// it separately.
		/// </summary>
		unsafe public void UpdateFailsafeValues (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {
			this.UpdateFailsafePitchFromBDProcess (axonModel, bd32Array);
			this.UpdateFailsafeThrottleFromBDProcess (axonModel, bd32Array);
			this.UpdateFailsafeHorizonFromBDProcess (axonModel, bd32Array);
			this.UpdateFailsafeAuxFromBDProcess (axonModel, bd32Array);
		}

		/// <summary>
		/// Writes in a fixed order: dashboard, transmitter/receiver, servo, swash, banks 1–3,
		/// horizon, governor. Gyro availability, diagnosis, vibration and failsafe values are read
		/// elsewhere in this class but have no writer here.
		/// </summary>
		unsafe public void WriteToBDProcessFromModel (AxonModel axonModel, NativeMethods.bd32_t *bd32Array) {

			this.WriteDashboardValuesToBDProcess (axonModel, bd32Array);
			this.WriteTxRxValuesToBDPRocess (axonModel, bd32Array);

			this.WriteServoValuesToBDProcess (axonModel, bd32Array);
			this.WriteSwashValuesToBDProcess (axonModel, bd32Array);

			this.WriteHeadTailBank1ValuesToBDProcess (axonModel, bd32Array);
			this.WriteHeadTailBank2ValuesToBDProcess (axonModel, bd32Array);
			this.WriteHeadTailBank3ValuesToBDProcess (axonModel, bd32Array);

			this.WriteHorizonValuesToBDProcess (axonModel, bd32Array);
			this.WriteGovernorValuesToBDProcess (axonModel, bd32Array);

			// Cleared only after all writers return; if one throws, the model stays dirty.
			axonModel.IsDirty = false;
		}
	}

	/// <summary>
	/// Interop declarations for the bdengine native library and the memory layout it exchanges.
	/// </summary>
	public class NativeMethods {
		public enum SETUPSTATE {
			SETUPSTATE_NONE = 0,
			SETUPSTATE_SERVONEUTRAL = 1,
			SETUPSTATE_NOCLIP = 2
		};

		/// <summary>
		/// Takes a COM port number and a raw pointer, so the bd32_t passed in must be a local or
		/// pinned with fixed for the duration of the native call.
		/// </summary>
		[DllImport("bdengine", EntryPoint="BD32_PROCESS")]
		unsafe public static extern int BD32_PROCESS(int comport, bd32_t *bd32);

		/// <summary>
		/// Pack=1 removes all padding so field offsets match the native layout exactly; reordering,
		/// resizing or adding a field shifts every later member, including csdata and debug.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public unsafe struct bd32_t {
			public uint engine_control;
			public uint engine_status;
			public uint engine_download;
			/// <summary>
			/// Fixed buffers are inline arrays, so hexfile adds 129 bytes directly to the struct
			/// instead of a reference.
			/// </summary>
			public fixed sbyte hexfile[129];

			public uint setup; // statusAtBundle
			public uint command; // statusDashBoard
			/// <summary>
			/// Unsafe fixed-buffer access is not bounds-checked, so indexes into ee must stay
			/// within 0–511.
			/// </summary>
			public fixed sbyte ee[512]; // eeprom_dump

			/// <summary>
			/// Nested structs are embedded by value, so their packed sizes become part of bd32_t's
			/// layout.
			/// </summary>
			public cs_t csdata;
			public dbgch_t debug;
		};

		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public unsafe struct cs_t {
			public ushort setup_state; // update progress: 0=none, 1= start, 2=ok
			public ushort article_revision;
			public uint article_type;

			public uint device_serial;
			public sbyte device_type;
			public sbyte bad_updates;
			/// <summary>
			/// Removing dummy1 or dummy2 would shift every following field and break the match with
			/// the native layout.
			/// </summary>
			public ushort dummy1;
			public fixed uint password[8];

			/// <summary>
			/// RenveTorProcess reads bit 0 of this value as the connection flag and bit 1 as the
			/// firmware-update flag.
			/// </summary>
			public uint device_status;
			public ushort bdv_acks_missed;
			public ushort bdv_naks_received;
			public ushort bdv_naks_sent;
			public ushort dummy2;

			public fixed uint cpu_unique_id[3];
			public uint cpu_id_code;

			public ushort bootloader_version;
			public ushort firmware_version;
			public ushort bd32app_version;
			public ushort parameter_version;

			public fixed sbyte rc_channels[17];
			public fixed sbyte rc_achsis[3];
			public uint startup_state;
			public uint failflags;
			public uint channel_reg;

			public fixed sbyte calib_data[256];
		};

		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public unsafe struct dbgch_t {
			public fixed sbyte address[20];
			/// <summary>
			/// Together with address this holds twenty slots; the twenty floats alone take 80
			/// inline bytes.
			/// </summary>
			public fixed float value[20];
		}
	}
}
