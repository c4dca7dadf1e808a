using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The save popup's slot name fields and one toggle per slot.
/// </summary>
public class SaveSettingsBindings : SingletonComponent<SaveSettingsBindings> {
	public InputField slot1InputField, slot2InputField, slot3InputField;
	public Toggle slot1Toggle, slot2Toggle, slot3Toggle;
}
