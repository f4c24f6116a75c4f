/*
 * Keeps screen layout nodes in a uuid-keyed dictionary and also links each node into its parent's
 * child list. Every public method locks that same dictionary, and because locks are reentrant,
 * AddNode and DeleteNode can call GetNode, GetChildNodes and themselves while holding it. Errors
 * in adding, deleting and lookup are caught and written to Trace instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json;
using CommonLib.Json;

namespace CommonLib.Channels
{
    /// <summary>
    /// A tree of screen layouts keyed by uuid, kept the same way as SiteTable.
    /// </summary>
    public class LayoutTable : BaseObj
    {
        #region member variable

        /// <summary>
        /// Private, but the JsonProperty attribute makes Newtonsoft serialize it under the name
        /// LayoutTable.
        /// </summary>
        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("LayoutTable")]
        private Dictionary<System.Guid, LayoutNode> m_lstLayoutTable = new Dictionary<System.Guid, LayoutNode>();

        #endregion

        public LayoutTable(System.Guid uuid, System.Guid parentUuid)
        {
            m_Uuid = uuid;
            m_ParentUuid = parentUuid;
        }

        ~LayoutTable()
        {
        }

        #region public method

        public void Dispose()
        {
        }

        /// <summary>
        /// Unlike SiteTable, this always adopts existing nodes whose parent uuid is this guid, so
        /// the links come out the same in any insertion order.
        /// </summary>
        public void AddNode(System.Guid guid, System.Guid parentGuid, SCREEN_MODE screenMode)
        {
            try
            {
                lock (m_lstLayoutTable)
                {
                    // Replacing a uuid keeps its subtree, which is adopted again below.
                    LayoutNode oldNode = GetNode(guid);
                    if (oldNode != null)
                    {
                        LayoutNode oldParent = GetNode(oldNode.m_parentUuid);
                        if (oldParent != null)
                            oldParent.m_lstChild.Remove(oldNode);
                        // The old entry must leave the table here, or the Add at the end would
                        // throw on the duplicate key.
                        m_lstLayoutTable.Remove(guid);
                    }

                    LayoutNode ln = new LayoutNode();

                    ln.m_parentUuid = parentGuid;
                    ln.m_Uuid = guid;
                    ln.m_nScreenMode = screenMode;

                    // Parent 노드의 List에 추가
                    LayoutNode parentNode = GetNode(ln.m_parentUuid);
                    // A parent that is not in the table yet, such as Guid.Empty for a root, leaves
                    // the node without a parent link until that parent is added.
                    if (parentNode != null)
                    {
                        parentNode.m_lstChild.Add(ln);
                    }

                    // The node is not in the table yet, so it cannot list itself as a child.
                    // Example: adding C under P before P exists gives C no parent link; a later
                    // AddNode for P finds C here and adds it to P's children.
                    List<LayoutNode> lstChild = GetChildNodes(ln.m_Uuid);

                    ln.m_lstChild.AddRange(lstChild);

                    m_lstLayoutTable.Add(guid, ln);
                }
            }
            catch (Exception e)
            {
                // The logged prefix reads AssignedChannelTable, so log searches for this class
                // must use that text.
                Trace.WriteLine(string.Format("[EXCEPTION] AssignedChannelTable.AddNode(uuid({0})) : {1}", guid.ToString(), e.Message));
            }
        }

        /// <summary>
        /// Unlinks the node from its parent and removes all descendants recursively. The child list
        /// is copied because each delete changes it.
        /// </summary>
        public void DeleteNode(System.Guid uuid)
        {
            try
            {
                lock (m_lstLayoutTable)
                {
                    // An unknown uuid is ignored without logging.
                    LayoutNode ln = GetNode(uuid);
                    if (ln == null)
                        return;

                    LayoutNode parentNode = GetNode(ln.m_parentUuid);
                    if (parentNode != null)
                        parentNode.m_lstChild.Remove(ln);

                    // 하위 노드를 삭제
                    foreach (LayoutNode node in (new List<LayoutNode>(ln.m_lstChild)))
                        DeleteNode(node.m_Uuid);

                    // This node leaves the table only after its children are gone, so each child's
                    // delete can still find it as a parent and remove itself from its list.
                    m_lstLayoutTable.Remove(uuid);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("[EXCEPTION] AssignedChannelTable.DeleteNode(uuid({0})) : {1}", uuid.ToString(), e.Message));
            }
        }

        public LayoutNode GetNode(System.Guid uuid)
        {
            LayoutNode returnValue = null;

            try
            {
                lock (m_lstLayoutTable)
                {
                    // On a miss, TryGetValue leaves returnValue null.
                    m_lstLayoutTable.TryGetValue(uuid, out returnValue);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("[EXCEPTION] AssignedChannelTable.GetNode(uuid({0})) : {1}", uuid.ToString(), e.Message));
                return null;
            }

            return returnValue;
        }

        /// <summary>
        /// Scans a snapshot of all nodes, taken under the table lock.
        /// </summary>
        public List<LayoutNode> GetChildNodes(System.Guid uuid)
        {
            return this.List.FindAll(c => c.m_parentUuid == uuid);
        }

        #endregion

        #region Inner Class

        /// <summary>
        /// Child lists hold the same node objects that the table stores, so a change through either
        /// one is seen through both.
        /// </summary>
        public class LayoutNode
        {
            public System.Guid m_parentUuid = System.Guid.Empty;
            public System.Guid m_Uuid = System.Guid.Empty;
            public SCREEN_MODE m_nScreenMode;
            public List<LayoutNode> m_lstChild = new List<LayoutNode>();

            public LayoutNode() { }

            public LayoutNode(System.Guid guid, System.Guid parentGuid)
            {
                m_Uuid = guid;
                m_parentUuid = parentGuid;
            }
        }

        #endregion

        #region public member
        public List<LayoutNode> List
        {
            get
            {
                lock (m_lstLayoutTable)
                {
                    // Builds a new list on each call, in dictionary order, which is not defined.
                    // The nodes in it are shared with the table.
                    return m_lstLayoutTable.Select((kv) => { return kv.Value; }).ToList();
                }
            }
        }
        #endregion
    }
}
