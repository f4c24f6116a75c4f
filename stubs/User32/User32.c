/*
 * Stand-in for User32.dll in the call the preset hot key makes: GetKeyState. The build compiles
 * this file into libUser32.so (User32.csproj); Mono finds it for DllImport("User32.dll"). It reads
 * the keyboard of the X server the program shows on ($DISPLAY, through libX11's XQueryKeymap):
 * a modifier key (Shift, Ctrl, Alt, either side) held down there gives the high bit, as on Windows.
 */
#include <dlfcn.h>
#include <stddef.h>

static const struct
{
	int nVirtKey;
	unsigned long nLeft;
	unsigned long nRight;
} s_arrModifier[] = { { 0x10, 0xFFE1, 0xFFE2 }, { 0x11, 0xFFE3, 0xFFE4 }, { 0x12, 0xFFE9, 0xFFEA } };

short GetKeyState(int nVirtKey)
{
	static void* s_pDisplay;
	static int (*QueryKeymap)(void*, char*);
	static unsigned char (*KeysymToKeycode)(void*, unsigned long);
	char arrKeys[32];
	size_t i;
	if (s_pDisplay == NULL)
	{
		void* hX11 = dlopen("libX11.so.6", RTLD_NOW);
		void* (*OpenDisplay)(const char*) = hX11 != NULL ? (void* (*)(const char*))dlsym(hX11, "XOpenDisplay") : NULL;
		if (OpenDisplay == NULL || (s_pDisplay = OpenDisplay(NULL)) == NULL)
			return 0;
		QueryKeymap = (int (*)(void*, char*))dlsym(hX11, "XQueryKeymap");
		KeysymToKeycode = (unsigned char (*)(void*, unsigned long))dlsym(hX11, "XKeysymToKeycode");
	}
	QueryKeymap(s_pDisplay, arrKeys);
	for (i = 0; i < sizeof(s_arrModifier) / sizeof(s_arrModifier[0]); i++)
	{
		unsigned char nLeft = KeysymToKeycode(s_pDisplay, s_arrModifier[i].nLeft), nRight = KeysymToKeycode(s_pDisplay, s_arrModifier[i].nRight);
		if (s_arrModifier[i].nVirtKey == nVirtKey && ((arrKeys[nLeft / 8] >> (nLeft % 8)) & 1 || (arrKeys[nRight / 8] >> (nRight % 8)) & 1))
			return (short)0x8000;
	}
	return 0;
}
