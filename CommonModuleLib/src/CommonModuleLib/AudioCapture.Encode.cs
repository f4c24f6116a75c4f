using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using CommonLib;

namespace CommonModuleLib
{
    /// <summary>
    /// The encode half of AudioCapture: a thread takes the captured PCM frames off the queue,
    /// encodes each with the DecoderLib encoder and hands it to the cameras through
    /// m_OnTalkMediaData.
    /// </summary>
    internal partial class AudioCapture
    {
        /// <summary>
        /// Runs while the files are played. The files are read faster than they play, so each
        /// frame waits for the playing time of the one before.
        /// </summary>
        public void AudioSoundEncodeThread()
        {
            EncodeFrames(() => m_bCapturing, true);
        }

        /// <summary>
        /// Runs while the microphone captures; the microphone already delivers in real time.
        /// </summary>
        public void AudioMikeEncodeThread()
        {
            EncodeFrames(() => m_bMikeCapturing, false);
        }

        private void EncodeFrames(Func<bool> IsRunning, bool bPaced)
        {
            try
            {
                while (IsRunning())
                {
                    Byte[] btIn = null;
                    lock (m_AudioQueue)
                    {
                        if (m_AudioQueue.Count > 0)
                            btIn = m_AudioQueue.Dequeue();
                    }
                    if (btIn == null)
                    {
                        Thread.Sleep(10);
                        continue;
                    }

                    Int32 nOutLength = m_btAudioBuf.Length;
                    GCHandle hIn = GCHandle.Alloc(btIn, GCHandleType.Pinned);
                    GCHandle hOut = GCHandle.Alloc(m_btAudioBuf, GCHandleType.Pinned);
                    Int32 nResult;
                    try
                    {
                        nResult = DEC_EncodeAudio(m_pAEncID, hIn.AddrOfPinnedObject(), btIn.Length, hOut.AddrOfPinnedObject(), ref nOutLength);
                    }
                    finally
                    {
                        hIn.Free();
                        hOut.Free();
                    }
                    if (nResult < 0)
                        continue;

                    Byte[] btFrame = new Byte[nOutLength];
                    Array.Copy(m_btAudioBuf, btFrame, nOutLength);
                    if (m_OnTalkMediaData != null)
                        m_OnTalkMediaData(m_CamList, btFrame, REQ_TYPE.REQ_SEND_DATA, MEDIA_CONTROL.MEDIA_CONTROL_START);

                    if (bPaced && m_nAvgBytesPerSec > 0)
                    {
                        m_nOnTalkMediaDataTime = (long)btIn.Length * 1000 / m_nAvgBytesPerSec;
                        Thread.Sleep((int)m_nOnTalkMediaDataTime);
                    }
                }
            }
            catch (ThreadAbortException exc)
            {
                Trace.WriteLine("[EXCEPTION] AudioCapture.EncodeFrames : " + exc.Message);
            }
            catch (Exception exc)
            {
                Trace.WriteLine("[EXCEPTION] AudioCapture.EncodeFrames : " + exc.Message);
            }
        }
    }
}
