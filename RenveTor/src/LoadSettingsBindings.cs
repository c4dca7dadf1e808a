using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The load popup's two panels, one toggle per saved slot and the slot names.
/// </summary>
public class LoadSettingsBindings : SingletonComponent<LoadSettingsBindings> {
	public Image panelLoadSettings, panelNoSettings;
	public Toggle slot1Toggle, slot2Toggle, slot3Toggle;
	public Text slot1Text, slot2Text, slot3Text;
}
