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
#endif
