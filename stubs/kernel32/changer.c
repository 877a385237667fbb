/*
 * Device stand-in, not the Windows library (see kernel32.h): a SCSI medium changer, \\.\Changer0.
 * Its inventory is the text file TAPE_STANDIN_DIR/library.txt, one element a line:
 *     <transport|slot|ie|drive> <element address> [barcode]
 * A barcode marks the element full. The n-th "drive" line is the drive \\.\Tape<n>.
 * Served: INQUIRY VPD 83h, READ ELEMENT STATUS and MOVE MEDIUM, which rewrites the file.
 */
#include "kernel32.h"

#include <stdio.h>
#include <string.h>

#define MAX_ELEMENTS 512
#define TAG 36

typedef struct {
    int type; /* SMC element type code: 1 transport, 2 slot, 3 import/export, 4 drive */
    int address;
    int drive; /* unit number of a drive */
    char barcode[TAG + 1];
} element_t;

static const char *type_names[] = {"", "transport", "slot", "ie", "drive"};

static int load_library(element_t *e)
{
    char name[4200], line[256], type[32], barcode[64];
    int n = 0, drives = 0;
    snprintf(name, sizeof name, "%s/library.txt", k32_dir());
    FILE *f = fopen(name, "r");
    if (!f)
        return -1;
    while (n < MAX_ELEMENTS && fgets(line, sizeof line, f)) {
        int address, fields = sscanf(line, "%31s %d %63s", type, &address, barcode);
        if (fields < 2 || type[0] == '#')
            continue;
        for (int t = 1; t <= 4; t++)
            if (strcmp(type, type_names[t]) == 0) {
                e[n].type = t;
                e[n].address = address;
                e[n].drive = t == 4 ? drives++ : -1;
                snprintf(e[n].barcode, sizeof e[n].barcode, "%.36s", fields == 3 ? barcode : "");
                n++;
            }
    }
    fclose(f);
    return n;
}

static void save_library(const element_t *e, int n)
{
    char name[4200];
    snprintf(name, sizeof name, "%s/library.txt", k32_dir());
    FILE *f = fopen(name, "w");
    if (!f)
        return;
    for (int i = 0; i < n; i++)
        fprintf(f, "%s %d %s\n", type_names[e[i].type], e[i].address, e[i].barcode);
    fclose(f);
}

int k32_library_drive_barcode(int unit, char *barcode)
{
    static element_t e[MAX_ELEMENTS];
    int n = load_library(e);
    if (n < 0)
        return 0;
    barcode[0] = 0;
    for (int i = 0; i < n; i++)
        if (e[i].drive == unit)
            strcpy(barcode, e[i].barcode);
    return 1;
}

static void put_be(uint8_t *b, uint32_t v, int n)
{
    while (n--) {
        b[n] = (uint8_t)v;
        v >>= 8;
    }
}

static int read_element_status(const uint8_t *cdb, uint8_t *data, uint32_t length, uint32_t *transferred)
{
    static element_t e[MAX_ELEMENTS];
    static uint8_t reply[0x20000];
    int n = load_library(e);
    int type = cdb[1] & 0x0F, voltag = (cdb[1] & 0x10) != 0, dvcid = cdb[6] & 1;
    int start = (int)(cdb[2] << 8 | cdb[3]), wanted = (int)(cdb[4] << 8 | cdb[5]);
    uint32_t allocation = (uint32_t)(cdb[7] << 16 | cdb[8] << 8 | cdb[9]);
    char identity[64];
    int identity_length = k32_drive_identity(0, identity);
    long size = 8;
    int reported = 0, first = -1;
    memset(reply, 0, sizeof reply);
    /* One page an element type, in type order, each element with its address from start on. */
    for (int t = 1; t <= 4; t++) {
        if (type && type != t)
            continue;
        int length_each = 12 + (voltag ? TAG : 0) + (dvcid ? 4 + (t == 4 ? identity_length : 0) : 0);
        uint8_t *page = reply + size;
        int count = 0;
        for (int i = 0; i < n && reported < wanted; i++) {
            if (e[i].type != t || e[i].address < start)
                continue;
            uint8_t *d = page + 8 + count * length_each;
            if (size + 8 + (count + 1) * length_each > (long)sizeof reply)
                break;
            put_be(d, (uint32_t)e[i].address, 2);
            d[2] = (e[i].barcode[0] ? 0x01 : 0) | (t != 1 ? 0x08 : 0);
            if (voltag && e[i].barcode[0]) {
                memset(d + 12, ' ', TAG);
                memcpy(d + 12, e[i].barcode, strlen(e[i].barcode));
            }
            if (dvcid) {
                uint8_t *id = d + 12 + (voltag ? TAG : 0);
                if (t == 4) {
                    id[0] = 0x02;
                    id[1] = 0x01;
                    id[3] = (uint8_t)k32_drive_identity(e[i].drive, (char *)id + 4);
                }
            }
            if (first < 0)
                first = e[i].address;
            count++;
            reported++;
        }
        if (!count)
            continue;
        page[0] = (uint8_t)t;
        page[1] = voltag ? 0x80 : 0;
        put_be(page + 2, (uint32_t)length_each, 2);
        put_be(page + 5, (uint32_t)(count * length_each), 3);
        size += 8 + count * length_each;
    }
    put_be(reply, first < 0 ? 0 : (uint32_t)first, 2);
    put_be(reply + 2, (uint32_t)reported, 2);
    put_be(reply + 5, (uint32_t)(size - 8), 3);
    *transferred = (uint32_t)size;
    if (*transferred > allocation)
        *transferred = allocation;
    if (*transferred > length)
        *transferred = length;
    memcpy(data, reply, *transferred);
    return 0;
}

static int move_medium(const uint8_t *cdb, uint8_t *sense)
{
    static element_t e[MAX_ELEMENTS];
    int n = load_library(e);
    int source = cdb[4] << 8 | cdb[5], destination = cdb[6] << 8 | cdb[7];
    element_t *from = NULL, *to = NULL;
    for (int i = 0; i < n; i++) {
        if (e[i].address == source)
            from = &e[i];
        if (e[i].address == destination)
            to = &e[i];
    }
    if (!from || !to) {
        k32_sense(sense, 5, 0x21, 0x01); /* invalid element address */
        return 2;
    }
    if (!from->barcode[0]) {
        k32_sense(sense, 5, 0x3B, 0x0E); /* medium source element empty */
        return 2;
    }
    if (to->barcode[0] && to != from) {
        k32_sense(sense, 5, 0x3B, 0x0D); /* medium destination element full */
        return 2;
    }
    char barcode[TAG + 1];
    strcpy(barcode, from->barcode);
    from->barcode[0] = 0;
    strcpy(to->barcode, barcode);
    save_library(e, n);
    if (from->drive >= 0)
        k32_drive_changed(from->drive);
    if (to->drive >= 0)
        k32_drive_changed(to->drive);
    return 0;
}

int k32_changer_scsi(k32_handle *h, const uint8_t *cdb, uint8_t *data, uint32_t length,
                     uint32_t *transferred, uint8_t *sense)
{
    switch (cdb[0]) {
    case 0x12: /* INQUIRY */
        if ((cdb[1] & 1) && cdb[2] == 0x83) {
            uint8_t reply[64] = {0x08, 0x83};
            int n = sprintf((char *)reply + 8, "STANDIN CHANGER SN%04d", h->unit);
            reply[4] = 0x02;
            reply[5] = 0x01;
            reply[7] = (uint8_t)n;
            reply[3] = (uint8_t)(4 + n);
            *transferred = (uint32_t)(8 + n) < length ? (uint32_t)(8 + n) : length;
            memcpy(data, reply, *transferred);
            return 0;
        }
        break;
    case 0xB8:
        return read_element_status(cdb, data, length, transferred);
    case 0xA5:
        return move_medium(cdb, sense);
    default:
        k32_sense(sense, 5, 0x20, 0);
        return 2;
    }
    k32_sense(sense, 5, 0x24, 0);
    return 2;
}
