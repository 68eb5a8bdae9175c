/* Stand-in for QuaviNor.Wave.dll, the native sound engine that NativeSound, YFile, Wave and Mixer
   import. It plays to and records from the stand-in device (device.h); it does not compress: the VOX,
   MP3 and WMA writers store the PCM they are given in a RIFF/WAVE container, and the readers and the
   player read such files back. The mixer is one mixer with a playback and a recording destination,
   two source lines each, a volume and a mute control on every line and a source selector on the
   recording destination. */
#include <math.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "device.h"

typedef struct {
    uint16_t wFormatTag;
    uint16_t nChannels;
    uint32_t nSamplesPerSec;
    uint32_t nAvgBytesPerSec;
    uint16_t nBlockAlign;
    uint16_t wBitsPerSample;
    uint16_t cbSize;
} WAVEFORMATEX;

typedef struct {
    int32_t left;
    int32_t right;
    int64_t pos;
} CallBackParam;

typedef void (*CALLBACK)(int64_t p1, int64_t p2, int64_t p3);
typedef void (*CALLBACKBUFFER)(uint8_t *p1, int32_t p2, CallBackParam *cbp);

/* ---- strings: the C# side passes and takes UTF-16 ---- */

static char *narrow(const uint16_t *w)
{
    size_t n = 0;
    while (w[n])
        n++;
    char *s = malloc(3 * n + 1), *p = s;
    for (size_t i = 0; i < n; i++) {
        uint16_t c = w[i];
        if (c < 0x80)
            *p++ = (char)c;
        else if (c < 0x800) {
            *p++ = (char)(0xC0 | c >> 6);
            *p++ = (char)(0x80 | (c & 0x3F));
        } else {
            *p++ = (char)(0xE0 | c >> 12);
            *p++ = (char)(0x80 | (c >> 6 & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *p = 0;
    return s;
}

/* An ASCII string as a malloc'd UTF-16 string, which the marshaler frees. */
static uint16_t *wide(const char *s)
{
    size_t n = strlen(s);
    uint16_t *w = malloc(2 * (n + 1));
    for (size_t i = 0; i <= n; i++)
        w[i] = (uint8_t)s[i];
    return w;
}

static FILE *open_file(const uint16_t *filename, const char *mode)
{
    char *name = narrow(filename);
    FILE *f = fopen(name, mode);
    free(name);
    return f;
}

/* ---- RIFF/WAVE container ---- */

typedef struct {
    FILE *f;
    WAVEFORMATEX wfx;
    long data_offset;
    uint32_t data_size;
    uint32_t pos;          /* bytes of data read or played */
} wav_t;

static uint32_t get32(const uint8_t *b) { return b[0] | b[1] << 8 | b[2] << 16 | (uint32_t)b[3] << 24; }
static uint16_t get16(const uint8_t *b) { return (uint16_t)(b[0] | b[1] << 8); }
static void put32(uint8_t *b, uint32_t v) { b[0] = v; b[1] = v >> 8; b[2] = v >> 16; b[3] = v >> 24; }
static void put16(uint8_t *b, uint16_t v) { b[0] = v; b[1] = v >> 8; }

static void wav_header(uint8_t *h, const WAVEFORMATEX *wfx, uint32_t data_size)
{
    memcpy(h, "RIFF", 4);
    put32(h + 4, 36 + data_size);
    memcpy(h + 8, "WAVEfmt ", 8);
    put32(h + 16, 16);
    put16(h + 20, 1);
    put16(h + 22, wfx->nChannels);
    put32(h + 24, wfx->nSamplesPerSec);
    put32(h + 28, wfx->nAvgBytesPerSec);
    put16(h + 32, wfx->nBlockAlign);
    put16(h + 34, wfx->wBitsPerSample);
    memcpy(h + 36, "data", 4);
    put32(h + 40, data_size);
}

static void wav_close(wav_t *w)
{
    if (w->f)
        fclose(w->f);
    memset(w, 0, sizeof *w);
}

/* Opens a RIFF/WAVE file of PCM data and positions it at its first sample: 0, or -1. */
static int wav_open(wav_t *w, const uint16_t *filename)
{
    uint8_t b[16];
    int fmt = 0;
    wav_close(w);
    w->f = open_file(filename, "rb");
    if (!w->f || fread(b, 1, 12, w->f) != 12 || memcmp(b, "RIFF", 4) || memcmp(b + 8, "WAVE", 4))
        goto fail;
    while (fread(b, 1, 8, w->f) == 8) {
        uint32_t size = get32(b + 4);
        if (!memcmp(b, "fmt ", 4)) {
            if (size < 16 || fread(b, 1, 16, w->f) != 16 || get16(b) != 1)
                goto fail;
            w->wfx.wFormatTag = 1;
            w->wfx.nChannels = get16(b + 2);
            w->wfx.nSamplesPerSec = get32(b + 4);
            w->wfx.nAvgBytesPerSec = get32(b + 8);
            w->wfx.nBlockAlign = get16(b + 12);
            w->wfx.wBitsPerSample = get16(b + 14);
            fmt = 1;
            fseek(w->f, (size - 16) + (size & 1), SEEK_CUR);
        } else if (!memcmp(b, "data", 4)) {
            if (!fmt || w->wfx.nAvgBytesPerSec == 0)
                goto fail;
            w->data_offset = ftell(w->f);
            w->data_size = size;
            return 0;
        } else
            fseek(w->f, size + (size & 1), SEEK_CUR);
    }
fail:
    wav_close(w);
    return -1;
}

/* Reads up to size bytes of data from the current position: the count, 0 at the end. */
static int wav_read(wav_t *w, uint8_t *buf, int size)
{
    uint32_t left = w->data_size - w->pos;
    if (!w->f || size <= 0)
        return 0;
    if ((uint32_t)size > left)
        size = (int)left;
    fseek(w->f, w->data_offset + w->pos, SEEK_SET);
    size = (int)fread(buf, 1, size, w->f);
    w->pos += size;
    return size;
}

static uint64_t wav_duration(const wav_t *w)
{
    return w->wfx.nAvgBytesPerSec ? 10000000ULL * w->data_size / w->wfx.nAvgBytesPerSec : 0;
}

/* The position reached, in 100-ns units. */
static int64_t wav_time(const wav_t *w)
{
    return w->wfx.nAvgBytesPerSec ? 10000000LL * w->pos / w->wfx.nAvgBytesPerSec : 0;
}

/* A time in 100-ns units as a byte offset of whole frames. */
static uint32_t wav_bytes(const wav_t *w, uint64_t cns)
{
    uint64_t bytes = cns * w->wfx.nAvgBytesPerSec / 10000000ULL;
    uint32_t align = w->wfx.nBlockAlign ? w->wfx.nBlockAlign : 1;
    bytes -= bytes % align;
    return bytes > w->data_size ? w->data_size : (uint32_t)bytes;
}

/* ---- codec files (YFile) ---- */

static FILE *write_file;
static uint32_t write_size;
static wav_t read_wav;

EXPORT void Initialize_WMA(void) {}
EXPORT void Terminate_WMA(void) {}

static BOOL write_open(const uint16_t *filename, const WAVEFORMATEX *wfx)
{
    uint8_t h[44];
    if (write_file)
        fclose(write_file);
    write_file = open_file(filename, "wb");
    write_size = 0;
    if (!write_file)
        return 0;
    wav_header(h, wfx, 0);
    return fwrite(h, 1, 44, write_file) == 44;
}

EXPORT BOOL FileWriteOpenVOXFile(const uint16_t *filename, WAVEFORMATEX wfx) { return write_open(filename, &wfx); }
EXPORT BOOL FileWriteOpenWaveFile(const uint16_t *filename, WAVEFORMATEX wfx) { return write_open(filename, &wfx); }
EXPORT BOOL FileWriteOpenMP3File(const uint16_t *filename, WAVEFORMATEX wfx, uint32_t bitrate) { return write_open(filename, &wfx); }
EXPORT BOOL FileWriteOpenWMAFile(const uint16_t *filename, WAVEFORMATEX *wfx, uint32_t index) { return write_open(filename, wfx); }

EXPORT BOOL FileWriteDataFunc(const uint8_t *buffer, int size)
{
    if (!write_file || size < 0)
        return 0;
    write_size += (uint32_t)fwrite(buffer, 1, size, write_file);
    return 1;
}

EXPORT BOOL FileWriteCloseFile(void)
{
    uint8_t b[4];
    if (!write_file)
        return 0;
    put32(b, 36 + write_size);
    fseek(write_file, 4, SEEK_SET);
    fwrite(b, 1, 4, write_file);
    put32(b, write_size);
    fseek(write_file, 40, SEEK_SET);
    fwrite(b, 1, 4, write_file);
    fclose(write_file);
    write_file = NULL;
    return 1;
}

EXPORT int32_t FileReadOpenWAVFile(const uint16_t *filename, WAVEFORMATEX *wfx)
{
    int r = wav_open(&read_wav, filename);
    *wfx = read_wav.wfx;
    return r;
}

EXPORT int32_t FileReadOpenWMAMP3File(const uint16_t *filename, WAVEFORMATEX *wfx, uint32_t *BufferSize)
{
    int r = FileReadOpenWAVFile(filename, wfx);
    *BufferSize = r ? 0 : device_block(wfx->nChannels, wfx->wBitsPerSample, wfx->nSamplesPerSec);
    return r;
}

/* -1 at the end of the data. */
EXPORT int32_t FileRead(uint8_t *buffer, int offset, int size)
{
    int n = wav_read(&read_wav, buffer + offset, size);
    return n > 0 ? n : -1;
}

/* size becomes the bytes read, pos the position reached in 100-ns units. */
EXPORT void FileFillDataFunc2(uint8_t *buffer, int *size, int64_t *pos)
{
    *size = wav_read(&read_wav, buffer, *size);
    *pos = wav_time(&read_wav);
}

EXPORT void SeekPosition(int64_t cnsPos) { read_wav.pos = wav_bytes(&read_wav, (uint64_t)cnsPos); }
EXPORT void FileReadCloseFile(void) { wav_close(&read_wav); }
EXPORT uint64_t FileReadGetFileDuration(void) { return wav_duration(&read_wav); }
EXPORT int32_t FileGetBitRate(void) { return (int32_t)read_wav.wfx.nAvgBytesPerSec * 8; }

/* ---- player ---- */

static struct {
    pthread_mutex_t lock;
    CALLBACK on_close, on_done;
    wav_t wav;
    uint32_t end;
    int generation;        /* a play thread runs while its generation is current */
    int paused;
} player = { PTHREAD_MUTEX_INITIALIZER };

static void *play_thread(void *arg)
{
    int generation = (int)(intptr_t)arg;
    int block = device_block(player.wav.wfx.nChannels, player.wav.wfx.wBitsPerSample, player.wav.wfx.nSamplesPerSec);
    uint8_t *buf = malloc(block);
    int64_t at = 0;
    for (;;) {
        pthread_mutex_lock(&player.lock);
        if (generation != player.generation) {
            pthread_mutex_unlock(&player.lock);
            free(buf);
            return NULL;
        }
        if (player.paused) {
            pthread_mutex_unlock(&player.lock);
            device_sleep_ms(10);
            continue;
        }
        uint32_t left = player.end > player.wav.pos ? player.end - player.wav.pos : 0;
        int n = wav_read(&player.wav, buf, left < (uint32_t)block ? (int)left : block);
        at = wav_time(&player.wav);
        pthread_mutex_unlock(&player.lock);
        if (n <= 0)
            break;
        device_out_write(buf, n);
        device_sleep_ms((int)(1000LL * n / player.wav.wfx.nAvgBytesPerSec));
    }
    free(buf);
    if (player.on_done)
        player.on_done(at, (int64_t)wav_duration(&player.wav), 0);
    return NULL;
}

static void player_stop(void)
{
    pthread_mutex_lock(&player.lock);
    player.generation++;
    player.paused = 0;
    pthread_mutex_unlock(&player.lock);
}

EXPORT void PlayerCreate(void) { player_stop(); }

EXPORT void PlayerDelete(void)
{
    player_stop();
    pthread_mutex_lock(&player.lock);
    wav_close(&player.wav);
    player.on_close = player.on_done = NULL;
    pthread_mutex_unlock(&player.lock);
}

EXPORT void PlayerWaveOutCloseCallBack(CALLBACK callback) { player.on_close = callback; }
EXPORT void PlayerWaveOutDoneCallBack(CALLBACK callback) { player.on_done = callback; }

static int player_open(const uint16_t *filename)
{
    player_stop();
    pthread_mutex_lock(&player.lock);
    int r = wav_open(&player.wav, filename);
    pthread_mutex_unlock(&player.lock);
    return r;
}

EXPORT int PlayerOpenVOXFile(const uint16_t *filename) { return player_open(filename); }
EXPORT int PlayerOpenWAVFile(const uint16_t *filename) { return player_open(filename); }
EXPORT int PlayerOpenWMAMP3File(const uint16_t *filename) { return player_open(filename); }

EXPORT int PlayerGetBitrate(void) { return (int)player.wav.wfx.nAvgBytesPerSec * 8; }
EXPORT int PlayerGetChannel(void) { return player.wav.wfx.nChannels; }
EXPORT int PlayerGetBitsPerSample(void) { return player.wav.wfx.wBitsPerSample; }
EXPORT int PlayerGetSamplesPerSec(void) { return (int)player.wav.wfx.nSamplesPerSec; }
EXPORT int64_t PlayerGetFileDuration(void) { return (int64_t)wav_duration(&player.wav); }

EXPORT int64_t PlayerGetSampleTime(void)
{
    pthread_mutex_lock(&player.lock);
    int64_t t = wav_time(&player.wav);
    pthread_mutex_unlock(&player.lock);
    return t;
}

/* Plays from cnsStart for cnsDuration (0: to the end) on a thread of its own: 0, or -1. */
EXPORT int PlayerStart2(uint32_t deviceID, uint64_t cnsStart, uint64_t cnsDuration)
{
    pthread_t thread;
    player_stop();
    pthread_mutex_lock(&player.lock);
    if (!player.wav.f) {
        pthread_mutex_unlock(&player.lock);
        return -1;
    }
    player.wav.pos = wav_bytes(&player.wav, cnsStart);
    player.end = cnsDuration ? wav_bytes(&player.wav, cnsStart + cnsDuration) : player.wav.data_size;
    device_out_open();
    pthread_create(&thread, NULL, play_thread, (void *)(intptr_t)player.generation);
    pthread_detach(thread);
    pthread_mutex_unlock(&player.lock);
    return 0;
}

EXPORT int PlayerStart(uint64_t cnsStart, uint64_t cnsDuration) { return PlayerStart2(0, cnsStart, cnsDuration); }

/* Holds playback; a second call resumes it. */
EXPORT void PlayerPause(void)
{
    pthread_mutex_lock(&player.lock);
    player.paused = !player.paused;
    pthread_mutex_unlock(&player.lock);
}

EXPORT void PlayerStop(void) { player_stop(); }

EXPORT void PlayerClose(void)
{
    player_stop();
    pthread_mutex_lock(&player.lock);
    wav_close(&player.wav);
    pthread_mutex_unlock(&player.lock);
    if (player.on_close)
        player.on_close(0, 0, 0);
}

/* ---- input stream: the captured blocks go to the registered callback ---- */

static struct {
    volatile int open;
    int block, byte_rate;
    CALLBACKBUFFER callback;
    pthread_t thread;
} input;

static void *input_thread(void *arg)
{
    uint8_t *buf = malloc(input.block);
    CallBackParam cbp = { 0, 0, 0 };
    while (input.open) {
        device_sleep_ms((int)(1000LL * input.block / input.byte_rate));
        if (!input.open)
            break;
        device_in_fill(buf, input.block);
        device_peaks(buf, input.block, &cbp.left);
        cbp.pos += input.block;
        if (input.callback)
            input.callback(buf, input.block, &cbp);
    }
    free(buf);
    return NULL;
}

EXPORT void InitializeInputStream(void) { input.callback = NULL; }
EXPORT void InputStreamDataCallBack(CALLBACKBUFFER callback) { input.callback = callback; }

EXPORT void CloseInputStream(void)
{
    if (!input.open)
        return;
    input.open = 0;
    pthread_join(input.thread, NULL);
    device_in_close();
}

EXPORT void OpenInputStream(int uDeviceId, int nChannels, int nSamplesPerSec, int nBitsPerSample)
{
    CloseInputStream();
    input.block = device_block(nChannels, nBitsPerSample, nSamplesPerSec);
    input.byte_rate = nChannels * (nBitsPerSample / 8) * nSamplesPerSec;
    if (input.byte_rate <= 0)
        return;
    device_in_open();
    input.open = 1;
    pthread_create(&input.thread, NULL, input_thread, NULL);
}

EXPORT void TerminateInputStream(void)
{
    CloseInputStream();
    input.callback = NULL;
}

/* ---- output stream ---- */

EXPORT void InitializeOutputStream(void) {}
EXPORT void OpenOutputStream(int uDeviceId, int nChannels, int nSamplesPerSec, int nBitsPerSample, int bufferLength) { device_out_open(); }
EXPORT void OutputStreamDataWrite(const uint8_t *buffer, int size) { device_out_write(buffer, size); }
EXPORT void CloseOutputStream(void) {}
EXPORT void TerminateOutputStream(void) {}

/* ---- WaveWrite: the output device with a buffer counter, pause and restart ---- */

static struct {
    pthread_mutex_t lock;
    int64_t counter;
    int paused;
    uint8_t *held;         /* what is written while paused, played on restart */
    size_t held_size;
} wave = { PTHREAD_MUTEX_INITIALIZER };

EXPORT int WaveWrite_Open(uint32_t id, WAVEFORMATEX *wfx)
{
    device_out_open();
    return 0;
}

EXPORT int WaveWrite_UpdateDevice(uint32_t id) { return 0; }
EXPORT void WaveWrite_GoLive(void) {}

EXPORT void WaveWrite_Write(const uint8_t *buffer, int size)
{
    if (size <= 0)
        return;
    pthread_mutex_lock(&wave.lock);
    wave.counter++;
    if (wave.paused) {
        wave.held = realloc(wave.held, wave.held_size + size);
        memcpy(wave.held + wave.held_size, buffer, size);
        wave.held_size += size;
    } else
        device_out_write(buffer, size);
    pthread_mutex_unlock(&wave.lock);
}

EXPORT void WaveWrite_SetBufferCounter(int64_t count)
{
    pthread_mutex_lock(&wave.lock);
    wave.counter = count;
    pthread_mutex_unlock(&wave.lock);
}

EXPORT int64_t WaveWrite_GetBufferCounter(void)
{
    pthread_mutex_lock(&wave.lock);
    int64_t count = wave.counter;
    pthread_mutex_unlock(&wave.lock);
    return count;
}

EXPORT void WaveWrite_Pause(void)
{
    pthread_mutex_lock(&wave.lock);
    wave.paused = 1;
    pthread_mutex_unlock(&wave.lock);
}

EXPORT void WaveWrite_Restart(void)
{
    pthread_mutex_lock(&wave.lock);
    wave.paused = 0;
    device_out_write(wave.held, (int)wave.held_size);
    free(wave.held);
    wave.held = NULL;
    wave.held_size = 0;
    pthread_mutex_unlock(&wave.lock);
}

EXPORT void WaveWrite_Close(void) { WaveWrite_Restart(); }

/* ---- tone: a 16-bit mono sine at 44100 Hz on the output device ---- */

static struct {
    volatile int playing;
    volatile int frequency;
    pthread_t thread;
} tone = { 0, 1000 };

static void *tone_thread(void *arg)
{
    enum { RATE = 44100, BLOCK = RATE / 10 };
    static const double two_pi = 6.283185307179586;
    uint8_t buf[BLOCK * 2];
    double phase = 0;
    while (tone.playing) {
        for (int i = 0; i < BLOCK; i++) {
            int16_t v = (int16_t)(16000 * sin(phase));
            put16(buf + 2 * i, (uint16_t)v);
            phase += two_pi * tone.frequency / RATE;
            if (phase > two_pi)
                phase -= two_pi;
        }
        device_out_write(buf, sizeof buf);
        device_sleep_ms(100);
    }
    return NULL;
}

EXPORT void PlaySoundStop(void)
{
    if (!tone.playing)
        return;
    tone.playing = 0;
    pthread_join(tone.thread, NULL);
}

EXPORT int PlaySoundStart(uint32_t id)
{
    PlaySoundStop();
    device_out_open();
    tone.playing = 1;
    return pthread_create(&tone.thread, NULL, tone_thread, NULL);
}

EXPORT void PlaySoundSetFrequency(int iFreq) { tone.frequency = iFreq; }

/* ---- mixer ---- */

enum { DESTINATIONS = 2, SOURCES = 2, LINES = DESTINATIONS + DESTINATIONS * SOURCES,
       LINE_ID = 0x1000, CONTROL_ID = 0x2000, VOLUME = 0, MUTE = 1, MUX = 2 };

static const struct { const char *name; uint32_t type; } lines[LINES] = {
    { "Playback", 0x0004 }, { "Recording", 0x0007 },       /* destinations: speakers, wave in */
    { "Wave", 0x1008 }, { "CD Audio", 0x1005 },            /* sources of playback */
    { "Microphone", 0x1003 }, { "Line In", 0x1002 },       /* sources of recording */
};
static const char *control_names[] = { "Volume", "Mute", "Recording Source" };
static const char *control_types[] = { "VOLUME", "MUTE", "MUX" };
static uint32_t control_values[LINES * 4];

static int source_line(uint32_t dst, uint32_t source) { return DESTINATIONS + dst * SOURCES + source; }
static int line_of(uint32_t lineid) { return lineid >= LINE_ID && lineid < LINE_ID + LINES ? (int)(lineid - LINE_ID) : -1; }
/* The recording destination alone has the source selector. */
static uint32_t line_controls(int line) { return line < 0 ? 0 : line == 1 ? 3 : 2; }

/* The kind of control (VOLUME, MUTE, MUX) of a control id, -1 when there is none. */
static int control_kind(uint32_t id)
{
    int line = (int)(id - CONTROL_ID) / 4, kind = (int)(id - CONTROL_ID) % 4;
    if (id < CONTROL_ID || line >= LINES || (uint32_t)kind >= line_controls(line))
        return -1;
    return kind;
}

EXPORT uint32_t MixerGetNumDevs(void) { return 1; }
EXPORT int32_t MixerOpenFromMixerId(uint32_t mixerId) { return mixerId == 0 ? 0 : 2; }
EXPORT int32_t MixerOpenFromWaveOutId(uint32_t waveOutId) { return waveOutId == 0 ? 0 : 2; }
EXPORT int32_t MixerOpenFromWaveInId(uint32_t waveInId) { return waveInId == 0 ? 0 : 2; }
EXPORT int32_t MixerOpenFromWaveInHandle(uint32_t waveInHandle) { return 0; }
EXPORT int32_t MixerClose(void) { return 0; }
EXPORT uint16_t *MixerDeviceName(void) { return wide("QuaviNor Stand-in Mixer"); }

EXPORT uint32_t MixerNumDestinations(void) { return DESTINATIONS; }
EXPORT uint16_t *MixerDestinationName(uint32_t num) { return wide(num < DESTINATIONS ? lines[num].name : ""); }
EXPORT uint32_t MixerDestinationNumConnections(uint32_t num) { return num < DESTINATIONS ? SOURCES : 0; }
EXPORT uint32_t MixerDestinationLineID(uint32_t num) { return LINE_ID + num; }
EXPORT uint32_t MixerDestinationNumControls(uint32_t num) { return line_controls(num < DESTINATIONS ? (int)num : -1); }

EXPORT uint32_t MixerSourceLineID(uint32_t dst, uint32_t source) { return LINE_ID + source_line(dst, source); }
EXPORT uint16_t *MixerSourceName2(uint32_t dst, uint32_t source)
{
    return wide(dst < DESTINATIONS && source < SOURCES ? lines[source_line(dst, source)].name : "");
}
EXPORT uint32_t MixerSourceType(uint32_t dst, uint32_t source)
{
    return dst < DESTINATIONS && source < SOURCES ? lines[source_line(dst, source)].type : 0;
}
EXPORT uint16_t *MixerSourceName(uint32_t lineid) { return wide(line_of(lineid) < 0 ? "" : lines[line_of(lineid)].name); }
EXPORT uint32_t MixerSourceNumControls(uint32_t dst, uint32_t source)
{
    return dst < DESTINATIONS && source < SOURCES ? line_controls(source_line(dst, source)) : 0;
}
EXPORT uint32_t MixerSourceNumControlsFromLineID(uint32_t lineid) { return line_controls(line_of(lineid)); }

EXPORT uint32_t MixerControlID(uint32_t lineid, uint32_t numcontrols, uint32_t index)
{
    int line = line_of(lineid);
    return index < line_controls(line) ? CONTROL_ID + 4 * line + index : 0;
}

EXPORT uint16_t *MixerControlName(uint32_t controlid)
{
    return wide(control_kind(controlid) < 0 ? "" : control_names[control_kind(controlid)]);
}

EXPORT uint16_t *MixerControlType(uint32_t controlid)
{
    return wide(control_kind(controlid) < 0 ? "" : control_types[control_kind(controlid)]);
}

EXPORT uint32_t MixerControlMultipleItems(uint32_t controlid) { return control_kind(controlid) == MUX ? SOURCES : 0; }

/* Selects the recording source of that name: 0, or 1 when the control or the name is unknown. */
EXPORT uint32_t MixerSelectSourceControl(uint32_t controlid, const uint16_t *item)
{
    char *name = narrow(item);
    uint32_t r = 1;
    for (int s = 0; s < SOURCES && control_kind(controlid) == MUX; s++)
        if (!strcmp(name, lines[source_line(1, s)].name)) {
            control_values[controlid - CONTROL_ID] = s;
            r = 0;
        }
    free(name);
    return r;
}

static uint32_t set_control(uint32_t controlid, int kind, uint32_t value)
{
    if (control_kind(controlid) != kind)
        return 1;
    control_values[controlid - CONTROL_ID] = value;
    return 0;
}

EXPORT uint32_t MixerSetVolume(uint32_t controlid, uint32_t dwValue) { return set_control(controlid, VOLUME, dwValue); }
EXPORT uint32_t MixerMuteSwitch(uint32_t controlid, BOOL bMute) { return set_control(controlid, MUTE, bMute != 0); }
EXPORT BOOL MixerGetMuteSwitch(uint32_t controlid) { return control_kind(controlid) == MUTE && control_values[controlid - CONTROL_ID]; }
