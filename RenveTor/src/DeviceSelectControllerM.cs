/*
 * Runs the device-selection screen. A scan runs on the Android Bluetooth library and stops on its
 * own after SCANTIME seconds. Update mirrors the scanning state onto the scan button and spinner
 * every frame. GetDevices turns the library's device array into Device models, and the table
 * controller shows them. A confirmed selection writes the MAC address here and into AppController,
 * then switches to the "StartM" panel. Awake must find a DeviceSelectBindings in the scene,
 * because every later UI call goes through it.
 */
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using RenveTor;
using uGUIPanelManager;
using UnityEngine;
using UnityEngine.UI;

public class DeviceSelectControllerM : SingletonComponent<DeviceSelectControllerM>
{

    /// <summary>
    /// Scan length in seconds, counted with Time.deltaTime in Update.
    /// </summary>
    private float SCANTIME = 7f;
    private float timeScanning;

    private List<Device> deviceList = new List<Device>();
    private bool isScanning;

    private AndroidJavaClass renveTorDeviceScanClass;
    private AndroidJavaClass renveTorDeviceConnectClass;
    private string deviceMacAddress;

    private DeviceSelectBindings bindings;

    public string DeviceMacAddress
    {
        get => deviceMacAddress;
        set => deviceMacAddress = value;
    }

    public void Awake()
    {
        Debug.Log("DeviceSelectControllerM Awake");
        // Takes the first DeviceSelectBindings found; if there is none, indexing [0] throws.
        bindings = (DeviceSelectBindings)FindObjectsOfType(typeof(DeviceSelectBindings))[0];

        renveTorDeviceScanClass = new AndroidJavaClass("com.renvetor.btlibraryandroid.fragment.RenveTorDeviceScan");
        renveTorDeviceConnectClass = new AndroidJavaClass("com.renvetor.btlibraryandroid.fragment.RenveTorDeviceConnect");

    }

    public void Update()
    {
        if (isScanning)
        {
            timeScanning += Time.deltaTime;
            // At a steady 60 fps this is reached after about 420 frames. StopScan resets
            // timeScanning to 0, so each scan gets the full time again.
            if (timeScanning >= SCANTIME)
            {
                StopScan();
            }
        }

        // Set every frame, so the UI also follows scans that StopScan ended earlier in this same
        // frame.
        if (isScanning)
        {
            bindings.scanButton.interactable = false;
            bindings.scanningImage.gameObject.SetActive(true);

        }
        else
        {
            bindings.scanButton.interactable = true;
            bindings.scanningImage.gameObject.SetActive(false);
        }


    }

    public void Init()
    {
        StartScan();
    }

    public void StartScan()
    {
        isScanning = true;
        AndroidJavaObject deviceScan = renveTorDeviceScanClass.GetStatic<AndroidJavaObject>("instance");
        deviceScan.Call("startScan");

    }


    public void StopScan()
    {
        isScanning = false;
        timeScanning = 0f;
        AndroidJavaObject deviceScan = renveTorDeviceScanClass.GetStatic<AndroidJavaObject>("instance");
        deviceScan.Call("stopScan");
    }

    /// <summary>
    /// Coroutine. It clears the table and shows the spinner, then waits 6 seconds of scaled time,
    /// which is shorter than the 7-second auto-stop. After that it fills the table from the devices
    /// found so far.
    /// </summary>
    public IEnumerator GetDevicesDelayed()
    {
        bindings.tableController.Clear();
        bindings.scanningImage.gameObject.SetActive(true);
        yield return new WaitForSeconds(6f);
        bindings.scanningImage.gameObject.SetActive(false);
        GetDevices();
        bindings.tableController.SetTableModel(deviceList);



    }

    public void UpdateDevices()
    {
        GetDevices();
        bindings.tableController.SetTableModel(deviceList);
    }

    /// <summary>
    /// Builds a new list on every call, so a list handed earlier to the table controller is not
    /// changed. Devices with a null name are skipped but still disposed.
    /// </summary>
    public void GetDevices()
    {

        deviceList = new List<Device>();
        AndroidJavaObject deviceScan = renveTorDeviceScanClass.GetStatic<AndroidJavaObject>("instance");
        AndroidJavaObject[] listdevices = deviceScan.Call<AndroidJavaObject[]>("getDeviceArray");

        Debug.Log("found " + listdevices.Length + " devices");

        for (int i = 0; i < listdevices.Length; i++)
        {
            AndroidJavaObject device = listdevices[i];

            string deviceName = device.Call<string>("getName");
            if (deviceName != null)
            {

                string deviceAdress = device.Call<string>("getAddress");
                int deviceType = device.Call<int>("getType");

                Device deviceModel = new Device();
                deviceModel.name = deviceName;
                deviceModel.macAddress = deviceAdress;


                deviceList.Add(deviceModel);

                if (deviceName.StartsWith("bavar"))
                {
                    Debug.Log("BD address: " + deviceAdress);
                }

                Debug.Log("Index: " + i + " " + deviceName + ", address: " + deviceAdress + ", type: " + deviceType);
            }
            // Releases the JNI reference for each element, including skipped ones.
            device.Dispose();
        }
        deviceScan.Dispose();
    }

    public void OnHomeButtonClick()
    {
        RenveTor.StartController.Instance.ShowStart();
    }

    /// <summary>
    /// With no selection it logs an error and returns, so IsConnecting and the panel stay
    /// unchanged. Otherwise both address holders get the same MAC before the "StartM" panel is
    /// shown.
    /// </summary>
    public void OnClickConnect()
    { 
        if (bindings.tableController.SelectedDevice != null)
        {
            DeviceMacAddress = bindings.tableController.SelectedDevice.macAddress;
            SingletonComponent<RenveTor.AppController>.instance.SelectedMacAddress =
                bindings.tableController.SelectedDevice.macAddress;
        }
        else
        {
            Debug.LogError("no device found to connect to");
            return;
        }
        RenveTor.AppController.IsConnecting = true;
        uGUIManager.ShowPanel("StartM", false, false, false);
    }

    public void OnConnect()
    {
        Debug.Log("received message connected");
    }

    /// <summary>
    /// CloseBdProcess runs before Disconnect(false).
    /// </summary>
    public void OnDisconnect()
    {
        Debug.Log("received message disconnected");
        RenveTor.AppController.instance.CloseBdProcess();
        RenveTor.AppController.instance.Disconnect(false);
    }
}
