/*
 * Holds each Cortex setting as a property backed by a private field, along with device readings
 * and two flags. Every setting stores through the private Set helper, which compares the new value
 * with the old one. On a real change it stores the value and raises IsDirty. The same dirty signal
 * therefore comes from the adapter's Update methods, from mergeModel and from any other caller.
 * Properties marked XmlIgnore are kept out of XML serialization and are skipped by mergeModel,
 * which copies the remaining properties from another instance by reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace RenveTor {
	/// <summary>
	/// The Cortex's settings as CortexAdapter reads them from the device and writes them back. Setting
	/// a device value to a new value marks the model dirty, and AppController writes a dirty model to
	/// the device. What the device only reports is [XmlIgnore], so a saved slot holds the settings.
	/// </summary>
	public class CortexModel {
		/// <summary>
		/// The input and output enums list the same twelve members in the same order, so like-named
		/// members share a number from 0 (NO_SIGNAL) to 11 (SRXL); the adapter stores these numbers
		/// directly, one signed byte each.
		/// </summary>
		public enum CortexInputSignal { NO_SIGNAL, FUTABA_S_BUS, GRAUPNER_SUM_D, HITEC_S_BUS, JETI_EX, JR_DMSS, JR_X_BUS_A, JR_X_BUS_B, PPM_SUM, PWM_SINGLE_CHANNEL, SPEKTRUM_SAT, SRXL }
		public enum CortexOutputSignal { NO_SIGNAL, FUTABA_S_BUS, GRAUPNER_SUM_D, HITEC_S_BUS, JETI_EX, JR_DMSS, JR_X_BUS_A, JR_X_BUS_B, PPM_SUM, PWM_SINGLE_CHANNEL, SPEKTRUM_SAT, SRXL }
		/// <summary>
		/// Gyro modes and servo types reach the device through the adapter's conversion helpers
		/// rather than a direct cast.
		/// </summary>
		public enum CortexGyroMode { OFF, NORM, HOLD }
		public enum CortexServoType { ANALOG_55HZ, DIGITAL1_166HZ, DIGITAL2_200HZ, DIGITAL3_333HZ }

		/// <summary>
		/// Among this class's members only Set raises it, and nothing here clears it. Being
		/// XmlIgnore, it is neither saved nor copied by mergeModel, so merging cannot lower it.
		/// </summary>
		[XmlIgnore] public bool IsDirty { get; set; }
		[XmlIgnore] public bool IsInitialized { get; set; }

		// read only from the device
		[XmlIgnore] public int MinimalMajorSoftwareVersion { get; set; }
		/// <summary>
		/// These readings are plain auto-properties without Set, so refreshing them never marks the
		/// model dirty.
		/// </summary>
		[XmlIgnore] public int DiagnosisAileron { get; set; }
		[XmlIgnore] public int DiagnosisElevator { get; set; }
		[XmlIgnore] public int DiagnosisRudder { get; set; }
		[XmlIgnore] public int DiagnosisGyro { get; set; }

		// dashboard
		private CortexServoType servoType; public CortexServoType ServoType { get => servoType; set => Set (ref servoType, value); }
		private int mountingOrientation; public int MountingOrientation { get => mountingOrientation; set => Set (ref mountingOrientation, value); }
		private int flashVersion; public int FlashVersion { get => flashVersion; set => Set (ref flashVersion, value); }
		/// <summary>
		/// Starts as a non-null empty string because the adapter reads its Length when it writes
		/// the ID.
		/// </summary>
		private string deviceId = string.Empty; public string DeviceId { get => deviceId; set => Set (ref deviceId, value); }

		// channel assignment
		private CortexInputSignal inputSignal; public CortexInputSignal InputSignal { get => inputSignal; set => Set (ref inputSignal, value); }
		/// <summary>
		/// The adapter recomputes this from InputSignal both when reading and before writing, so a
		/// value set here alone does not reach the device.
		/// </summary>
		private CortexOutputSignal outputSignal; public CortexOutputSignal OutputSignal { get => outputSignal; set => Set (ref outputSignal, value); }
		/// <summary>
		/// These are ints with no range limit here; the adapter keeps only the low byte, so 200
		/// would be stored as -56.
		/// </summary>
		private int dualRx; public int DualRx { get => dualRx; set => Set (ref dualRx, value); }
		private int extraFailsafe; public int ExtraFailsafe { get => extraFailsafe; set => Set (ref extraFailsafe, value); }
		private int channelA; public int ChannelA { get => channelA; set => Set (ref channelA, value); }
		private int channelB; public int ChannelB { get => channelB; set => Set (ref channelB, value); }
		private int channelC; public int ChannelC { get => channelC; set => Set (ref channelC, value); }
		private int channelD; public int ChannelD { get => channelD; set => Set (ref channelD, value); }
		private int channelE; public int ChannelE { get => channelE; set => Set (ref channelE, value); }
		private int channelF; public int ChannelF { get => channelF; set => Set (ref channelF, value); }
		private int channelA7; public int ChannelA7 { get => channelA7; set => Set (ref channelA7, value); }
		private int channelThrottle; public int ChannelThrottle { get => channelThrottle; set => Set (ref channelThrottle, value); }
		private int channelOutput2; public int ChannelOutput2 { get => channelOutput2; set => Set (ref channelOutput2, value); }
		private int channelGyro; public int ChannelGyro { get => channelGyro; set => Set (ref channelGyro, value); }
		private int failsafeChannelA; public int FailsafeChannelA { get => failsafeChannelA; set => Set (ref failsafeChannelA, value); }
		private int failsafeChannelB; public int FailsafeChannelB { get => failsafeChannelB; set => Set (ref failsafeChannelB, value); }
		private int failsafeChannelC; public int FailsafeChannelC { get => failsafeChannelC; set => Set (ref failsafeChannelC, value); }
		private int failsafeChannelD; public int FailsafeChannelD { get => failsafeChannelD; set => Set (ref failsafeChannelD, value); }
		private int failsafeChannelE; public int FailsafeChannelE { get => failsafeChannelE; set => Set (ref failsafeChannelE, value); }
		private int failsafeChannelF; public int FailsafeChannelF { get => failsafeChannelF; set => Set (ref failsafeChannelF, value); }
		private int failsafeChannelA7; public int FailsafeChannelA7 { get => failsafeChannelA7; set => Set (ref failsafeChannelA7, value); }
		private int failsafeChannelThrottle; public int FailsafeChannelThrottle { get => failsafeChannelThrottle; set => Set (ref failsafeChannelThrottle, value); }
		private int failsafeChannelOutput2; public int FailsafeChannelOutput2 { get => failsafeChannelOutput2; set => Set (ref failsafeChannelOutput2, value); }
		private int failsafeChannelGyro; public int FailsafeChannelGyro { get => failsafeChannelGyro; set => Set (ref failsafeChannelGyro, value); }

		// aileron, elevator and pitch of banks 1 and 2
		private CortexGyroMode aileronBank1GyroMode; public CortexGyroMode AileronBank1GyroMode { get => aileronBank1GyroMode; set => Set (ref aileronBank1GyroMode, value); }
		private int aileronBank1StickPriority; public int AileronBank1StickPriority { get => aileronBank1StickPriority; set => Set (ref aileronBank1StickPriority, value); }
		private int aileronBank1LockInCharacteristics; public int AileronBank1LockInCharacteristics { get => aileronBank1LockInCharacteristics; set => Set (ref aileronBank1LockInCharacteristics, value); }
		private int aileronBank1GyroGain; public int AileronBank1GyroGain { get => aileronBank1GyroGain; set => Set (ref aileronBank1GyroGain, value); }
		private int deadbandAileronBank1; public int DeadbandAileronBank1 { get => deadbandAileronBank1; set => Set (ref deadbandAileronBank1, value); }
		private CortexGyroMode elevatorBank1GyroMode; public CortexGyroMode ElevatorBank1GyroMode { get => elevatorBank1GyroMode; set => Set (ref elevatorBank1GyroMode, value); }
		private int elevatorBank1StickPriority; public int ElevatorBank1StickPriority { get => elevatorBank1StickPriority; set => Set (ref elevatorBank1StickPriority, value); }
		private int elevatorBank1LockInCharacteristics; public int ElevatorBank1LockInCharacteristics { get => elevatorBank1LockInCharacteristics; set => Set (ref elevatorBank1LockInCharacteristics, value); }
		private int elevatorBank1GyroGain; public int ElevatorBank1GyroGain { get => elevatorBank1GyroGain; set => Set (ref elevatorBank1GyroGain, value); }
		private int deadbandElevatorBank1; public int DeadbandElevatorBank1 { get => deadbandElevatorBank1; set => Set (ref deadbandElevatorBank1, value); }
		private CortexGyroMode pitchBank1GyroMode; public CortexGyroMode PitchBank1GyroMode { get => pitchBank1GyroMode; set => Set (ref pitchBank1GyroMode, value); }
		private int pitchBank1StickPriority; public int PitchBank1StickPriority { get => pitchBank1StickPriority; set => Set (ref pitchBank1StickPriority, value); }
		private int pitchBank1LockInCharacteristics; public int PitchBank1LockInCharacteristics { get => pitchBank1LockInCharacteristics; set => Set (ref pitchBank1LockInCharacteristics, value); }
		private int pitchBank1GyroGain; public int PitchBank1GyroGain { get => pitchBank1GyroGain; set => Set (ref pitchBank1GyroGain, value); }
		private int deadbandPitchBank1; public int DeadbandPitchBank1 { get => deadbandPitchBank1; set => Set (ref deadbandPitchBank1, value); }
		private CortexGyroMode aileronBank2GyroMode; public CortexGyroMode AileronBank2GyroMode { get => aileronBank2GyroMode; set => Set (ref aileronBank2GyroMode, value); }
		private int aileronBank2StickPriority; public int AileronBank2StickPriority { get => aileronBank2StickPriority; set => Set (ref aileronBank2StickPriority, value); }
		private int aileronBank2LockInCharacteristics; public int AileronBank2LockInCharacteristics { get => aileronBank2LockInCharacteristics; set => Set (ref aileronBank2LockInCharacteristics, value); }
		private int aileronBank2GyroGain; public int AileronBank2GyroGain { get => aileronBank2GyroGain; set => Set (ref aileronBank2GyroGain, value); }
		private int deadbandAileronBank2; public int DeadbandAileronBank2 { get => deadbandAileronBank2; set => Set (ref deadbandAileronBank2, value); }
		private CortexGyroMode elevatorBank2GyroMode; public CortexGyroMode ElevatorBank2GyroMode { get => elevatorBank2GyroMode; set => Set (ref elevatorBank2GyroMode, value); }
		private int elevatorBank2StickPriority; public int ElevatorBank2StickPriority { get => elevatorBank2StickPriority; set => Set (ref elevatorBank2StickPriority, value); }
		private int elevatorBank2LockInCharacteristics; public int ElevatorBank2LockInCharacteristics { get => elevatorBank2LockInCharacteristics; set => Set (ref elevatorBank2LockInCharacteristics, value); }
		private int elevatorBank2GyroGain; public int ElevatorBank2GyroGain { get => elevatorBank2GyroGain; set => Set (ref elevatorBank2GyroGain, value); }
		private int deadbandElevatorBank2; public int DeadbandElevatorBank2 { get => deadbandElevatorBank2; set => Set (ref deadbandElevatorBank2, value); }
		private CortexGyroMode pitchBank2GyroMode; public CortexGyroMode PitchBank2GyroMode { get => pitchBank2GyroMode; set => Set (ref pitchBank2GyroMode, value); }
		private int pitchBank2StickPriority; public int PitchBank2StickPriority { get => pitchBank2StickPriority; set => Set (ref pitchBank2StickPriority, value); }
		private int pitchBank2LockInCharacteristics; public int PitchBank2LockInCharacteristics { get => pitchBank2LockInCharacteristics; set => Set (ref pitchBank2LockInCharacteristics, value); }
		private int pitchBank2GyroGain; public int PitchBank2GyroGain { get => pitchBank2GyroGain; set => Set (ref pitchBank2GyroGain, value); }
		private int deadbandPitchBank2; public int DeadbandPitchBank2 { get => deadbandPitchBank2; set => Set (ref deadbandPitchBank2, value); }

		// gyro gains of the ten channels, CHANNEL_A to CHANNEL_GYRO in that order; only another array
		// marks the model dirty, not a change of an element in place
		private int[] bank1ChannelGyroGain = new int[10]; public int[] Bank1ChannelGyroGain { get => bank1ChannelGyroGain; set => Set (ref bank1ChannelGyroGain, value); }
		private int[] bank2ChannelGyroGain = new int[10]; public int[] Bank2ChannelGyroGain { get => bank2ChannelGyroGain; set => Set (ref bank2ChannelGyroGain, value); }

		/// <summary>
		/// EqualityComparer&lt;T&gt;.Default compares ints and enums by value and strings by
		/// content, but int[] by reference. Setting ChannelA from 3 to 3 leaves IsDirty alone,
		/// while assigning a new array with the same ten elements sets it.
		/// </summary>
		private void Set<T> (ref T field, T value) {
			if (!EqualityComparer<T>.Default.Equals (field, value)) {
				field = value;
				// IsDirty is only ever raised here, so setting a value back to its original keeps
				// the model dirty.
				IsDirty = true;
			}
		}

		/// <summary>
		/// Copies the settings of a loaded model into this instance, so references to it held
		/// elsewhere stay valid: every serialized property. What the device only reports, and the
		/// flags, are [XmlIgnore] and stay as they are. A changed value leaves this model dirty.
		/// </summary>
		public void mergeModel (CortexModel loaded) {
			// GetProperties without arguments returns the public properties, which include every
			// setting. Each copy goes through the property setter, so it passes through Set and
			// its dirty check rather than writing fields directly.
			foreach (PropertyInfo property in typeof(CortexModel).GetProperties ()) {
				// This test keeps IsDirty, IsInitialized, the diagnosis readings and
				// MinimalMajorSoftwareVersion out of the copy.
				if (!Attribute.IsDefined (property, typeof(XmlIgnoreAttribute))) {
					// Reference values are copied as references, so afterwards this model and
					// loaded share the same gain arrays. Arrays that are different objects mark
					// the model dirty even when their contents are equal. loaded must not be null,
					// because GetValue on a null target throws.
					property.SetValue (this, property.GetValue (loaded, null), null);
				}
			}
		}
	}
}
