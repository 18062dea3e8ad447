/* Stand-in for user32.dll and for the file browser's address-band windows (libuser32.so, Linux, Mono).
   It is not the real library: it keeps a table of windows, each with its class name, its parent and
   its text, answers the calls that tGBandObj and the host example make, and records every message it
   receives as one line (class, message, wParam, text), printed on stdout and read by GetMessageLog. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void *HWND;
typedef uintptr_t WPARAM;
typedef intptr_t LPARAM;

#define MAX_WINDOWS 1024
#define WM_SETTEXT 0x000C

struct window { char class_name[64]; intptr_t parent; char text[1024]; };
static struct window windows[MAX_WINDOWS + 1]; /* handle n is windows[n]; 0 is no window */
static intptr_t window_count;
static char *message_log;
static size_t message_log_length;

static struct window *find(HWND hWnd)
{
    intptr_t n = (intptr_t)hWnd;
    return n > 0 && n <= window_count ? &windows[n] : NULL;
}

static int copy_out(const char *from, char *to, int max)
{
    if (max <= 0) return 0;
    snprintf(to, max, "%s", from);
    return (int)strlen(to);
}

/* The new window becomes its parent's last child. */
HWND CreateWindowEx(unsigned dwExStyle, const char *lpClassName, const char *lpWindowName, unsigned dwStyle,
    int x, int y, int nWidth, int nHeight, HWND hWndParent, void *hMenu, void *hInstance, void *lpParam)
{
    if (window_count == MAX_WINDOWS) return NULL;
    struct window *w = &windows[++window_count];
    snprintf(w->class_name, sizeof w->class_name, "%s", lpClassName);
    snprintf(w->text, sizeof w->text, "%s", lpWindowName ? lpWindowName : "");
    w->parent = (intptr_t)hWndParent;
    return (HWND)window_count;
}

/* 5 (GW_CHILD) gives the first child, 2 (GW_HWNDNEXT) the next sibling; NULL when there is none. */
HWND GetWindow(HWND hWnd, unsigned uCmd)
{
    struct window *w = find(hWnd);
    if (!w || (uCmd != 5 && uCmd != 2)) return NULL;
    intptr_t parent = uCmd == 5 ? (intptr_t)hWnd : w->parent;
    for (intptr_t n = (intptr_t)hWnd + 1; n <= window_count; n++)
        if (windows[n].parent == parent) return (HWND)n;
    return NULL;
}

int GetClassName(HWND hWnd, char *lpClassName, int nMaxCount)
{
    struct window *w = find(hWnd);
    return w ? copy_out(w->class_name, lpClassName, nMaxCount) : 0;
}

int GetWindowText(HWND hWnd, char *lpString, int nMaxCount)
{
    struct window *w = find(hWnd);
    return w ? copy_out(w->text, lpString, nMaxCount) : 0;
}

/* lParam is the text that the callers pass with every message; WM_SETTEXT makes it the window's text. */
intptr_t SendMessage(HWND hWnd, unsigned Msg, WPARAM wParam, LPARAM lParam)
{
    struct window *w = find(hWnd);
    if (!w) return 0;
    const char *text = lParam ? (const char *)lParam : "";
    if (Msg == WM_SETTEXT) snprintf(w->text, sizeof w->text, "%s", text);
    char line[1200];
    /* The callers declare wParam as a 32-bit int. */
    int length = snprintf(line, sizeof line, "%s 0x%04X %d \"%s\"\n", w->class_name, Msg, (int)wParam, text);
    message_log = realloc(message_log, message_log_length + length + 1);
    memcpy(message_log + message_log_length, line, length + 1);
    message_log_length += length;
    fputs(line, stdout);
    fflush(stdout);
    return Msg == WM_SETTEXT;
}

/* Every message recorded so far, one line each, in order. */
const char *GetMessageLog(void)
{
    return message_log ? message_log : "";
}
