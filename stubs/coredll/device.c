/* Stand-in for coredll.dll, the handheld OS library (not the product's code): GetDeviceUniqueID,
   which gives each application its own stable id of the device: a SHA-1 (20 bytes) of the
   device's id and the application's data. The device's id is DeviceID in ~/.handheld/system.txt,
   else this machine's /etc/machine-id. */
#include "coredll.h"
#include <openssl/sha.h>
#include <stdio.h>
#include <string.h>

int GetDeviceUniqueID(const unsigned char *appData, int cbAppData, int version,
                      unsigned char *out, uint32_t *pcbOut)
{
    char id[256] = "";
    unsigned char buf[512], hash[SHA_DIGEST_LENGTH];
    system_value("DeviceID", "", id, sizeof id);
    if (!id[0]) {
        FILE *f = fopen("/etc/machine-id", "r");
        if (f) {
            if (!fgets(id, sizeof id, f)) id[0] = 0;
            fclose(f);
        }
        id[strcspn(id, "\r\n")] = 0;
    }
    size_t n = strlen(id);
    if (cbAppData < 0 || n + (size_t)cbAppData > sizeof buf) return 0x80070057; /* E_INVALIDARG */
    memcpy(buf, id, n);
    memcpy(buf + n, appData, cbAppData);
    SHA1(buf, n + cbAppData, hash);
    if (out) memcpy(out, hash, *pcbOut < SHA_DIGEST_LENGTH ? *pcbOut : SHA_DIGEST_LENGTH);
    *pcbOut = SHA_DIGEST_LENGTH;
    return 0;
}
