/* Stand-in for coredll.dll, the Windows CE system library that CALMEVIA.Win32Api calls
 * through [DllImport("coredll.dll")]. Every call answers success and changes nothing on this
 * machine: the input panel, windows, clock, volume and vibrator are left alone, and dialling
 * the "Dial-up" entry connects at once. Only a reset through SetSystemPowerState acts: the
 * process ends, as the device's reboot would end it. */
#include <stdlib.h>

#define POWER_STATE_RESET 0x00800000u

int SipShowIM(unsigned int flag) { return 1; }
int PostMessageW(void *hwnd, unsigned int msg, int wparam, void *lparam) { return 1; }
/* A non-null handle stands for the window asked for. */
void *FindWindowW(const void *cls, const void *name) { return (void *)1; }
int ShowWindow(void *hwnd, int cmd) { return 1; }
int SetLocalTime(const void *st) { return 1; }
int waveOutSetVolume(void *hwo, unsigned int volume) { return 0; }
short GetKeyState(int key) { return 0; }
int NLedSetDevice(unsigned int id, const int *input) { return 1; }
unsigned int RasGetEntryDialParams(const void *book, unsigned char *params, int *password)
{
	*password = 0;
	return 0;
}
unsigned int RasDial(void *ext, const void *book, const unsigned char *params, unsigned int type,
		     void *notifier, void **conn)
{
	*conn = (void *)1;
	return 0;
}

unsigned int SetSystemPowerState(const void *state, unsigned int flags, unsigned int options)
{
	if (flags & POWER_STATE_RESET)
		exit(0);
	return 0;
}
