/*
 * Provides the device tree's background menu, its text search, its sorting and its expand and
 * collapse actions, plus the handlers for the camera, alarm-out and device context menus.
 * InitDeviceTreeEvent subscribes these handlers on m_parent.CustomDeviceTreeview, picking the set
 * by m_parent.ParentMan_Type. The Find menu item and Ctrl+F both open one FindForm, whose FindNode
 * callback runs a forward or backward search through the whole tree and selects the node it finds.
 * Camera actions work on a snapshot of m_parent.m_lstScreen taken while that list is locked.
 * Alarm-out and app-list actions send a RequestObj through m_parent.Request, and
 * Res_GetCameraAppList turns an OpenAppList into drop-down items on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonCustomControlLib;
using CommonMessageForms;
using XScreenCtrl;

namespace CommonModuleLib
{
	#region DeviceTreeCtrl

	/// <summary>
	///  장치 Control
	/// </summary>
	public partial class DeviceTreeCtrl : Control
	{
		#region Delegate

		/// <summary>
		/// Searches backward from the selected node, or from the first root when nothing is
		/// selected, for a node whose text contains NodeText, ignoring case. It returns false at
		/// once on an empty tree. The start node itself is never tested.
		/// </summary>
		private Boolean TreeNodePrevFind_In_GROUP(String NodeText)
		{

			TreeNode rNode = new TreeNode();
			TreeNode prevNode = new TreeNode();

			if (m_parent.CustomDeviceTreeview.treeView.SelectedNode != null)
			{
				rNode = m_parent.CustomDeviceTreeview.treeView.SelectedNode;
			}
			else
			{
				if (m_parent.CustomDeviceTreeview.treeView.Nodes.Count > 0)
				{
					rNode = m_parent.CustomDeviceTreeview.treeView.Nodes[0];
				}
				else
					return false;
			}

			Int32 nLevel = rNode.Level;

			// Picks the first candidate. A previous sibling that is a root ends the search before
			// it starts. Any other previous sibling is entered at most two levels down, through
			// LastNode. With no previous sibling, the parent comes next, unless that parent is a
			// root that has a root before it.
			if (rNode.PrevNode != null)
			{
				if (rNode.PrevNode.Level == 0)
				{
					prevNode = null;
				}
				else
				{
					if (rNode.PrevNode.LastNode != null && rNode.PrevNode.LastNode.LastNode != null)
						prevNode = rNode.PrevNode.LastNode.LastNode;
					else if (rNode.PrevNode.LastNode != null)
						prevNode = rNode.PrevNode.LastNode;
					else
						prevNode = rNode.PrevNode;
				}
			}
			else if (rNode.Parent != null)
			{
				if (rNode.Parent.PrevNode != null && rNode.Parent.PrevNode.Level == 0)
				{
					prevNode = null;
				}
				else
					prevNode = rNode.Parent;
			}
			else
			{
				prevNode = null;
			}
			
			// Example: root R, the first root, has children A and B, and B has child B1, which is
			// selected. The candidates are B, then A (which has no children), then R. After R
			// there is neither a sibling nor a parent, so the loop ends. If R had another root
			// before it, the loop would end after A, with R untested.
			while (prevNode != null)
			{
				String str = prevNode.Text.ToLower();
				NodeText = NodeText.ToLower();

				Int32 nFind = str.IndexOf(NodeText);

				if (nFind < 0)
				{
				}
				else
				{
					// A match becomes the tree's selection, and that selection is the method's
					// only output besides the return value.
					m_parent.CustomDeviceTreeview.treeView.SelectedNode = prevNode;
					return true;
				}

				// Moves to the next candidate by the same rules used for the first one.
				if (prevNode.PrevNode != null)
				{
					if (prevNode.PrevNode.Level == 0)
					{
						prevNode = null;
					}
					else
					{
						if (prevNode.PrevNode.LastNode != null && prevNode.PrevNode.LastNode.LastNode != null)
							prevNode = prevNode.PrevNode.LastNode.LastNode;
						else if (prevNode.PrevNode.LastNode != null)
							prevNode = prevNode.PrevNode.LastNode;
						else
							prevNode = prevNode.PrevNode;
					}
				}
				else if (prevNode.Parent != null)
				{
					if (prevNode.Parent.PrevNode != null && prevNode.Parent.PrevNode.Level == 0)
					{
						prevNode = null;
					}
					else
						prevNode = prevNode.Parent;
				}
				else
				{
					prevNode = null;
				}
			}

			return false;

		}

		private void Context_Camera_ItemClicked(Object sender, ToolStripItemClickedEventArgs e)
		{
			// Stays 0 when no screen is flagged as selected, and is then forced to 1, so that
			// nSelected_ScreenID - 1 is always usable as an index into scrArr.
			UInt32 nSelected_ScreenID = 0;

			XScreen[] scrArr = null;
            // The lock is held for the whole handler, so every screen call below also runs while
            // m_lstScreen is locked. scrArr is a snapshot of the list taken inside the lock.
            lock( this.m_parent.m_lstScreen )
            {
                scrArr = this.m_parent.m_lstScreen.ToArray();

                foreach (XScreen scr in scrArr)
                {
                    if (scr.bSelectedScreen)
                    {
                        nSelected_ScreenID = scr.nScreenID;
                        break;
                    }
                }
                if (nSelected_ScreenID == 0)
                {
                    nSelected_ScreenID = 1;
                }

				// Each m_n... field holds a menu item's index in Context_Camera, and a negative
				// value skips that branch. Only the first branch whose item is selected runs.
				if (m_nFind_Tile >= 0 && m_parent.CustomDeviceTreeview.Context_Camera.Items[m_nFind_Tile].Selected)
				{
					TileStatus ts = null;

					if (m_parent.ParentMan_Type == MAN_TYPE.XCS)
					{
						// On XCS, the search runs from the selected screen to the end, then wraps
						// to the screens before it. Example: with 3 screens and selected ID 2, the
						// indexes tried are 1, 2 and then 0. The selected node's Name must parse
						// as a Guid, or Guid.Parse throws.
						for (int i = ((Int32)nSelected_ScreenID) - 1; i < scrArr.Length; i++)
						{
							ts = scrArr[i].FindTile(Guid.Parse(m_parent.CustomDeviceTreeview.treeView.SelectedNode.Name));

							if (ts != null)
							{
								break;
							}
						}

						if (ts == null)
						{
							for (int i = 0; i < (Int32)(nSelected_ScreenID - 1); i++)
							{
								ts = scrArr[i].FindTile(Guid.Parse(m_parent.CustomDeviceTreeview.treeView.SelectedNode.Name));

								if (ts != null)
								{
									break;
								}
							}
						}
					}
					else
					{
						// Every other parent type looks only in the first screen.
						ts = scrArr[0].FindTile(Guid.Parse(m_parent.CustomDeviceTreeview.treeView.SelectedNode.Name));
					}
				}
				else if (m_nAdd_Video >= 0 && m_parent.CustomDeviceTreeview.Context_Camera.Items[m_nAdd_Video].Selected) //카메라 추가하기
				{
					// Opens the selected camera as one live stream, in an empty tile of the
					// selected screen if one exists, and otherwise in that screen's selected tile.
					List<MediaReq> sMediaList = new List<MediaReq>();

					MediaReq mr = new MediaReq();
					mr.Uuid = Guid.Parse(m_parent.CustomDeviceTreeview.treeView.SelectedNode.Name);
					mr.m_nStreamType = STREAM_TYPE.STREAM_LIVE;
					sMediaList.Add(mr);

					if (scrArr[nSelected_ScreenID - 1].Is_EmptyTileExist())
					{
						scrArr[nSelected_ScreenID - 1].MediaOpen_FromEmptyTile(ref sMediaList);
					}
					else
					{
						scrArr[nSelected_ScreenID - 1].MediaOpen_FromSelectedTile(ref sMediaList);
					}
				}
				else if (m_nRemove_Tile >= 0 && m_parent.CustomDeviceTreeview.Context_Camera.Items[m_nRemove_Tile].Selected) //카메라 제거하기
				{
					// Closes the camera on every screen, not only on the selected one.
					for (int i = 0; i < scrArr.Length; i++)
					{
						scrArr[i].MediaClose_WithCamUID(Guid.Parse(m_parent.CustomDeviceTreeview.treeView.SelectedNode.Name));
					}
				}
				else if (m_nPropertie >= 0 && m_parent.CustomDeviceTreeview.Context_Camera.Items[m_nPropertie].Selected)		// 카메라 속성창 POPUP
				{
					Guid camera_uuid = m_parent.Selected_DeviceNode_UID();
					// Falls back to the first screen when the selected ID is past the end of the
					// snapshot.
					if (nSelected_ScreenID > scrArr.Length)
						scrArr[0].CameraPropertie(camera_uuid);
					else
						scrArr[nSelected_ScreenID - 1].CameraPropertie(camera_uuid);
				}
            }
		}

		private void Context_AlarmIn_ItemClicked(Object sender, ToolStripItemClickedEventArgs e)
		{
			if (m_parent.CustomDeviceTreeview.Context_AlarmIn.Items[0].Selected)
			{
			}
		}

		private void Context_AlarmOut_ItemClicked(Object sender, ToolStripItemClickedEventArgs e)
		{
			// Item 0 switches the relay on (status 1) and item 1 switches it off (status 0).
			// Otherwise the two branches are the same.
			if (m_parent.CustomDeviceTreeview.Context_AlarmOut.Items[0].Selected) //on
			{
				RequestObj reqObj = new RequestObj();

				Relay alarmOut = new Relay(Guid.Empty, Guid.Empty);
				// Check_SelectedNodeAlarmOut fills alarmOut from the selected node by ref. The
				// request carries only its Uuid and the wanted status.
				m_parent.Check_SelectedNodeAlarmOut(ref alarmOut);

				AlarmOutCtrl aOut = new AlarmOutCtrl();
				aOut.Uuid = alarmOut.Uuid;
				aOut.m_nStatus = 1;

				reqObj.m_lstData.Add(aOut);
				reqObj.m_nCommand = REQ_TYPE.SET_ALARM;
				m_parent.Request(reqObj);
			}
			else if (m_parent.CustomDeviceTreeview.Context_AlarmOut.Items[1].Selected) //off
			{
				RequestObj reqObj = new RequestObj();

				Relay alarmOut = new Relay(Guid.Empty, Guid.Empty);
				m_parent.Check_SelectedNodeAlarmOut(ref alarmOut);

				AlarmOutCtrl aOut = new AlarmOutCtrl();
				aOut.Uuid = alarmOut.Uuid;
				aOut.m_nStatus = 0;

				reqObj.m_lstData.Add(aOut);
				reqObj.m_nCommand = REQ_TYPE.SET_ALARM;
				m_parent.Request(reqObj);
			}
		}

		#endregion

		#region Context

		#region Ground
		
		private void GroundMenu_FindObject_Click(Object sender, EventArgs e)
		{
			// FindObjectExist stops a second FindForm from opening. While it stays true, this
			// click does nothing. The form's close event is routed to
			// m_parent.Close_FindObjectFormStatus.
			if (!m_parent.FindObjectExist)
			{
				m_parent.FindObjectExist = true;
				Screen scr = Screen.FromControl(m_parent);
				FindObjectForm = new FindForm(scr);
				FindObjectForm.FindNode += new FindForm.OnFind(this.NodeFindForm_FindNode_ALL);
				FindObjectForm.CloseForm += new FindForm.OnClose(m_parent.Close_FindObjectFormStatus);
				FindObjectForm.Show();
			}
		}

		private void GroundMenu_SortUID_Click(Object sender, EventArgs e)
		{
			// Each sort installs a comparer on the whole tree, sorts, recalculates the tree size,
			// and records the mode in m_nSortMode.
			m_parent.CustomDeviceTreeview.treeView.TreeViewNodeSorter = new NodeSorterByUID();
			m_parent.CustomDeviceTreeview.treeView.Sort();

			m_parent.CustomDeviceTreeview.ChangeTreeSize();

			m_nSortMode = SORT_MODE.UID;
		}

		private void GroundMenu_SortName_Click(Object sender, EventArgs e)
		{
			SortbyName();
		}

		private void GroundMenu_SortType_Click(Object sender, EventArgs e)
		{
			SortbyType(m_parent.CustomDeviceTreeview.treeView.Nodes);
		}

		private void GroundMenu_SortConnected_Click(Object sender, EventArgs e)
		{
			SortbyConnected(m_parent.CustomDeviceTreeview.treeView.Nodes);
		}
        private void GroundMenu_ExpandAll_Click(object sender, EventArgs e)
        {
            // FindLastNode runs before expansion. BeginUpdate and EndUpdate hold back repainting
            // while every node opens.
            m_parent.CustomDeviceTreeview.FindLastNode();
            m_parent.CustomDeviceTreeview.treeView.BeginUpdate();
            // bExpandAll is true only for the duration of ExpandAll and is lowered again before
            // EndUpdate.
            m_parent.CustomDeviceTreeview.treeView.bExpandAll = true;
            m_parent.CustomDeviceTreeview.treeView.ExpandAll();
            m_parent.CustomDeviceTreeview.treeView.bExpandAll = false;
            m_parent.CustomDeviceTreeview.treeView.EndUpdate();
        }
        private void GroundMenu_CollapseAll_Click(object sender, EventArgs e)
        {
            // Mirrors expand-all, but the size is recalculated here inside the update block, after
            // the nodes have collapsed.
            m_parent.CustomDeviceTreeview.treeView.BeginUpdate();
            m_parent.CustomDeviceTreeview.treeView.bCollapseAll = true;
            m_parent.CustomDeviceTreeview.treeView.CollapseAll();
            m_parent.CustomDeviceTreeview.treeView.bCollapseAll = false;
            m_parent.CustomDeviceTreeview.ChangeTreeSize();
            m_parent.CustomDeviceTreeview.treeView.EndUpdate();
        }

		private void GroundMenu_HideDevice_Click(Object sender, EventArgs e)
		{
			// Toggles m_bShowDevice, so the menu text always offers the opposite action. The tree
			// is then rebuilt through Add_Object_Tree in both cases.
			if (m_bShowDevice)
			{
				m_parent.CustomDeviceTreeview.GroundMenu_HideDevice.Text = m_parent.Strings.str_ShowDeviceNode;
				m_bShowDevice = false;
				Add_Object_Tree(null, EVENT_TYPE.EVENT_NONE);
			}
			else
			{
				m_parent.CustomDeviceTreeview.GroundMenu_HideDevice.Text = m_parent.Strings.str_HideDeviceNode;
				m_bShowDevice = true;
				Add_Object_Tree(null, EVENT_TYPE.EVENT_NONE);
			}
		}

		private void NodeFindForm_FindNode_ALL(Boolean IsDown, String text)
		{
			// Called by FindForm for each search request. IsDown chooses a forward or a backward
			// search. The notice box is built on every call but shown, modally, only when nothing
			// matches.
			Screen scr = Screen.FromControl(m_parent);
			OneBtnForm NoticeBox = new OneBtnForm(Language.GetInstance().GetText("IDS_CMS_SEARCH_ERROR"), MSG_IMAGE_TYPE.ALERT_IMAGE, scr);
			NoticeBox.TopMost = true;
			NoticeBox.MessageText = Language.GetInstance().GetText("IDS_CMS_TEXT_NOT_FOUND");

			// Neither direction wraps around. Reaching the end or the start of the tree without a
			// match counts as not found.
			if (IsDown)
			{
				if (TreeNodeNextFindAll(text) == true)
				{
					m_parent.CustomDeviceTreeview.treeView.Focus();
				}
				else
				{
					NoticeBox.ShowDialog();
				}
			}
			else
			{
				if (TreeNodePrevFindAll(text))
				{
					m_parent.CustomDeviceTreeview.treeView.Focus();

				}
				else
				{
					NoticeBox.ShowDialog();
				}
			}
		}

		/// <summary>
		///  다음 장치를 진행한다.
		/// </summary>
		/// <param name="NodeText"></param>
		/// <returns></returns>
		private Boolean TreeNodeNextFindAll(String NodeText)
		{
			// Finds the first node after the start node, in pre-order (each parent before its
			// children, roots in order), whose text contains NodeText, ignoring case. The start
			// node is the selection, or the first root when nothing is selected. The start node
			// itself is never a result.
			TreeNode rNode = new TreeNode();
			TreeNode nextNode = new TreeNode();

			if (m_parent.CustomDeviceTreeview.treeView.SelectedNode != null)
			{
				rNode = m_parent.CustomDeviceTreeview.treeView.SelectedNode;
			}
			else
			{
				if (m_parent.CustomDeviceTreeview.treeView.Nodes.Count > 0)
				{
					rNode = m_parent.CustomDeviceTreeview.treeView.Nodes[0];
				}
				else
					return false;
			}

			TreeNode destNode = null;
			Boolean StartPass = false;

			// The recursion runs over each root in turn, testing the roots too, and marks
			// bStartPass once it reaches rNode.
			foreach (TreeNode rootNode in m_parent.CustomDeviceTreeview.treeView.Nodes)
			{
				// Roots are tested here, before their own children. Example: roots R1 (children a,
				// b) and R2, with a selected and text "r". Inside R1's subtree, a sets the pass
				// and b fails. The loop then reaches R2, which matches and is selected.
				if (rootNode == rNode)
					StartPass = true;
				else if (StartPass && rootNode.Text.ToLower().IndexOf(NodeText.ToLower()) >= 0)
				{
					destNode = rootNode;
					break;
				}

				// A true return means a match was stored in destNode. Otherwise the search goes on
				// to the next root with StartPass carried over.
				if (TreeNodeFindAll(rootNode, rNode, NodeText, true, ref StartPass, ref destNode))
					break;
			}

			if (destNode != null)
			{
				m_parent.CustomDeviceTreeview.treeView.SelectedNode = destNode;
				return true;
			}
			else
				return false;
		}

		/// <summary>
		///  이전 장치를 진행한다.
		/// </summary>
		/// <param name="NodeText"></param>
		/// <returns></returns>
		private Boolean TreeNodePrevFindAll(String NodeText)
		{
			// Finds the nearest earlier node in the same pre-order whose text contains NodeText.
			// Every match before the start node overwrites destNode, so the last one kept is the
			// closest.
			TreeNode rNode = new TreeNode();
			TreeNode prevNode = new TreeNode();

			if (m_parent.CustomDeviceTreeview.treeView.SelectedNode != null)
			{
				rNode = m_parent.CustomDeviceTreeview.treeView.SelectedNode;
			}
			else
			{
				if (m_parent.CustomDeviceTreeview.treeView.Nodes.Count > 0)
				{
					rNode = m_parent.CustomDeviceTreeview.treeView.Nodes[0];
				}
				else
					return false;
			}

			TreeNode destNode = null;
			Boolean StartPass = false;

			// Example: roots Cam1 (children Cam2, Door) and Cam3, with Cam3 selected and text
			// "cam". Cam1 and then Cam2 are stored, Door fails, and the loop stops at Cam3, so
			// Cam2 is selected.
			foreach (TreeNode rootNode in m_parent.CustomDeviceTreeview.treeView.Nodes)
			{
				// Reaching the start root ends the walk before it or its children are tested.
				if (rootNode == rNode)
					break;

				if (rootNode.Text.ToLower().IndexOf(NodeText.ToLower()) >= 0)
					destNode = rootNode;

				if (TreeNodeFindAll(rootNode, rNode, NodeText, false, ref StartPass, ref destNode))
					break;
			}

			if (destNode != null)
			{
				m_parent.CustomDeviceTreeview.treeView.SelectedNode = destNode;
				return true;
			}
			else
				return false;
		}

		/// <summary>
		///  장치를 찾는다.
		/// </summary>
		/// <param name="NodeParent">장치 노드</param>
		/// <param name="NodeStart">시작 노드</param>
		/// <param name="strDest">찾을 문자</param>
		/// <param name="bNext">다음</param>
		/// <param name="bStartPass">시작노드를 지나는지 여부</param>
		/// <param name="DestNode">찾은 노드</param>
		/// <returns></returns>
		private Boolean TreeNodeFindAll(TreeNode NodeParent, TreeNode NodeStart, String strDest, Boolean bNext, ref Boolean bStartPass, ref TreeNode DestNode)
		{
			// Walks NodeParent's subtree in pre-order. bStartPass and DestNode are shared by ref
			// across every level, and the callers carry them from one root to the next. Entering
			// the start node marks the pass, so its descendants count as lying after it.
			if (NodeStart == NodeParent)
			{
				bStartPass = true;
			}

			// Forward mode tests only children after the pass and returns true on the first match,
			// which unwinds every level at once.
			if (bNext)
			{
				foreach (TreeNode NodeChild in NodeParent.Nodes)
				{
					if (NodeStart == NodeChild)
					{
						bStartPass = true;
					}
					else if (bStartPass)
					{
						String str = NodeChild.Text.ToLower();
						strDest = strDest.ToLower();

						Int32 nFind = str.IndexOf(strDest);

						if (nFind < 0)
						{
						}
						else
						{
							DestNode = NodeChild;
							return true;
						}
					}

					if (TreeNodeFindAll(NodeChild, NodeStart, strDest, bNext, ref bStartPass, ref DestNode) == true)
						return true;
				}
			}
			else
			{
				// Backward mode keeps overwriting DestNode with each match until the start node is
				// reached. It then returns true, so nothing after the start is examined.
				foreach (TreeNode NodeChild in NodeParent.Nodes)
				{
					if (NodeStart == NodeChild)
					{
						bStartPass = true;
					}

					// The check comes before the match test, so the start node is never stored as
					// its own result.
					if (bStartPass)
						return true;

					String str = NodeChild.Text.ToLower();
					strDest = strDest.ToLower();

					Int32 nFind = str.IndexOf(strDest);

					if (nFind < 0)
					{
					}
					else
					{
						DestNode = NodeChild;
					}

					if (TreeNodeFindAll(NodeChild, NodeStart, strDest, bNext, ref bStartPass, ref DestNode) == true)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Same steps as the UID sort, using the name comparer.
		/// </summary>
		private void SortbyName()
		{
			m_parent.CustomDeviceTreeview.treeView.TreeViewNodeSorter = new NodeSorterByName();
			m_parent.CustomDeviceTreeview.treeView.Sort();

			m_parent.CustomDeviceTreeview.ChangeTreeSize();

			m_nSortMode = SORT_MODE.NAME;
		}

		/// <summary>
		/// sendNodes is not read. The sort always covers the whole tree.
		/// </summary>
		private void SortbyType(TreeNodeCollection sendNodes)
		{
			m_parent.CustomDeviceTreeview.treeView.TreeViewNodeSorter = new NodeSorterByType();
			m_parent.CustomDeviceTreeview.treeView.Sort();

			m_parent.CustomDeviceTreeview.ChangeTreeSize();

			m_nSortMode = SORT_MODE.TYPE;
		}

		private void SortbyConnected(TreeNodeCollection sendNodes)
		{
			m_parent.CustomDeviceTreeview.treeView.TreeViewNodeSorter = new NodeSorterByConnect();
			m_parent.CustomDeviceTreeview.treeView.Sort();

			m_parent.CustomDeviceTreeview.ChangeTreeSize();

			m_nSortMode = SORT_MODE.CONNECT;
		}

		#endregion

		private void CustomDeviceTreeview_KeyDown(Object sender, KeyEventArgs e)
		{
            // Ctrl+F opens the same FindForm, behind the same FindObjectExist guard, as the Find
            // menu item.
            if( e.Control && e.KeyCode == Keys.F )
            {
                if (!m_parent.FindObjectExist)
                {
                    m_parent.FindObjectExist = true;
                    Screen scr = Screen.FromControl(m_parent);
                    FindObjectForm = new FindForm(scr);
                    FindObjectForm.FindNode += new FindForm.OnFind(this.NodeFindForm_FindNode_ALL);
                    FindObjectForm.CloseForm += new FindForm.OnClose(m_parent.Close_FindObjectFormStatus);
                    FindObjectForm.Show();
                }
            }
		}

		private void Device_item5_DropDownItemClicked(Object sender, ToolStripItemClickedEventArgs e)
		{
			// Check_SelectedNodeDevice fills rec from the selected node by ref. The clicked item
			// is then found by its Selected flag.
			Recorder rec = new Recorder(Guid.Empty, Guid.Empty);
			m_parent.Check_SelectedNodeDevice(ref rec);

			for (Int32 i = 0; i < m_parent.CustomDeviceTreeview.Device_item5.DropDownItems.Count; i++)
			{
				if (m_parent.CustomDeviceTreeview.Device_item5.DropDownItems[i].Selected)
				{
					// The item's Text holds the app ID set by Res_GetCameraAppList, while its Name
					// holds the version.
					String appID = m_parent.CustomDeviceTreeview.Device_item5.DropDownItems[i].Text;
					String address = rec.NetInfo.GetAddress(ADDRESS_TYPE.WEB_ADDR0);
					// The page address is built from the recorder's WEB_ADDR0 address, with the
					// app ID used both as a path segment and as the AppName query value. It is
					// opened with IExplore.exe.
					String queryString = String.Format("http://{0}/home/setup/opensdk/html/{1}/index.html?AppName={2}", address, appID, appID);
					System.Diagnostics.Process.Start("IExplore.exe", queryString);
					return;
				}
			}
		}

		private void Device_item5_MouseDown(Object sender, MouseEventArgs e)
		{
			Recorder rec = new Recorder(Guid.Empty, Guid.Empty);
			m_parent.Check_SelectedNodeDevice(ref rec);

			// Asks for the selected recorder's app list with a REQ_OPENAPPLIST request that
			// carries only the recorder's Uuid. Res_GetCameraAppList is the method here that turns
			// an OpenAppList into Device_item5 drop-down items.
			RequestObj reqObj = new RequestObj();

			OpenAppList lstApp = new OpenAppList();
			lstApp.Uuid = rec.Uuid;
			reqObj.m_nCommand = REQ_TYPE.REQ_OPENAPPLIST;
			reqObj.m_lstData.Add(lstApp);

			m_parent.Request(reqObj);
		}

		/// <summary>
		/// Lets Res_GetCameraAppList re-invoke itself through Control.Invoke.
		/// </summary>
		public delegate void Del_Res_GetCameraAppList(OpenAppList lstApp);

		public void Res_GetCameraAppList(OpenAppList lstApp)
		{
			// When called off the UI thread, the call is marshalled with Invoke, which blocks the
			// caller until the UI thread has run the else branch.
			if (InvokeRequired)
			{
				Del_Res_GetCameraAppList Res = new Del_Res_GetCameraAppList(Res_GetCameraAppList);

				Invoke(Res, new Object[] {lstApp});
			}
			else
			{
				// A null list leaves the menus unchanged and unshown. Otherwise each app becomes
				// one menu item.
				if ((lstApp.m_lstOpenAppList != null))
				{
					for (Int32 i = 0; i < lstApp.m_lstOpenAppList.Count; i++)
					{
						ToolStripMenuItem item = new ToolStripMenuItem();
						item.Text = lstApp.m_lstOpenAppList[i].m_strAppID;
						item.Name = lstApp.m_lstOpenAppList[i].m_strVersion;
						item.Enabled = true;
						item.Visible = true;
						m_parent.CustomDeviceTreeview.Device_item5.DropDownItems.Add(item);
					}
					// The device context menu is shown first, and then the app drop-down is opened
					// on it.
					m_parent.CustomDeviceTreeview.Context_Device.Show();
					m_parent.CustomDeviceTreeview.Device_item5.ShowDropDown();
				}
			}
		}

		#region 이벤트 초기화

		/// <summary>
		///	 장치 트리 이벤트 초기화
		/// </summary>
		private void InitDeviceTreeEvent()
		{
			// Hooks every handler for the parent type. Each call adds another subscription to each
			// event, so it must run only once per tree, or the handlers would fire repeatedly.
			if (m_parent.ParentMan_Type == MAN_TYPE.WEB_CLIENT)
			{
				m_parent.CustomDeviceTreeview.treeView.MouseUp += new MouseEventHandler(this.DeviceTreeView_MouseUp);
				m_parent.CustomDeviceTreeview.treeView.AfterCheck += new TreeViewEventHandler(this.treeView_AfterCheck);
                m_parent.CustomDeviceTreeview.treeView.OnNodeClick += new CustomTreeView.DeleNodeMouseClick(this.treeView_NodeMouseClick);

				m_parent.CustomDeviceTreeview.pnlMain.MouseClick += new MouseEventHandler(pnlMain_MouseClick);

				m_parent.CustomDeviceTreeview.GroundMenu_FindObject.Click += new System.EventHandler(GroundMenu_FindObject_Click);
				m_parent.CustomDeviceTreeview.GroundMenu_SortUID.Click += new System.EventHandler(GroundMenu_SortUID_Click);
				m_parent.CustomDeviceTreeview.GroundMenu_SortName.Click += new System.EventHandler(GroundMenu_SortName_Click);
				m_parent.CustomDeviceTreeview.GroundMenu_SortType.Click += new System.EventHandler(GroundMenu_SortType_Click);
				m_parent.CustomDeviceTreeview.GroundMenu_SortConnected.Click += new System.EventHandler(GroundMenu_SortConnected_Click);
                m_parent.CustomDeviceTreeview.GroundMenu_ExpandAll.Click += new System.EventHandler(GroundMenu_ExpandAll_Click);
                m_parent.CustomDeviceTreeview.GroundMenu_CollapseAll.Click += new System.EventHandler(GroundMenu_CollapseAll_Click);
                m_parent.CustomDeviceTreeview.GroundMenu_HideDevice.Click += new System.EventHandler(GroundMenu_HideDevice_Click);

				m_parent.CustomDeviceTreeview.Context_Group.ItemClicked += new ToolStripItemClickedEventHandler(Context_Group_ItemClicked);
				m_parent.CustomDeviceTreeview.Context_Camera.ItemClicked += new ToolStripItemClickedEventHandler(Context_Camera_ItemClicked);
				m_parent.CustomDeviceTreeview.Context_Device.ItemClicked += new ToolStripItemClickedEventHandler(Context_Device_ItemClicked);

				m_parent.CustomDeviceTreeview.treeView.KeyDown += new KeyEventHandler(this.CustomDeviceTreeview_KeyDown);

				m_parent.CustomDeviceTreeview.Device_item5.MouseDown += new MouseEventHandler(Device_item5_MouseDown);
				m_parent.CustomDeviceTreeview.Device_item5.DropDownItemClicked += new ToolStripItemClickedEventHandler(Device_item5_DropDownItemClicked);
			}
			else if (m_parent.ParentMan_Type == MAN_TYPE.SMART_VIEWER)
			{
				// Same as the web client set, except that AfterCheck goes to
				// EventViewerAfterCheck.
				m_parent.CustomDeviceTreeview.treeView.MouseUp += new MouseEventHandler(this.DeviceTreeView_MouseUp);
				m_parent.CustomDeviceTreeview.treeView.AfterCheck += new TreeViewEventHandler(EventViewerAfterCheck);
				m_parent.CustomDeviceTreeview.treeView.OnNodeClick += new CustomTreeView.DeleNodeMouseClick(this.treeView_NodeMouseClick);

				m_parent.CustomDeviceTreeview.pnlMain.MouseClick += new MouseEventHandler(pnlMain_MouseClick);

				m_parent.CustomDeviceTreeview.GroundMenu_FindObject.Click += new System.EventHandler(GroundMenu_FindObject_Click);
				m_parent.CustomDeviceTreeview.GroundMenu_SortUID.Click += new System.EventHandler(GroundMenu_SortUID_Click);
				m_parent.CustomDeviceTreeview.GroundMenu_SortName.Click += new System.EventHandler(GroundMenu_SortName_Click);
				m_parent.CustomDeviceTreeview.GroundMenu_SortType.Click += new System.EventHandler(GroundMenu_SortType_Click);
				m_parent.CustomDeviceTreeview.GroundMenu_SortConnected.Click += new System.EventHandler(GroundMenu_SortConnected_Click);
                m_parent.CustomDeviceTreeview.GroundMenu_ExpandAll.Click += new System.EventHandler(GroundMenu_ExpandAll_Click);
                m_parent.CustomDeviceTreeview.GroundMenu_CollapseAll.Click += new System.EventHandler(GroundMenu_CollapseAll_Click);
                m_parent.CustomDeviceTreeview.GroundMenu_HideDevice.Click += new System.EventHandler(GroundMenu_HideDevice_Click);

				m_parent.CustomDeviceTreeview.Context_Group.ItemClicked += new ToolStripItemClickedEventHandler(Context_Group_ItemClicked);
				m_parent.CustomDeviceTreeview.Context_Camera.ItemClicked += new ToolStripItemClickedEventHandler(Context_Camera_ItemClicked);
				m_parent.CustomDeviceTreeview.Context_Device.ItemClicked += new ToolStripItemClickedEventHandler(Context_Device_ItemClicked);

				m_parent.CustomDeviceTreeview.treeView.KeyDown += new KeyEventHandler(this.CustomDeviceTreeview_KeyDown);

				m_parent.CustomDeviceTreeview.Device_item5.MouseDown += new MouseEventHandler(Device_item5_MouseDown);
				m_parent.CustomDeviceTreeview.Device_item5.DropDownItemClicked += new ToolStripItemClickedEventHandler(Device_item5_DropDownItemClicked);
			}
			else
			{
				// Every other type also gets node dragging, node double-click, and the alarm-in
				// and alarm-out context menus.
				m_parent.CustomDeviceTreeview.treeView.MouseUp += new MouseEventHandler(this.DeviceTreeView_MouseUp);
				m_parent.CustomDeviceTreeview.treeView.OnNodeDrag += new CustomTreeView.DeleNodeDrag(this.treeView_OnNodeDrag);
				m_parent.CustomDeviceTreeview.treeView.AfterCheck += new TreeViewEventHandler(this.treeView_AfterCheck);
                m_parent.CustomDeviceTreeview.treeView.OnNodeClick += new CustomTreeView.DeleNodeMouseClick(this.treeView_NodeMouseClick);
				m_parent.CustomDeviceTreeview.treeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.treeView_NodeMouseDoubleClick);

				m_parent.CustomDeviceTreeview.pnlMain.MouseClick += new MouseEventHandler(pnlMain_MouseClick);

				m_parent.CustomDeviceTreeview.GroundMenu_FindObject.Click += new System.EventHandler(GroundMenu_FindObject_Click);
				m_parent.CustomDeviceTreeview.GroundMenu_SortUID.Click += new System.EventHandler(GroundMenu_SortUID_Click);
				m_parent.CustomDeviceTreeview.GroundMenu_SortName.Click += new System.EventHandler(GroundMenu_SortName_Click);
				m_parent.CustomDeviceTreeview.GroundMenu_SortType.Click += new System.EventHandler(GroundMenu_SortType_Click);
				m_parent.CustomDeviceTreeview.GroundMenu_SortConnected.Click += new System.EventHandler(GroundMenu_SortConnected_Click);
                m_parent.CustomDeviceTreeview.GroundMenu_ExpandAll.Click += new System.EventHandler(GroundMenu_ExpandAll_Click);
                m_parent.CustomDeviceTreeview.GroundMenu_CollapseAll.Click += new System.EventHandler(GroundMenu_CollapseAll_Click);
                m_parent.CustomDeviceTreeview.GroundMenu_HideDevice.Click += new System.EventHandler(GroundMenu_HideDevice_Click);

				m_parent.CustomDeviceTreeview.Context_Group.ItemClicked += new ToolStripItemClickedEventHandler(Context_Group_ItemClicked);
				m_parent.CustomDeviceTreeview.Context_AlarmOut.ItemClicked += new ToolStripItemClickedEventHandler(Context_AlarmOut_ItemClicked);
				m_parent.CustomDeviceTreeview.Context_AlarmIn.ItemClicked += new ToolStripItemClickedEventHandler(Context_AlarmIn_ItemClicked);
				m_parent.CustomDeviceTreeview.Context_Camera.ItemClicked += new ToolStripItemClickedEventHandler(Context_Camera_ItemClicked);
				m_parent.CustomDeviceTreeview.Context_Device.ItemClicked += new ToolStripItemClickedEventHandler(Context_Device_ItemClicked);

				m_parent.CustomDeviceTreeview.treeView.KeyDown += new KeyEventHandler(this.CustomDeviceTreeview_KeyDown);


				m_parent.CustomDeviceTreeview.Device_item5.MouseDown += new MouseEventHandler(Device_item5_MouseDown);
				m_parent.CustomDeviceTreeview.Device_item5.DropDownItemClicked += new ToolStripItemClickedEventHandler(Device_item5_DropDownItemClicked);
			}
		}

		#endregion

		#endregion
	}

	#endregion
}
