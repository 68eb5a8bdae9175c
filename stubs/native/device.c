/* Stand-in for the sound device shared by libQuaviNor.Wave.so and libZenriNex.so: see device.h. */
#include <errno.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include "device.h"

static FILE *in_file;
static char out_path[4096];
static pthread_mutex_t out_lock = PTHREAD_MUTEX_INITIALIZER;

void device_in_open(void)
{
    const char *path = getenv("QUAVINOR_WAVE_IN");
    device_in_close();
    in_file = path && *path ? fopen(path, "rb") : NULL;
}

void device_in_fill(uint8_t *buf, int len)
{
    size_t n = in_file ? fread(buf, 1, len, in_file) : 0;
    memset(buf + n, 0, len - n);
}

void device_in_close(void)
{
    if (in_file)
        fclose(in_file);
    in_file = NULL;
}

void device_out_open(void)
{
    const char *path = getenv("QUAVINOR_WAVE_OUT");
    pthread_mutex_lock(&out_lock);
    snprintf(out_path, sizeof out_path, "%s", path ? path : "");
    pthread_mutex_unlock(&out_lock);
}

void device_out_write(const uint8_t *buf, int len)
{
    pthread_mutex_lock(&out_lock);
    if (out_path[0] && len > 0) {
        FILE *f = fopen(out_path, "ab");
        if (f) {
            fwrite(buf, 1, len, f);
            fclose(f);
        }
    }
    pthread_mutex_unlock(&out_lock);
}

void device_sleep_ms(int ms)
{
    struct timespec ts = { ms / 1000, (ms % 1000) * 1000000L };
    /* Mono's signals cut a sleep short; the rest is slept again. */
    while (nanosleep(&ts, &ts) == -1 && errno == EINTR)
        ;
}

int device_block(int channels, int bits, int rate)
{
    int frame = channels * (bits / 8);
    if (frame <= 0)
        frame = 1;
    return rate >= 10 ? frame * (rate / 10) : frame;
}

void device_peaks(const uint8_t *buf, int len, int *peaks)
{
    peaks[0] = peaks[1] = 0;
    for (int i = 0; i + 1 < len; i += 2) {
        int v = (int16_t)(buf[i] | buf[i + 1] << 8);
        if (v < 0)
            v = -v;
        int ch = (i / 2) % 2;
        if (v > peaks[ch])
            peaks[ch] = v;
    }
}
