/* Stand-in for the sound card behind winmm.dll (waveOut), a device absent here. Built only off
 * Windows (winmm.targets) as libwinmm.so, which NAudio.dll.config maps NAudio's "winmm.dll" to.
 * One device that plays nothing: it takes the buffers written to it, counts each one played at
 * the format's pace (bytes / nAvgBytesPerSec) and then hands it back through the function
 * callback as WOM_DONE, as a card does. Only the waveOut calls NSound's AudioPlayer reaches
 * through NAudio's WaveOut are here. */
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define MMSYSERR_NOERROR 0
#define MMSYSERR_BADDEVICEID 2
#define MMSYSERR_INVALHANDLE 5
#define MMSYSERR_NOTSUPPORTED 8
#define MMSYSERR_INVALPARAM 11
#define WAVERR_BADFORMAT 32
#define WAVERR_STILLPLAYING 33
#define WAVERR_UNPREPARED 34

#define WAVE_MAPPER ((uintptr_t)-1)
#define WAVE_FORMAT_QUERY 0x1
#define CALLBACK_TYPEMASK 0x70000
#define CALLBACK_NULL 0x0
#define CALLBACK_FUNCTION 0x30000

#define WOM_OPEN 0x3BB
#define WOM_CLOSE 0x3BC
#define WOM_DONE 0x3BD

#define WHDR_DONE 0x1
#define WHDR_PREPARED 0x2
#define WHDR_INQUEUE 0x10

#pragma pack(push, 2)
typedef struct { uint16_t wFormatTag, nChannels; uint32_t nSamplesPerSec, nAvgBytesPerSec;
                 uint16_t nBlockAlign, wBitsPerSample, cbSize; } WAVEFORMATEX;
#pragma pack(pop)

typedef struct wavehdr { char *lpData; uint32_t dwBufferLength, dwBytesRecorded; uintptr_t dwUser;
                         uint32_t dwFlags, dwLoops; struct wavehdr *lpNext; uintptr_t reserved; } WAVEHDR;

typedef struct { uint16_t wMid, wPid; uint32_t vDriverVersion; char szPname[32]; uint32_t dwFormats;
                 uint16_t wChannels, wReserved1; uint32_t dwSupport; unsigned char guids[48]; } WAVEOUTCAPS2;

typedef void (*WAVECALLBACK)(void *hwo, uint32_t msg, uintptr_t instance, uintptr_t param1, uintptr_t param2);

typedef struct {
    pthread_t thread;
    pthread_mutex_t lock;
    pthread_cond_t wake;
    WAVECALLBACK callback;          /* NULL for CALLBACK_NULL */
    uintptr_t instance;
    uint32_t bytesPerSec;
    WAVEHDR *head, *tail;           /* queue of written buffers, linked through lpNext */
    long long played;               /* nanoseconds of the head buffer played so far */
    int paused, closing;
} Device;

static uint32_t volume = 0xFFFFFFFF;  /* the one device's volume, left in the low word */

static long long now_ns(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1000000000LL + t.tv_nsec;
}

static void notify(Device *d, uint32_t msg, WAVEHDR *h)
{
    if (d->callback) d->callback(d, msg, d->instance, (uintptr_t)h, 0);
}

/* The device's clock: the head buffer stays queued for its playing time, then it is done. */
static void *play(void *arg)
{
    Device *d = arg;
    pthread_mutex_lock(&d->lock);
    while (!d->closing) {
        WAVEHDR *h = d->head;
        if (h == NULL || d->paused) { pthread_cond_wait(&d->wake, &d->lock); continue; }
        long long length = h->dwBufferLength * 1000000000LL / d->bytesPerSec;
        if (d->played < length) {
            long long start = now_ns(), end = start + length - d->played;
            struct timespec until = { end / 1000000000LL, end % 1000000000LL };
            pthread_cond_timedwait(&d->wake, &d->lock, &until);
            if (d->head == h) d->played += now_ns() - start;
            continue;
        }
        d->head = h->lpNext;
        if (d->head == NULL) d->tail = NULL;
        d->played = 0;
        h->dwFlags = (h->dwFlags & ~WHDR_INQUEUE) | WHDR_DONE;
        pthread_mutex_unlock(&d->lock);
        notify(d, WOM_DONE, h);
        pthread_mutex_lock(&d->lock);
    }
    pthread_mutex_unlock(&d->lock);
    return NULL;
}

uint32_t waveOutGetNumDevs(void) { return 1; }

uint32_t waveOutGetDevCaps(uintptr_t device, WAVEOUTCAPS2 *caps, uint32_t size)
{
    if (device != 0 && device != WAVE_MAPPER) return MMSYSERR_BADDEVICEID;
    if (caps == NULL || size < sizeof(WAVEOUTCAPS2)) return MMSYSERR_INVALPARAM;
    memset(caps, 0, sizeof(WAVEOUTCAPS2));
    strcpy(caps->szPname, "Stand-in sound card (no output)");
    caps->dwFormats = 0xFFF;        /* 11.025 to 44.1 kHz, mono and stereo, 8 and 16 bit */
    caps->wChannels = 2;
    caps->dwSupport = 0x4 | 0x8;    /* WAVECAPS_VOLUME | WAVECAPS_LRVOLUME */
    return MMSYSERR_NOERROR;
}

uint32_t waveOutOpen(Device **phwo, uintptr_t device, const WAVEFORMATEX *format, uintptr_t callback,
                     uintptr_t instance, uint32_t flags)
{
    if (device != 0 && device != WAVE_MAPPER) return MMSYSERR_BADDEVICEID;
    if (format == NULL || (format->wFormatTag != 1 && format->wFormatTag != 3) || format->nAvgBytesPerSec == 0)
        return WAVERR_BADFORMAT;    /* PCM and IEEE float only; other encodings need a codec */
    if (flags & WAVE_FORMAT_QUERY) return MMSYSERR_NOERROR;
    if ((flags & CALLBACK_TYPEMASK) != CALLBACK_FUNCTION && (flags & CALLBACK_TYPEMASK) != CALLBACK_NULL)
        return MMSYSERR_NOTSUPPORTED;
    if (phwo == NULL) return MMSYSERR_INVALPARAM;
    Device *d = calloc(1, sizeof(Device));
    d->callback = (flags & CALLBACK_TYPEMASK) == CALLBACK_FUNCTION ? (WAVECALLBACK)callback : NULL;
    d->instance = instance;
    d->bytesPerSec = format->nAvgBytesPerSec;
    pthread_mutex_init(&d->lock, NULL);
    pthread_condattr_t attr;
    pthread_condattr_init(&attr);
    pthread_condattr_setclock(&attr, CLOCK_MONOTONIC);
    pthread_cond_init(&d->wake, &attr);
    pthread_condattr_destroy(&attr);
    pthread_create(&d->thread, NULL, play, d);
    *phwo = d;
    notify(d, WOM_OPEN, NULL);
    return MMSYSERR_NOERROR;
}

uint32_t waveOutPrepareHeader(Device *d, WAVEHDR *h, uint32_t size)
{
    if (d == NULL) return MMSYSERR_INVALHANDLE;
    if (h == NULL || size < sizeof(WAVEHDR)) return MMSYSERR_INVALPARAM;
    h->dwFlags |= WHDR_PREPARED;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutUnprepareHeader(Device *d, WAVEHDR *h, uint32_t size)
{
    if (d == NULL) return MMSYSERR_INVALHANDLE;
    if (h == NULL || size < sizeof(WAVEHDR)) return MMSYSERR_INVALPARAM;
    if (h->dwFlags & WHDR_INQUEUE) return WAVERR_STILLPLAYING;
    h->dwFlags &= ~WHDR_PREPARED;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutWrite(Device *d, WAVEHDR *h, uint32_t size)
{
    if (d == NULL) return MMSYSERR_INVALHANDLE;
    if (h == NULL || size < sizeof(WAVEHDR)) return MMSYSERR_INVALPARAM;
    if (!(h->dwFlags & WHDR_PREPARED)) return WAVERR_UNPREPARED;
    pthread_mutex_lock(&d->lock);
    h->dwFlags = (h->dwFlags & ~WHDR_DONE) | WHDR_INQUEUE;
    h->lpNext = NULL;
    if (d->tail) d->tail->lpNext = h; else d->head = h;
    d->tail = h;
    pthread_cond_signal(&d->wake);
    pthread_mutex_unlock(&d->lock);
    return MMSYSERR_NOERROR;
}

static uint32_t set_paused(Device *d, int paused)
{
    if (d == NULL) return MMSYSERR_INVALHANDLE;
    pthread_mutex_lock(&d->lock);
    d->paused = paused;
    pthread_cond_signal(&d->wake);
    pthread_mutex_unlock(&d->lock);
    return MMSYSERR_NOERROR;
}

uint32_t waveOutPause(Device *d) { return set_paused(d, 1); }

uint32_t waveOutRestart(Device *d) { return set_paused(d, 0); }

/* Stops at once: every queued buffer is marked done and returned before this returns. */
uint32_t waveOutReset(Device *d)
{
    if (d == NULL) return MMSYSERR_INVALHANDLE;
    pthread_mutex_lock(&d->lock);
    WAVEHDR *h = d->head;
    d->head = d->tail = NULL;
    d->played = 0;
    d->paused = 0;
    for (WAVEHDR *q = h; q; q = q->lpNext) q->dwFlags = (q->dwFlags & ~WHDR_INQUEUE) | WHDR_DONE;
    pthread_cond_signal(&d->wake);
    pthread_mutex_unlock(&d->lock);
    while (h) {
        WAVEHDR *next = h->lpNext;
        notify(d, WOM_DONE, h);
        h = next;
    }
    return MMSYSERR_NOERROR;
}

uint32_t waveOutClose(Device *d)
{
    if (d == NULL) return MMSYSERR_INVALHANDLE;
    pthread_mutex_lock(&d->lock);
    int playing = d->head != NULL;
    d->closing = !playing;
    pthread_cond_signal(&d->wake);
    pthread_mutex_unlock(&d->lock);
    if (playing) return WAVERR_STILLPLAYING;
    pthread_join(d->thread, NULL);  /* so, as on Windows, never from inside the callback */
    notify(d, WOM_CLOSE, NULL);
    pthread_cond_destroy(&d->wake);
    pthread_mutex_destroy(&d->lock);
    free(d);
    return MMSYSERR_NOERROR;
}

uint32_t waveOutSetVolume(Device *d, uint32_t v) { volume = v; return MMSYSERR_NOERROR; }

uint32_t waveOutGetVolume(Device *d, uint32_t *v)
{
    if (v == NULL) return MMSYSERR_INVALPARAM;
    *v = volume;
    return MMSYSERR_NOERROR;
}
