// Places printers in range of the stand-in radio, lists those found, and sends standard input to the first.
// Run: echo Hello | dotnet run --project example -- ADDRESS NAME PORT ...
using System;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using QuanoVan;
using SELNONO;

// Arguments come in triples of address, name and port; an incomplete last triple throws
// IndexOutOfRangeException.
for (int i = 0; i < args.Length; i += 3)
	BluetoothRadio.PrimaryRadio.InRange[BluetoothAddress.Parse(args[i])] = (args[i + 1], int.Parse(args[i + 2]));
foreach (BluetoothDeviceDescriptor printer in Bluetooth.FindPrinters())
	Console.WriteLine(printer.MacAddress + " " + printer.FriendlyName);
// Standard input goes to the first address given.
BluetoothClientAdapter adapter = new BluetoothClientAdapter(args[0]);
adapter.Connect();
Console.OpenStandardInput().CopyTo(adapter.GetStream());
Console.WriteLine("Sent to " + adapter.GetFriendlyName());
adapter.Close();
