/*
 * Each test runs the StartM scene in a fresh App; most scripts begin with App.Connect to reach a
 * connected device, and SeedEeprom takes index and value pairs that preset the device memory
 * before the run. Asserts read the show snapshots in order, then the device memory through
 * Eeprom(). Runs of one App share the device memory and the PlayerPrefs.txt in DataDir, so a
 * second Run sees what the first one saved or wrote.
 */
using System.IO;
using RenveTor;
using Xunit;

/// <summary>
/// The mobile program (scene StartM) against the simulated device, driven by the player's commands.
/// </summary>
public class MobileAppTests
{
	[Fact]
	public void ScansChoosesAndConnectsToAnAxon()
	{
		using (var app = new App()) {
			// Before the scan there is no reconnect button; after it Device1 lists its address and
			// connectButton stays disabled until a device is toggled; shows[3], 3 seconds on, has
			// the Axon buttons and logo.
			string[] shows = App.Shows(app.Run("StartM", "wait 1\nshow\ntap buttonScan\nwait 1.5\nshow\ntoggle Device1\ntap connectButton\nshow\nwait 3\nshow\n"));
			Assert.Contains("text textDeviceName: CONNECT A DEVICE", shows[0]);
			Assert.DoesNotContain("buttonReconnect", shows[0]);
			Assert.Contains("text Device1: RenveTor 00:11:22:33:44:55", shows[1]);
			Assert.Contains("button connectButton: disabled", shows[1]);
			Assert.Contains("text textDeviceName: CONNECTING", shows[2]);
			Assert.Contains("button buttonExpert: interactable", shows[3]);
			Assert.Contains("button buttonSetupWizard: interactable", shows[3]);
			Assert.Contains("text AxonLogoText: Axon", shows[3]);
			Assert.DoesNotContain("CortexLogoText", shows[3]);
		}
	}

	[Theory]
	[InlineData("STANDIN_BLE_LE=0", "BLUETOOTH LE IS NOT SUPPORTED")]
	[InlineData("STANDIN_DEVICE_FIRMWARE=1999", "FIRMWARE UPDATE ON A PC REQUIRED")]
	[InlineData("STANDIN_DEVICE_APP_VERSION=2", "PLEASE UPDATE THIS APP")]
	public void StartScreenSaysWhatKeepsTheDeviceFromUse(string setting, string text)
	{
		using (var app = new App()) {
			// With Bluetooth LE off no connection can start, so that case only waits; the others
			// connect first and must stop on the start screen without the expert button.
			string output = app.Run("StartM", (setting.StartsWith("STANDIN_BLE") ? "wait 1\n" : App.Connect) + "show\n", setting);
			string show = App.Shows(output)[0];
			Assert.Contains("text textDeviceName: " + text, show);
			Assert.DoesNotContain("button buttonExpert", show);
		}
	}

	[Fact]
	public void DashboardShowsTheDeviceAndAppliesPresetsToIt()
	{
		using (var app = new App()) {
			// Model size 2 and flight style 1 are seeded; a dropdown shows as its index, then its
			// label.
			app.SeedEeprom(AxonAdapter.INDEX_MODEL_SIZE, 2, AxonAdapter.INDEX_FLIGHT_STYLE, 1);
			// Choosing style 2 opens the preset confirmation; applying closes it and shows
			// Syncing, and 1.5 seconds later the text is gone and the preset is in the device.
			string[] shows = App.Shows(app.Run("StartM", App.Connect + "tap buttonExpert\nwait 0.5\nshow\nselect dropdownFlightStyle 2\nshow\ntap buttonPresetApply\nwait 0.2\nshow\nwait 1.5\nshow\n"));
			Assert.Contains("dropdown dropdownModelSize: 2 Large", shows[0]);
			Assert.Contains("dropdown dropdownFlightStyle: 1 Normal", shows[0]);
			Assert.Contains("panel PresetConfirmationM", shows[1]);
			Assert.DoesNotContain("panel PresetConfirmationM", shows[2]);
			Assert.Contains("text syncingText: Syncing", shows[2]);
			Assert.DoesNotContain("syncingText", shows[3]);
			sbyte[] ee = app.Eeprom();
			Assert.Equal(2, ee[AxonAdapter.INDEX_FLIGHT_STYLE]);
			// With size 2 (Large) and style 2 the preset sets both values to 60.
			Assert.Equal(60, ee[AxonAdapter.INDEX_BANK1_TAIL_GAIN]);
			Assert.Equal(60, ee[AxonAdapter.INDEX_BANK3_HEAD_AGILITY]);

			// Second run on the same device: style 2 is still stored, and with model size 0 the
			// tail gain preset becomes 54.
			app.Run("StartM", App.Connect + "tap buttonExpert\nselect dropdownModelSize 0\ntap buttonPresetApply\nwait 1.5\n");
			Assert.Equal(54, app.Eeprom()[AxonAdapter.INDEX_BANK1_TAIL_GAIN]);
		}
	}

	[Fact]
	public void CancellingAPresetRestoresTheOldValuesWithoutAskingAgain()
	{
		using (var app = new App()) {
			app.SeedEeprom(AxonAdapter.INDEX_FLIGHT_STYLE, 1, AxonAdapter.INDEX_BANK1_TAIL_GAIN, 7);
			// Cancelling must put the dropdown back to 1 Normal without opening the confirmation
			// again, and must leave both seeded bytes as they were.
			string[] shows = App.Shows(app.Run("StartM", App.Connect + "tap buttonExpert\nselect dropdownFlightStyle 0\nwait 0.2\ntap buttonPresetCancel\nwait 1.5\nshow\n"));
			Assert.Contains("dropdown dropdownFlightStyle: 1 Normal", shows[0]);
			Assert.DoesNotContain("panel PresetConfirmationM", shows[0]);
			Assert.Equal(1, app.Eeprom()[AxonAdapter.INDEX_FLIGHT_STYLE]);
			Assert.Equal(7, app.Eeprom()[AxonAdapter.INDEX_BANK1_TAIL_GAIN]);
		}
	}

	[Fact]
	public void SavedSlotLoadsBackAfterARestart()
	{
		using (var app = new App()) {
			app.SeedEeprom(AxonAdapter.INDEX_FLIGHT_STYLE, 1, AxonAdapter.INDEX_BANK2_TAIL_GAIN, 33);
			// Saves the device into slot 2 named My setup, then applies the style 2 preset, which
			// turns the tail gain from 33 into 54.
			app.Run("StartM", App.Connect + "tap buttonExpert\ntap buttonOpenNavi\ntap buttonSave\ntype saveSlot2InputField My setup\ntoggle saveSlot2Toggle\ntap buttonSaveSlot\n"
				+ "select dropdownFlightStyle 2\ntap buttonPresetApply\nwait 1.5\n");
			Assert.Equal(54, app.Eeprom()[AxonAdapter.INDEX_BANK2_TAIL_GAIN]);

			// After a restart the load screen lists only saved slots, with slot 2 selected;
			// loading it writes 33 and style 1 back.
			string[] shows = App.Shows(app.Run("StartM", App.Connect + "tap buttonExpert\ntap buttonOpenNavi\ntap buttonLoad\nshow\ntap buttonLoadSlot\nwait 1.5\nshow\n"));
			Assert.Contains("toggle loadSlot2Toggle: on", shows[0]);
			Assert.Contains("text loadSlot2Text: My setup", shows[0]);
			Assert.DoesNotContain("loadSlot1Toggle", shows[0]);
			Assert.Contains("dropdown dropdownFlightStyle: 1 Normal", shows[1]);
			Assert.Equal(33, app.Eeprom()[AxonAdapter.INDEX_BANK2_TAIL_GAIN]);
			Assert.Equal(1, app.Eeprom()[AxonAdapter.INDEX_FLIGHT_STYLE]);
		}
	}

	[Fact]
	public void SlotTooNewForThisAppIsRejected()
	{
		using (var app = new App()) {
			app.SeedEeprom(AxonAdapter.INDEX_FLASH_VERSION, 5, AxonAdapter.INDEX_BANK2_TAIL_GAIN, 33);
			sbyte[] before = app.Eeprom();
			// PlayerPrefs.txt holds type, key and value split by tabs; this stores a slot 1 config
			// whose FlashVersion 6 is above the device's 5.
			File.WriteAllText(Path.Combine(app.DataDir, "PlayerPrefs.txt"),
				"string\t" + PlayerPrefsConstants.AXON_SAVED_CONFIG + "1\t<AxonModel><FlashVersion>6</FlashVersion><Bank2TailGain>50</Bank2TailGain></AxonModel>\n");
			string show = App.Shows(app.Run("StartM", App.Connect + "tap buttonExpert\ntap buttonOpenNavi\ntap buttonLoad\ntap buttonLoadSlot\nwait 1.5\nshow\n"))[0];
			Assert.Contains("panel InformationPopupM", show);
			Assert.Contains("text textInformation: This app is too old for these settings.", show);
			// The rejection must leave every byte of the device memory unchanged.
			Assert.Equal(before, app.Eeprom());
		}
	}

	[Fact]
	public void ResetBringsTheDefaultsBackAndReconnects()
	{
		using (var app = new App()) {
			// Both seeded bytes are nonzero, so the all-zero check proves the reset cleared them;
			// shows[0] comes mid-reset, shows[1] after reconnecting.
			app.SeedEeprom(AxonAdapter.INDEX_FLIGHT_STYLE, 2, AxonAdapter.INDEX_GOVERNOR_MODE, 3);
			string[] shows = App.Shows(app.Run("StartM", App.Connect + "tap buttonExpert\ntap buttonOpenNavi\ntap buttonReset\ntap buttonResetYes\nwait 0.5\nshow\nwait 8\nshow\n"));
			Assert.Contains("text textDeviceName: RESETTING DEVICE", shows[0]);
			Assert.All(app.Eeprom(), value => Assert.Equal(0, value));
			Assert.Contains("button buttonExpert: interactable", shows[1]);
		}
	}

	[Fact]
	public void MenusAndSwipesShowTheScreens()
	{
		using (var app = new App()) {
			// A swipe of -400 moves to the transmitter screen and 400 back to the dashboard; the
			// governor button opens its screen with NaviM still shown.
			string[] shows = App.Shows(app.Run("StartM", App.Connect + "tap buttonExpert\nswipe -400\nwait 0.3\nshow\nswipe 400\nwait 0.3\nshow\ntap buttonGovernor\nshow\n"));
			Assert.Contains("panel TxRxM", shows[0]);
			Assert.Contains("text headline: TRANSMITTER", shows[0]);
			Assert.Contains("panel DashboardM", shows[1]);
			Assert.Contains("panel GovernorM", shows[2]);
			Assert.Contains("panel NaviM", shows[2]);
		}
	}

	[Fact]
	public void OnlyTheShownNavigationBarActsOnASwipe()
	{
		using (var app = new App()) {
			// With this device type the Cortex screens come up and NaviM stays hidden; one swipe
			// must log dragged left exactly once, so the hidden bar does not act as well.
			string output = app.Run("StartM", App.Connect + "tap buttonExpert\nswipe -400\nwait 0.3\nshow\n", "STANDIN_DEVICE_TYPE=31");
			string show = App.Shows(output)[0];
			Assert.Contains("panel CortexChannelAssignmentM", show);
			Assert.Contains("text cortexHeadline: CHANNEL ASSIGNMENT", show);
			Assert.DoesNotContain("panel NaviM", show);
			Assert.Single(output.Split('\n'), line => line == "dragged left");
			Assert.Equal("", app.Errors);
		}
	}

	[Fact]
	public void ReconnectAfterAPauseUsesTheSameAddress()
	{
		using (var app = new App()) {
			// pause and resume send the app back to StartM with a reconnect button, which must
			// connect again within 3 seconds.
			string output = app.Run("StartM", App.Connect + "tap buttonExpert\npause\nresume\nwait 0.5\nshow\ntap buttonReconnect\nwait 3\nshow\n");
			string[] shows = App.Shows(output);
			Assert.Contains("panel StartM", shows[0]);
			Assert.Contains("button buttonReconnect: interactable", shows[0]);
			// Only the output after the pause log is searched, so the first connection's log
			// cannot satisfy the check; if that log were absent, IndexOf would give -1 and
			// Substring would throw, failing the test.
			Assert.Contains("IsConnecting:TrueAppController.instance.SelectedMacAddress '00:11:22:33:44:55", output.Substring(output.IndexOf("onApplicationPause")));
			Assert.Contains("button buttonExpert: interactable", shows[1]);
		}
	}

	[Fact]
	public void CortexCopiesTheSelectedBankIntoTheOther()
	{
		using (var app = new App()) {
			// Seeds bank 2 of the aileron mode and gain and of the pitch stick priority, plus a
			// bank 1 aileron gain of 5 to tell the banks apart.
			app.SeedEeprom(CortexAdapter.INDEX_AILERON_BANK2_GYRO_MODE, 2, CortexAdapter.INDEX_AILERON_BANK2_GYRO_GAIN, 70,
				CortexAdapter.INDEX_PITCH_BANK2_STICK_PRIORITY, 30, CortexAdapter.INDEX_AILERON_BANK1_GYRO_GAIN, 5);
			// shows[0] must lack the setup wizard and show the Cortex logo; bank 1 is selected at
			// first with gain 5 and a copy to bank 2; choosing bank 2 disables its button, flips
			// the copy label and shows 70 and Hold.
			string[] shows = App.Shows(app.Run("StartM", App.Connect + "show\ntap buttonExpert\ntap cortexButtonAileronElevatorPitch\nshow\ntap buttonBank2\nshow\ntap buttonCopyBank\nwait 1.5\n",
				"STANDIN_DEVICE_TYPE=10"));
			Assert.DoesNotContain("buttonSetupWizard", shows[0]);
			Assert.Contains("text CortexLogoText: Cortex", shows[0]);
			Assert.Contains("panel CortexNaviM", shows[1]);
			Assert.Contains("text aileronGyroGainValue: 5", shows[1]);
			Assert.Contains("text textCopyToBank2: Copy to bank 2", shows[1]);
			Assert.Contains("button buttonBank2: disabled", shows[2]);
			Assert.Contains("button buttonBank1: interactable", shows[2]);
			Assert.Contains("text textCopyToBank1: Copy to bank 1", shows[2]);
			Assert.DoesNotContain("textCopyToBank2", shows[2]);
			Assert.Contains("text aileronGyroGainValue: 70", shows[2]);
			Assert.Contains("dropdown aileronGyroMode: 2 Hold", shows[2]);
			// The copy writes bank 2's mode, gain and stick priority into bank 1.
			sbyte[] ee = app.Eeprom();
			Assert.Equal(70, ee[CortexAdapter.INDEX_AILERON_BANK1_GYRO_GAIN]);
			Assert.Equal(2, ee[CortexAdapter.INDEX_AILERON_BANK1_GYRO_MODE]);
			Assert.Equal(30, ee[CortexAdapter.INDEX_PITCH_BANK1_STICK_PRIORITY]);
		}
	}

	[Fact]
	public void CortexSlotLoadsBackTheSavedBanks()
	{
		using (var app = new App()) {
			// Saves a slot with elevator gains 11 and 22, copies bank 2 over bank 1 so bank 1
			// shows 22, then loads the slot, which must put 11 back into bank 1.
			app.SeedEeprom(CortexAdapter.INDEX_ELEVATOR_BANK1_GYRO_GAIN, 11, CortexAdapter.INDEX_ELEVATOR_BANK2_GYRO_GAIN, 22);
			string[] shows = App.Shows(app.Run("StartM", App.Connect + "tap buttonExpert\ntap cortexButtonOpenNavi\ntap cortexButtonSave\ntap buttonSaveSlot\n"
				+ "tap cortexButtonAileronElevatorPitch\ntap buttonBank2\ntap buttonCopyBank\ntap buttonBank1\nshow\n"
				+ "tap cortexButtonOpenNavi\ntap cortexButtonLoad\ntap buttonLoadSlot\nwait 1.5\nshow\n", "STANDIN_DEVICE_TYPE=10"));
			Assert.Contains("text elevatorGyroGainValue: 22", shows[0]);
			Assert.Contains("panel CortexDashboardM", shows[1]);
			Assert.Equal(11, app.Eeprom()[CortexAdapter.INDEX_ELEVATOR_BANK1_GYRO_GAIN]);
		}
	}

	[Fact]
	public void LanguageFollowsTheSystemAndTheQaSwitcher()
	{
		using (var app = new App()) {
			// German is the system language at start; LeftControl and L open the QA switcher
			// listing fr-FR, the gui command picks it, and French must also reach the dashboard
			// dropdown after connecting.
			string[] shows = App.Shows(app.Run("StartM", "wait 1\nshow\nkey LeftControl L\nwait 0.2\nshow\ngui fr-FR\nwait 0.2\nshow\n" + App.Connect + "tap buttonExpert\nshow\n",
				"STANDIN_LANGUAGE=German"));
			Assert.Contains("text textDeviceName: GERÄT VERBINDEN", shows[0]);
			Assert.Contains("text buttonScanLabel: Suchen", shows[0]);
			Assert.Contains("gui fr-FR", shows[1]);
			Assert.Contains("text textDeviceName: CONNECTEZ UN APPAREIL", shows[2]);
			Assert.Contains("text buttonScanLabel: Rechercher", shows[2]);
			Assert.Contains("dropdown dropdownModelSize: 0 Petit", shows[3]);
		}
	}

	[Fact]
	public void StoredLanguageWinsAtTheNextStart()
	{
		using (var app = new App()) {
			// A stored PredefinedLanguage of fr-FR must beat the German system language.
			File.WriteAllText(Path.Combine(app.DataDir, "PlayerPrefs.txt"), "string\tPredefinedLanguage\tfr-FR\n");
			string show = App.Shows(app.Run("StartM", "wait 1\nshow\n", "STANDIN_LANGUAGE=German"))[0];
			Assert.Contains("text textDeviceName: CONNECTEZ UN APPAREIL", show);
		}
	}
}
