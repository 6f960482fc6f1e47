/* Stand-in for coredll.dll, the handheld OS library (not the product's code): the shared helpers
   of its pieces. The device's state that all processes share lives under ~/.handheld
   (HANDHELD_DIR overrides it), as the managed stand-ins (stubs/Handheld) keep it. */
#ifndef COREDLL_H
#define COREDLL_H
#include <stdint.h>
#include <stddef.h>

typedef uint16_t WCHAR;

/* Writes the handheld folder joined with sub into out (created when missing). */
void handheld_path(char *out, size_t n, const char *sub);
/* UTF-16 (Mono's CharSet.Unicode) to UTF-8; backslashes become slashes when slashes is set. */
void wide_to_utf8(const WCHAR *in, char *out, size_t n, int slashes);
/* UTF-8 to UTF-16 into out (n WCHARs, terminated). */
void utf8_to_wide(const char *in, WCHAR *out, size_t n);
/* The value of key in ~/.handheld/system.txt (key=value lines), or def. */
void system_value(const char *key, const char *def, char *out, size_t n);

/* The shell's notification data as CalnoLia's NativeEnums.cs lays it out and Mono marshals it on
   this machine (LPTStr strings are UTF-8 char*). */
typedef struct { uint32_t Data1; uint16_t Data2, Data3; uint8_t Data4[8]; } GUID;
typedef struct { uint32_t wpCmd; uint32_t grfFlags; } SOFTKEYCMD;
typedef struct { const char *pszTitle; SOFTKEYCMD skc; } SOFTKEYNOTIFY;
typedef struct {
    uint32_t cbStruct;
    uint32_t dwID;
    int32_t npPriority;
    uint32_t csDuration;
    void *hicon;
    uint32_t grfFlags;
    GUID clsid;
    intptr_t hwndSink;
    const char *pszHTML;
    const char *pszTitle;
    int32_t lParam;
    SOFTKEYNOTIFY rgskn[2];
    const char *pszTodaySK;
    const char *pszTodayExec;
} SHNOTIFICATIONDATA;
#endif
