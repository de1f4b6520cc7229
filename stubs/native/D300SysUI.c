/* Stand-in for D300SysUI.dll, the native system library of the SEUIC D300 handheld, which
 * the managed D300SysUI wrapper (stubs/SEUIC) calls. It answers as a device with Wi-Fi on and
 * online, a strong signal and Bluetooth on; the input method is remembered in memory. */

static int im = 1; /* 1 numeric, 2 letters, 3 pinyin, 4 handwriting */

const char *SysUI_Version(void) { return "D300SysUI 1.0"; }
int SysUI_GetWifiStatus(void) { return 1; }
int SysUI_EnableWifi(void) { return 1; }
int SysUI_CheckNetworkStatus(void) { return 1; }
int SysUI_CheckNetworkOnline(void) { return 1; }
int SysUI_GetWifiStrength(void) { return 4; }
int SysUI_GetCurrentIM(void) { return im; }
int SysUI_SetCurrentIMByIndex(int index) { im = index; return 1; }
int SysUI_SetNumberIM(void) { im = 1; return 1; }
int SysUI_BTGetStatus(void) { return 1; }
int SysUI_BTEnable(void) { return 1; }
