/*
 * Discovers nearby Bluetooth devices and turns each one into a descriptor holding its address
 * string and device name. FindPrinters first calls EnsureBluetoothIsEnabled, then runs a discovery
 * with a client that is disposed once the results are mapped. Every discovered device is returned,
 * with no filtering by device type.
 */
using System.Collections.Generic;

using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using System.Net.Sockets;

namespace QuanoVan
{
	public class BluetoothDeviceDescriptor
	{
		public readonly string MacAddress;
		public readonly string FriendlyName;

		public BluetoothDeviceDescriptor(string macAddress, string friendlyName)
		{
			MacAddress = macAddress;
			FriendlyName = friendlyName;
		}
	}

    public class Bluetooth
    {
		public static BluetoothDeviceDescriptor[] FindPrinters()
		{
			EnsureBluetoothIsEnabled();

			using (BluetoothClient bc = new BluetoothClient())
			{
				BluetoothDeviceInfo[] bluetoothDevices = bc.DiscoverDevices();
				return bluetoothDevicesToDiscoveredPrinters(bluetoothDevices);
			}
		}

		private static BluetoothDeviceDescriptor[] bluetoothDevicesToDiscoveredPrinters(BluetoothDeviceInfo[] bluetoothDevices)
		{
			List<BluetoothDeviceDescriptor> discoveredPrinters = new List<BluetoothDeviceDescriptor>();
			// A null discovery result gives an empty array rather than null.
			if (bluetoothDevices != null)
			{
				foreach (BluetoothDeviceInfo bluetoothDevice in bluetoothDevices)
				{
					discoveredPrinters.Add(new BluetoothDeviceDescriptor(bluetoothDevice.DeviceAddress.ToString(), bluetoothDevice.DeviceName));
				}
			}
			return discoveredPrinters.ToArray();
		}

		public static void EnsureBluetoothIsEnabled()
		{
			if (BluetoothRadio.PrimaryRadio.HardwareStatus != HardwareStatus.Running)
			{
				BluetoothRadio.PrimaryRadio.Mode = RadioMode.Connectable;
				const int SLEEP_PERIOD = 100;
				int MAX_WAIT = 8000;
				// Polls every 100 ms for up to 8000 ms of counted sleep, which is at most 80
				// sleeps. It returns silently even if the radio is still not running.
				for (int i = 0; (i < MAX_WAIT) && (BluetoothRadio.PrimaryRadio.HardwareStatus != HardwareStatus.Running); i += SLEEP_PERIOD)
					System.Threading.Thread.Sleep(SLEEP_PERIOD);
			}
		}
	}
}
