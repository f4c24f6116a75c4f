/*
 * Describes a camera channel. Installation, lens, PTZ capability, media, shortcut and privacy mask
 * settings are public JSON fields, and a map ties each profile size to a profile token. The
 * constructor seeds that map with five sizes, and GetVideoProfile and SetVideoProfile read and
 * write it. Network info and setup URI are declared here as properties over inherited fields,
 * because BaseChannel does not expose them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using CommonLib.Json;
using CommonLib.Control;
using CommonLib.Channels.Entities;

namespace CommonLib.Channels
{
    [Serializable]
    public class Camera : BaseChannel
    {
        #region member variable

        [MessageDistributor(MessageType.LinkInformation)]
        [JsonProperty("Covert")]
        public bool m_bCovert = false;

        [MessageDistributor(MessageType.LinkInformation)]
        [JsonProperty("Angle")]
        public float m_fAngle = 0;

        [MessageDistributor(MessageType.LinkInformation)]
        [JsonProperty("InstallType")]
        public PTZ_INSTALL_TYPE m_nInstType;

        [MessageDistributor(MessageType.LinkInformation)]
        [JsonProperty("LensType ")]
        public uint m_nLensType = 0;

        [MessageDistributor(MessageType.Attribute)]
        [JsonProperty("PtzCap")]
        public PTZ_CAP_TYPE m_nPtzCap;

        /// <summary>
        /// Each profile size maps to its profile token. A token of 0 is what the constructor stores
        /// for every seeded size.
        /// </summary>
        [MessageDistributor(MessageType.LinkInformation)]
        [JsonProperty("ProfileList")]
        public Dictionary<PROFILE_TYPE, ushort> m_lstProfile = new Dictionary<PROFILE_TYPE, ushort>();

        [MessageDistributor(MessageType.LinkInformation)]
        [JsonProperty("MediaProtocol")]
        public MEDIA_PROTOCOL_TYPE m_nPtclType = MEDIA_PROTOCOL_TYPE.MULTICAST;

        [MessageDistributor(MessageType.LinkInformation)]
        [JsonProperty("VideoOn")]
        public bool m_bVideoOn = true;

        [MessageDistributor(MessageType.LinkInformation)]
        [JsonProperty("AudioOn")]
        public bool m_bAudioOn = true;

        [MessageDistributor(MessageType.LinkInformation)]
        [JsonProperty("ShortCut")]
        public string m_strShortCut = "";

        [MessageDistributor(MessageType.LinkInformation)]
        [JsonProperty("MaskList")]
        public List<MaskRect> m_ltMask = new List<MaskRect>();

        #endregion

        public Camera(System.Guid uuid, System.Guid parent_uuid)
            : base(uuid, parent_uuid, CHANNEL_TYPE.CAMERA)
        {
            // Profile 초기화
            if (m_lstProfile == null)
            {
                m_lstProfile = new Dictionary<PROFILE_TYPE, ushort>();
            }

            // Dictionary.Add throws on a key already present. These five sizes are distinct, so a
            // fresh camera holds one entry for each, all at token 0.
            m_lstProfile.Add(PROFILE_TYPE.LARGE, 0);
            m_lstProfile.Add(PROFILE_TYPE.MEDIUM, 0);
            m_lstProfile.Add(PROFILE_TYPE.SMALL, 0);
            m_lstProfile.Add(PROFILE_TYPE.XSMALL, 0);
            m_lstProfile.Add(PROFILE_TYPE.XXSMALL, 0);
        }


        #region public method

        public ushort GetVideoProfile(PROFILE_TYPE type)
        {
            ushort value = 0;

            // A size missing from the map also returns 0, so a caller cannot tell an absent
            // profile from one whose token is 0.
            if (m_lstProfile.TryGetValue(type, out value))
            {
                return value;
            }

            return 0;
        }

        /// <summary>
        /// Profile Token을 설정합니다. 해당 Profile이 없다면 Profile을 추가합니다.
        /// </summary>
        /// <param name="type">Profile Type</param>
        /// <param name="nProfile">Profile Token</param>
        public void SetVideoProfile(PROFILE_TYPE type, ushort nProfile)
        {
            // Works as an upsert: it overwrites the token of a known size or adds a new entry, so
            // it never throws on an existing key.
            if (m_lstProfile.ContainsKey(type))
                m_lstProfile[type] = nProfile;
            else
                m_lstProfile.Add(type, nProfile);
        }

        #endregion


        #region JsonProperty로 사용(상속하는곳에 같은 이름으로 사용)

        /// <summary>
        /// Wraps the same inherited field that BaseComponent exposes under this JSON name, so the
        /// serialized shape matches the components.
        /// </summary>
        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("NetworkInfo")]
        public NetworkInfo NetInfo
        {
            get { return m_NetworkInfo; }
            set { m_NetworkInfo = value; }
        }

        [MessageDistributor(MessageType.SetupUri)]
        [JsonProperty("SetupURI")]
        public string SetupURI
        {
            get { return m_strSetupURI; }
            set { m_strSetupURI = value; }
        }

        #endregion
    }
}
