using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A round slider; its label shows the value it is given.
/// </summary>
public class RadialSlider : MonoBehaviour
{
	public Text valueLabel;
	private float sliderValue;

	public float value {
		get {
			return sliderValue;
		}
		set {
			sliderValue = value;
			if (valueLabel != null) {
				valueLabel.text = value.ToString();
			}
		}
	}
}
