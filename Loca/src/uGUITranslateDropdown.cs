/*
 * Translates a uGUI Dropdown by treating each option's original text as a translation key and
 * writing the translated text back, optionally uppercased.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uGUITranslateDropdown : AbstractTranslator
{
	private Dropdown dropdown;
	private List<Dropdown.OptionData> optionKeys;
	[SerializeField] private bool uppercase;
	
	public void Awake ()
	{
		dropdown = GetComponent<Dropdown>();
		// The keys are copied before the first Translate overwrites the option texts; otherwise a
		// later re-translation would look up already translated text as keys.
		optionKeys = CloneOptionKeys(dropdown.options);
		Translate();
	}

	private List<Dropdown.OptionData> CloneOptionKeys (List<Dropdown.OptionData> sourceOptionKeys)
	{
		var clonedOptions = new List<Dropdown.OptionData>();
		foreach (Dropdown.OptionData d in sourceOptionKeys) {
			var d2 = new Dropdown.OptionData ();
			d2.text = d.text;
			clonedOptions.Add(d2);
		}

		return clonedOptions;
	}

	public override void Translate ()
	{
		var options = new TranslateOption[0];

		if (optionKeys != null && optionKeys.Count > 0) {
			for (int i = 0; i < optionKeys.Count; i++) {
				
				dropdown.options[i].text = Loca.Translate(optionKeys[i].text, options);
				if (uppercase) dropdown.options[i].text = dropdown.options[i].text.ToUpper();
			}

			// The caption is reset from the selected option so that it shows the new language.
			dropdown.captionText.text = dropdown.options[dropdown.value].text;	
		}
	}
}
