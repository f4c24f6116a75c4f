/*
 * Takes audio from one of two sources and prepares it in the same way. One source is a list of WAV
 * or MP3 files, converted to 8 kHz 16-bit mono PCM. The other is a DirectSound microphone capture
 * buffer. Each constructor stores the camera list and the talk settings, then starts one source.
 * The start method holds the static lock, picks a chunk length and a native encoder format for the
 * codec, creates a DecoderLib encoder handle, and starts a capture thread and an encode thread.
 * The capture thread puts raw chunks into m_AudioQueue, which is locked on itself.
 * ReleaseCaptureBuffer stops both threads and frees everything; Dispose calls it, and so does
 * setting a capture flag to false.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.IO;
using DxSound;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;


namespace CommonModuleLib
{

    /// <summary>
    /// 음성데이터를 캡쳐하여 인코딩하고 이벤트핸들러 호출로 스트리밍 컨트롤이 전송되도록 하자.
    /// </summary>
    internal partial class AudioCapture : IDisposable
    {
        #region ** DllImport functions **

        /// <summary>
        /// Native call that creates an encoder handle for one of the format numbers chosen in the
        /// Create methods. A return of IntPtr.Zero means no encoder was made.
        /// </summary>
        [DllImport("DecoderLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DEC_CreateAudio(Int32 nDecType);

        /// <summary>
        /// Frees a handle from DEC_CreateAudio. ReleaseCaptureBuffer calls it only after both
        /// worker threads have stopped.
        /// </summary>
        [DllImport("DecoderLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DEC_Release(IntPtr hDecID);

        /// <summary>
        /// Native encode call: takes an input pointer and byte count, writes to an output pointer,
        /// and passes the output length by reference. Cdecl must match the native export.
        /// </summary>
        [DllImport("DecoderLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 DEC_EncodeAudio(IntPtr hDecID, IntPtr pInBuf, Int32 nInLength, IntPtr pOutBuf, ref Int32 pnOutLength);

        #endregion

        #region ** Member vars **

        public Del_TalkMediaData OnTalkMediaData = null;
        /// <summary>
        /// Native encoder handle. It is IntPtr.Zero when none is open, and ReleaseCaptureBuffer
        /// resets it to that.
        /// </summary>
        private IntPtr m_pAEncID = IntPtr.Zero;

		private Capture m_DsCapture = null;
		private WaveFormat m_DsWaveFormat = new WaveFormat();
		private CaptureBuffer m_DsBuffer = null;
		private Notify m_DsNotify = null;
        /// <summary>
        /// A single auto-reset event shared by every notification position, so one signal wakes the
        /// microphone thread whenever any chunk boundary is passed.
        /// </summary>
        private AutoResetEvent m_EvtPosNotify = null;
        /// <summary>
        /// Number of chunks in the circular capture buffer (set to 10), so the ring is
        /// m_nWaveLength * m_nNotifyCount bytes.
        /// </summary>
        private int m_nNotifyCount = 0;
        /// <summary>
        /// Chunk size in bytes for the current codec. It sets the read size in file mode and the
        /// notification spacing in microphone mode.
        /// </summary>
        private int m_nWaveLength = 0;
        /// <summary>
        /// Loop flag for file playback. ReleaseCaptureBuffer clears it, and the file thread clears
        /// it when all files are done.
        /// </summary>
        private Boolean m_bCapturing = false;
        /// <summary>
        /// Loop flag for the microphone thread, read every time its wait times out or is signalled.
        /// </summary>
        private Boolean m_bMikeCapturing = false;
        private Thread m_hCaptureThread = null;
        private Thread m_hEncodeThread = null;
        /// <summary>
        /// 20000-byte working buffer, created or resized each time a Create method runs.
        /// </summary>
        private Byte[] m_btAudioBuf = null;
        /// <summary>
        /// Holds raw PCM chunks from a capture thread until the encode thread takes them. Every
        /// producer locks on the queue itself, and both producers limit it to about 50 entries.
        /// </summary>
        private Queue<Byte[]> m_AudioQueue = new Queue<Byte[]>();
        private List<String> m_strFileName = new List<String>();

        public Del_TalkMediaData m_OnTalkMediaData = null;
        public Del_StopSound m_StopSound = null;
        private CommonLib.Channels.Camera m_camUnit;
        private List<CommonLib.Channels.Camera> m_CamList = null;
        private TalkEntity m_TalkeEntity;

        private Int32 m_nAvgBytesPerSec = 0;
        private long m_nOnTalkMediaDataTime = 0;

        private Int32 m_nType = 0;

        /// <summary>
        /// Constructor for file playback. With a null or empty camera list it returns at once,
        /// leaving every field at its default and starting no thread. Otherwise the first camera
        /// becomes m_camUnit, the file list is stored, and with a talk entity the file threads
        /// start.
        /// </summary>
        public AudioCapture(Del_TalkMediaData d_OnTalkMediaData, Del_StopSound d_stopsound, List<String> lstSourceFileName, List<CommonLib.Channels.Camera> camList, Int32 nType, TalkEntity talkEntity)
        {
            if (camList == null || camList.Count == 0)
            {
                return;
            }
            m_OnTalkMediaData = d_OnTalkMediaData;
            m_StopSound = d_stopsound;
            m_CamList = camList;
            
          
				m_camUnit = m_CamList[0];
           

            m_nType = nType;
            m_TalkeEntity = talkEntity;

            UploadFile(lstSourceFileName);
            if (talkEntity != null)
            {
                CreateSoundCaptureBuffer(talkEntity.m_nCodec, talkEntity.m_nSampleRate, talkEntity.m_nBitsPerSample, talkEntity.m_nChannel, talkEntity.m_nFrameSize);
            }
        }

        /// <summary>
        /// Constructor for the microphone. It has the same early return on an empty camera list and
        /// starts the DirectSound capture path only when a talk entity is given.
        /// </summary>
        public AudioCapture(Del_TalkMediaData d_OnTalkMediaData, List<CommonLib.Channels.Camera> camList, Int32 nType, TalkEntity talkEntity)
        {
            if (camList == null || camList.Count == 0)
            {
                return;
            }
            m_OnTalkMediaData = d_OnTalkMediaData;
            m_CamList = camList;


            m_camUnit = m_CamList[0];


            m_nType = nType;
            m_TalkeEntity = talkEntity;

            if (talkEntity != null)
            {
                CreateMikeCaptureBuffer(talkEntity.m_nCodec, talkEntity.m_nSampleRate, talkEntity.m_nBitsPerSample, talkEntity.m_nChannel, talkEntity.m_nFrameSize);
            }

        }

        public List<Camera> GetCamList()
        {
            return m_CamList;
        }

        public Int32 GetPlayType()
        {
            return m_nType;
        }

        /// <summary>
        /// Returns the talk entity's codec, or the enum default when the camera list is empty or no
        /// entity was given. It locks the list because other threads may add or remove cameras.
        /// </summary>
        public CODEC_TYPE GetCodecType()
        {
            CODEC_TYPE nCodec = default(CODEC_TYPE);
            lock (m_CamList)
            {
                if (m_CamList.Count != 0)
                {
                    if (m_TalkeEntity != null)
                        nCodec = m_TalkeEntity.m_nCodec;
                }
            }
            return nCodec;
        }

        /// <summary>
        /// Linear search by Uuid under the list lock. It returns true on the first match.
        /// </summary>
        public Boolean IsIncludeCamera(Guid nUID)
        {
            Boolean bDuplicated = false;
            lock (m_CamList)
            {
                foreach (Camera cam in m_CamList)
                {
                    if (cam.Uuid == nUID)
                    {
                        bDuplicated = true;
                        break;
                    }
                }
            }
            return bDuplicated;
        }

        public void AddCamera(Camera AddedCam)
        {
            lock (m_CamList)
            {
                m_CamList.Add(AddedCam);
            }
        }

        /// <summary>
        /// Returns how many cameras remain after the removal, so a caller can see when the last one
        /// has gone. Removing a camera that is not in the list leaves the count unchanged.
        /// </summary>
        public Int32 RemoveCamera(Camera RemovedCam)
        {
            Int32 nRet = 0;
            lock (m_CamList)
            {
                m_CamList.Remove(RemovedCam);
                nRet = m_CamList.Count;
            }
            return nRet;
        }

        ~AudioCapture()
        {
        }

        /// <summary>
        /// Uses the stored talk entity's settings, but calls CreateSoundCaptureBuffer, which starts
        /// the file-playback threads, not the microphone path. Returns false when there is no talk
        /// entity.
        /// </summary>
        public bool CreateMikeCaptureBuffer()
        {
            if(m_TalkeEntity != null)
            return CreateSoundCaptureBuffer(m_TalkeEntity.m_nCodec , m_TalkeEntity.m_nSampleRate , m_TalkeEntity.m_nBitsPerSample, m_TalkeEntity.m_nChannel , m_TalkeEntity.m_nFrameSize);
            return false;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Free capture buffer and stop encode thread
            ReleaseCaptureBuffer();
            // The finalizer is empty, so this only skips its queue entry after the resources are
            // released.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// An empty list keeps the earlier file list. A non-empty list is stored by reference, so
        /// later changes to it by the caller are seen by the file thread. A null argument throws on
        /// Count.
        /// </summary>
        public void UploadFile(List<String> strlstFileName)
        {
            if (strlstFileName.Count == 0) return;
            m_strFileName = strlstFileName;
        }

       public Boolean bUserCancel { get; set; }

      /// <summary>
      /// Reads the first 44 bytes and counts three matches: RIFF at offset 0, WAVE at 8 and "fmt "
      /// at 12. Only all three give true. A file shorter than 16 bytes makes ReadBytes return a
      /// short array; the index error is caught and traced, and the count reached so far (below 3)
      /// gives false.
      /// </summary>
      public  Boolean CheckIsWavHeaderData(String soundFile)
        {
            int checkByte = 0;
            byte[] mHeader = new byte[] { 0x52, 0x49, 0x46, 0x46 };      // RIFF 
            byte[] mFormat = new byte[] { 0x57, 0x41, 0x56, 0x45 };      // WAVE 
            byte[] mChunkSize = new byte[] { 0x66, 0x6d, 0x74, 0x20 };   // fmt
            byte[] headerByteBuffer = new byte[44];
            try
            {
                FileStream fs = new FileStream(soundFile, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                headerByteBuffer = br.ReadBytes(44);

                if (headerByteBuffer[0] == mHeader[0] && headerByteBuffer[1] == mHeader[1] && headerByteBuffer[2] == mHeader[2] && headerByteBuffer[3] == mHeader[3])
                {
                    checkByte += 1;
                }
                if (headerByteBuffer[8] == mFormat[0] && headerByteBuffer[9] == mFormat[1] && headerByteBuffer[10] == mFormat[2] && headerByteBuffer[11] == mFormat[3])
                {
                    checkByte += 1;
                }
                if (headerByteBuffer[12] == mChunkSize[0] && headerByteBuffer[13] == mChunkSize[1] && headerByteBuffer[14] == mChunkSize[2] && headerByteBuffer[15] == mChunkSize[3])
                {
                    checkByte += 1;
                }
                br.Close();
                fs.Close();
                
                if (checkByte == 3)
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
            if (checkByte == 3)
                return true;
            else
                return false;

        }

		/// <summary>
		/// Starts file playback under the static lock. The lock is re-entrant, so calling
		/// ReleaseCaptureBuffer inside it first stops any earlier threads without deadlock. A
		/// channel count of 0 is treated as mono. For example 8000 Hz, 16 bits, 1 channel gives
		/// m_nAvgBytesPerSec = 8000 * 1 * 16 / 8 = 16000.
		/// </summary>
		private Boolean CreateSoundCaptureBuffer(CODEC_TYPE nCodec, Int32 nSamplesPerSecond, Int16 nBitsPerSample, Int16 nChannels, Int32 nFrameLength)
        {
            Int32 dwAudioFormat;

            lock (m_hAudioCaptureLock)
            {
                // Reset first
                dwAudioFormat = 0;
                ReleaseCaptureBuffer();
                if (nChannels == 0)
                    nChannels = 1;
                m_nAvgBytesPerSec = nSamplesPerSecond * nChannels * nBitsPerSample / 8;
                try
                {
                    // Get file format
                    switch (nCodec)
                    {
                        case CODEC_TYPE.CODEC_AUDIO_ADPCM:
                            m_nWaveLength = nFrameLength * 2;
                            dwAudioFormat = 4096;
                            break;
                        case CODEC_TYPE.CODEC_AUDIO_G711U:
                            m_nWaveLength = 2048;
                            dwAudioFormat = 4097;
                            break;
                        case CODEC_TYPE.CODEC_AUDIO_PCM:
                            m_nWaveLength = nFrameLength * 2;
                            dwAudioFormat = 4098;
                            break;
                        case CODEC_TYPE.CODEC_AUDIO_MPEG:
                            m_nWaveLength = nFrameLength * 2;
                            dwAudioFormat = 4099;
                            break;
                        case CODEC_TYPE.CODEC_AUDIO_GSM610:
                            // Integer arithmetic runs left to right. A frame length of 320 gives
                            // 640, then 640 / 3 = 213, then 213 * 8 = 1704 bytes.
                            m_nWaveLength = nFrameLength * 2 / 3 * 8;
                            dwAudioFormat = 4100;
                            break;
                        case CODEC_TYPE.CODEC_AUDIO_TXVOCOD:
                            m_nWaveLength = 8192;
                            dwAudioFormat = 4102;
                            break;
                        case CODEC_TYPE.CODEC_AUDIO_G726:
                            m_nWaveLength = 2048;
                            dwAudioFormat = 4103;
                            break;
                        case CODEC_TYPE.CODEC_AUDIO_OPUS:
                            m_nWaveLength = 3200;
                            dwAudioFormat = 4104;
                            break;
                        case CODEC_TYPE.CODEC_AUDIO_ACC:
                            m_nWaveLength = 3200;
                            dwAudioFormat = 4105;
                            break;
                        // An unlisted codec sets a chunk length of 0 and keeps format number 0 for
                        // DEC_CreateAudio.
                        default:
                            m_nWaveLength = 0;
                            break;
                    }

                    // Create audio encoder handle
                    m_pAEncID = DEC_CreateAudio(dwAudioFormat);
                    // When the encoder cannot be created, this returns true at once, and no
                    // capture or encode thread is started.
                    if (m_pAEncID == IntPtr.Zero)
                        return true;

                    // Create audio buffer
                    if (m_btAudioBuf == null)
                        m_btAudioBuf = new Byte[20000];
                    else
                        Array.Resize(ref m_btAudioBuf, 20000);

                    // Create sound capture thread
                    m_bCapturing = true;
                    // The capture thread and the encode thread share m_AudioQueue. m_bCapturing is
                    // set before either thread starts, so neither loop sees false at startup.
                    m_hCaptureThread = new Thread(AudioSoundCaptureThread);
                    m_hCaptureThread.Start();


                    // Create sound encode thread
                    m_hEncodeThread = new Thread(AudioSoundEncodeThread);
                    m_hEncodeThread.Start();
                }
                catch (Exception exc)
                {
                    // On any exception the partly built state is torn down again before false is
                    // returned.
                    Trace.WriteLine("[EXCEPTION] CreateCaptureBuffer() : " + exc.Message);
                    ReleaseCaptureBuffer();
                    return false;
                }
            }

            return true;
        }

		/// <summary>
		/// Sets up microphone capture. The DirectSound format is always PCM; the codec only picks
		/// the chunk length and the encoder format. For 8000 Hz mono 16-bit, BlockAlign is 1 * 16 /
		/// 8 = 2 and AverageBytesPerSecond is 8000 * 2 = 16000.
		/// </summary>
		private Boolean CreateMikeCaptureBuffer(CODEC_TYPE nCodec, Int32 nSamplesPerSecond, Int16 nBitsPerSample, Int16 nChannels, Int32 nFrameLength)
        {
            Int32 dwAudioFormat;
			CaptureBufferDescription captureBufferDescription;
			BufferPositionNotify[] arrPosNotify;


            lock (m_hAudioCaptureLock)
            {
                // Reset first
                dwAudioFormat = 0;
                if (nChannels == 0)
                    nChannels = 1;
                try
                {
                    // Set the wave format
                    m_DsWaveFormat.FormatTag = WaveFormatTag.Pcm;
                    m_DsWaveFormat.SamplesPerSecond = nSamplesPerSecond;
                    m_DsWaveFormat.BitsPerSample = nBitsPerSample;
                    m_DsWaveFormat.Channels = (Int16)nChannels;
                    m_DsWaveFormat.BlockAlign = (Int16)(m_DsWaveFormat.Channels * m_DsWaveFormat.BitsPerSample / 8);
                    m_DsWaveFormat.AverageBytesPerSecond = m_DsWaveFormat.SamplesPerSecond * m_DsWaveFormat.BlockAlign;
                    // Get file format
                    switch (nCodec)
                    {
                        case CODEC_TYPE.CODEC_AUDIO_ADPCM:
                            m_nWaveLength = nFrameLength * 2;
                            dwAudioFormat = 4096;
                            break;
                        case CODEC_TYPE.CODEC_AUDIO_G711U:
                            m_nWaveLength = 2048;
                            dwAudioFormat = 4097;
                            break;
                        case CODEC_TYPE.CODEC_AUDIO_PCM:
                            m_nWaveLength = nFrameLength * 2;
                            dwAudioFormat = 4098;
                            break;
                        case CODEC_TYPE.CODEC_AUDIO_MPEG:
                            m_nWaveLength = nFrameLength * 2;
                            dwAudioFormat = 4099;
                            break;
                        case CODEC_TYPE.CODEC_AUDIO_GSM610:
                            m_nWaveLength = nFrameLength * 2 / 3 * 8;
                            dwAudioFormat = 4100;
                            break;
                        case CODEC_TYPE.CODEC_AUDIO_TXVOCOD:
                            m_nWaveLength = 8192;
                            dwAudioFormat = 4102;
                            break;
                        case CODEC_TYPE.CODEC_AUDIO_G726:
                            m_nWaveLength = 2048;
                            dwAudioFormat = 4103;
                            break;
                        case CODEC_TYPE.CODEC_AUDIO_OPUS:
                            m_nWaveLength = 3200;
                            dwAudioFormat = 4104;
                            break;
                        case CODEC_TYPE.CODEC_AUDIO_ACC:
                            m_nWaveLength = 3200;
                            dwAudioFormat = 4105;
                            break;
                        default:
                            m_nWaveLength = 0;
                            break;
                    }

                    // Create capture buffer
                    m_nNotifyCount = 10;
                    m_DsCapture = new Capture();
                    captureBufferDescription = new CaptureBufferDescription(m_DsWaveFormat);
                    // The ring holds ten chunks. With G.711u's 2048-byte chunks the buffer is
                    // 20480 bytes.
                    captureBufferDescription.BufferBytes = m_nWaveLength * m_nNotifyCount;
                    m_DsBuffer = new CaptureBuffer(captureBufferDescription, m_DsCapture);

                    // Create notify
                    m_DsNotify = new Notify(m_DsBuffer);
                    m_EvtPosNotify = new AutoResetEvent(false);
                    arrPosNotify = new BufferPositionNotify[m_nNotifyCount];
                    for (Int32 i = 0; i < m_nNotifyCount; ++i)
                    {
                        arrPosNotify[i] = new BufferPositionNotify();
                        // Each notification is set on the last byte of a chunk. For 2048-byte
                        // chunks the offsets are 2047, 4095 and so on up to 20479, so the event
                        // fires as each chunk fills.
                        arrPosNotify[i].Offset = m_nWaveLength * (i + 1) - 1;
                        arrPosNotify[i].EventNotifyHandle = m_EvtPosNotify.Handle;
                    }

                    m_DsNotify.SetNotificationPositions(arrPosNotify);

                    // Create audio encoder handle
                    m_pAEncID = DEC_CreateAudio(dwAudioFormat);
                    if (m_pAEncID == IntPtr.Zero)
                        return true;

                    // Create audio buffer
                    if (m_btAudioBuf == null)
                        m_btAudioBuf = new Byte[20000];
                    else
                        Array.Resize(ref m_btAudioBuf, 20000);

                    // Create sound capture thread
                    bMikeCapturing = true;
                    // This goes through the bMikeCapturing property. Because the value is true,
                    // the property only sets the flag and does not release anything.
                    m_hCaptureThread = new Thread(AudioMikeCaptureThread);
                    m_hCaptureThread.Start();


                    // Create sound encode thread
                    m_hEncodeThread = new Thread(AudioMikeEncodeThread);
                    m_hEncodeThread.Start();
                    // Capture starts in looping mode only after both threads run, so the first
                    // notifications find a waiting thread.
                    m_DsBuffer.Start(true);
                }
                catch (Exception exc)
                {
                    Trace.WriteLine("[EXCEPTION] CreateCaptureBuffer() : " + exc.Message);
                    ReleaseCaptureBuffer();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Microphone reader. The 100 ms wait timeout lets the loop check m_bMikeCapturing often,
        /// so a join in ReleaseCaptureBuffer can end. On each signal it reads all whole chunks
        /// between its own read start and DirectSound's read position.
        /// </summary>
        public void AudioMikeCaptureThread()
        {
            try
            {
                Int32 nCapturePos = 0;
                Int32 nReadPos = 0;

                Int32 nReadStartPos = 0;
                Int32 nReadSize = 0;
                while (m_bMikeCapturing)
                {
                    if (!m_EvtPosNotify.WaitOne(100, true))
                        continue;
                    m_DsBuffer.GetCurrentPosition(ref nCapturePos, ref nReadPos);
                    // A negative difference means the read position has wrapped past the end of
                    // the ring. Example: with a 20480-byte ring, a start of 18432 and a read
                    // position of 2048 give -16384 + 20480 = 4096 bytes.
                    nReadSize = nReadPos - nReadStartPos;
                    if (nReadSize < 0)
                        nReadSize += m_nWaveLength * m_nNotifyCount;

                    // Reads are trimmed to whole chunks, so 3000 readable bytes with 2048-byte
                    // chunks become 2048. The leftover waits for the next signal.
                    nReadSize -= nReadSize % m_nWaveLength;
                    if (nReadSize == 0)
                        continue;

                    Byte[] btWaveData = m_DsBuffer.Read(nReadStartPos, LockFlag.None, nReadSize);
                    if (btWaveData != null)
                    {
                        lock (m_AudioQueue)
                        {
                            // When 50 chunks are already queued, the new data is dropped, but the
                            // read start still moves past it so the ring stays in step.
                            if (m_AudioQueue.Count < 50)
                                m_AudioQueue.Enqueue(btWaveData);
                        }
                        nReadStartPos += btWaveData.Length;
                        // The start is wrapped into the ring: 18432 + 4096 = 22528, and 22528 mod
                        // 20480 = 2048.
                        nReadStartPos %= m_nWaveLength * m_nNotifyCount;
                    }
                }
            }
            catch (ThreadAbortException exc)
            {
                Trace.WriteLine("[EXCEPTION] AudioCapture.AudioMikeCaptureThread : " + exc.Message);
            }
            catch (Exception exc)
            {
                Trace.WriteLine("[EXCEPTION] AudioCapture.AudioMikeCaptureThread : " + exc.Message);
            }
        }

        /// <summary>
        /// Shared teardown for both modes, run under the static lock. Clearing both flags first
        /// lets the loops exit. The threads are joined before the encoder handle and the
        /// DirectSound objects are freed, so no worker uses a freed object. Each join waits 5
        /// seconds, then aborts the thread and waits again. A second call finds the fields null and
        /// does nothing more than clear the queue.
        /// </summary>
        private void ReleaseCaptureBuffer()
        {
            lock (m_hAudioCaptureLock)
            {
                m_bCapturing = false;
                m_bMikeCapturing = false;
                try
                {
                    // Stop thread first
                    if (m_hEncodeThread != null)
                    {
                        if (m_hEncodeThread.Join(5000) == false)
                        {
                            if (m_hEncodeThread.IsAlive)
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
                            if (m_hCaptureThread.IsAlive)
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

                    if (m_DsBuffer != null)
                    {
                        m_DsBuffer.Stop();
                        m_DsBuffer.Dispose();
                        m_DsBuffer = null;
                    }
                    if (m_DsNotify != null)
                    {
                        m_DsNotify.Dispose();
                        m_DsNotify = null;
                    }
                    if (m_DsCapture != null)
                    {
                        m_DsCapture.Dispose();
                        m_DsCapture = null;
                    }
                    m_AudioQueue.Clear();
                }
                catch (Exception exc)
                {
                    Trace.WriteLine("[EXCEPTION] ReleaseCaptureBuffer() : " + exc.Message + " \n Err Loacate: " + exc.StackTrace);
                }
            }
        }

        /// <summary>
        /// Matches ".wav" only as the last four characters, ignoring case. "a.wav" gives index 1
        /// and true; a name of four characters or fewer, ".wav" itself included, gives false.
        /// </summary>
        public static Boolean IsWaveFile(String strSrcFileName)
        {
            String strFileName = strSrcFileName.ToLower();
            // Check whether is .wav file
            if (strFileName.Length <= 4)
                return false;
            if (strFileName.IndexOf(".wav", strFileName.Length - 4) > 0)
                return true;

            return false;
        }
        // Thread function
        public void AudioSoundCaptureThread()
        {
            try
            {
                int nSamplesPerSecond = 8000;
                short nBitsPerSample = 16;
                short nChannels = 1;
                int nSleepTime = 60;

                int nBufSize = (nSamplesPerSecond * nChannels * nBitsPerSample / 8) * (nSleepTime + 1);


                NAudio.Wave.WaveStream fileStreamOri = null;

                NAudio.Wave.WaveFormat wavFormat = new NAudio.Wave.WaveFormat(nSamplesPerSecond, nBitsPerSample, nChannels);


                foreach (String strFileName in m_strFileName)
                {
                    if (IsWaveFile(strFileName))
                        fileStreamOri = new NAudio.Wave.WaveFileReader(strFileName);
                    else
                        fileStreamOri = new NAudio.Wave.Mp3FileReader(strFileName);

                    using (NAudio.Wave.WaveFormatConversionStream fileStreamConverter = new NAudio.Wave.WaveFormatConversionStream(wavFormat, fileStreamOri))
                    {
                        Byte[] btWaveData = new byte[4000];

                        BinaryReader br = new BinaryReader(fileStreamConverter);

                        btWaveData = new Byte[m_nWaveLength];
                        // ReadBytes returns a shorter last chunk at the end of the stream and an
                        // empty array after it, which ends the loop.
                        while ((btWaveData = br.ReadBytes(m_nWaveLength)).Length > 0)
                        {
                            int nQueueCnt = 0;
                            // Back-pressure: while more than 50 chunks are queued, it waits 10 ms
                            // at a time for at most 50 tries, about half a second, and then
                            // enqueues anyway.
                            while (m_AudioQueue.Count > 50)
                            {
                                nQueueCnt++;
                                if (nQueueCnt > 50)
                                {
                                    break;
                                }
                                Thread.Sleep(10);
                            }
                            lock (m_AudioQueue)
                            {
                                m_AudioQueue.Enqueue(btWaveData);
                            }
                            if (!m_bCapturing)
                            {
                                break;
                            }
                            Thread.Sleep(10);
                        }
                        // The frames still queued are handed on first; then a one-second pause
                        // follows each file before the next file starts or the stop callback runs.
                        while (m_bCapturing && m_AudioQueue.Count > 0)
                            Thread.Sleep(10);
                        Thread.Sleep(1000);
                        br.Close();
                    }
                    if (!m_bCapturing)
                        break;
                }

                // The flag is cleared when the files run out too, so bCapturing shows that
                // playback has ended. The stop callback is skipped when the user cancelled.
                m_bCapturing = false;

                
                if ( m_StopSound != null && !bUserCancel)
                {
                   
                    m_StopSound();
                  
                }
            }
            catch (ThreadAbortException exc)
            {
                Trace.WriteLine("[EXCEPTION] AudioCapture.AudioSoundCaptureThread : " + exc.Message);
            }
            catch (Exception exc)
            {
                Trace.WriteLine("[EXCEPTION] AudioCapture.AudioSoundCaptureThread : " + exc.Message);
            }
        }

        //##### For Semaphore #####
        public static Object m_hAudioCaptureLock = new Object();
        /// <summary>
        /// Setting true only raises the flag and starts nothing. Setting false releases the
        /// buffers, then calls Dispose, which runs the release again on fields that are already
        /// cleared.
        /// </summary>
        public Boolean bCapturing
        {
            get
            {
                return m_bCapturing;
            }
            set
            {
                if (m_bCapturing != value)
                {
                    if (value == true)
                    {
                        m_bCapturing = true;
                    }
                    else
                    {
                        m_bCapturing = false;
                        ReleaseCaptureBuffer();
                        Dispose();
                    }
                }
            }
        }

        public Boolean bMikeCapturing
        {
            get
            {
                return m_bMikeCapturing;
            }
            set
            {
                if (m_bMikeCapturing != value)
                {
                    if (value == true)
                    {
                        m_bMikeCapturing = true;
                    }
                    else
                    {
                        m_bMikeCapturing = false;
                        ReleaseCaptureBuffer();
                        Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// Uuid of the first camera passed to the constructor, or Guid.Empty when the constructor
        /// returned early.
        /// </summary>
        public Guid nCamUID
        {
            get
            {
                if (m_camUnit != null)
                    return m_camUnit.Uuid;
                else
                    return Guid.Empty;
            }
        }
        #endregion
    }
}
