/*
 * Stand-in for the native ExportDXF.dll that ExportDwgEvent calls through DllImport.
 * It renders no drawing: ExportFloorSlabSheet writes a DXF file that holds the request's
 * JSON as a comment and no entities, reports 100% through the callback once it is written,
 * and returns 0, or -1 with the error kept for GetExportLastError.
 * Strings arrive as UTF-16 (CharSet.Unicode); the export's bool arrives as a 4-byte BOOL.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>

#define STANDIN_VERSION 0x00010000u

typedef void (*progress_callback)(double progress);

static int last_error = 0;

/* UTF-16 to a newly allocated UTF-8 string; backslashes become slashes so Windows-style
 * paths built by the caller open here. */
static char *utf8(const uint16_t *s, int is_path)
{
    size_t n = 0, i = 0, o = 0;
    while (s[n]) n++;
    char *out = malloc(n * 3 + 1);
    while (i < n) {
        uint32_t c = s[i++];
        if (c >= 0xD800 && c < 0xDC00 && i < n)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[i++] - 0xDC00);
        if (is_path && c == '\\') c = '/';
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | (c >> 6); out[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[o++] = 0xE0 | (c >> 12); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xF0 | (c >> 18); out[o++] = 0x80 | ((c >> 12) & 0x3F); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
    return out;
}

int ExportFloorSlabSheet(const uint16_t *workdir, const uint16_t *filePath, const uint16_t *json,
                         progress_callback progress, int debug)
{
    (void)workdir;
    (void)debug;
    char *path = utf8(filePath, 1);
    char *text = utf8(json, 0);
    FILE *f = fopen(path, "w");
    int result = -1;
    if (f == NULL) {
        last_error = errno;
    } else {
        fprintf(f, "999\n%s\n0\nSECTION\n2\nENTITIES\n0\nENDSEC\n0\nEOF\n", text);
        if (fclose(f) == 0) {
            result = 0;
            if (progress) progress(100.0);
        } else {
            last_error = errno;
        }
    }
    free(path);
    free(text);
    return result;
}

int GetExportLastError(void)
{
    return last_error;
}

void GetPCBIMVersion(uint32_t *ver)
{
    *ver = STANDIN_VERSION;
}

/* No minidumps here: the directory is made and the exception pointer written to a text file. */
void GenerateMiniDumpFromUnManaged(const uint16_t *dir, void *exceptionPointers)
{
    char *path = utf8(dir, 1);
    mkdir(path, 0755);
    size_t n = 0;
    while (path[n]) n++;
    char *file = malloc(n + 16);
    snprintf(file, n + 16, "%s/minidump.txt", path);
    FILE *f = fopen(file, "w");
    if (f != NULL) {
        fprintf(f, "exception pointers: %p\n", exceptionPointers);
        fclose(f);
    }
    free(file);
    free(path);
}
