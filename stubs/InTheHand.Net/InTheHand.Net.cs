// Stand-in for 32feet.NET, which no registry here serves, and for the Bluetooth radio it drives.
// The radio sees the devices in InRange, each one's serial port a TCP port on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using InTheHand.Net.Bluetooth;

namespace InTheHand.Net
{
	/// <summary>
	/// Imitates 32feet.NET's address, radio and client types around one shared radio. Its InRange
	/// table supplies the discovered devices while Mode is Connectable, and also their names and
	/// ports.
	/// </summary>
	public struct BluetoothAddress
	{
		long value;

		public static BluetoothAddress Parse(string text)
		{
			if (!Regex.IsMatch(text, @"(?i)^([0-9A-F]{2}:){5}[0-9A-F]{2}\z|^[0-9A-F]{12}\z"))
				throw new FormatException("Not a Bluetooth address: " + text);
			return new BluetoothAddress { value = Convert.ToInt64(text.Replace(":", ""), 16) };
		}

		public override string ToString()
		{
			return value.ToString("X12");
		}
	}
}

namespace InTheHand.Net.Bluetooth
{
	public enum HardwareStatus { Shutdown, Running }

	public enum RadioMode { PowerOff, Connectable }

	public static class BluetoothService
	{
		public static readonly Guid SerialPort = new("00001101-0000-1000-8000-00805F9B34FB");
	}

	public class BluetoothRadio
	{
		public static readonly BluetoothRadio PrimaryRadio = new();

		public readonly Dictionary<BluetoothAddress, (string Name, int Port)> InRange = new();

		public RadioMode Mode { get; set; }

		public HardwareStatus HardwareStatus => Mode == RadioMode.Connectable ? HardwareStatus.Running : HardwareStatus.Shutdown;
	}
}

namespace InTheHand.Net.Sockets
{
	public class BluetoothClient : IDisposable
	{
		public Socket Client { get; set; } = new(SocketType.Stream, ProtocolType.Tcp);

		/// <summary>
		/// Unlike 32feet.NET, this stub ignores the service Guid.
		/// </summary>
		public void Connect(BluetoothAddress address, Guid service)
		{
			Client.Connect(IPAddress.Loopback, BluetoothRadio.PrimaryRadio.InRange[address].Port);
		}

		public NetworkStream GetStream()
		{
			return new NetworkStream(Client);
		}

		public BluetoothDeviceInfo[] DiscoverDevices()
		{
			if (BluetoothRadio.PrimaryRadio.HardwareStatus != HardwareStatus.Running)
				return new BluetoothDeviceInfo[0];
			return BluetoothRadio.PrimaryRadio.InRange.Keys.Select(address => new BluetoothDeviceInfo(address)).ToArray();
		}

		public void Close()
		{
			Client.Close();
		}

		public void Dispose()
		{
			Client.Dispose();
		}
	}

	public class BluetoothDeviceInfo
	{
		public BluetoothAddress DeviceAddress { get; }

		public string DeviceName => BluetoothRadio.PrimaryRadio.InRange[DeviceAddress].Name;

		public BluetoothDeviceInfo(BluetoothAddress address)
		{
			DeviceAddress = address;
		}
	}
}
