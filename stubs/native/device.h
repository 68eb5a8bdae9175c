/* Stand-in for the sound device, shared by the stand-ins of QuaviNor.Wave.dll and ZenriNex.dll.
   There is no sound card here: the input device captures the raw PCM file named by the environment
   variable QUAVINOR_WAVE_IN (then silence; silence alone when it is unset), and the output device
   appends every PCM byte it plays to the file named by QUAVINOR_WAVE_OUT (it drops them when unset).
   Both settings are read when a device is opened. File I/O goes through stdio only. */
#ifndef QUAVINOR_STUB_DEVICE_H
#define QUAVINOR_STUB_DEVICE_H

#include <stdint.h>

#define EXPORT __attribute__((visibility("default")))
typedef int32_t BOOL;

void device_in_open(void);
/* Fills buf with the next len captured bytes. */
void device_in_fill(uint8_t *buf, int len);
void device_in_close(void);

void device_out_open(void);
void device_out_write(const uint8_t *buf, int len);

void device_sleep_ms(int ms);
/* Bytes of about a tenth of a second, whole frames, never 0. */
int device_block(int channels, int bits, int rate);
/* The largest absolute 16-bit sample of the left (peaks[0]) and right (peaks[1]) channel. */
void device_peaks(const uint8_t *buf, int len, int *peaks);

#endif
