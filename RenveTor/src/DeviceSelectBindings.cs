using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The device list screen's scan button, its scanning indicator and the device table.
/// </summary>
public class DeviceSelectBindings : SingletonComponent<DeviceSelectBindings> {
	public Button scanButton;
	public Image scanningImage;
	public TableControllerDeviceSelect tableController;
}
