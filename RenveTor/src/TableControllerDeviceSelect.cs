/*
 * Lists Device rows through Helper_Populator, with every row's checkbox in one shared ToggleGroup.
 * The selected device follows the toggles, and the connect button is interactable only while a
 * device is selected.
 */
using RenveTor;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TableControllerDeviceSelect : Helper_Populator<Device>
{
    public ToggleGroup toggleGroup;
    
    public Button connectButton;
    private Device selectedDevice;
    List<Device> deviceList = new List<Device>();
    
    public Device SelectedDevice
    {
        get { return selectedDevice; }
        set { selectedDevice = value; }
    }

    public void OnToggleValueChanged(bool value, Toggle checkbox, Device device)
    {
        Debug.Log("toggle value changed to " + value);
        
        if (value)
        {
            selectedDevice = device;
        }
        else
        {
            // Turning a toggle off clears the selection and disables the connect button until
            // another toggle turns on.
            selectedDevice = null;
        }
        
        if (selectedDevice != null)
        {
            Debug.Log("selected device name is " + selectedDevice.name);
            connectButton.interactable = true;
        }
        else
        {
            connectButton.interactable = false;
        }
    }

    public void SetTableModel(List<Device> devices)
    {
        // The old rows are cleared before the new list is stored and populated asynchronously. The
        // list reference is kept as given rather than copied.
        Clear();
        deviceList = devices;
        PopulateAsync(deviceList.ToArray());
    }
    
    public override void CreateObject(Device source, GameObject obj, int index)
    {
        LineBinding bindings = obj.GetComponent<LineBinding>();
        // Putting every checkbox in the same group keeps at most one row on at a time.
        bindings.checkbox.group = toggleGroup;
        bindings.checkbox.onValueChanged.AddListener(
            (value) => OnToggleValueChanged(value, bindings.checkbox, bindings.device)
        );
        bindings.Init(source);
    }
}
