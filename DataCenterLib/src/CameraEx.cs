using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;

using Newtonsoft.Json;

namespace DataCenterLib
{
    /// <summary>
    /// The media gateway's camera: a Camera that also keeps the video profiles the device reports.
    /// </summary>
    public class CameraEx : Camera
    {
        private List<VideoProfileInfo> m_lstVideoProfileInfo = new List<VideoProfileInfo>();

        /// <summary>
        /// Takes every value of the camera; the collections are copied, not shared.
        /// </summary>
        public CameraEx(Camera camera)
            : base(camera.Uuid, camera.ParentUuid)
        {
            for (Type type = typeof(Camera); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    field.SetValue(this, field.GetValue(camera));
            }

            m_lstProfile = new Dictionary<PROFILE_TYPE, ushort>(camera.m_lstProfile);
            m_lstEntity = new Dictionary<Guid, ENTITY_TYPE>(camera.m_lstEntity);
            m_ltMask = new List<MaskRect>(camera.m_ltMask);
            m_lstTempParam = new Dictionary<string, string>(camera.m_lstTempParam);
            NetInfo = camera.NetInfo.Copy();
        }

        public VideoProfileInfo GetVideoProfileInfo(uint nProfile)
        {
            lock (m_lstVideoProfileInfo)
            {
                return m_lstVideoProfileInfo.Find(info => info.m_nProfile == nProfile);
            }
        }

        /// <summary>
        /// Replaces the profile of that number, or adds it.
        /// </summary>
        public void SetVideoProfileInfo(uint nProfile, VideoProfileInfo info)
        {
            lock (m_lstVideoProfileInfo)
            {
                int nIndex = m_lstVideoProfileInfo.FindIndex(v => v.m_nProfile == nProfile);
                if (nIndex < 0)
                    m_lstVideoProfileInfo.Add(info);
                else
                    m_lstVideoProfileInfo[nIndex] = info;
            }
        }

        public List<VideoProfileInfo> GetAllVideoProfileInfos()
        {
            lock (m_lstVideoProfileInfo)
            {
                return new List<VideoProfileInfo>(m_lstVideoProfileInfo);
            }
        }

        public void ReplaceVideoProfileInfos(List<VideoProfileInfo> lstProfile)
        {
            bool bUpdated;
            ReplaceVideoProfileInfos(lstProfile, out bUpdated);
        }

        /// <summary>
        /// bUpdated tells whether any value of the list differs from the one kept.
        /// </summary>
        public void ReplaceVideoProfileInfos(List<VideoProfileInfo> lstProfile, out bool bUpdated)
        {
            lock (m_lstVideoProfileInfo)
            {
                bUpdated = JsonConvert.SerializeObject(m_lstVideoProfileInfo) != JsonConvert.SerializeObject(lstProfile);
                m_lstVideoProfileInfo = new List<VideoProfileInfo>(lstProfile);
            }
        }

        /// <summary>
        /// The first profile the device has set up itself, that is, one not marked DEFAULT; null if none.
        /// </summary>
        public VideoProfileInfo GetActivateVideoProfileInfo()
        {
            lock (m_lstVideoProfileInfo)
            {
                return m_lstVideoProfileInfo.Find(info => (info.CapabilityEx & (ulong)ENTITY_CAPABILITY.DEFAULT) == 0);
            }
        }

        public int GetProfileCount()
        {
            lock (m_lstVideoProfileInfo)
            {
                return m_lstVideoProfileInfo.Count;
            }
        }

        /// <summary>
        /// The highest profile number, 0 when the camera reports none.
        /// </summary>
        public uint GetLastProfileIndex()
        {
            lock (m_lstVideoProfileInfo)
            {
                return m_lstVideoProfileInfo.Count == 0 ? 0 : m_lstVideoProfileInfo.Max(info => info.m_nProfile);
            }
        }
    }
}
