/*
 * Fills the load-settings popup and applies a saved configuration. Each of three slots is an XML
 * string in PlayerPrefs under a key prefix plus the slot number. Its display name is under a
 * separate name prefix. AppController.UseCortex chooses the Cortex or Axon prefixes. Init shows
 * either the slot list or a "no settings" panel. The load button deserializes the selected slot,
 * rejects data whose FlashVersion is above AppController.MAX_NUMBER_FLASHVERSION, and merges the
 * rest into the live model.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using RenveTor;
using uGUIPanelManager;

public class LoadSettingsControllerM : MonoBehaviour
{
    private LoadSettingsBindings bindings;


    void Awake()
    {
        // Takes the first LoadSettingsBindings found; if there is none, indexing [0] throws.
        bindings = (LoadSettingsBindings)FindObjectsOfType(typeof(LoadSettingsBindings))[0];
    }

    public void Init()
    {
      
        if (!IsSavedConfigExisting())
        {
            bindings.panelLoadSettings.gameObject.SetActive(false);
            bindings.panelNoSettings.gameObject.SetActive(true);

        }
        else
        {
            bindings.panelLoadSettings.gameObject.SetActive(true);
            bindings.panelNoSettings.gameObject.SetActive(false);
            // Runs only when at least one slot holds data, so the toggles and names are set up for
            // a non-empty list.
            UpdateSlotVisibility();
            UpdateSlotNames();
        }
        
    }

    /// <summary>
    /// Shows the toggle of each slot that holds data, then turns on the first visible one. The
    /// final else is reached only when slots 1 and 2 are empty. After Init's check, slot 3 must
    /// then hold data.
    /// </summary>
    private void UpdateSlotVisibility()
    {
        if (IsSavedConfigExistingInSlot(1))
        {
            bindings.slot1Toggle.gameObject.SetActive(true);
        }
        else
        {
            bindings.slot1Toggle.gameObject.SetActive(false);
        }

        if (IsSavedConfigExistingInSlot(2))
        {
            bindings.slot2Toggle.gameObject.SetActive(true);
        }
        else
        {
            bindings.slot2Toggle.gameObject.SetActive(false);
        }

        if (IsSavedConfigExistingInSlot(3))
        {
            bindings.slot3Toggle.gameObject.SetActive(true);
        }
        else
        {
            bindings.slot3Toggle.gameObject.SetActive(false);
        }

        if (bindings.slot1Toggle.gameObject.activeSelf)
        {
            bindings.slot1Toggle.isOn = true;
        }
        else if (bindings.slot2Toggle.gameObject.activeSelf)
        {
            bindings.slot1Toggle.isOn = false;
            bindings.slot2Toggle.isOn = true;
            bindings.slot3Toggle.isOn = false;
        }
        else
        {
            bindings.slot1Toggle.isOn = false;
            bindings.slot2Toggle.isOn = false;
            bindings.slot3Toggle.isOn = true;
        }
    }

    private void UpdateSlotNames()
    {
        string key = string.Empty;
        if (AppController.instance.UseCortex)
        {
            key = PlayerPrefsConstants.CORTEX_SAVED_CONFIG_NAME;
        }
        else
        {
            key = PlayerPrefsConstants.AXON_SAVED_CONFIG_NAME;
        }
        // Keys are the name prefix plus the slot digit, for example the Cortex name prefix plus
        // "2". A missing or empty name falls back to "Slot N".
        string slotName = PlayerPrefs.GetString(key + "1");
        if (slotName == null || slotName.Equals(string.Empty))
        {
            slotName = "Slot 1";
        }
        bindings.slot1Text.text = slotName;

        slotName = PlayerPrefs.GetString(key + "2");
        if (slotName == null || slotName.Equals(string.Empty))
        {
            slotName = "Slot 2";
        }
        bindings.slot2Text.text = slotName;

        slotName = PlayerPrefs.GetString(key + "3");
        if (slotName == null || slotName.Equals(string.Empty))
        {
            slotName = "Slot 3";
        }
        bindings.slot3Text.text = slotName;
    }

    /// <summary>
    /// PlayerPrefs.GetString returns an empty string for a missing key, so a missing key and a
    /// stored empty string both count as an empty slot.
    /// </summary>
    private bool IsSavedConfigExistingInSlot(int slot)
    {
        string key = string.Empty;
        if (AppController.instance.UseCortex)
        {
            key = PlayerPrefsConstants.CORTEX_SAVED_CONFIG;
        }
        else
        {
            key = PlayerPrefsConstants.AXON_SAVED_CONFIG;
        }
        if (PlayerPrefs.GetString(key + slot) == string.Empty)
        {
            return false;
        }

        return true;
    }

    private bool IsSavedConfigExisting()
    {
        return IsSavedConfigExistingInSlot(1) || IsSavedConfigExistingInSlot(2) || IsSavedConfigExistingInSlot(3);
    }

 

 

    public void OnCancelClick()
    {
        HidePopup();
    }

    public void HidePopup()
    {
        uGUIManager.HidePanel("LoadSettingsPopupM", false, false);
    }

    /// <summary>
    /// Checks toggles in slot order and returns 1 when none is on.
    /// </summary>
    public int GetSelectedSlot()
    {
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

    public AxonModel LoadAxonSettingsFromPlayerPrefs(int slot)
    {
        // Always reads the Axon key prefix, whatever UseCortex says.
        string loadedString = PlayerPrefs.GetString(PlayerPrefsConstants.AXON_SAVED_CONFIG + slot);
        Debug.Log("loaded " + loadedString + " from slot " + slot);
       
        XmlSerializer serializer = new XmlSerializer(typeof(AxonModel));

        using (TextReader reader = new StringReader(loadedString))
        using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
        {
            return serializer.Deserialize(xmlReader) as AxonModel;
        }


    }

    public void OnLoadButtonClick()
    {
        // The flag is cleared before either load path runs, so the merge happens with it off.
        SingletonComponent<AppController>.instance.ApplyPresetsOnChangeActive = false;
        if (SingletonComponent<AppController>.instance.UseCortex)
        {
            LoadCortex();
        }
        else
        {
            LoadAxon();
        }
    }

    public void LoadAxon()
    {
        AxonModel axonModelSettings = LoadAxonSettingsFromPlayerPrefs(GetSelectedSlot());
        // A newer FlashVersion only opens the info popup and returns, so the live model stays
        // unchanged.
        if (axonModelSettings.FlashVersion > RenveTor.AppController.MAX_NUMBER_FLASHVERSION)
        {
            RenveTor.AppController.instance.InfoPopupTranslationId = "BD__infopopup.dataTooOld";
            uGUIManager.ShowPanel("InformationPopupM", true, false, false);
            return;
        }

        RenveTor.AppController.instance.AxonModel.mergeModel(axonModelSettings);
        NaviControllerM.instance.HideNavi();
        RenveTor.AppController.instance.ShowPanelMobile("DashboardM");
        // Written after the merge, so it stores the merged FlightStyle as an int.
        PlayerPrefs.SetInt(RenveTor.PlayerPrefsConstants.FLIGHTSTYLE, (int) RenveTor.AppController.instance.AxonModel.FlightStyle);
    }

    public void LoadCortex()
    {
        // Same flow as LoadAxon but for the Cortex model. No flight style is stored.
        CortexModel cortexModelSettings = LoadCortexSettingsFromPlayerPrefs(GetSelectedSlot());
        if (cortexModelSettings.FlashVersion > RenveTor.AppController.MAX_NUMBER_FLASHVERSION)
        {
            RenveTor.AppController.instance.InfoPopupTranslationId = "BD__infopopup.dataTooOld";
            uGUIManager.ShowPanel("InformationPopupM", true, false, false);
            return;
        }

        RenveTor.AppController.instance.CortexModel.mergeModel(cortexModelSettings);
        NaviControllerM.instance.HideNavi();
        RenveTor.AppController.instance.ShowPanelMobile("CortexDashboardM");
    }

    public CortexModel LoadCortexSettingsFromPlayerPrefs(int slot)
    {
       
        string loadedString = PlayerPrefs.GetString(PlayerPrefsConstants.CORTEX_SAVED_CONFIG + slot);
        Debug.Log("loaded " + loadedString);
        XmlSerializer serializer = new XmlSerializer(typeof(CortexModel));

        using (TextReader reader = new StringReader(loadedString))
        using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
        {
            return serializer.Deserialize(xmlReader) as CortexModel;
        }
    }


}
