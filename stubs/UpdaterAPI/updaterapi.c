/*
 * Stands in for the maker's native update engine (UpdaterAPI.dll / updaterapi.dll) that the
 * Updater wrapper (039) calls through DllImport: check, list, download and install of updates,
 * the list of installed updates, the updater status and the independent updater.
 *
 * It answers from a local folder of updates instead of the maker's update servers:
 *   UPDATERAPI_UPDATES_DIR  folder of updates: one "<any>.update" descriptor per update
 *                           (key=value lines: product, section, name, patch, file, date as
 *                           YYYY-MM-DD, status as Critical|Important|Enhancement|MajorUpgrade,
 *                           description, info) beside its payload file "file".
 *   UPDATERAPI_STATE_DIR    where downloads ("downloads/"), installed payloads ("installed/"), the
 *                           installed list ("installed.txt") and the status ("status.txt") are
 *                           kept; "UpdaterState" in the current folder when not set.
 * The size of an update is its payload's size, its checksum the CRC-32 of the payload (8 hex
 * digits). Strings cross the boundary as UTF-16, as the wrapper's LPWStr fields expect.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <dirent.h>
#include <sys/stat.h>
#include <time.h>

#define S_OK 0
#define E_FAIL ((int32_t)0x80004005)
#define E_POINTER ((int32_t)0x80004003)
#define E_INVALIDARG ((int32_t)0x80070057)
#define HR_FILE_NOT_FOUND ((int32_t)0x80070002)
#define HR_PATH_NOT_FOUND ((int32_t)0x80070003)
#define HR_INVALID_DATA ((int32_t)0x8007000D)
#define HR_BUSY ((int32_t)0x800700AA)

#define EXPORT __attribute__((visibility("default")))

typedef uint16_t wchar16;

/* Same layout as UpdateEntryMarshal.NativeUpdateEntry. */
typedef struct {
    wchar16 *productName;
    wchar16 *sectionID;
    wchar16 *name;
    int32_t patchNumber;
    wchar16 *fileName;
    int64_t date;
    int32_t updateSize;
    wchar16 *description;
    wchar16 *checksum;
    int32_t updateStatus;
    wchar16 *updateInfo;
} NativeUpdateEntry;

/* Same layout as UpdateSettings.NativeUpdaterStatus. */
typedef struct {
    int32_t value;
    wchar16 *info;
} NativeUpdaterStatus;

enum { STATUS_NONE, STATUS_RUNNING, STATUS_SUCCESS, STATUS_FAILED };
enum { OP_CHECKING, OP_DOWNLOADING, OP_INSTALLING };

/* One update as read from a descriptor or from the installed list (UTF-8). */
typedef struct {
    char product[256], section[256], name[256], file[256], checksum[16];
    char description[1024], info[512];
    int32_t patch, size, status;
    int64_t date;
} Update;

typedef void (*ProgressCallback)(int32_t operationType, int32_t progress);

static ProgressCallback progress_callback;
static pthread_mutex_t work_lock = PTHREAD_MUTEX_INITIALIZER;

static void progress(int op, int value)
{
    ProgressCallback cb = progress_callback;
    if (cb)
        cb(op, value);
}

/* ---------------------------------------------------------------- strings */

static wchar16 *to_u16(const char *s)
{
    size_t n = strlen(s), o = 0;
    wchar16 *w = malloc((n + 1) * sizeof(wchar16) * 2);
    const unsigned char *p = (const unsigned char *)s;
    while (*p) {
        uint32_t c = *p++;
        if (c >= 0xF0 && p[0] && p[1] && p[2]) {
            c = ((c & 0x07) << 18) | ((p[0] & 0x3F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F);
            p += 3;
        } else if (c >= 0xE0 && p[0] && p[1]) {
            c = ((c & 0x0F) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F);
            p += 2;
        } else if (c >= 0xC0 && p[0]) {
            c = ((c & 0x1F) << 6) | (p[0] & 0x3F);
            p += 1;
        }
        if (c >= 0x10000) {
            c -= 0x10000;
            w[o++] = (wchar16)(0xD800 | (c >> 10));
            w[o++] = (wchar16)(0xDC00 | (c & 0x3FF));
        } else {
            w[o++] = (wchar16)c;
        }
    }
    w[o] = 0;
    return w;
}

static void from_u16(const wchar16 *w, char *out, size_t size)
{
    size_t o = 0;
    if (!w) {
        out[0] = 0;
        return;
    }
    for (; *w && o + 4 < size; w++) {
        uint32_t c = *w;
        if (c >= 0xD800 && c < 0xDC00 && w[1] >= 0xDC00 && w[1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (w[1] - 0xDC00);
            w++;
        }
        if (c < 0x80) {
            out[o++] = (char)c;
        } else if (c < 0x800) {
            out[o++] = (char)(0xC0 | (c >> 6));
            out[o++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            out[o++] = (char)(0xE0 | (c >> 12));
            out[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[o++] = (char)(0x80 | (c & 0x3F));
        } else {
            out[o++] = (char)(0xF0 | (c >> 18));
            out[o++] = (char)(0x80 | ((c >> 12) & 0x3F));
            out[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[o++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[o] = 0;
}

static void copy_field(char *dst, size_t size, const char *src)
{
    snprintf(dst, size, "%s", src);
    /* The installed list is one update a line, fields split by tabs. */
    for (char *p = dst; *p; p++)
        if (*p == '\t' || *p == '\n' || *p == '\r')
            *p = ' ';
}

/* ---------------------------------------------------------------- folders and files */

static const char *updates_dir(void)
{
    const char *d = getenv("UPDATERAPI_UPDATES_DIR");
    return d && *d ? d : NULL;
}

static const char *state_dir(void)
{
    const char *d = getenv("UPDATERAPI_STATE_DIR");
    return d && *d ? d : "UpdaterState";
}

static void state_path(char *out, size_t size, const char *sub, const char *name)
{
    if (sub)
        snprintf(out, size, "%s/%s/%s", state_dir(), sub, name);
    else
        snprintf(out, size, "%s/%s", state_dir(), name);
}

static void make_state_dirs(void)
{
    char p[4096];
    snprintf(p, sizeof p, "%s", state_dir());
    for (char *s = strchr(p + 1, '/'); s; s = strchr(s + 1, '/')) {
        *s = 0;
        mkdir(p, 0755);
        *s = '/';
    }
    mkdir(p, 0755);
    snprintf(p, sizeof p, "%s/downloads", state_dir());
    mkdir(p, 0755);
    snprintf(p, sizeof p, "%s/installed", state_dir());
    mkdir(p, 0755);
}

static int crc32_file(const char *path, char out[16], int32_t *size)
{
    static uint32_t table[256];
    static int ready;
    unsigned char buf[65536];
    uint32_t crc = 0xFFFFFFFFu;
    long total = 0;
    size_t n;
    FILE *f;

    if (!ready) {
        for (uint32_t i = 0; i < 256; i++) {
            uint32_t c = i;
            for (int k = 0; k < 8; k++)
                c = (c & 1) ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            table[i] = c;
        }
        ready = 1;
    }
    f = fopen(path, "rb");
    if (!f)
        return -1;
    while ((n = fread(buf, 1, sizeof buf, f)) > 0) {
        for (size_t i = 0; i < n; i++)
            crc = table[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
        total += (long)n;
    }
    fclose(f);
    snprintf(out, 16, "%08x", crc ^ 0xFFFFFFFFu);
    if (size)
        *size = (int32_t)total;
    return 0;
}

static int copy_file(const char *from, const char *to)
{
    char buf[65536], tmp[4200];
    size_t n;
    FILE *in = fopen(from, "rb"), *out;
    if (!in)
        return -1;
    snprintf(tmp, sizeof tmp, "%s.part", to);
    out = fopen(tmp, "wb");
    if (!out) {
        fclose(in);
        return -1;
    }
    while ((n = fread(buf, 1, sizeof buf, in)) > 0)
        if (fwrite(buf, 1, n, out) != n) {
            fclose(in);
            fclose(out);
            remove(tmp);
            return -1;
        }
    fclose(in);
    if (fclose(out) != 0 || rename(tmp, to) != 0) {
        remove(tmp);
        return -1;
    }
    return 0;
}

/* ---------------------------------------------------------------- updates */

static int32_t status_from_name(const char *s)
{
    if (!strcasecmp(s, "Critical"))
        return 0;
    if (!strcasecmp(s, "Important"))
        return 1;
    if (!strcasecmp(s, "Enhancement"))
        return 2;
    if (!strcasecmp(s, "MajorUpgrade"))
        return 3;
    return 1;
}

/* Reads "<dir>/<descriptor>" and measures its payload; returns 0 when the payload is there. */
static int read_descriptor(const char *dir, const char *descriptor, Update *u)
{
    char path[4096], line[2048];
    FILE *f;

    memset(u, 0, sizeof *u);
    u->status = 1;
    snprintf(path, sizeof path, "%s/%s", dir, descriptor);
    f = fopen(path, "r");
    if (!f)
        return -1;
    while (fgets(line, sizeof line, f)) {
        char *eq = strchr(line, '='), *v;
        size_t len;
        if (!eq || line[0] == '#')
            continue;
        *eq = 0;
        v = eq + 1;
        len = strlen(v);
        while (len && (v[len - 1] == '\n' || v[len - 1] == '\r'))
            v[--len] = 0;
        if (!strcmp(line, "product"))
            copy_field(u->product, sizeof u->product, v);
        else if (!strcmp(line, "section"))
            copy_field(u->section, sizeof u->section, v);
        else if (!strcmp(line, "name"))
            copy_field(u->name, sizeof u->name, v);
        else if (!strcmp(line, "patch"))
            u->patch = atoi(v);
        else if (!strcmp(line, "file"))
            copy_field(u->file, sizeof u->file, v);
        else if (!strcmp(line, "status"))
            u->status = status_from_name(v);
        else if (!strcmp(line, "description"))
            copy_field(u->description, sizeof u->description, v);
        else if (!strcmp(line, "info"))
            copy_field(u->info, sizeof u->info, v);
        else if (!strcmp(line, "date")) {
            struct tm tm;
            memset(&tm, 0, sizeof tm);
            if (sscanf(v, "%d-%d-%d", &tm.tm_year, &tm.tm_mon, &tm.tm_mday) == 3) {
                tm.tm_year -= 1900;
                tm.tm_mon -= 1;
                u->date = (int64_t)timegm(&tm);
            }
        }
    }
    fclose(f);
    if (!u->file[0])
        return -1;
    snprintf(path, sizeof path, "%s/%s", dir, u->file);
    return crc32_file(path, u->checksum, &u->size);
}

/* Installed list: one update a line, tab-separated, in the order of Update's fields. */
static int read_installed(Update **list, int *count)
{
    char path[4096], line[4096];
    FILE *f;
    int n = 0, cap = 8;
    Update *a = calloc(cap, sizeof(Update));

    state_path(path, sizeof path, NULL, "installed.txt");
    f = fopen(path, "r");
    if (f) {
        while (fgets(line, sizeof line, f)) {
            char *field[11];
            int k = 0;
            char *p = line;
            size_t len = strlen(line);
            while (len && (line[len - 1] == '\n' || line[len - 1] == '\r'))
                line[--len] = 0;
            field[k++] = p;
            while (k < 11 && (p = strchr(p, '\t'))) {
                *p++ = 0;
                field[k++] = p;
            }
            if (k != 11)
                continue;
            if (n == cap)
                a = realloc(a, (cap *= 2) * sizeof(Update));
            memset(&a[n], 0, sizeof(Update));
            copy_field(a[n].product, sizeof a[n].product, field[0]);
            copy_field(a[n].section, sizeof a[n].section, field[1]);
            copy_field(a[n].name, sizeof a[n].name, field[2]);
            a[n].patch = atoi(field[3]);
            copy_field(a[n].file, sizeof a[n].file, field[4]);
            a[n].date = strtoll(field[5], NULL, 10);
            a[n].size = atoi(field[6]);
            copy_field(a[n].description, sizeof a[n].description, field[7]);
            copy_field(a[n].checksum, sizeof a[n].checksum, field[8]);
            a[n].status = atoi(field[9]);
            copy_field(a[n].info, sizeof a[n].info, field[10]);
            n++;
        }
        fclose(f);
    }
    *list = a;
    *count = n;
    return 0;
}

static int is_installed(const Update *installed, int count, const char *file)
{
    for (int i = 0; i < count; i++)
        if (!strcmp(installed[i].file, file))
            return 1;
    return 0;
}

/* Updates in the updates folder that are not installed yet, ordered by patch number. */
static int32_t scan_new_updates(Update **list, int *count)
{
    const char *dir = updates_dir();
    Update *installed, *a;
    int ninstalled, n = 0, cap = 8;
    DIR *d;
    struct dirent *e;

    *list = NULL;
    *count = 0;
    if (!dir || !(d = opendir(dir)))
        return HR_PATH_NOT_FOUND;
    read_installed(&installed, &ninstalled);
    a = calloc(cap, sizeof(Update));
    while ((e = readdir(d))) {
        size_t len = strlen(e->d_name);
        Update u;
        if (len <= 7 || strcmp(e->d_name + len - 7, ".update"))
            continue;
        if (read_descriptor(dir, e->d_name, &u) != 0 || is_installed(installed, ninstalled, u.file))
            continue;
        if (n == cap)
            a = realloc(a, (cap *= 2) * sizeof(Update));
        a[n++] = u;
    }
    closedir(d);
    free(installed);
    for (int i = 1; i < n; i++)
        for (int j = i; j > 0 && a[j].patch < a[j - 1].patch; j--) {
            Update t = a[j];
            a[j] = a[j - 1];
            a[j - 1] = t;
        }
    *list = a;
    *count = n;
    return S_OK;
}

/* Finds the update whose payload is "file" in the updates folder. */
static int32_t find_update(const char *file, Update *out)
{
    Update *a;
    int n;
    int32_t hr = scan_new_updates(&a, &n);
    if (hr != S_OK)
        return hr;
    hr = HR_FILE_NOT_FOUND;
    for (int i = 0; i < n; i++)
        if (!strcmp(a[i].file, file)) {
            *out = a[i];
            hr = S_OK;
            break;
        }
    free(a);
    return hr;
}

/* Allocates a native array with its count in front, so that FreeMemory can free its strings. */
static NativeUpdateEntry *to_native(const Update *a, int n)
{
    int64_t *block = calloc(1, sizeof(int64_t) + (size_t)(n ? n : 1) * sizeof(NativeUpdateEntry));
    NativeUpdateEntry *e = (NativeUpdateEntry *)(block + 1);
    block[0] = n;
    for (int i = 0; i < n; i++) {
        e[i].productName = to_u16(a[i].product);
        e[i].sectionID = to_u16(a[i].section);
        e[i].name = to_u16(a[i].name);
        e[i].patchNumber = a[i].patch;
        e[i].fileName = to_u16(a[i].file);
        e[i].date = a[i].date;
        e[i].updateSize = a[i].size;
        e[i].description = to_u16(a[i].description);
        e[i].checksum = to_u16(a[i].checksum);
        e[i].updateStatus = a[i].status;
        e[i].updateInfo = to_u16(a[i].info);
    }
    return e;
}

static void free_native(NativeUpdateEntry *e)
{
    int64_t *block;
    if (!e)
        return;
    block = (int64_t *)e - 1;
    for (int64_t i = 0; i < block[0]; i++) {
        free(e[i].productName);
        free(e[i].sectionID);
        free(e[i].name);
        free(e[i].fileName);
        free(e[i].description);
        free(e[i].checksum);
        free(e[i].updateInfo);
    }
    free(block);
}

/* ---------------------------------------------------------------- status */

static void write_status(int value, const char *info)
{
    char path[4096], tmp[4200];
    FILE *f;
    make_state_dirs();
    state_path(path, sizeof path, NULL, "status.txt");
    snprintf(tmp, sizeof tmp, "%s.tmp", path);
    f = fopen(tmp, "w");
    if (!f)
        return;
    fprintf(f, "%d\n%s\n", value, info);
    fclose(f);
    rename(tmp, path);
}

static int read_status(char *info, size_t size)
{
    char path[4096], line[1024];
    int value = STATUS_NONE;
    FILE *f;
    info[0] = 0;
    state_path(path, sizeof path, NULL, "status.txt");
    f = fopen(path, "r");
    if (!f)
        return STATUS_NONE;
    if (fgets(line, sizeof line, f))
        value = atoi(line);
    if (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        snprintf(info, size, "%s", line);
    }
    fclose(f);
    return value;
}

/* ---------------------------------------------------------------- download and install */

static int32_t download_one(const char *file, const char *checksum)
{
    char from[4096], to[4096], sum[16];
    Update u;
    int32_t hr = find_update(file, &u);
    if (hr != S_OK)
        return hr;
    if (checksum[0] && strcasecmp(checksum, u.checksum))
        return HR_INVALID_DATA;
    make_state_dirs();
    snprintf(from, sizeof from, "%s/%s", updates_dir(), u.file);
    state_path(to, sizeof to, "downloads", u.file);
    if (copy_file(from, to) != 0)
        return E_FAIL;
    if (crc32_file(to, sum, NULL) != 0 || strcmp(sum, u.checksum)) {
        remove(to);
        return HR_INVALID_DATA;
    }
    return S_OK;
}

static int32_t install_one(const char *file, const char *checksum)
{
    char from[4096], to[4096], path[4096], sum[16], stamp[64];
    Update u;
    FILE *f;
    time_t now = time(NULL);
    int32_t hr = find_update(file, &u);
    if (hr != S_OK)
        return hr;
    state_path(from, sizeof from, "downloads", u.file);
    if (crc32_file(from, sum, NULL) != 0)
        return HR_FILE_NOT_FOUND;
    if (strcmp(sum, u.checksum) || (checksum[0] && strcasecmp(checksum, u.checksum)))
        return HR_INVALID_DATA;
    state_path(to, sizeof to, "installed", u.file);
    if (copy_file(from, to) != 0)
        return E_FAIL;
    strftime(stamp, sizeof stamp, "Installed %Y-%m-%d %H:%M:%S UTC", gmtime(&now));
    state_path(path, sizeof path, NULL, "installed.txt");
    f = fopen(path, "a");
    if (!f)
        return E_FAIL;
    fprintf(f, "%s\t%s\t%s\t%d\t%s\t%lld\t%d\t%s\t%s\t%d\t%s\n", u.product, u.section, u.name, u.patch,
            u.file, (long long)u.date, u.size, u.description, u.checksum, u.status, stamp);
    fclose(f);
    return S_OK;
}

typedef int32_t (*EntryJob)(const char *file, const char *checksum);

static int32_t for_each_entry(const NativeUpdateEntry *e, int32_t count, int op, EntryJob job)
{
    char file[1024], checksum[64];
    int32_t hr = S_OK;
    if (count < 0 || (count > 0 && !e))
        return E_INVALIDARG;
    pthread_mutex_lock(&work_lock);
    progress(op, 0);
    for (int32_t i = 0; i < count && hr == S_OK; i++) {
        from_u16(e[i].fileName, file, sizeof file);
        from_u16(e[i].checksum, checksum, sizeof checksum);
        hr = job(file, checksum);
        if (hr == S_OK)
            progress(op, (int)((i + 1) * 100 / count));
    }
    pthread_mutex_unlock(&work_lock);
    return hr;
}

/* The independent updater: downloads and installs every new update, recording the status. */
static int32_t run_independent(void)
{
    Update *a;
    int n;
    char info[256];
    int32_t hr;

    pthread_mutex_lock(&work_lock);
    hr = scan_new_updates(&a, &n);
    for (int i = 0; hr == S_OK && i < n; i++) {
        hr = download_one(a[i].file, a[i].checksum);
        if (hr == S_OK)
            hr = install_one(a[i].file, a[i].checksum);
    }
    pthread_mutex_unlock(&work_lock);
    if (hr == S_OK)
        snprintf(info, sizeof info, "Installed %d update(s)", n);
    else
        snprintf(info, sizeof info, "Failed with 0x%08X", (unsigned)hr);
    write_status(hr == S_OK ? STATUS_SUCCESS : STATUS_FAILED, info);
    free(a);
    return hr;
}

static void *independent_thread(void *arg)
{
    (void)arg;
    run_independent();
    return NULL;
}

/* ---------------------------------------------------------------- exports */

EXPORT int32_t StartUpdater(ProgressCallback func)
{
    progress_callback = func;
    return updates_dir() != NULL;
}

EXPORT void StopUpdater(void)
{
    progress_callback = NULL;
}

EXPORT int32_t AreNewUpdatesAvailable(int32_t *value)
{
    Update *a;
    int n;
    int32_t hr;
    if (!value)
        return E_POINTER;
    progress(OP_CHECKING, 0);
    hr = scan_new_updates(&a, &n);
    free(a);
    *value = hr == S_OK && n > 0;
    if (hr == S_OK)
        progress(OP_CHECKING, 100);
    return hr;
}

EXPORT int32_t GetNewUpdates(NativeUpdateEntry **newUpdates, int32_t *count)
{
    Update *a;
    int n;
    int32_t hr;
    if (!newUpdates || !count)
        return E_POINTER;
    *newUpdates = NULL;
    *count = 0;
    hr = scan_new_updates(&a, &n);
    if (hr != S_OK)
        return hr;
    *newUpdates = to_native(a, n);
    *count = n;
    free(a);
    return S_OK;
}

EXPORT int32_t DownloadUpdates(const NativeUpdateEntry *updates, int32_t count)
{
    return for_each_entry(updates, count, OP_DOWNLOADING, download_one);
}

EXPORT int32_t InstallUpdates(const NativeUpdateEntry *updates, int32_t count)
{
    return for_each_entry(updates, count, OP_INSTALLING, install_one);
}

EXPORT void FreeMemory(NativeUpdateEntry *address)
{
    free_native(address);
}

EXPORT int32_t GetInstalledUpdates(NativeUpdateEntry **installedUpdates, int32_t *count)
{
    Update *a;
    int n;
    if (!installedUpdates || !count)
        return E_POINTER;
    read_installed(&a, &n);
    *installedUpdates = to_native(a, n);
    *count = n;
    free(a);
    return S_OK;
}

EXPORT int32_t FreeInstalledUpdatesMemory(NativeUpdateEntry *installedUpdates, int32_t count)
{
    (void)count;
    free_native(installedUpdates);
    return S_OK;
}

EXPORT int32_t GetUpdaterStatus(NativeUpdaterStatus **updaterStatus)
{
    char info[1024];
    NativeUpdaterStatus *s;
    if (!updaterStatus)
        return E_POINTER;
    s = malloc(sizeof *s);
    s->value = read_status(info, sizeof info);
    s->info = to_u16(info);
    *updaterStatus = s;
    return S_OK;
}

EXPORT int32_t FreeUpdaterStatusMemory(NativeUpdaterStatus *updaterStatus)
{
    if (updaterStatus) {
        free(updaterStatus->info);
        free(updaterStatus);
    }
    return S_OK;
}

/* The settings are read from the state folder on every call; nothing is held to release. */
EXPORT void DestroyUpdateSettings(void)
{
}

EXPORT int32_t StartIndependentUpdater(int32_t wait)
{
    char info[1024];
    pthread_t thread;
    if (!updates_dir())
        return HR_PATH_NOT_FOUND;
    if (read_status(info, sizeof info) == STATUS_RUNNING)
        return HR_BUSY;
    write_status(STATUS_RUNNING, "Installing updates");
    if (wait)
        return run_independent();
    if (pthread_create(&thread, NULL, independent_thread, NULL) != 0) {
        write_status(STATUS_FAILED, "The updater could not start");
        return E_FAIL;
    }
    pthread_detach(thread);
    return S_OK;
}
