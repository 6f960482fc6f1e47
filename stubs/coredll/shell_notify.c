/* Stand-in for the handheld shell's notification tray (not the product's code): SHNotificationAdd,
   SHNotificationUpdate and SHNotificationRemove keep each shown notification as the file
   ~/.handheld/tray/<n> (n: the tray's own number, the smallest free one) of key=value lines, the
   HTML last. A user lists them and answers them with stubs/Tray/tray, which sends the sink window
   what the shell would (WM_COMMAND with a soft key's command, WM_NOTIFY for a link or a dismissal).
   A notification is known by its clsid and dwID; adding one that is shown replaces it. */
#include "coredll.h"
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define E_FAIL 0x80004005
#define SHNUM_PRIORITY 0x0001
#define SHNUM_DURATION 0x0002
#define SHNUM_HTML 0x0008
#define SHNUM_TITLE 0x0010
#define SHNUM_SOFTKEYS 0x0020
#define SHNUM_SOFTKEYCMDS 0x0100
#define SHNUM_FLAGS 0x0200

typedef struct {
    char clsid[40];
    unsigned id;
    long sink;
    int priority, lparam;
    unsigned duration, flags;
    char title[512];
    char key[2][128];
    unsigned cmd[2], keyflags[2];
    char *html;
} Entry;

static void guid_text(const GUID *g, char *out)
{
    sprintf(out, "{%08x-%04x-%04x-%02x%02x-%02x%02x%02x%02x%02x%02x}", g->Data1, g->Data2, g->Data3,
            g->Data4[0], g->Data4[1], g->Data4[2], g->Data4[3], g->Data4[4], g->Data4[5], g->Data4[6], g->Data4[7]);
}

static void tray_file(int n, char *out, size_t size)
{
    char sub[64];
    handheld_path(out, size, "tray");
    mkdir(out, 0777);
    snprintf(sub, sizeof sub, "tray/%d", n);
    handheld_path(out, size, sub);
}

/* One line of text: line breaks become spaces. */
static void copy_line(char *out, size_t n, const char *in)
{
    snprintf(out, n, "%s", in ? in : "");
    for (char *p = out; *p; p++) if (*p == '\r' || *p == '\n') *p = ' ';
}

static int load(int n, Entry *e)
{
    char path[1100];
    memset(e, 0, sizeof *e);
    tray_file(n, path, sizeof path);
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *text = malloc(size + 1);
    text[fread(text, 1, size, f)] = 0;
    fclose(f);
    for (char *line = text, *next; line && *line; line = next) {
        next = strchr(line, '\n');
        char *v = strchr(line, '=');
        if (!v || (next && v > next)) {
            if (next) next++;
            continue;
        }
        *v++ = 0;
        if (!strcmp(line, "html")) {
            size_t len = strlen(v);
            if (len && v[len - 1] == '\n') v[len - 1] = 0;
            e->html = strdup(v);
            break;
        }
        if (next) *next++ = 0;
        if (!strcmp(line, "clsid")) snprintf(e->clsid, sizeof e->clsid, "%s", v);
        else if (!strcmp(line, "id")) e->id = strtoul(v, NULL, 10);
        else if (!strcmp(line, "sink")) e->sink = strtol(v, NULL, 10);
        else if (!strcmp(line, "priority")) e->priority = strtol(v, NULL, 10);
        else if (!strcmp(line, "duration")) e->duration = strtoul(v, NULL, 10);
        else if (!strcmp(line, "flags")) e->flags = strtoul(v, NULL, 10);
        else if (!strcmp(line, "lparam")) e->lparam = strtol(v, NULL, 10);
        else if (!strcmp(line, "title")) snprintf(e->title, sizeof e->title, "%s", v);
        else for (int k = 0; k < 2; k++) {
            const char *side = k ? "right" : "left";
            char name[32];
            snprintf(name, sizeof name, "%s.title", side);
            if (!strcmp(line, name)) snprintf(e->key[k], sizeof e->key[k], "%s", v);
            snprintf(name, sizeof name, "%s.cmd", side);
            if (!strcmp(line, name)) e->cmd[k] = strtoul(v, NULL, 10);
            snprintf(name, sizeof name, "%s.flags", side);
            if (!strcmp(line, name)) e->keyflags[k] = strtoul(v, NULL, 10);
        }
    }
    free(text);
    return 1;
}

/* Written aside and renamed, so the tray tool never reads half a notification. */
static int save(int n, const Entry *e)
{
    char path[1100], temp[1110];
    tray_file(n, path, sizeof path);
    snprintf(temp, sizeof temp, "%s.new", path);
    FILE *f = fopen(temp, "w");
    if (!f) return 0;
    fprintf(f, "clsid=%s\nid=%u\nsink=%ld\npriority=%d\nduration=%u\nflags=%u\nlparam=%d\ntitle=%s\n",
            e->clsid, e->id, e->sink, e->priority, e->duration, e->flags, e->lparam, e->title);
    for (int k = 0; k < 2; k++) {
        const char *side = k ? "right" : "left";
        fprintf(f, "%s.title=%s\n%s.cmd=%u\n%s.flags=%u\n", side, e->key[k], side, e->cmd[k], side, e->keyflags[k]);
    }
    fprintf(f, "html=%s\n", e->html ? e->html : "");
    fclose(f);
    return rename(temp, path) == 0;
}

/* The tray number of a notification, or 0; with free set, the smallest free number when absent. */
static int find(const char *clsid, unsigned id, int free_one)
{
    char dir[1100];
    int found = 0, used[1024] = {0};
    handheld_path(dir, sizeof dir, "tray");
    DIR *d = opendir(dir);
    struct dirent *de;
    while (d && !found && (de = readdir(d))) {
        char *end;
        long n = strtol(de->d_name, &end, 10);
        Entry e;
        if (*end || n <= 0 || n >= 1024) continue;
        used[n] = 1;
        if (load((int)n, &e) && e.id == id && !strcmp(e.clsid, clsid)) found = (int)n;
        free(e.html);
    }
    if (d) closedir(d);
    for (int n = 1; !found && free_one && n < 1024; n++) if (!used[n]) found = n;
    return found;
}

static void apply(Entry *e, unsigned mask, const SHNOTIFICATIONDATA *nd)
{
    if (mask & SHNUM_PRIORITY) e->priority = nd->npPriority;
    if (mask & SHNUM_DURATION) e->duration = nd->csDuration;
    if (mask & SHNUM_FLAGS) e->flags = nd->grfFlags;
    if (mask & SHNUM_TITLE) copy_line(e->title, sizeof e->title, nd->pszTitle);
    if (mask & SHNUM_HTML) {
        free(e->html);
        e->html = strdup(nd->pszHTML ? nd->pszHTML : "");
    }
    for (int k = 0; k < 2; k++) {
        if (mask & (SHNUM_SOFTKEYS | SHNUM_SOFTKEYCMDS)) copy_line(e->key[k], sizeof e->key[k], nd->rgskn[k].pszTitle);
        if (mask & SHNUM_SOFTKEYCMDS) {
            e->cmd[k] = nd->rgskn[k].skc.wpCmd;
            e->keyflags[k] = nd->rgskn[k].skc.grfFlags;
        }
    }
}

int SHNotificationAdd(const SHNOTIFICATIONDATA *nd)
{
    Entry e;
    memset(&e, 0, sizeof e);
    if (!nd) return E_FAIL;
    guid_text(&nd->clsid, e.clsid);
    e.id = nd->dwID;
    e.sink = (long)nd->hwndSink;
    e.lparam = nd->lParam;
    apply(&e, SHNUM_PRIORITY | SHNUM_DURATION | SHNUM_FLAGS | SHNUM_TITLE | SHNUM_HTML | SHNUM_SOFTKEYCMDS, nd);
    int n = find(e.clsid, e.id, 1);
    int ok = n && save(n, &e);
    free(e.html);
    return ok ? 0 : (int)E_FAIL;
}

int SHNotificationUpdate(unsigned mask, const SHNOTIFICATIONDATA *nd)
{
    char clsid[40];
    Entry e;
    if (!nd) return E_FAIL;
    guid_text(&nd->clsid, clsid);
    int n = find(clsid, nd->dwID, 0);
    if (!n || !load(n, &e)) return E_FAIL;
    apply(&e, mask, nd);
    int ok = save(n, &e);
    free(e.html);
    return ok ? 0 : (int)E_FAIL;
}

int SHNotificationRemove(const GUID *clsid, unsigned id)
{
    char text[40], path[1100];
    if (!clsid) return E_FAIL;
    guid_text(clsid, text);
    int n = find(text, id, 0);
    if (!n) return E_FAIL;
    tray_file(n, path, sizeof path);
    return remove(path) == 0 ? 0 : (int)E_FAIL;
}
