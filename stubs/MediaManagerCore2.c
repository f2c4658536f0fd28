/*
 * Stand-in for MediaManagerCore2.dll, the program's native helper for its dialogs, the USB device
 * and the device's playlists, which runs on Windows only. Built with tcc, which keeps the C++
 * decorated names that MediaManagerCoreWrapper imports.
 *
 * The device is the folder that MEDIAMANAGER_DEVICE names; a playlist is the text file <name>.txt
 * in it, one "category<TAB>path" line per item. The dialogs answer with MEDIAMANAGER_PICK: one
 * folder, or several files separated by ';'; unset means cancelled. The drive letter is ignored.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

/* The space the callers' buffers give, terminator included. */
#define BUFFER 256

int SelectDirectory(char *dir) __asm__("?SelectDirectory@@YAHPAD@Z");
int GetUsbDevice(char *dir) __asm__("?GetUsbDevice@@YAHPAD@Z");
void OpenFileProperty(const char *file) __asm__("?OpenFileProperty@@YAXPBD@Z");
int SelectFile(const char *filter) __asm__("?SelectFile@@YAHPBD@Z");
int GetNextFile(char *path, unsigned int *index) __asm__("?GetNextFile@@YAHPADAAI@Z");
int InitialPlaylist(const char *name, char drive) __asm__("?InitialPlaylist@@YAHPBDD@Z");
int GetNextCatItem(char *cat, unsigned int *index) __asm__("?GetNextCatItem@@YAHPADAAI@Z");
int GetNextItemByCat(const char *cat, char *item, unsigned int *index) __asm__("?GetNextItemByCat@@YAHPBDPADAAI@Z");
void ReleasePlaylist(void) __asm__("?ReleasePlaylist@@YAXXZ");
int AddPlaylistItem(const char *cat, const char *path) __asm__("?AddPlaylistItem@@YAHPBD0@Z");
void CreatePlaylist(const char *name, char drive) __asm__("?CreatePlaylist@@YAXPBDD@Z");
int SavePlaylist(void) __asm__("?SavePlaylist@@YAHXZ");

typedef struct { char *cat; char *path; } item_t;

static char *picks, *next_pick;
static unsigned int pick_index;
static char playlist_file[4096];
static item_t *items;
static unsigned int count, next_cat, cat_index, next_item, item_index;
static char *item_cat;

static int copy_out(char *dest, const char *src)
{
    if (!src) return 0;
    strncpy(dest, src, BUFFER - 1);
    dest[BUFFER - 1] = 0;
    return 1;
}

int SelectDirectory(char *dir)
{
    return copy_out(dir, getenv("MEDIAMANAGER_PICK"));
}

int GetUsbDevice(char *dir)
{
    return copy_out(dir, getenv("MEDIAMANAGER_DEVICE"));
}

void OpenFileProperty(const char *file)
{
    struct stat st;
    if (0 == stat(file, &st)) printf("%s: %lld bytes\n", file, (long long)st.st_size);
    fflush(stdout);
}

int SelectFile(const char *filter)
{
    const char *pick = getenv("MEDIAMANAGER_PICK");
    if (!pick) return 0;
    free(picks);
    next_pick = picks = strdup(pick);
    pick_index = 0;
    return 1;
}

int GetNextFile(char *path, unsigned int *index)
{
    char *end;
    if (!next_pick || !*next_pick) return 0;
    end = strchr(next_pick, ';');
    if (end) *end = 0;
    copy_out(path, next_pick);
    *index = pick_index++;
    next_pick = end ? end + 1 : next_pick + strlen(next_pick);
    return 1;
}

static void add_item(const char *cat, const char *path)
{
    items = realloc(items, (count + 1) * sizeof *items);
    items[count].cat = strdup(cat ? cat : "");
    items[count].path = strdup(path ? path : "");
    count++;
}

/* Frees the items and points playlist_file at the device's file for name; 0 without a device. */
static int start_playlist(const char *name)
{
    const char *device = getenv("MEDIAMANAGER_DEVICE");
    ReleasePlaylist();
    playlist_file[0] = 0;
    if (!device) return 0;
    snprintf(playlist_file, sizeof playlist_file, "%s/%s.txt", device, name);
    return 1;
}

void CreatePlaylist(const char *name, char drive)
{
    start_playlist(name);
}

int AddPlaylistItem(const char *cat, const char *path)
{
    add_item(cat, path);
    return 1;
}

int SavePlaylist(void)
{
    unsigned int i;
    FILE *f;
    if (!playlist_file[0] || !(f = fopen(playlist_file, "w"))) return 0;
    for (i = 0; i < count; i++) fprintf(f, "%s\t%s\n", items[i].cat, items[i].path);
    fclose(f);
    return 1;
}

int InitialPlaylist(const char *name, char drive)
{
    char line[2 * BUFFER];
    char *tab;
    FILE *f;
    if (!start_playlist(name) || !(f = fopen(playlist_file, "r"))) return 0;
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\n")] = 0;
        if (!(tab = strchr(line, '\t'))) continue;
        *tab = 0;
        add_item(line, tab + 1);
    }
    fclose(f);
    return 1;
}

/* Gives each category once, in the order the items first name them. */
int GetNextCatItem(char *cat, unsigned int *index)
{
    unsigned int i, j;
    for (i = next_cat; i < count; i++) {
        for (j = 0; j < i && strcmp(items[j].cat, items[i].cat); j++);
        if (j == i) {
            next_cat = i + 1;
            copy_out(cat, items[i].cat);
            *index = cat_index++;
            return 1;
        }
    }
    next_cat = count;
    return 0;
}

/* Gives cat's items one by one; after the last, the next call for it starts over. */
int GetNextItemByCat(const char *cat, char *item, unsigned int *index)
{
    if (!item_cat || strcmp(item_cat, cat)) {
        free(item_cat);
        item_cat = strdup(cat);
        next_item = item_index = 0;
    }
    for (; next_item < count; next_item++) {
        if (0 == strcmp(items[next_item].cat, cat)) {
            copy_out(item, items[next_item++].path);
            *index = item_index++;
            return 1;
        }
    }
    free(item_cat);
    item_cat = NULL;
    return 0;
}

void ReleasePlaylist(void)
{
    unsigned int i;
    for (i = 0; i < count; i++) {
        free(items[i].cat);
        free(items[i].path);
    }
    free(items);
    free(item_cat);
    items = NULL;
    item_cat = NULL;
    count = next_cat = cat_index = next_item = item_index = 0;
}
