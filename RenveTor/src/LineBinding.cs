using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the device table: its checkbox, the device it shows and the label for it.
/// </summary>
public class LineBinding : MonoBehaviour
{
	public Toggle checkbox;
	public Text label;
	public Device device;

	public void Init (Device device)
	{
		this.device = device;
		label.text = device.name + " " + device.macAddress;
	}
}
