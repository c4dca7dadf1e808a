using UnityEngine;
using UnityEngine.UI;

namespace RenveTor
{
	/// <summary>
	/// The start screen's widgets: scan and reconnect, the device text, the device logos and the
	/// buttons shown for a connected device.
	/// </summary>
	public class StartBindings : SingletonComponent<StartBindings>
	{
		public Button buttonScan, buttonReconnect;
		public Text textDeviceName;
		public GameObject CortexLogo, AxonLogo;
		public Button buttonExpert, buttonSetupWizard;
	}
}
