/*
 * Command that controls audio talk, carrying a codec, a control action that defaults to TALK_STOP,
 * a parameter and a list of talk targets. Each target names a camera by GUID, with its profile,
 * media ID and an optional parent device GUID. The two AddTalkEntry overloads build a target and
 * append it to the list. The list and each entry's fields are tagged for command JSON.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using CommonLib.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class MediaTalkCtrl : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("CodecType")]
        public CODEC_TYPE       m_nCodec;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Control")]
        public MEDIA_CONTROL    m_nControl = MEDIA_CONTROL.TALK_STOP;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Parameter")]
        public UInt32           m_nParam;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("EntryList")]
        public List<TalkEntry>  m_lstEntry = new List<TalkEntry>();

        /// <summary>
        /// Raw frame bytes; this field is untagged, so it never appears in the command's filtered
        /// JSON form.
        /// </summary>
        public byte[]           m_btFrameData;

        public MediaTalkCtrl()
        {
        }

        /// <summary>
        /// Overload for a camera with no parent device: the parent GUID is set to Guid.Empty.
        /// </summary>
        public void AddTalkEntry(Guid cam_uuid, UInt32 nProfile, UInt32 nMediaID)
        {
            TalkEntry I = new TalkEntry(cam_uuid, nProfile, nMediaID, Guid.Empty);
            m_lstEntry.Add(I);
        }

        public void AddTalkEntry(Guid cam_uuid, UInt32 nProfile, UInt32 nMediaID, Guid device_uuid)
        {
            TalkEntry I = new TalkEntry(cam_uuid, nProfile, nMediaID, device_uuid);
            m_lstEntry.Add(I);
        }

        public class TalkEntry
        {
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Profile")]
            public UInt32       m_nProfile;
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("MediaID")]
            public UInt32       m_nMediaID;

            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Uuid")]
            public Guid         m_Uuid;
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("ParentUuid")]
            public Guid         m_ParentUuid;

            public TalkEntry(Guid cam_uuid, UInt32 nProfile, UInt32 nMediaID, Guid device_uuid)
            {
                m_Uuid = cam_uuid;
                m_nProfile = nProfile;
                m_nMediaID = nMediaID;
                m_ParentUuid = device_uuid;
            }
        }

    }
}
