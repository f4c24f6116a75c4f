/*
 * Keeps a WinForms device tree in step with the site-assignment table held by the parent's data
 * center. Update_Object_Tree takes treeUpdateInfoLocker and calls Update_AssignDictionary, which
 * walks the table from the top site through UpdateAssignInfo and builds a fresh set of (UID, PID)
 * keys. It compares that set with m_dicAssignInfoOrg and fills m_dicUpdateInfo with ADD and DELETE
 * entries. The apply loop then deletes nodes or hands each addition to a per-type builder, which
 * attaches a TreeNode under its parent and records it in dictionaries shared under m_LockTreeDic.
 * ADD entries are queued site first, then devices, then channels, so a parent node is added before
 * its children.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Diagnostics;

using LogLib;
using CommonLib.Channels;
using CommonCustomControlLib.CustomTreeView;
using CommonMessageForms;
using CommonLib;

namespace CommonModuleLib
{
	public partial class DeviceTreeCtrl : Control
	{
		#region Member Variables

		private const int MAX_ALL_CHECK_COUNT = 64;

		private CommonLib.Channels.Recorder DragedDevice_Info;
		private CommonLib.Channels.Camera DragedCamera_Info;

		/// <summary>
		/// Zero ticks, the same value as DateTime.MinValue.
		/// </summary>
		private DateTime m_curCalendarDate = new DateTime(0);

		private MultiPasswordForm multipwForm;
		/// <summary>
		/// Owner supplying the data center, search mode, manager type and tree view that every
		/// method here reads.
		/// </summary>
		private MenuComponent m_parent;

		/// <summary>
		/// Selects device and EPOS label text: 0 uses Name, 1 uses Name2, and any other value keeps
		/// the placeholder text set when the node was created.
		/// </summary>
		private int m_nViewCameraNameOfDevice = 0;
		#endregion

		#region Private Functions
		/// <summary>
		/// Recursively walks assignment nodes. For each site it records site, device and channel
		/// keys into dicAssignInfoNew, and queues ADD entries in m_dicUpdateInfo for keys missing
		/// from the previous pass (m_dicAssignInfoOrg).
		/// </summary>
		private void UpdateAssignInfo(List<SiteTable.ChannelNode> childNodes, Dictionary<Dickey, NodeInfo> dicAssignInfoNew)
		{
			foreach (var ch in childNodes)
			{
				// Only site entries are handled at this level; channels are reached through their
				// site's child loop below.
				if (ch.m_nChannelType == CHANNEL_TYPE.CHANNEL_TYPE_SITE)
				{   //Site
					//SiteNode를 Key 생성 함.
					Site curSite = m_parent.m_DataCenter.GetChannel(ch.m_Uuid) as Site;
					var siteUid = curSite.Uuid;
					var sitePid = curSite.ParentUuid;

					// Every key is a (UID, PID) pair, so one UID can appear several times under
					// different parents.
					Dickey siteDicNodeKey = new Dickey();
					siteDicNodeKey.m_nUID = siteUid;
					siteDicNodeKey.m_nPID = sitePid;

					//Site는 Root Node 이므로 PID가 없음.
					NodeInfo siteNodeInfo = new NodeInfo();
					siteNodeInfo.m_ChannelType = CHANNEL_TYPE.CHANNEL_TYPE_SITE;
					siteNodeInfo.m_UpdateCmd = UpdateCmd.NONE;
					siteNodeInfo.m_nUID = siteUid;
					siteNodeInfo.m_nPID = sitePid;
					siteNodeInfo.m_nPPID = Guid.Empty;

					//이미 신규 리스트에 Site가 존재하면 추가 시키지 않는다.
					if (!dicAssignInfoNew.ContainsKey(siteDicNodeKey))
						dicAssignInfoNew.Add(siteDicNodeKey, siteNodeInfo);

					// Only keys absent from the previous pass become ADD updates; keys present in
					// both passes produce no update entry at all.
					if (!m_dicAssignInfoOrg.ContainsKey(siteDicNodeKey))
					{
						//Site는 Root Node 이므로 PID가 없음.
						Dickey siteDicUpdateKey = new Dickey();
						siteDicUpdateKey.m_nUID = siteUid;
						siteDicUpdateKey.m_nPID = sitePid;
						NodeInfo siteUpdateInfo = new NodeInfo();
						siteUpdateInfo.m_ChannelType = CHANNEL_TYPE.CHANNEL_TYPE_SITE;
						siteUpdateInfo.m_UpdateCmd = UpdateCmd.ADD;
						siteUpdateInfo.m_nUID = siteUid;
						siteUpdateInfo.m_nPID = sitePid;
						siteUpdateInfo.m_nPPID = Guid.Empty;

						if (!m_dicUpdateInfo.ContainsKey(siteDicUpdateKey))
							m_dicUpdateInfo.Add(siteDicUpdateKey, siteUpdateInfo);
					}

					// 이 사이트에 하위 사이트들이 있는지 확인 한다
					var site = ch.m_lstChild.FindAll(ch2 => ch2.m_nChannelType == CHANNEL_TYPE.CHANNEL_TYPE_SITE);
					// The whole child list is passed down; the recursive call itself skips the
					// non-site entries.
					if (site != null && site.Count > 0)
					{
						//재귀호출
						UpdateAssignInfo(ch.m_lstChild, dicAssignInfoNew);
					}


					//이 사이트에 장비가 있는지 확인 한다
					
					Dictionary<Dickey, NodeInfo> dicAssignInfoAdd = new Dictionary<Dickey, NodeInfo>();
					Dictionary<Dickey, NodeInfo> dicAssignParentAdd = new Dictionary<Dickey, NodeInfo>();
					// Becomes true as soon as the site has any child of any type, not only
					// assigned channels.
					bool bExistAssign = false;
					foreach (var child in ch.m_lstChild)
					{
						bExistAssign = true;
						// Cameras are always taken; EPOS channels only when the parent is in POS
						// search mode.
						if( ((child.m_nChannelType == CHANNEL_TYPE.CHANNEL_TYPE_CAMERA) 
							|| ((m_parent.nSearchMode == SEARCH_MODE.POS) && (child.m_nChannelType == CHANNEL_TYPE.CHANNEL_TYPE_EPOS)))) //DataCenter
						{
							// The device is the channel's parent in the data center; a channel
							// without one is logged and skipped.
							BaseUnit oParent = m_parent.m_DataCenter.GetParentChannel(child.m_Uuid);
							BaseUnit oChannel = m_parent.m_DataCenter.GetChannel(child.m_Uuid);
							if(oParent == null)
							{
								LogManager.OutputDebugString(7, this, string.Format("Site Assginment {0} : parent uid not found.", child.m_Uuid));
								continue;
							}

							var deviceUid = oParent.Uuid;
							var childUid = child.m_Uuid;
							uint lV = 0;

							// Pairs the device UID with child.m_LParentUuid, the value
							// Add_DeviceNodes later resolves as the owning site, so a recorder
							// assigned under two sites gets two keys and two tree nodes.
							Dickey deviceDicChannelNodeKey = new Dickey();
							deviceDicChannelNodeKey.m_nUID = deviceUid;
							deviceDicChannelNodeKey.m_nPID = child.m_LParentUuid;
							NodeInfo deviceChannelInfo = new NodeInfo();
							deviceChannelInfo.m_ChannelType = CHANNEL_TYPE.CHANNEL_TYPE_RECORDER;
							deviceChannelInfo.m_UpdateCmd = UpdateCmd.NONE;
							deviceChannelInfo.m_nUID = deviceUid;
							deviceChannelInfo.m_nPID = child.m_LParentUuid;
							deviceChannelInfo.m_nPPID = Guid.Empty;
							if (oParent != null)
							{
								deviceChannelInfo.CreateTime = oParent.CreateTime;
							}

							//이미 신규 리스트에 Device가 존재하면 추가 시키지 않는다.
							if (!dicAssignInfoNew.ContainsKey(deviceDicChannelNodeKey))
								dicAssignInfoNew.Add(deviceDicChannelNodeKey, deviceChannelInfo);

							//이미 old 리스트에 Device가 없으면 업데이트 시킴.
							if (!m_dicAssignInfoOrg.ContainsKey(deviceDicChannelNodeKey))
							{

								Dickey deviceDicUpdateKey = new Dickey();
								deviceDicUpdateKey.m_nUID = deviceUid;
								deviceDicUpdateKey.m_nPID = child.m_LParentUuid;
								NodeInfo deviceUpdateInfo = new NodeInfo();
								deviceUpdateInfo.m_ChannelType = CHANNEL_TYPE.CHANNEL_TYPE_RECORDER;
								deviceUpdateInfo.m_UpdateCmd = UpdateCmd.ADD;
								deviceUpdateInfo.m_nUID = deviceUid;
								deviceUpdateInfo.m_nPID = child.m_LParentUuid;
								deviceUpdateInfo.m_nPPID = Guid.Empty;
								if (oParent != null)
								{
									deviceUpdateInfo.CreateTime = oParent.CreateTime;
								}

								//임시 Dictionary에 class Tree에 Node를 Add시키기 위해서 Parent가 Add 된다음에 되기위하여서 정렬 시켜서 제일 뒤로 보낸다.
								if (!dicAssignParentAdd.ContainsKey(deviceDicUpdateKey))
									dicAssignParentAdd.Add(deviceDicUpdateKey, deviceUpdateInfo);
							}

							// Channel key is (channel, device); m_nPPID carries the site so
							// AddEposNodes can look up both site and device nodes.
							Dickey childDicNodeKey = new Dickey();
							childDicNodeKey.m_nUID = childUid;
							childDicNodeKey.m_nPID = deviceUid;
							NodeInfo childInfo = new NodeInfo();
							childInfo.m_ChannelType = child.m_nChannelType;
							childInfo.m_UpdateCmd = UpdateCmd.NONE;
							childInfo.m_nUID = childUid;
							childInfo.m_nPID = deviceUid;
							childInfo.m_nPPID = child.m_LParentUuid;
							// lV is never changed, so every channel entry carries level 0.
							childInfo.m_nLV = lV;
							if (oChannel != null)
							{
								childInfo.CreateTime = oChannel.CreateTime;
							}

							//이미 신규 리스트에 Device가 존재하면 추가 시키지 않는다.
							if (!dicAssignInfoNew.ContainsKey(childDicNodeKey))
								dicAssignInfoNew.Add(childDicNodeKey, childInfo);

							//이미 old 리스트에 Device가 없으면 업데이트 시킴.
							if (!m_dicAssignInfoOrg.ContainsKey(childDicNodeKey))
							{

								Dickey childDicUpdateKey = new Dickey();
								childDicUpdateKey.m_nUID = childUid;
								childDicUpdateKey.m_nPID = deviceUid;
								NodeInfo childUpdateInfo = new NodeInfo();
								childUpdateInfo.m_ChannelType = child.m_nChannelType;
								childUpdateInfo.m_UpdateCmd = UpdateCmd.ADD;
								childUpdateInfo.m_nUID = childUid;
								childUpdateInfo.m_nPID = deviceUid;
								childUpdateInfo.m_nPPID = child.m_LParentUuid;
								childUpdateInfo.m_nLV = lV;
								if (oChannel != null)
								{
									childUpdateInfo.CreateTime = oChannel.CreateTime;
								}

								//정렬을 시키지 않고 넣을 경우 Parent Node가 만들어 지지 않은 상황에서 Node를 Add시키면 Null Exception이 발생되기 때문에 
								//임시 Dictionary에 class Tree에 Node를 Add시키기 위해서 Parent가 Add 된다음에 되기위하여서 정렬 시켜서 제일 뒤로 보낸다.
								if (!dicAssignInfoAdd.ContainsKey(childDicUpdateKey))
									dicAssignInfoAdd.Add(childDicUpdateKey, childUpdateInfo);
							}
						}
					}

					//UpdateInfo 생성 시, PID가 Add 된 다음에 되도록 조정
					if (bExistAssign)
					{
						// Devices are flushed first, ordered by CreateTime, then channels. OrderBy
						// is stable, so equal CreateTime values keep their insertion order.
						if (dicAssignInfoAdd.Count > 0 || dicAssignParentAdd.Count > 0)
						{
							//임시 Dictionary의 Parent는 UpdateInfo(Class Object Tree 업데이트 준비)에 먼저 Add를 시킨다.
							foreach (var item in dicAssignParentAdd.OrderBy(i => i.Value.CreateTime))
							{
								m_dicUpdateInfo.Add(item.Key, item.Value);
							}

							//Add된 이후에 해당 Child Node가 UpdateInfo(Class Object Tree 업데이트 준비)에 Add를 시킨다.
							foreach (var item in dicAssignInfoAdd.OrderBy(i => i.Value.CreateTime))
							{
								if (!m_dicUpdateInfo.ContainsKey(item.Key))
									m_dicUpdateInfo.Add(item.Key, item.Value);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the pending update list: clears m_dicUpdateInfo, collects the current
		/// assignment keys, adds DELETE entries for keys that disappeared, then makes the new set
		/// the baseline for the next call.
		/// </summary>
		private void Update_AssignDictionary()
		{
			m_dicUpdateInfo.Clear();

			Dictionary<Dickey, NodeInfo> dicAssignInfoNew = new Dictionary<Dickey, NodeInfo>();
			// Only the first top-site channel is used as the root of the walk.
			var topSites = m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.CHANNEL_TYPE_TOP_SITE);
			Site topSite = null;

			// Top Site 찾기
			if (topSites != null && topSites.Count > 0)
				topSite = m_parent.m_DataCenter.GetTopSite(topSites[0].Uuid) as Site;

			var siteTables = m_parent.m_DataCenter.GetConfigList(CONFIGURATION_TYPE.SITE_ASSIGNMENT);
			// With no assignment configuration the method returns early, so the baseline is kept
			// and the update list stays empty, leaving the tree unchanged.
			if (siteTables == null || siteTables.Count == 0)
				return;

			var siteTable = m_parent.m_DataCenter.GetSiteTable(siteTables[0].Uuid);
			var childNodes = siteTable.List;
			// If the top site or its table node is missing, dicAssignInfoNew stays empty and every
			// previous key turns into a DELETE below.
			if (topSite != null)
			{
				var topNode = childNodes.Find(ch => ch.m_Uuid == topSite.Uuid);
				if (topNode != null)
				{
					UpdateAssignInfo(new List<SiteTable.ChannelNode>() { topNode }, dicAssignInfoNew);   //재귀 호출
				}
			}

			// Any baseline key not produced by this pass becomes a DELETE that copies the old
			// type, UID, PID and PPID.
			foreach (var item in m_dicAssignInfoOrg)
			{
				if (!dicAssignInfoNew.ContainsKey(item.Key))
				{
					var keyDic = item.Key;
					var nodeInfo = item.Value;
					Dickey deletedDicUpdateKey = new Dickey();
					deletedDicUpdateKey.m_nUID = keyDic.m_nUID;
					deletedDicUpdateKey.m_nPID = keyDic.m_nPID;
					NodeInfo deletedUpdateInfo = new NodeInfo();
					deletedUpdateInfo.m_ChannelType = nodeInfo.m_ChannelType;
					deletedUpdateInfo.m_UpdateCmd = UpdateCmd.DELETE;
					deletedUpdateInfo.m_nUID = nodeInfo.m_nUID;
					deletedUpdateInfo.m_nPID = nodeInfo.m_nPID;
					deletedUpdateInfo.m_nPPID = nodeInfo.m_nPPID;

					if (!m_dicUpdateInfo.ContainsKey(deletedDicUpdateKey))
						m_dicUpdateInfo.Add(deletedDicUpdateKey, deletedUpdateInfo);
				}

			}
			// Replacing the baseline makes the next call compare against this pass, so each change
			// is reported only once.
			m_dicAssignInfoOrg.Clear();
			m_dicAssignInfoOrg = null;
			m_dicAssignInfoOrg = dicAssignInfoNew;
		}

		/// <summary>
		/// Applies one diff to the tree. The diff is built and consumed inside treeUpdateInfoLocker
		/// so m_dicUpdateInfo is not rebuilt while it is being enumerated.
		/// </summary>
		private void Update_Object_Tree()
		{
			try
			{
				NodeInfo oNodeInfo;
				lock (treeUpdateInfoLocker)
				{
					Update_AssignDictionary();
					// assignInfo를 이용하여 tree를 계층화 시킨다.
					foreach (var kv in m_dicUpdateInfo)
					{
						oNodeInfo = kv.Value;
						if (oNodeInfo.m_UpdateCmd == UpdateCmd.DELETE)
						{   //Update Info에 삭제 요청이 들어 왔을 경우

							if ((oNodeInfo.m_ChannelType == CHANNEL_TYPE.CHANNEL_TYPE_RECORDER)
							  && (m_parent.ParentMan_Type == MAN_TYPE.MAN_TYPE_NMS))
							{
								// Under the NMS manager a removed recorder first has an authority
								// request sent for its UID and owning site before its nodes are
								// deleted.
								Request_Authority(oNodeInfo.m_nUID, true, false, oNodeInfo.m_nUID, kv.Key.m_nPID);
							}
							Delete_Nodes(oNodeInfo.m_ChannelType, oNodeInfo.m_nPID, oNodeInfo.m_nUID);
						}
						else if (oNodeInfo.m_UpdateCmd == UpdateCmd.ADD)
						{   //Update Info에 추가 요청이 들어 왔을 경우

							switch (oNodeInfo.m_ChannelType)
							{
								case CHANNEL_TYPE.CHANNEL_TYPE_SITE:
									Add_SiteNodes(oNodeInfo);
									break;
								case CHANNEL_TYPE.CHANNEL_TYPE_RECORDER:
										Add_DeviceNodes(oNodeInfo);
									break;
								case CHANNEL_TYPE.CHANNEL_TYPE_CAMERA:
									// Camera and EPOS additions are mutually exclusive by search
									// mode, matching the filter used when the keys were collected.
									if (m_parent.nSearchMode != SEARCH_MODE.POS)
									{
										Add_CameraNodes(oNodeInfo);
									}
									break;
								case CHANNEL_TYPE.CHANNEL_TYPE_EPOS:
									if (m_parent.nSearchMode == SEARCH_MODE.POS)
									{
										AddEposNodes(oNodeInfo);
									}
									break;
							}
						}
					}
				}
				// Runs after the lock is released, once all additions and deletions for this pass
				// are applied.
				Init_TreeNodeDictionary();
			}
			catch (Exception exp)
			{
				// Exceptions are written to trace and swallowed, so a failure part way through
				// leaves the remaining entries unapplied while the baseline already reflects the
				// full pass.
				Trace.WriteLine("[EXCEPTION] DeviceTreeCtrl2.Update_Object_Tree : " + exp.Message + " // 위치 : " + exp.StackTrace);
			}

		}

		/// <summary>
		/// Creates a site node labelled with the site name and inserts it in text order under its
		/// parent site, or under a system node when no parent site node is found.
		/// </summary>
		private void Add_SiteNodes(NodeInfo UpdateInfo)
		{
			var node_Temp = new TreeNode("Site: " + UpdateInfo.m_nUID.ToString());
			var curSite = m_parent.m_DataCenter.GetChannel(UpdateInfo.m_nUID);
			// An unknown site UID adds nothing and registers nothing.
			if (curSite == null)
				return;

			node_Temp.Text = curSite.Name;
			node_Temp.Name = UpdateInfo.m_nUID.ToString();
			CommonCustomControlLib.CustomTreeView.NodeInfo TreeNodeInfo = new CommonCustomControlLib.CustomTreeView.NodeInfo();
			TreeNodeInfo.NodeType = NODETYPE.SITE;
			TreeNodeInfo.NodeStatus = NODESTATUS.NORMAL;
			TreeNodeInfo.NodeOvered = false;
			TreeNodeInfo.NodeOnTile = false;
			TreeNodeInfo.UID = UpdateInfo.m_nUID.ToString();
			node_Temp.Tag = TreeNodeInfo;


			{
				var parentNode = FindSiteParentNode((Site)curSite);
				// With no parent site node the site hangs under a system node built from its
				// federation unit, or from an all-empty FederationSiteInfo when the unit is not
				// found.
				if (parentNode == null || parentNode.Length == 0)
				{
					var fedUnit = m_parent.m_DataCenter.GetFederationUnit(((Site)curSite).SystemGuid);
					var systemInfoDummy = new FederationSiteInfo(Guid.Empty, Guid.Empty);
					if (fedUnit != null) systemInfoDummy = (FederationSiteInfo)fedUnit;
					var nodeSystem = AddSystemNode(systemInfoDummy);
					parentNode = new TreeNode[] { nodeSystem };
				}

				// 정렬 하여 넣어준다.
				var siteNode_Temp = parentNode[0];
				if (siteNode_Temp != null)
				{
					if (siteNode_Temp.Nodes.Count > 0)
					{
						// Inserts before the first child whose text sorts after the new one,
						// otherwise appends. With children "A","C", new "B" goes in at index 1;
						// new "D" reaches the last index and is appended; an equal name goes after
						// existing equals.
						int i = 0;
						//current node is same depth as target node and then they are the same target type
						for (; i < siteNode_Temp.Nodes.Count; i++)
						{
							var v1 = parentNode[0].Nodes[i].Text;
							var v2 = node_Temp.Text;
							if (v1.CompareTo(v2) > 0)
							{
								parentNode[0].Nodes.Insert(i, node_Temp);
								break;
							}
							else if (i == parentNode[0].Nodes.Count - 1)
							{
								parentNode[0].Nodes.Add(node_Temp);
								break;
							}
						}
					}
					else
					{
						parentNode[0].Nodes.Add(node_Temp);
					}
				}
				else
				{
					((TreeView)(m_parent.CustomDeviceTreeview.treeView)).Nodes.Add(node_Temp);
				}

				// First registration wins; a later node with the same UID is attached to the tree
				// but not recorded here.
				lock (m_LockTreeDic)
				{
					// site 웹뷰어 서버 연동을 위한 추가 작업
					if (!m_dicSiteCameraNodes.ContainsKey(UpdateInfo.m_nUID))                                    
						m_dicSiteCameraNodes.Add(UpdateInfo.m_nUID, node_Temp);
				}
			}
		}

		/// <summary>
		/// Creates a device node under its site node, derives its status from connection, search
		/// mode, capabilities and manager type, and registers it per device and per site.
		/// </summary>
		private void Add_DeviceNodes(NodeInfo UpdateInfo)
		{
			var node_Temp = new TreeNode("Device: " + UpdateInfo.m_nUID.ToString());
			node_Temp.Name = UpdateInfo.m_nUID.ToString();
			CommonCustomControlLib.CustomTreeView.NodeInfo nInfo = new CommonCustomControlLib.CustomTreeView.NodeInfo();
			nInfo.NodeType = NODETYPE.DEVICE;

			var currone = m_parent.m_DataCenter.GetChannel(UpdateInfo.m_nUID) as Recorder;
			if (currone != null)
			{
				if (m_nViewCameraNameOfDevice == 0)
				{
					node_Temp.Text = currone.Name + "(" + currone.PeerAddress + ")";
				}
				else if (m_nViewCameraNameOfDevice == 1)
				{
					node_Temp.Text = currone.Name2 + "(" + currone.PeerAddress + ")";
				}
				// Status rules for a connected device differ by search mode; a disconnected one is
				// DEACTIVATED if disabled, CONNECT_TRY if Status is 0, and otherwise keeps
				// NodeInfo's default status.
				if ((currone.Status & ENTITY_STATUS.STATUS_CONNECTED) != 0)
				{
					if (m_parent.nSearchMode == SEARCH_MODE.POS)
					{
						// POS mode needs both META and web-viewer capability; lacking either
						// disables the node only under the NMS manager.
						if ((currone.Capability & RECORDER_CAPABILITY.RECORDER_CAPABILITY_META) != RECORDER_CAPABILITY.RECORDER_CAPABILITY_META
						|| (currone.Capability & RECORDER_CAPABILITY.RECORDER_CAPABILITY_WEBVIEWER_COMPONENT) != RECORDER_CAPABILITY.RECORDER_CAPABILITY_WEBVIEWER_COMPONENT)
						{
							if (m_parent.ParentMan_Type == MAN_TYPE.MAN_TYPE_NMS)
								nInfo.NodeStatus = NODESTATUS.DISABLED;
							else
								nInfo.NodeStatus = NODESTATUS.NORMAL;
						}
						else
						{
							nInfo.NodeStatus = NODESTATUS.NORMAL;
						}
					}
					else if (m_parent.nSearchMode == SEARCH_MODE.MOTION)
					{
						// Motion search needs META and is never offered on an AMS proxy recorder,
						// whatever the manager type.
						if (((currone.Capability & RECORDER_CAPABILITY.RECORDER_CAPABILITY_META) != RECORDER_CAPABILITY.RECORDER_CAPABILITY_META)
							|| (currone.RecorderType == RECORDER_TYPE.AMS_PROXY))
						{
							nInfo.NodeStatus = NODESTATUS.DISABLED;
						}
						else
						{
							nInfo.NodeStatus = NODESTATUS.NORMAL;
						}
					}
					else
					{
						// Other modes disable only under NMS and only when META is missing.
						if ((currone.Capability & RECORDER_CAPABILITY.RECORDER_CAPABILITY_META) != RECORDER_CAPABILITY.RECORDER_CAPABILITY_META
							&& m_parent.ParentMan_Type == MAN_TYPE.MAN_TYPE_NMS)
						{
							nInfo.NodeStatus = NODESTATUS.DISABLED;
						}
						else
						{
							nInfo.NodeStatus = NODESTATUS.NORMAL;
						}
					}
				}
				else if (currone.Disable)
				{
					nInfo.NodeStatus = NODESTATUS.DEACTIVATED;
				}
				else
				{
					if (currone.Status == 0)
					{
						nInfo.NodeStatus = NODESTATUS.CONNECT_TRY;
					}
				}

				if ((currone.Status & ENTITY_STATUS.STATUS_RECORDING) != 0)
					nInfo.NowRecording = true;
				else
					nInfo.NowRecording = false;
			}
			
			nInfo.NodeOvered = false;
			nInfo.NodeOnTile = false;
			nInfo.UID = UpdateInfo.m_nUID.ToString();
			nInfo.NodePID = UpdateInfo.m_nPID.ToString();

			// The ordering number comes from the owning site's ordering list; without a match it
			// keeps NodeInfo's default.
			var read_info = m_parent.m_DataCenter.GetChannel(UpdateInfo.m_nPID) as Site;
			if (read_info != null)
			{
				var orderInfo = read_info.m_lstOrdering.Find(i => i.m_nChUid == UpdateInfo.m_nUID);
				if (orderInfo != null)
				{
					nInfo.nOrderingNumber = orderInfo.m_nOrderingNumber;
				}
			}
			node_Temp.Tag = nInfo;

			var node_TempPID = GetSiteCameraNode(UpdateInfo.m_nPID);
			if (node_TempPID != null)
			{
				// Both branches append at the end; ordering is left to nOrderingNumber.
				if (node_TempPID.Nodes.Count != 0)
				{
					node_TempPID.Nodes.Insert(node_TempPID.Nodes.Count, node_Temp);
				}
				else
				{
					node_TempPID.Nodes.Add(node_Temp);
				}
			}
			else
			{
				((TreeView)(m_parent.CustomDeviceTreeview.treeView)).Nodes.Add(node_Temp);
			}

			Dictionary<Guid, TreeNode> dicNodes = null;
			lock (m_LockTreeDic)
			{
				// Nested map device UID -> site UID -> node. A second add for the same device and
				// site throws ArgumentException, which Update_Object_Tree catches.
				m_dicDeviceNoedsDic.TryGetValue(UpdateInfo.m_nUID, out dicNodes);
				if (dicNodes != null)
				{
					// 사이트별 장비 노드
					dicNodes.Add(UpdateInfo.m_nPID, node_Temp);
				}
				else
				{
					dicNodes = new Dictionary<Guid, TreeNode>();
					dicNodes.Add(UpdateInfo.m_nPID, node_Temp);
					m_dicDeviceNoedsDic.Add(UpdateInfo.m_nUID, dicNodes);
				}
			}
		}

		/// <summary>
		/// Creates an EPOS node under its device node, ordered by creation time, only when both the
		/// site node and the device node for this entry already exist.
		/// </summary>
		private void AddEposNodes(NodeInfo nodeInformation)
		{
			if (nodeInformation.m_ChannelType != CHANNEL_TYPE.CHANNEL_TYPE_EPOS)
				return;

			// m_nPPID is the site and m_nPID the device, as set by UpdateAssignInfo; a missing
			// site or device node drops the entry silently.
			var siteNode = GetSiteCameraNode(nodeInformation.m_nPPID);
			if (siteNode == null)
				return;

			var deviceNode = GetDeviceNode(nodeInformation.m_nPID, nodeInformation.m_nPPID);
			if (deviceNode == null)
				return;

			var node_Temp = new TreeNode("Epos: " + nodeInformation.m_nUID.ToString());
			node_Temp.Name = nodeInformation.m_nUID.ToString();
			CommonCustomControlLib.CustomTreeView.NodeInfo nInfo = new CommonCustomControlLib.CustomTreeView.NodeInfo();
			nInfo.NodeType = NODETYPE.EPOS;

			var epos = m_parent.m_DataCenter.GetChannel(nodeInformation.m_nUID) as Epos;
			if (epos != null)
			{
				if (m_nViewCameraNameOfDevice == 0)
				{
					node_Temp.Text = epos.Name;
				}
				else if (m_nViewCameraNameOfDevice == 1)
				{
					node_Temp.Text = epos.Name2;
				}

				if ((epos.Status & ENTITY_STATUS.STATUS_CONNECTED) != 0)
				{
					nInfo.NodeStatus = NODESTATUS.NORMAL;
				}
				else if (epos.Disable)
				{
					nInfo.NodeStatus = NODESTATUS.DEACTIVATED;
				}
				else
				{
					if (epos.Status == 0)
					{
						nInfo.NodeStatus = NODESTATUS.CONNECT_TRY;
					}
				}
				// CreateTime is only set when the channel exists; otherwise the sort below uses
				// NodeInfo's default.
				nInfo.CreateTime = epos.CreateTime;
			}

			nInfo.NodeOvered = false;
			nInfo.NodeOnTile = false;
			nInfo.UID = nodeInformation.m_nUID.ToString();
			nInfo.NodePID = nodeInformation.m_nPID.ToString();
			node_Temp.Tag = nInfo;

			// 생성 시간 순으로 정렬 하여 넣어준다.
			if (deviceNode.Nodes.Count > 0)
			{
				// Inserts before the first child created later, otherwise appends. With children
				// created at 10:00 and 12:00, a node from 11:00 goes in at index 1 and one from
				// 13:00 is appended.
				int i = 0;
				for (; i < deviceNode.Nodes.Count; i++)
				{
					// Every existing child of a device node must carry a CustomTreeView NodeInfo
					// tag, or this cast throws.
					var t1 = ((CommonCustomControlLib.CustomTreeView.NodeInfo)deviceNode.Nodes[i].Tag).CreateTime;
					var t2 = ((CommonCustomControlLib.CustomTreeView.NodeInfo)node_Temp.Tag).CreateTime;
					if (t1 > t2)
					{
						deviceNode.Nodes.Insert(i, node_Temp);
						break;
					}
					else if (i == deviceNode.Nodes.Count - 1)
					{
						deviceNode.Nodes.Add(node_Temp);
						break;
					}
				}
			}
			else
			{
				deviceNode.Nodes.Add(node_Temp);
			}

			// Passes the EPOS object as looked up, which is null when the UID was not found.
			SetNode_ImageColor(node_Temp, epos);

			lock (m_LockTreeDic)
			{
				// EPOS nodes share m_dicSiteCameraNodes with site nodes, keyed by UID; the first
				// node registered under a UID is kept.
				if (!m_dicSiteCameraNodes.ContainsKey(nodeInformation.m_nUID))
					m_dicSiteCameraNodes.Add(nodeInformation.m_nUID, node_Temp);
			}
		}
		#endregion

	}
}
