/*
 * References the dashboard's device number, firmware and software version texts, Bluetooth ID
 * field and sensor-orientation control.
 */
using UnityEngine;
using UnityEngine.UI;

public class CortexDashboardBindings : SingletonComponent<CortexDashboardBindings> {
	public Text textDeviceNumber;
	public Text textFirmwareVersion;
	public Text textSoftwareVersion;
	public InputField bluetoothDeviceId;
	public SensorOrientation cortexSensorOrientation;
}
