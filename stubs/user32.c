/* Stand-in for the User32.dll and Kernel32.dll calls of TimerIdle, which this machine does not
 * have; App.config maps them here with <dllmap>. It does the work on X11: the time of the last
 * input comes from the X server's MIT-SCREEN-SAVER idle time (libXss), on the clock of Mono's
 * Environment.TickCount (ms of CLOCK_MONOTONIC). There is no session lock under X, so
 * LockWorkStation activates the X screen saver, the nearest act. */
#include <stdint.h>
#include <time.h>
#include <X11/Xlib.h>
#include <X11/extensions/scrnsaver.h>

typedef struct { uint32_t cbSize; uint32_t dwTime; } LASTINPUTINFO;

#define ERROR_INVALID_PARAMETER 87
#define ERROR_NOT_SUPPORTED 50

static uint32_t last_error;

static Display *display(void)
{
	static Display *dpy;
	if (!dpy)
		dpy = XOpenDisplay(NULL);
	if (!dpy)
		last_error = ERROR_NOT_SUPPORTED;
	return dpy;
}

int GetLastInputInfo(LASTINPUTINFO *plii)
{
	Display *dpy = display();
	XScreenSaverInfo info;
	struct timespec now;
	int ev, err;

	if (!plii || plii->cbSize != sizeof(LASTINPUTINFO)) {
		last_error = ERROR_INVALID_PARAMETER;
		return 0;
	}
	if (!dpy || !XScreenSaverQueryExtension(dpy, &ev, &err)
	    || !XScreenSaverQueryInfo(dpy, DefaultRootWindow(dpy), &info)) {
		last_error = ERROR_NOT_SUPPORTED;
		return 0;
	}
	clock_gettime(CLOCK_MONOTONIC, &now);
	plii->dwTime = (uint32_t)((uint64_t)now.tv_sec * 1000 + now.tv_nsec / 1000000 - info.idle);
	return 1;
}

int LockWorkStation(void)
{
	Display *dpy = display();
	if (!dpy)
		return 0;
	XActivateScreenSaver(dpy);
	XFlush(dpy);
	return 1;
}

uint32_t GetLastError(void)
{
	return last_error;
}
