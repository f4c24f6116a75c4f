/*
 * Codec ids and native entry points that AudioCapture uses to create, drive and free its audio
 * encoder handle.
 */
using System;
using System.Runtime.InteropServices;

namespace DllSystemMan
{
	/// <summary>
	/// Values passed to DEC_CreateAudio; CreateCaptureBuffer maps codec types onto these but has no
	/// case for DEC_AUDIO_MP3.
	/// </summary>
	enum DecodeCodec : int
	{
		DEC_AUDIO_ADPCM		= 4096,
		DEC_AUDIO_G711A		= 4097,
		DEC_AUDIO_G711U		= 4098,
		DEC_AUDIO_G726		= 4099,
		DEC_AUDIO_G726_20K	= 4100,
		DEC_AUDIO_MP3		= 4101,
		DEC_AUDIO_AAC		= 4102,
		DEC_AUDIO_ULAW		= 4103,
		DEC_AUDIO_MP2L2		= 4104,
		DEC_AUDIO_MP2LX		= 4105,
	};


	internal unsafe partial class AudioCapture : System.IDisposable
	{
		/// <summary>
		/// Invoked on the encode thread once for each encoded frame.
		/// </summary>
		public Del_TalkMediaData m_OnTalkMediaData;
		#region AudioCompression
		[DllImport("DecoderLib.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr DEC_CreateAudio(int nDecType);

		[DllImport("DecoderLib.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void DEC_Release(IntPtr hDecID);

		/// <summary>
		/// pnOutLength carries the output capacity in and the encoded length out; AudioEncodeThread
		/// treats a negative return as failure.
		/// </summary>
		[DllImport("DecoderLib.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DEC_EncodeAudio(IntPtr hDecID, IntPtr pInBuf, int nInLength, IntPtr pOutBuf, ref int pnOutLength);

		#endregion AudioCompression



	}
}
