/*
 * Stand-in for winmm.dll, the Windows multimedia library, in the part NAudio's WaveOut calls: the
 * wave output device. The build compiles this file into libwinmm.so (WinMM.csproj); Mono finds it
 * for DllImport("winmm.dll"). This machine has no sound card, so the device is a silent one: a
 * thread plays the buffers written to it at the rate of their wave format, 10 ms at a time, counts
 * the bytes played (waveOutGetPosition) and marks each buffer done with the callback the opener
 * asked for: its function, or WOM_DONE posted to its Windows Forms window (through Mono's own
 * PostMessage). When the environment variable WAVEOUT_FILE names a file, the samples played are
 * appended to it, as a recording of the speaker.
 */
#include <dlfcn.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <time.h>

#define MMSYSERR_NOERROR 0
#define MMSYSERR_INVALPARAM 11
#define WAVERR_BADFORMAT 32
#define WAVERR_STILLPLAYING 33
#define WAVERR_UNPREPARED 34
#define WAVE_FORMAT_QUERY 1
#define CALLBACK_TYPEMASK 0x70000
#define CALLBACK_WINDOW 0x10000
#define CALLBACK_FUNCTION 0x30000
#define WOM_OPEN 0x3BB
#define WOM_CLOSE 0x3BC
#define WOM_DONE 0x3BD
#define WHDR_DONE 1
#define WHDR_PREPARED 2
#define WHDR_INQUEUE 0x10
#define TIME_BYTES 4

typedef struct WAVEHDR
{
	char* lpData;
	uint32_t dwBufferLength;
	uint32_t dwBytesRecorded;
	uintptr_t dwUser;
	uint32_t dwFlags;
	uint32_t dwLoops;
	struct WAVEHDR* lpNext;
	uintptr_t reserved;
} WAVEHDR;

typedef struct
{
	uint16_t wFormatTag;
	uint16_t nChannels;
	uint32_t nSamplesPerSec;
	uint32_t nAvgBytesPerSec;
	uint16_t nBlockAlign;
	uint16_t wBitsPerSample;
} WAVEFORMAT;

typedef struct
{
	uint32_t wType;
	uint32_t cb;
	uint32_t reserved;
} MMTIME;

typedef void (*WAVECALLBACK)(void* hwo, uint32_t uMsg, uintptr_t dwInstance, void* dwParam1, void* dwParam2);

typedef struct
{
	uint32_t nAvgBytesPerSec;
	uint32_t nStep;
	uint32_t nCallback;
	void* pCallback;
	uintptr_t dwInstance;
	void* pDomain;
	WAVEHDR* pHead;
	uint32_t nHeadPlayed;
	uint32_t nPosition;
	uint32_t nVolume;
	int bPaused;
	int bClosing;
	FILE* pRecord;
	pthread_mutex_t lock;
	pthread_cond_t wake;
	pthread_t thread;
} WAVEOUT;

/*
 * Posts a message to a Windows Forms window: System.Windows.Forms.XplatUI.PostMessage, called
 * through Mono's embedding API in the application domain of the device's opener.
 */
static void PostToWindow(void* pDomain, void* hWnd, uint32_t uMsg, void* wParam, void* lParam)
{
	void* (*thread_attach)(void*) = dlsym(RTLD_DEFAULT, "mono_thread_attach");
	void* (*image_loaded)(const char*) = dlsym(RTLD_DEFAULT, "mono_image_loaded");
	void* (*class_from_name)(void*, const char*, const char*) = dlsym(RTLD_DEFAULT, "mono_class_from_name");
	void* (*get_method)(void*, const char*, int) = dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
	void* (*runtime_invoke)(void*, void*, void**, void**) = dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
	void* arrArgs[4] = { &hWnd, &uMsg, &wParam, &lParam };
	if (pDomain == NULL)
		return;
	thread_attach(pDomain);
	runtime_invoke(get_method(class_from_name(image_loaded("System.Windows.Forms"), "System.Windows.Forms", "XplatUI"), "PostMessage", 4), NULL, arrArgs, NULL);
}

static void Notify(WAVEOUT* pDev, uint32_t uMsg, WAVEHDR* pHdr)
{
	if (pDev->nCallback == CALLBACK_FUNCTION)
		((WAVECALLBACK)pDev->pCallback)(pDev, uMsg, pDev->dwInstance, pHdr, NULL);
	else if (pDev->nCallback == CALLBACK_WINDOW)
		PostToWindow(pDev->pDomain, pDev->pCallback, uMsg, pDev, pHdr);
}

/*
 * The device: plays the head buffer a step at a time, in real time; a buffer played to its end
 * leaves the queue and is reported done.
 */
static void* PlayThread(void* pArg)
{
	WAVEOUT* pDev = (WAVEOUT*)pArg;
	pthread_mutex_lock(&pDev->lock);
	while (!pDev->bClosing)
	{
		WAVEHDR* pHdr = pDev->pHead;
		uint32_t nBytes;
		struct timespec tWait;
		if (pHdr == NULL || pDev->bPaused)
		{
			pthread_cond_wait(&pDev->wake, &pDev->lock);
			continue;
		}
		nBytes = pHdr->dwBufferLength - pDev->nHeadPlayed;
		if (nBytes > pDev->nStep)
			nBytes = pDev->nStep;
		if (pDev->pRecord != NULL)
			fwrite(pHdr->lpData + pDev->nHeadPlayed, 1, nBytes, pDev->pRecord);
		pthread_mutex_unlock(&pDev->lock);
		tWait.tv_sec = nBytes / pDev->nAvgBytesPerSec;
		tWait.tv_nsec = (long)((uint64_t)(nBytes % pDev->nAvgBytesPerSec) * 1000000000 / pDev->nAvgBytesPerSec);
		nanosleep(&tWait, NULL);
		pthread_mutex_lock(&pDev->lock);
		if (pDev->pHead != pHdr)
			continue;
		pDev->nHeadPlayed += nBytes;
		pDev->nPosition += nBytes;
		if (pDev->nHeadPlayed < pHdr->dwBufferLength)
			continue;
		pDev->pHead = pHdr->lpNext;
		pDev->nHeadPlayed = 0;
		pHdr->dwFlags = (pHdr->dwFlags & ~WHDR_INQUEUE) | WHDR_DONE;
		if (pDev->pRecord != NULL)
			fflush(pDev->pRecord);
		pthread_mutex_unlock(&pDev->lock);
		Notify(pDev, WOM_DONE, pHdr);
		pthread_mutex_lock(&pDev->lock);
	}
	pthread_mutex_unlock(&pDev->lock);
	return NULL;
}

uint32_t waveOutOpen(WAVEOUT** phwo, uintptr_t uDeviceID, const WAVEFORMAT* pwfx, void* dwCallback, uintptr_t dwInstance, uint32_t fdwOpen)
{
	WAVEOUT* pDev;
	const char* strRecord = getenv("WAVEOUT_FILE");
	void* (*domain_get)(void) = dlsym(RTLD_DEFAULT, "mono_domain_get");
	if (pwfx == NULL || pwfx->nAvgBytesPerSec == 0 || pwfx->nBlockAlign == 0)
		return WAVERR_BADFORMAT;
	if (fdwOpen & WAVE_FORMAT_QUERY)
		return MMSYSERR_NOERROR;
	pDev = (WAVEOUT*)calloc(1, sizeof(WAVEOUT));
	pDev->nAvgBytesPerSec = pwfx->nAvgBytesPerSec;
	pDev->nStep = pwfx->nAvgBytesPerSec / 100 / pwfx->nBlockAlign * pwfx->nBlockAlign;
	if (pDev->nStep == 0)
		pDev->nStep = pwfx->nBlockAlign;
	pDev->nCallback = fdwOpen & CALLBACK_TYPEMASK;
	pDev->pCallback = dwCallback;
	pDev->dwInstance = dwInstance;
	pDev->pDomain = domain_get != NULL ? domain_get() : NULL;
	pDev->nVolume = 0xFFFFFFFF;
	pDev->pRecord = strRecord != NULL && *strRecord != 0 ? fopen(strRecord, "ab") : NULL;
	pthread_mutex_init(&pDev->lock, NULL);
	pthread_cond_init(&pDev->wake, NULL);
	pthread_create(&pDev->thread, NULL, PlayThread, pDev);
	*phwo = pDev;
	Notify(pDev, WOM_OPEN, NULL);
	return MMSYSERR_NOERROR;
}

uint32_t waveOutPrepareHeader(WAVEOUT* hwo, WAVEHDR* pwh, uint32_t cbwh)
{
	if (pwh == NULL || cbwh < sizeof(WAVEHDR))
		return MMSYSERR_INVALPARAM;
	pwh->dwFlags |= WHDR_PREPARED;
	return MMSYSERR_NOERROR;
}

uint32_t waveOutUnprepareHeader(WAVEOUT* hwo, WAVEHDR* pwh, uint32_t cbwh)
{
	if (pwh->dwFlags & WHDR_INQUEUE)
		return WAVERR_STILLPLAYING;
	pwh->dwFlags &= ~WHDR_PREPARED;
	return MMSYSERR_NOERROR;
}

/* Queues a prepared buffer at the end of what the device plays. */
uint32_t waveOutWrite(WAVEOUT* hwo, WAVEHDR* pwh, uint32_t cbwh)
{
	WAVEHDR** ppTail;
	if (!(pwh->dwFlags & WHDR_PREPARED))
		return WAVERR_UNPREPARED;
	pthread_mutex_lock(&hwo->lock);
	pwh->dwFlags = (pwh->dwFlags & ~WHDR_DONE) | WHDR_INQUEUE;
	pwh->lpNext = NULL;
	for (ppTail = &hwo->pHead; *ppTail != NULL; ppTail = &(*ppTail)->lpNext)
		;
	*ppTail = pwh;
	pthread_cond_signal(&hwo->wake);
	pthread_mutex_unlock(&hwo->lock);
	return MMSYSERR_NOERROR;
}

/* Stops playing: every queued buffer is returned done, and the position goes back to 0. */
uint32_t waveOutReset(WAVEOUT* hwo)
{
	WAVEHDR* pHdr;
	WAVEHDR* pNext;
	pthread_mutex_lock(&hwo->lock);
	pHdr = hwo->pHead;
	hwo->pHead = NULL;
	hwo->nHeadPlayed = 0;
	hwo->nPosition = 0;
	hwo->bPaused = 0;
	for (pNext = pHdr; pNext != NULL; pNext = pNext->lpNext)
		pNext->dwFlags = (pNext->dwFlags & ~WHDR_INQUEUE) | WHDR_DONE;
	pthread_mutex_unlock(&hwo->lock);
	for (; pHdr != NULL; pHdr = pNext)
	{
		pNext = pHdr->lpNext;
		Notify(hwo, WOM_DONE, pHdr);
	}
	return MMSYSERR_NOERROR;
}

uint32_t waveOutPause(WAVEOUT* hwo)
{
	pthread_mutex_lock(&hwo->lock);
	hwo->bPaused = 1;
	pthread_mutex_unlock(&hwo->lock);
	return MMSYSERR_NOERROR;
}

uint32_t waveOutRestart(WAVEOUT* hwo)
{
	pthread_mutex_lock(&hwo->lock);
	hwo->bPaused = 0;
	pthread_cond_signal(&hwo->wake);
	pthread_mutex_unlock(&hwo->lock);
	return MMSYSERR_NOERROR;
}

uint32_t waveOutClose(WAVEOUT* hwo)
{
	pthread_mutex_lock(&hwo->lock);
	if (hwo->pHead != NULL)
	{
		pthread_mutex_unlock(&hwo->lock);
		return WAVERR_STILLPLAYING;
	}
	hwo->bClosing = 1;
	pthread_cond_signal(&hwo->wake);
	pthread_mutex_unlock(&hwo->lock);
	pthread_join(hwo->thread, NULL);
	Notify(hwo, WOM_CLOSE, NULL);
	if (hwo->pRecord != NULL)
		fclose(hwo->pRecord);
	pthread_mutex_destroy(&hwo->lock);
	pthread_cond_destroy(&hwo->wake);
	free(hwo);
	return MMSYSERR_NOERROR;
}

uint32_t waveOutGetPosition(WAVEOUT* hwo, MMTIME* pmmt, uint32_t cbmmt)
{
	pthread_mutex_lock(&hwo->lock);
	pmmt->wType = TIME_BYTES;
	pmmt->cb = hwo->nPosition;
	pthread_mutex_unlock(&hwo->lock);
	return MMSYSERR_NOERROR;
}

/* The volume: low word left, high word right. The device is silent, so it is only kept. */
uint32_t waveOutSetVolume(WAVEOUT* hwo, uint32_t dwVolume)
{
	hwo->nVolume = dwVolume;
	return MMSYSERR_NOERROR;
}

uint32_t waveOutGetVolume(WAVEOUT* hwo, uint32_t* pdwVolume)
{
	*pdwVolume = hwo->nVolume;
	return MMSYSERR_NOERROR;
}
