/* Stand-in for the Windows console host (kernel32.dll and user32.dll) on systems without it.
 * Only the functions that Tribit's ConsoleRenderer calls: WriteConsoleOutputW draws the cells to
 * the terminal on standard output with ANSI escape codes; the window calls have nothing to act on
 * and report success. Tribit.dll.config sends the DllImports here under Mono. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <unistd.h>

typedef struct { int16_t x, y; } COORD;
typedef struct { int16_t left, top, right, bottom; } SMALL_RECT;
typedef struct { uint16_t ch, attributes; } CHAR_INFO;

void *GetStdHandle(int handle) { return (void *)(intptr_t)handle; }
void *GetConsoleWindow(void) { return (void *)1; }
int SetConsoleDisplayMode(void *output, uint32_t flags, COORD *size) { return 1; }
void *SetWindowPos(void *window, int after, int x, int y, int cx, int cy, int flags) { return (void *)1; }

/* Windows colour bits are 1 blue, 2 green, 4 red, 8 bright; ANSI numbers are 1 red, 2 green, 4 blue. */
static int ansi(int windows, int base)
{
    int n = ((windows & 1) << 2) | (windows & 2) | ((windows & 4) >> 2);
    return (windows & 8 ? base + 60 : base) + n;
}

static char *put_utf8(char *p, uint16_t c)
{
    if (c < 0x80) { *p++ = (char)c; }
    else if (c < 0x800) { *p++ = (char)(0xC0 | c >> 6); *p++ = (char)(0x80 | (c & 0x3F)); }
    else { *p++ = (char)(0xE0 | c >> 12); *p++ = (char)(0x80 | (c >> 6 & 0x3F)); *p++ = (char)(0x80 | (c & 0x3F)); }
    return p;
}

int WriteConsoleOutputW(void *output, const CHAR_INFO *buffer, COORD size, COORD from, SMALL_RECT *region)
{
    /* The region is inclusive, as on Windows, and clipped to what the buffer holds. */
    int width = region->right - region->left + 1, height = region->bottom - region->top + 1;
    if (width > size.x - from.x) width = size.x - from.x;
    if (height > size.y - from.y) height = size.y - from.y;
    if (width <= 0 || height <= 0) return 1;
    char *text = malloc((size_t)height * (16 + (size_t)width * 20) + 8), *p = text;
    for (int y = 0; y < height; y++) {
        p += sprintf(p, "\x1b[%d;%dH", region->top + y + 1, region->left + 1);
        int last = -1;
        for (int x = 0; x < width; x++) {
            const CHAR_INFO *cell = &buffer[(from.y + y) * size.x + from.x + x];
            if (cell->attributes != last)
                p += sprintf(p, "\x1b[%d;%dm", ansi(cell->attributes & 15, 30), ansi(cell->attributes >> 4 & 15, 40));
            last = cell->attributes;
            p = put_utf8(p, cell->ch);
        }
    }
    p += sprintf(p, "\x1b[0m");
    for (char *q = text; q < p; ) {
        ssize_t n = write(1, q, (size_t)(p - q));
        if (n <= 0) break;
        q += n;
    }
    free(text);
    return 1;
}
