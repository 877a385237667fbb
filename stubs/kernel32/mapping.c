/*
 * Stand-in, not the Windows library (see kernel32.h): named file mappings backed by the page file
 * (CreateFileMapping on INVALID_HANDLE_VALUE, OpenFileMapping, MapViewOfFile, UnmapViewOfFile),
 * here POSIX shared memory objects named after the mapping and the user. The mapping is removed
 * when a handle that CreateFileMapping gave is closed, as a Windows mapping goes with its last handle
 * (a process killed before that leaves it to the next one that creates and closes it).
 */
#include "kernel32.h"

#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <unistd.h>

#define ERROR_ALREADY_EXISTS 183
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_ACCESS_DENIED 5

typedef struct {
    k32_handle base; /* base.unit holds the shared memory descriptor */
    int creator;
    char name[256];
} k32_mapping;

typedef struct k32_view {
    void *address;
    size_t length;
    struct k32_view *next;
} k32_view;

static k32_view *views;

static void shm_name(const char *name, char *out, size_t size)
{
    int n = snprintf(out, size, "/k32map.%u.", (unsigned)getuid());
    for (; *name && n < (int)size - 1; name++, n++)
        out[n] = *name == '/' || *name == '\\' ? '_' : *name;
    out[n] = 0;
}

static void *open_mapping(const char *name, int create, DWORD size)
{
    k32_mapping *m;
    int fd, existed = 0;
    if (!name || !*name) {
        errno = ERROR_INVALID_PARAMETER;
        return NULL;
    }
    m = calloc(1, sizeof *m);
    shm_name(name, m->name, sizeof m->name);
    fd = shm_open(m->name, O_RDWR, 0600);
    if (fd >= 0)
        existed = 1;
    else if (create)
        fd = shm_open(m->name, O_RDWR | O_CREAT | O_EXCL, 0600);
    if (fd < 0) {
        free(m);
        errno = ERROR_FILE_NOT_FOUND;
        return NULL;
    }
    if (create && !existed && ftruncate(fd, size) != 0) {
        close(fd);
        shm_unlink(m->name);
        free(m);
        errno = ERROR_NOT_ENOUGH_MEMORY;
        return NULL;
    }
    m->base.kind = K32_MAPPING;
    m->base.unit = fd;
    m->creator = create;
    errno = existed && create ? ERROR_ALREADY_EXISTS : 0;
    return m;
}

void *CreateFileMapping(void *file, void *security, DWORD protect, DWORD size_high, DWORD size_low,
                        const char *name)
{
    if (file != (void *)(intptr_t)-1 || size_high) {
        errno = ERROR_NOT_SUPPORTED;
        return NULL;
    }
    return open_mapping(name, 1, size_low);
}

void *OpenFileMapping(DWORD access, BOOL inherit, const char *name)
{
    return open_mapping(name, 0, 0);
}

void *MapViewOfFile(k32_handle *h, DWORD access, DWORD offset_high, DWORD offset_low, size_t length)
{
    struct stat st;
    void *address;
    k32_view *view;
    if (!k32_valid(h, K32_MAPPING))
        return NULL;
    if (fstat(h->unit, &st) != 0 || offset_high || (off_t)offset_low >= st.st_size) {
        errno = ERROR_INVALID_PARAMETER;
        return NULL;
    }
    if (!length || (off_t)(offset_low + length) > st.st_size)
        length = st.st_size - offset_low;
    address = mmap(NULL, length, PROT_READ | PROT_WRITE, MAP_SHARED, h->unit, offset_low);
    if (address == MAP_FAILED) {
        errno = ERROR_ACCESS_DENIED;
        return NULL;
    }
    view = malloc(sizeof *view);
    view->address = address;
    view->length = length;
    view->next = views;
    views = view;
    errno = 0;
    return address;
}

BOOL UnmapViewOfFile(void *address)
{
    k32_view **p;
    for (p = &views; *p; p = &(*p)->next) {
        if ((*p)->address == address) {
            k32_view *view = *p;
            *p = view->next;
            munmap(view->address, view->length);
            free(view);
            errno = 0;
            return 1;
        }
    }
    errno = ERROR_INVALID_PARAMETER;
    return 0;
}

void k32_mapping_close(k32_handle *h)
{
    k32_mapping *m = (k32_mapping *)h;
    close(h->unit);
    if (m->creator)
        shm_unlink(m->name);
}
