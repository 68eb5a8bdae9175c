/* Stand-in for ZenriNex.dll, the native audio line library that ZenriNex.Native and
   QuaviNor.ZenriNex.Native import. It keeps one open line: an input line reads from the stand-in
   input device, an output line writes to the stand-in output device (device.h). Its exports named
   read, write, close, start and stop would shadow libc's, so this file calls none of those and does
   its file I/O with stdio (device.c). */
#include "device.h"

static int line_input;   /* 1: the open line is an input line */
static int line_byte_rate;

EXPORT int Initialize(void) { return 0; }
EXPORT int Terminate(void) { return 0; }
EXPORT int GetDeviceCount(void) { return 2; }
EXPORT int GetDefaultInputDevice(void) { return 0; }
EXPORT int GetDefaultOutputDevice(void) { return 1; }

static void line_open(int input, int FrameSize, int SampleRate)
{
    line_input = input;
    line_byte_rate = FrameSize * SampleRate;
    if (input)
        device_in_open();
    else
        device_out_open();
}

EXPORT void InputLineOpen(int Device, int Encoding, int FrameRate, int BitsPerSample, int Channels,
                          int FrameSize, int SampleRate, BOOL isBigEndian, int BufferSize)
{
    line_open(1, FrameSize, SampleRate);
}

EXPORT void OutputLineOpen(int Device, int Encoding, int FrameRate, int BitsPerSample, int Channels,
                           int FrameSize, int SampleRate, BOOL isBigEndian, int BufferSize)
{
    line_open(0, FrameSize, SampleRate);
}

EXPORT void close(void)
{
    if (line_input)
        device_in_close();
    line_input = 0;
}

/* Captures length bytes into buffer + offset, paced at the line's byte rate. */
EXPORT int read(uint8_t *buffer, int offset, int length)
{
    if (!line_input || length <= 0)
        return 0;
    device_in_fill(buffer + offset, length);
    if (line_byte_rate > 0)
        device_sleep_ms((int)(1000LL * length / line_byte_rate));
    return length;
}

EXPORT int write(const uint8_t *buffer, int offset, int length)
{
    if (line_input || length <= 0)
        return 0;
    device_out_write(buffer + offset, length);
    return length;
}

EXPORT void start(void) {}
EXPORT void stop(void) {}

EXPORT void GetPeaks(const uint8_t *inBuffer, int nBytesRead, int *outPeaks, int flag)
{
    device_peaks(inBuffer, nBytesRead, outPeaks);
}

EXPORT void GetPeaks2(const uint8_t *inBuffer, int nBytesRead, int *outPeaks)
{
    device_peaks(inBuffer, nBytesRead, outPeaks);
}
