/*
 * Drives the favorites tree inside the parent MenuComponent's layout list panel. It wires the
 * tree's mouse events and a three-item context menu (add, delete, modify), and turns menu choices
 * into ADD_OBJ, DEL_OBJ and SET_OBJ requests sent through the parent's Request. Tree nodes are
 * updated only later, when OnResponse or OnEvent delivers results. A favorite stores a layout
 * pattern plus camera GUIDs copied from the selected screen, and double-clicking one rebuilds a
 * Layout and applies it to the monitor chosen in the panel. Every node is keyed by the favorite's
 * Uuid string, which is how rename and removal find it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using CommonMessageForms;
using CommonLib;
using CommonLib.Channels;

using CommonCustomControlLib.CustomTreeView;
using CustomControls;
using XScreenCtrl;

namespace CommonModuleLib
{
    /// <summary>
    /// Draws nothing itself. Every handler reaches the tree, context menu and screens through
    /// m_Parent.
    /// </summary>
    public class FavoritePanelCtrl : Control
    {
        /// <summary>
        /// Set once by the constructor. It is dereferenced without null checks everywhere except
        /// Dispose, so the parent's FavoirtePanels and sTree_LayoutTree must already exist when
        /// this control is built.
        /// </summary>
        private MenuComponent m_Parent = null;

        /// <summary>
        /// Disposes the base first, then removes the five handlers that InitEvents attached. The
        /// new delegates have the same target and method, so each -= matches the earlier +=. The
        /// nested checks skip unsubscribing when the parent, panel or tree is already gone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (m_Parent != null)
            {
                if (m_Parent.FavoirtePanels != null)
                {
                    if (m_Parent.FavoirtePanels.sTree_LayoutTree != null)
                    {
                        m_Parent.FavoirtePanels.OnChangeMonitorBtn_Click -= new CustomControls.CustomLayoutList.ChangeMonitorBtn_Click(FavoirtePanels_OnChangeMonitorBtn_Click);
                        m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.MouseDown -= new MouseEventHandler(treeView_MouseDown);
                        m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.ItemClicked -= new ToolStripItemClickedEventHandler(Context_Favorite_ItemClicked);
                        m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.NodeMouseClick -= new TreeNodeMouseClickEventHandler(treeView_NodeMouseClick);
                        m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.NodeMouseDoubleClick -= new TreeNodeMouseClickEventHandler(treeView_NodeMouseDoubleClick);
                    }                  
                }
            }
        }

        /// <summary>
        /// Stays Guid.Empty until OnEvent receives a USER event. Req_AddFavorite and
        /// Req_ModifyFavorite copy it into ParentUuid, so favorites saved before that event carry
        /// an empty owner.
        /// </summary>
        private Guid m_CurrentUserID = Guid.Empty;
        /// <summary>
        /// One name-entry dialog is shared by both add and modify. Its title is rewritten before
        /// each ShowDialog, and its texts are reloaded on a language sleeve event.
        /// </summary>
        private FavoriteForm FavoriteFrm = new FavoriteForm(string.Format("{0} {1}", Language.GetInstance().GetText("IDS_CMS_FAVORITE"), Language.GetInstance().GetText("IDS_CMS_ADD")), MSG_IMAGE_TYPE.TYPE_BLANK, null);
        /// <summary>
        /// Yes/no confirmation reused for every delete. Its message and title are set just before
        /// each ShowDialog.
        /// </summary>
        private TwoBtnForm FavoriteDelete = new TwoBtnForm(string.Format("{0} {1}", Language.GetInstance().GetText("IDS_CMS_FAVORITE"), Language.GetInstance().GetText("IDS_CMS_DELETE")), MSG_IMAGE_TYPE.TYPE_BLANK, MSG_FORM_TYPE.YESNO, null);

        /// <summary>
        /// Created lazily by ShowMessage and then reused while its window handle is alive.
        /// </summary>
        private OneBtnForm WarnningForm = null;

        #region Favorites
        /// <summary>
        /// m_Parent must be assigned before InitEvents and InitFavoiteContextItem run, because both
        /// reach through it.
        /// </summary>
        public FavoritePanelCtrl(MenuComponent sendParent)
        {
            m_Parent = sendParent;
            InitEvents();
            InitFavoiteContextItem();
        }

        /// <summary>
        /// Sets the captions, then appends add, delete and modify in that order. The click and
        /// right-click handlers identify the items only by index 0, 1 and 2, so this order must
        /// stay in step with them.
        /// </summary>
        private void InitFavoiteContextItem()
        {
            this.InitLanguage();
            m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items.Add(m_Parent.FavoirtePanels.sTree_LayoutTree.FavoriteAdd);
            m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items.Add(m_Parent.FavoirtePanels.sTree_LayoutTree.FavoriteDlete);
            m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items.Add(m_Parent.FavoirtePanels.sTree_LayoutTree.FavoriteModify);
        }

        /// <summary>
        /// Public so that captions can be refreshed from the parent's Strings again after the
        /// constructor. It only changes text, not the items.
        /// </summary>
        public void InitLanguage()
        {
            m_Parent.FavoirtePanels.sTree_LayoutTree.FavoriteAdd.Text = m_Parent.Strings.str_Add;
            m_Parent.FavoirtePanels.sTree_LayoutTree.FavoriteDlete.Text = m_Parent.Strings.str_Delete;
            m_Parent.FavoirtePanels.sTree_LayoutTree.FavoriteModify.Text = m_Parent.Strings.str_Modify;
        }

        /// <summary>
        /// Each subscription here has a matching removal in Dispose, so the two lists must be
        /// changed together.
        /// </summary>
        private void InitEvents()
        {
            m_Parent.FavoirtePanels.OnChangeMonitorBtn_Click += new CustomLayoutList.ChangeMonitorBtn_Click(FavoirtePanels_OnChangeMonitorBtn_Click);
            m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.MouseDown += new MouseEventHandler(treeView_MouseDown);
            m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.ItemClicked += new ToolStripItemClickedEventHandler(Context_Favorite_ItemClicked);
            m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.NodeMouseClick += new TreeNodeMouseClickEventHandler(treeView_NodeMouseClick);
            m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(treeView_NodeMouseDoubleClick);
        }

        /// <summary>
        /// Snapshots the screen list to an array, looks up the selected favorite, and builds a
        /// fresh Layout from its pattern, name and camera slots. It then applies that Layout to
        /// each screen whose ID matches the panel's MonitorScreenID. A missing node Tag or a failed
        /// favorite lookup returns without touching any screen.
        /// </summary>
        private void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            XScreenCtrl.XScreen[] m_Screens = null;
            m_Screens = m_Parent.m_lstScreen.ToArray();

            if (m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.SelectedNode != null)
            {
                // The cast runs before the null check below. A null Tag casts to null, and the
                // check returns before nInfo is used.
                NodeInfo nInfo = (NodeInfo)m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.SelectedNode.Tag;

                if (m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.SelectedNode.Tag == null)
                    return;

                CommonLib.Channels.Favorite tmpFavorite = m_Parent.m_DataCenter.GetConfig(new Guid(nInfo.UID)) as CommonLib.Channels.Favorite;

                if (tmpFavorite == null)
                    return;

                CommonLib.Channels.Layout savePopupLayout = new Layout();

                savePopupLayout.m_nPattern = tmpFavorite.m_nPattern;
                savePopupLayout.Name = tmpFavorite.Name;

                // A slot is copied only when its camera still exists as a non-transparent Camera
                // and is listed in the site table. Other slots keep whatever the new Layout holds.
                // For example, with three GUIDs where the second camera was removed, only slots 0
                // and 2 are filled. The new layout's array is indexed with the favorite's indices,
                // so both arrays are assumed to be the same length.
                for (int i = 0; i < tmpFavorite.m_lstCamGUID.Length; i++)
                {
                    Guid UID = tmpFavorite.m_lstCamGUID[i];
                    bool IsExistCamera = IsExistCamUID(UID);
                    bool IsAssigned = IsAssignedCamera(UID);

                    if (IsExistCamera && IsAssigned)
                    {
                        savePopupLayout.m_lstCamGUID[i] = UID;
                    }
                }

                // Applies to every screen with a matching nScreenID. If none matches, nothing
                // changes.
                for (int i = 0; i < m_Screens.Length; i++)
                {
                    if (m_Screens[i].nScreenID == m_Parent.FavoirtePanels.MonitorScreenID)
                    {
                        m_Screens[i].SetLayout(savePopupLayout, false);
                    }
                }  
            }
        }

        /// <summary>
        /// Returns true only when the data center returns a Camera for the GUID and its Capability
        /// flags lack IS_TRANSPARENT. A missing channel, a non-camera unit or a transparent camera
        /// all give false.
        /// </summary>
        private bool IsExistCamUID(Guid CamUID)
        {
            Camera tmpCamera = null;

            BaseUnit tmpUnit = m_Parent.m_DataCenter.GetChannel(CamUID);

            if (tmpUnit != null && tmpUnit is Camera)
            {
                tmpCamera = (Camera)tmpUnit;
            }

            if (tmpCamera != null && (tmpCamera.Capability & CAPABILITIES.IS_TRANSPARENT) != CAPABILITIES.IS_TRANSPARENT)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Looks only at the first site table in the config list. It reports whether any of that
        /// table's channel nodes has this Uuid. With no site table config at all, it returns false.
        /// </summary>
        private bool IsAssignedCamera(Guid UID)
        {
            List<BaseConfig> tmpSite = m_Parent.m_DataCenter.GetConfigList(CONFIGURATION_TYPE.SITETABLE);

            if (tmpSite == null || tmpSite.Count == 0)
                return false;

            SiteTable tmpSiteTable = m_Parent.m_DataCenter.GetSiteTable(tmpSite[0].Uuid);
            List<SiteTable.ChannelNode> channelList = tmpSiteTable.List;
            List<SiteTable.ChannelNode> hasCamera = channelList.FindAll(delegate(SiteTable.ChannelNode ch)
            {
                return ch.m_Uuid == UID;
            });

            if (hasCamera != null && hasCamera.Count > 0)
                return true;
            else
                return false;

        }

        /// <summary>
        /// Passes the button name and the parent's screen list to the panel, which does the actual
        /// monitor switch.
        /// </summary>
        private void FavoirtePanels_OnChangeMonitorBtn_Click(string btnName)
        {
            m_Parent.FavoirtePanels.ChangeMonitor(btnName, m_Parent.m_lstScreen);
        }

        /// <summary>
        /// Keeps at most one warning form. The first call creates and shows it. Later calls reuse
        /// it while its handle exists, activating and showing it again without setting MessageText,
        /// so the earlier text stays. Once the handle is gone, the old instance is disposed and a
        /// new one is built with the new text.
        /// </summary>
        public void ShowMessage(string strText)
        {
            if (WarnningForm == null)
            {
                WarnningForm = new OneBtnForm("", MSG_IMAGE_TYPE.TYPE_ERROR, null);
                WarnningForm.ParentScreeen = Screen.FromControl(m_Parent);
                WarnningForm.MessageText = strText;
                WarnningForm.TopMost = true;
                WarnningForm.Show();
            }
            else
            {
                if (WarnningForm.IsHandleCreated)
                {
                    WarnningForm.Activate();
                    WarnningForm.Show();
                }
                else
                {
                    WarnningForm.Dispose();
                    WarnningForm = null;
                    WarnningForm = new OneBtnForm("", MSG_IMAGE_TYPE.TYPE_ERROR, null);
                    WarnningForm.MessageText = strText;
                    WarnningForm.ParentScreeen = Screen.FromControl(m_Parent);
                    WarnningForm.TopMost = true;
                    WarnningForm.Show();
                }
            }
        }

        /// <summary>
        /// Works out the chosen action from the Selected flag of items 0, 1 and 2 rather than from
        /// the clicked item. The order set in InitFavoiteContextItem is therefore what maps clicks
        /// to add, delete and modify. An OK result with an empty name shows the input-name warning
        /// instead of sending a request.
        /// </summary>
        private void Context_Favorite_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items[0].Selected)
            {
                FavoriteFrm.FavoriteName = "";
                FavoriteFrm.ParentScreeen = Screen.FromControl(m_Parent);
                FavoriteFrm.TitleText = string.Format("{0} {1}", m_Parent.Strings.str_Favortie, m_Parent.Strings.str_Add);

                if (FavoriteFrm.ShowDialog() == DialogResult.OK)
                {
                    if (FavoriteFrm.FavoriteName == "")
                        ShowMessage(m_Parent.Strings.str_InputName);
                    else
                        Req_AddFavorite(FavoriteFrm.FavoriteName);
                }
            }
            else if (m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items[1].Selected)
            {
                // A request is sent only if the user confirms with OK. The tree node stays until
                // Res_DeleteObject or Evt_DeleteObject removes it.
                FavoriteDelete.ParentScreeen = Screen.FromControl(m_Parent);
                FavoriteDelete.MessageText = m_Parent.Strings.str_FavoriteDelete;
                FavoriteDelete.TitleText = string.Format("{0} {1}", m_Parent.Strings.str_Favortie, m_Parent.Strings.str_Delete);
                if (FavoriteDelete.ShowDialog() == DialogResult.OK)
                    Req_DeleteFavorite();
            }
            else if (m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items[2].Selected)
            {
                // The name is cleared first so that a stale name from an earlier add or modify is
                // not shown when no favorite can be found below.
                FavoriteFrm.FavoriteName = "";
                FavoriteFrm.ParentScreeen = Screen.FromControl(m_Parent);
                FavoriteFrm.TitleText = string.Format("{0} {1}", m_Parent.Strings.str_Favortie, m_Parent.Strings.str_Modify);

                // Prefills the dialog with the selected favorite's current name. With no
                // selection, or if the lookup fails, the field stays empty.
                if (m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.SelectedNode != null)
                {
                    NodeInfo nInfo = (NodeInfo)m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.SelectedNode.Tag;
      
                    CommonLib.Channels.Favorite tmpFavorite = m_Parent.m_DataCenter.GetConfig(new Guid(nInfo.UID)) as CommonLib.Channels.Favorite;
                    if (tmpFavorite != null)
                        FavoriteFrm.FavoriteName = tmpFavorite.Name;
                }

                if (FavoriteFrm.ShowDialog() == DialogResult.OK)
                {
                    if (FavoriteFrm.FavoriteName == "")
                        ShowMessage(m_Parent.Strings.str_InputName);
                    else
                        Req_ModifyFavorite(FavoriteFrm.FavoriteName);
                }
            } 
        }

        /// <summary>
        /// Takes the layout of the selected screen; if several screens are flagged, the last one in
        /// m_lstScreen wins. No selected screen means no request. Map, rundle and free tile modes
        /// are rejected with a warning. Otherwise the pattern and camera GUIDs are copied into a
        /// new Favorite and sent as ADD_OBJ. The node appears only when Res_AddObject or
        /// Evt_AddObject handles the reply.
        /// </summary>
        private void Req_AddFavorite(string FavoriteName)
        {
            Layout saveScreenLayout = null;

            for (int i = 0; i < m_Parent.m_lstScreen.Count; i++)
            {
                if (m_Parent.m_lstScreen[i].bSelectedScreen)
                {
                    saveScreenLayout = m_Parent.m_lstScreen[i].GetLayout();
                }
            }

            if (saveScreenLayout == null)
                return;

            if (saveScreenLayout.m_nScreenMode == SCREEN_MODE.MODE_TILE_MAP || saveScreenLayout.m_nScreenMode == SCREEN_MODE.MODE_TILE_RUNDLE ||
                saveScreenLayout.m_nScreenMode == SCREEN_MODE.MODE_TILE_FREE)
            {
                ShowMessage(Language.GetInstance().GetText("IDS_CMS_MAPLAYOUT_NOTSUPPORT"));
                return;
            }

            Favorite tmpFavorite = new Favorite();
            tmpFavorite.Name = FavoriteName;
            tmpFavorite.ParentUuid = m_CurrentUserID;
            tmpFavorite.m_nPattern = saveScreenLayout.m_nPattern;
            // Copies from index 0 into the favorite's own array rather than assigning the layout's
            // array. This means later changes to the screen's layout object do not reach through
            // this reference.
            saveScreenLayout.m_lstCamGUID.CopyTo(tmpFavorite.m_lstCamGUID, 0);

            RequestObj req = new RequestObj();
            req.m_nCommand = REQ_TYPE.ADD_OBJ;
            req.m_lstData.Add(tmpFavorite);
            m_Parent.Request(req);
        }

        /// <summary>
        /// Sends the favorite object fetched from the data center as a DEL_OBJ request. A null Tag
        /// or a failed lookup sends nothing.
        /// </summary>
        private void Req_DeleteFavorite()
        {
            if (m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.SelectedNode != null)
            {
                NodeInfo nInfo = (NodeInfo)m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.SelectedNode.Tag;

                if (m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.SelectedNode.Tag == null)
                    return;

                CommonLib.Channels.Favorite tmpFavorite = m_Parent.m_DataCenter.GetConfig(new Guid(nInfo.UID)) as CommonLib.Channels.Favorite;

                if (tmpFavorite != null)
                {
                    RequestObj req = new RequestObj();
                    req.m_nCommand = REQ_TYPE.DEL_OBJ;
                    req.m_lstData.Add(tmpFavorite);
                    m_Parent.Request(req);
                }
            }
        }

        /// <summary>
        /// Rewrites the name, owner, pattern and camera GUIDs on the object returned by GetConfig,
        /// then sends it as SET_OBJ. The dialog has already been shown by this point, so a screen
        /// in a tile map, rundle or free mode is rejected only after a name is entered. The tree
        /// text changes only when the response or event arrives.
        /// </summary>
        private void Req_ModifyFavorite(string ModifyFavoriteName)
        {
            if (m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.SelectedNode != null)
            {
                NodeInfo nInfo = (NodeInfo)m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.SelectedNode.Tag;

                if (m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.SelectedNode.Tag == null)
                    return;

                CommonLib.Channels.Favorite tmpFavorite = m_Parent.m_DataCenter.GetConfig(new Guid(nInfo.UID)) as CommonLib.Channels.Favorite;

                if (tmpFavorite != null)
                {
                    Layout saveScreenLayout = null;

                    for (int i = 0; i < m_Parent.m_lstScreen.Count; i++)
                    {
                        if (m_Parent.m_lstScreen[i].bSelectedScreen)
                        {
                            saveScreenLayout = m_Parent.m_lstScreen[i].GetLayout();
                        }
                    }

                    if (saveScreenLayout == null)
                        return;
                    
                    if (saveScreenLayout.m_nScreenMode == SCREEN_MODE.MODE_TILE_MAP || saveScreenLayout.m_nScreenMode == SCREEN_MODE.MODE_TILE_RUNDLE ||
                        saveScreenLayout.m_nScreenMode == SCREEN_MODE.MODE_TILE_FREE)
                    {
                        ShowMessage(Language.GetInstance().GetText("IDS_CMS_MAPLAYOUT_NOTSUPPORT"));
                        return;
                    }                    

                    tmpFavorite.Name = ModifyFavoriteName;
                    tmpFavorite.ParentUuid = m_CurrentUserID;
                    tmpFavorite.m_nPattern = saveScreenLayout.m_nPattern;

                    saveScreenLayout.m_lstCamGUID.CopyTo(tmpFavorite.m_lstCamGUID, 0); 

                    RequestObj req = new RequestObj();
                    req.m_nCommand = REQ_TYPE.SET_OBJ;
                    req.m_lstData.Add(tmpFavorite);
                    m_Parent.Request(req);
                }
            }
        }     

        /// <summary>
        /// On a right button press, enables delete and modify only when the tree has nodes and one
        /// is selected; add stays enabled in every case. The menu then opens at the cursor,
        /// converted to the client coordinates of the panel's parent and raised by 30 pixels.
        /// </summary>
        private void treeView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.Nodes.Count == 0)
                {
                    m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items[1].Enabled = false;
                    m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items[2].Enabled = false;
                }
                else if (m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.SelectedNode == null)
                {
                    m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items[1].Enabled = false;
                    m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items[2].Enabled = false;
                }
                else
                {
                    m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items[1].Enabled = true;
                    m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items[2].Enabled = true;
                }

                Point clientCursorPos = m_Parent.FavoirtePanels.Parent.PointToClient(Cursor.Position);
                clientCursorPos.Y -= 30;
                m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Show(m_Parent.FavoirtePanels, clientCursorPos);
            }
        }

        /// <summary>
        /// Repeats the enabling and placement logic of treeView_MouseDown for right clicks on a
        /// node. Any change to one should be mirrored in the other.
        /// </summary>
        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.Nodes.Count == 0)
                {
                    m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items[1].Enabled = false;
                    m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items[2].Enabled = false;
                }
                else if (m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.SelectedNode == null)
                {
                    m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items[1].Enabled = false;
                    m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items[2].Enabled = false;
                }
                else
                {
                    m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items[1].Enabled = true;
                    m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Items[2].Enabled = true;
                }

                Point clientCursorPos = m_Parent.FavoirtePanels.Parent.PointToClient(Cursor.Position);
                clientCursorPos.Y -= 30;
                m_Parent.FavoirtePanels.sTree_LayoutTree.Context_Favorite.Show(m_Parent.FavoirtePanels, clientCursorPos);
            }
        }

        #endregion

        #region Event / Response

        /// <summary>
        /// Dispatches incoming events and always returns 0. Language changes whose sub-command is
        /// SUB_NOT_FROM_SERVER are ignored. A sleeve change reloads the dialog texts, and a
        /// resource change renames favorite nodes through Evt_UpdateObject. DEV_ADD, DEV_DEL,
        /// DEV_STATUS and any unlisted command do nothing.
        /// </summary>
        public int OnEvent(EventObj EvtObj)
        {
            switch (EvtObj.m_nCommand)
            {
                case EVENT_TYPE.USER:
                    SetCurrentUser(EvtObj);
                    break;
                case EVENT_TYPE.LANGUAGE_CHANGED:
                    if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.SUB_NOT_FROM_SERVER)
                    {
                        return 0;
                    }
                    if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.SUB_LANGUAGE_SLEEVE)
                    {
                        FavoriteFrm.LoadText();
                        FavoriteDelete.LoadText(MSG_FORM_TYPE.YESNO);
                    }
                    else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.SUB_LANGUAGE_RESOURCE)
                    {
                        Evt_UpdateObject(EvtObj);
                    }
                    break;
                case EVENT_TYPE.UPDATE_MULTIMONITOR:
                    UpdateMultiMonitor(EvtObj);
                    break;
                case EVENT_TYPE.ADD_OBJ:
                    Evt_AddObject(EvtObj);
                    break;
                case EVENT_TYPE.DEL_OBJ:
                    Evt_DeleteObject(EvtObj);
                    break;
                case EVENT_TYPE.DEV_ADD:
                    break;
                case EVENT_TYPE.DEV_DEL:
                    break;
                case EVENT_TYPE.DEV_STATUS:
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Routes each response by command, then resizes the tree after every response, including
        /// unlisted commands. Always returns 0.
        /// </summary>
        public int OnResponse(RequestObj ResObj)
        {
            switch (ResObj.m_nCommand)
            {
                case REQ_TYPE.SET_OBJ:
                    Res_UpdateObject(ResObj);
                    break;
                case REQ_TYPE.ADD_OBJ:
                    Res_AddObject(ResObj);
                    break;
                case REQ_TYPE.GET_OBJ:
                    Res_GetObject(ResObj);
                    break;
                case REQ_TYPE.DEL_OBJ:
                    Res_DeleteObject(ResObj);
                    break;
            }

            m_Parent.FavoirtePanels.sTree_LayoutTree.ChangeTreeSize();

            return 0;
        }
     
        /// <summary>
        /// Ignores the event contents and hands the current screen list to the panel's
        /// DeleteMonitor.
        /// </summary>
        private void UpdateMultiMonitor(EventObj evtobj)
        {
            m_Parent.FavoirtePanels.DeleteMonitor(m_Parent.m_lstScreen);
        }


        /// <summary>
        /// On success, finds each Favorite's node by its Uuid string at any depth and sets the node
        /// text to the new name. The exact type check skips anything that is not exactly Favorite,
        /// and failed responses change nothing.
        /// </summary>
        public void Res_UpdateObject(RequestObj ResObj)
        {
            if (ResObj.m_nResCode == RES_CODE.SUCCESS)
            {
                for (int i = 0; i < ResObj.m_lstData.Count; i++)
                {
                    if (ResObj.m_lstData[i].GetType() == typeof(Favorite))
                    {
                        Favorite tmpFavorite = (Favorite)ResObj.m_lstData[i];
                        TreeNode[] nodes = m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.Nodes.Find(tmpFavorite.Uuid.ToString(), true);
                        for (int j = 0; j < nodes.Length; j++)
                            nodes[j].Text = tmpFavorite.Name;
                    }
                }
            }
        }

        /// <summary>
        /// On success, finds nodes by the Uuid key at any depth and removes them through the tree's
        /// root collection. A failed response leaves the tree untouched.
        /// </summary>
        public void Res_DeleteObject(RequestObj ResObj)
        {
            if (ResObj.m_nResCode == RES_CODE.SUCCESS)
            {
                for (int i = 0; i < ResObj.m_lstData.Count; i++)
                {
                    if (ResObj.m_lstData[i].GetType() == typeof(Favorite))
                    {
                        Guid g = ((Favorite)ResObj.m_lstData[i]).Uuid;

                        TreeNode[] nodes = m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.Nodes.Find(g.ToString(), true);
                        for (int j = 0; j < nodes.Length; j++)
                            m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.Nodes.Remove(nodes[j]);
                    }
                }
            }
        }

        /// <summary>
        /// Same renaming as Res_UpdateObject, but driven by an event. OnEvent routes language
        /// resource changes here.
        /// </summary>
        public void Evt_UpdateObject(EventObj EvtObj)
        {
            if (EvtObj.m_nResCode == RES_CODE.SUCCESS)
            {
                for (int i = 0; i < EvtObj.m_lstData.Count; i++)
                {
                    if (EvtObj.m_lstData[i].GetType() == typeof(Favorite))
                    {
                        Favorite tmpFavorite = (Favorite)EvtObj.m_lstData[i];
                        TreeNode[] nodes = m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.Nodes.Find(tmpFavorite.Uuid.ToString(), true);
                        for (int j = 0; j < nodes.Length; j++)
                            nodes[j].Text = tmpFavorite.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a node for each exact Favorite in a successful event. AddFavoriteNode does not look
        /// for an existing node with the same key, so a favorite delivered twice gets two nodes.
        /// </summary>
        public void Evt_AddObject(EventObj EvtObj)
        {
            if (EvtObj.m_nResCode == RES_CODE.SUCCESS)
            {
                for (int i = 0; i < EvtObj.m_lstData.Count; i++)
                {
                    if (EvtObj.m_lstData[i].GetType() == typeof(Favorite))
                    {
                        AddFavoriteNode((Favorite)EvtObj.m_lstData[i]);                        
                    }
                }
            }
        }

        /// <summary>
        /// Event-driven counterpart of Res_DeleteObject, using the same Uuid lookup and the same
        /// removal.
        /// </summary>
        public void Evt_DeleteObject(EventObj EvtObj)
        {
            if (EvtObj.m_nResCode == RES_CODE.SUCCESS)
            {
                for (int i = 0; i < EvtObj.m_lstData.Count; i++)
                {
                    if (EvtObj.m_lstData[i].GetType() == typeof(Favorite))
                    {
                        Guid g = ((Favorite)EvtObj.m_lstData[i]).Uuid;

                        TreeNode[] nodes = m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.Nodes.Find(g.ToString(), true);
                        for (int j = 0; j < nodes.Length; j++)
                            m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.Nodes.Remove(nodes[j]);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a node for each exact Favorite in a successful ADD_OBJ response. This is where a
        /// favorite created by Req_AddFavorite first shows in the tree.
        /// </summary>
        public void Res_AddObject(RequestObj ResObj)
        {
            if (ResObj.m_nResCode == RES_CODE.SUCCESS)
            {
                for (int i = 0; i < ResObj.m_lstData.Count; i++)
                {
                    if (ResObj.m_lstData[i].GetType() == typeof(Favorite))
                    {
                        AddFavoriteNode((Favorite)ResObj.m_lstData[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on the initial-data sub-command. It filters the payload with FindFavorite and
        /// adds one root node per favorite, without checking the result code.
        /// </summary>
        public void Res_GetObject(RequestObj ResObj)
        {
            if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_GET_INITDATA)
            {
                List<BaseObj> tList = ResObj.m_lstData.FindAll(this.FindFavorite);
                for (int i = 0; i < tList.Count; i++)
                {
                    Favorite tmpFavorite = (Favorite)tList[i];
                    AddFavoriteNode(tmpFavorite);
                }
            }
        }

        /// <summary>
        /// The node's Name holds the Uuid string, which is the key every Nodes.Find above uses. The
        /// constructor text is replaced by the favorite's name straight away. The Tag's UID holds
        /// the same Uuid, which the double-click, delete and modify paths turn back into a Guid for
        /// GetConfig. Nodes are always added at the root.
        /// </summary>
        public void AddFavoriteNode(Favorite favorite)
        {
            TreeNode FavoriteNode = new TreeNode(string.Format("Favorite:{0}", favorite.Uuid));
            NodeInfo NodeInfomation;
            NodeInfomation = new NodeInfo();
            FavoriteNode.Text = favorite.Name;
            FavoriteNode.Name = favorite.Uuid.ToString();
            NodeInfomation.NodeType = NODETYPE.NODE_FAVORITE;
            NodeInfomation.NodeStatus = NODESTATUS.NODE_NORMAL;
            NodeInfomation.NodeOvered = false;
            NodeInfomation.NodeOnTile = false;
            NodeInfomation.UID = favorite.Uuid.ToString();
            FavoriteNode.Tag = NodeInfomation;
            m_Parent.FavoirtePanels.sTree_LayoutTree.treeView.Nodes.Add(FavoriteNode);
        }

        /// <summary>
        /// Exact-type predicate for List.FindAll, so subclasses of Favorite do not match.
        /// </summary>
        public bool FindFavorite(BaseObj tmpUnit)
        {
            if (tmpUnit.GetType() == typeof(Favorite))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Takes the Uuid of the last User in the payload. If the payload has no User,
        /// m_CurrentUserID is left unchanged.
        /// </summary>
        public void SetCurrentUser(EventObj EvtObj)
        {
            for (int i = 0; i < EvtObj.m_lstData.Count; i++)
            {
                if (EvtObj.m_lstData[i].GetType() == typeof(User))
                {
                    User tmpUser = (User)EvtObj.m_lstData[i];
                    m_CurrentUserID = tmpUser.Uuid;
                }
            }
        }

        /// <summary>
        /// Public entry point for selecting a monitor by number. Like the button handler, it passes
        /// the parent's screen list to the panel.
        /// </summary>
        public void MonitorChangeOnLayoutList(int MonitorNum)
        {
            m_Parent.FavoirtePanels.ChangeMonitor(MonitorNum, m_Parent.m_lstScreen);         
        }

        #endregion
    }
}
