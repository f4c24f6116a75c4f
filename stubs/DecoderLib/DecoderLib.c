/*
 * Stand-in for DecoderLib.dll, the product's native audio codec library. The build compiles this
 * file into libDecoderLib.so (DecoderLib.csproj); Mono finds it for DllImport("DecoderLib.dll").
 * It does the three calls of the talk path for real: an encoder made for G.711 A-law or mu-law
 * turns 16-bit little-endian PCM into one G.711 byte per sample. Other codecs are not available:
 * DEC_CreateAudio gives NULL for them.
 */
#include <stdlib.h>

#define DEC_AUDIO_G711A 4097
#define DEC_AUDIO_G711U 4098
#define DEC_AUDIO_ULAW  4103

typedef struct
{
	int nCodec;
} AUDIO_ENCODER;

/* Segment of a magnitude: the first n with value < (nFirstEnd << n), 8 when none. */
static int GetSegment(int nValue, int nFirstEnd)
{
	int nSeg = 0;
	while (nSeg < 8 && nValue >= (nFirstEnd << nSeg))
		nSeg++;
	return nSeg;
}

static unsigned char EncodeULaw(short nSample)
{
	int nValue = nSample >> 2, nMask = 0xFF, nSeg;
	if (nValue < 0)
	{
		nValue = -nValue;
		nMask = 0x7F;
	}
	if (nValue > 8159)
		nValue = 8159;
	nValue += 33;
	nSeg = GetSegment(nValue, 0x40);
	if (nSeg >= 8)
		return (unsigned char)(0x7F ^ nMask);
	return (unsigned char)(((nSeg << 4) | ((nValue >> (nSeg + 1)) & 0xF)) ^ nMask);
}

static unsigned char EncodeALaw(short nSample)
{
	int nValue = nSample >> 3, nMask = 0xD5, nSeg;
	if (nValue < 0)
	{
		nValue = -nValue - 1;
		nMask = 0x55;
	}
	nSeg = GetSegment(nValue, 0x20);
	if (nSeg >= 8)
		return (unsigned char)(0x7F ^ nMask);
	return (unsigned char)(((nSeg << 4) | ((nValue >> (nSeg < 2 ? 1 : nSeg)) & 0xF)) ^ nMask);
}

void* DEC_CreateAudio(int nDecType)
{
	AUDIO_ENCODER* pEnc;
	if (nDecType != DEC_AUDIO_G711A && nDecType != DEC_AUDIO_G711U && nDecType != DEC_AUDIO_ULAW)
		return NULL;
	pEnc = (AUDIO_ENCODER*)malloc(sizeof(AUDIO_ENCODER));
	if (pEnc != NULL)
		pEnc->nCodec = nDecType;
	return pEnc;
}

void DEC_Release(void* hDecID)
{
	free(hDecID);
}

/*
 * On entry *pnOutLength is the size of pOutBuf; on return it is the number of bytes written
 * (nInLength / 2). Returns 0, or -1 when a pointer is NULL or pOutBuf is too small.
 */
int DEC_EncodeAudio(void* hDecID, const unsigned char* pInBuf, int nInLength, unsigned char* pOutBuf, int* pnOutLength)
{
	AUDIO_ENCODER* pEnc = (AUDIO_ENCODER*)hDecID;
	int i, nSamples = nInLength / 2;
	if (pEnc == NULL || pInBuf == NULL || pOutBuf == NULL || pnOutLength == NULL || *pnOutLength < nSamples)
		return -1;
	for (i = 0; i < nSamples; i++)
	{
		short nSample = (short)(pInBuf[2 * i] | (pInBuf[2 * i + 1] << 8));
		pOutBuf[i] = pEnc->nCodec == DEC_AUDIO_G711A ? EncodeALaw(nSample) : EncodeULaw(nSample);
	}
	*pnOutLength = nSamples;
	return 0;
}
