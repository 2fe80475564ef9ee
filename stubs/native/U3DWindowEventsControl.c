/* Stand-in for the native window library U3DWindowEventsControl that App.cs calls: no window here,
   so it keeps the callbacks it is given and answers with a plain handle. */
#include <stdint.h>

typedef void (*fullscreen_callback)(void);
typedef void (*log_callback)(const char *str);

static fullscreen_callback s_fullscreenCallback;
static log_callback s_logCallback;

void win32_proc_set_fullscreen_callback(fullscreen_callback clbck)
{
	s_fullscreenCallback = clbck;
}

void win32_proc_set_log_callback(log_callback clbck)
{
	s_logCallback = clbck;
}

void win32_proc_intercept_release(void)
{
	s_fullscreenCallback = 0;
	s_logCallback = 0;
}

intptr_t win32_proc_get_default_cursor(void)
{
	return 1;
}
