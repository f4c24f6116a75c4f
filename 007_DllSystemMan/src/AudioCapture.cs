/*
 * Streams a WAV file from the .\Talk folder to a camera's talk channel as encoded audio frames.
 * The constructor calls CreateCaptureBuffer, which picks the file, checks its header, sets a chunk
 * size for the codec, creates a native encoder handle and starts two threads. The capture thread
 * reads the file past its 44-byte header into a shared queue, and the encode thread drains that
 * queue under a lock, encodes each chunk and passes it to the talk-data delegate. Setting
 * bCapturing to false stops both loops and disposes, which joins the threads, releases the handle
 * and clears the queue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CommonLib;
using System.Diagnostics;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using CommonLib.Channels;
using LogLib;


namespace DllSystemMan
{
    unsafe partial class AudioCapture : IDisposable
    {
        private TalkInfo m_talkInfo;
        private Camera m_camChannel;
        private TalkEntity m_talkEntity;
        private string m_strFileName;

        /// <summary>
        /// Bytes of PCM read from the file per chunk, set per codec in CreateCaptureBuffer; 0 for a
        /// codec with no case there.
        /// </summary>
        private int m_nWaveLength;
        /// <summary>
        /// Run flag read by both threads; set true just before they start and cleared through the
        /// bCapturing property.
        /// </summary>
        private bool m_bCapturing;
        /// <summary>
        /// Set by the capture thread while it reads the file and during the one-second wait after
        /// it.
        /// </summary>
        private bool m_bLoading;
        private Thread m_hCaptureThread;
        private Thread m_hEncodeThread;
        /// <summary>
        /// Encoder output buffer of 20000 bytes, reused for every frame by the encode thread.
        /// </summary>
        private byte[] m_btAudioBuf;
        /// <summary>
        /// PCM byte rate of the source, used to pace frames in real time.
        /// </summary>
        private int m_nAvgBytesPerSec;
        /// <summary>
        /// Native encoder handle from DEC_CreateAudio; IntPtr.Zero when none is held.
        /// </summary>
        private IntPtr m_pAEncID = IntPtr.Zero;
        /// <summary>
        /// Chunks handed from the capture thread to the encode thread; Enqueue and Dequeue both
        /// lock on the queue itself.
        /// </summary>
        private Queue<byte[]> m_AudioQueue = new Queue<byte[]>();
        /// <summary>
        /// Milliseconds the encode thread waited after the last frame it sent.
        /// </summary>
        private long m_nOnTalkMediaDataTime = 0;

        /// <summary>
        /// Streaming starts here: the entity's codec and format go straight into
        /// CreateCaptureBuffer, so the threads may already be running when the constructor returns.
        /// </summary>
        public AudioCapture(Del_TalkMediaData d_OnTalkMediaData, TalkInfo talkInfo, Camera camChannel, TalkEntity entity)
        {
            m_OnTalkMediaData = d_OnTalkMediaData;
            m_talkInfo = talkInfo;
            m_camChannel = camChannel;
            m_talkEntity = entity;
            CreateCaptureBuffer(entity.m_nCodec, entity.m_nSampleRate, entity.m_nBitsPerSample, entity.m_nChannel, entity.m_nFrameSize);
        }
        ~AudioCapture()
        {

        }

        /// <summary>
        /// Stops the threads and frees the native handle through ReleaseCaptureBuffer, then
        /// suppresses the finalizer.
        /// </summary>
        public void Dispose()
        {
            ReleaseCaptureBuffer();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases any earlier threads and handle first, so a second call starts over. Returns
        /// without starting threads when the Talk folder is missing, the header check fails or the
        /// encoder cannot be created.
        /// </summary>
        public void CreateCaptureBuffer(CODEC_TYPE nCodec, int nSamplesPerSecond, short nBitsPerSample, short nChannels, int nFrameLength)
        {
            int nDecType = 0;
            ReleaseCaptureBuffer();

            // A channel count of zero is treated as mono.
            if (nChannels == 0)
                nChannels = 1;

            // Example: 8000 Hz, 1 channel, 16 bits gives 8000*1*16/8 = 16000 bytes per second.
            m_nAvgBytesPerSec = (nSamplesPerSecond * nChannels * nBitsPerSample) / 8;

            try
            {
                if (Directory.Exists(@".\Talk"))
                {
                    DirectoryInfo dInfo = new DirectoryInfo(@".\Talk");
                    FileInfo[] files = dInfo.GetFiles();
                    List<FileInfo> l = new List<FileInfo>(files);
                    // Keeps files whose name has at least three underscore-separated parts and
                    // whose first part equals the talk index, e.g. "3_7_x.wav" for index 3.
                    List<FileInfo> l2 = l.FindAll(obj => obj.Name.Split('_').Length >= 3 && obj.Name.Split('_')[0] == m_talkInfo.m_nIndex.ToString());
                    List<int> idxList = new List<int>();
                    int selectIdx = 0;
                    string name = "";

                    // Picks the file with the largest second field, and an unparsable field counts
                    // as 0. For "3_2_a", "3_5_b", "3_4_c", selectIdx goes 2, 5, 5 and name ends as
                    // "3_5_b". On a tie the later file wins, and with no match name stays empty.
                    foreach (var item in l2)
                    {
                        string tmpStr = item.Name.Split('_').Length < 3 ? "0" : item.Name.Split('_')[1];
                        int i = 0;
                        int.TryParse(tmpStr, out i);
                        selectIdx = Math.Max(selectIdx, i);
                        if (i == selectIdx) name = item.Name;
                    }
                    // m_strFileName starts null, so on the first call it becomes this path.
                    m_strFileName += @".\Talk\" + name;
                }
                // Still null only when the Talk folder does not exist.
                if (m_strFileName == null)
                {
                    LogManager.OutputDebugString("[ERROR] AudioCapture CreateCaptureBuffer - m_strFileName is null");
                    return;
                }
                if (!CheckIsWavHeaderData(m_strFileName))
                {
                    LogManager.OutputDebugString("[ERROR] AudioCapture CreateCaptureBuffer - m_strFileName is invaild");
                    return;
                }

                // Sets the PCM chunk size for the codec. Example for G726_20k with a frame of 320:
                // 640/3 = 213 by integer division, times 8 = 1704 bytes. ADPCM, G711u and G726
                // just double the frame, so 160 gives 320. The default leaves nDecType at 0.
                switch (nCodec)
                {
                    case CODEC_TYPE.ADPCM:
                        m_nWaveLength = nFrameLength * 2;
                        nDecType = (int)DecodeCodec.DEC_AUDIO_ADPCM;
                        break;
                    case CODEC_TYPE.G711a:
                        m_nWaveLength = 2048;
                        nDecType = (int)DecodeCodec.DEC_AUDIO_G711A;
                        break;
                    case CODEC_TYPE.G711u:
                        m_nWaveLength = nFrameLength * 2;
                        nDecType = (int)DecodeCodec.DEC_AUDIO_G711U;
                        break;
                    case CODEC_TYPE.G726:
                        m_nWaveLength = nFrameLength * 2;
                        nDecType = (int)DecodeCodec.DEC_AUDIO_G726;
                        break;
                    case CODEC_TYPE.G726_20k:
                        m_nWaveLength = (nFrameLength * 2) / 3 * 8;
                        nDecType = (int)DecodeCodec.DEC_AUDIO_G726_20K;
                        break;
                    case CODEC_TYPE.AAC:
                        m_nWaveLength = 8192;
                        nDecType = (int)DecodeCodec.DEC_AUDIO_AAC;
                        break;
                    case CODEC_TYPE.ULAW:
                        m_nWaveLength = 2048;
                        nDecType = (int)DecodeCodec.DEC_AUDIO_ULAW;
                        break;
                    case CODEC_TYPE.MP2L2:
                        m_nWaveLength = 3200;
                        nDecType = (int)DecodeCodec.DEC_AUDIO_MP2L2;
                        break;
                    case CODEC_TYPE.MP2LX:
                        m_nWaveLength = 3200;
                        nDecType = (int)DecodeCodec.DEC_AUDIO_MP2LX;
                        break;
                    default:
                        m_nWaveLength = 0;
                        break;
                }

                // On a zero handle no threads start and m_pAEncID stays zero.
                if ((m_pAEncID = DEC_CreateAudio(nDecType)) == IntPtr.Zero)
                {
                    return;
                }

                // The capacity passed to the encoder on each call is this buffer's length.
                if (m_btAudioBuf == null)
                {
                    m_btAudioBuf = new byte[20000];
                }
                else
                {
                    Array.Resize(ref m_btAudioBuf, 20000);
                }

                // The flag is set before either thread runs so both loops see it on their first
                // check. The capture thread is assigned first because the encode loop reads
                // m_hCaptureThread.IsAlive.
                m_bCapturing = true;
                m_hCaptureThread = new Thread(new ThreadStart(AudioCaptureThread));
                m_hCaptureThread.Start();
                m_hEncodeThread = new Thread(new ThreadStart(AudioEncodeThread));
                m_hEncodeThread.Start();

            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, and the threads may not have been started.
                Trace.WriteLine("[EXCEPTION] CreateCaptureBuffer() : " + ex.Message);
            }			
        }

        /// <summary>
        /// Waits up to 5 s for the encode thread, then the capture thread, and aborts either one
        /// still alive after that. The native handle is freed only after both threads are gone, so
        /// no encode call can still be using it.
        /// </summary>
        private void ReleaseCaptureBuffer()
        {
            try
            {
                if (m_hEncodeThread != null)
                {
                    if (m_hEncodeThread.Join(5000) == false)
                    {
                        if (m_hEncodeThread.IsAlive == true)
                        {
                            m_hEncodeThread.Abort();
                            m_hEncodeThread.Join();
                        }
                    }
                    m_hEncodeThread = null;
                }

                if (m_hCaptureThread != null)
                {
                    if (m_hCaptureThread.Join(5000) == false)
                    {
                        if (m_hCaptureThread.IsAlive == true)
                        {
                            m_hCaptureThread.Abort();
                            m_hCaptureThread.Join();
                        }
                    }
                    m_hCaptureThread = null;
                }

                if (m_pAEncID != IntPtr.Zero)
                {
                    DEC_Release(m_pAEncID);
                    m_pAEncID = IntPtr.Zero;
                }
                m_AudioQueue.Clear();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("[EXCEPTION] ReleaseCaptureBuffer() : " + ex.Message + " \n Err Loacate: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the selected file and skips the fixed 44-byte header. It then queues the PCM data
        /// in chunks of m_nWaveLength bytes until end of file or until stopped.
        /// </summary>
        public void AudioCaptureThread()
        {
            int nSleep = 0;
            byte[] buf;
            try
            {
                FileStream fs = new FileStream(m_strFileName, FileMode.Open, FileAccess.Read);
                BinaryReader bw = new BinaryReader(fs);

                bw.ReadBytes(44);

                buf = new byte[m_nWaveLength];

                m_bLoading = true;
                // ReadBytes returns a shorter array for the last chunk and an empty one at end of
                // file, which ends the loop. With m_nWaveLength 0 the loop never runs.
                while ((buf = bw.ReadBytes(m_nWaveLength)).Length > 0)
                {
                    nSleep = 0;
                    // Back-pressure: when more than 50 chunks are queued, waits in 10 ms steps for
                    // at most about 0.5 s, then enqueues anyway.
                    while (m_AudioQueue.Count > 50)
                    {
                        nSleep++;
                        if (nSleep > 50)
                            break;
                        Thread.Sleep(10);
                    }

                    lock (m_AudioQueue)
                    {
                        m_AudioQueue.Enqueue(buf);
                    }
                    // The flag is checked after enqueueing, so the chunk just read is still
                    // queued.
                    if (m_bCapturing == false)
                    {
                        break;
                    }
                    Thread.Sleep(10);
                }

                // Keeps this thread alive a little longer so the encode loop, which runs while
                // this thread is alive, goes on draining the queue.
                Thread.Sleep(1000); // for remain data 

                m_bLoading = false;
                bw.Close();
                fs.Close();
            }
            catch (ThreadAbortException ex)
            {
                // An abort from ReleaseCaptureBuffer lands here and is only logged.
                Trace.WriteLine("[EXCEPTION] AudioCapture.AudioCaptureThread : " + ex.Message);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("[EXCEPTION] AudioCapture.AudioCaptureThread : " + ex.Message);
            }
            
        }

        /// <summary>
        /// Encodes the queued PCM chunks and hands each frame on as talk data, paced at the wave's
        /// byte rate, until the file is read and the queue is empty.
        /// </summary>
        public void AudioEncodeThread()
        {
            byte[] btIn;
            try
            {
                // Ends once the capture thread has exited and the queue is empty, or as soon as
                // the flag is cleared, which leaves any queued chunks unsent.
                while (m_bCapturing && (m_hCaptureThread.IsAlive || m_AudioQueue.Count > 0))
                {
                    btIn = null;
                    lock (m_AudioQueue)
                    {
                        if (m_AudioQueue.Count > 0)
                            btIn = m_AudioQueue.Dequeue();
                    }
                    // Nothing queued yet, so it polls again in 10 ms.
                    if (btIn == null)
                    {
                        Thread.Sleep(10);
                        continue;
                    }

                    // Passes the buffer capacity in; the encoder writes the encoded length back
                    // through the same variable.
                    int nOutLength = m_btAudioBuf.Length;
                    // Pins both arrays so the native encoder gets stable pointers.
                    fixed (byte* pIn = btIn, pOut = m_btAudioBuf)
                    {
                        // A negative result drops this chunk and moves on without the pacing
                        // sleep.
                        if (DEC_EncodeAudio(m_pAEncID, (IntPtr)pIn, btIn.Length, (IntPtr)pOut, ref nOutLength) < 0)
                            continue;
                    }

                    // Copied out because m_btAudioBuf is overwritten by the next encode.
                    byte[] btFrame = new byte[nOutLength];
                    Array.Copy(m_btAudioBuf, btFrame, nOutLength);
                    m_OnTalkMediaData(m_camChannel.Uuid, m_camChannel.ParentUuid, m_talkEntity.m_nCodec, btFrame,
                        REQ_TYPE.REQ_SEND_DATA, MEDIA_CONTROL.MEDIA_CONTROL_START, m_talkInfo);

                    // The device plays in real time, so each frame waits for the playing time of the one before.
                    m_nOnTalkMediaDataTime = (long)btIn.Length * 1000 / Math.Max(m_nAvgBytesPerSec, 1);
                    // Example: a 320-byte chunk at 16000 bytes per second waits 320*1000/16000 =
                    // 20 ms. Math.Max keeps a zero rate from dividing by zero.
                    Thread.Sleep((int)m_nOnTalkMediaDataTime);
                }
            }
            catch (ThreadAbortException ex)
            {
                // An abort from ReleaseCaptureBuffer lands here and is only logged.
                Trace.WriteLine("[EXCEPTION] AudioCapture.AudioEncodeThread : " + ex.Message);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("[EXCEPTION] AudioCapture.AudioEncodeThread : " + ex.Message);
            }
        }

        /// <summary>
        /// Setting false also disposes, joining the threads for up to 5 s each on the caller's
        /// thread. Setting true only changes the flag and starts nothing.
        /// </summary>
        public bool bCapturing
        {
            get { return m_bCapturing; }
            set
            {
                m_bCapturing = value;
                if (m_bCapturing == false)
                    Dispose();
            }
        }


        /// <summary>
        /// The camera whose Uuid and ParentUuid go with every frame sent.
        /// </summary>
        public Camera CamChannel
        {
            get { return m_camChannel; }
        }

        /// <summary>
        /// wav파일의 확장자 체크 로직
        /// 44바이트의 헤더 데이터가 "RIFF","WAVE","fmt"에 해당하는 값이 있는지 체크해서 리턴
        /// </summary>
        /// <param name="soundFile">wav파일 이름</param>
        public bool CheckIsWavHeaderData(string soundFile)
        {
            int nCompareCnt = 0;
            try
            {
                byte[] riffHeader		= {0x52,0x49,0x46,0x46}; //RIFF
                byte[] waveHeader		= {0x57,0x41,0x56,0x45}; //WAVE
                byte[] fmtHeader		= {0x66,0x6D,0x74,0x20}; //fmt
                byte[] byteStreamHeader = new byte[44];

                FileStream fs1 = new FileStream(soundFile, FileMode.Open, FileAccess.Read);
                BinaryReader br1 = new BinaryReader(fs1);
                byteStreamHeader = br1.ReadBytes(44);

                // Checks the RIFF tag at offset 0, WAVE at 8 and "fmt " at 12; the size field at 4
                // to 7 is not checked.
                if (byteStreamHeader[0] == riffHeader[0] && byteStreamHeader[1] == riffHeader[1] && 
                    byteStreamHeader[2] == riffHeader[2] && byteStreamHeader[3] == riffHeader[3])
                    nCompareCnt++;
                if (byteStreamHeader[8] == waveHeader[0] && byteStreamHeader[9] == waveHeader[1] &&
                    byteStreamHeader[10] == waveHeader[2] && byteStreamHeader[11] == waveHeader[3])
                    nCompareCnt++;
                if (byteStreamHeader[12] == fmtHeader[0] && byteStreamHeader[13] == fmtHeader[1] &&
                    byteStreamHeader[14] == fmtHeader[2] && byteStreamHeader[15] == fmtHeader[3])
                    nCompareCnt++;

                br1.Close();
                fs1.Close();

                if (nCompareCnt == 3)
                    return true;
                else
                    return false;

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }

            // Reached after an exception, such as a missing file or one too short to index, so the
            // result is true only if all three checks had already matched.
            if (nCompareCnt == 3)
                return true;
            else
                return false;
        }
    }
}
