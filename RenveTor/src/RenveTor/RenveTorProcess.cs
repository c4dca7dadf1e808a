/*
 * Keeps the shared native block and the connection flags as static state. It also finds the first
 * USB modem serial port number and reads device_status bits to report the connection and stuck
 * firmware updates.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using RenveTor;

namespace RenveTor {
	public class RenveTorProcess {
		/// <summary>
		/// Because this is a static struct field, its address must be pinned with fixed before it
		/// is passed to native code.
		/// </summary>
		public static NativeMethods.bd32_t BD32_ARRAY;
		public static bool IsDeviceConnected = false;
		public static bool IsRunning = false;

		public RenveTorProcess () {
		}

		/// <summary>
		/// The number of the first USB modem serial port (COMn, /dev/ttyACMn) that the system lists,
		/// else 0.
		/// </summary>
		public static int UsbModemPort {
			get {
				foreach (string port in System.IO.Ports.SerialPort.GetPortNames()) {
					Match match = Regex.Match(port, @"^(?:COM|/dev/ttyACM)(\d+)$");
					if (match.Success) {
						return int.Parse(match.Groups[1].Value);
					}
				}
				return 0;
			}
		}

		public static bool CheckIfDeviceConnected () {
			byte[] byteArray = BitConverter.GetBytes(RenveTorProcess.BD32_ARRAY.csdata.device_status);
			if (Util.IsBitSet(byteArray[0], 0)) {
				return true;
			} else {
				return false;
			}
		}

		public static bool IsFirmwareUpdateStuck () {
			byte[] byteArray = BitConverter.GetBytes(RenveTorProcess.BD32_ARRAY.csdata.device_status);
			// A clear bit 1 means stuck, so a zeroed block, such as the one left by Reset, reports
			// a stuck update.
			if (Util.IsBitSet(byteArray[0], 1)) {
				return false;
			} else {
				return true;
			}
		}

		public static void Reset () {
			// Replaces the block with an all-zero struct, so the checks above report not connected
			// and stuck until new data arrives.
			RenveTorProcess.BD32_ARRAY = new NativeMethods.bd32_t ();
			RenveTorProcess.IsDeviceConnected = false;
			RenveTorProcess.IsRunning = false;
		}
	}
}
