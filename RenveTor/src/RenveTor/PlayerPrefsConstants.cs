namespace RenveTor
{
	/// <summary>
	/// PlayerPrefs keys. The saved slots use the keys that SaveSettingsControllerM saves them under.
	/// </summary>
	public static class PlayerPrefsConstants
	{
		public static string FLIGHTSTYLE = "renveTor.axon.flightStyle";
		public static string AXON_SAVED_CONFIG = SaveSettingsControllerM.AXON_SAVED_CONFIG;
		public static string AXON_SAVED_CONFIG_NAME = SaveSettingsControllerM.AXON_SAVED_CONFIG_NAME;
		public static string CORTEX_SAVED_CONFIG = SaveSettingsControllerM.CORTEX_SAVED_CONFIG;
		public static string CORTEX_SAVED_CONFIG_NAME = SaveSettingsControllerM.CORTEX_SAVED_CONFIG_NAME;
	}
}
