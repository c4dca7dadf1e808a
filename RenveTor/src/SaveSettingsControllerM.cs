/*
 * Popup that saves the active Axon or Cortex model into one of three named PlayerPrefs slots. Init
 * fills the three name fields from PlayerPrefs, falling back to "Slot N". Save writes all three
 * names back, serializes the active model to an XML string under the selected slot, hides the
 * navigation and then the popup. The bindings are found in Awake, so Init and Save need Awake to
 * have run.
 */
using System.IO;
using System.Xml.Serialization;
using RenveTor;
using UnityEngine;

public class SaveSettingsControllerM : MonoBehaviour
{
    /// <summary>
    /// Slot keys are these prefixes plus the slot number. For example, CORTEX_SAVED_CONFIG + 2
    /// gives "renveTor.cortex.savedConfig2". Axon and Cortex use separate prefixes, so each model
    /// type has its own three slots and slot names.
    /// </summary>
    public static string AXON_SAVED_CONFIG = "renveTor.axon.savedConfig";
    public static string AXON_SAVED_CONFIG_NAME = "renveTor.axon.savedConfig.name";
    public static string CORTEX_SAVED_CONFIG = "renveTor.cortex.savedConfig";
    public static string CORTEX_SAVED_CONFIG_NAME = "renveTor.cortex.savedConfig.name";
    
    private SaveSettingsBindings bindings = null;
    
    public SaveSettingsControllerM()
    {
    }

    void Awake()
    {
        // Takes the first SaveSettingsBindings in the scene; indexing the empty array throws if
        // there is none.
        this.bindings = (SaveSettingsBindings) FindObjectsOfType(typeof(SaveSettingsBindings))[0];

    }

    public void Init()
    {
        string nameKey = string.Empty;
        if(SingletonComponent<AppController>.instance.UseCortex)
        {
            nameKey = CORTEX_SAVED_CONFIG_NAME;
        }
        else
        {
            nameKey = AXON_SAVED_CONFIG_NAME;
        }
        // PlayerPrefs.GetString returns an empty string for a missing key, so unsaved slots show
        // the default names. The key is the prefix plus the digit, such as
        // "renveTor.axon.savedConfig.name1".
        string slot1Name = PlayerPrefs.GetString(nameKey + 1);
        if(slot1Name == null || slot1Name.Equals(string.Empty))
        {
            slot1Name = "Slot 1";
        }
        bindings.slot1InputField.text = slot1Name;
        string slot2Name = PlayerPrefs.GetString(nameKey + 2);
        if(slot2Name == null || slot2Name.Equals(string.Empty))
        {
            slot2Name = "Slot 2";
        }
        bindings.slot2InputField.text = slot2Name;
        string slot3Name = PlayerPrefs.GetString(nameKey + 3);
        if(slot3Name == null || slot3Name.Equals(string.Empty))
        {
            slot3Name = "Slot 3";
        }
        bindings.slot3InputField.text = slot3Name;
    }
    
    public void OnCancelClick()
    {
        HidePopup();
    }

    public void HidePopup()
    {
        uGUIPanelManager.uGUIManager.HidePanel("SaveSettingsPopupM");
    }

    public void Save()
    {
        // All three names are stored on every save, so renaming a slot persists even if a
        // different slot was chosen for the data.
        if(SingletonComponent<AppController>.instance.UseCortex)
        {
            PlayerPrefs.SetString(CORTEX_SAVED_CONFIG_NAME + 1, bindings.slot1InputField.text);
            PlayerPrefs.SetString(CORTEX_SAVED_CONFIG_NAME + 2, bindings.slot2InputField.text);
            PlayerPrefs.SetString(CORTEX_SAVED_CONFIG_NAME + 3, bindings.slot3InputField.text);
            SaveCortexSettings(GetSelectedSlot());
            
        }
        else
        {
            PlayerPrefs.SetString(AXON_SAVED_CONFIG_NAME + 1, bindings.slot1InputField.text);
            PlayerPrefs.SetString(AXON_SAVED_CONFIG_NAME + 2, bindings.slot2InputField.text);
            PlayerPrefs.SetString(AXON_SAVED_CONFIG_NAME + 3, bindings.slot3InputField.text);
            SaveAxonSettings(GetSelectedSlot());
        }
        
        HidePopup();
    }

    public int GetSelectedSlot()
    {
        // The first toggle that is on wins, and slot 1 is returned when none is on.
        if (bindings.slot1Toggle.isOn)
        {
            return 1;
        }
        else if (bindings.slot2Toggle.isOn)
        {
            return 2;
        }
        else if (bindings.slot3Toggle.isOn)
        {
            return 3;
        }
        return 1;
    }

    public void SaveAxonSettings(int slot)
    {
        XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
        namespaces.Add("RenveTor", "http://www.flightcontrol.example/");
            
        XmlSerializer mySerializer = new XmlSerializer(typeof(AxonModel));
        using (StringWriter myWriter = new StringWriter())
        {
            mySerializer.Serialize(myWriter, SingletonComponent<AppController>.instance.AxonModel,
                namespaces);
            
            string configXML = myWriter.ToString();
            // The data key is "renveTor.axon.savedConfig2" for slot 2, which differs from the name
            // key "renveTor.axon.savedConfig.name2", so names and data never overwrite each other.
            PlayerPrefs.SetString(AXON_SAVED_CONFIG + slot, configXML);
            Debug.Log("saved " + configXML);
        }
        // The navigation is hidden here, and Save hides the popup after this returns.
        NaviControllerM.instance.HideNavi();
    }
    
    public void SaveCortexSettings(int slot)
    {
        XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
        namespaces.Add("RenveTor", "http://www.flightcontrol.example/");
            
        XmlSerializer mySerializer = new XmlSerializer(typeof(CortexModel));
        using (StringWriter myWriter = new StringWriter())
        {
            mySerializer.Serialize(myWriter, SingletonComponent<AppController>.instance.CortexModel,
                namespaces);
            
            string configXML = myWriter.ToString();
            // Same scheme with the Cortex prefixes and model, but without logging the XML.
            PlayerPrefs.SetString(CORTEX_SAVED_CONFIG + slot, configXML);
        }
        NaviControllerM.instance.HideNavi();
    }
}
