/*
 * Cortex version of the side menu. Awake lists five handler names in swipe order for the base
 * controller's reflection lookup. Each handler closes the menu, sets an upper-cased translated
 * headline from the "Cortex__" keys, and opens the matching Cortex panel through AppController.
 */
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using uGUIPanelManager;
using UnityEngine;
using UnityEngine.UI;

namespace RenveTor
{
    public class CortexNaviControllerM : NaviControllerM
    {

        public CortexNaviControllerM() : base()
        {
        }

        public void Awake()
        {
            // Each string must match a public method of this class exactly, or the base swipe
            // lookup finds nothing.
            this.naviEntryActions = new List<string>
            {
                "OnDashboardButtonClick",
                "OnTxRxButtonClick",
                "OnDiagnosisButtonClick",
                "OnAileronElevatorPitchButtonClick",
                "OnChannelDeactivationButtonClick"
            };

        }

        public void OnDashboardButtonClick()
        {
            this.IsNaviOpen = false;
            this.headlineLabel.text = Loca.Translate("Cortex__menu.dashboard").ToUpper();
            SingletonComponent<AppController>.instance.ShowPanelMobile("CortexDashboardM");
        }

        /// <summary>
        /// The swipe name is OnTxRxButtonClick, but it opens the channel-assignment panel.
        /// </summary>
        public void OnTxRxButtonClick()
        {
            this.IsNaviOpen = false;
            this.headlineLabel.text = Loca.Translate("Cortex__menu.channelAssignment").ToUpper();
            SingletonComponent<AppController>.instance.ShowPanelMobile("CortexChannelAssignmentM");
        }

        public void OnDiagnosisButtonClick()
        {
            this.IsNaviOpen = false;
            this.headlineLabel.text = Loca.Translate("Cortex__menu.diagnosis").ToUpper();
            SingletonComponent<AppController>.instance.ShowPanelMobile("CortexDiagnosisM");
        }

        public void OnAileronElevatorPitchButtonClick()
        {
            this.IsNaviOpen = false;
            this.headlineLabel.text = Loca.Translate("Cortex__menu.mobile.aileronElevatorPitch").ToUpper();
            SingletonComponent<AppController>.instance.ShowPanelMobile("CortexAileronElevatorPitchM");
        }

        public void OnChannelDeactivationButtonClick()
        {
            this.IsNaviOpen = false;
            this.headlineLabel.text = Loca.Translate("Cortex__menu.mobile.channelDeactivation").ToUpper();
            SingletonComponent<AppController>.instance.ShowPanelMobile("CortexChannelSelectionM");
        }

    }
}
