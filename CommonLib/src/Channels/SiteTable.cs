/*
 * Keeps a flat table from uuid to ChannelNode and builds a tree by linking each node into its
 * parent's child list. AddNode first detaches any node with the same uuid, then creates a node and
 * attaches it under its parent if that parent is already in the table. A SITE node adopts every
 * node whose parent uuid matches, while any other node inherits the children of the node it
 * replaced. DeleteNode removes a whole subtree. Every operation locks the table, and nested calls
 * to GetNode and List lock it again on the same thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json;
using CommonLib.Json;

namespace CommonLib.Channels
{
    public class SiteTable : BaseObj
    {
        #region member variable

        /// <summary>
        /// The tree is held only through the m_lstChild lists. The table itself is flat, with one
        /// entry per uuid.
        /// </summary>
        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("ChannelTable")]
        private Dictionary<System.Guid, ChannelNode> m_lstChannelTable = new Dictionary<System.Guid, ChannelNode>();

        #endregion

        public SiteTable(System.Guid uuid, System.Guid parentUuid)
        {
            m_Uuid = uuid;
            m_ParentUuid = parentUuid;
        }

        ~SiteTable()
        {
        }

        #region public method

        public void Dispose()
        {
        }

        public void AddNode(BaseUnit channel)
        {
            try
            {
                lock (m_lstChannelTable)
                {
                    // Re-adding a uuid replaces the node and keeps its descendants.
                    ChannelNode oldNode = DetachNode(channel.Uuid);

                    ChannelNode cn = new ChannelNode();

                    cn.m_LParentUuid = channel.ParentUuid;
                    cn.m_Uuid = channel.Uuid;
                    cn.m_nOrder = channel.Order;
                    cn.m_nChannelType = channel.ChannelType;

                    // Parent 노드의 List에 추가
                    ChannelNode parentNode = GetNode(cn.m_LParentUuid);
                    // A parent missing from the table leaves the node unlinked. If that parent is
                    // added later as a non-site node, it will not find this child.
                    if (parentNode != null)
                    {
                        parentNode.m_lstChild.Add(cn);
                    }

                    // site는 하위 노드 검색(SWAP에서 사용)
                    if (channel.ChannelType == CHANNEL_TYPE.SITE)
                    {
                        List<ChannelNode> lstChild = GetChildNodes(cn.m_Uuid);

                        cn.m_lstChild.AddRange(lstChild);
                    }
                    else if (oldNode != null)
                    {
                        // Example: re-adding camera C under a new parent P2 removes C from its old
                        // parent's list, links the new C under P2, and copies the old C's
                        // children. Those children keep C's uuid as their parent uuid.
                        cn.m_lstChild.AddRange(oldNode.m_lstChild);
                    }

                    m_lstChannelTable.Add(channel.Uuid, cn);
                }
            }
            catch (Exception e)
            {
                // Any exception is only traced, so a failed add leaves the table as it stood at
                // that point. The node may already be detached.
                Trace.WriteLine(string.Format("[EXCEPTION] AssignedChannelTable.AddNode(uuid({0})) : {1}", channel.Uuid.ToString(), e.Message));
            }
        }

        /// <summary>
        /// Same steps as the BaseUnit overload, but the node's fields come straight from the
        /// parameters.
        /// </summary>
        public void AddNode(System.Guid guid, System.Guid parentGuid, ulong order, CHANNEL_TYPE type)
        {
            try
            {
                lock (m_lstChannelTable)
                {
                    ChannelNode oldNode = DetachNode(guid);

                    ChannelNode cn = new ChannelNode();

                    cn.m_LParentUuid = parentGuid;
                    cn.m_Uuid = guid;
                    cn.m_nOrder = order;
                    cn.m_nChannelType = type;

                    // Parent 노드의 List에 추가
                    ChannelNode parentNode = GetNode(cn.m_LParentUuid);
                    if (parentNode != null)
                    {
                        parentNode.m_lstChild.Add(cn);
                    }

                    // site는 하위 노드 검색(SWAP에서 사용)
                    if (type == CHANNEL_TYPE.SITE)
                    {
                        List<ChannelNode> lstChild = GetChildNodes(cn.m_Uuid);

                        cn.m_lstChild.AddRange(lstChild);
                    }
                    else if (oldNode != null)
                    {
                        cn.m_lstChild.AddRange(oldNode.m_lstChild);
                    }

                    m_lstChannelTable.Add(guid, cn);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("[EXCEPTION] AssignedChannelTable.AddNode(uuid({0})) : {1}", guid.ToString(), e.Message));
            }
        }

        /// <summary>
        /// Takes a node out of the table and out of its parent's child list, and returns it (null
        /// when the uuid is not in the table). Its own child list is left as it is.
        /// </summary>
        private ChannelNode DetachNode(System.Guid uuid)
        {
            ChannelNode oldNode = GetNode(uuid);
            if (oldNode != null)
            {
                ChannelNode oldParent = GetNode(oldNode.m_LParentUuid);
                if (oldParent != null)
                    oldParent.m_lstChild.Remove(oldNode);
                m_lstChannelTable.Remove(uuid);
            }
            return oldNode;
        }

        public void DeleteNode(System.Guid uuid)
        {
            // Removes the node from its parent's list, then recursively deletes each child before
            // dropping the node itself. An unknown uuid returns without any change.
            try
            {
                lock (m_lstChannelTable)
                {
                    ChannelNode channel = GetNode(uuid);
                    if (channel == null)
                        return;

                    ChannelNode parentNode = GetNode(channel.m_LParentUuid);
                    if (parentNode != null)
                        parentNode.m_lstChild.Remove(channel);

                    // 하위 Site를 삭제
                    foreach (ChannelNode cn in (new List<ChannelNode>(channel.m_lstChild)))
                        DeleteNode(cn.m_Uuid);

                    m_lstChannelTable.Remove(uuid);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("[EXCEPTION] AssignedChannelTable.DeleteNode(uuid({0})) : {1}", uuid.ToString(), e.Message));
            }
        }

        /// <summary>
        /// Returns null for a uuid that is not in the table, and also after an exception.
        /// </summary>
        public ChannelNode GetNode(System.Guid uuid)
        {
            ChannelNode returnValue = null;

            try
            {
                lock (m_lstChannelTable)
                {
                    m_lstChannelTable.TryGetValue(uuid, out returnValue);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("[EXCEPTION] AssignedChannelTable.GetNode(uuid({0})) : {1}", uuid.ToString(), e.Message));
                return null;
            }

            return returnValue;
        }

        public List<ChannelNode> GetChildNodes(System.Guid uuid)
        {
            // Linear scan over a snapshot of all nodes, matched by parent uuid. The snapshot is
            // taken under the table lock.
            return this.List.FindAll(c => c.m_LParentUuid == uuid);
        }

        #endregion

        #region Inner Class

        /// <summary>
        /// One tree node: its uuid, its parent's uuid, its order, its channel type and its direct
        /// children. The child list holds shared references to other nodes in the table.
        /// </summary>
        public class ChannelNode
        {
            public System.Guid m_LParentUuid = System.Guid.Empty;
            public System.Guid m_Uuid = System.Guid.Empty;
            public ulong m_nOrder = 0;
            public CHANNEL_TYPE m_nChannelType;
            public List<ChannelNode> m_lstChild = new List<ChannelNode>();

            public ChannelNode() { }

            public ChannelNode(System.Guid guid, System.Guid parentGuid)
            {
                m_Uuid = guid;
                m_LParentUuid = parentGuid;
            }
        }

        #endregion

        #region public member
        /// <summary>
        /// Returns a new list on each call, but the nodes in it are the same objects the table
        /// holds.
        /// </summary>
        public List<ChannelNode> List
        {
            get
            {
                lock (m_lstChannelTable)
                {
                    return m_lstChannelTable.Select((kv) => { return kv.Value; }).ToList();
                }
            }
        }
        #endregion
    }
}
