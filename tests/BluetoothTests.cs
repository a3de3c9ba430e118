/*
 * Exercises printer discovery and the client adapter through the stub radio, whose static InRange
 * table both tests share. The first test expects discovery to power on a radio that is off and to
 * list addresses as twelve upper-case hex digits. The second checks the bytes that a local TCP
 * listener receives.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using QuanoVan;
using SELNONO;
using Xunit;

public class BluetoothTests
{
	[Fact]
	public void FindPrintersPowersTheRadioAndListsDevices()
	{
		BluetoothRadio radio = BluetoothRadio.PrimaryRadio;
		radio.Mode = RadioMode.PowerOff;
		radio.InRange.Clear();
		radio.InRange[BluetoothAddress.Parse("00:11:22:33:44:55")] = ("Label", 1);
		radio.InRange[BluetoothAddress.Parse("0a0b0c0d0e0f")] = ("Receipt", 2);

		BluetoothDeviceDescriptor[] printers = Bluetooth.FindPrinters();

		Assert.Equal(HardwareStatus.Running, radio.HardwareStatus);
		Assert.Equal(new[] { "001122334455 Label", "0A0B0C0D0E0F Receipt" }, printers.Select(p => p.MacAddress + " " + p.FriendlyName));
	}

	[Fact]
	public void AdapterSendsBytesAndReadsTheName()
	{
		string mac = "AA:BB:CC:DD:EE:FF";
		// Port 0 lets the system choose a free port, which the radio entry below then maps to.
		TcpListener listener = new(IPAddress.Loopback, 0);
		listener.Start();
		BluetoothRadio.PrimaryRadio.InRange[BluetoothAddress.Parse(mac)] = ("Printer", ((IPEndPoint)listener.LocalEndpoint).Port);
		BluetoothClientAdapter adapter = new BluetoothClientAdapter(mac);

		adapter.Connect();
		adapter.GetStream().Write(new byte[] { 1, 2, 3 });
		string name = adapter.GetFriendlyName();
		adapter.Close();
		adapter.Close();

		MemoryStream received = new();
		// CopyTo returns only once the sending side has shut its connection.
		using (TcpClient printer = listener.AcceptTcpClient())
			printer.GetStream().CopyTo(received);
		listener.Stop();
		Assert.Equal(new byte[] { 1, 2, 3 }, received.ToArray());
		Assert.Equal("Printer", name);
	}
}
