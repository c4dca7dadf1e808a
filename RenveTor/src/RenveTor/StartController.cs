using uGUIPanelManager;
using UnityEngine;

namespace RenveTor
{
	/// <summary>
	/// Desktop start screen, and the base of the mobile one. It shows the connected device with its
	/// logo and buttons, or what keeps it from being used.
	/// </summary>
	public class StartController : SceneController
	{
		public static StartController Instance;

		protected bool isMobile = false;
		protected string startSceneName = "Start";

		protected StartBindings startBindings {
			get {
				return SingletonComponent<StartBindings>.instance;
			}
		}

		public override void Awake ()
		{
			Instance = this;
		}

		private void Start ()
		{
			ShowStart ();
		}

		private void Update ()
		{
			ShowDeviceConnection ();
		}

		/// <summary>
		/// The buttons stay hidden until ShowDeviceConnection sees a usable device.
		/// </summary>
		public override void Init ()
		{
			HideButtons ();
		}

		public virtual void OnClickSetupWizard ()
		{
			if (appController.AxonModel.SetupWizardStep != 0) {
				SetupAssiController.ResumeFromStep = appController.AxonModel.SetupWizardStep - 1;
			}
			uGUIManager.ShowPanel ("SetupAssi");
		}

		public virtual void OnClickExpert ()
		{
			uGUIManager.ShowPanel ("Navi");
			uGUIManager.ShowPanel ("Dashboard", true);
		}

		protected virtual void ShowDeviceConnection ()
		{
			startBindings.textDeviceName.text = string.Empty;
			if (RenveTorProcess.IsDeviceConnected) {
				// UseCortex and the model are known only once the checker has read the device's model.
				bool modelRead = appController.UseCortex ? appController.CortexModel != null : appController.AxonModel != null;
				startBindings.CortexLogo.SetActive (modelRead && appController.UseCortex);
				startBindings.AxonLogo.SetActive (modelRead && !appController.UseCortex);
				if (!modelRead || AppController.UpdatingFirmware || AppController.ForcedUpdatingFirmware) {
					HideButtons ();
					startBindings.textDeviceName.text = Loca.Translate ("BD__start.firmwareUpdate").ToUpper ();
				} else if (appController.IsSoftwareVersionOutdated ()) {
					ShowUpdateSoftware ();
				} else {
					ShowButtons ();
				}
			} else {
				startBindings.CortexLogo.SetActive (false);
				startBindings.AxonLogo.SetActive (false);
				HideButtons ();
				if (AppController.ResettingDevice) {
					startBindings.textDeviceName.text = Loca.Translate ("BD__start.resettingDevice").ToUpper ();
					// As on the phone: the delayed model reset and reconnect start once.
					if (!AppController.IsDelayedMethodRunning) {
						ShowStart ();
						appController.StartCoroutineResetModelDelayedAfterReset (3);
						AppController.IsDelayedMethodRunning = true;
					}
				} else {
					startBindings.textDeviceName.text = Loca.Translate ("BD__start.connectDevice").ToUpper ();
				}
			}
		}

		protected void ShowUpdateSoftware ()
		{
			HideButtons ();
			startBindings.textDeviceName.text = Loca.Translate ("BD__start.softwareUpdateRequired").ToUpper ();
		}

		/// <summary>
		/// The setup assistant reads AxonModel, so its button is offered for an Axon only.
		/// </summary>
		protected void ShowButtons ()
		{
			startBindings.buttonExpert.gameObject.SetActive (true);
			startBindings.buttonSetupWizard.gameObject.SetActive (!appController.UseCortex);
		}

		protected void HideButtons ()
		{
			startBindings.buttonExpert.gameObject.SetActive (false);
			startBindings.buttonSetupWizard.gameObject.SetActive (false);
		}

		public void ShowStart ()
		{
			uGUIManager.instance.HideAllPanels (string.Empty, -1, true);
			uGUIManager.ShowPanel (startSceneName);
		}

		public void ShowPopup (string title, string messageId)
		{
			appController.InfoPopupTranslationId = "BD__infopopup." + messageId;
			uGUIManager.ShowPanel (isMobile ? "InformationPopupM" : "InformationPopup", true);
		}
	}
}
