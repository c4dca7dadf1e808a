using System;
using System.IO;
using UnityEngine;

namespace RenveTor
{
	/// <summary>
	/// The flasher programs that AppController.UpdateFirmware runs from StreamingAssets, and the log
	/// of what they reported.
	/// </summary>
	public class FirmwareUpdateController
	{
		public static string DEFAULT_FIRMWARE_AXON_FILENAME = "AxonFirmwareFlasher";
		public static string DEFAULT_FIRMWARE_CORTEX_FILENAME = "CortexFirmwareFlasher";

		public static void ApplicationLog (string text)
		{
			File.AppendAllText (Path.Combine (Application.persistentDataPath, "application.log"), DateTime.Now + " " + text + Environment.NewLine);
		}
	}
}
