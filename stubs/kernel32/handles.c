/*
 * Device stand-in, not the Windows library (see kernel32.h): CreateFile, CloseHandle,
 * DeviceIoControl, ReadFile and WriteFile for the emulated tape drives and changer.
 */
#include "kernel32.h"

#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)
#define IOCTL_SCSI_GET_ADDRESS 0x41018
#define IOCTL_SCSI_PASS_THROUGH_DIRECT 0x4d014

typedef struct {
    uint16_t Length;
    uint8_t ScsiStatus, PathId, TargetId, Lun, CdbLength, SenseInfoLength, DataIn;
    uint32_t DataTransferLength, TimeOutValue;
    void *DataBuffer;
    uint32_t SenseInfoOffset;
    uint8_t Cdb[16];
} SCSI_PASS_THROUGH_DIRECT;

typedef struct {
    uint32_t Length;
    uint8_t PortNumber, PathId, TargetId, Lun;
} SCSI_ADDRESS;

const char *k32_dir(void)
{
    static char dir[4096];
    const char *env = getenv("TAPE_STANDIN_DIR");
    snprintf(dir, sizeof dir, "%s", env && *env ? env : "/tmp/tape-standin");
    mkdir(dir, 0777);
    return dir;
}

int k32_valid(k32_handle *h, int kind)
{
    if (h && h != INVALID_HANDLE_VALUE && (h->kind == kind || (!kind && h->kind)))
        return 1;
    errno = ERROR_INVALID_HANDLE;
    return 0;
}

void k32_sense(uint8_t *sense, uint8_t key, uint8_t asc, uint8_t ascq)
{
    memset(sense, 0, 18);
    sense[0] = 0x70;
    sense[2] = key;
    sense[7] = 10;
    sense[12] = asc;
    sense[13] = ascq;
}

void *CreateFile(const char *name, DWORD access, DWORD share, void *security, DWORD disposition,
                 DWORD flags, void *template_file)
{
    unsigned unit;
    char rest;
    int kind = 0;
    if (strncmp(name, "\\\\.\\", 4) == 0) {
        if (strncasecmp(name + 4, "Tape", 4) == 0 && sscanf(name + 8, "%u%c", &unit, &rest) == 1 && unit < 16)
            kind = K32_TAPE;
        else if (strncasecmp(name + 4, "Changer", 7) == 0 && sscanf(name + 11, "%u%c", &unit, &rest) == 1 && unit == 0)
            kind = K32_CHANGER;
    }
    if (!kind) {
        errno = ERROR_FILE_NOT_FOUND;
        return INVALID_HANDLE_VALUE;
    }
    k32_handle *h = calloc(1, sizeof *h);
    h->kind = kind;
    h->unit = (int)unit;
    if (kind == K32_TAPE)
        k32_tape_open(h);
    errno = 0;
    return h;
}

BOOL CloseHandle(k32_handle *h)
{
    if (!k32_valid(h, 0))
        return 0;
    if (h->kind == K32_MAPPING)
        k32_mapping_close(h);
    h->kind = 0;
    free(h);
    errno = 0;
    return 1;
}

BOOL DeviceIoControl(k32_handle *h, DWORD code, void *in, DWORD in_size, void *out, DWORD out_size,
                     DWORD *returned, void *overlapped)
{
    if (!k32_valid(h, 0))
        return 0;
    if (code == IOCTL_SCSI_GET_ADDRESS && out_size >= sizeof(SCSI_ADDRESS)) {
        SCSI_ADDRESS *address = out;
        memset(address, 0, sizeof *address);
        address->Length = sizeof *address;
        address->PortNumber = (uint8_t)h->kind;
        address->TargetId = (uint8_t)h->unit;
        *returned = sizeof *address;
        errno = 0;
        return 1;
    }
    if (code == IOCTL_SCSI_PASS_THROUGH_DIRECT && in_size >= sizeof(SCSI_PASS_THROUGH_DIRECT)) {
        SCSI_PASS_THROUGH_DIRECT *request = in;
        uint8_t sense[18];
        uint32_t transferred = 0;
        k32_scsi_fn command = h->kind == K32_TAPE ? k32_tape_scsi : k32_changer_scsi;
        memset(sense, 0, sizeof sense);
        request->ScsiStatus = (uint8_t)command(h, request->Cdb, request->DataBuffer,
                                               request->DataTransferLength, &transferred, sense);
        request->DataTransferLength = transferred;
        memset((uint8_t *)in + request->SenseInfoOffset, 0, request->SenseInfoLength);
        if (request->ScsiStatus)
            memcpy((uint8_t *)in + request->SenseInfoOffset, sense,
                   request->SenseInfoLength < sizeof sense ? request->SenseInfoLength : sizeof sense);
        if (out != in && out_size >= in_size)
            memcpy(out, in, in_size);
        *returned = in_size;
        errno = 0;
        return 1;
    }
    errno = ERROR_INVALID_FUNCTION;
    return 0;
}

BOOL ReadFile(k32_handle *h, void *buffer, DWORD count, DWORD *read, void *overlapped)
{
    if (!k32_valid(h, K32_TAPE))
        return 0;
    return k32_tape_read(h, buffer, count, read);
}

BOOL WriteFile(k32_handle *h, const void *buffer, DWORD count, DWORD *written, void *overlapped)
{
    if (!k32_valid(h, K32_TAPE))
        return 0;
    return k32_tape_write(h, buffer, count, written);
}
