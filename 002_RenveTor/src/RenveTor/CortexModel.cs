using System.Xml.Serialization;

namespace RenveTor {
	/// <summary>
	/// The Cortex's settings, one property per CortexAdapter INDEX_* parameter, XML-serializable for
	/// the save slots. Setting a device value marks the model dirty, so AppController writes it back.
	/// What the device only reports (diagnosis, MinimalMajorSoftwareVersion) is set by the adapter
	/// alone, is not saved and is kept by mergeModel.
	/// </summary>
	public class CortexModel {
		public enum CortexInputSignal { NO_SIGNAL, FUTABA_S_BUS, GRAUPNER_SUM_D, HITEC_S_BUS, JETI_EX, JR_DMSS, JR_X_BUS_A, JR_X_BUS_B, PPM_SUM, PWM_SINGLE_CHANNEL, SPEKTRUM_SAT, SRXL }
		public enum CortexOutputSignal { NO_SIGNAL, FUTABA_S_BUS, GRAUPNER_SUM_D, HITEC_S_BUS, JETI_EX, JR_DMSS, JR_X_BUS_A, JR_X_BUS_B, PPM_SUM, PWM_SINGLE_CHANNEL, SPEKTRUM_SAT, SRXL }
		public enum CortexGyroMode { OFF, NORM, HOLD }
		public enum CortexServoType { ANALOG_55HZ, DIGITAL1_166HZ, DIGITAL2_200HZ, DIGITAL3_333HZ }

		[XmlIgnore] public bool IsDirty { get; set; }
		[XmlIgnore] public bool IsInitialized { get; set; }
		[XmlIgnore] public int MinimalMajorSoftwareVersion { get; internal set; }
		[XmlIgnore] public int DiagnosisAileron { get; internal set; }
		[XmlIgnore] public int DiagnosisElevator { get; internal set; }
		[XmlIgnore] public int DiagnosisRudder { get; internal set; }
		[XmlIgnore] public int DiagnosisGyro { get; internal set; }

		private void Set<T> (ref T field, T value) {
			field = value;
			IsDirty = true;
		}

		// dashboard
		private CortexServoType servoType;
		private int mountingOrientation, flashVersion;
		private string deviceId = "";
		public CortexServoType ServoType { get => servoType; set => Set(ref servoType, value); }
		public int MountingOrientation { get => mountingOrientation; set => Set(ref mountingOrientation, value); }
		public int FlashVersion { get => flashVersion; set => Set(ref flashVersion, value); }
		public string DeviceId { get => deviceId; set => Set(ref deviceId, value); }

		// channel assignment
		private CortexInputSignal inputSignal;
		private CortexOutputSignal outputSignal;
		private int dualRx, extraFailsafe;
		private int channelA, channelB, channelC, channelD, channelE, channelF, channelA7, channelThrottle, channelOutput2, channelGyro;
		private int failsafeChannelA, failsafeChannelB, failsafeChannelC, failsafeChannelD, failsafeChannelE, failsafeChannelF,
			failsafeChannelA7, failsafeChannelThrottle, failsafeChannelOutput2, failsafeChannelGyro;
		public CortexInputSignal InputSignal { get => inputSignal; set => Set(ref inputSignal, value); }
		public CortexOutputSignal OutputSignal { get => outputSignal; set => Set(ref outputSignal, value); }
		public int DualRx { get => dualRx; set => Set(ref dualRx, value); }
		public int ExtraFailsafe { get => extraFailsafe; set => Set(ref extraFailsafe, value); }
		public int ChannelA { get => channelA; set => Set(ref channelA, value); }
		public int ChannelB { get => channelB; set => Set(ref channelB, value); }
		public int ChannelC { get => channelC; set => Set(ref channelC, value); }
		public int ChannelD { get => channelD; set => Set(ref channelD, value); }
		public int ChannelE { get => channelE; set => Set(ref channelE, value); }
		public int ChannelF { get => channelF; set => Set(ref channelF, value); }
		public int ChannelA7 { get => channelA7; set => Set(ref channelA7, value); }
		public int ChannelThrottle { get => channelThrottle; set => Set(ref channelThrottle, value); }
		public int ChannelOutput2 { get => channelOutput2; set => Set(ref channelOutput2, value); }
		public int ChannelGyro { get => channelGyro; set => Set(ref channelGyro, value); }
		public int FailsafeChannelA { get => failsafeChannelA; set => Set(ref failsafeChannelA, value); }
		public int FailsafeChannelB { get => failsafeChannelB; set => Set(ref failsafeChannelB, value); }
		public int FailsafeChannelC { get => failsafeChannelC; set => Set(ref failsafeChannelC, value); }
		public int FailsafeChannelD { get => failsafeChannelD; set => Set(ref failsafeChannelD, value); }
		public int FailsafeChannelE { get => failsafeChannelE; set => Set(ref failsafeChannelE, value); }
		public int FailsafeChannelF { get => failsafeChannelF; set => Set(ref failsafeChannelF, value); }
		public int FailsafeChannelA7 { get => failsafeChannelA7; set => Set(ref failsafeChannelA7, value); }
		public int FailsafeChannelThrottle { get => failsafeChannelThrottle; set => Set(ref failsafeChannelThrottle, value); }
		public int FailsafeChannelOutput2 { get => failsafeChannelOutput2; set => Set(ref failsafeChannelOutput2, value); }
		public int FailsafeChannelGyro { get => failsafeChannelGyro; set => Set(ref failsafeChannelGyro, value); }

		// aileron, elevator and pitch of banks 1 and 2
		private CortexGyroMode aileronBank1GyroMode, elevatorBank1GyroMode, pitchBank1GyroMode,
			aileronBank2GyroMode, elevatorBank2GyroMode, pitchBank2GyroMode;
		private int aileronBank1StickPriority, aileronBank1LockInCharacteristics, aileronBank1GyroGain, deadbandAileronBank1,
			elevatorBank1StickPriority, elevatorBank1LockInCharacteristics, elevatorBank1GyroGain, deadbandElevatorBank1,
			pitchBank1StickPriority, pitchBank1LockInCharacteristics, pitchBank1GyroGain, deadbandPitchBank1,
			aileronBank2StickPriority, aileronBank2LockInCharacteristics, aileronBank2GyroGain, deadbandAileronBank2,
			elevatorBank2StickPriority, elevatorBank2LockInCharacteristics, elevatorBank2GyroGain, deadbandElevatorBank2,
			pitchBank2StickPriority, pitchBank2LockInCharacteristics, pitchBank2GyroGain, deadbandPitchBank2;
		public CortexGyroMode AileronBank1GyroMode { get => aileronBank1GyroMode; set => Set(ref aileronBank1GyroMode, value); }
		public int AileronBank1StickPriority { get => aileronBank1StickPriority; set => Set(ref aileronBank1StickPriority, value); }
		public int AileronBank1LockInCharacteristics { get => aileronBank1LockInCharacteristics; set => Set(ref aileronBank1LockInCharacteristics, value); }
		public int AileronBank1GyroGain { get => aileronBank1GyroGain; set => Set(ref aileronBank1GyroGain, value); }
		public int DeadbandAileronBank1 { get => deadbandAileronBank1; set => Set(ref deadbandAileronBank1, value); }
		public CortexGyroMode ElevatorBank1GyroMode { get => elevatorBank1GyroMode; set => Set(ref elevatorBank1GyroMode, value); }
		public int ElevatorBank1StickPriority { get => elevatorBank1StickPriority; set => Set(ref elevatorBank1StickPriority, value); }
		public int ElevatorBank1LockInCharacteristics { get => elevatorBank1LockInCharacteristics; set => Set(ref elevatorBank1LockInCharacteristics, value); }
		public int ElevatorBank1GyroGain { get => elevatorBank1GyroGain; set => Set(ref elevatorBank1GyroGain, value); }
		public int DeadbandElevatorBank1 { get => deadbandElevatorBank1; set => Set(ref deadbandElevatorBank1, value); }
		public CortexGyroMode PitchBank1GyroMode { get => pitchBank1GyroMode; set => Set(ref pitchBank1GyroMode, value); }
		public int PitchBank1StickPriority { get => pitchBank1StickPriority; set => Set(ref pitchBank1StickPriority, value); }
		public int PitchBank1LockInCharacteristics { get => pitchBank1LockInCharacteristics; set => Set(ref pitchBank1LockInCharacteristics, value); }
		public int PitchBank1GyroGain { get => pitchBank1GyroGain; set => Set(ref pitchBank1GyroGain, value); }
		public int DeadbandPitchBank1 { get => deadbandPitchBank1; set => Set(ref deadbandPitchBank1, value); }
		public CortexGyroMode AileronBank2GyroMode { get => aileronBank2GyroMode; set => Set(ref aileronBank2GyroMode, value); }
		public int AileronBank2StickPriority { get => aileronBank2StickPriority; set => Set(ref aileronBank2StickPriority, value); }
		public int AileronBank2LockInCharacteristics { get => aileronBank2LockInCharacteristics; set => Set(ref aileronBank2LockInCharacteristics, value); }
		public int AileronBank2GyroGain { get => aileronBank2GyroGain; set => Set(ref aileronBank2GyroGain, value); }
		public int DeadbandAileronBank2 { get => deadbandAileronBank2; set => Set(ref deadbandAileronBank2, value); }
		public CortexGyroMode ElevatorBank2GyroMode { get => elevatorBank2GyroMode; set => Set(ref elevatorBank2GyroMode, value); }
		public int ElevatorBank2StickPriority { get => elevatorBank2StickPriority; set => Set(ref elevatorBank2StickPriority, value); }
		public int ElevatorBank2LockInCharacteristics { get => elevatorBank2LockInCharacteristics; set => Set(ref elevatorBank2LockInCharacteristics, value); }
		public int ElevatorBank2GyroGain { get => elevatorBank2GyroGain; set => Set(ref elevatorBank2GyroGain, value); }
		public int DeadbandElevatorBank2 { get => deadbandElevatorBank2; set => Set(ref deadbandElevatorBank2, value); }
		public CortexGyroMode PitchBank2GyroMode { get => pitchBank2GyroMode; set => Set(ref pitchBank2GyroMode, value); }
		public int PitchBank2StickPriority { get => pitchBank2StickPriority; set => Set(ref pitchBank2StickPriority, value); }
		public int PitchBank2LockInCharacteristics { get => pitchBank2LockInCharacteristics; set => Set(ref pitchBank2LockInCharacteristics, value); }
		public int PitchBank2GyroGain { get => pitchBank2GyroGain; set => Set(ref pitchBank2GyroGain, value); }
		public int DeadbandPitchBank2 { get => deadbandPitchBank2; set => Set(ref deadbandPitchBank2, value); }

		/// <summary>
		/// Gyro gains of the ten channels, CHANNEL_A to CHANNEL_GYRO in that order. Only assigning
		/// the array marks the model dirty, not changing an element in place.
		/// </summary>
		private int[] bank1ChannelGyroGain = new int[10], bank2ChannelGyroGain = new int[10];
		public int[] Bank1ChannelGyroGain { get => bank1ChannelGyroGain; set => Set(ref bank1ChannelGyroGain, value); }
		public int[] Bank2ChannelGyroGain { get => bank2ChannelGyroGain; set => Set(ref bank2ChannelGyroGain, value); }

		/// <summary>
		/// Copies the loaded settings into this instance, so that references held elsewhere stay
		/// valid, and leaves it dirty so that they reach the device.
		/// </summary>
		public void mergeModel (CortexModel loaded) {
			ServoType = loaded.ServoType; MountingOrientation = loaded.MountingOrientation; FlashVersion = loaded.FlashVersion; DeviceId = loaded.DeviceId;

			InputSignal = loaded.InputSignal; OutputSignal = loaded.OutputSignal; DualRx = loaded.DualRx; ExtraFailsafe = loaded.ExtraFailsafe;
			ChannelA = loaded.ChannelA; ChannelB = loaded.ChannelB; ChannelC = loaded.ChannelC; ChannelD = loaded.ChannelD; ChannelE = loaded.ChannelE;
			ChannelF = loaded.ChannelF; ChannelA7 = loaded.ChannelA7; ChannelThrottle = loaded.ChannelThrottle; ChannelOutput2 = loaded.ChannelOutput2; ChannelGyro = loaded.ChannelGyro;
			FailsafeChannelA = loaded.FailsafeChannelA; FailsafeChannelB = loaded.FailsafeChannelB; FailsafeChannelC = loaded.FailsafeChannelC;
			FailsafeChannelD = loaded.FailsafeChannelD; FailsafeChannelE = loaded.FailsafeChannelE; FailsafeChannelF = loaded.FailsafeChannelF;
			FailsafeChannelA7 = loaded.FailsafeChannelA7; FailsafeChannelThrottle = loaded.FailsafeChannelThrottle;
			FailsafeChannelOutput2 = loaded.FailsafeChannelOutput2; FailsafeChannelGyro = loaded.FailsafeChannelGyro;

			AileronBank1GyroMode = loaded.AileronBank1GyroMode; AileronBank1StickPriority = loaded.AileronBank1StickPriority;
			AileronBank1LockInCharacteristics = loaded.AileronBank1LockInCharacteristics; AileronBank1GyroGain = loaded.AileronBank1GyroGain; DeadbandAileronBank1 = loaded.DeadbandAileronBank1;
			ElevatorBank1GyroMode = loaded.ElevatorBank1GyroMode; ElevatorBank1StickPriority = loaded.ElevatorBank1StickPriority;
			ElevatorBank1LockInCharacteristics = loaded.ElevatorBank1LockInCharacteristics; ElevatorBank1GyroGain = loaded.ElevatorBank1GyroGain; DeadbandElevatorBank1 = loaded.DeadbandElevatorBank1;
			PitchBank1GyroMode = loaded.PitchBank1GyroMode; PitchBank1StickPriority = loaded.PitchBank1StickPriority;
			PitchBank1LockInCharacteristics = loaded.PitchBank1LockInCharacteristics; PitchBank1GyroGain = loaded.PitchBank1GyroGain; DeadbandPitchBank1 = loaded.DeadbandPitchBank1;
			AileronBank2GyroMode = loaded.AileronBank2GyroMode; AileronBank2StickPriority = loaded.AileronBank2StickPriority;
			AileronBank2LockInCharacteristics = loaded.AileronBank2LockInCharacteristics; AileronBank2GyroGain = loaded.AileronBank2GyroGain; DeadbandAileronBank2 = loaded.DeadbandAileronBank2;
			ElevatorBank2GyroMode = loaded.ElevatorBank2GyroMode; ElevatorBank2StickPriority = loaded.ElevatorBank2StickPriority;
			ElevatorBank2LockInCharacteristics = loaded.ElevatorBank2LockInCharacteristics; ElevatorBank2GyroGain = loaded.ElevatorBank2GyroGain; DeadbandElevatorBank2 = loaded.DeadbandElevatorBank2;
			PitchBank2GyroMode = loaded.PitchBank2GyroMode; PitchBank2StickPriority = loaded.PitchBank2StickPriority;
			PitchBank2LockInCharacteristics = loaded.PitchBank2LockInCharacteristics; PitchBank2GyroGain = loaded.PitchBank2GyroGain; DeadbandPitchBank2 = loaded.DeadbandPitchBank2;

			Bank1ChannelGyroGain = (int[]) loaded.Bank1ChannelGyroGain.Clone();
			Bank2ChannelGyroGain = (int[]) loaded.Bank2ChannelGyroGain.Clone();
		}
	}
}
