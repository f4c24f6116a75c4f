/*
 * Stand-in for msacm32.dll, the Windows audio compression manager, in the part NAudio calls: its
 * format suggestion and conversion streams. The build compiles this file into libMsacm32.so
 * (Msacm32.csproj); Mono finds it for DllImport("Msacm32.dll"). Its streams do the two
 * conversions Windows ships: PCM to PCM (sample rate, channels, 8 or 16 bits) and MP3 to 16-bit
 * PCM of the same rate and channels, decoded by libmpg123.
 */
#include <mpg123.h>
#include <stdint.h>
#include <stdlib.h>

#define MMSYSERR_NOERROR 0
#define MMSYSERR_INVALPARAM 11
#define ACMERR_NOTPOSSIBLE 512
#define WAVE_FORMAT_PCM 1
#define WAVE_FORMAT_MPEGLAYER3 0x55
#define ACM_FORMATSUGGESTF_WFORMATTAG 0x10000
#define ACM_FORMATSUGGESTF_NCHANNELS 0x20000
#define ACM_FORMATSUGGESTF_NSAMPLESPERSEC 0x40000
#define ACM_FORMATSUGGESTF_WBITSPERSAMPLE 0x80000
#define ACM_STREAMOPENF_QUERY 1
#define ACM_STREAMSIZEF_DESTINATION 1
#define ACM_STREAMCONVERTF_START 0x10
#define ACMSTREAMHEADER_STATUSF_PREPARED 0x20000

typedef struct
{
	uint16_t wFormatTag;
	uint16_t nChannels;
	uint32_t nSamplesPerSec;
	uint32_t nAvgBytesPerSec;
	uint16_t nBlockAlign;
	uint16_t wBitsPerSample;
	uint16_t cbSize;
} WAVEFORMATEX;

typedef struct
{
	uint32_t cbStruct;
	uint32_t fdwStatus;
	uintptr_t dwUser;
	uint8_t* pbSrc;
	uint32_t cbSrcLength;
	uint32_t cbSrcLengthUsed;
	uintptr_t dwSrcUser;
	uint8_t* pbDst;
	uint32_t cbDstLength;
	uint32_t cbDstLengthUsed;
	uintptr_t dwDstUser;
} ACMSTREAMHEADER;

typedef struct
{
	WAVEFORMATEX src;
	WAVEFORMATEX dst;
	mpg123_handle* pMp3;
	uint64_t nPhase;
} ACMSTREAM;

static int IsPcm(const WAVEFORMATEX* pwfx)
{
	return pwfx->wFormatTag == WAVE_FORMAT_PCM && (pwfx->wBitsPerSample == 8 || pwfx->wBitsPerSample == 16) && pwfx->nChannels > 0 && pwfx->nSamplesPerSec > 0;
}

static int CanConvert(const WAVEFORMATEX* pSrc, const WAVEFORMATEX* pDst)
{
	if (!IsPcm(pDst))
		return 0;
	if (pSrc->wFormatTag == WAVE_FORMAT_MPEGLAYER3)
		return pDst->wBitsPerSample == 16 && pDst->nChannels == pSrc->nChannels && pDst->nSamplesPerSec == pSrc->nSamplesPerSec;
	return IsPcm(pSrc);
}

/* Fills in the PCM format a source converts to; the fields named by the flags are kept as given. */
uint32_t acmFormatSuggest(void* had, const WAVEFORMATEX* pwfxSrc, WAVEFORMATEX* pwfxDst, uint32_t cbwfxDst, uint32_t fdwSuggest)
{
	if (!(fdwSuggest & ACM_FORMATSUGGESTF_WFORMATTAG))
		pwfxDst->wFormatTag = WAVE_FORMAT_PCM;
	if (!(fdwSuggest & ACM_FORMATSUGGESTF_NCHANNELS))
		pwfxDst->nChannels = pwfxSrc->nChannels;
	if (!(fdwSuggest & ACM_FORMATSUGGESTF_NSAMPLESPERSEC))
		pwfxDst->nSamplesPerSec = pwfxSrc->nSamplesPerSec;
	if (!(fdwSuggest & ACM_FORMATSUGGESTF_WBITSPERSAMPLE))
		pwfxDst->wBitsPerSample = pwfxSrc->wFormatTag == WAVE_FORMAT_PCM ? pwfxSrc->wBitsPerSample : 16;
	pwfxDst->nBlockAlign = pwfxDst->nChannels * pwfxDst->wBitsPerSample / 8;
	pwfxDst->nAvgBytesPerSec = pwfxDst->nSamplesPerSec * pwfxDst->nBlockAlign;
	pwfxDst->cbSize = 0;
	return CanConvert(pwfxSrc, pwfxDst) ? MMSYSERR_NOERROR : ACMERR_NOTPOSSIBLE;
}

uint32_t acmStreamOpen(ACMSTREAM** phas, void* had, const WAVEFORMATEX* pwfxSrc, const WAVEFORMATEX* pwfxDst, void* pwfltr, uintptr_t dwCallback, uintptr_t dwInstance, uint32_t fdwOpen)
{
	ACMSTREAM* pStream;
	if (!CanConvert(pwfxSrc, pwfxDst))
		return ACMERR_NOTPOSSIBLE;
	if (fdwOpen & ACM_STREAMOPENF_QUERY)
		return MMSYSERR_NOERROR;
	pStream = (ACMSTREAM*)calloc(1, sizeof(ACMSTREAM));
	pStream->src = *pwfxSrc;
	pStream->dst = *pwfxDst;
	if (pwfxSrc->wFormatTag == WAVE_FORMAT_MPEGLAYER3)
	{
		pStream->pMp3 = mpg123_new(NULL, NULL);
		mpg123_param(pStream->pMp3, MPG123_ADD_FLAGS, MPG123_QUIET, 0);
		mpg123_format_none(pStream->pMp3);
		mpg123_format(pStream->pMp3, pwfxDst->nSamplesPerSec, pwfxDst->nChannels == 1 ? MPG123_MONO : MPG123_STEREO, MPG123_ENC_SIGNED_16);
		mpg123_open_feed(pStream->pMp3);
	}
	*phas = pStream;
	return MMSYSERR_NOERROR;
}

uint32_t acmStreamClose(ACMSTREAM* has, uint32_t fdwClose)
{
	if (has->pMp3 != NULL)
		mpg123_delete(has->pMp3);
	free(has);
	return MMSYSERR_NOERROR;
}

uint32_t acmStreamReset(ACMSTREAM* has, uint32_t fdwReset)
{
	return MMSYSERR_NOERROR;
}

/*
 * The most bytes the other side can take: PCM by the rates; MP3 by its bit rate, with room for a
 * frame.
 */
uint32_t acmStreamSize(ACMSTREAM* has, uint32_t cbInput, uint32_t* pdwOutputBytes, uint32_t fdwSize)
{
	const WAVEFORMATEX* pIn = (fdwSize & ACM_STREAMSIZEF_DESTINATION) ? &has->dst : &has->src;
	const WAVEFORMATEX* pOut = (fdwSize & ACM_STREAMSIZEF_DESTINATION) ? &has->src : &has->dst;
	if (has->pMp3 != NULL)
		*pdwOutputBytes = (uint32_t)((uint64_t)cbInput * pOut->nAvgBytesPerSec / pIn->nAvgBytesPerSec * 2 + 4608);
	else
		*pdwOutputBytes = (uint32_t)(((uint64_t)cbInput / pIn->nBlockAlign * pOut->nSamplesPerSec / pIn->nSamplesPerSec + 1) * pOut->nBlockAlign);
	return MMSYSERR_NOERROR;
}

uint32_t acmStreamPrepareHeader(ACMSTREAM* has, ACMSTREAMHEADER* pash, uint32_t fdwPrepare)
{
	if (pash == NULL || pash->pbSrc == NULL || pash->pbDst == NULL)
		return MMSYSERR_INVALPARAM;
	pash->fdwStatus |= ACMSTREAMHEADER_STATUSF_PREPARED;
	return MMSYSERR_NOERROR;
}

uint32_t acmStreamUnprepareHeader(ACMSTREAM* has, ACMSTREAMHEADER* pash, uint32_t fdwUnprepare)
{
	pash->fdwStatus &= ~ACMSTREAMHEADER_STATUSF_PREPARED;
	return MMSYSERR_NOERROR;
}

static int ReadSample(const WAVEFORMATEX* pwfx, const uint8_t* pFrame, int nChannel)
{
	const uint8_t* p = pFrame + nChannel * pwfx->wBitsPerSample / 8;
	return pwfx->wBitsPerSample == 8 ? (p[0] - 128) << 8 : (int16_t)(p[0] | (p[1] << 8));
}

/*
 * PCM to PCM: each output frame takes the input frame at its time (rates in 32.32 fixed point);
 * mono from stereo is the mean of the two.
 */
static void ConvertPcm(ACMSTREAM* has, ACMSTREAMHEADER* pash)
{
	const WAVEFORMATEX* pSrc = &has->src;
	const WAVEFORMATEX* pDst = &has->dst;
	uint64_t nStep = ((uint64_t)pSrc->nSamplesPerSec << 32) / pDst->nSamplesPerSec;
	uint64_t nPos = has->nPhase;
	uint32_t nInFrames = pash->cbSrcLength / pSrc->nBlockAlign, nOutFrames = 0, nUsed;
	int c;
	while ((nPos >> 32) < nInFrames && (nOutFrames + 1) * pDst->nBlockAlign <= pash->cbDstLength)
	{
		const uint8_t* pIn = pash->pbSrc + (nPos >> 32) * pSrc->nBlockAlign;
		uint8_t* pOut = pash->pbDst + nOutFrames * pDst->nBlockAlign;
		for (c = 0; c < pDst->nChannels; c++)
		{
			int nValue = pDst->nChannels == 1 && pSrc->nChannels == 2 ? (ReadSample(pSrc, pIn, 0) + ReadSample(pSrc, pIn, 1)) / 2 : ReadSample(pSrc, pIn, c < pSrc->nChannels ? c : pSrc->nChannels - 1);
			if (pDst->wBitsPerSample == 8)
				pOut[c] = (uint8_t)((nValue >> 8) + 128);
			else
			{
				pOut[2 * c] = (uint8_t)nValue;
				pOut[2 * c + 1] = (uint8_t)(nValue >> 8);
			}
		}
		nOutFrames++;
		nPos += nStep;
	}
	nUsed = (nPos >> 32) < nInFrames ? (uint32_t)(nPos >> 32) : nInFrames;
	has->nPhase = nPos - ((uint64_t)nUsed << 32);
	pash->cbSrcLengthUsed = nUsed * pSrc->nBlockAlign;
	pash->cbDstLengthUsed = nOutFrames * pDst->nBlockAlign;
}

/*
 * MP3: the input is fed to the decoder whole; what it decodes, up to the destination's size, is
 * the output.
 */
static uint32_t ConvertMp3(ACMSTREAM* has, ACMSTREAMHEADER* pash)
{
	size_t nDone = 0, nTotal = 0;
	int nResult = mpg123_decode(has->pMp3, pash->pbSrc, pash->cbSrcLength, pash->pbDst, pash->cbDstLength, &nDone);
	for (nTotal = nDone; (nResult == MPG123_OK || nResult == MPG123_NEW_FORMAT) && nTotal < pash->cbDstLength; nTotal += nDone)
		nResult = mpg123_decode(has->pMp3, NULL, 0, pash->pbDst + nTotal, pash->cbDstLength - nTotal, &nDone);
	pash->cbSrcLengthUsed = pash->cbSrcLength;
	pash->cbDstLengthUsed = (uint32_t)nTotal;
	return nResult == MPG123_ERR ? ACMERR_NOTPOSSIBLE : MMSYSERR_NOERROR;
}

/* A conversion flagged START begins the stream again (after a seek). */
uint32_t acmStreamConvert(ACMSTREAM* has, ACMSTREAMHEADER* pash, uint32_t fdwConvert)
{
	if (!(pash->fdwStatus & ACMSTREAMHEADER_STATUSF_PREPARED))
		return MMSYSERR_INVALPARAM;
	if (fdwConvert & ACM_STREAMCONVERTF_START)
	{
		has->nPhase = 0;
		if (has->pMp3 != NULL)
			mpg123_open_feed(has->pMp3);
	}
	if (has->pMp3 != NULL)
		return ConvertMp3(has, pash);
	ConvertPcm(has, pash);
	return MMSYSERR_NOERROR;
}
