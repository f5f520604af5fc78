/*
 * Stand-in for Windows: the user32 calls that AlwaysOnTop makes, over the windows opened in this
 * library. Only the topmost state of a window is kept; each change of it is printed.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define WS_EX_TOPMOST 0x00000008
#define GWL_EXSTYLE (-20)
#define HWND_TOPMOST ((void *)(intptr_t)-1)
#define HWND_NOTOPMOST ((void *)(intptr_t)-2)
#define MAX_WINDOWS 16

static struct
{
    char title[256];
    int32_t exStyle;
} windows[MAX_WINDOWS];
static int windowCount;

/* The handle of a window is its index plus one. */
static int Index(void *hWnd)
{
    intptr_t i = (intptr_t)hWnd - 1;
    return i >= 0 && i < windowCount ? (int)i : -1;
}

void *CreateWindowExA(uint32_t dwExStyle, const char *lpClassName, const char *lpWindowName, uint32_t dwStyle,
                      int x, int y, int nWidth, int nHeight, void *hWndParent, void *hMenu, void *hInstance, void *lpParam)
{
    if (windowCount == MAX_WINDOWS)
        return NULL;
    snprintf(windows[windowCount].title, sizeof windows[windowCount].title, "%s", lpWindowName ? lpWindowName : "");
    windows[windowCount].exStyle = (int32_t)dwExStyle;
    return (void *)(intptr_t)++windowCount;
}

void *FindWindowA(const char *lpClassName, const char *lpWindowName)
{
    for (int i = 0; i < windowCount; i++)
        if (lpWindowName && strcmp(windows[i].title, lpWindowName) == 0)
            return (void *)(intptr_t)(i + 1);
    return NULL;
}

int SetWindowPos(void *hWnd, void *hWndInsertAfter, int x, int y, int cx, int cy, uint32_t uFlags)
{
    int i = Index(hWnd);
    if (i < 0)
        return 0;
    if (hWndInsertAfter == HWND_TOPMOST)
        windows[i].exStyle |= WS_EX_TOPMOST;
    else if (hWndInsertAfter == HWND_NOTOPMOST)
        windows[i].exStyle &= ~WS_EX_TOPMOST;
    printf("user32: window \"%s\" topmost %s\n", windows[i].title, windows[i].exStyle & WS_EX_TOPMOST ? "on" : "off");
    fflush(stdout);
    return 1;
}

int32_t GetWindowLongA(void *hWnd, int nIndex)
{
    int i = Index(hWnd);
    return i >= 0 && nIndex == GWL_EXSTYLE ? windows[i].exStyle : 0;
}
