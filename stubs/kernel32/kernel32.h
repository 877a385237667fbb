/*
 * Device stand-in, not the Windows library: a small kernel32 for Linux/Mono that serves the
 * Win32 calls the tree makes to devices it cannot have here. It emulates an LTO tape drive
 * (\\.\TapeN) and a SCSI medium changer (\\.\Changer0) whose tapes are folders under the
 * directory named by the environment variable TAPE_STANDIN_DIR (default /tmp/tape-standin).
 * Assemblies reach it through Mono's <dllmap dll="kernel32.dll" target="libkernel32.so"/>.
 * Errors are reported as Win32 codes: through errno (which Mono's GetLastWin32Error returns)
 * for calls that set the last error, and as the return value of the tape API.
 * Other parts add their own calls in further .c files of this folder.
 */
#ifndef KERNEL32_STANDIN_H
#define KERNEL32_STANDIN_H

#include <stdint.h>

typedef uint32_t DWORD;
typedef int BOOL;

#define ERROR_SUCCESS 0
#define ERROR_INVALID_FUNCTION 1
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_SUPPORTED 50
#define ERROR_INVALID_PARAMETER 87
#define ERROR_MORE_DATA 234
#define ERROR_FILEMARK_DETECTED 1101
#define ERROR_BEGINNING_OF_MEDIA 1102
#define ERROR_NO_DATA_DETECTED 1104
#define ERROR_NO_MEDIA_IN_DRIVE 1112

enum k32_kind { K32_TAPE = 1, K32_CHANGER = 2, K32_MAPPING = 3 };

/* What a HANDLE points to. The first 8 bytes stay zero: Mono's SafeFileHandle, when it releases
   the handle itself, then sees a dead handle and leaves it alone. */
typedef struct k32_handle {
    uint32_t mono_reserved[2];
    int kind;
    int unit;
} k32_handle;

/* A handle this library gave out and that is still open; others set ERROR_INVALID_HANDLE. */
int k32_valid(k32_handle *h, int kind);

/* Fixed-format sense data of a failed SCSI command. */
void k32_sense(uint8_t *sense, uint8_t key, uint8_t asc, uint8_t ascq);

/* One SCSI command: returns the SCSI status (0 good, 2 check condition with sense set). */
typedef int (*k32_scsi_fn)(k32_handle *h, const uint8_t *cdb, uint8_t *data, uint32_t length,
                           uint32_t *transferred, uint8_t *sense);
int k32_tape_scsi(k32_handle *h, const uint8_t *cdb, uint8_t *data, uint32_t length,
                  uint32_t *transferred, uint8_t *sense);
int k32_changer_scsi(k32_handle *h, const uint8_t *cdb, uint8_t *data, uint32_t length,
                     uint32_t *transferred, uint8_t *sense);

/* Folder of the stand-in's tapes and library (TAPE_STANDIN_DIR, read at each call), created if missing. */
const char *k32_dir(void);

/* The device identification designator of drive unit (VPD 83h and changer DVCID). */
int k32_drive_identity(int unit, char *out);

/* Barcode of the tape in drive unit: 1 and the barcode ("" when empty) if a library file
   exists, 0 when there is none (a stand-alone drive). */
int k32_library_drive_barcode(int unit, char *barcode);

/* The changer moved a tape into or out of drive unit. */
void k32_drive_changed(int unit);

BOOL k32_tape_read(k32_handle *h, uint8_t *buffer, DWORD count, DWORD *read);
BOOL k32_tape_write(k32_handle *h, const uint8_t *buffer, DWORD count, DWORD *written);
void k32_tape_open(k32_handle *h);

/* Closes the shared memory of a file mapping handle (mapping.c). */
void k32_mapping_close(k32_handle *h);

#endif
