/*
 * Axon version of the side menu. Awake lists eight handler names in swipe order; each name must
 * match a public method below. Each handler closes the menu, sets the headline to the upper-cased
 * translation, and opens a panel through AppController.ShowPanelMobile. The setup-assistant entry
 * is not part of the swipe cycle. It also clears the native setup state through a pinned pointer
 * to the shared BD32_ARRAY struct.
 */
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using uGUIPanelManager;
using UnityEngine;
using UnityEngine.UI;

namespace RenveTor
{
    public class AxonNaviControllerM : NaviControllerM
    {
       
        public AxonNaviControllerM() : base()
        {
        }
       
        public void Awake()
        {
            // Replaces the base list; the order here sets the swipe order.
            this.naviEntryActions = new List<string>
            {
                "OnDashboardButtonClick",
                "OnTxRxButtonClick",
                "OnDiagnosisButtonClick",
                "OnSwashButtonClick",
                "OnHeadTailButtonClick",
                "OnHorizonButtonClick",
                "OnGovernorButtonClick",
                "OnVibrationButtonClick"
            };
        }

        /// <summary>
        /// Clears the setup state and unloads "Expert"-tagged panel scenes before the assistant
        /// opens. A stored step N gives a resume index of N-1, so step 3 resumes at 2. Step 0
        /// leaves ResumeFromStep unchanged.
        /// </summary>
        public void OnSetupAssiButtonClick()
        {
            this.SetSetupStateZero();
            uGUIManager.instance.UnLoadPanelScenesWithGroupTag("Expert");
            if (SingletonComponent<AppController>.instance.AxonModel.SetupWizardStep != 0)
            {
                SetupAssiController.ResumeFromStep = SingletonComponent<AppController>.instance.AxonModel.SetupWizardStep - 1;
            }
            uGUIManager.ShowPanel("SetupAssiM", false, false, false);
        }

        public void OnDashboardButtonClick()
        {
            this.IsNaviOpen = false;
            this.headlineLabel.text = Loca.Translate("BD__menu.dashboard").ToUpper();
            SingletonComponent<AppController>.instance.ShowPanelMobile("DashboardM");

        }

        public void OnTxRxButtonClick()
        {
            this.IsNaviOpen = false;
            this.headlineLabel.text = Loca.Translate("BD__menu.txRx").ToUpper();
            SingletonComponent<AppController>.instance.ShowPanelMobile("TxRxM");
        }

        public void OnDiagnosisButtonClick()
        {
            this.IsNaviOpen = false;
            this.headlineLabel.text = Loca.Translate("BD__menu.diagnosis").ToUpper();
            SingletonComponent<AppController>.instance.ShowPanelMobile("DiagnosisM");
        }

        public void OnSwashButtonClick()
        {
            this.IsNaviOpen = false;
            this.headlineLabel.text = Loca.Translate("BD__menu.swash").ToUpper();
            SingletonComponent<AppController>.instance.ShowPanelMobile("SwashM");
        }

        public void OnHeadTailButtonClick()
        {
            this.IsNaviOpen = false;
            this.headlineLabel.text = Loca.Translate("BD__menu.headTail").ToUpper();
            SingletonComponent<AppController>.instance.ShowPanelMobile("HeadTailM");
        }

        public void OnHorizonButtonClick()
        {
            this.IsNaviOpen = false;
            this.headlineLabel.text = Loca.Translate("BD__menu.horizon").ToUpper();

            SingletonComponent<AppController>.instance.ShowPanelMobile("HorizonM");
        }

        public void OnGovernorButtonClick()
        {
            this.IsNaviOpen = false;
            this.headlineLabel.text = Loca.Translate("BD__menu.governor").ToUpper();
            SingletonComponent<AppController>.instance.ShowPanelMobile("GovernorM");
        }

        public void OnVibrationButtonClick()
        {
            this.IsNaviOpen = false;
            this.headlineLabel.text = Loca.Translate("BD__menu.vibration").ToUpper();
            SingletonComponent<AppController>.instance.ShowPanelMobile("VibrationAnalysisM");
        }

        /// <summary>
        /// fixed pins the static struct so the pointer stays valid while the adapter uses it. The
        /// pointer is only valid inside the block, and the project must allow unsafe code.
        /// </summary>
        private unsafe void SetSetupStateZero()
        {
            fixed (NativeMethods.bd32_t* pSharedStructure = &RenveTor.RenveTorProcess.BD32_ARRAY)
            {
                SingletonComponent<AppController>.instance.AxonAdapter.SetSetupStateZero(pSharedStructure);
            }
        }
    }
}
