/* Stand-in for coredll.dll's shell icon calls, SHGetFileInfo and DestroyIcon (not the product's
   code). Under Mono an icon handle is a libgdiplus image (Icon.FromHandle copies it through
   GdipCreateBitmapFromHICON), so the icon is made with libgdiplus, already loaded by
   System.Drawing: a .png beside the file (the favicon CreateFavicon saves in a Links slot) scaled
   to the icon's size, else a blank framed square. Only SHGFI_ICON is answered. */
#include "coredll.h"
#include <dlfcn.h>
#include <dirent.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

#define SHGFI_ICON 0x100
#define SHGFI_SMALLICON 0x1
#define PIXEL_FORMAT_32BPP_ARGB 0x26200A

typedef int (*CreateBitmapFn)(int, int, int, int, void *, void **);
typedef int (*SetPixelFn)(void *, int, int, unsigned);
typedef int (*LoadFn)(const WCHAR *, void **);
typedef int (*ContextFn)(void *, void **);
typedef int (*DrawFn)(void *, void *, int, int, int, int);
typedef int (*FreeFn)(void *);

static void *gdiplus(const char *name)
{
    static void *lib;
    if (!lib) lib = dlopen("libgdiplus.so.0", RTLD_LAZY);
    return lib ? dlsym(lib, name) : NULL;
}

/* The first .png in dir into out, or 0. */
static int find_png(const char *dir, char *out, size_t n)
{
    DIR *d = opendir(dir);
    struct dirent *e;
    int found = 0;
    if (!d) return 0;
    while (!found && (e = readdir(d))) {
        size_t len = strlen(e->d_name);
        if (len > 4 && strcasecmp(e->d_name + len - 4, ".png") == 0) {
            snprintf(out, n, "%s/%s", dir, e->d_name);
            found = 1;
        }
    }
    closedir(d);
    return found;
}

static void *make_icon(const char *file, int size)
{
    CreateBitmapFn create = (CreateBitmapFn)gdiplus("GdipCreateBitmapFromScan0");
    SetPixelFn set = (SetPixelFn)gdiplus("GdipBitmapSetPixel");
    LoadFn load = (LoadFn)gdiplus("GdipLoadImageFromFile");
    ContextFn context = (ContextFn)gdiplus("GdipGetImageGraphicsContext");
    DrawFn draw = (DrawFn)gdiplus("GdipDrawImageRectI");
    FreeFn freeGraphics = (FreeFn)gdiplus("GdipDeleteGraphics");
    FreeFn freeImage = (FreeFn)gdiplus("GdipDisposeImage");
    void *bmp = NULL, *png = NULL, *g = NULL;
    char dir[1024], pngPath[1400];
    WCHAR wide[1400];

    if (!create || !set || create(size, size, 0, PIXEL_FORMAT_32BPP_ARGB, NULL, &bmp) != 0)
        return NULL;
    for (int y = 0; y < size; y++)
        for (int x = 0; x < size; x++) {
            int edge = x == 0 || y == 0 || x == size - 1 || y == size - 1;
            set(bmp, x, y, edge ? 0xFF666666u : 0xFFFFFFFFu);
        }
    snprintf(dir, sizeof dir, "%s", file);
    char *slash = strrchr(dir, '/');
    if (slash) *slash = 0; else snprintf(dir, sizeof dir, ".");
    if (find_png(dir, pngPath, sizeof pngPath) && load && context && draw) {
        utf8_to_wide(pngPath, wide, sizeof wide / sizeof wide[0]);
        if (load(wide, &png) == 0 && context(bmp, &g) == 0) {
            draw(g, png, 0, 0, size, size);
            freeGraphics(g);
        }
        if (png) freeImage(png);
    }
    return bmp;
}

/* SHFILEINFO begins with hIcon in both of the product's layouts; the rest is left as it came.
   A path that does not exist fails as the shell does: 0 and no icon. */
void *SHGetFileInfo(const char *path, unsigned attrs, void **info, unsigned size, unsigned flags)
{
    char file[1024];
    struct stat st;
    snprintf(file, sizeof file, "%s", path ? path : "");
    for (char *p = file; *p; p++) if (*p == '\\') *p = '/';
    if (!info || stat(file, &st) != 0) return NULL;
    if (flags & SHGFI_ICON) {
        *info = make_icon(file, (flags & SHGFI_SMALLICON) ? 16 : 32);
        if (!*info) return NULL;
    }
    return (void *)1;
}

int DestroyIcon(void *icon)
{
    FreeFn freeImage = (FreeFn)gdiplus("GdipDisposeImage");
    if (!icon || !freeImage) return 0;
    return freeImage(icon) == 0;
}
