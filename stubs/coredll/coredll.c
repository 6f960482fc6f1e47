/* Stand-in for coredll.dll, the handheld OS library (not the product's code): the system
   strings, file moves, shortcuts and named events that Util calls. */
#include "coredll.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

void handheld_path(char *out, size_t n, const char *sub)
{
    const char *dir = getenv("HANDHELD_DIR");
    char base[1024];
    if (dir && *dir)
        snprintf(base, sizeof base, "%s", dir);
    else
        snprintf(base, sizeof base, "%s/.handheld", getenv("HOME") ? getenv("HOME") : ".");
    mkdir(base, 0777);
    snprintf(out, n, "%s/%s", base, sub);
}

void wide_to_utf8(const WCHAR *in, char *out, size_t n, int slashes)
{
    size_t o = 0;
    for (; in && *in && o + 4 < n; in++) {
        unsigned c = *in;
        if (c >= 0xD800 && c < 0xDC00 && in[1] >= 0xDC00 && in[1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (in[1] - 0xDC00);
            in++;
        }
        if (slashes && c == '\\') c = '/';
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | (c >> 6); out[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[o++] = 0xE0 | (c >> 12); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xF0 | (c >> 18); out[o++] = 0x80 | ((c >> 12) & 0x3F); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
}

void utf8_to_wide(const char *in, WCHAR *out, size_t n)
{
    size_t o = 0;
    const unsigned char *s = (const unsigned char *)in;
    while (*s && o + 2 < n) {
        unsigned c = *s++;
        if (c >= 0xF0 && s[0] && s[1] && s[2]) { c = ((c & 7) << 18) | ((s[0] & 0x3F) << 12) | ((s[1] & 0x3F) << 6) | (s[2] & 0x3F); s += 3; }
        else if (c >= 0xE0 && s[0] && s[1]) { c = ((c & 0xF) << 12) | ((s[0] & 0x3F) << 6) | (s[1] & 0x3F); s += 2; }
        else if (c >= 0xC0 && s[0]) { c = ((c & 0x1F) << 6) | (s[0] & 0x3F); s += 1; }
        if (c >= 0x10000) { c -= 0x10000; out[o++] = 0xD800 + (c >> 10); out[o++] = 0xDC00 + (c & 0x3FF); }
        else out[o++] = (WCHAR)c;
    }
    out[o] = 0;
}

void system_value(const char *key, const char *def, char *out, size_t n)
{
    char path[1100], line[512];
    size_t k = strlen(key);
    snprintf(out, n, "%s", def);
    handheld_path(path, sizeof path, "system.txt");
    FILE *f = fopen(path, "r");
    if (!f) return;
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        if (strncmp(line, key, k) == 0 && line[k] == '=') {
            snprintf(out, n, "%s", line + k + 1);
            break;
        }
    }
    fclose(f);
}

/* The platform strings of SPI_GETPLATFORMTYPE (257), SPI_GETOEMINFO (258), SPI_GETPLATFORMNAME
   (260) and SPI_GETPLATFORMMANUFACTURER (262), from system.txt. Returns 0 for other actions. */
int SystemParametersInfoW(unsigned action, unsigned size, WCHAR *buf, unsigned winIni)
{
    char val[256];
    switch (action) {
    case 257: system_value("PlatformType", "PocketPC", val, sizeof val); break;
    case 258: system_value("OEMInfo", "Handheld", val, sizeof val); break;
    case 260: system_value("PlatformName", "Handheld", val, sizeof val); break;
    case 262: system_value("PlatformManufacturer", "Handheld", val, sizeof val); break;
    default: return 0;
    }
    if (!buf || size == 0) return 0;
    utf8_to_wide(val, buf, size);
    return 1;
}

/* MoveFile: a destination with no folder stays in the source's folder, as on the handheld where
   the current folder is the root only for full paths. */
int MoveFile(const WCHAR *from, const WCHAR *to)
{
    char src[1024], dst[1024], full[2100];
    wide_to_utf8(from, src, sizeof src, 1);
    wide_to_utf8(to, dst, sizeof dst, 1);
    if (!strchr(dst, '/')) {
        const char *slash = strrchr(src, '/');
        int len = slash ? (int)(slash - src + 1) : 0;
        snprintf(full, sizeof full, "%.*s%s", len, src, dst);
    } else {
        snprintf(full, sizeof full, "%s", dst);
    }
    struct stat st;
    if (stat(full, &st) == 0) return 0;
    return rename(src, full) == 0;
}

/* Shortcuts are the handheld's text format: "<length>#<target>", the target quoted when it holds
   a space. */
int SHCreateShortcut(const char *shortcut, const char *target)
{
    char path[1024];
    snprintf(path, sizeof path, "%s", shortcut);
    for (char *p = path; *p; p++) if (*p == '\\') *p = '/';
    FILE *f = fopen(path, "w");
    if (!f) return 0;
    fprintf(f, "%d#%s", (int)strlen(target), target);
    fclose(f);
    return 1;
}

int SHGetShortcutTarget(const WCHAR *shortcut, WCHAR *target, int max)
{
    char path[1024], text[2048];
    wide_to_utf8(shortcut, path, sizeof path, 1);
    FILE *f = fopen(path, "r");
    if (!f || max <= 0) { if (f) fclose(f); return 0; }
    size_t len = fread(text, 1, sizeof text - 1, f);
    fclose(f);
    text[len] = 0;
    text[strcspn(text, "\r\n")] = 0;
    char *hash = strchr(text, '#');
    utf8_to_wide(hash ? hash + 1 : text, target, (size_t)max);
    return 1;
}

/* Named events: a handle is the event's file under ~/.handheld/events; setting it writes its
   state there, where any process (the home screen's OneTouch plug-in) sees it. */
typedef struct { char path[1100]; int manual; } Event;

void *CreateEvent(void *attrs, int manual, int initial, const WCHAR *name)
{
    char nm[256], sub[300];
    Event *e = calloc(1, sizeof *e);
    wide_to_utf8(name, nm, sizeof nm, 0);
    for (char *p = nm; *p; p++) if (*p == '/') *p = '_';
    handheld_path(sub, sizeof sub, "events");
    mkdir(sub, 0777);
    snprintf(sub, sizeof sub, "events/%s", nm[0] ? nm : "unnamed");
    handheld_path(e->path, sizeof e->path, sub);
    e->manual = manual;
    if (initial) { FILE *f = fopen(e->path, "w"); if (f) { fputs("set\n", f); fclose(f); } }
    return e;
}

/* EVENT_PULSE = 1, EVENT_RESET = 2, EVENT_SET = 3 */
int EventModify(void *h, int func)
{
    Event *e = h;
    if (!e) return 0;
    if (func == 2) return remove(e->path) == 0;
    FILE *f = fopen(e->path, "w");
    if (!f) return 0;
    fputs(func == 1 ? "pulse\n" : "set\n", f);
    fclose(f);
    return 1;
}
