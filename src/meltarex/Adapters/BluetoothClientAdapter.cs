/*
 * Wraps a Bluetooth client tied to one device address parsed from a MAC string, connecting to the
 * device's serial port service and exposing the underlying socket and network stream. Callers
 * construct it, call Connect, then use GetStream or Client. Close releases the client and sets it
 * to null, so no other member should be used afterwards.
 */
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using System.Net.Sockets;

namespace SELNONO
{
	public class BluetoothClientAdapter
	{
		InTheHand.Net.Sockets.BluetoothClient client;

		InTheHand.Net.BluetoothAddress address;

		public BluetoothClientAdapter(string macAddress)
		{
			// The MAC string is parsed once here; the client is created without opening any
			// connection.
			initialize(BluetoothAddress.Parse(macAddress));
		}

		private void initialize(InTheHand.Net.BluetoothAddress address)
		{
			this.address = address;
			client = new BluetoothClient();
		}

		/// <summary>
		/// Close the port
		/// </summary>
		public virtual void Close()
		{
			// The null check makes repeated Close calls harmless, since the first call clears the
			// field.
			if (client != null)
			{
				client.Close();
				client.Dispose();
                client = null;
			}
		}

		public Socket Client
		{
			get
			{
				return client.Client;
			}
			set
			{
				client.Client = value;
			}
		}

		public NetworkStream GetStream()
		{
			return client.GetStream();
		}

		public void Connect()
		{
			client.Connect(address, InTheHand.Net.Bluetooth.BluetoothService.SerialPort);
		}

		public string GetFriendlyName()
		{
			// Builds a new device-info object from the stored address on each call, so the name is
			// not cached.
			return new BluetoothDeviceInfo(address).DeviceName;
		}

	}
}
