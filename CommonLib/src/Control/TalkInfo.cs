/*
 * Names a camera by both its numeric UID and its GUID, plus an index. Copy is a shallow clone.
 */
using System;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class TalkInfo : BaseCommand
    {
        public uint m_nCameraUID;
        public Guid m_CameraUuid;
        public uint m_nIndex;
        public TalkInfo Copy()
        {
            return (TalkInfo)this.MemberwiseClone();
        }
    }
}
