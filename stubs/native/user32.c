/* Stand-in for the Windows user32 calls that App.cs makes: cursors are read from their file,
   and the one window is the game's own. */
#include <stdint.h>
#include <stdio.h>

static intptr_t s_cursorsLoaded;

intptr_t LoadCursorFromFile(const char *filename)
{
	FILE *file = fopen(filename, "rb");
	if (!file)
		return 0;
	fclose(file);
	return ++s_cursorsLoaded + 0x100;
}

intptr_t GetForegroundWindow(void)
{
	return 1;
}

int ShowWindow(intptr_t hWnd, int nCmdShow)
{
	return hWnd != 0;
}
