/*
 * Base for command messages: each instance marks its data type as a command and records a tick
 * count when created.
 */
using System;

namespace CommonLib.Control
{
    [System.Serializable]
    public class BaseCommand : BaseObj
    {
        uint m_nCreateTick = Win32API.GetTickCount();

        public BaseCommand()
        {
            m_nDataType = DATA_TYPE.COMMAND;
        }

        public uint CreateTick { get { return m_nCreateTick; } }
    }
}
