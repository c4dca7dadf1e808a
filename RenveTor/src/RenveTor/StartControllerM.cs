/*
 * Mobile start screen controller that drives connection state through three Android Java classes:
 * a Bluetooth LE check, device scanning and device connecting. Awake creates and starts these
 * classes and hides the scan button when Bluetooth LE is missing. Init chooses which Scan and
 * Reconnect buttons to show from the connection state and the remembered MAC address.
 * ShowDeviceConnection sets the status text, logos and buttons from static AppController flags
 * such as IsConnecting, ResettingDevice and ReceivingFailsafeValues. When AppController.Reset is
 * set on destroy, the scan and connect classes are reset.
 */
using System;
using RenveTor;
using UnityEngine;

namespace RenveTor
{
    public class StartControllerM : StartController
    {
        /// <summary>
        /// These handles are created in Awake, so Reset and IsBluetoothLECapable need Awake to have
        /// run.
        /// </summary>
        private AndroidJavaClass renveTorBtLeCheckClass = null;
        private AndroidJavaClass renveTorDeviceScanClass = null;
        private AndroidJavaClass renveTorDeviceConnectClass = null;
        /// <summary>
        /// Accumulates Time.deltaTime on each ShowDeviceConnection call.
        /// </summary>
        private float timePassed;

        public override void OnClickSetupWizard()
        {
            if (SingletonComponent<AppController>.instance.AxonModel.SetupWizardStep != 0)
            {
                SetupAssiController.ResumeFromStep = SingletonComponent<AppController>.instance.AxonModel.SetupWizardStep - 1;
            }
            // The mobile flow opens SetupAssiM; the resume step is derived in the same way as on
            // desktop.
            uGUIPanelManager.uGUIManager.ShowPanel("SetupAssiM");
        }
        
        public new void Awake()
        {
            // base.Awake runs first, so the mobile values assigned below replace any values it
            // set.
            base.Awake();
            isMobile = true;
            startSceneName = "StartM";
            renveTorBtLeCheckClass = new AndroidJavaClass("com.renvetor.btlibraryandroid.fragment.RenveTorBtLeCheck");
            renveTorDeviceScanClass = new AndroidJavaClass("com.renvetor.btlibraryandroid.fragment.RenveTorDeviceScan");
            renveTorDeviceConnectClass = new AndroidJavaClass("com.renvetor.btlibraryandroid.fragment.RenveTorDeviceConnect");

            // Scan and connect are started with the name DeviceSelectControllerM, and the LE check
            // with StartControllerM.
            renveTorDeviceScanClass.CallStatic("start", "DeviceSelectControllerM");
            renveTorDeviceConnectClass.CallStatic("start", "DeviceSelectControllerM");
            renveTorBtLeCheckClass.CallStatic("start", "StartControllerM");

            // The check also stores its result on AppController, and ShowDeviceConnection reads it
            // later to choose the not-supported text.
            if (!IsBluetoothLECapable())
            {
                SingletonComponent<StartBindings>.instance.buttonScan.gameObject.SetActive(false);
            }
        }

        public void Start()
        {
            // startSceneName was set to StartM in Awake.
            uGUIPanelManager.uGUIManager.ShowPanel(startSceneName);
        }

        public void OnDestroy()
        {
            Debug.Log("StartControllerM OnDestroy, Reset: " + SingletonComponent<AppController>.instance.Reset);
            // Reset clears this flag, so a later destroy does not reset again unless the flag is
            // raised again.
            if (SingletonComponent<AppController>.instance.Reset)
            {
                Reset();
            }
        }

        public void Reset()
        {
            // Only the connect and scan classes are reset; the LE check class is left running.
            renveTorDeviceConnectClass.CallStatic("reset");
            renveTorDeviceScanClass.CallStatic("reset");
            SingletonComponent<AppController>.instance.Reset = false;
        }

        public override void Init()
        {
            base.Init();
            Debug.Log("StartcontrollerM Init ReceivingFailsafeValues:" + AppController.ReceivingFailsafeValues + ", IsConnecting:" + AppController.IsConnecting
                      + "AppController.instance.SelectedMacAddress '" + SingletonComponent<AppController>.instance.SelectedMacAddress);

            // Without Bluetooth LE the buttons are left as they are; Awake has already hidden
            // Scan.
            if (!IsBluetoothLECapable())
            {
                return;
            }

            // Button choices by state: when connected, Scan is shown. When not connected with no
            // MAC, only Scan is shown. With a MAC while connecting, both buttons are hidden and
            // the checker thread starts. With a MAC while resetting, both are hidden. With a MAC
            // otherwise, both are shown.
            if (RenveTorProcess.IsDeviceConnected == false)
            {
                if (SingletonComponent<AppController>.instance.SelectedMacAddress != null)
                {
                    if (AppController.IsConnecting)
                    {
                        SingletonComponent<StartBindings>.instance.buttonScan.gameObject.SetActive(false);
                        SingletonComponent<StartBindings>.instance.buttonReconnect.gameObject.SetActive(false);
                        // ResetConfirmationController clears this flag and stops the same thread
                        // when it sends a reset.
                        AppController.DeviceConnectionCheckActive = true;
                        SingletonComponent<AppController>.instance.StartDeviceConnectionCheckerThread();
                    }
                    else if (AppController.ResettingDevice)
                    {
                        SingletonComponent<StartBindings>.instance.buttonScan.gameObject.SetActive(false);
                        SingletonComponent<StartBindings>.instance.buttonReconnect.gameObject.SetActive(false);
                    }
                    else
                    {
                        SingletonComponent<StartBindings>.instance.buttonScan.gameObject.SetActive(true);
                        SingletonComponent<StartBindings>.instance.buttonReconnect.gameObject.SetActive(true);
                    }
                }
                else
                {
                    SingletonComponent<StartBindings>.instance.buttonScan.gameObject.SetActive(true);
                }
            }
            else
            {
                SingletonComponent<StartBindings>.instance.buttonScan.gameObject.SetActive(true);
            }
        }

        private bool IsBluetoothLECapable()
        {
            // Reads the Java class's static instance field and asks it for LE support. The result
            // is cached on AppController as well as returned.
            AndroidJavaObject instance = renveTorBtLeCheckClass.GetStatic<AndroidJavaObject>("instance");
            bool status = instance.Call<bool>("isBluetoothLECapable");
            SingletonComponent<AppController>.instance.IsBluetoothLeCapable = status;
            return status;
        }

        /// <summary>
        /// Parses two hex characters per byte, so "0A1F" gives {0x0A, 0x1F}. An odd length makes
        /// the last Substring throw, and non-hex characters make Convert.ToByte throw.
        /// </summary>
        public static byte[] StringToByteArray(String hex)
        {
            int numberChars = hex.Length;
            byte[] bytes = new byte[numberChars / 2];
            for (int i = 0; i < numberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }

        public override void OnClickExpert()
        {
            if (SingletonComponent<AppController>.instance.UseCortex)
            {
                SingletonComponent<AppController>.instance.ShowPanelMobile("CortexDashboardM");
            }
            else
            {
                SingletonComponent<AppController>.instance.ShowPanelMobile("DashboardM");
            }
        }

        /// <summary>
        /// Toggles between Cortex and Axon and replaces only the newly chosen model with a fresh
        /// default instance; the other model keeps its values.
        /// </summary>
        public void OnClickSwitch()
        {
            if (!SingletonComponent<AppController>.instance.UseCortex)
            {
                SingletonComponent<AppController>.instance.UseCortex = true;
                SingletonComponent<AppController>.instance.CortexModel = new CortexModel();
            }
            else
            {
                SingletonComponent<AppController>.instance.UseCortex = false;
                SingletonComponent<AppController>.instance.AxonModel = new AxonModel();
            }
        }

        public void OnClickScan()
        {
            // All panels are hidden before the device list is shown.
            uGUIPanelManager.uGUIManager.instance.HideAllPanels(string.Empty, -1, true);
            uGUIPanelManager.uGUIManager.ShowPanel("DeviceSelectM", true, true, true);
        }

        public void OnClickReconnect()
        {
            // Re-running Init with IsConnecting set hides both buttons and starts the checker
            // thread. That path needs a remembered MAC, and the Reconnect button is shown only
            // when one exists.
            AppController.IsConnecting = true;
            Init();
        }

        protected override void ShowDeviceConnection()
        {
            // The text is cleared on every call, and each branch below sets it again where needed.
            startBindings.textDeviceName.text = string.Empty;
            timePassed += Time.deltaTime;
            // A one-shot request, cleared straight after Disconnect so it acts only once. The address
            // is kept for Reconnect.
            if (AppController.forceMobileDisconnect)
            {
                SingletonComponent<AppController>.instance.Disconnect(false);
                AppController.forceMobileDisconnect = false;
            }
            
            if (RenveTorProcess.IsDeviceConnected)
            {
                // While connected, an outdated software version takes precedence over the logos
                // and buttons.
                AppController.UpdatingFirmware = false;
                if (SingletonComponent<AppController>.instance.IsSoftwareVersionOutdated())
                {
                    ShowUpdateSoftware();
                }
                else
                {
                    startBindings.textDeviceName.text = string.Empty;
                    startBindings.CortexLogo.SetActive(SingletonComponent<AppController>.instance.UseCortex);
                    startBindings.AxonLogo.SetActive(!SingletonComponent<AppController>.instance.UseCortex);
                    // A forced firmware update shows the PC-required message in place of the
                    // buttons.
                    if (AppController.ForcedUpdatingFirmware)
                    {
                        startBindings.textDeviceName.text = Loca.Translate("BD__start.firmwareUpdatePcRequired").ToUpper();
                    }
                    else
                    {
                        ShowButtons();
                    }
                }
            }
            else
            {
                startBindings.CortexLogo.SetActive(false);
                startBindings.AxonLogo.SetActive(false);
                // Order of precedence while disconnected: resetting, then receiving failsafe
                // values, then the plain connect prompts.
                if (AppController.ResettingDevice)
                {
                    startBindings.textDeviceName.text = Loca.Translate("BD__start.resettingDevice").ToUpper();
                    // IsDelayedMethodRunning keeps repeated calls from starting the coroutine
                    // again, because it is set right after the coroutine starts.
                    if(!AppController.IsDelayedMethodRunning)
                    {
                        Debug.Log("is resetting device");
                        ShowStart();
                        SingletonComponent<AppController>.instance.StartCoroutineResetModelDelayedAfterReset(3);
                        AppController.IsDelayedMethodRunning = true;
                    }
                }
                else if (AppController.ReceivingFailsafeValues)
                {
                    startBindings.textDeviceName.text = Loca.Translate("BD__start.receiveFailsafe").ToUpper();
                    if(!AppController.IsDelayedMethodRunning)
                    {
                        SingletonComponent<AppController>.instance.StartCoroutineWaitFailsafeDelayed();
                        AppController.IsDelayedMethodRunning = true;
                    }
                }
                else
                {
                    // All buttons are hidden first, and only the last branch shows Scan again,
                    // plus Reconnect when a MAC is remembered.
                    HideButtons();
                    if (!SingletonComponent<AppController>.instance.IsBluetoothLeCapable)
                    {
                        SingletonComponent<StartBindings>.instance.textDeviceName.text = Loca.Translate("BD__start.btleNotSupported").ToUpper();
                    }
                    else if (AppController.IsConnecting)
                    {
                        SingletonComponent<StartBindings>.instance.textDeviceName.text = Loca.Translate("BD__start.connecting").ToUpper();
                    }
                    else
                    {
                        startBindings.textDeviceName.text = Loca.Translate("BD__start.connectDevice").ToUpper();
                        startBindings.buttonScan.gameObject.SetActive(true);
                        if (SingletonComponent<AppController>.instance.SelectedMacAddress != null)
                        {
                            startBindings.buttonReconnect.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }
}
