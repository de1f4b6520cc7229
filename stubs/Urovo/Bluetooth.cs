// Stand-in for the Bluetooth part of the Urovo device SDK (Device.dll): discovery, pairing and
// connecting. Discovery finds one printer stand-in, BT-PRINTER at 00:11:22:33:44:55.
using System;
using System.Threading;

namespace Urovo
{
    public class DeviceInfo
    {
        public string Name { get; private set; }
        public string Address { get; private set; }

        public DeviceInfo(string name, string address)
        {
            Name = name;
            Address = address;
        }
    }

    public class InquiryResultEventArgs : EventArgs
    {
        public DeviceInfo Info { get; private set; }

        public InquiryResultEventArgs(DeviceInfo info)
        {
            Info = info;
        }
    }

    public class Bluetooth
    {
        private const string PrinterName = "BT-PRINTER";
        private const string PrinterAddress = "00:11:22:33:44:55";

        private string paired;

        public event EventHandler<InquiryResultEventArgs> InquiryResult;

        public bool IsConnected { get; private set; }

        // Blocks for the inquiry, so callers run it off the UI thread. As with the real SDK, the
        // result is raised on a background thread of its own; handlers marshal to the UI.
        public void DiscoverDevice()
        {
            Thread th = new Thread(delegate()
            {
                Thread.Sleep(1500);
                EventHandler<InquiryResultEventArgs> h = InquiryResult;
                if (h != null)
                {
                    h(this, new InquiryResultEventArgs(new DeviceInfo(PrinterName, PrinterAddress)));
                }
            });
            th.IsBackground = true;
            th.Start();
            th.Join();
        }

        public bool Pair(string address, string pin)
        {
            if (string.IsNullOrEmpty(pin) || !IsPrinter(address))
            {
                return false;
            }
            paired = PrinterAddress;
            return true;
        }

        public bool Connect(string address)
        {
            IsConnected = paired != null && IsPrinter(address);
            return IsConnected;
        }

        private static bool IsPrinter(string address)
        {
            return string.Equals(address, PrinterAddress, StringComparison.OrdinalIgnoreCase);
        }
    }
}
