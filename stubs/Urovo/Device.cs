// Stand-in for the Urovo device SDK (Device.dll): Wi-Fi, Bluetooth, keyboard and vibrator
// controls of the handheld. Only the members the program calls; each answers as a device with
// Wi-Fi and Bluetooth on, a good signal and the numeric keyboard mode would.
namespace Urovo
{
    public static class Device
    {
        // 1 means powered on.
        public static int GetWlanPowerStatus() { return 1; }

        // dBm; 0 would mean no link.
        public static int GetWlanSignalStrength() { return -50; }

        public static bool EnableWlanModule() { return true; }

        public static int GetBthPowerStatus() { return 1; }

        public static bool EnableBthModule() { return true; }

        // 0 numeric, 1 lower case, 2 upper case.
        public static int GetKeyboardMode() { return 0; }

        public static bool DisableVibrateModule() { return true; }
    }
}
