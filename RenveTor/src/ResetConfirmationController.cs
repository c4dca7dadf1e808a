/*
 * Confirmation dialog for a device reset. Yes sends the reset through the Cortex or Axon adapter,
 * chosen by UseCortex, then marks the device as resetting and disconnected and stops the
 * connection checker thread. No hides the mobile or the desktop panel, depending on IsMobile.
 */
using UnityEngine;
using RenveTor;
using NNScripts;

public class ResetConfirmationController : MonoBehaviour
{
    private string RESET_CONFIRMATION_PANEL_NAME = "ResetConfirmationM";
    
    public ResetConfirmationController()
    {

    }

    public void OnYesClick()
    {
        SendResetCommand();
    }

    public void OnNoClick()
    {
        uGUIPanelManager.uGUIManager.HidePanel(SingletonComponent<AppController>.instance.IsMobile ? RESET_CONFIRMATION_PANEL_NAME : "ResetConfirmation");
    }

    public unsafe void SendResetCommand()
    {
        PlayerPrefs.SetInt(PlayerPrefsConstants.FLIGHTSTYLE, 1);
        fixed (NativeMethods.bd32_t* bd32 = &RenveTorProcess.BD32_ARRAY)
        {
            if (SingletonComponent<AppController>.instance.UseCortex)
            {
                SingletonComponent<AppController>.instance.CortexAdapter.ResetDevice(bd32);
            }
            else
            {
                SingletonComponent<AppController>.instance.AxonAdapter.ResetDevice(bd32);
            }
        }
        // StartControllerM.ShowDeviceConnection reads ResettingDevice and the disconnected state
        // to show the resetting text and schedule the delayed model reset.
        AppController.ResettingDevice = true;
        AppController.DeviceConnectionCheckActive = false;
        Debug.Log("disabled device coonection check");
        RenveTorProcess.IsDeviceConnected = false;
        AppController.IsConnecting = false;
        SingletonComponent<AppController>.instance.StopDeviceConnectionCheckerThread();
    }
}
