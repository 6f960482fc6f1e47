/* Stand-in for coredll.dll's window messages (not the product's code): PostMessage and SendMessage
   to a MessageWindow of any process on this machine (stubs/Handheld .../MessageWindow.cs). A
   window's handle is the port of its UDP socket on 127.0.0.1, registered as the file
   ~/.handheld/hwnd/<handle> holding its process id; HWND_BROADCAST (0xFFFF) reaches every
   registered window. A datagram is Msg, WParam, LParam as little-endian 64-bit numbers. A handle
   with no window (or 0) is dropped quietly, and entries of processes that ended are removed. */
#include "coredll.h"
#include <arpa/inet.h>
#include <dirent.h>
#include <errno.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define HWND_BROADCAST 0xFFFF

/* 1 when handle is a registered window of a running process; a dead process's entry is removed. */
static int window_alive(long handle)
{
    char sub[64], path[1100];
    int pid = 0;
    snprintf(sub, sizeof sub, "hwnd/%ld", handle);
    handheld_path(path, sizeof path, sub);
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    if (fscanf(f, "%d", &pid) != 1) pid = 0;
    fclose(f);
    if (pid > 0 && (kill(pid, 0) == 0 || errno == EPERM)) return 1;
    remove(path);
    return 0;
}

static int send_to(int sock, long handle, const unsigned char *packet)
{
    struct sockaddr_in to;
    memset(&to, 0, sizeof to);
    to.sin_family = AF_INET;
    to.sin_port = htons((unsigned short)handle);
    to.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    return sendto(sock, packet, 24, 0, (struct sockaddr *)&to, sizeof to) == 24;
}

static void put64(unsigned char *out, int64_t v)
{
    for (int i = 0; i < 8; i++) out[i] = (unsigned char)((uint64_t)v >> (8 * i));
}

/* Returns 1 when the message went to at least one window. */
static int deliver(intptr_t hwnd, unsigned msg, intptr_t wparam, int64_t lparam)
{
    unsigned char packet[24];
    int sent = 0;
    if (hwnd <= 0 || hwnd > 0xFFFF) return 0;
    put64(packet, (int64_t)msg);
    put64(packet + 8, (int64_t)wparam);
    put64(packet + 16, lparam);
    int sock = socket(AF_INET, SOCK_DGRAM, 0);
    if (sock < 0) return 0;
    if (hwnd != HWND_BROADCAST) {
        sent = window_alive(hwnd) && send_to(sock, hwnd, packet);
    } else {
        char dir[1100];
        handheld_path(dir, sizeof dir, "hwnd");
        DIR *d = opendir(dir);
        struct dirent *e;
        while (d && (e = readdir(d))) {
            char *end;
            long handle = strtol(e->d_name, &end, 10);
            if (*end || handle <= 0 || handle >= HWND_BROADCAST) continue;
            if (window_alive(handle) && send_to(sock, handle, packet)) sent = 1;
        }
        if (d) closedir(d);
    }
    close(sock);
    return sent;
}

int PostMessage(intptr_t hwnd, unsigned msg, intptr_t wparam, int64_t lparam)
{
    return deliver(hwnd, msg, wparam, lparam);
}

/* Delivered as PostMessage is: no window's answer comes back, so the result is 0 (the product
   does not read it). */
int SendMessage(intptr_t hwnd, unsigned msg, intptr_t wparam, int64_t lparam)
{
    deliver(hwnd, msg, wparam, lparam);
    return 0;
}
