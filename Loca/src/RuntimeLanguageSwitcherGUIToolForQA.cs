/*
 * Debug overlay: holding the first shortcut key and pressing the second toggles a button for each
 * language code; pressing a button switches Loca to that language and re-translates the scene.
 */
using UnityEngine;

public class RuntimeLanguageSwitcherGUIToolForQA : MonoBehaviour
{
	public KeyCode[] showShortCut = new KeyCode[] { KeyCode.LeftControl, KeyCode.L };
	public string[] availableLanguages = new string[] { "en-US", "de-DE", "fr-FR" };
	public bool show = false;

	private void Start () {}

	private void Update ()
	{
		if (Input.GetKey(showShortCut[0]) && Input.GetKeyDown(showShortCut[1])) {
			show = ! show;
		}
	}

	private void OnGUI ()
	{
		if (show) {
			for (int i = 0; i < availableLanguages.Length; i++) {
		
				if (GUILayout.Button(availableLanguages[i])) {
					SingletonComponentSelf<Loca>.instance.SetLanguage(availableLanguages[i]);
					// Needed because SetLanguage only reloads the data.
					SingletonComponentSelf<Loca>.instance.TranslateAllExistingLabelsInScene();
				}
			}
		}
	}
}
