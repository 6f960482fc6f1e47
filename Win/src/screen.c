/* win.dll: the screen. The handheld's display is the X display the programs run on (DISPLAY);
   libX11 is loaded when asked, so win.dll needs no X library to load. */
#include <dlfcn.h>
#include <stddef.h>

/* VGA and up: a shorter side of 480 pixels or more (QVGA's is 240). */
#define LARGE_SCREEN_SIDE 480

typedef void *(*open_display_fn)(const char *);
typedef int (*close_display_fn)(void *);
typedef int (*default_screen_fn)(void *);
typedef int (*display_size_fn)(void *, int);

/* 1 when the screen is a large one, 0 when it is not or cannot be read. */
int IsLargeScreen(void)
{
    int large = 0;
    void *x11 = dlopen("libX11.so.6", RTLD_LAZY | RTLD_LOCAL);
    if (!x11) return 0;
    open_display_fn open_display = (open_display_fn)dlsym(x11, "XOpenDisplay");
    close_display_fn close_display = (close_display_fn)dlsym(x11, "XCloseDisplay");
    default_screen_fn default_screen = (default_screen_fn)dlsym(x11, "XDefaultScreen");
    display_size_fn width = (display_size_fn)dlsym(x11, "XDisplayWidth");
    display_size_fn height = (display_size_fn)dlsym(x11, "XDisplayHeight");
    if (open_display && close_display && default_screen && width && height) {
        void *display = open_display(NULL);
        if (display) {
            int screen = default_screen(display);
            int w = width(display, screen), h = height(display, screen);
            large = (w < h ? w : h) >= LARGE_SCREEN_SIDE;
            close_display(display);
        }
    }
    dlclose(x11);
    return large;
}
