using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;

namespace DllSystemMan
{
    /// <summary>
    /// Every MediaAgent of the gateway, by its agent media ID. Callers lock the center itself when a
    /// lookup and a change must be one step.
    /// </summary>
    class MediaAgentCenter
    {
        public Dictionary<uint, MediaAgent> m_dicMediaAgentMid = new Dictionary<uint, MediaAgent>();

        /// <summary>
        /// Registers the agent under its m_nAgentMID. A second agent with the same ID replaces the
        /// first rather than throwing.
        /// </summary>
        public void Add(MediaAgent mediaAgent)
        {
            lock (m_dicMediaAgentMid)
            {
                m_dicMediaAgentMid[mediaAgent.m_nAgentMID] = mediaAgent;
            }
        }

        /// <summary>
        /// Removing an ID that is not present does nothing.
        /// </summary>
        public void Del(uint nAgentMID)
        {
            lock (m_dicMediaAgentMid)
            {
                m_dicMediaAgentMid.Remove(nAgentMID);
            }
        }

        /// <summary>
        /// Returns a snapshot taken under the lock. The filters below run on it outside the lock,
        /// so they do not see agents added or removed afterwards.
        /// </summary>
        public List<MediaAgent> GetMediaAgentAll()
        {
            lock (m_dicMediaAgentMid)
            {
                return m_dicMediaAgentMid.Values.ToList();
            }
        }

        /// <summary>
        /// Returns null when no agent has that ID.
        /// </summary>
        public MediaAgent GetMediaAgent(uint nAgentMID)
        {
            MediaAgent mediaAgent;
            lock (m_dicMediaAgentMid)
            {
                return m_dicMediaAgentMid.TryGetValue(nAgentMID, out mediaAgent) ? mediaAgent : null;
            }
        }

        public List<MediaAgent> GetMediaAgent(Guid camUuid, STREAM_TYPE nStreamType, MEDIA_PROTOCOL_TYPE nPtclType)
        {
            // Returns an empty list, never null, when nothing matches camera, stream type and
            // protocol.
            return GetMediaAgentAll().FindAll(agent => agent.m_CamUuid == camUuid && agent.m_nStreamType == nStreamType && agent.m_nPtclType == nPtclType);
        }

        public MediaAgent GetMediaAgent(Guid camUuid, uint nVideoProfile, STREAM_TYPE nStreamType, MEDIA_PROTOCOL_TYPE nPtclType)
        {
            // Returns the first match in the snapshot, or null. Agents differing only in profile
            // are told apart here.
            return GetMediaAgent(camUuid, nStreamType, nPtclType).Find(agent => agent.m_nVideoProfile == nVideoProfile);
        }

        /// <summary>
        /// The agent of that stream that already serves the session.
        /// </summary>
        public MediaAgent GetMediaAgent(Guid camUuid, uint nVideoProfile, STREAM_TYPE nStreamType, MEDIA_PROTOCOL_TYPE nPtclType, uint nSessID)
        {
            // The agent must match the profile and already hold at least one token for nSessID.
            return GetMediaAgent(camUuid, nStreamType, nPtclType).Find(agent => agent.m_nVideoProfile == nVideoProfile && agent.GetMediaTokenBySessID(nSessID).Count > 0);
        }

        /// <summary>
        /// The agent holding the token of that media ID.
        /// </summary>
        public MediaAgent GetMediaAgentTokenMid(uint nMediaID)
        {
            // Scans every agent, so the cost grows with the agent count. Returns null when no
            // agent holds a token for nMediaID.
            return GetMediaAgentAll().Find(agent => agent.GetMediaToken(nMediaID) != null);
        }

        public List<MediaAgent> GetMediaAgentDevUuid(Guid deviceUuid)
        {
            return GetMediaAgentAll().FindAll(agent => agent.m_DeviceUuid == deviceUuid);
        }

        public List<MediaAgent> GetMediaAgentCamUuid(Guid cameraUuid)
        {
            return GetMediaAgentAll().FindAll(agent => agent.m_CamUuid == cameraUuid);
        }
    }
}
