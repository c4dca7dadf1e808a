/*
 * Handles the desktop navigation buttons: saving the app's Axon model to an XML file, loading one
 * back, and opening the setup assistant, start screen and reset confirmation. Save and Load both
 * use an XmlSerializer for AxonModel. A loaded model is merged into the live model only if its
 * FlashVersion passes the limit check; otherwise an information popup is shown. Both file dialogs
 * are fetched in Start, so the click handlers need Start to have run.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using RenveTor;
using UnityEngine;
using UnityEngine.UI;

namespace RenveTor
{
	/// <summary>
	/// RequireComponent makes sure both dialogs are on this GameObject, so the GetComponent calls
	/// in Start find them.
	/// </summary>
	[RequireComponent (typeof (OpenFileDialog))]
    [RequireComponent (typeof (SaveFileDialog))]
    public class NavController : MonoBehaviour {

        private OpenFileDialog fileDialog;
        private SaveFileDialog saveFileDialog;
        
        public void Start()
        {
            fileDialog = GetComponent<OpenFileDialog>();
            saveFileDialog = GetComponent<SaveFileDialog>();
        }

        public void OnSaveButtonClick()
        {
            string path = saveFileDialog.SafeFileDialog();
            // A null or empty path means the dialog was dismissed, and nothing is written.
            if (!string.IsNullOrEmpty(path))
            {
                Save(path);
            }
        }

        public void OnLoadButtonClick()
        {
            string path = fileDialog.OpenDialog();
            if (!string.IsNullOrEmpty(path))
            {
                // The flag is cleared before loading and stays cleared even when the file is
                // rejected below.
                SingletonComponent<AppController>.instance.ApplyPresetsOnChangeActive = false;
                AxonModel axonModelLoaded = Load(path);
                // A file whose FlashVersion is above AppController.MAX_NUMBER_FLASHVERSION is not
                // merged; the popup is shown and the live model keeps its values.
                if (axonModelLoaded.FlashVersion > AppController.MAX_NUMBER_FLASHVERSION)
                {
                    SingletonComponent<AppController>.instance.InfoPopupTranslationId = "BD__infopopup.dataTooOld";
                    uGUIPanelManager.uGUIManager.ShowPanel("InformationPopup", true);
                    return;
                }

                SingletonComponent<AppController>.instance.AxonModel.mergeModel(axonModelLoaded);
                uGUIPanelManager.uGUIManager uGUIManager = GameObject.Find("PanelManager").GetComponent<uGUIPanelManager.uGUIManager>();
                uGUIManager.HideAllPanels("Navi", -1, false);

                uGUIPanelManager.uGUIManager.ShowPanel("Dashboard", true);
                    
                // The loaded flight style is stored as an int so it persists in PlayerPrefs.
                PlayerPrefs.SetInt(PlayerPrefsConstants.FLIGHTSTYLE, (int)SingletonComponent<AppController>.instance.AxonModel.FlightStyle);
           }
        }

        public void OnSetupAssiButtonClick()
        {
            SetSetupStateZero();
            uGUIPanelManager.uGUIManager.instance.UnLoadPanelScenesWithGroupTag("Expert");	
            // The stored step is one ahead of ResumeFromStep: a stored 3 resumes from 2. A stored
            // 0 leaves ResumeFromStep unchanged.
            if (SingletonComponent<AppController>.instance.AxonModel.SetupWizardStep != 0)
            {
                SetupAssiController.ResumeFromStep = SingletonComponent<AppController>.instance.AxonModel.SetupWizardStep - 1;
            }
            uGUIPanelManager.uGUIManager.ShowPanel("SetupAssi");       
        }

        public void OnStartButtonClick()
        {
            StartController.Instance.ShowStart();
        }

        private unsafe void SetSetupStateZero()
        {
            fixed (NativeMethods.bd32_t* bd32 = &RenveTorProcess.BD32_ARRAY)
            {
                SingletonComponent<AppController>.instance.AxonAdapter.SetSetupStateZero(bd32);
            }
        }

        public AxonModel Load(string path)
        {
            XmlSerializer mySerializer = new XmlSerializer(typeof(AxonModel));
            // DTDs are skipped and no external resources are resolved while the file is read.
            XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            // FileMode.Open throws if the file does not exist. The using blocks close the reader
            // and the stream even when deserialization throws.
            using (FileStream myStream = new FileStream(path, FileMode.Open))
            using (XmlReader myReader = XmlReader.Create(myStream, readerSettings))
            {
                return mySerializer.Deserialize(myReader) as AxonModel;
            }
        }

        public void Save(string path)
        {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // Declares the RenveTor prefix for this namespace on the serialized root element.
            namespaces.Add("RenveTor", "http://www.flightcontrol.example/");
            XmlSerializer mySerializer = new XmlSerializer(typeof(AxonModel));
            try
            {
                // FileMode.Create overwrites any existing file at the path.
                using (FileStream myStream = new FileStream(path, FileMode.Create))
                {
                    mySerializer.Serialize(myStream, SingletonComponent<AppController>.instance.AxonModel, namespaces);
                }
            }
            catch (System.Exception)
            {
                // Any exception during the write ends here, not only permission errors, and shows
                // the same popup.
                SingletonComponent<AppController>.instance.InfoPopupTranslationId = "BD__infopopup.noPermission";
                uGUIPanelManager.uGUIManager.ShowPanel("InformationPopup", true);
            }
        }
        
        public void OnResetClick()
        {
            // Only opens the confirmation; the reset itself is sent by
            // ResetConfirmationController.
            uGUIPanelManager.uGUIManager.ShowPanel("ResetConfirmation", true);
        }
    }
}
