/// <summary>
/// A Bluetooth device found by a scan.
/// </summary>
public class Device
{
	public string name;
	public string macAddress;
}
