/* Stand-in for winmm.dll, the Windows multimedia library that QuaviNor.Mixer imports: one wave-out
   and one wave-in device, their caps records filled as tagWAVEOUTCAPSW and tagWAVEINCAPSW lay them
   out (a 32-character UTF-16 name at offset 8, dwFormats at 72, wChannels at 76). */
#include <stdint.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))
#define MMSYSERR_BADDEVICEID 2
#define WAVE_FORMAT_1M16 0x4
#define WAVE_FORMAT_1S16 0x8
#define WAVE_FORMAT_2S16 0x80
#define WAVE_FORMAT_4S16 0x800

static uint32_t get_caps(uint32_t id, uint8_t *caps, uint32_t size, const char *name, uint32_t max)
{
    uint8_t rec[84] = { 0 };
    uint32_t formats = WAVE_FORMAT_1M16 | WAVE_FORMAT_1S16 | WAVE_FORMAT_2S16 | WAVE_FORMAT_4S16;
    uint16_t channels = 2;
    if (id != 0)
        return MMSYSERR_BADDEVICEID;
    for (int i = 0; name[i] && i < 31; i++)
        rec[8 + 2 * i] = (uint8_t)name[i];
    memcpy(rec + 72, &formats, 4);
    memcpy(rec + 76, &channels, 2);
    memcpy(caps, rec, size < max ? size : max);
    return 0;
}

EXPORT uint32_t waveOutGetNumDevs(void) { return 1; }
EXPORT uint32_t waveInGetNumDevs(void) { return 1; }

EXPORT uint32_t waveOutGetDevCapsW(uint32_t uDeviceID, uint8_t *pwoc, uint32_t cbwoc)
{
    return get_caps(uDeviceID, pwoc, cbwoc, "QuaviNor Stand-in Wave Out", 84);
}

EXPORT uint32_t waveInGetDevCapsW(uint32_t uDeviceID, uint8_t *pwic, uint32_t cbwic)
{
    return get_caps(uDeviceID, pwic, cbwic, "QuaviNor Stand-in Wave In", 80);
}
