/*
 * Loads TMX-style XML text assets from Resources/Localisation into a dictionary keyed by
 * "file__tuid" and serves lookups for the current language. Initialization runs once, guarded by
 * the loaded flag, from Awake, Start, OnEnable or the first lookup. It picks the language from a
 * stored preference or the system language, loads the data, then tells every AbstractTranslator in
 * the scene to refresh. Changing the language reloads the dictionary, but translators only update
 * when TranslateAllExistingLabelsInScene is called afterwards. The static Translate calls go
 * through the inherited instance.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.IO;

using UnityEngine;
using UnityEngine.UI;

public class Loca : SingletonComponentSelf<Loca>
{	
	/// <summary>
	/// When true, every asset under Localisation is loaded, so all languages stay in memory;
	/// otherwise only the subfolder named after currentLanguage is loaded, such as
	/// Localisation/de-DE.
	/// </summary>
	public bool LoadAllLanguageFolders = false;
	public string currentLanguage = "en-US";

	public string dtdPath = "https://files.example/localisation/tmx14.dtd";
	/// <summary>
	/// Keys are the text asset name, two underscores and the tuid, e.g. asset "Menu" with tuid
	/// "start" gives "Menu__start".
	/// </summary>
	public Dictionary<string, TranslationItem> translations = new Dictionary<string, TranslationItem>();
	

	/// <summary>
	/// Set before InitializeData runs, so that the several entry points load the data only once.
	/// </summary>
	public bool loaded = false;

	private void InitializeData ()
	{
		DontDestroyOnLoad(gameObject);
		
		// Order matters: the language must be chosen before loading, and labels can only be
		// translated once the data is loaded.
		SetSystemLangugage();
		LoadLanguageData();
		TranslateAllExistingLabelsInScene();
	}


	public void Awake ()
	{
		Loca[] loca = FindObjectsOfType<Loca>();
		if (loca.Length > 1) {
			// Another Loca already exists, so this copy removes itself instead of loading a second
			// dictionary.
			Destroy(gameObject);
		} else if (!loaded) {
			loaded = true;
			InitializeData();
		}
	}


	public void Start ()
	{
		if (!loaded) {
			loaded = true;
			InitializeData();
		}
	}

	public void SetLanguage (string languageCode)
	{
		currentLanguage = languageCode;
		// Only reloads the data; visible labels keep their old text until
		// TranslateAllExistingLabelsInScene runs.
		LoadLanguageData();
	}

	public void SetLanguage (SystemLanguage language)
	{
		// Only English, German and French are mapped; any other language falls back to en-US.
		switch(language){
			case SystemLanguage.English :
				currentLanguage = "en-US";
				break;
			case SystemLanguage.German :
				currentLanguage = "de-DE";
				break;
			case SystemLanguage.French :
				currentLanguage = "fr-FR";
				break;
			default :
				currentLanguage = "en-US";
				break;
		}
		LoadLanguageData();
	}

	public void OnEnable ()
	{
		Start();
	}

	/// <summary>
	/// Stores the choice in PlayerPrefs without changing currentLanguage; it takes effect the next
	/// time initialization reads the preference.
	/// </summary>
	public void SetPredefinedLanguage (SystemLanguage language)
	{
		switch(language){
			case SystemLanguage.English :
				PlayerPrefs.SetString("PredefinedLanguage", "en-US");
				break;
			case SystemLanguage.German :
				PlayerPrefs.SetString("PredefinedLanguage", "de-DE");
				break;
			case SystemLanguage.French :
				PlayerPrefs.SetString("PredefinedLanguage", "fr-FR");
				break;
			default :
				PlayerPrefs.SetString("PredefinedLanguage", "en-US");
				break;
		}
	}

	public bool IsPredefinedLanguageSet ()
	{
		return PlayerPrefs.HasKey("PredefinedLanguage");
	}

	/// <summary>
	/// Sets the system langugage.
	/// </summary>
	private void SetSystemLangugage ()
	{
		// A stored preference overrides the device language; otherwise a Spanish system, for
		// example, falls into the default branch and uses en-US.
		if (PlayerPrefs.HasKey("PredefinedLanguage")) {
			
			currentLanguage	= PlayerPrefs.GetString("PredefinedLanguage");
			return;
		} else {

			switch(Application.systemLanguage){
				case SystemLanguage.English :
					currentLanguage = "en-US";
					break;
				case SystemLanguage.German :
					currentLanguage = "de-DE";
					break;
				case SystemLanguage.French :
					currentLanguage = "fr-FR";
					break;
				default :
					currentLanguage = "en-US";
					break;
			}
		}
	}
	
	/// <summary>
	/// Loads the language data by currentLanguage
	/// </summary>
	public void LoadLanguageData ()
	{
		// Clearing first drops the previous language's entries, so old and new data are never
		// mixed.
		translations.Clear();
		TextAsset[] textAssets = new TextAsset[0];
		if (LoadAllLanguageFolders) {
			textAssets	= Resources.LoadAll<TextAsset>("Localisation/");
		} else {
			textAssets	= Resources.LoadAll<TextAsset>("Localisation/" + currentLanguage);
		}
		
		// read all files in folder
		for (int i = 0; i < textAssets.Length; i++) {
			// The asset name becomes the key prefix for every entry read from that file.
			ReadLanguageData(textAssets[i].name, ChangeValitaionHeaderOfXML(textAssets[i].text) );
		}
	}

	private string ChangeValitaionHeaderOfXML (string text)
	{
		// Strips this exact DOCTYPE line, whose system path is a placeholder; files without it
		// pass through unchanged.
		var removedDtd = "<!DOCTYPE tmx SYSTEM \"%$DTDPATH$%\">";
		
		text = text.Replace(removedDtd, "");
		return text;
	}
	
	/// <summary>
	/// Reads language data property string 'text'.
	/// </summary>
	/// <param name="prefix">Prefix.</param>
	/// <param name="text">Text.</param>
	public void ReadLanguageData (string prefix, string text)
	{
		try {
			string lang = "";
			TranslationItem item = null;
			
			XmlReaderSettings settings = new XmlReaderSettings();
			
			// DTDs are allowed, but with no resolver external ones are not fetched, and validation
			// problems go to MyValidationEventHandler rather than throwing.
			settings.ProhibitDtd = false;
			settings.XmlResolver = null;
			settings.ValidationType = System.Xml.ValidationType.DTD;
			settings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(MyValidationEventHandler);
			
			
			using (XmlReader reader = XmlReader.Create(new StringReader(text), settings)) {
				while (reader.Read()) {
					var nodeType = reader.NodeType;

					if (nodeType == XmlNodeType.Element) {
					
						// one translate item
						if (reader.Name == "tu") {
							// Before a new unit starts, the previous one is merged into the
							// dictionary, adding only the languages it lacks.
							if (item != null) {
								// check if translation exists
								if (translations.ContainsKey(item.prefix + "__" + item.tuid)) {
									var translateItem = translations[item.prefix + "__" + item.tuid];
									
									foreach (KeyValuePair<string, string> kv in item.translations) {
										if (!translateItem.translations.ContainsKey(kv.Key)) {
											translateItem.translations.Add(kv.Key, kv.Value);
										}
									}
								} else {
									translations.Add(item.prefix + "__" + item.tuid , item);
								}
								
								item = null;
							}
							
							// An existing entry with the same key, e.g. from another language
							// folder, is reused so that its languages accumulate in one item.
							if (! translations.TryGetValue(prefix + "__" + reader.GetAttribute("tuid"), out item)) {
								item = new TranslationItem();
								item.tuid = reader.GetAttribute("tuid");
								item.prefix = prefix;
								
								if (! translations.ContainsKey(item.prefix + "__" + item.tuid)) {
									translations.Add(item.prefix + "__" + item.tuid, item);
								}
							}
						} else if (reader.Name == "tuv") {
							lang = reader.XmlLang;
						} else if (reader.Name == "seg") {
							// The first text for a language wins; later duplicates are ignored.
							if (!item.translations.ContainsKey(lang))
								item.translations.Add(lang, reader.ReadElementString());
						}
						
					}

				}
			}
		} 
		catch (Exception ex) {
			// A parse or read failure is logged and ends reading this file; entries added before
			// the failure stay in the dictionary.
			Debug.LogError("Error while loading: " + prefix + " current language= " + currentLanguage);
			Debug.LogError(ex.Message + " " + ex.Source + " " + ex.StackTrace);
		}
	}
	
	/// <summary>
	/// Translate the specified translateItem.
	/// </summary>
	/// <param name="translateItem">Translate item as Id.</param>
	/// <param name="options">Options you want to replace.   ..$variable$.. in translations file</param>
	public static string Translate (string translateItem, params TranslateOption[] options)
	{
		return instance.TranslateItem(translateItem, options);
	}

	public static string Translate (string file, string key, params TranslateOption[] options)
	{
		var translateItem = instance.GetTranslationKey(file, key);
		return instance.TranslateItem(translateItem, options);
	}
	
	/// <summary>
	/// Translate the specified translateItem.
	/// </summary>
	/// <param name="translateItem">Translate item as Id.</param>
	/// <param name="options">Options you want to replace.   ..$variable$... in translations file</param>
	public string TranslateItem (string translateItem, params TranslateOption[] options)
	{
		// Lets a lookup made before Awake or Start still find loaded data.
		if (! loaded) {
			loaded = true;
			InitializeData();
		}
		
		TranslationItem item;
		string result;

		// An item without text for currentLanguage counts as missing.
		if (translations.TryGetValue(translateItem, out item) && item.translations.TryGetValue(currentLanguage, out result)) {
			
			// Each Option string is replaced literally, in order, e.g. Option "$count$" with Value
			// "3" turns "You have $count$ items" into "You have 3 items".
			if (options != null && options.Length > 0) {
			
				foreach (TranslateOption optionPair in options) {
					result = result.Replace(optionPair.Option, optionPair.Value);
				}
			}
			
			return result;
		} else {
			// A missing key or language returns the key itself, so the UI shows the id rather than
			// empty text.
			Debug.LogError("Translation for '" + translateItem + "' Not Found");
			return translateItem;
		}
	}

	public string TranslateEnum (Enum enumObj, params TranslateOption[] options)
	{
		// The enum type name is the file prefix and the member name is the key, e.g.
		// Difficulty.Hard looks up "Difficulty__Hard".
		var enumType = enumObj.GetType();
		var fileName = enumType.Name;
		var enumKey  = Enum.GetName(enumType, enumObj);
		
		var translationKey = GetTranslationKey(fileName, enumKey);
		return TranslateItem(translationKey, options);
	}

	[ContextMenu ("TranslateAllItemsInScene")]
	public void TranslateAllExistingLabelsInScene ()
	{
    // FindObjectsOfTypeAll also returns inactive objects, so hidden labels are refreshed too.
    var items = Resources.FindObjectsOfTypeAll<AbstractTranslator>();
    foreach (AbstractTranslator t in items){
        t.Translate();
    }
	}

	public string[] AddPrefixStringArray (string prefix, string[] items)
	{
		string[] result = new string[items.Length];
		for (int i = 0; i < items.Length; i++) {
			result[i] = GetTranslationKey(prefix, items[i]);
		}

		return result;
	}

	public string GetTranslationKey (string prefix, string postfix)
	{
		return prefix + "__" + postfix;
	}

	// Display any validation errors.
	public static void MyValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs args) {
		// Logging here keeps validation problems from stopping the load.
		Debug.Log(sender);
		Debug.Log("Validation event\n" + args.Message);
	}
}

[Serializable]
public class TranslateOption {

	public string Option;
	public string Value;

	public TranslateOption() {}

	public TranslateOption (string option, string value)
	{
		Option = option;
		Value = value;
	}

	public TranslateOption (string option, object value)
	{
		Option = option;
    // The value is converted with ToString, so the integer 3, for example, becomes "3".
    Value = value.ToString();
	}
}
