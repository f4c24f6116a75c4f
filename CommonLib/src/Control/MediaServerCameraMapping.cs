using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    //MediaServer로 보내는 메시지 포멧
    [Serializable]
    public class MediaServerCameraMapping
    {
        /// <summary>
        /// Mapping of one camera to its alarm inputs and outputs, in both numeric and Uuid form.
        /// </summary>
        public uint m_nCameraUID = 0;                   //카메라 아이디
        public Guid m_CameraUuid;
        /// <summary>
        /// Entries of 0 are placeholders; read only the nonzero IDs.
        /// </summary>
        public List<uint> m_lstAlarmInUID = new List<uint>();    //카메라에 맵핑된 입력 알람 아이디(0이 아닌 것으로 읽으면 됨)
        public List<uint> m_lstAlarmOutUID = new List<uint>();   //카메라에 맵핑된 출력 알람 아이디

        public List<Guid> m_lstAlarmInUuid = new List<Guid>();    //Media Gateway Uuid
        public List<Guid> m_lstAlarmOutUuid = new List<Guid>();   //Media Gateway Uuid
        /// <summary>
        /// Shallow copy; all four lists are shared with the original.
        /// </summary>
        public MediaServerCameraMapping Copy()
        {
            return (MediaServerCameraMapping)this.MemberwiseClone();
        }
    }
}
