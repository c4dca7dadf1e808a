/*
 * Holds each Axon setting as a property whose setter goes through Set. Set stores a value that
 * differs from the field and raises IsDirty, and an equal value leaves both alone. AxonAdapter's
 * Update methods fill the model through these setters, and its Write methods read the values back
 * into the device buffer. The [XmlIgnore] attribute splits the members: flags and device reports
 * carry it, and the rest form the saved file. mergeModel uses that same split through reflection,
 * so a new property's attribute alone decides whether it is saved and merged.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace RenveTor {
	/// <summary>
	/// The Axon's settings as AxonAdapter reads them from the device and writes them back. Setting a
	/// device value to a new value marks the model dirty, and AppController writes a dirty model to
	/// the device. What the device only reports is [XmlIgnore], so a saved file holds the settings.
	/// </summary>
	public class AxonModel {
		// device codes from 0
		public enum AxonModelSize { SMALL, MEDIUM, LARGE }
		/// <summary>
		/// These numeric codes also index PresetValues.PRESETS and match the dashboard dropdowns'
		/// positions; for example, LARGE with SPORT selects PRESETS[2][2]. Reordering the members
		/// changes all three meanings.
		/// </summary>
		public enum AxonFlightStyle { BEGINNER, NORMAL, SPORT }

		/// <summary>
		/// Set raises this flag, and nothing in this class lowers it.
		/// </summary>
		[XmlIgnore] public bool IsDirty { get; set; }
		/// <summary>
		/// Nothing in this class reads or writes IsInitialized; it is a plain flag kept out of
		/// saved files.
		/// </summary>
		[XmlIgnore] public bool IsInitialized { get; set; }
		// the values before a size or style change, which the preset confirmation's cancel restores
		[XmlIgnore] public AxonModelSize OldModelSize { get; set; }
		/// <summary>
		/// DashboardController.ChangeModelSizeAndFlightStyle fills both Old values just before it
		/// changes ModelSize and FlightStyle.
		/// </summary>
		[XmlIgnore] public AxonFlightStyle OldFlightStyle { get; set; }

		// read only from the device
		[XmlIgnore] public int MinimalMajorSoftwareVersion { get; set; }
		/// <summary>
		/// These are plain auto properties, unlike the settings below, so assigning them never
		/// marks the model dirty.
		/// </summary>
		[XmlIgnore] public bool IsHeadGyroAvailable { get; set; }
		[XmlIgnore] public bool IsTailGyroAvailable { get; set; }
		/// <summary>
		/// Filled from csdata.rc_channels by AxonAdapter.UpdateDiagnosisValues, not from ee.
		/// </summary>
		[XmlIgnore] public int DiagnosisHorizon { get; set; }
		[XmlIgnore] public int DiagnosisAileron { get; set; }
		[XmlIgnore] public int DiagnosisElevator { get; set; }
		[XmlIgnore] public int DiagnosisPitch { get; set; }
		[XmlIgnore] public int DiagnosisTail { get; set; }
		[XmlIgnore] public int DiagnosisThrottle { get; set; }
		[XmlIgnore] public int DiagnosisHeadGyro { get; set; }
		[XmlIgnore] public int DiagnosisTailGyro { get; set; }
		[XmlIgnore] public int VibrationResult { get; set; }

		// dashboard
		private AxonModelSize modelSize; public AxonModelSize ModelSize { get => modelSize; set => Set (ref modelSize, value); }
		/// <summary>
		/// ModelSize and FlightStyle are set by the dashboard, by PresetValues.Set and by reads
		/// from the device. A changed value marks the model dirty whichever of these sets it.
		/// </summary>
		private AxonFlightStyle flightStyle; public AxonFlightStyle FlightStyle { get => flightStyle; set => Set (ref flightStyle, value); }
		/// <summary>
		/// SetupWizardStep is a setting like the rest: it is saved, merged and written back to the
		/// device.
		/// </summary>
		private int setupWizardStep; public int SetupWizardStep { get => setupWizardStep; set => Set (ref setupWizardStep, value); }
		/// <summary>
		/// FlashVersion has no [XmlIgnore], so unlike MinimalMajorSoftwareVersion it is saved and
		/// mergeModel copies it.
		/// </summary>
		private int flashVersion; public int FlashVersion { get => flashVersion; set => Set (ref flashVersion, value); }
		private int mountingOrientation; public int MountingOrientation { get => mountingOrientation; set => Set (ref mountingOrientation, value); }
		private int rotationDirection; public int RotationDirection { get => rotationDirection; set => Set (ref rotationDirection, value); }
		/// <summary>
		/// Starts as the empty string, so this setter leaves a fresh model clean when the device
		/// reports an empty id. Assigning null counts as a change and marks the model dirty, and
		/// the device write treats null as empty.
		/// </summary>
		private string deviceId = string.Empty; public string DeviceId { get => deviceId; set => Set (ref deviceId, value); }

		// TxRx
		private int inputSignal; public int InputSignal { get => inputSignal; set => Set (ref inputSignal, value); }
		private int dualRx; public int DualRx { get => dualRx; set => Set (ref dualRx, value); }
		private int channelAileron; public int ChannelAileron { get => channelAileron; set => Set (ref channelAileron, value); }
		private int channelElevator; public int ChannelElevator { get => channelElevator; set => Set (ref channelElevator, value); }
		private int channelPitch; public int ChannelPitch { get => channelPitch; set => Set (ref channelPitch, value); }
		private int channelTail; public int ChannelTail { get => channelTail; set => Set (ref channelTail, value); }
		private int channelThrottle; public int ChannelThrottle { get => channelThrottle; set => Set (ref channelThrottle, value); }
		private int channelTailGyro; public int ChannelTailGyro { get => channelTailGyro; set => Set (ref channelTailGyro, value); }
		private int channelHeadGyro; public int ChannelHeadGyro { get => channelHeadGyro; set => Set (ref channelHeadGyro, value); }
		private int channelHorizon; public int ChannelHorizon { get => channelHorizon; set => Set (ref channelHorizon, value); }
		private int channelAux; public int ChannelAux { get => channelAux; set => Set (ref channelAux, value); }

		// failsafe
		private int failsafePitch; public int FailsafePitch { get => failsafePitch; set => Set (ref failsafePitch, value); }
		private int failsafeThrottle; public int FailsafeThrottle { get => failsafeThrottle; set => Set (ref failsafeThrottle, value); }
		private int failsafeHorizon; public int FailsafeHorizon { get => failsafeHorizon; set => Set (ref failsafeHorizon, value); }
		private int failsafeAux; public int FailsafeAux { get => failsafeAux; set => Set (ref failsafeAux, value); }

		// servos
		private int servotypeHead; public int ServotypeHead { get => servotypeHead; set => Set (ref servotypeHead, value); }
		private int servotypeTail; public int ServotypeTail { get => servotypeTail; set => Set (ref servotypeTail, value); }
		private int headServo1; public int HeadServo1 { get => headServo1; set => Set (ref headServo1, value); }
		private int headServo2; public int HeadServo2 { get => headServo2; set => Set (ref headServo2, value); }
		private int headServo3; public int HeadServo3 { get => headServo3; set => Set (ref headServo3, value); }
		private int headServo4; public int HeadServo4 { get => headServo4; set => Set (ref headServo4, value); }
		private int tailServo; public int TailServo { get => tailServo; set => Set (ref tailServo, value); }

		// swash
		private int deadband; public int Deadband { get => deadband; set => Set (ref deadband, value); }
		private int servoTravelAileron; public int ServoTravelAileron { get => servoTravelAileron; set => Set (ref servoTravelAileron, value); }
		private int servoTravelElevator; public int ServoTravelElevator { get => servoTravelElevator; set => Set (ref servoTravelElevator, value); }
		private int servoTravelPitch; public int ServoTravelPitch { get => servoTravelPitch; set => Set (ref servoTravelPitch, value); }
		private int pitchOffset; public int PitchOffset { get => pitchOffset; set => Set (ref pitchOffset, value); }
		private int directionReverse; public int DirectionReverse { get => directionReverse; set => Set (ref directionReverse, value); }
		private int tailTravelPos; public int TailTravelPos { get => tailTravelPos; set => Set (ref tailTravelPos, value); }
		private int tailTravelNeg; public int TailTravelNeg { get => tailTravelNeg; set => Set (ref tailTravelNeg, value); }
		private int swashType; public int SwashType { get => swashType; set => Set (ref swashType, value); }
		private int servoReverse; public int ServoReverse { get => servoReverse; set => Set (ref servoReverse, value); }
		private int swashplateRotation; public int SwashplateRotation { get => swashplateRotation; set => Set (ref swashplateRotation, value); }

		// bank 1
		private int bank1RatioAileronElevator; public int Bank1RatioAileronElevator { get => bank1RatioAileronElevator; set => Set (ref bank1RatioAileronElevator, value); }
		/// <summary>
		/// Bank 1 and bank 2 have the same fourteen settings.
		/// </summary>
		private int bank1HeadBypass; public int Bank1HeadBypass { get => bank1HeadBypass; set => Set (ref bank1HeadBypass, value); }
		private int bank1HeadAgility; public int Bank1HeadAgility { get => bank1HeadAgility; set => Set (ref bank1HeadAgility, value); }
		private int bank1HeadDecayClip; public int Bank1HeadDecayClip { get => bank1HeadDecayClip; set => Set (ref bank1HeadDecayClip, value); }
		private int bank1HeadDecay; public int Bank1HeadDecay { get => bank1HeadDecay; set => Set (ref bank1HeadDecay, value); }
		private int bank1HeadNickfilter; public int Bank1HeadNickfilter { get => bank1HeadNickfilter; set => Set (ref bank1HeadNickfilter, value); }
		private int bank1TailGain; public int Bank1TailGain { get => bank1TailGain; set => Set (ref bank1TailGain, value); }
		private int bank1TailAgility; public int Bank1TailAgility { get => bank1TailAgility; set => Set (ref bank1TailAgility, value); }
		private int bank1TailDelay; public int Bank1TailDelay { get => bank1TailDelay; set => Set (ref bank1TailDelay, value); }
		private int bank1RevoMix; public int Bank1RevoMix { get => bank1RevoMix; set => Set (ref bank1RevoMix, value); }
		private int bank1TailPGain; public int Bank1TailPGain { get => bank1TailPGain; set => Set (ref bank1TailPGain, value); }
		private int bank1TailDGain; public int Bank1TailDGain { get => bank1TailDGain; set => Set (ref bank1TailDGain, value); }
		private int bank1ProportionalHardness; public int Bank1ProportionalHardness { get => bank1ProportionalHardness; set => Set (ref bank1ProportionalHardness, value); }
		private int bank1IntegralHardness; public int Bank1IntegralHardness { get => bank1IntegralHardness; set => Set (ref bank1IntegralHardness, value); }

		// bank 2
		private int bank2RatioAileronElevator; public int Bank2RatioAileronElevator { get => bank2RatioAileronElevator; set => Set (ref bank2RatioAileronElevator, value); }
		private int bank2HeadBypass; public int Bank2HeadBypass { get => bank2HeadBypass; set => Set (ref bank2HeadBypass, value); }
		private int bank2HeadAgility; public int Bank2HeadAgility { get => bank2HeadAgility; set => Set (ref bank2HeadAgility, value); }
		private int bank2HeadDecayClip; public int Bank2HeadDecayClip { get => bank2HeadDecayClip; set => Set (ref bank2HeadDecayClip, value); }
		private int bank2HeadDecay; public int Bank2HeadDecay { get => bank2HeadDecay; set => Set (ref bank2HeadDecay, value); }
		private int bank2HeadNickfilter; public int Bank2HeadNickfilter { get => bank2HeadNickfilter; set => Set (ref bank2HeadNickfilter, value); }
		private int bank2TailGain; public int Bank2TailGain { get => bank2TailGain; set => Set (ref bank2TailGain, value); }
		private int bank2TailAgility; public int Bank2TailAgility { get => bank2TailAgility; set => Set (ref bank2TailAgility, value); }
		private int bank2TailDelay; public int Bank2TailDelay { get => bank2TailDelay; set => Set (ref bank2TailDelay, value); }
		private int bank2RevoMix; public int Bank2RevoMix { get => bank2RevoMix; set => Set (ref bank2RevoMix, value); }
		private int bank2TailPGain; public int Bank2TailPGain { get => bank2TailPGain; set => Set (ref bank2TailPGain, value); }
		private int bank2TailDGain; public int Bank2TailDGain { get => bank2TailDGain; set => Set (ref bank2TailDGain, value); }
		private int bank2ProportionalHardness; public int Bank2ProportionalHardness { get => bank2ProportionalHardness; set => Set (ref bank2ProportionalHardness, value); }
		private int bank2IntegralHardness; public int Bank2IntegralHardness { get => bank2IntegralHardness; set => Set (ref bank2IntegralHardness, value); }

		// bank 3
		private int bank3HeadGain; public int Bank3HeadGain { get => bank3HeadGain; set => Set (ref bank3HeadGain, value); }
		/// <summary>
		/// Bank3HeadGain, above, is the only head gain in the model; AxonAdapter reads and writes
		/// it at INDEX_BANK3_HEAD_GAIN.
		/// </summary>
		private int bank3RatioAileronElevator; public int Bank3RatioAileronElevator { get => bank3RatioAileronElevator; set => Set (ref bank3RatioAileronElevator, value); }
		private int bank3HeadBypass; public int Bank3HeadBypass { get => bank3HeadBypass; set => Set (ref bank3HeadBypass, value); }
		private int bank3HeadAgility; public int Bank3HeadAgility { get => bank3HeadAgility; set => Set (ref bank3HeadAgility, value); }
		private int bank3HeadDecayClip; public int Bank3HeadDecayClip { get => bank3HeadDecayClip; set => Set (ref bank3HeadDecayClip, value); }
		private int bank3HeadDecay; public int Bank3HeadDecay { get => bank3HeadDecay; set => Set (ref bank3HeadDecay, value); }
		private int bank3HeadNickfilter; public int Bank3HeadNickfilter { get => bank3HeadNickfilter; set => Set (ref bank3HeadNickfilter, value); }
		private int bank3TailGain; public int Bank3TailGain { get => bank3TailGain; set => Set (ref bank3TailGain, value); }
		private int bank3TailAgility; public int Bank3TailAgility { get => bank3TailAgility; set => Set (ref bank3TailAgility, value); }
		private int bank3TailDelay; public int Bank3TailDelay { get => bank3TailDelay; set => Set (ref bank3TailDelay, value); }
		private int bank3RevoMix; public int Bank3RevoMix { get => bank3RevoMix; set => Set (ref bank3RevoMix, value); }
		private int bank3TailPGain; public int Bank3TailPGain { get => bank3TailPGain; set => Set (ref bank3TailPGain, value); }
		private int bank3TailDGain; public int Bank3TailDGain { get => bank3TailDGain; set => Set (ref bank3TailDGain, value); }
		private int bank3ProportionalHardness; public int Bank3ProportionalHardness { get => bank3ProportionalHardness; set => Set (ref bank3ProportionalHardness, value); }
		private int bank3IntegralHardness; public int Bank3IntegralHardness { get => bank3IntegralHardness; set => Set (ref bank3IntegralHardness, value); }

		// horizon
		private int helpflagsPos; public int HelpflagsPos { get => helpflagsPos; set => Set (ref helpflagsPos, value); }
		private int rescueModus; public int RescueModus { get => rescueModus; set => Set (ref rescueModus, value); }
		private int rescueClimbRate; public int RescueClimbRate { get => rescueClimbRate; set => Set (ref rescueClimbRate, value); }
		private int manualOverride; public int ManualOverride { get => manualOverride; set => Set (ref manualOverride, value); }

		// governor
		private int governorMode; public int GovernorMode { get => governorMode; set => Set (ref governorMode, value); }
		private int governorDelay; public int GovernorDelay { get => governorDelay; set => Set (ref governorDelay, value); }
		private int rampUp; public int RampUp { get => rampUp; set => Set (ref rampUp, value); }
		private int rpmStart; public int RpmStart { get => rpmStart; set => Set (ref rpmStart, value); }
		private int channelGasMaximum; public int ChannelGasMaximum { get => channelGasMaximum; set => Set (ref channelGasMaximum, value); }
		private int channelGasStop; public int ChannelGasStop { get => channelGasStop; set => Set (ref channelGasStop, value); }

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to create the instance it
		/// deserializes into. Deserializing calls each setter, so the loaded instance can itself be
		/// dirty, but mergeModel does not carry that flag over, because IsDirty is [XmlIgnore].
		/// </summary>
		public AxonModel () {
		}

		/// <summary>
		/// EqualityComparer&lt;T&gt;.Default compares ints and enums by value and strings by
		/// content, so assigning the same text in a new string object changes nothing. For example,
		/// if ModelSize is MEDIUM, assigning MEDIUM leaves IsDirty as it was, and assigning LARGE
		/// stores it and sets IsDirty to true.
		/// </summary>
		private void Set<T> (ref T field, T value) {
			if (!EqualityComparer<T>.Default.Equals (field, value)) {
				field = value;
				// IsDirty stays true even if a later assignment restores the old value, because
				// Set does not keep the value the model had when it was last clean.
				IsDirty = true;
			}
		}

		/// <summary>
		/// Copies the settings of a loaded model into this instance, so references to it held
		/// elsewhere stay valid: every serialized property. What the device only reports, and the
		/// flags, are [XmlIgnore] and stay as they are. A changed value leaves this model dirty.
		/// </summary>
		public void mergeModel (AxonModel loaded) {
			// Type.GetProperties() with no arguments yields the public properties in no guaranteed
			// order. Order does not matter here, because each setter touches only its own field
			// and IsDirty.
			foreach (PropertyInfo property in typeof(AxonModel).GetProperties ()) {
				// The attribute test is the only filter, so each public property without
				// [XmlIgnore] needs both a public getter and a public setter for this copy to
				// work.
				if (!Attribute.IsDefined (property, typeof(XmlIgnoreAttribute))) {
					// The value goes through the setter and so through Set. If loaded differs only
					// in FlightStyle, say SPORT against NORMAL, only that field changes and
					// IsDirty becomes true; an identical loaded model leaves IsDirty untouched.
					property.SetValue (this, property.GetValue (loaded, null), null);
				}
			}
		}
	}
}
