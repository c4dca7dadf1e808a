/*
 * Each test builds a zeroed bd32_t on the stack, sets chosen bytes of its ee buffer and csdata
 * fields, and hands its address to AxonAdapter or CortexAdapter. The asserts pin how raw signed
 * bytes become model fields and enums, and how a changed model is written back into the same
 * struct. The status theory instead writes RenveTorProcess.BD32_ARRAY, a static that every test in
 * the process sees.
 */
using RenveTor;
using Xunit;

/// <summary>
/// The adapters between the models and the engine's shared struct, and the status bits the
/// connection rests on.
/// </summary>
public unsafe class AdapterTests
{
	[Fact]
	public void AxonAdapterReadsTheDeviceAndWritesChangesBack()
	{
		var bd32 = new NativeMethods.bd32_t();
		bd32.ee[AxonAdapter.INDEX_DEVICE_ID_CHAR_1] = (sbyte)'H';
		bd32.ee[AxonAdapter.INDEX_DEVICE_ID_CHAR_1 + 1] = (sbyte)'i';
		// Channel 3 must read as a head gyro present, and the untouched tail channel, 0, as none.
		bd32.ee[AxonAdapter.INDEX_CHANNEL_HEAD_GYRO] = 3;
		bd32.ee[AxonAdapter.INDEX_FLIGHT_STYLE] = 2;
		// Bytes are signed: -5 must come back as -5, not 251.
		bd32.ee[AxonAdapter.INDEX_BANK3_INTEGRAL_HARDNESS] = -5;
		// Diagnosis values are read from rc_channels, not from ee.
		bd32.csdata.rc_channels[AxonAdapter.INDEX_DIAGNOSIS_TAIL] = 17;
		bd32.csdata.bd32app_version = 4;
		var adapter = new AxonAdapter();
		AxonModel model = adapter.GetModelFromBDProcess(&bd32);

		Assert.True(model.IsInitialized);
		Assert.Equal("Hi", model.DeviceId);
		Assert.True(model.IsHeadGyroAvailable);
		Assert.False(model.IsTailGyroAvailable);
		Assert.Equal(AxonModel.AxonFlightStyle.SPORT, model.FlightStyle);
		Assert.Equal(-5, model.Bank3IntegralHardness);
		Assert.Equal(17, model.DiagnosisTail);
		Assert.Equal(4, model.MinimalMajorSoftwareVersion);

		// Cleared first, so the assert below proves the setters themselves mark the model dirty,
		// and the write-back must clear it again.
		model.IsDirty = false;
		model.Bank2TailDGain = 9;
		// Writing "A" over "Hi" must zero the second byte, as the assert on +1 checks.
		model.DeviceId = "A";
		// FlashVersion is set on the model, but its byte in ee must stay 0.
		model.FlashVersion = 3;
		Assert.True(model.IsDirty);
		adapter.WriteToBDProcessFromModel(model, &bd32);
		Assert.False(model.IsDirty);
		Assert.Equal(9, bd32.ee[AxonAdapter.INDEX_BANK2_TAIL_D_GAIN]);
		Assert.Equal((sbyte)'A', bd32.ee[AxonAdapter.INDEX_DEVICE_ID_CHAR_1]);
		Assert.Equal(0, bd32.ee[AxonAdapter.INDEX_DEVICE_ID_CHAR_1 + 1]);
		Assert.Equal(0, bd32.ee[AxonAdapter.INDEX_FLASH_VERSION]);
	}

	[Fact]
	public void CortexAdapterMapsModesSignalsAndChannelGains()
	{
		var bd32 = new NativeMethods.bd32_t();
		// The stored 3 must read as HOLD; after the write-back the same, unchanged mode is stored
		// as 2, as asserted below.
		bd32.ee[CortexAdapter.INDEX_PITCH_BANK2_GYRO_MODE] = 3;
		bd32.ee[CortexAdapter.INDEX_SERVOTYPE] = 2;
		// Only the input signal is stored, yet the model's OutputSignal must follow it; likewise
		// setting InputSignal to SRXL must write SRXL's output value at INDEX_OUTPUT_SIGNAL.
		bd32.ee[CortexAdapter.INDEX_INPUT_SIGNAL] = (sbyte)CortexModel.CortexInputSignal.JR_DMSS;
		// Per-channel gains sit at BEGIN plus the channel index; channel 9 is checked in both
		// directions.
		bd32.ee[CortexAdapter.INDEX_BANK2_CHANNEL_GYRO_GAIN_BEGIN + 9] = 44;
		bd32.csdata.rc_channels[CortexAdapter.INDEX_DIAGNOSIS_GYRO] = -20;
		var adapter = new CortexAdapter();
		CortexModel model = adapter.GetModelFromBDProcess(&bd32);

		Assert.Equal(CortexModel.CortexGyroMode.HOLD, model.PitchBank2GyroMode);
		Assert.Equal(CortexModel.CortexServoType.DIGITAL2_200HZ, model.ServoType);
		Assert.Equal(CortexModel.CortexOutputSignal.JR_DMSS, model.OutputSignal);
		Assert.Equal(44, model.Bank2ChannelGyroGain[9]);
		Assert.Equal(-20, model.DiagnosisGyro);

		model.ServoType = CortexModel.CortexServoType.DIGITAL3_333HZ;
		model.InputSignal = CortexModel.CortexInputSignal.SRXL;
		model.Bank2ChannelGyroGain[9] = 45;
		adapter.WriteToBDProcessFromModel(model, &bd32);
		Assert.Equal(2, bd32.ee[CortexAdapter.INDEX_PITCH_BANK2_GYRO_MODE]);
		Assert.Equal(3, bd32.ee[CortexAdapter.INDEX_SERVOTYPE]);
		Assert.Equal((sbyte)CortexModel.CortexOutputSignal.SRXL, bd32.ee[CortexAdapter.INDEX_OUTPUT_SIGNAL]);
		Assert.Equal(45, bd32.ee[CortexAdapter.INDEX_BANK2_CHANNEL_GYRO_GAIN_BEGIN + 9]);
	}

	[Fact]
	public void MergingALoadedModelKeepsWhatOnlyTheDeviceReports()
	{
		var bd32 = new NativeMethods.bd32_t();
		bd32.ee[AxonAdapter.INDEX_VIBRATION_RESULT] = 8;
		bd32.ee[AxonAdapter.INDEX_CHANNEL_TAIL_GYRO] = 1;
		bd32.csdata.rc_channels[AxonAdapter.INDEX_DIAGNOSIS_PITCH] = 12;
		AxonModel axon = new AxonAdapter().GetModelFromBDProcess(&bd32);
		axon.IsDirty = false;
		// The loaded gain 50 must win, while the device-only vibration, diagnosis and tail gyro
		// availability stay, although the loaded model's tail channel is 0; the merge marks the
		// model dirty.
		axon.mergeModel(new AxonModel { Bank1TailGain = 50, ChannelTailGyro = 0 });
		Assert.Equal(50, axon.Bank1TailGain);
		Assert.Equal(8, axon.VibrationResult);
		Assert.Equal(12, axon.DiagnosisPitch);
		Assert.True(axon.IsTailGyroAvailable);
		Assert.True(axon.IsDirty);

		// The same struct, still holding the Axon bytes, is read as a Cortex model; only the
		// rudder diagnosis is checked to survive the merge.
		bd32.csdata.rc_channels[CortexAdapter.INDEX_DIAGNOSIS_RUDDER] = 6;
		CortexModel cortex = new CortexAdapter().GetModelFromBDProcess(&bd32);
		cortex.mergeModel(new CortexModel { ChannelB = 4 });
		Assert.Equal(4, cortex.ChannelB);
		Assert.Equal(6, cortex.DiagnosisRudder);
	}

	/// <summary>
	/// Status 0 must read as not connected and as a stuck update; 3 must read as connected and not
	/// stuck.
	/// </summary>
	[Theory]
	[InlineData(0u, false, true)]
	[InlineData(3u, true, false)]
	public void DeviceStatusBitsTellConnectedAndStuck(uint deviceStatus, bool connected, bool stuck)
	{
		// BD32_ARRAY is static, so Reset runs afterwards to keep this status out of later tests.
		RenveTorProcess.BD32_ARRAY.csdata.device_status = deviceStatus;
		Assert.Equal(connected, RenveTorProcess.CheckIfDeviceConnected());
		Assert.Equal(stuck, RenveTorProcess.IsFirmwareUpdateStuck());
		RenveTorProcess.Reset();
	}
}
