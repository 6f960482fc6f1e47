/* win.dll: TelteRex's own native helper. Process calls: a program is found by the name of its
   executable, either as the process itself or as the assembly that mono runs, among the processes
   of this device: several devices share this machine, each with its handheld folder (HANDHELD_DIR,
   else $HOME/.handheld). */
#include <dirent.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

static const char *base_name(const char *path)
{
    const char *s = strrchr(path, '/');
    const char *b = strrchr(path, '\\');
    if (b > s) s = b;
    return s ? s + 1 : path;
}

/* The handheld folder of an environment: HANDHELD_DIR, else $HOME/.handheld. */
static void device_of(const char *handheld, const char *home, char *out, size_t n)
{
    if (handheld && *handheld)
        snprintf(out, n, "%s", handheld);
    else
        snprintf(out, n, "%s/.handheld", home ? home : ".");
}

/* 1 when process pid runs on this process's device. */
static int same_device(int pid)
{
    char path[64], env[65536], mine[1024], theirs[1024];
    const char *handheld = NULL, *home = NULL;
    snprintf(path, sizeof path, "/proc/%d/environ", pid);
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    size_t len = fread(env, 1, sizeof env - 1, f);
    fclose(f);
    env[len] = 0;
    for (const char *v = env; v < env + len; v += strlen(v) + 1) {
        if (strncmp(v, "HANDHELD_DIR=", 13) == 0) handheld = v + 13;
        else if (strncmp(v, "HOME=", 5) == 0) home = v + 5;
    }
    device_of(handheld, home, theirs, sizeof theirs);
    device_of(getenv("HANDHELD_DIR"), getenv("HOME"), mine, sizeof mine);
    return strcmp(mine, theirs) == 0;
}

/* 1 when process pid runs the executable name. */
static int runs(int pid, const char *name)
{
    char path[64], args[4096];
    snprintf(path, sizeof path, "/proc/%d/cmdline", pid);
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    size_t len = fread(args, 1, sizeof args - 1, f);
    fclose(f);
    if (len == 0) return 0;
    args[len] = 0;
    const char *arg = args;
    if (strcasecmp(base_name(arg), name) == 0) return 1;
    if (strncmp(base_name(arg), "mono", 4) != 0) return 0;
    for (arg += strlen(arg) + 1; arg < args + len; arg += strlen(arg) + 1) {
        if (arg[0] != '-') return strcasecmp(base_name(arg), name) == 0;
    }
    return 0;
}

/* Counts the other processes that run name, killing them when kill_them is set. */
static int each_process(const char *name, int kill_them)
{
    int count = 0, self = getpid();
    DIR *d = opendir("/proc");
    struct dirent *e;
    if (!d || !name) return 0;
    while ((e = readdir(d))) {
        int pid = atoi(e->d_name);
        if (pid <= 0 || pid == self || !runs(pid, name) || !same_device(pid)) continue;
        count++;
        if (kill_them) kill(pid, SIGKILL);
    }
    closedir(d);
    return count;
}

/* Another process runs this module. */
int AMIRunning(const char *module)
{
    return each_process(module, 0) > 0;
}

int IsProcRunning(const char *name)
{
    return each_process(name, 0) > 0;
}

void KillProcess(const char *name)
{
    each_process(name, 1);
}
