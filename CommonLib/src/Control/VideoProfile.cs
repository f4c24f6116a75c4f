/*
 * Describes video profiles. VideoProfile bundles a list of UUIDs with a list of VideoProfileInfo
 * entries. Each VideoProfileInfo holds one profile's caps, codec, fisheye and PTZ settings, camera
 * UUID, video info and fisheye submenu list. The capability bits live in one protected field
 * exposed through two properties. Copy deep-copies the nested video info and submenu list, so the
 * result can be edited without changing the source.
 */
using System;
using System.Collections.Generic;
using CommonLib.Channels.Entities;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class VideoProfile : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("UuidList")]
        public List<Guid> m_lstUuid = new List<Guid>();

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ProfileInfoList")]
        public List<VideoProfileInfo> m_lstProfile = new List<VideoProfileInfo>();
    }

    [Serializable]
    public class VideoProfileInfo : BaseObj
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Profile")]
        public uint m_nProfile;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ResolutionCap")]
        public uint m_nResolutionCap;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("FrameRateCap")]
        public uint m_nFrameRateCap;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("QualityCap")]
        public uint m_nQualityCap;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("VideoCodec")]
        public CODEC_TYPE m_nVideoCodec;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("FishEyeLensType")]
        public FISHEYE_LENS_TYPE m_nFisheyeLensType;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("PtzInstallType")]
        public PTZ_INSTALL_TYPE m_nInstType;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("CamearViewMode")]
        public CAMERA_VIEW_MODE m_nCameraViewMode;

        public string m_strOID;
        
        
        

        /// <summary>
        /// Backing store for both Capability and CapabilityEx, so writing through either changes
        /// what the other returns.
        /// </summary>
        protected ulong m_nCapability;

        /// <summary>
        /// Starts from a member-wise clone, then replaces the video info and each fisheye submenu
        /// with their own copies. It throws if m_VideoGetInfo or the submenu list is null, or if
        /// the list holds a null entry.
        /// </summary>
        public VideoProfileInfo Copy()
        {
            var item = (VideoProfileInfo) MemberwiseClone();

            item.m_VideoGetInfo = m_VideoGetInfo.Copy();

            var temp = new List<FishEyeSubMenu>();

            foreach (var fish in m_lstFishEyeSubMemu)
            {
                temp.Add(fish.Copy());
            }

            item.m_lstFishEyeSubMemu = temp;

            return item;

        }

        /// <summary>
        /// Typed view of the bits: reading casts the stored ulong to ENTITY_CAPABILITY and writing
        /// casts back, so a value set here reads back through CapabilityEx as its number.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        public ENTITY_CAPABILITY Capability
        {
            get { return (ENTITY_CAPABILITY)m_nCapability; }
            set { m_nCapability = (ulong)value; }
        }

        /// <summary>
        /// Raw numeric view with no cast. For example, setting 5 makes Capability read as
        /// (ENTITY_CAPABILITY)5, even if no named member has that value.
        /// </summary>
        [MessageDistributor(MessageType.Attribute)]
        public ulong CapabilityEx
        {
            get { return m_nCapability; }
            set { m_nCapability = value; }
        }

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("CamUuid")]
        public Guid m_nCamUuid = Guid.Empty;

        /// <summary>
        /// Built on construction, so Copy can call its Copy unless something later assigns null.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("VideoInfo")]
        public VideoInfo m_VideoGetInfo = new VideoInfo();

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("FisEyeSubMenuList")]
        public List<FishEyeSubMenu> m_lstFishEyeSubMemu = new List<FishEyeSubMenu>();
    }
}
