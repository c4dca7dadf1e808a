/*
 * Most tests start a scene in a fresh App with a script of player commands and, optionally, a
 * STANDIN_ setting, then read App.Shows, whose n-th snapshot answers the n-th show command. Runs
 * of one App share the device and its files, so a second Run sees what the first one left. The
 * settings-file test instead builds the controllers directly.
 */
using System.IO;
using System.Linq;
using RenveTor;
using UnityEngine;
using Xunit;

/// <summary>
/// The desktop program (scene Start) and the Bluetooth test scene.
/// </summary>
public class DesktopAndBluetoothTestTests
{
	[Fact]
	public void DesktopRunsTheFlasherOnOldFirmware()
	{
		using (var app = new App()) {
			app.WorkingDirectory = app.Folder; // no default/ with the firmware images here
			// Old firmware with no images to flash must end in the failure popup, not in a
			// reported error.
			string show = App.Shows(app.Run("Start", "wait 4\nshow\n", "STANDIN_DEVICE_FIRMWARE=1999"))[0];
			Assert.Contains("panel InformationPopup", show);
			Assert.Contains("text textInformation: The firmware update failed.", show);
			Assert.Equal("", app.Errors);
			// The fix of a stuck update fails here too, and is not shown as done.
			show = App.Shows(app.Run("Start", "wait 9\nshow\n", "STANDIN_DEVICE_STUCK=1"))[0];
			Assert.DoesNotContain("panel InformationPopup", show);
			Assert.Equal("", app.Errors);
		}
	}

	[Fact]
	public void DesktopFlashesOldFirmwareAndTheNextStartConnects()
	{
		using (var app = new App()) {
			// The working directory keeps its default here, so the images are found: the first run
			// is on the update screen with no expert button.
			string show = App.Shows(app.Run("Start", "wait 3\nshow\n", "STANDIN_DEVICE_FIRMWARE=1999"))[0];
			Assert.Contains("text textDeviceName: FIRMWARE UPDATE", show);
			Assert.DoesNotContain("buttonExpert", show);
			// The second run uses the same setting yet must connect, so the flash done in the
			// first run carries over within this App.
			show = App.Shows(app.Run("Start", "wait 3\nshow\n", "STANDIN_DEVICE_FIRMWARE=1999"))[0];
			Assert.Contains("button buttonExpert: interactable", show);
		}
	}

	[Fact]
	public void DesktopFixesAStuckUpdateAndConnects()
	{
		using (var app = new App()) {
			string output = app.Run("Start", "wait 9\nshow\n", "STANDIN_DEVICE_STUCK=1");
			string show = App.Shows(output)[0];
			Assert.Contains("text textInformation: The firmware was updated.", show);
			Assert.Contains("button buttonExpert: interactable", show);
			// The fix must run exactly once, and the line RenveTor.AxonModel must follow it in the
			// output.
			Assert.Single(output.Split('\n'), line => line == "fixing stuck firmware");
			Assert.Contains("\nRenveTor.AxonModel\n", output);
		}
	}

	[Fact]
	public void DesktopResetAsksThenResetsAndReconnects()
	{
		using (var app = new App()) {
			// A nonzero byte is seeded, so the all-zero check below proves the reset cleared it.
			app.SeedEeprom(AxonAdapter.INDEX_FLIGHT_STYLE, 2);
			// The first visit answers No, so shows[0] has no confirmation; the second answers Yes,
			// shows[1] comes mid-reset and shows[2] after reconnecting, with one model line per
			// connection.
			string output = app.Run("Start", "wait 3\ntap buttonExpert\ntap buttonReset\ntap buttonResetNo\nwait 0.2\nshow\n"
				+ "tap buttonReset\ntap buttonResetYes\nwait 0.5\nshow\nwait 8\nshow\n");
			string[] shows = App.Shows(output);
			Assert.DoesNotContain("panel ResetConfirmation", shows[0]);
			Assert.Contains("text textDeviceName: RESETTING DEVICE", shows[1]);
			Assert.DoesNotContain("panel ResetConfirmation", shows[2]);
			Assert.Contains("button buttonExpert: interactable", shows[2]);
			Assert.Equal(2, output.Split('\n').Count(line => line == "RenveTor.AxonModel"));
			Assert.All(app.Eeprom(), value => Assert.Equal(0, value));
			Assert.Equal("", app.Errors);
		}
	}

	[Fact]
	public void DesktopConnectsAtOnceAndOffersTheExpertScreens()
	{
		using (var app = new App()) {
			string[] shows = App.Shows(app.Run("Start", "wait 3\nshow\ntap buttonExpert\nshow\n"));
			Assert.Contains("panel Start", shows[0]);
			Assert.Contains("button buttonSetupWizard: interactable", shows[0]);
			Assert.Contains("panel Navi", shows[1]);
			Assert.Contains("panel Dashboard", shows[1]);
			Assert.Equal("", app.Errors);
		}
	}

	[Fact]
	public void SavingWhereNoFileCanBeWrittenShowsThePopup()
	{
		using (var app = new App()) {
			// Navi is asked to save under a folder that does not exist; the popup must appear
			// instead of an error.
			string show = App.Shows(app.Run("Start", "wait 1\nsend Navi Save missing/settings.xml\nshow\n"))[0];
			Assert.Contains("panel InformationPopup", show);
			Assert.Contains("text textInformation: The file could not be written.", show);
			Assert.Equal("", app.Errors);
		}
	}

	[Fact]
	public void SettingsFileSavesAndLoadsTheAxonModel()
	{
		// GetTempFileName creates the file, so Save writes over an existing one; the finally block
		// removes it and both objects even when an assert fails.
		string path = Path.GetTempFileName();
		AppController appController = new GameObject("AppController").AddComponent<AppController>();
		NavController navController = new GameObject("Navi").AddComponent<NavController>();
		try {
			// Save writes the model held by the AppController, and Load must give it back field
			// for field.
			appController.AxonModel = new AxonModel { FlightStyle = AxonModel.AxonFlightStyle.SPORT, Bank2TailGain = 42, DeviceId = "Heli" };
			navController.Save(path);
			AxonModel loaded = navController.Load(path);
			Assert.Equal(AxonModel.AxonFlightStyle.SPORT, loaded.FlightStyle);
			Assert.Equal(42, loaded.Bank2TailGain);
			Assert.Equal("Heli", loaded.DeviceId);
		} finally {
			// Object is UnityEngine.Object here, since System is not imported.
			Object.Destroy(appController.gameObject);
			Object.Destroy(navController.gameObject);
			File.Delete(path);
		}
	}

	[Fact]
	public void BluetoothTestScansConnectsWritesAndDisconnects()
	{
		using (var app = new App()) {
			// Scans, picks Device1 and connects, then uses the scene's own connect, write and
			// disconnect buttons, with waits between the steps.
			string output = app.Run("BluetoothTest", "wait 1\ntap buttonScan\nwait 1.5\ntoggle Device1\ntap connectButton\nwait 3\ntap buttonConnect\nwait 0.3\ntap buttonWrite\ntap buttonDisconnect\nwait 0.3\n");
			Assert.Contains("try to connect\n", output);
			Assert.Contains("successfully connected\n", output);
			Assert.Contains("\ndisconnect\n", output);
			Assert.Contains("successfully disconnected", output);
			Assert.Equal("", app.Errors);
		}
	}
}
