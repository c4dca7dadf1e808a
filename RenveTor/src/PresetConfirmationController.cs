/*
 * Confirms or cancels a change of model size and flight style on the Axon model. Apply writes the
 * current model to the native bd32 buffer through the Axon adapter, then applies the matching
 * presets and hides the panel. Cancel restores the previous size and flight style, refreshes the
 * dashboard dropdowns and hides the panel.
 */
using RenveTor;
using NNScripts;
using UnityEngine;

public class PresetConfirmationController : MonoBehaviour
{
    private string PRESET_CONFIRMATION_PANEL_NAME = "PresetConfirmationM";


    public PresetConfirmationController()
    {
    }

    public unsafe void OnApplyClick()
    {
        AxonModel axonModel = SingletonComponent<AppController>.instance.AxonModel;
        // The buffer is pinned so the adapter gets a stable pointer, which the garbage collector
        // cannot move until the block ends.
        fixed (NativeMethods.bd32_t* bd32 = &RenveTorProcess.BD32_ARRAY)
        {
            SingletonComponent<AppController>.instance.AxonAdapter.WriteToBDProcessFromModel(axonModel, bd32);
        }

        this.ApplyPresets(axonModel.ModelSize, axonModel.FlightStyle);
    }

    public void OnCancelClick()
    {
        AxonModel axonModel = SingletonComponent<AppController>.instance.AxonModel;
        // The old values are restored before the dropdowns are refreshed, so the dropdowns show
        // the reverted choice.
        axonModel.ModelSize = axonModel.OldModelSize;
        axonModel.FlightStyle = axonModel.OldFlightStyle;
        DashboardController controller = UnityEngine.Object.FindObjectOfType<DashboardController>();
        controller.UpdateModelSizeAndFlightStyleDropDown();
        this.HidePanel();
    }

    private void HidePanel()
    {
        uGUIPanelManager.uGUIManager.HidePanel(PRESET_CONFIRMATION_PANEL_NAME);
    }

    public void ApplyPresets(AxonModel.AxonModelSize modelSize, AxonModel.AxonFlightStyle flightStyle)
    {
        SingletonComponentSelf<PresetValues>.instance.Set(modelSize, flightStyle);
        Debug.Log("apply presets");
        this.HidePanel();
    }
}
