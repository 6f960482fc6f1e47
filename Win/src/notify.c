/* win.dll: TelteRex's own native helper. Notifications: the shell's bubbles about a lost or failed
   connection, a failed automatic connect and ActiveSync. Their soft keys send WM_COMMAND to the
   GUI's notification window (SetNotifHandler): 1001 switches to automatic mode, 1002 turns Wi-Fi
   off, IDOK only closes the bubble. SetNotifSilent(1) shows them without a sound. SetPowerNotify
   asks the OS for its power notifications and sends that window 1003 when the device wakes. */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

/* The shell's and the OS's calls (coredll), as their headers declare them. */
typedef struct { uint32_t Data1; uint16_t Data2, Data3; uint8_t Data4[8]; } GUID;
typedef struct { uint32_t wpCmd; uint32_t grfFlags; } SOFTKEYCMD;
typedef struct { const char *pszTitle; SOFTKEYCMD skc; } SOFTKEYNOTIFY;
typedef struct { uint32_t dwSize, dwFlags, dwMaxMessages, cbMaxMessage; int bReadAccess; } MSGQUEUEOPTIONS;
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

int SHNotificationAdd(const SHNOTIFICATIONDATA *nd);
int SHNotificationRemove(const GUID *clsid, unsigned id);
int PostMessage(intptr_t hwnd, unsigned msg, intptr_t wparam, int64_t lparam);
void *CreateMsgQueue(const uint16_t *name, const MSGQUEUEOPTIONS *options);
int ReadMsgQueue(void *h, void *buffer, uint32_t size, uint32_t *read, uint32_t timeout, uint32_t *flags);
int CloseMsgQueue(void *h);
void *RequestPowerNotifications(void *queue, uint32_t flags);
uint32_t StopPowerNotifications(void *h);

#define WM_COMMAND 0x0111
#define IDOK 1
#define SHNP_INFORM 0x1B1
#define SHNF_SILENT 0x0020
#define NOTIF_SOFTKEY_FLAGS_DISMISS 0
#define PBT_RESUME 0x00000002

enum { CMD_AUTO_MODE = 1001, CMD_WIFI_OFF = 1002, CMD_POWER_ON = 1003 };
enum { NOTIF_DISCONNECT = 1, NOTIF_BAD_CONNECT, NOTIF_AUTO_FAIL, NOTIF_ACTIV_SYNC };

/* TelteRex's own notifications, apart from the GUI's (CalnoLia). */
static const GUID s_Clsid = { 0x5e0c2d71, 0x8a4b, 0x4f1e, { 0x9c, 0x3d, 0x27, 0x41, 0xb6, 0x0f, 0x88, 0x13 } };
static intptr_t s_NotifHwnd;
static int s_Silent;

/* The spot's name as HTML text. */
static void html_encode(const char *in, char *out, size_t n)
{
    size_t o = 0;
    for (; in && *in && o + 7 < n; in++) {
        const char *rep = NULL;
        switch (*in) {
        case '&': rep = "&amp;"; break;
        case '<': rep = "&lt;"; break;
        case '>': rep = "&gt;"; break;
        case '"': rep = "&quot;"; break;
        case '\'': rep = "&#39;"; break;
        }
        if (rep) {
            strcpy(out + o, rep);
            o += strlen(rep);
        } else {
            out[o++] = *in;
        }
    }
    out[o] = 0;
}

/* Shows notification id again with this text and soft keys (a shown one is replaced). */
static void show(unsigned id, const char *text, const char *left, unsigned leftCmd, const char *right, unsigned rightCmd)
{
    SHNOTIFICATIONDATA nd;
    char html[1024];
    snprintf(html, sizeof html, "<html><body>%s</body></html>", text);
    memset(&nd, 0, sizeof nd);
    nd.cbStruct = sizeof nd;
    nd.dwID = id;
    nd.npPriority = SHNP_INFORM;
    nd.csDuration = 15;
    nd.grfFlags = s_Silent ? SHNF_SILENT : 0;
    nd.clsid = s_Clsid;
    nd.hwndSink = s_NotifHwnd;
    nd.pszHTML = html;
    nd.pszTitle = "TelteRex";
    nd.rgskn[0].pszTitle = left;
    nd.rgskn[0].skc.wpCmd = leftCmd;
    nd.rgskn[0].skc.grfFlags = NOTIF_SOFTKEY_FLAGS_DISMISS;
    nd.rgskn[1].pszTitle = right;
    nd.rgskn[1].skc.wpCmd = rightCmd;
    nd.rgskn[1].skc.grfFlags = NOTIF_SOFTKEY_FLAGS_DISMISS;
    SHNotificationRemove(&s_Clsid, id);
    SHNotificationAdd(&nd);
}

void SetNotifHandler(intptr_t hwnd)
{
    s_NotifHwnd = hwnd;
}

void SetNotifSilent(int silent)
{
    s_Silent = silent;
}

void ShowDisconnectNotif(const char *apName)
{
    char name[512], text[768];
    html_encode(apName, name, sizeof name);
    snprintf(text, sizeof text, "The connection to <b>%s</b> was lost.<br>Auto connects to the best spot in range.", name);
    show(NOTIF_DISCONNECT, text, "Auto", CMD_AUTO_MODE, "Wi-Fi Off", CMD_WIFI_OFF);
}

void ShowBadConnectNotif(const char *apName)
{
    char name[512], text[768];
    html_encode(apName, name, sizeof name);
    snprintf(text, sizeof text, "Could not connect to <b>%s</b>.<br>Auto connects to the best spot in range.", name);
    show(NOTIF_BAD_CONNECT, text, "Auto", CMD_AUTO_MODE, "Wi-Fi Off", CMD_WIFI_OFF);
}

void ShowAutoFailConnect(void)
{
    show(NOTIF_AUTO_FAIL, "No spot in range could be connected automatically.", "OK", IDOK, "Wi-Fi Off", CMD_WIFI_OFF);
}

void RemoveAutoFailConnect(void)
{
    SHNotificationRemove(&s_Clsid, NOTIF_AUTO_FAIL);
}

void ShowActivSyncNotif(void)
{
    show(NOTIF_ACTIV_SYNC, "ActiveSync is connected: Wi-Fi is not used while the device sits in its cradle.", "OK", IDOK, "Wi-Fi Off", CMD_WIFI_OFF);
}

void RemoveActivSyncNotif(void)
{
    SHNotificationRemove(&s_Clsid, NOTIF_ACTIV_SYNC);
}

void RemoveAllNotifs(void)
{
    for (unsigned id = NOTIF_DISCONNECT; id <= NOTIF_ACTIV_SYNC; id++) {
        SHNotificationRemove(&s_Clsid, id);
    }
}

/* Power notifications: a thread reads the OS's queue and tells the window of each resume. */
static void *s_PowerQueue;
static void *s_PowerRequest;
static intptr_t s_PowerHwnd;
static pthread_t s_PowerThread;
static volatile int s_PowerStop;

static void *power_thread(void *arg)
{
    uint32_t msg[64], read, flags;
    while (!s_PowerStop) {
        if (ReadMsgQueue(s_PowerQueue, msg, sizeof msg, &read, 500, &flags) && read >= 4 && msg[0] == PBT_RESUME) {
            PostMessage(s_PowerHwnd, WM_COMMAND, CMD_POWER_ON, 0);
        }
    }
    return NULL;
}

void StopPowerNotify(void)
{
    if (!s_PowerQueue) return;
    s_PowerStop = 1;
    pthread_join(s_PowerThread, NULL);
    StopPowerNotifications(s_PowerRequest);
    CloseMsgQueue(s_PowerQueue);
    s_PowerQueue = s_PowerRequest = NULL;
}

void SetPowerNotify(intptr_t hwnd)
{
    MSGQUEUEOPTIONS options = { sizeof options, 0, 0, 256, 1 };
    StopPowerNotify();
    s_PowerHwnd = hwnd;
    s_PowerQueue = CreateMsgQueue(NULL, &options);
    if (!s_PowerQueue) return;
    s_PowerRequest = RequestPowerNotifications(s_PowerQueue, PBT_RESUME);
    s_PowerStop = 0;
    if (pthread_create(&s_PowerThread, NULL, power_thread, NULL) != 0) {
        StopPowerNotifications(s_PowerRequest);
        CloseMsgQueue(s_PowerQueue);
        s_PowerQueue = s_PowerRequest = NULL;
    }
}
