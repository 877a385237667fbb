/*
 * Stand-in, not the Windows library (see kernel32.h): SetFileTime on a file opened by Mono, whose
 * handle is the file descriptor. Linux keeps no settable creation time, so only the access and
 * write times are set; a null time is left unchanged.
 */
#include "kernel32.h"

#include <errno.h>
#include <sys/stat.h>

/* 100 ns ticks between 1601-01-01 and 1970-01-01. */
#define EPOCH_DIFFERENCE 116444736000000000LL

static void to_timespec(const int64_t *filetime, struct timespec *out)
{
    if (!filetime) {
        out->tv_sec = 0;
        out->tv_nsec = UTIME_OMIT;
        return;
    }
    int64_t ticks = *filetime - EPOCH_DIFFERENCE;
    out->tv_sec = ticks / 10000000;
    out->tv_nsec = (ticks % 10000000) * 100;
    if (out->tv_nsec < 0) {
        out->tv_sec -= 1;
        out->tv_nsec += 1000000000;
    }
}

BOOL SetFileTime(intptr_t fd, const int64_t *creation, const int64_t *access, const int64_t *write)
{
    struct timespec times[2];
    to_timespec(access, &times[0]);
    to_timespec(write, &times[1]);
    if (futimens((int)fd, times) != 0) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    errno = 0;
    return 1;
}
