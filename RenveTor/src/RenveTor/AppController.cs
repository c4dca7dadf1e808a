/*
 * Keeps one persistent controller that links the app to the device through a native engine loop
 * and a polling thread. StartRenveTorProcess runs BD32_PROCESS on a worker thread with a pinned
 * pointer to the shared RenveTorProcess.BD32_ARRAY struct. The checker thread waits for the
 * engine, retries booting, enforces minimum firmware and builds an Axon or Cortex model from that
 * same struct. On the main thread, Update writes dirty models back into the struct and shows any
 * popup left by the flasher thread. Static flags carry state between these threads, coroutines and
 * other controllers.
 */
using System;
using RenveTor;
using uGUIPanelManager;
using UnityEngine;
using UnityEngine.UI;
using System.Threading;
using System.Collections;

namespace RenveTor
{
	public class AppController : SingletonComponent<AppController>
	{
		/// <summary>
		/// Java side of the connection. Its static "instance" object receives the selected address
		/// and the disconnect call.
		/// </summary>
		private AndroidJavaClass renveTorDeviceConnectClass;
		/// <summary>
		/// Static flags read and written from the checker thread, the coroutines and other
		/// controllers. DeviceConnectionCheckActive keeps the checker loop running while it is
		/// true.
		/// </summary>
		public static bool DeviceConnectionCheckActive = true;
		public static bool UpdatingFirmware = false;
		public static bool ForcedUpdatingFirmware = false;
		public static bool ResettingDevice = false;
		public static bool ReceivingFailsafeValues = false;
		public static bool IsDelayedMethodRunning = false;
		public static bool IsConnecting = false;
		public static bool forceMobileDisconnect = false;

		/// <summary>
		/// The boot retry wait in milliseconds is STANDARD_WAIT_TIME_BOOT plus numBootRetries times
		/// EXTENDED_BOOT_INTERVAL: 10000 on the first retry and 15000 on the second.
		/// </summary>
		private static int STANDARD_WAIT_TIME_BOOT = 5000;
		private static int EXTENDED_BOOT_INTERVAL = 5000;
		public static int MAX_NUMBER_FLASHVERSION = 5;
		/// <summary>
		/// Lowest firmware_version, read as a short, that is accepted before a firmware update is
		/// required.
		/// </summary>
		public static int MINIMAL_FIRMWAREVERSION_AXON = 2000;
		public static int MINIMAL_FIRMWAREVERSION_CORTEX = 2000;

		private bool isMobile = true;
		/// <summary>
		/// Set in Start. OnDestroy tears down the threads and the connection only when the
		/// destroyed object has this id.
		/// </summary>
		private int appControllerInstanceId;
		private Thread bdProcessThread;
		private Thread deviceConnectionCheckerThread;
		/// <summary>
		/// Grows with each failed boot attempt to lengthen the wait, and is set back to 0 when
		/// BD32_PROCESS returns.
		/// </summary>
		private int numBootRetries = 0;

		public int PORT_NUMBER_USB = 0;


		private string selectedMacAddress;
		private string infoPopupTranslationId;
		private string firmwareUpdatePopupId;
		public string PATH_DATA_FOLDER = string.Empty;
		private CortexAdapter cortexAdapter;
		private CortexModel cortexModel;
		private AxonAdapter axonAdapter;
		private AxonModel axonModel;
		private bool reset;
		private bool isBluetoothLeCapable;
		private bool applyPresetsOnChangeActive;
		private bool useCortex;


		public bool IsMobile {
			get {
				return isMobile;
			}
			set {
				isMobile = value;
			}
		}

		public string SelectedMacAddress {
			get {
				return selectedMacAddress;
			}
			set {
				selectedMacAddress = value;
			}
		}

		public string InfoPopupTranslationId {
			get {
				return infoPopupTranslationId;
			}
			set {
				infoPopupTranslationId = value;
			}
		}

		public CortexAdapter CortexAdapter {
			get {
				return cortexAdapter;
			}
		}

		public CortexModel CortexModel {
			get {
				return cortexModel;
			}
			set {
				cortexModel = value;
			}
		}

		public AxonAdapter AxonAdapter {
			get {
				return axonAdapter;
			}
		}

		public AxonModel AxonModel {
			get {
				return axonModel;
			}
			set {
				axonModel = value;
			}
		}

		public bool Reset {
			get {
				return reset;
			}
			set {
				reset = value;
			}
		}

		public bool IsBluetoothLeCapable {
			get {
				return isBluetoothLeCapable;
			}
			set {
				isBluetoothLeCapable = value;
			}
		}

		public bool ApplyPresetsOnChangeActive {
			get {
				return applyPresetsOnChangeActive;
			}
			set {
				applyPresetsOnChangeActive = value;
			}
		}

		public bool UseCortex {
			get {
				return useCortex;
			}
			set {
				useCortex = value;
			}
		}

		private void Awake ()
		{
			renveTorDeviceConnectClass = new AndroidJavaClass("com.renvetor.btlibraryandroid.fragment.RenveTorDeviceConnect");
			// Make us singleton
			Application.targetFrameRate = 25;
			PATH_DATA_FOLDER = Application.dataPath;
			// A second AppController destroys itself, so the first stays the only instance and
			// survives scene loads.
			AppController[] instances = FindObjectsOfType<AppController>();
			if (instances.Length > 1) {
				Destroy (gameObject);
			} else {
				DontDestroyOnLoad (transform.gameObject);
			}
		}

		private void Start ()
		{
			Debug.Log ("instance id of appcontroller " + gameObject.GetInstanceID ());
			appControllerInstanceId = gameObject.GetInstanceID ();
			axonAdapter = new AxonAdapter ();
			cortexAdapter = new CortexAdapter ();
			// On desktop the checker starts at once. On mobile it waits for a later call to
			// StartDeviceConnectionCheckerThread.
			if (!isMobile) {
				StartDeviceConnectionCheckerThread ();
			}

		}

		private void OnDestroy ()
		{
			if (gameObject.GetInstanceID () == appControllerInstanceId) {
				Debug.Log ("Destroying original Appcontroller instance " + gameObject.GetInstanceID ());
				DeviceConnectionCheckActive = false;
				StopDeviceConnectionCheckerThread ();
				StopRenveTorProcessThread ();
				// Disconnect is skipped unless a device address was selected.
				if (isMobile && selectedMacAddress != null && selectedMacAddress != string.Empty) {
					Disconnect ();
				}
			}
		}

		void OnApplicationPause (bool pause)
		{
			if (pause) {
				Debug.Log ("onApplicationPause called");
				CloseBdProcess ();
				// Passing false keeps selectedMacAddress after the pause.
				Disconnect (false);
			}
		}

		private StartBindings startBindings {
			get {
				return SingletonComponent<StartBindings>.instance;
			}
		}

		private void Update ()
		{
			CheckIfWriteToBDIsNeeded ();
			// The flasher's thread leaves its popup here, since the UI is used on the main thread only.
			if (firmwareUpdatePopupId != null) {
				SingletonComponent<StartController>.instance.ShowPopup (null, firmwareUpdatePopupId);
				firmwareUpdatePopupId = null;
			}
		}

		public void CloseBdProcess ()
		{
			// Zeroes engine_control in the struct that BD32_PROCESS was given a pointer to.
			// StopRenveTorProcessThread does this before it aborts the thread.
			RenveTorProcess.BD32_ARRAY.engine_control = 0;
		}

		public IEnumerator DisconnectDelayed (bool clearDeviceAddress = true)
		{
			yield return new WaitForSeconds(1);
			Disconnect (clearDeviceAddress);
		}

		public void Disconnect (bool clearDeviceAddress = true)
		{
			Debug.Log ("calling disconnect with clear " + clearDeviceAddress + "!!!");
			// The flag is cleared before the abort, so the checker loop also stops at its next
			// check.
			DeviceConnectionCheckActive = false;
			IsConnecting = false;
			Reset = true;
			StopDeviceConnectionCheckerThread ();
			RenveTorProcess.Reset ();
			if (clearDeviceAddress) {
				selectedMacAddress = null;
			}
			StartController.Instance.ShowStart ();
		}

		private void DisconnectFromDevice ()
		{
			AndroidJavaObject jo = renveTorDeviceConnectClass.GetStatic<AndroidJavaObject> ("instance");
			jo.Call ("disconnect");
		}

		public unsafe void StartRenveTorProcess ()
		{
			// Only one engine thread is kept: a previous one is stopped first.
			if (bdProcessThread != null) {
				Debug.Log ("bdProcessThread != null");
				StopRenveTorProcessThread ();
			}
			bdProcessThread = new Thread (() => {
				Debug.Log ("starting BD process");
				// fixed pins the static struct for the whole blocking native call, so the pointer
				// passed to it stays valid.
				fixed (NativeMethods.bd32_t *ptr = &RenveTorProcess.BD32_ARRAY) {
					try {
						RenveTorProcess.IsRunning = true;
						int returnValue = NativeMethods.BD32_PROCESS (PORT_NUMBER_USB, ptr);
						Debug.Log (": return value of BD32 Process is " + returnValue);
						if (isMobile) {
							// On mobile, a return of -5 is logged as the engine already running
							// and changes nothing. Any other return raises forceMobileDisconnect
							// and clears process state and models.
							if (returnValue == -5) {
								Debug.Log ("StartRenveTorProcess return value: engine already running.");
							} else {
								Debug.Log ("StartRenveTorProcess: now force mobile device disconnect");
								forceMobileDisconnect = true;							
								RenveTorProcess.Reset ();
								ResetModels ();
							}
						} else {
							// On desktop, every return clears process state and models, so they
							// are rebuilt from the struct on a later pass.
							RenveTorProcess.Reset ();
							ResetModels ();
						}
						numBootRetries = 0;
					} catch {
						// ignored
					}
				}
			});
			// IsAlive is false for a thread that was never started, so the new thread is always
			// started here.
			if (!bdProcessThread.IsAlive) {
				bdProcessThread.Start ();
			}
		}

		public unsafe void StartDeviceConnectionCheckerThread ()
		{
			// The selected address is handed to the Java side before polling begins. Without an
			// address only a log line is written, and the thread still starts.
			if (selectedMacAddress != null) {
				AndroidJavaObject jo = renveTorDeviceConnectClass.GetStatic<AndroidJavaObject > ("instance");
				jo.Call ("initJavaEnvInC", selectedMacAddress);
				Debug.Log ("DeviceConnectionActive " + DeviceConnectionCheckActive + ", connected " + RenveTorProcess.IsDeviceConnected);
			} else {
				Debug.Log ("no device Adress!!!!!!!");
			}
			deviceConnectionCheckerThread = new Thread (() => {
				while (DeviceConnectionCheckActive) {

					// Each pass restarts the engine thread if it has stopped.
					if (!RenveTorProcess.IsRunning) {
						StartRenveTorProcess ();
					}

					// Spins without sleeping while engine_status is 0 or 1, or until the engine
					// stops running.
					while (RenveTorProcess.IsRunning && (RenveTorProcess.BD32_ARRAY.engine_status == 0 ||
					       RenveTorProcess.BD32_ARRAY.engine_status == 1)) {
						//wait until Engine started or changed from standby to running
					}


					// A firmware_version of 0 is treated as no device.
					if (((short)RenveTorProcess.BD32_ARRAY.csdata.firmware_version) == 0) {
						RenveTorProcess.IsDeviceConnected = false;
					}

					// A nonzero device_status means the device is connected, stuck in a firmware
					// update, or needs a boot retry. For a retry, command is held at 1 for the
					// retry wait and then set back to 0.
					if (RenveTorProcess.BD32_ARRAY.csdata.device_status != 0) {
						if (RenveTorProcess.CheckIfDeviceConnected ()) {
							RenveTorProcess.IsDeviceConnected = true;
						} else if (RenveTorProcess.IsFirmwareUpdateStuck ()) {
							// Mobile only raises a flag for the UI. Desktop runs the default
							// flasher itself, as a normal update.
							if (isMobile) {
								ForcedUpdatingFirmware = true;
							} else {
								Debug.Log ("fixing stuck firmware");
								UpdateDefaultFirmware (false);	
							}

						} else {
							RenveTorProcess.BD32_ARRAY.command = 1;
							numBootRetries++; 
							Thread.Sleep (STANDARD_WAIT_TIME_BOOT + numBootRetries * EXTENDED_BOOT_INTERVAL);
							RenveTorProcess.BD32_ARRAY.command = 0;
						}
					} 
					// Firmware and model handling is skipped while the update is stuck.
					if (!RenveTorProcess.IsFirmwareUpdateStuck ()) {
						if (RenveTorProcess.IsDeviceConnected && (short)RenveTorProcess.BD32_ARRAY.csdata.firmware_version > 0) {
							// Below the minimum, desktop starts a forced flash and returns, which
							// ends this thread. Mobile raises ForcedUpdatingFirmware and goes on
							// to build the model.
							if (!IsMinimumFirmwareInstalled ()) {
								if (isMobile) {
									ForcedUpdatingFirmware = true;
								} else {
									UpdateDefaultFirmware (true);
									return;
								}
							}
							UseCortex = IsCortex ();
							if (UseCortex) {
								// Each model is built from the struct only once, until ResetModels
								// clears it. IsDirty is cleared so Update does not write the fresh
								// copy straight back.
								if (cortexModel == null) {
									fixed (NativeMethods.bd32_t* ptr = &RenveTorProcess.BD32_ARRAY) {
										cortexModel = cortexAdapter.GetModelFromBDProcess (ptr);
									}
									cortexModel.IsDirty = false;
									Debug.Log (cortexModel);
								}
							} else {
								if (axonModel == null) {
									fixed (NativeMethods.bd32_t* ptr = &RenveTorProcess.BD32_ARRAY) {
										axonModel = axonAdapter.GetModelFromBDProcess (ptr);
									}
									axonModel.IsDirty = false;
									Debug.Log (axonModel);	
								}
							}
						} else {
							RenveTorProcess.IsDeviceConnected = false;
						}
					}

					// One pass per second.
					Thread.Sleep(1000);
				}
			});

			if (!deviceConnectionCheckerThread.IsAlive) {
				deviceConnectionCheckerThread.Start ();
			}
		}

		private void UpdateDefaultFirmware (bool forcedUpdate = false)
		{
			// Builds the path of the flasher executable in StreamingAssets, chosen by device type.
			if (IsCortex ()) {					
				UpdateFirmware (PATH_DATA_FOLDER + "/StreamingAssets/" + FirmwareUpdateController.DEFAULT_FIRMWARE_CORTEX_FILENAME, forcedUpdate);							
			} else {
				UpdateFirmware (PATH_DATA_FOLDER + "/StreamingAssets/" + FirmwareUpdateController.DEFAULT_FIRMWARE_AXON_FILENAME, forcedUpdate);				
			}
		}

		private bool IsMinimumFirmwareInstalled ()
		{
			// Example: a version of 1999 against a minimum of 2000 returns false.
			if (IsCortex ()) {
				if (((short)RenveTorProcess.BD32_ARRAY.csdata.firmware_version) < MINIMAL_FIRMWAREVERSION_CORTEX) {
					return false;
				}
			} else {
				if (((short)RenveTorProcess.BD32_ARRAY.csdata.firmware_version) < MINIMAL_FIRMWAREVERSION_AXON) {
					return false;
				}
			}
			return true;
		}

		private bool IsCortex ()
		{
			bool isCortex = false;
			// device_type 30 means Axon. Every other value, including 0, is treated as Cortex.
			int deviceType = RenveTorProcess.BD32_ARRAY.csdata.device_type;
			switch (deviceType) {
			case 30:
				isCortex = false;
				break;
			default:
				isCortex = true;
				break;
			}
			return isCortex;
		}

		public void StopDeviceConnectionCheckerThread ()
		{
			// ThreadState is a set of flags, so the Stopped bit is masked out. A thread that has
			// not stopped is aborted.
			if (deviceConnectionCheckerThread != null && (deviceConnectionCheckerThread.ThreadState & System.Threading.ThreadState.Stopped) != System.Threading.ThreadState.Stopped) {
				deviceConnectionCheckerThread.Abort ();
			}
		}

		public void StopRenveTorProcessThread ()
		{
			CloseBdProcess ();
			if (bdProcessThread != null && (bdProcessThread.ThreadState & System.Threading.ThreadState.Stopped) != System.Threading.ThreadState.Stopped) {
				bdProcessThread.Abort ();
			}

		}

		public bool IsSoftwareVersionOutdated ()
		{
			// The app is outdated when its version is below the connected model's
			// MinimalMajorSoftwareVersion. With no model for the current device type, the result
			// is false.
			if (AppController.instance.UseCortex) {
				if (AppController.instance.CortexModel != null) {				
					if (AppController.instance.CortexModel.MinimalMajorSoftwareVersion > Version.instance.GetVersionInt ()) {
						return true;
					}
				}
			} else {
				if (AppController.instance.AxonModel != null) {				
					if (AppController.instance.AxonModel.MinimalMajorSoftwareVersion > Version.instance.GetVersionInt ()) {
						return true;
					}
				}
			}
			return false;
		}

		public void StartCoroutineRestartDeviceConnectionCheckerThreadDelayed (bool resetModels = true)
		{
			StartCoroutine (RestartDeviceConnectionCheckerThreadDelayed (resetModels));				
		}

		public void StartCoroutineWaitFailsafeDelayed ()
		{
			StartCoroutine (WaitFailsafe ());				
		}

		public IEnumerator WaitFailsafe ()
		{
			yield return new WaitForSeconds(2);
			ReceivingFailsafeValues = false;
			IsDelayedMethodRunning = false;		
		}

		public IEnumerator RestartDeviceConnectionCheckerThreadDelayed (bool resetModels = true)
		{
			// After two seconds the models are cleared if requested, so the checker rebuilds them.
			// Then the checker thread is started again, and IsDelayedMethodRunning is cleared
			// last.
			yield return new WaitForSeconds(2);
			if (resetModels) {
				ResetModels ();		
			}
			ReceivingFailsafeValues = false;
			StartDeviceConnectionCheckerThread ();
			IsDelayedMethodRunning = false;
		}

		public void ResetModels ()
		{
			axonModel = null;
			cortexModel = null;
		}


		public void StartCoroutineResetModelDelayedAfterReset (int numSeconds)
		{
			StartCoroutine (ResetModelDelayedAfterReset (numSeconds));				
		}

		public IEnumerator ResetModelDelayedAfterReset (int numSeconds)
		{
			// Waits numSeconds, stops the engine and waits two more seconds. It then turns
			// connection checking back on and restarts the checker thread.
			Debug.Log ("ResetModelDelayedAfterReset1");
			yield return new WaitForSeconds(numSeconds);
			Debug.Log ("ResetModelDelayedAfterReset2");
			CloseBdProcess ();
			yield return new WaitForSeconds(2);
			ResettingDevice = false;
			IsConnecting = true;
			DeviceConnectionCheckActive = true;
			StartDeviceConnectionCheckerThread();
			IsDelayedMethodRunning = false;
		}

		public void ShowPanelMobile (string managedPanelName)
		{
			// Every panel is hidden first. Then the navigation panel for the device type and the
			// requested panel are shown.
			uGUIManager.instance.HideAllPanels (string.Empty, -1, true);
			if (useCortex) {
				uGUIManager.ShowPanel ("CortexNaviM", true, true, true);
			} else {
				uGUIManager.ShowPanel ("NaviM", true, true, true);
			}
			uGUIManager.ShowPanel (managedPanelName, true, true, true);			
		}

		public bool IsPanelShown (string sceneName)
		{
			// A panel counts as shown when it is a visible managed panel or a moving panel whose
			// target state is Visible. Null entries are skipped.
			bool isShowing = false;
			foreach (uGUIManagedPanel managedPanel in uGUIManager.instance.managedPanels) {
				if (managedPanel == null) {
					continue;
				}
				if (managedPanel.name == sceneName) {
					if (managedPanel.panelState == uGUIManagedPanel.PanelStates.Visible) {
						isShowing = true;
						break;
					}
				}
			}
			if (!isShowing) {
				foreach (uGUIMovingPanel movingPanel in uGUIManager.instance.movingPanels) {
					if (movingPanel == null || movingPanel.panel == null) {
						continue;
					}
					if (movingPanel.panel.name == sceneName) {
						if (movingPanel.targetState == uGUIManagedPanel.PanelStates.Visible) {
							isShowing = true;
							break;
						}
					}
				}
			}
			return isShowing;
		}

		public unsafe void CheckIfWriteToBDIsNeeded ()
		{
			// Called each frame from Update. While connected, each model marked dirty is written
			// into the shared struct through its adapter.
			if (RenveTorProcess.IsDeviceConnected) {
				// Read once: the process thread may clear the fields (ResetModels) meanwhile.
				AxonModel axonModel = this.axonModel;
				CortexModel cortexModel = this.cortexModel;
				if (axonModel != null) {
					if (axonModel.IsDirty) {
						fixed (NativeMethods.bd32_t* ptr = &RenveTorProcess.BD32_ARRAY) {
							axonAdapter.WriteToBDProcessFromModel (axonModel, ptr);
						}
						Debug.Log ("Writing axonModel to BDProcess " + axonModel);													
					} 
				}
				if (cortexModel != null) {
					if (cortexModel.IsDirty) {
						fixed (NativeMethods.bd32_t* ptr = &RenveTorProcess.BD32_ARRAY) {
							cortexAdapter.WriteToBDProcessFromModel (cortexModel, ptr);
						}
						Debug.Log ("Writing cortexModel to BDProcess");										
					}
				}
			}
		}

		public unsafe void SetSetupStateZero ()
		{
			// The adapter is chosen by useCortex, which the checker thread sets from the device
			// type.
			fixed (NativeMethods.bd32_t* ptr = &RenveTorProcess.BD32_ARRAY) {
				if (useCortex) {
					cortexAdapter.SetSetupStateZero (ptr);
				} else {
					axonAdapter.SetSetupStateZero (ptr);
				}
			}
		}

		public void UpdateFirmware (string path, bool forcedUpdate = false)
		{
			AppController appControllerInstance = SingletonComponent<AppController>.instance;			
			// Flashing runs on its own thread. The result for the UI goes back through
			// firmwareUpdatePopupId for Update to show.
			Thread myThread = new Thread (() => {
				System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo (path);
				// The arguments are the USB port, then the label and firmware hex files as
				// relative paths.
				start.Arguments = "-p " + appControllerInstance.PORT_NUMBER_USB.ToString () + " -l " + "default/label_current_default.hex" + " default/firmware_current_default.hex";
				start.UseShellExecute = false;
				start.RedirectStandardOutput = true;
				start.RedirectStandardError = true;
				start.CreateNoWindow = false;
				bool successful = true;

				using (System.Diagnostics.Process process = System.Diagnostics.Process.Start (start)) {
					string errorOutput = "";
					string line;
					// stdout is read alongside stderr, so a flasher that fills either pipe cannot
					// block here.
					System.Threading.Tasks.Task<string> output = process.StandardOutput.ReadToEndAsync ();
					// stderr is read until the flasher closes it. Any text there counts as
					// failure.
					while ((line = process.StandardError.ReadLine ()) != null) {
						errorOutput += line + "\n"; 
					}
					if(!string.IsNullOrEmpty(errorOutput)){
						FirmwareUpdateController.ApplicationLog(errorOutput);
						Debug.Log(errorOutput);	
						// A failed forced update shows the failure popup. A failed normal update
						// raises ForcedUpdatingFirmware instead.
						if(forcedUpdate){
							appControllerInstance.firmwareUpdatePopupId = "firmwareUpdateFailed";
						} else {
							ForcedUpdatingFirmware = true;
						}
						successful = false;
					}

					if(successful){
						FirmwareUpdateController.ApplicationLog(output.Result);
						Debug.Log(output.Result);	
						// After a success the thread waits six seconds and takes the new port from
						// RenveTorProcess.UsbModemPort. Only a normal update then shows the
						// success popup.
						Thread.Sleep (6000);
						appControllerInstance.PORT_NUMBER_USB = RenveTorProcess.UsbModemPort;
						if(!forcedUpdate){
							appControllerInstance.firmwareUpdatePopupId = "firmwareUpdateSuccessful";
						}
					}

				}
			});

			myThread.Start ();
		}

	}
}
