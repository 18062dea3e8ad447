/* Stand-in for kernel32.dll's file-mapping calls (libkernel32.so, Linux, Mono), over POSIX shared
   memory: a mapping named N is the shared-memory object /N. It is not the real library. Errors are
   left in errno, where Mono's SetLastError reads them, and for GetLastError. */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <unistd.h>

#define FILE_MAP_WRITE 0x0002
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_ADDRESS 487

struct mapping { int fd; int created; char name[256]; };
struct view { void *address; size_t length; struct view *next; };
static struct view *views;
static __thread unsigned last_error;

int CloseHandle(void *hObject);
static int fail(unsigned error)
{
    last_error = error;
    errno = (int)error;
    return 0;
}

static void *open_mapping(const char *lpName, int flags, int created)
{
    struct mapping *m = calloc(1, sizeof *m);
    snprintf(m->name, sizeof m->name, "/%s", lpName);
    m->fd = shm_open(m->name, flags, 0600);
    if (m->fd < 0) {
        free(m);
        fail(errno == ENOENT ? ERROR_FILE_NOT_FOUND : ERROR_ACCESS_DENIED);
        return NULL;
    }
    m->created = created;
    return m;
}

/* Only mappings backed by the paging file (hFile INVALID_HANDLE_VALUE) and named. */
void *CreateFileMapping(void *hFile, void *lpAttributes, unsigned flProtect,
    unsigned dwMaximumSizeHigh, unsigned dwMaximumSizeLow, const char *lpName)
{
    struct mapping *m = open_mapping(lpName, O_CREAT | O_RDWR, 1);
    if (m && ftruncate(m->fd, ((off_t)dwMaximumSizeHigh << 32) | dwMaximumSizeLow) != 0) {
        CloseHandle(m);
        fail(ERROR_ACCESS_DENIED);
        return NULL;
    }
    return m;
}

void *OpenFileMapping(unsigned dwDesiredAccess, int bInheritHandle, const char *lpName)
{
    return open_mapping(lpName, dwDesiredAccess & FILE_MAP_WRITE ? O_RDWR : O_RDONLY, 0);
}

/* 0 bytes maps from the offset to the end of the object. */
void *MapViewOfFile(void *hFileMappingObject, unsigned dwDesiredAccess, unsigned dwFileOffsetHigh,
    unsigned dwFileOffsetLow, size_t dwNumberOfBytesToMap)
{
    struct mapping *m = hFileMappingObject;
    struct stat st;
    off_t offset = ((off_t)dwFileOffsetHigh << 32) | dwFileOffsetLow;
    size_t length = (uint32_t)dwNumberOfBytesToMap; /* the callers pass it as a DWORD */
    if (!m) return fail(ERROR_INVALID_HANDLE), NULL;
    if (length == 0 && fstat(m->fd, &st) == 0) length = st.st_size - offset;
    void *address = mmap(NULL, length, PROT_READ | (dwDesiredAccess & FILE_MAP_WRITE ? PROT_WRITE : 0), MAP_SHARED, m->fd, offset);
    if (address == MAP_FAILED) return fail(ERROR_ACCESS_DENIED), NULL;
    struct view *v = malloc(sizeof *v);
    *v = (struct view){ address, length, views };
    views = v;
    return address;
}

int UnmapViewOfFile(void *lpBaseAddress)
{
    for (struct view **p = &views; *p; p = &(*p)->next) {
        struct view *v = *p;
        if (v->address != lpBaseAddress) continue;
        munmap(v->address, v->length);
        *p = v->next;
        free(v);
        return 1;
    }
    return fail(ERROR_INVALID_ADDRESS);
}

/* Closing the creator's handle removes the name (on Windows the object goes with its last handle);
   views and handles already open stay valid. */
int CloseHandle(void *hObject)
{
    struct mapping *m = hObject;
    if (!m) return fail(ERROR_INVALID_HANDLE);
    close(m->fd);
    if (m->created) shm_unlink(m->name);
    free(m);
    return 1;
}

unsigned GetLastError(void)
{
    return last_error;
}
