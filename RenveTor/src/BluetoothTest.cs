/*
 * Drives an Android Bluetooth library from Unity through JNI proxies. Start registers this
 * object's name with the library's scan and connect classes. Each action then looks up the static
 * "instance" on the matching Java class: scanning, listing devices, connecting, disconnecting and
 * writing. Start must run before any other method, because the Java class proxies are created
 * there.
 */
using UnityEngine;

public class BluetoothTest : MonoBehaviour
{
    private string selectedDeviceAdress;
    private AndroidJavaClass renveTorDeviceScanClass;
    private AndroidJavaClass renveTorDeviceConnectClass;

    private AndroidJavaClass renveTorDeviceScanFragmentClass;
    private AndroidJavaClass renveTorDeviceConnectFragmentClass;
    /// <summary>
    /// Index of the last listed device whose name starts with "bavar"; GetDevices sets it.
    /// </summary>
    private int renveTorDeviceIndex;

    // Start is called before the first frame update
    void Start()
    {
        // Passes the GameObject name "BluetoothTest" to the Java side.
        renveTorDeviceScanFragmentClass = new AndroidJavaClass("com.renvetor.btlibraryandroid.fragment.RenveTorDeviceScan");
        renveTorDeviceScanFragmentClass.CallStatic("start", "BluetoothTest");

        renveTorDeviceConnectFragmentClass = new AndroidJavaClass("com.renvetor.btlibraryandroid.fragment.RenveTorDeviceConnect");
        renveTorDeviceConnectFragmentClass.CallStatic("start", "BluetoothTest");

    }

    public void StopScan()
    {
        // Each call reads the Java static field "instance" again instead of caching it.
        AndroidJavaObject deviceScan = renveTorDeviceScanFragmentClass.GetStatic<AndroidJavaObject>("instance");
        deviceScan.Call("stopScan");
    }

    public void StartScan()
    {
        AndroidJavaObject deviceScan = renveTorDeviceScanFragmentClass.GetStatic<AndroidJavaObject>("instance");
        deviceScan.Call("startScan");

    }

    /// <summary>
    /// Logs every device that has a name. For names starting with "bavar" it stores the index and
    /// address; the loop overwrites them, so the last match wins. Devices with a null name are
    /// skipped and not logged.
    /// </summary>
    public void GetDevices()
    {
        Debug.Log("Get Devices");
        AndroidJavaObject deviceScan = renveTorDeviceScanFragmentClass.GetStatic<AndroidJavaObject>("instance");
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
                if (deviceName.StartsWith("bavar"))
                {
                    renveTorDeviceIndex = i;
                    selectedDeviceAdress = deviceAdress;
                    Debug.Log("BD address: " + selectedDeviceAdress);
                }
               
                Debug.Log("Index: " + i + " " + deviceName + ", address: " + deviceAdress + ", type: " + deviceType);
            }
        }
    }

    /// <summary>
    /// Scanning is stopped before connecting. The address chosen in DeviceSelectControllerM
    /// replaces any address found by GetDevices, and it is set on the Java object before connect is
    /// called with it.
    /// </summary>
    public void Connect()
    {
        StopScan();
        selectedDeviceAdress = DeviceSelectControllerM.instance.DeviceMacAddress;
        AndroidJavaObject deviceConnect = renveTorDeviceConnectFragmentClass.GetStatic<AndroidJavaObject>("instance");
        deviceConnect.Call("setSelectedDeviceAddress", selectedDeviceAdress);
        Debug.Log("try to connect");
        bool result = deviceConnect.Call<bool>("connect", selectedDeviceAdress);
    }

    public void Disconnect()
    {

        AndroidJavaObject deviceConnect = renveTorDeviceConnectFragmentClass.GetStatic<AndroidJavaObject>("instance");
        Debug.Log("disconnect");
        deviceConnect.Call("disconnect");
    }

    public void Write()
    {
        AndroidJavaObject deviceConnect = renveTorDeviceConnectFragmentClass.GetStatic<AndroidJavaObject>("instance");
        // The UTF-8 bytes of "test" give a 4-byte payload.
        byte[] test = System.Text.Encoding.UTF8.GetBytes("test");
        deviceConnect.Call("write", test);
    }

    /// <summary>
    /// Public and parameterless, so it can be called by name on the GameObject registered in Start.
    /// </summary>
    public void OnConnect()
    {
       
        Debug.Log("successfully connected");
    }

    public void OnDisconnect()
    {
        Debug.Log("successfully disconnected");
    }


    // Update is called once per frame
    void Update()
    {

    }
}
