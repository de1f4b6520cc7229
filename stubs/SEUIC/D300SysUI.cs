// Stand-in for D300SysUI in SEUIC.D300CS.dll, the SEUIC D300 SDK's managed wrapper over its
// native D300SysUI.dll (stubs/native). Only the members the program calls. Setting the
// environment variable CALMEVIA_DEVICE=UROVO makes Version() fail as it does on another
// device, so the program takes its Urovo branches.
using System;
using System.Runtime.InteropServices;

namespace SEUIC.D300CS
{
    public static class D300SysUI
    {
        [DllImport("D300SysUI.dll", EntryPoint = "SysUI_Version")]
        private static extern IntPtr SysUI_Version();

        public static string Version()
        {
            if (string.Equals(Environment.GetEnvironmentVariable("CALMEVIA_DEVICE"), "UROVO", StringComparison.OrdinalIgnoreCase))
            {
                throw new DllNotFoundException("D300SysUI.dll");
            }
            return Marshal.PtrToStringAnsi(SysUI_Version());
        }

        [DllImport("D300SysUI.dll", EntryPoint = "SysUI_GetWifiStatus")]
        public static extern bool GetWifiStatus();

        [DllImport("D300SysUI.dll", EntryPoint = "SysUI_EnableWifi")]
        public static extern bool EnableWifi();

        [DllImport("D300SysUI.dll", EntryPoint = "SysUI_CheckNetworkStatus")]
        public static extern bool CheckNetworkStatus();

        [DllImport("D300SysUI.dll", EntryPoint = "SysUI_CheckNetworkOnline")]
        public static extern bool CheckNetworkOnline();

        // Level 1 (weak) to 4 (strong).
        [DllImport("D300SysUI.dll", EntryPoint = "SysUI_GetWifiStrength")]
        public static extern int GetWifiStrength();

        // 1 numeric, 2 letters, 3 pinyin, 4 handwriting.
        [DllImport("D300SysUI.dll", EntryPoint = "SysUI_GetCurrentIM")]
        public static extern int GetCurrentIM();

        [DllImport("D300SysUI.dll", EntryPoint = "SysUI_SetCurrentIMByIndex")]
        public static extern bool SetCurrentIMByIndex(int index);

        [DllImport("D300SysUI.dll", EntryPoint = "SysUI_SetNumberIM")]
        public static extern bool SetNumberIM();

        // 1 means on.
        [DllImport("D300SysUI.dll", EntryPoint = "SysUI_BTGetStatus")]
        public static extern int BTGetStatus();

        [DllImport("D300SysUI.dll", EntryPoint = "SysUI_BTEnable")]
        public static extern bool BTEnable();
    }
}
