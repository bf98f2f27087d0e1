/*
 * Stand-in for user32.dll, which exists only on Windows: the three calls the library makes
 * (TableBodyPanel: LoadCursorW, SetCursor; ImageChooserPanel: GetAsyncKeyState), answered from
 * the X server that Mono's Windows Forms draws on. Built by Dorviza.csproj as libuser32.so, the
 * name Mono tries for "user32.dll".
 */
#include <X11/Xlib.h>
#include <X11/cursorfont.h>
#include <X11/keysym.h>
#include <stdint.h>

static Display *display;
static uintptr_t current_cursor;

static Display *open_display(void)
{
	if (display == NULL)
		display = XOpenDisplay(NULL);
	return display;
}

/* The high bit is set while the key is held; only 16 (Shift) and 17 (Ctrl) are asked about. */
short GetAsyncKeyState(int vKey)
{
	KeySym syms[2];
	char keys[32];
	int i;

	if (vKey == 16) {
		syms[0] = XK_Shift_L;
		syms[1] = XK_Shift_R;
	} else if (vKey == 17) {
		syms[0] = XK_Control_L;
		syms[1] = XK_Control_R;
	} else {
		return 0;
	}
	if (open_display() == NULL)
		return 0;
	XQueryKeymap(display, keys);
	for (i = 0; i < 2; i++) {
		KeyCode code = XKeysymToKeycode(display, syms[i]);
		if (code != 0 && (keys[code / 8] & (1 << (code % 8))))
			return (short)0x8000;
	}
	return 0;
}

/* A system cursor (hInstance NULL, name an IDC_ number) becomes an X font cursor. */
void *LoadCursorW(void *hInstance, uintptr_t lpCursorName)
{
	unsigned int shape;

	if (hInstance != NULL || open_display() == NULL)
		return NULL;
	switch (lpCursorName) {
	case 32645: /* IDC_SIZENS */
		shape = XC_sb_v_double_arrow;
		break;
	case 32644: /* IDC_SIZEWE */
		shape = XC_sb_h_double_arrow;
		break;
	default:
		shape = XC_left_ptr;
		break;
	}
	return (void *)(uintptr_t)XCreateFontCursor(display, shape);
}

/* Shows the cursor on the window that has the input focus and returns the one set before. */
void *SetCursor(void *hCursor)
{
	uintptr_t previous = current_cursor;
	Window focus;
	int revert;

	current_cursor = (uintptr_t)hCursor;
	if (open_display() != NULL) {
		XGetInputFocus(display, &focus, &revert);
		if (focus != None && focus != PointerRoot) {
			if (hCursor != NULL)
				XDefineCursor(display, focus, (Cursor)current_cursor);
			else
				XUndefineCursor(display, focus);
			XFlush(display);
		}
	}
	return (void *)previous;
}
