// Stand-in for the Android Bluetooth LE plugin (Java package com.renvetor.btlibraryandroid.fragment), reached through AndroidJavaClass; it finds the devices of STANDIN_BLE_DEVICES.
using System;
using System.Collections.Generic;
using System.Threading;
using com.unity3d.player;
using UnityEngine;

namespace com.renvetor.btlibraryandroid.fragment
{
	public class RenveTorBtLeCheck
	{
		public static RenveTorBtLeCheck instance;

		public static void start(string objectName)
		{
			instance = new RenveTorBtLeCheck();
		}

		public bool isBluetoothLECapable()
		{
			return Environment.GetEnvironmentVariable("STANDIN_BLE_LE") != "0";
		}
	}

	/// <summary>
	/// What a scan finds, one after another, about 0.5 s apart, each time sending UpdateDevices to
	/// the object named in start.
	/// </summary>
	public class RenveTorDeviceScan
	{
		public static RenveTorDeviceScan instance;

		private readonly string objectName;
		private readonly List<BluetoothDevice> found = new List<BluetoothDevice>();
		private int scan; // counts startScan/stopScan calls, so a scan thread knows when it is over

		private RenveTorDeviceScan(string objectName)
		{
			this.objectName = objectName;
		}

		public static void start(string objectName)
		{
			reset();
			instance = new RenveTorDeviceScan(objectName);
		}

		public static void reset()
		{
			if (instance != null) {
				instance.stopScan();
			}
			instance = null;
		}

		public void startScan()
		{
			int myScan;
			lock (found) {
				myScan = ++scan;
				found.Clear();
			}
			new Thread(() => {
				foreach (BluetoothDevice device in BluetoothDevice.Configured()) {
					Thread.Sleep(500);
					lock (found) {
						if (myScan != scan) {
							return;
						}
						found.Add(device);
						UnityPlayer.UnitySendMessage(objectName, "UpdateDevices", "");
					}
				}
			}) { IsBackground = true }.Start();
		}

		public void stopScan()
		{
			lock (found) {
				scan++;
			}
		}

		public BluetoothDevice[] getDeviceArray()
		{
			lock (found) {
				return found.ToArray();
			}
		}

		internal static bool Found(string address)
		{
			RenveTorDeviceScan s = instance;
			return s != null && Array.Exists(s.getDeviceArray(), d => d.getAddress() == address);
		}
	}

	public class RenveTorDeviceConnect
	{
		public static RenveTorDeviceConnect instance;

		private readonly string objectName;

		private RenveTorDeviceConnect(string objectName)
		{
			this.objectName = objectName;
		}

		public static void start(string objectName)
		{
			instance = new RenveTorDeviceConnect(objectName);
		}

		public static void reset()
		{
			instance = null;
		}

		// The simulated device is the only one the native engine reaches, so the address that the
		// real plugin hands to the native layer has nothing to select here.
		public void initJavaEnvInC(string address)
		{
		}

		public void setSelectedDeviceAddress(string address)
		{
		}

		public bool connect(string address)
		{
			if (!RenveTorDeviceScan.Found(address)) {
				return false;
			}
			UnityPlayer.UnitySendMessage(objectName, "OnConnect", "");
			return true;
		}

		public void write(byte[] data)
		{
			Debug.Log("RenveTorDeviceConnect: wrote " + BitConverter.ToString(data));
		}

		public void disconnect()
		{
			UnityPlayer.UnitySendMessage(objectName, "OnDisconnect", "");
		}
	}

	/// <summary>
	/// A found device (android.bluetooth.BluetoothDevice); getName() is null for a device that
	/// reports no name.
	/// </summary>
	public class BluetoothDevice
	{
		private readonly string name, address;

		private BluetoothDevice(string name, string address)
		{
			this.name = name;
			this.address = address;
		}

		public string getName()
		{
			return name;
		}

		public string getAddress()
		{
			return address;
		}

		public int getType()
		{
			return 2; // DEVICE_TYPE_LE
		}

		/// <summary>
		/// STANDIN_BLE_DEVICES: `name=address;name=address`, an empty name for a device without one.
		/// </summary>
		internal static List<BluetoothDevice> Configured()
		{
			string setting = Environment.GetEnvironmentVariable("STANDIN_BLE_DEVICES") ?? "RenveTor=00:11:22:33:44:55";
			List<BluetoothDevice> devices = new List<BluetoothDevice>();
			foreach (string entry in setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) {
				string[] parts = entry.Split(new[] { '=' }, 2);
				devices.Add(new BluetoothDevice(parts[0] == "" ? null : parts[0], parts.Length > 1 ? parts[1] : ""));
			}
			return devices;
		}
	}
}
