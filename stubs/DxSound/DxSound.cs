// Stand-in for the product's DirectSound capture wrapper DxSound: the microphone capture buffer
// the talk feature reads. This machine has no microphone, so the default capture device records
// silence, at the rate of the buffer's wave format: the capture position runs through the ring
// in real time and the notify events fire as it passes their offsets.
using System;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace DxSound
{
    public enum WaveFormatTag
    {
        Pcm = 1,
    }

    public enum LockFlag
    {
        None = 0,
    }

    public class WaveFormat
    {
        public WaveFormatTag FormatTag;
        public int SamplesPerSecond;
        public short BitsPerSample;
        public short Channels;
        public short BlockAlign;
        public int AverageBytesPerSecond;
    }

    /// <summary>
    /// The default capture device.
    /// </summary>
    public class Capture : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class CaptureBufferDescription
    {
        public WaveFormat Format;
        public int BufferBytes;

        public CaptureBufferDescription(WaveFormat format)
        {
            Format = format;
        }
    }

    public class BufferPositionNotify
    {
        public int Offset;
        public IntPtr EventNotifyHandle;
    }

    /// <summary>
    /// A ring of BufferBytes that the device fills from Start until Stop.
    /// </summary>
    public class CaptureBuffer : IDisposable
    {
        private byte[] m_btRing;
        private int m_nBytesPerSec;
        private long m_nCaptured;
        private Thread m_hThread;
        private volatile bool m_bRunning;
        internal BufferPositionNotify[] m_arrNotify = new BufferPositionNotify[0];

        public CaptureBuffer(CaptureBufferDescription desc, Capture capture)
        {
            m_btRing = new byte[desc.BufferBytes];
            m_nBytesPerSec = desc.Format.AverageBytesPerSecond;
        }

        /// <summary>
        /// Starts capturing; without bLooping the capture stops at the end of the ring.
        /// </summary>
        public void Start(bool bLooping)
        {
            m_bRunning = true;
            m_hThread = new Thread(() => Run(bLooping)) { IsBackground = true };
            m_hThread.Start();
        }

        public void Stop()
        {
            m_bRunning = false;
            if (m_hThread != null)
                m_hThread.Join();
            m_hThread = null;
        }

        /// <summary>
        /// Both positions are where the device has written up to: everything before is readable.
        /// </summary>
        public void GetCurrentPosition(ref int nCapturePos, ref int nReadPos)
        {
            nCapturePos = nReadPos = (int)(Interlocked.Read(ref m_nCaptured) % m_btRing.Length);
        }

        /// <summary>
        /// Copies nSize bytes from nOffset, wrapping at the end of the ring.
        /// </summary>
        public byte[] Read(int nOffset, LockFlag flag, int nSize)
        {
            byte[] btData = new byte[nSize];
            for (int i = 0; i < nSize; i++)
                btData[i] = m_btRing[(nOffset + i) % m_btRing.Length];
            return btData;
        }

        public void Dispose()
        {
            Stop();
        }

        private void Run(bool bLooping)
        {
            DateTime tStart = DateTime.UtcNow;
            long nStartCount = m_nCaptured;
            while (m_bRunning)
            {
                Thread.Sleep(10);
                long nNow = nStartCount + (long)((DateTime.UtcNow - tStart).TotalSeconds * m_nBytesPerSec);
                if (!bLooping && nNow >= m_btRing.Length)
                    nNow = m_btRing.Length;
                // Silence: the ring keeps its zeros; the notify offsets crossed since the last pass fire.
                for (long n = m_nCaptured; n < nNow; n++)
                    foreach (BufferPositionNotify notify in m_arrNotify)
                        if (n % m_btRing.Length == notify.Offset)
                            Signal(notify.EventNotifyHandle);
                Interlocked.Exchange(ref m_nCaptured, nNow);
                if (!bLooping && nNow == m_btRing.Length)
                    break;
            }
        }

        private static void Signal(IntPtr hEvent)
        {
            using (EventWaitHandle evt = new EventWaitHandle(false, EventResetMode.AutoReset))
            {
                SafeWaitHandle hOwn = evt.SafeWaitHandle;
                evt.SafeWaitHandle = new SafeWaitHandle(hEvent, false);
                evt.Set();
                evt.SafeWaitHandle = hOwn;
            }
        }
    }

    /// <summary>
    /// The notify positions of a capture buffer.
    /// </summary>
    public class Notify : IDisposable
    {
        private CaptureBuffer m_Buffer;

        public Notify(CaptureBuffer buffer)
        {
            m_Buffer = buffer;
        }

        public void SetNotificationPositions(BufferPositionNotify[] arrPositions)
        {
            m_Buffer.m_arrNotify = arrPositions;
        }

        public void Dispose()
        {
        }
    }
}
