/* Stand-in for coredll.dll's point-to-point message queues and the device's power notifications
   (not the product's code). A queue is a UDP socket on 127.0.0.1; RequestPowerNotifications
   registers it as the file ~/.handheld/power/<port> holding the process id and the PBT_* flags
   asked for. The device's power events come from outside: `stubs/Tray/tray resume` sends every
   registered queue a POWER_BROADCAST (Message, Flags, Length: little-endian 32-bit numbers) with
   Message PBT_RESUME, as the handheld does when it wakes. */
#include "coredll.h"
#include <arpa/inet.h>
#include <poll.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <unistd.h>

#define INFINITE 0xFFFFFFFFu

typedef struct { int sock; int port; } MsgQueue;
typedef struct { char path[1100]; } PowerRequest;

/* The options (size, flags, message count and size, read access) are not needed here. */
void *CreateMsgQueue(const WCHAR *name, const void *options)
{
    struct sockaddr_in at;
    socklen_t len = sizeof at;
    MsgQueue *q = calloc(1, sizeof *q);
    q->sock = socket(AF_INET, SOCK_DGRAM, 0);
    memset(&at, 0, sizeof at);
    at.sin_family = AF_INET;
    at.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if (q->sock < 0 || bind(q->sock, (struct sockaddr *)&at, sizeof at) != 0
        || getsockname(q->sock, (struct sockaddr *)&at, &len) != 0) {
        if (q->sock >= 0) close(q->sock);
        free(q);
        return NULL;
    }
    q->port = ntohs(at.sin_port);
    return q;
}

/* Waits up to timeout ms (INFINITE: no limit) for one message. */
int ReadMsgQueue(void *h, void *buffer, uint32_t size, uint32_t *read, uint32_t timeout, uint32_t *flags)
{
    MsgQueue *q = h;
    struct pollfd p;
    if (!q) return 0;
    p.fd = q->sock;
    p.events = POLLIN;
    if (poll(&p, 1, timeout == INFINITE ? -1 : (int)timeout) <= 0) return 0;
    ssize_t got = recv(q->sock, buffer, size, 0);
    if (got < 0) return 0;
    if (read) *read = (uint32_t)got;
    if (flags) *flags = 0;
    return 1;
}

int CloseMsgQueue(void *h)
{
    MsgQueue *q = h;
    if (!q) return 0;
    close(q->sock);
    free(q);
    return 1;
}

void *RequestPowerNotifications(void *queue, uint32_t flags)
{
    MsgQueue *q = queue;
    char sub[64];
    if (!q) return NULL;
    PowerRequest *r = calloc(1, sizeof *r);
    handheld_path(r->path, sizeof r->path, "power");
    mkdir(r->path, 0777);
    snprintf(sub, sizeof sub, "power/%d", q->port);
    handheld_path(r->path, sizeof r->path, sub);
    FILE *f = fopen(r->path, "w");
    if (!f) {
        free(r);
        return NULL;
    }
    fprintf(f, "%d %u\n", (int)getpid(), flags);
    fclose(f);
    return r;
}

uint32_t StopPowerNotifications(void *h)
{
    PowerRequest *r = h;
    if (!r) return 0;
    remove(r->path);
    free(r);
    return 1;
}
