/*
 * Device stand-in, not the Windows library (see kernel32.h): an LTO tape drive.
 * A tape is the folder TAPE_STANDIN_DIR/<barcode>: "meta" holds the partition count and the
 * volume change reference, "p<N>" the objects of partition N (a 4-byte little-endian length and
 * the block, or length 0xFFFFFFFF for a filemark), "a<N>" the MAM attributes written by hosts
 * as raw records. Position is (partition, object number); filemarks count as objects.
 * Served: ReadFile/WriteFile, the Win32 tape API (SetTapePosition, GetTapePosition, PrepareTape,
 * WriteTapemark, EraseTape, Get/SetTapeParameters) and the SCSI commands INQUIRY VPD 83h,
 * MODE SENSE/SELECT(10) page 11h, FORMAT MEDIUM, READ ATTRIBUTE and WRITE ATTRIBUTE.
 */
#include "kernel32.h"

#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define MAX_UNITS 16
#define MAX_PARTITIONS 2
#define FILEMARK 0xFFFFFFFFu
#define CAPACITY_MIB 762939ull /* 800 GB */
#define MAX_BLOCK 0x100000u

typedef struct {
    long count, capacity;
    long *offset;      /* where each object starts in p<N> */
    uint32_t *length;  /* its length, FILEMARK for a filemark */
    long end;
} partition_t;

typedef struct {
    int loaded;
    char barcode[64];
    char path[4096];
    int partitions;
    uint32_t vcr;
    int part;
    long pos;
    partition_t p[MAX_PARTITIONS];
    uint32_t block_size;
    int compression;
    uint8_t page[32]; /* the last partition page selected, used by FORMAT MEDIUM */
    int page_selected;
} drive_t;

static drive_t drives[MAX_UNITS];

static void file_name(drive_t *d, char *out, char kind, int n)
{
    if (kind == 'm')
        snprintf(out, 4200, "%s/meta", d->path);
    else
        snprintf(out, 4200, "%s/%c%d", d->path, kind, n);
}

static void save_meta(drive_t *d)
{
    char name[4200];
    file_name(d, name, 'm', 0);
    FILE *f = fopen(name, "w");
    if (f) {
        fprintf(f, "%d %u\n", d->partitions, d->vcr);
        fclose(f);
    }
}

static void push(partition_t *p, long offset, uint32_t length)
{
    if (p->count == p->capacity) {
        p->capacity = p->capacity ? p->capacity * 2 : 64;
        p->offset = realloc(p->offset, p->capacity * sizeof *p->offset);
        p->length = realloc(p->length, p->capacity * sizeof *p->length);
    }
    p->offset[p->count] = offset;
    p->length[p->count++] = length;
    p->end = offset + 4 + (length == FILEMARK ? 0 : length);
}

static void scan(drive_t *d, int n)
{
    char name[4200];
    partition_t *p = &d->p[n];
    uint8_t header[4];
    p->count = 0;
    p->end = 0;
    file_name(d, name, 'p', n);
    FILE *f = fopen(name, "rb");
    if (!f) {
        f = fopen(name, "wb");
        if (f)
            fclose(f);
        return;
    }
    while (fread(header, 1, 4, f) == 4) {
        uint32_t length = header[0] | header[1] << 8 | header[2] << 16 | (uint32_t)header[3] << 24;
        push(p, p->end, length);
        if (length != FILEMARK)
            fseek(f, length, SEEK_CUR);
    }
    fclose(f);
}

/* Resolves the tape now in the drive and threads it at the beginning of partition 0. */
static int load(drive_t *d, int unit)
{
    char barcode[64];
    d->loaded = 0;
    if (!k32_library_drive_barcode(unit, barcode))
        snprintf(barcode, sizeof barcode, "Tape%d", unit);
    if (!barcode[0])
        return ERROR_NO_MEDIA_IN_DRIVE;
    snprintf(d->barcode, sizeof d->barcode, "%s", barcode);
    snprintf(d->path, sizeof d->path, "%s/%s", k32_dir(), barcode);
    mkdir(d->path, 0777);
    char name[4200];
    d->partitions = 1;
    d->vcr = 1;
    file_name(d, name, 'm', 0);
    FILE *f = fopen(name, "r");
    if (f) {
        if (fscanf(f, "%d %u", &d->partitions, &d->vcr) != 2 || d->partitions < 1 || d->partitions > MAX_PARTITIONS)
            d->partitions = 1;
        fclose(f);
    } else {
        save_meta(d);
    }
    for (int n = 0; n < d->partitions; n++)
        scan(d, n);
    d->part = 0;
    d->pos = 0;
    d->loaded = 1;
    return ERROR_SUCCESS;
}

/* A drive belongs to the stand-in's folder: opened under another folder, it loads anew. */
void k32_tape_open(k32_handle *h)
{
    drive_t *d = &drives[h->unit];
    const char *dir = k32_dir();
    if (!d->loaded || strncmp(d->path, dir, strlen(dir)) != 0 || d->path[strlen(dir)] != '/')
        load(d, h->unit);
}

void k32_drive_changed(int unit)
{
    if (unit < MAX_UNITS)
        load(&drives[unit], unit);
}

int k32_drive_identity(int unit, char *out)
{
    return sprintf(out, "STANDIN ULTRIUM SN%04d", unit);
}

/* Drops the objects from the position on: writing ends the data there. */
static void truncate_here(drive_t *d)
{
    partition_t *p = &d->p[d->part];
    char name[4200];
    if (d->pos < p->count) {
        p->end = p->offset[d->pos];
        p->count = d->pos;
    }
    file_name(d, name, 'p', d->part);
    if (truncate(name, p->end) != 0) {
        FILE *f = fopen(name, "wb");
        if (f)
            fclose(f);
    }
}

static int append(drive_t *d, const uint8_t *data, uint32_t length)
{
    partition_t *p = &d->p[d->part];
    char name[4200];
    uint8_t header[4] = {length, length >> 8, length >> 16, length >> 24};
    file_name(d, name, 'p', d->part);
    FILE *f = fopen(name, "r+b");
    if (!f)
        return 0;
    fseek(f, p->end, SEEK_SET);
    fwrite(header, 1, 4, f);
    if (length != FILEMARK)
        fwrite(data, 1, length, f);
    fclose(f);
    push(p, p->end, length);
    d->pos = p->count;
    return 1;
}

static drive_t *ready(k32_handle *h)
{
    drive_t *d = &drives[h->unit];
    return d->loaded ? d : NULL;
}

#define CHECK_HANDLE(h) \
    if (!k32_valid(h, K32_TAPE)) \
        return ERROR_INVALID_HANDLE;

BOOL k32_tape_read(k32_handle *h, uint8_t *buffer, DWORD count, DWORD *read)
{
    drive_t *d = ready(h);
    *read = 0;
    if (!d) {
        errno = ERROR_NO_MEDIA_IN_DRIVE;
        return 0;
    }
    partition_t *p = &d->p[d->part];
    if (d->pos >= p->count) {
        errno = ERROR_NO_DATA_DETECTED;
        return 0;
    }
    uint32_t length = p->length[d->pos];
    long offset = p->offset[d->pos];
    d->pos++;
    if (length == FILEMARK) {
        errno = ERROR_FILEMARK_DETECTED;
        return 0;
    }
    char name[4200];
    file_name(d, name, 'p', d->part);
    FILE *f = fopen(name, "rb");
    uint32_t n = length < count ? length : count;
    if (f) {
        fseek(f, offset + 4, SEEK_SET);
        n = (uint32_t)fread(buffer, 1, n, f);
        fclose(f);
    }
    *read = n;
    if (length > count) {
        errno = ERROR_MORE_DATA;
        return 0;
    }
    errno = 0;
    return 1;
}

BOOL k32_tape_write(k32_handle *h, const uint8_t *buffer, DWORD count, DWORD *written)
{
    drive_t *d = ready(h);
    *written = 0;
    if (!d) {
        errno = ERROR_NO_MEDIA_IN_DRIVE;
        return 0;
    }
    if (count == 0 || count > MAX_BLOCK) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    truncate_here(d);
    append(d, buffer, count);
    d->vcr++;
    save_meta(d);
    *written = count;
    errno = 0;
    return 1;
}

/* ---- Win32 tape API ---- */

DWORD SetTapePosition(k32_handle *h, DWORD method, DWORD partition, DWORD low, DWORD high, BOOL immediate)
{
    CHECK_HANDLE(h)
    drive_t *d = ready(h);
    if (!d)
        return ERROR_NO_MEDIA_IN_DRIVE;
    int64_t n = (int64_t)((uint64_t)high << 32 | low);
    partition_t *p;
    switch (method) {
    case 0: /* TAPE_REWIND */
        d->part = 0;
        d->pos = 0;
        return ERROR_SUCCESS;
    case 1: /* TAPE_ABSOLUTE_BLOCK */
    case 2: /* TAPE_LOGICAL_BLOCK */
        if (partition > (DWORD)d->partitions)
            return ERROR_INVALID_PARAMETER;
        if (partition)
            d->part = (int)partition - 1;
        p = &d->p[d->part];
        if (n < 0 || n > p->count) {
            d->pos = p->count;
            return ERROR_NO_DATA_DETECTED;
        }
        d->pos = (long)n;
        return ERROR_SUCCESS;
    case 4: /* TAPE_SPACE_END_OF_DATA */
        d->pos = d->p[d->part].count;
        return ERROR_SUCCESS;
    case 6: /* TAPE_SPACE_FILEMARKS */
        p = &d->p[d->part];
        if (n > 0) {
            for (long i = d->pos; i < p->count; i++)
                if (p->length[i] == FILEMARK && --n == 0) {
                    d->pos = i + 1;
                    return ERROR_SUCCESS;
                }
            d->pos = p->count;
            return ERROR_NO_DATA_DETECTED;
        }
        if (n < 0) {
            for (long i = d->pos - 1; i >= 0; i--)
                if (p->length[i] == FILEMARK && ++n == 0) {
                    d->pos = i;
                    return ERROR_SUCCESS;
                }
            d->pos = 0;
            return ERROR_BEGINNING_OF_MEDIA;
        }
        return ERROR_SUCCESS;
    }
    return ERROR_NOT_SUPPORTED;
}

DWORD GetTapePosition(k32_handle *h, DWORD type, DWORD *partition, DWORD *low, DWORD *high)
{
    CHECK_HANDLE(h)
    drive_t *d = ready(h);
    if (!d)
        return ERROR_NO_MEDIA_IN_DRIVE;
    *partition = (DWORD)d->part + 1;
    *low = (DWORD)d->pos;
    *high = (DWORD)((uint64_t)d->pos >> 32);
    return ERROR_SUCCESS;
}

DWORD PrepareTape(k32_handle *h, DWORD operation, BOOL immediate)
{
    CHECK_HANDLE(h)
    drive_t *d = &drives[h->unit];
    switch (operation) {
    case 0: /* TAPE_LOAD */
        return load(d, h->unit);
    case 1: /* TAPE_UNLOAD */
        d->loaded = 0;
        return ERROR_SUCCESS;
    case 2: /* TAPE_TENSION */
    case 3: /* TAPE_LOCK */
    case 4: /* TAPE_UNLOCK */
        return d->loaded ? ERROR_SUCCESS : ERROR_NO_MEDIA_IN_DRIVE;
    }
    return ERROR_NOT_SUPPORTED;
}

DWORD WriteTapemark(k32_handle *h, DWORD type, DWORD count, BOOL immediate)
{
    CHECK_HANDLE(h)
    drive_t *d = ready(h);
    if (!d)
        return ERROR_NO_MEDIA_IN_DRIVE;
    if (type == 0) /* setmarks */
        return ERROR_NOT_SUPPORTED;
    truncate_here(d);
    for (DWORD i = 0; i < count; i++)
        append(d, NULL, FILEMARK);
    d->vcr++;
    save_meta(d);
    return ERROR_SUCCESS;
}

DWORD EraseTape(k32_handle *h, DWORD type, BOOL immediate)
{
    CHECK_HANDLE(h)
    drive_t *d = ready(h);
    if (!d)
        return ERROR_NO_MEDIA_IN_DRIVE;
    truncate_here(d);
    d->vcr++;
    save_meta(d);
    return ERROR_SUCCESS;
}

static uint64_t used_mib(drive_t *d, int n)
{
    return ((uint64_t)d->p[n].end + (1 << 20) - 1) >> 20;
}

DWORD GetTapeParameters(k32_handle *h, DWORD operation, DWORD *size, void *info)
{
    CHECK_HANDLE(h)
    drive_t *d = &drives[h->unit];
    uint8_t *out = info;
    if (operation == 0) { /* TAPE_GET_MEDIA_PARAMETERS */
        if (!d->loaded)
            return ERROR_NO_MEDIA_IN_DRIVE;
        int64_t capacity = (int64_t)(CAPACITY_MIB / d->partitions) << 20;
        int64_t remaining = capacity - (int64_t)(used_mib(d, d->part) << 20);
        uint32_t partitions = (uint32_t)d->partitions;
        memset(out, 0, *size);
        memcpy(out, &capacity, 8);
        memcpy(out + 8, &remaining, 8);
        memcpy(out + 16, &d->block_size, 4);
        memcpy(out + 20, &partitions, 4);
        return ERROR_SUCCESS;
    }
    if (operation == 1) { /* TAPE_GET_DRIVE_PARAMETERS */
        uint32_t values[7] = {0, MAX_BLOCK, 1, MAX_PARTITIONS, 0, 0, 0};
        memset(out, 0, *size);
        out[1] = (uint8_t)d->compression;
        memcpy(out + 4, values, sizeof values);
        return ERROR_SUCCESS;
    }
    return ERROR_NOT_SUPPORTED;
}

DWORD SetTapeParameters(k32_handle *h, DWORD operation, void *info)
{
    CHECK_HANDLE(h)
    drive_t *d = &drives[h->unit];
    if (operation == 0) { /* TAPE_SET_MEDIA_PARAMETERS */
        memcpy(&d->block_size, info, 4);
        return ERROR_SUCCESS;
    }
    if (operation == 1) { /* TAPE_SET_DRIVE_PARAMETERS */
        d->compression = ((uint8_t *)info)[1] != 0;
        return ERROR_SUCCESS;
    }
    return ERROR_NOT_SUPPORTED;
}

/* ---- SCSI ---- */

static uint32_t be(const uint8_t *b, int n)
{
    uint32_t v = 0;
    while (n--)
        v = v << 8 | *b++;
    return v;
}

static void put_be(uint8_t *b, uint64_t v, int n)
{
    while (n--) {
        b[n] = (uint8_t)v;
        v >>= 8;
    }
}

static long read_file(drive_t *d, char kind, int n, uint8_t *out, long max)
{
    char name[4200];
    file_name(d, name, kind, n);
    FILE *f = fopen(name, "rb");
    if (!f)
        return 0;
    long got = (long)fread(out, 1, max, f);
    fclose(f);
    return got;
}

static void write_file(drive_t *d, char kind, int n, const uint8_t *data, long length)
{
    char name[4200];
    file_name(d, name, kind, n);
    FILE *f = fopen(name, "wb");
    if (f) {
        fwrite(data, 1, length, f);
        fclose(f);
    }
}

/* Appends one attribute record: id, flags (read-only 0x80 | format), length, value. */
static long record(uint8_t *out, uint16_t id, uint8_t flags, const uint8_t *value, uint16_t length)
{
    put_be(out, id, 2);
    out[2] = flags;
    put_be(out + 3, length, 2);
    memcpy(out + 5, value, length);
    return 5 + length;
}

static int read_attribute(drive_t *d, const uint8_t *cdb, uint8_t *data, uint32_t length,
                          uint32_t *transferred, uint8_t *sense)
{
    static uint8_t reply[0x10000], stored[0x10000];
    uint8_t action = cdb[1] & 0x1F, partition = cdb[7];
    long size = 0;
    if (action == 3) { /* partition list */
        put_be(reply, 2, 2);
        reply[2] = 0;
        reply[3] = (uint8_t)d->partitions;
        size = 4;
    } else if (action == 0 && partition < d->partitions) {
        uint8_t value[8];
        size = 4;
        uint64_t capacity = CAPACITY_MIB / d->partitions;
        put_be(value, capacity - used_mib(d, partition), 8);
        size += record(reply + size, 0x0000, 0x80, value, 8);
        put_be(value, capacity, 8);
        size += record(reply + size, 0x0001, 0x80, value, 8);
        put_be(value, d->vcr, 4);
        size += record(reply + size, 0x0009, 0x80, value, 4);
        long n = read_file(d, 'a', partition, stored, (long)sizeof reply - size);
        memcpy(reply + size, stored, n);
        size += n;
        put_be(reply, size - 4, 4);
    } else {
        k32_sense(sense, 5, 0x24, 0);
        return 2;
    }
    uint32_t allocation = be(cdb + 10, 4);
    *transferred = (uint32_t)size;
    if (*transferred > allocation)
        *transferred = allocation;
    if (*transferred > length)
        *transferred = length;
    memcpy(data, reply, *transferred);
    return 0;
}

/* Stores each record sent in place of the one with the same id; an empty value removes it. */
static int write_attribute(drive_t *d, const uint8_t *cdb, const uint8_t *data, uint32_t length,
                           uint8_t *sense)
{
    static uint8_t stored[0x10000], kept[0x10000];
    uint8_t partition = cdb[7];
    uint32_t list = be(cdb + 10, 4);
    if (partition >= d->partitions || list > length || list < 4) {
        k32_sense(sense, 5, 0x24, 0);
        return 2;
    }
    long n = read_file(d, 'a', partition, stored, sizeof stored);
    uint32_t end = 4 + be(data, 4);
    if (end > list)
        end = list;
    for (uint32_t at = 4; at + 5 <= end; at += 5 + be(data + at + 3, 2)) {
        uint16_t id = (uint16_t)be(data + at, 2), value_length = (uint16_t)be(data + at + 3, 2);
        long k = 0;
        for (long i = 0; i + 5 <= n; i += 5 + be(stored + i + 3, 2))
            if (be(stored + i, 2) != id) {
                long r = 5 + be(stored + i + 3, 2);
                memmove(kept + k, stored + i, r);
                k += r;
            }
        if (value_length && k + 5 + value_length <= (long)sizeof kept) {
            memcpy(kept + k, data + at, 5 + value_length);
            k += 5 + value_length;
        }
        memcpy(stored, kept, k);
        n = k;
    }
    write_file(d, 'a', partition, stored, n);
    return 0;
}

static int mode_sense(drive_t *d, const uint8_t *cdb, uint8_t *data, uint32_t length,
                      uint32_t *transferred, uint8_t *sense)
{
    uint8_t reply[64];
    if ((cdb[2] & 0x3F) != 0x11) {
        k32_sense(sense, 5, 0x24, 0);
        return 2;
    }
    memset(reply, 0, sizeof reply);
    int sizes = d->partitions;
    int total = 16 + 8 + 2 * sizes;
    put_be(reply, total - 2, 2);
    reply[3] = 0x10; /* buffered mode 1 */
    reply[7] = 8;
    reply[8] = 0x46; /* LTO-4 density */
    put_be(reply + 13, d->block_size, 3);
    uint8_t *page = reply + 16;
    if (d->page_selected)
        memcpy(page, d->page, 8);
    page[0] = 0x11;
    page[1] = (uint8_t)(6 + 2 * sizes);
    page[2] = MAX_PARTITIONS - 1;
    page[3] = (uint8_t)(d->partitions - 1);
    page[5] = 3;
    for (int i = 0; i < sizes; i++)
        put_be(page + 8 + 2 * i, 0xFFFF, 2);
    uint32_t allocation = be(cdb + 7, 2);
    *transferred = (uint32_t)total;
    if (*transferred > allocation)
        *transferred = allocation;
    if (*transferred > length)
        *transferred = length;
    memcpy(data, reply, *transferred);
    return 0;
}

/* Takes the block length of the block descriptor and keeps page 11h for FORMAT MEDIUM. */
static int mode_select(drive_t *d, const uint8_t *cdb, const uint8_t *data, uint32_t length,
                       uint8_t *sense)
{
    uint32_t list = be(cdb + 7, 2);
    if (list > length || list < 8) {
        k32_sense(sense, 5, 0x24, 0);
        return 2;
    }
    uint32_t descriptors = be(data + 6, 2);
    if (descriptors >= 8 && 16 <= list)
        d->block_size = be(data + 13, 3);
    const uint8_t *page = data + 8 + descriptors;
    if (8 + descriptors + 8 > list || (page[0] & 0x3F) != 0x11 || page[3] > MAX_PARTITIONS - 1) {
        k32_sense(sense, 5, 0x26, 0);
        return 2;
    }
    memcpy(d->page, page, 8);
    d->page_selected = 1;
    return 0;
}

/* Erases the medium and lays out one partition (format 0) or as many as page 11h asks. */
static int format_medium(drive_t *d, const uint8_t *cdb, uint8_t *sense)
{
    int format = cdb[2] & 0x0F;
    if (format > 2) {
        k32_sense(sense, 5, 0x24, 0);
        return 2;
    }
    int partitions = format == 0 ? 1 : d->page_selected ? d->page[3] + 1 : d->partitions;
    char name[4200];
    for (int n = 0; n < MAX_PARTITIONS; n++) {
        file_name(d, name, 'p', n);
        unlink(name);
        file_name(d, name, 'a', n);
        unlink(name);
    }
    d->partitions = partitions;
    d->vcr++;
    save_meta(d);
    for (int n = 0; n < partitions; n++)
        scan(d, n);
    d->part = 0;
    d->pos = 0;
    return 0;
}

int k32_tape_scsi(k32_handle *h, const uint8_t *cdb, uint8_t *data, uint32_t length,
                  uint32_t *transferred, uint8_t *sense)
{
    drive_t *d = &drives[h->unit];
    if (cdb[0] == 0x12) { /* INQUIRY */
        if (!(cdb[1] & 1) || cdb[2] != 0x83) {
            k32_sense(sense, 5, 0x24, 0);
            return 2;
        }
        uint8_t reply[64] = {0x01, 0x83};
        int n = k32_drive_identity(h->unit, (char *)reply + 8);
        reply[4] = 0x02; /* ASCII */
        reply[5] = 0x01; /* T10 vendor identification, logical unit */
        reply[7] = (uint8_t)n;
        put_be(reply + 2, 4 + n, 2);
        *transferred = (uint32_t)(8 + n) < length ? (uint32_t)(8 + n) : length;
        memcpy(data, reply, *transferred);
        return 0;
    }
    if (!d->loaded && (cdb[0] == 0x5A || cdb[0] == 0x55 || cdb[0] == 0x04 || cdb[0] == 0x8C || cdb[0] == 0x8D)) {
        k32_sense(sense, 2, 0x3A, 0); /* not ready, medium not present */
        return 2;
    }
    switch (cdb[0]) {
    case 0x5A:
        return mode_sense(d, cdb, data, length, transferred, sense);
    case 0x55:
        return mode_select(d, cdb, data, length, sense);
    case 0x04:
        return format_medium(d, cdb, sense);
    case 0x8C:
        return read_attribute(d, cdb, data, length, transferred, sense);
    case 0x8D:
        return write_attribute(d, cdb, data, length, sense);
    }
    k32_sense(sense, 5, 0x20, 0); /* invalid command operation code */
    return 2;
}
