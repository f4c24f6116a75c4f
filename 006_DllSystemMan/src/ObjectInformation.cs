/*
 * Tracks each device's authority agents and the stream tokens each agent holds, so a stream
 * request can be accepted or refused. DeviceAuthStatus keeps agents in a dictionary keyed by each
 * agent's m_Uuid, and every access locks that dictionary. Each AuthAgent keeps its own token list
 * under a separate lock. AddToken runs CheckValidation before adding a token built from the
 * request's first SearchAuthority. A token is identified by parent uuid, stream type and
 * requesting manager type together, and lookup and deletion match on all three.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Control;

using System.Diagnostics;
using CommonMessageForms;
using System.Net.NetworkInformation;

namespace DllSystemMan
{
    internal class DeviceAuthStatus
    {
        /// <summary>
        /// Keyed by each agent's m_Uuid; the dictionary is also the lock object for every method
        /// below.
        /// </summary>
        protected Dictionary<Guid, AuthAgent> m_lstAgent = new Dictionary<Guid, AuthAgent>();

        public DeviceAuthStatus()
        {
        }

        ~DeviceAuthStatus()
        {
            ClearAllAuthAgent();
        }

        public void AddAuthAgent(AuthAgent agent)
        {
            try
            {
                // An agent with an empty uuid is silently ignored; a null agent throws here, and
                // the catch below only traces the message.
                if (agent.m_Uuid == Guid.Empty) return;

                lock (m_lstAgent)
                {
                    // Removing first means re-adding an existing uuid replaces the stored agent
                    // instead of making Dictionary.Add throw a duplicate-key exception.
                    if (m_lstAgent.ContainsKey(agent.m_Uuid))
                    {
                        m_lstAgent.Remove(agent.m_Uuid);
                    }

                    m_lstAgent.Add(agent.m_Uuid, agent);
                }
            }
            catch(Exception ex)
            {
                Trace.WriteLine("[EXCEPTION] AuthProvider.AddAuthAgent : " + ex.Message);
            }
        }

        public AuthAgent GetAuthAgent(Guid uuid)
        {
            // Stays null when the uuid is absent, so callers must check for null.
            AuthAgent outAgent = null;

            try
            {
                lock (m_lstAgent)
                {
                    m_lstAgent.TryGetValue(uuid, out outAgent);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("[EXCEPTION] AuthProvider.GetAuthAgent : " + ex.Message);
            }

            return outAgent;
        }

        public void DeleteAuthAgent(Guid uuid)
        {
            try
            {
                lock (m_lstAgent)
                {
                    if (m_lstAgent.ContainsKey(uuid))
                    {
                        m_lstAgent.Remove(uuid);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("[EXCEPTION] AuthProvider.DeleteAuthAgent : " + ex.Message);
            }
        }

        public void ClearAllAuthAgent()
        {
            lock (m_lstAgent)
            {
                m_lstAgent.Clear();
            }
        }

        public int GetAgentCountPerMediaGateway(Guid mg_uuid)
        {
            try
            {
                lock (m_lstAgent)
                {
                    // Counts agents whose media gateway uuid matches; for example, agents on
                    // gateways G, G and H give 2 for G. Any exception yields 0.
                    var result = m_lstAgent.Where(n =>
                    {
                        return n.Value.m_MgUuid == mg_uuid;
                    }).ToList();

                    if (result == null) return 0;
                    return result.Count;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("[EXCEPTION] ObjectStatus.GetAgentCountPerMediaGateway : " + ex.Message);
                return 0;
            }
        }
    }

    /// <summary>
    /// One device's authority state plus the stream tokens granted to it.
    /// </summary>
    internal class AuthAgent
    {
        /// <summary>
        /// The states Authority holds: none, search requested (NetAckArg values), then allowed.
        /// </summary>
        public enum Status
        {
            NONE = NetAckArg.NET_AUTH_NONE,
            REQUESTED = NetAckArg.NET_AUTH_READY_SEARCH,
            /// <summary>
            /// Takes the next integer after NET_AUTH_READY_SEARCH.
            /// </summary>
            ALLOWED,
        }

        public class AuthToken
        {
            public STREAM_TYPE m_nStreamType;
            public MAN_TYPE m_nReqMan;
            public Guid m_ParentUuid = Guid.Empty;
            public RequestObj m_ReqObj;

            /// <summary>
            /// Parent uuid and stream type are copied only when the first data item's exact runtime
            /// type is SearchAuthority; an empty list or any other type leaves them at their
            /// defaults.
            /// </summary>
            public AuthToken(ref RequestObj ReqObj)
            {
                if (ReqObj.m_lstData.Count > 0 && ReqObj.m_lstData[0].GetType() == typeof(SearchAuthority))
                {
                    m_ParentUuid = ((SearchAuthority)ReqObj.m_lstData[0]).ParentUuid;
                    m_nStreamType = ((SearchAuthority)ReqObj.m_lstData[0]).m_nStreamType;
                }
                m_nReqMan = ReqObj.PeekLastManType();
                m_ReqObj = ReqObj;
            }
        }

        private bool m_bAsyncPlayback;

        /// <summary>
        /// A NetAckArg authority value stored as an int; setting it through Authority also stamps
        /// m_nTick.
        /// </summary>
        private int m_nAuthority;
        private uint m_nTick;
        public Guid m_MgUuid = Guid.Empty;
        public Guid m_Uuid = Guid.Empty;
        private List<AuthToken> m_lstToken = new List<AuthToken>();

        public AuthAgent(Guid uuid, Guid mg_uuid, bool bAsyncPlayback)
        {
            m_Uuid = uuid;
            m_MgUuid = mg_uuid;
            m_bAsyncPlayback = bAsyncPlayback;
        }

        /// <summary>
        /// Returns RET_SUCCESS or a NetAckArg error code. AddToken already holds this lock when it
        /// calls here; C# locks are reentrant, so this does not deadlock.
        /// </summary>
        private int CheckValidation(Guid parent_uuid, STREAM_TYPE nStreamType, MAN_TYPE nReqMan)
        {
            lock (m_lstToken)
            {
                foreach (var item in m_lstToken)
                {
                    // An exact duplicate is rejected, with an error code that depends on whether
                    // this agent is in the search-ready authority state.
                    if (item.m_ParentUuid == parent_uuid && item.m_nStreamType == nStreamType && item.m_nReqMan == nReqMan)
                    {
                        if (m_nAuthority == (int)NetAckArg.NET_AUTH_READY_SEARCH)
                            return (int)NetAckArg.RET_ERR_SAME_SEARCH_AUTHORITY;
                        else
                            return (int)NetAckArg.RET_ERR_SAME_STREAM_AUTHORITY;
                    }
                }

                // With async playback, the normal and door recording stream types skip the check
                // below, so several managers may share them.
                if (m_bAsyncPlayback && 
                    (nStreamType == STREAM_TYPE.STREAM_NOMALREC || nStreamType == STREAM_TYPE.STREAM_DOORREC))
                    return (int)NetAckArg.RET_SUCCESS;
                
                //같은 스트림일 경우 다른 권한 사용 불가능
                foreach (var item in m_lstToken)
                {
                    // Example: a token holds stream X for manager A; a non-async request for
                    // stream X from manager B fails here with RET_ERR_ANOTHER_MAN_CANT_USE, while
                    // the same request from A was already caught as a duplicate above.
                    if (item.m_nStreamType == nStreamType && item.m_nReqMan != nReqMan)
                        return (int)NetAckArg.RET_ERR_ANOTHER_MAN_CANT_USE;
                }
            }

            return (int)NetAckArg.RET_SUCCESS;
        }

        public int AddToken(ref RequestObj ReqObj)
        {
            // Assumes the first data item is a SearchAuthority; an empty list or another type
            // throws out of this method uncaught.
            SearchAuthority auth = (SearchAuthority)ReqObj.m_lstData[0];
            int ret = (int)NetAckArg.RET_SUCCESS;
            lock (m_lstToken)
            {
                // A failed check returns its error code unchanged and adds nothing.
                if ((ret = CheckValidation(auth.ParentUuid, auth.m_nStreamType, ReqObj.PeekLastManType())) != (int)NetAckArg.RET_SUCCESS)
                    return ret;
                
                var token = GetToken(auth.ParentUuid, auth.m_nStreamType, ReqObj.PeekLastManType());
                if (token == null)
                {
                    token = new AuthToken(ref ReqObj);
                    m_lstToken.Add(token);
                }
                else
                {
                    token.m_ParentUuid = auth.ParentUuid;
                    token.m_nReqMan = ReqObj.PeekLastManType();
                }
            }

            return (int)NetAckArg.RET_SUCCESS;
        }

        public int DeleteToken(Guid parent_uuid, STREAM_TYPE nStreamType, MAN_TYPE nReqMan)
        {
            lock (m_lstToken)
            {
                foreach (var item in m_lstToken)
                {
                    if (item.m_ParentUuid == parent_uuid && item.m_nStreamType == nStreamType && item.m_nReqMan == nReqMan)
                    {
                        // Returning right after Remove matters, because continuing the foreach
                        // over a changed list would throw InvalidOperationException. Only the
                        // first match is removed.
                        m_lstToken.Remove(item);
                        return (int)NetAckArg.RET_SUCCESS;
                    }
                }
            }

            // No token matched all three keys.
            return (int)NetAckArg.RET_ERROR;
        }

        public int DeleteAllToken()
        {
            lock (m_lstToken)
            {
                // Writes the field directly, so m_nTick keeps the time of the last Authority
                // assignment.
                m_nAuthority = (int)NetAckArg.NET_AUTH_NONE;
                m_lstToken.Clear();
            }

            return (int)NetAckArg.RET_SUCCESS;
        }

        public List<AuthToken> GetTokenList()
        {
            List<AuthToken> lstToken = null;

            lock (m_lstToken)
            {
                // Returns a copy so callers can iterate without the lock; the AuthToken objects
                // themselves are shared, not copied.
                lstToken = m_lstToken.ToList();
            }

            return lstToken;
        }

        public AuthToken GetToken(Guid parent_uuid, STREAM_TYPE nStreamType, MAN_TYPE nReqMan)
        {
            lock (m_lstToken)
            {
                foreach (var item in m_lstToken)
                {
                    if (item.m_ParentUuid == parent_uuid && item.m_nStreamType == nStreamType && item.m_nReqMan == nReqMan)
                        return item;
                }
            }

            return null;
        }

        public int GetTokenCount()
        {
            lock (m_lstToken)
            {
                return m_lstToken.Count;
            }
        }

        public uint Tick
        {
            get { return this.m_nTick; }
        }

        public int Authority
        {
            get { return this.m_nAuthority; }
            set
            {
                // Each assignment records the current Win32API.GetTickCount() value, read back
                // through Tick.
                this.m_nTick = Win32API.GetTickCount();
                this.m_nAuthority = value;
            }
        }

        public bool AsyncPlayback
        {
            get { return this.m_bAsyncPlayback; }
        }
    }
}
