// Stand-in for the product's DirectInput wrapper DxInput: the joystick device the PTZ panel
// polls. It reads a Linux joystick device file (/dev/input/js*: 8-byte events of time, value,
// type, number) on a thread; axes 0, 1, 2 are X, Y, Z scaled to -100..100, pressed buttons read
// 0x80, as DirectInput gives them. The device file is the appSetting JOYSTICK_DEVICE, by default
// /dev/input/js0; a plain file of such events may stand for it.
using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace DxInput
{
    public class InputException : Exception
    {
        public InputException(string strMessage)
            : base(strMessage)
        {
        }
    }

    public class NotAcquiredException : InputException
    {
        public NotAcquiredException()
            : base("The device is not acquired.")
        {
        }
    }

    public class InputLostException : InputException
    {
        public InputLostException()
            : base("The device is lost.")
        {
        }
    }

    public class JoystickState
    {
        public int X;
        public int Y;
        public int Z;
        internal byte[] m_btButtons = new byte[32];

        public byte[] GetButtons()
        {
            return (byte[])m_btButtons.Clone();
        }
    }

    public class Device : IDisposable
    {
        private const int RANGE = 100;
        private string m_strPath;
        private FileStream m_Stream;
        private volatile bool m_bLost;
        private JoystickState m_State = new JoystickState();

        public Device()
        {
            m_strPath = ConfigurationManager.AppSettings["JOYSTICK_DEVICE"] ?? "/dev/input/js0";
        }

        /// <summary>
        /// Opens the device file (again, after it was lost); a missing or unreadable device throws
        /// InputException.
        /// </summary>
        public void Acquire()
        {
            Dispose();
            try
            {
                m_Stream = new FileStream(m_strPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            catch (Exception ex)
            {
                throw new InputException(ex.Message);
            }
            m_bLost = false;
            new Thread(ReadEvents) { IsBackground = true }.Start();
        }

        public void Poll()
        {
            if (m_Stream == null)
                throw new NotAcquiredException();
            if (m_bLost)
                throw new InputLostException();
        }

        public JoystickState CurrentJoystickState
        {
            get
            {
                Poll();
                lock (m_State)
                    return new JoystickState { X = m_State.X, Y = m_State.Y, Z = m_State.Z, m_btButtons = m_State.GetButtons() };
            }
        }

        public void Dispose()
        {
            if (m_Stream != null)
                m_Stream.Dispose();
            m_Stream = null;
        }

        private void ReadEvents()
        {
            FileStream stream = m_Stream;
            byte[] btEvent = new byte[8];
            int nRead;
            try
            {
                while ((nRead = stream.Read(btEvent, 0, 8)) == 8 || (nRead == 0 && stream.CanSeek))
                {
                    // A plain file stands for a device with nothing more to report yet: events
                    // appended to it are read as they come.
                    if (nRead == 0)
                    {
                        Thread.Sleep(10);
                        continue;
                    }
                    int nValue = BitConverter.ToInt16(btEvent, 4), nType = btEvent[6] & 0x7F, nNumber = btEvent[7];
                    lock (m_State)
                    {
                        if (nType == 1 && nNumber < m_State.m_btButtons.Length)
                            m_State.m_btButtons[nNumber] = (byte)(nValue != 0 ? 0x80 : 0);
                        else if (nType == 2 && nNumber < 3)
                        {
                            int nScaled = nValue * RANGE / 32767;
                            if (nNumber == 0) m_State.X = nScaled;
                            else if (nNumber == 1) m_State.Y = nScaled;
                            else m_State.Z = nScaled;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            m_bLost = true;
        }
    }
}
