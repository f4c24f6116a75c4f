/*
 * Loads objects received from other managers into the shared data center and keeps its site and
 * layout tree tables in step with later changes. Res_GetObject stores each received object by its
 * runtime type, then sends follow-up requests and start-up events that depend on the model type.
 * Site-table changes name a target table in a SiteTableInfo. The default-site table acts as the
 * master tree: AssignSiteToUserGroupTableByChannel copies a channel's ancestors from it, and
 * DeleteSiteInUserGroupTableByChannel prunes parents left empty. Many table edits hold a lock on
 * m_DataCenter, and many handlers end by passing the object on through OnResponseEx or OnEventEx.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using CommonLib.IManager;
using LogLib;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DllSystemMan
{
    public partial class SystemMan : BaseFormMan
    {
        /// <summary>
        /// Dispatches a GET response by its sub-command. A case that breaks out reaches the final
        /// OnResponseEx, so the response is forwarded even when nothing was stored. A case that
        /// returns 0 early does not forward it. Sub-commands with no case are forwarded unchanged
        /// by the default branch.
        /// </summary>
        private int Res_GetObject(RequestObj ResObj)
        {
            switch (ResObj.m_nSubCommand)
            {
                case SUB_REQ_TYPE.SUB_RECEIVER_TYPE:
                    // Only a receiver-type reply whose last hop is the data agent loads objects.
                    // From any other sender nothing is stored and the response is only forwarded.
                    if (ResObj.PeekLastManType() != MAN_TYPE.MAN_DATA_AGENT)
                    {
                        break;
                    }

                    List<BaseUnit> lstSiteUnit;

                    // Each item is stored by the first type test it passes in this if-chain. An
                    // object matching more than one base type is therefore stored only once. Items
                    // matching none of the types are skipped.
                    foreach (BaseObj RcvObj in ResObj.m_lstData)
                    {
                        if (RcvObj is BaseUnit)
                        {
                            BaseUnit pBaseUnit = (BaseUnit)RcvObj;
                            m_DataCenter.AddChannel(ref pBaseUnit);
                            if (pBaseUnit is ManagementServer)
                            {
                                // MgmtUuid changes as management servers arrive. The site test
                                // below therefore only finds a default site whose management
                                // server was stored earlier, in this list or in a previous load.
                                m_DataCenter.MgmtUuid = pBaseUnit.Uuid;
                            }
                            if (pBaseUnit is Site && pBaseUnit.ParentUuid == m_DataCenter.MgmtUuid)
                            {
                                // If several sites sit under the management server, the last one
                                // in the list becomes DefaultSiteUuid.
                                m_DataCenter.DefaultSiteUuid = pBaseUnit.Uuid;
                            }
                        }
                        else if (RcvObj is BaseConfig)
                        {
                            BaseConfig pBaseConfig = (BaseConfig)RcvObj;
                            m_DataCenter.AddConfig(ref pBaseConfig);
                        }
                        else if (RcvObj is SiteTable)
                        {
                            SiteTable siteTable = (SiteTable)RcvObj;
                            m_DataCenter.AddSiteTable(siteTable.Uuid, siteTable);
                        }
                        else if (RcvObj is LayoutTable)
                        {
                            LayoutTable LayoutTable = (LayoutTable)RcvObj;
                            m_DataCenter.AddLayoutList(LayoutTable.Uuid, LayoutTable);
                        }
                        else if (RcvObj is BaseEntity)
                        {
                            BaseEntity BaseEntity = (BaseEntity)RcvObj;
                            m_DataCenter.AddEntity(ref BaseEntity);
                        }                        
                    }    
                                    
                    CommonLib.RequestObj pReqObjStream;

                    // The disable pass runs after all objects are added, so sub-channels from this
                    // same reply are reached. Every sub-channel of a disabled resource channel is
                    // marked disabled as well.
                    lstSiteUnit = m_DataCenter.GetChannelList(CHANNEL_TYPE.CH_RESOURCE);

                    foreach (BaseUnit pBaseUnit in lstSiteUnit)
                    {
                        if (pBaseUnit.Disable == true)
                        {
                            List<BaseUnit> lstSubUnit = new List<BaseUnit>();
                            m_DataCenter.GetSubChannels(pBaseUnit.Uuid, ref lstSubUnit);
                            foreach (BaseUnit Unit in lstSubUnit)
                            {
                                Unit.Disable = true;
                            }
                        }
                    }

                    // request meta_channel info
                    lstSiteUnit = m_DataCenter.GetChannelList(CHANNEL_TYPE.CH_DATA);           
                    // Each follow-up request is sent only when the data center holds channels of
                    // the matching type, and each gets a fresh sequence id from GetNextSeqID.
                    if (lstSiteUnit.Count > 0)
                    {
                        pReqObjStream = new RequestObj(REQ_TYPE.REQ_CREATE_OBJ, SUB_REQ_TYPE.SUB_REQ_METADATACHANNEL);
                        pReqObjStream.m_nSeqID = GetNextSeqID();
                        pReqObjStream.m_lstData.AddRange(lstSiteUnit);
                        this.RequestEx(ref pReqObjStream, MAN_TYPE.MAN_META);
                    }

                    // request smartsearch info
                    lstSiteUnit = m_DataCenter.GetChannelList(CHANNEL_TYPE.CH_SMARTSEARCH);
                    if (lstSiteUnit.Count > 0)
                    {
                        pReqObjStream = new RequestObj(REQ_TYPE.REQ_CREATE_OBJ, SUB_REQ_TYPE.SUB_REQ_SMARTSEARCHCHANNEL);
                        pReqObjStream.m_nSeqID = GetNextSeqID();
                        pReqObjStream.m_lstData.AddRange(lstSiteUnit);
                        this.RequestEx(ref pReqObjStream, MAN_TYPE.MAN_SMART);
                    }

                    // request logical camera
                    lstSiteUnit = m_DataCenter.GetChannelList(CHANNEL_TYPE.CH_HDREC);
                    if (lstSiteUnit.Count > 0)
                    {
                        // Unlike the two requests above, this one carries no channel list. The
                        // presence of CH_HDREC channels only decides whether it is sent at all.
                        pReqObjStream = new RequestObj(REQ_TYPE.REQ_GET_OBJ);
                        pReqObjStream.m_nSeqID = GetNextSeqID();

                        this.RequestEx(ref pReqObjStream, MAN_TYPE.MAN_DEV_MONITOR);
                    }

                    // MODEL_MEANS has its own start-up path. It sends the system user group
                    // config, opens the management form with the first management server and shows
                    // the viewer. It then asks the GUI manager for the first site plus all
                    // smart-search channels. Every other model sends the user's config and group
                    // instead.
                    if(CommUtil.GetModelType() == MODEL_TYPE.MODEL_MEANS)
                    {
                        EventObj pEvtObj;
                        // Notify System Language to User
                        pEvtObj = new EventObj(EVENT_TYPE.EVT_UPDATE_OBJ);
                        BaseConfig systemUserGroup = m_DataCenter.GetConfig(m_DataCenter.UserGroupUuid);
                        if (systemUserGroup != null)
                        {
                            pEvtObj.m_lstData.Add(systemUserGroup);
                        }
                        // This event goes to MAN_CONF even when no user group config was found;
                        // its data list is then empty.
                        OnEventEx(pEvtObj, new List<MAN_TYPE> { MAN_TYPE.MAN_CONF });

                        EventObj pEvtShowSetupForm = new EventObj(EVENT_TYPE.EVT_SHOW_MANAGEMENT_FORM, SUB_EVENT_TYPE.SUB_SHOW_MANAGE_SETTING);
                        List<BaseUnit> managementServer = m_DataCenter.GetChannelList(CHANNEL_TYPE.CH_MANAGEMENT_SERVER);
                        if(managementServer != null)
                        {
                            // The break attaches only the first management server in the list.
                            foreach ( BaseUnit unit in managementServer)
                            {
                                pEvtShowSetupForm.m_lstData.Add(unit);
                                break;
                            }                            
                        }
                        OnEventEx(pEvtShowSetupForm, new List<MAN_TYPE> { MAN_TYPE.MAN_VIEWER });

                        EventObj pEvt2 = new EventObj(EVENT_TYPE.EVT_SHOW_MAIN_FORM);
                        // The main-form event carries a ShowViewer set to MAN_VIEWER with m_bShow
                        // true, and it goes to MAN_CONF rather than to the viewer.
                        ShowViewer show = new ShowViewer();
                        show.m_nManType = MAN_TYPE.MAN_VIEWER;
                        show.m_bShow = true;
                        pEvt2.m_lstData.Add(show);
                        this.OnEventEx(pEvt2, new List<MAN_TYPE> { MAN_TYPE.MAN_CONF });
                        
                        RequestObj pReqObjSite = new RequestObj(REQ_TYPE.REQ_GET_OBJ);
                        pReqObjSite.m_nSeqID = GetNextSeqID();

                        List<BaseUnit> masterSites = m_DataCenter.GetChannelList(CHANNEL_TYPE.CH_SITE);
                        // Only the first CH_SITE unit is added. When a site exists it sits at
                        // index 0, ahead of every smart-search channel.
                        foreach (BaseUnit unit in masterSites)
                        {
                            pReqObjSite.m_lstData.Add(unit);
                            break;
                        }
                        List<BaseUnit> lstChannelUnit = m_DataCenter.GetChannelList(CHANNEL_TYPE.CH_SMARTSEARCH);
                        if (lstChannelUnit != null)
                        {
                            foreach (BaseUnit pBaseUnit in lstChannelUnit)
                            {
                                pReqObjSite.m_lstData.Add(pBaseUnit);
                            }
                        }
                        
                        this.RequestEx(ref pReqObjSite, MAN_TYPE.MAN_GUI);
                        // This break leaves the switch, so the response is still forwarded by the
                        // final OnResponseEx, as on the other path.
                        break;
                    }
                    else
                    {
                        // Notify System Language to User
                        EventObj pEvt = new EventObj(EVENT_TYPE.EVT_UPDATE_OBJ);
                        BaseConfig config = null;
                        // The user's config is found by UserUuid, and the group is the config
                        // whose Uuid is the user's ParentUuid. If the user is missing, neither is
                        // added and the event goes out with an empty list.
                        if ((config = m_DataCenter.GetConfig(m_DataCenter.UserUuid)) != null)
                        {
                            pEvt.m_lstData.Add(config);

                            BaseConfig userGroup = m_DataCenter.GetConfig(config.ParentUuid);
                            if (userGroup != null)
                            {
                                pEvt.m_lstData.Add(userGroup);
                            }
                        }

                        // m_nParam is set to 1 on this event; the MODEL_MEANS event above leaves
                        // it at its default.
                        pEvt.m_nParam = 1;

                        // Confirm types are requested from MAN_LOG before the language event is
                        // sent. A response with this sub-command that arrives here is stored by
                        // the SUB_REQ_CONFIRMTYPE case below.
                        RequestObj pReqObj = new RequestObj(REQ_TYPE.REQ_GET_OBJ, SUB_REQ_TYPE.SUB_REQ_CONFIRMTYPE);
                        pReqObj.m_nSeqID = GetNextSeqID();
                        this.RequestEx(ref pReqObj, MAN_TYPE.MAN_LOG);
                        List<MAN_TYPE> target = new List<MAN_TYPE> { MAN_TYPE.MAN_CONF, MAN_TYPE.MAN_SETUP, MAN_TYPE.MAN_NOTI };
                        
                        // Each model widens the base target list of CONF, SETUP and NOTI: Zalvanix
                        // adds CONTROL and K2_Ixvebex adds WORK. Falcon also opens the viewer for
                        // m_nStartManType right after the language event.
                        if(CommUtil.GetModelType() == MODEL_TYPE.MODEL_FALCON)
                        {
                            OnEventEx(pEvt, target);
                            RequestObj ReqObjShow = new RequestObj(REQ_TYPE.REQ_UPDATE_OBJ);
                            ShowViewer viewer = new ShowViewer();
                            viewer.m_nManType = m_nStartManType;
                            viewer.m_bShow = true;
                            ReqObjShow.m_lstData.Add(viewer);
                            // Req_ShowViewer is called directly with a REQ_UPDATE_OBJ request, not
                            // through RequestEx. It runs after the event, so the target managers
                            // receive the language first.
                            this.Req_ShowViewer(ReqObjShow);
                        }
                        else if (CommUtil.GetModelType() == MODEL_TYPE.MODEL_ZALVANIX)
                        {
                            target.Add(MAN_TYPE.MAN_CONTROL);
                            OnEventEx(pEvt, target);
                        }
                        else if (CommUtil.GetModelType() == MODEL_TYPE.MODEL_K2_IXVEBEX)
                        {
                            target.Add(MAN_TYPE.MAN_WORK);
                            OnEventEx(pEvt, target);
                        }
                        else
                        {                          
                            OnEventEx(pEvt, target);
                        }
                    }
                    break;
                // These replies carry channel units. The units are added to the data center in one
                // batch. The same data is then re-sent as a REQ_CREATE_OBJ with the original
                // sub-command and m_nParam, through NotifyRequestWithoutOwner, with the sender's
                // type and MAN_LOG.
                case SUB_REQ_TYPE.SUB_REQ_DEVICE:                
                case SUB_REQ_TYPE.SUB_REQ_METADATACHANNEL:
                case SUB_REQ_TYPE.SUB_REQ_ENCODER:
                case SUB_REQ_TYPE.SUB_REQ_VIDEOOUTPUT:
                    {
                        // An empty reply stores nothing and is still forwarded by the final
                        // OnResponseEx.
                        if (ResObj.m_lstData.Count <= 0)
                        {
                            break;
                        }
                        else
                        {                           
                            List<BaseUnit> pLstBaseUnit = new List<BaseUnit>();                            
                            // The foreach casts each item to BaseUnit, so an item of another type
                            // throws InvalidCastException.
                            foreach (BaseUnit RcvObj in ResObj.m_lstData)
                            {
                                pLstBaseUnit.Add(RcvObj);
                            }
                            m_DataCenter.AddChannels(ref pLstBaseUnit);
                            RequestObj pReqObj = new RequestObj(REQ_TYPE.REQ_CREATE_OBJ, ResObj.m_nSubCommand);
                            pReqObj.m_nParam = ResObj.m_nParam;
                            // The new request takes the response's list object itself, not a copy,
                            // so a later change to either list shows in both.
                            pReqObj.m_lstData = ResObj.m_lstData;
                            NotifyRequestWithoutOwner(pReqObj, ResObj.PeekLastManType(), MAN_TYPE.MAN_LOG);
                        }
                        break;
                    }
                case SUB_REQ_TYPE.SUB_REQ_DEV_CONN_INFO:
                case SUB_REQ_TYPE.SUB_REQ_DEV_USER_INFO:
                    {
                        if (ResObj.m_lstData.Count <= 0)
                        {
                            break;
                        }

                        List<BaseConfig> pLstBaseConfig = new List<BaseConfig>();
                        // Each config is stored in the data center one at a time. The outgoing
                        // request reuses the response's own list rather than pLstBaseConfig.
                        foreach (BaseObj RcvObj in ResObj.m_lstData)
                        {
                            BaseConfig pBaseConfig = RcvObj as BaseConfig;
                            pLstBaseConfig.Add(pBaseConfig);
                            m_DataCenter.AddConfig(ref pBaseConfig);
                        }

                        RequestObj pReqObj = new RequestObj(REQ_TYPE.REQ_CREATE_OBJ, ResObj.m_nSubCommand);
                        pReqObj.m_nParam = ResObj.m_nParam;
                        pReqObj.m_lstData = ResObj.m_lstData;
                        NotifyRequestWithoutOwner(pReqObj, ResObj.PeekLastManType(), MAN_TYPE.MAN_LOG);
                        break;
                    }
                case SUB_REQ_TYPE.SUB_REQ_STORAGE_VIDEOINFO:
                    {
                        // An empty list stores nothing and is still forwarded by the final OnResponseEx.
                        // A non-VideoInfo first element returns 0 without forwarding the response.
                        if (ResObj.m_lstData.Count <= 0)
                        {
                            break;
                        }

                        // The test compares exact runtime types, so a subclass of VideoInfo also
                        // returns 0 here.
                        if ((ResObj.m_lstData[0]).GetType() != typeof(VideoInfo))
                        {
                            return 0;
                        }

                        VideoInfo videoInfo = (VideoInfo)ResObj.m_lstData[0];                       
                        
                        EventObj pEvt = new EventObj(EVENT_TYPE.EVT_UPDATE_CHANNEL, SUB_EVENT_TYPE.SUB_UPDATE_CAMERA_VIDEO_INFO);
                        pEvt.m_Uuid = videoInfo.Uuid;
                        pEvt.m_lstData = ResObj.m_lstData;
                        // The event takes its Uuid from the first element only, while the whole
                        // list travels with it.
                        NotifyEventWithoutOwner(pEvt, ResObj.PeekLastManType(), MAN_TYPE.MAN_DATA_AGENT);
                        break;
                    }
                case SUB_REQ_TYPE.SUB_REQ_CONFIRMTYPE:
                    if (ResObj.m_lstData.Count <= 0)
                    {
                        break;
                    }

                    // As above, the type test is exact, so only a ConfirmType instance itself is
                    // accepted.
                    if ((ResObj.m_lstData[0]).GetType() != typeof(ConfirmType))
                    {
                        return 0;
                    }
                    // The map is cleared and rebuilt from the reply, so values absent from the
                    // reply disappear. For a repeated m_nValue the indexer keeps the last name:
                    // items (1,"A") then (1,"B") leave one entry, 1 mapped to "B".
                    m_DataCenter.SysInfo.m_dicConfirmTypeItem.Clear();
                    foreach (ConfirmType.ConfirmTypeItem item in ((ConfirmType)ResObj.m_lstData[0]).m_ltConfirmTypeItem)
                    {
                        m_DataCenter.SysInfo.m_dicConfirmTypeItem[item.m_nValue] = item.m_strName;
                    }
                    break;
                default:
                    return OnResponseEx(ResObj);
            }

            return OnResponseEx(ResObj);
        }

        /// <summary>
        /// Routes an update request by sub-command. Retry and add requests go to Req_DeviceConnect,
        /// and record settings and video info go to their own handlers. Everything else, including
        /// general info after it is applied locally, is sent to MAN_LOG. An empty data list is
        /// refused with -1 before any routing.
        /// </summary>
        private int Req_UpdateObject(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
            {
                return -1;
            }

            // Retry requests skip the duplicate-camera test and go straight to Req_DeviceConnect.
            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_RETRY_DEVICE ||
                ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_RETRY_REMOTE_GROUP)
            {
                return Req_DeviceConnect(ReqObj);
            }

            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_ADD_DEVICE ||
                ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_ADD_REMOTE_GROUP)
            {
                if (ReqObj.m_lstData[0] is Camera)
                {
                    // Only the first item is tested, and only when it is a Camera. A match on MAC
                    // or IP with a stored camera answers the request with RES_ERROR_OBJ_NAME
                    // through OnResponseEx and returns that code, so no connect is tried.
                    if (m_DataCenter.IsDuplicatedCameraMAC((Camera)ReqObj.m_lstData[0]) || m_DataCenter.IsDuplicatedCameraIP((Camera)ReqObj.m_lstData[0]))
                    {
                        ReqObj.m_nResCode = RES_CODE.RES_ERROR_OBJ_NAME;
                        OnResponseEx(ReqObj);
                        return (int)RES_CODE.RES_ERROR_OBJ_NAME;
                    }
                }
                return Req_DeviceConnect(ReqObj);
            }


            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_RECORD_SETTING)
            {
                return Req2_BackupSchedule(ReqObj);
            }
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_STORAGE_VIDEOINFO)
            {
                return Req2_VideoInfo(ReqObj);
            }
            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_GENERAL_INFO)
            {
                // General info takes effect here before it is forwarded. The language switches for
                // this process and is saved through CommUtil.SetRegValueEx under COMMON, key
                // Language, as integer text; a language value of 2 is stored as "2".
                SystemInfo systemInfo = (SystemInfo)ReqObj.m_lstData[0];
                Language.GetInstance().SetLanguage(systemInfo.m_nLanguage);
                CommUtil.SetRegValueEx("COMMON", "Language", ((int)systemInfo.m_nLanguage).ToString());

                // Set Local System Log save count
                m_DataCenter.UpdateConfig(systemInfo);

                // Always Translte action name in any case
                m_DataCenter.EvtTable.RefreshLanguage();
            }

            // Every request that reaches this line, general info included, is sent to MAN_LOG and
            // its result is returned.
            return RequestEx(ref ReqObj, MAN_TYPE.MAN_LOG);
        }

        /// <summary>
        /// Applies a reported site-table change to the table whose Uuid matches the SiteTableInfo.
        /// Insert adds each channel as a child of ParentNodeGuid. Delete removes the channels from
        /// this table and from every other table. In the other tables it also removes
        /// ParentNodeGuid once that node has no children. The response is forwarded for any
        /// operation.
        /// </summary>
        private int Res_UpdateSiteTable(RequestObj ResObj)
        {
            SiteTableInfo stiInfo = (SiteTableInfo)ResObj.m_lstData[0];

            // The lock is held for the whole change, so other code locking m_DataCenter never sees
            // it half applied.
            lock (m_DataCenter)
            {
                SiteTable sTable = m_DataCenter.GetSiteTable(stiInfo.Uuid);

                if (stiInfo.Operation == SiteTableInfo.OPERATION.OP_INSERT)
                {
                    foreach (SiteTableInfo.ChannelAssignInfo chInfo in stiInfo.ChannelNodeList)
                    {
                        sTable.AddNode(chInfo.ChannelNodeGuid, stiInfo.ParentNodeGuid, 0, chInfo.ChannelType);
                    }
                }
                else if (stiInfo.Operation == SiteTableInfo.OPERATION.OP_DELETE)
                {
                    foreach (SiteTableInfo.ChannelAssignInfo chInfo in stiInfo.ChannelNodeList)
                    {
                        sTable.DeleteNode(chInfo.ChannelNodeGuid);
                    }

                    IList<SiteTable> sTables = m_DataCenter.GetAllSiteTable();

                    // Example: deleting channel C under parent P from table T1 removes C in T1 and
                    // in each other table T2. In T2, P is also deleted if C was its last child,
                    // while in T1 P stays even when it is now empty.
                    foreach (SiteTable otherTable in sTables)
                    {
                        if (otherTable.Uuid != stiInfo.Uuid)
                        {
                            foreach (SiteTableInfo.ChannelAssignInfo chInfo in stiInfo.ChannelNodeList)
                            {
                                otherTable.DeleteNode(chInfo.ChannelNodeGuid);
                            }

                            SiteTable.ChannelNode node = otherTable.GetNode(stiInfo.ParentNodeGuid);
                            if (node != null)
                            {
                                if (node.m_lstChild.Count == 0)
                                {
                                    otherTable.DeleteNode(stiInfo.ParentNodeGuid);
                                }
                            }
                        }
                    }
                }
            }

            return OnResponseEx(ResObj);
        }

        /// <summary>
        /// A failed response is forwarded without touching any table. On success, insert copies
        /// channels and their missing ancestors from the master table into the target, and delete
        /// removes them and prunes emptied parents. The cast comes before the result test, so even
        /// a failed response must carry a SiteTableInfo at index 0.
        /// </summary>
        private int Res_UpdateUsergroupTable(RequestObj ResObj)
        {
            SiteTableInfo pObj = (SiteTableInfo)ResObj.m_lstData[0];
            if (ResObj.m_nResCode != RES_CODE.RES_SUCCESS)
            {
                return OnResponseEx(ResObj);
            }

              
            if (pObj.Operation == SiteTableInfo.OPERATION.OP_INSERT)
            {
                AssignSiteToUserGroupTableByChannel(pObj);
            }
            else if (pObj.Operation == SiteTableInfo.OPERATION.OP_DELETE)
            {
                DeleteSiteInUserGroupTableByChannel(pObj);
            } 

            return OnResponseEx(ResObj);
        }

        /// <summary>
        /// OP_INIT and OP_INSERT change only the default-site table, while OP_DELETE removes the
        /// channels from every table. The event is not forwarded, and every path returns 0.
        /// </summary>
        private int Evt_UpdateSiteTable(EventObj EvtObj)
        {
            SiteTableInfo pObj = (SiteTableInfo)EvtObj.m_lstData[0];

            // OP_INIT replaces the children of ParentNodeGuid in the master table with exactly the
            // listed channels. The parent node has to exist already, because GetNode's result is
            // used without a null test.
            if (pObj.Operation == SiteTableInfo.OPERATION.OP_INIT)
            {
                lock (m_DataCenter)
                {
                    SiteTable PrimarySiteTable = m_DataCenter.GetSiteTable(DEF_VALUE.DEFAULT_SITE_UID);
                    if (PrimarySiteTable == null)
                    {
                        // A missing default-site table makes the event a no-op.
                        return 0;
                    }

                    PrimarySiteTable.GetNode(pObj.ParentNodeGuid).m_lstChild.Clear();
                    foreach (SiteTableInfo.ChannelAssignInfo chInfo in pObj.ChannelNodeList)
                    {
                        PrimarySiteTable.AddNode(chInfo.ChannelNodeGuid, pObj.ParentNodeGuid, 0, chInfo.ChannelType);
                    }
                }
                return 0;
            }

            // Unlike OP_INIT, this path does not lock the primary table.
            if (pObj.Operation == SiteTableInfo.OPERATION.OP_INSERT)
            {                
                SiteTable PrimarySiteTable = m_DataCenter.GetSiteTable(DEF_VALUE.DEFAULT_SITE_UID);
                if (PrimarySiteTable == null)
                {
                    return 0;
                }
                foreach (SiteTableInfo.ChannelAssignInfo chInfo in pObj.ChannelNodeList)
                {
                    PrimarySiteTable.AddNode(chInfo.ChannelNodeGuid, pObj.ParentNodeGuid, 0, chInfo.ChannelType);
                }
            }
            else if (pObj.Operation == SiteTableInfo.OPERATION.OP_DELETE)
            {
                // Unlike Res_UpdateSiteTable, this delete leaves parent nodes in place even when
                // they become empty.
                foreach (SiteTable siteTable in m_DataCenter.GetAllSiteTable())
                {
                    foreach (SiteTableInfo.ChannelAssignInfo chInfo in pObj.ChannelNodeList)
                    {
                        siteTable.DeleteNode(chInfo.ChannelNodeGuid);
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Applies the same insert or delete as Res_UpdateUsergroupTable, but with no result test.
        /// When the changed table's Uuid equals UserGroupUuid, media permissions are refreshed with
        /// Guid.Empty. The event is then passed on with a null target list.
        /// </summary>
        private int Evt_UpdateUsergroupTable(EventObj EvtObj)
        {
            SiteTableInfo pObj = (SiteTableInfo)EvtObj.m_lstData[0];

            if (pObj.Operation == SiteTableInfo.OPERATION.OP_INSERT)
            {
                AssignSiteToUserGroupTableByChannel(pObj);
            }
            else if (pObj.Operation == SiteTableInfo.OPERATION.OP_DELETE)
            {
                DeleteSiteInUserGroupTableByChannel(pObj);
            }

            if (pObj.Uuid == m_DataCenter.UserGroupUuid)
            {
                m_MedProvider.UpdateMediaPermission(Guid.Empty);
            }                       

            OnEventEx(EvtObj, null);
            return 0;
        }

        /// <summary>
        /// For each listed channel, the method finds the channel in the master table and gathers
        /// its ancestors, nearest first, with FindParentNodes. It adds the ancestors the target
        /// lacks from the top down, so each parent exists before its child. The channel is added
        /// last, under its master parent. Channels absent from the master are logged and skipped.
        /// </summary>
        public void AssignSiteToUserGroupTableByChannel(SiteTableInfo siteTableInfo)
        {
            lock (m_DataCenter)
            {
                SiteTable masterSiteTable = m_DataCenter.GetSiteTable(DEF_VALUE.DEFAULT_SITE_UID);
                SiteTable targetSiteTable = m_DataCenter.GetSiteTable(siteTableInfo.Uuid);


                // The list is shared across the loop and never cleared, so later channels revisit
                // earlier ancestors. The GetNode test keeps those ancestors from being added to
                // the target twice.
                List<SiteTable.ChannelNode> parentNodes = new List<SiteTable.ChannelNode>();

                foreach (SiteTableInfo.ChannelAssignInfo unit in siteTableInfo.ChannelNodeList)
                {
                    SiteTable.ChannelNode foundNode = masterSiteTable.GetNode(unit.ChannelNodeGuid);
                    if (foundNode == null)
                    {
                        LogManager.OutputDebugString(LOG_SYS_TYPE.SYS_DETAIL, this, string.Format("AssignSiteToUserGroupTableByChannel fail to find on sitetable Guid({0})", unit.ChannelNodeGuid.ToString()));
                        continue;
                    }

                    FindParentNodes(masterSiteTable, foundNode.m_LParentUuid, ref parentNodes);

                    if (parentNodes.Count > 0)
                    {
                        // Walking from the end visits the topmost ancestor first. Example: the
                        // master path Root, Site, Group, Cam gives parentNodes [Group, Site,
                        // Root]. Then j=2 adds Root, j=1 adds Site, j=0 adds Group, and Cam is
                        // added under Group.
                        for (int j = parentNodes.Count - 1; j >= 0; j--)
                        {
                            // site
                            if (targetSiteTable.GetNode(parentNodes[j].m_Uuid) == null)
                            {
                                targetSiteTable.AddNode(parentNodes[j].m_Uuid, parentNodes[j].m_LParentUuid, 0, parentNodes[j].m_nChannelType);
                            }
                        }
                    }
                    
                    // The channel keeps its master-table parent and takes its type from the
                    // request entry.
                    targetSiteTable.AddNode(unit.ChannelNodeGuid, foundNode.m_LParentUuid, 0, unit.ChannelType);
                }
            }
        }

        /// <summary>
        /// Removes each listed channel from the target table, then deletes any of its ancestors in
        /// the target that are now childless. Ancestors are found from the channel's master-table
        /// parent. A channel missing from the master is still deleted from the target, but no
        /// parents are pruned for it.
        /// </summary>
        public void DeleteSiteInUserGroupTableByChannel(SiteTableInfo siteTableInfo)
        {
            lock (m_DataCenter)
            {
                SiteTable masterSiteTable = m_DataCenter.GetSiteTable(DEF_VALUE.DEFAULT_SITE_UID);
                SiteTable targetSiteTable = m_DataCenter.GetSiteTable(siteTableInfo.Uuid);

                List<SiteTable.ChannelNode> parentNodes = new List<SiteTable.ChannelNode>();
                
                foreach (SiteTableInfo.ChannelAssignInfo unit in siteTableInfo.ChannelNodeList)
                {
                    SiteTable.ChannelNode foundNode = masterSiteTable.GetNode(unit.ChannelNodeGuid);
                    targetSiteTable.DeleteNode(unit.ChannelNodeGuid);

                    if (foundNode != null)
                    {
                        DeleteParentNodes(targetSiteTable, foundNode.m_LParentUuid);
                    }                    
                }
            }
        }

        /// <summary>
        /// Removes every sub-channel of the unit recorderGuid from all site tables. Unlike most
        /// table methods here, it takes no lock on m_DataCenter.
        /// </summary>
        public void DeleteChannelInSiteTableByRecorder(Guid recorderGuid)
        {
            List<BaseUnit> channels = new List<BaseUnit>();
            m_DataCenter.GetSubChannels(recorderGuid, ref channels);

            IList<SiteTable> siteTables = m_DataCenter.GetAllSiteTable();

            foreach (SiteTable table in siteTables)
            {
                foreach (BaseUnit channel in channels)
                {
                    table.DeleteNode(channel.Uuid);
                }
            }
        }

        /// <summary>
        /// Adds the node for channelParentGuid, then its parent, and so on, until a Guid has no
        /// node in the table. The list ends up ordered from the nearest parent to the topmost one,
        /// and nothing is added when the first Guid is not found.
        /// </summary>
        public void FindParentNodes(SiteTable siteTable, Guid channelParentGuid, ref List<SiteTable.ChannelNode> nodes)
        {
           SiteTable.ChannelNode parentNode =  siteTable.GetNode(channelParentGuid);

           if (parentNode == null)
           {
               return;
           }

           nodes.Add(parentNode);

           FindParentNodes(siteTable, parentNode.m_LParentUuid, ref nodes);
        }

        /// <summary>
        /// Climbs from channelParentGuid to the top of the table and deletes each ancestor that has
        /// no children. The climb goes on past ancestors that still have children. The next Guid is
        /// read from the local node reference, so deleting the node does not stop the climb.
        /// </summary>
        public void DeleteParentNodes(SiteTable userGroupTable, Guid channelParentGuid)
        {
            SiteTable.ChannelNode parentNode = userGroupTable.GetNode(channelParentGuid);

            if (parentNode == null)
            {
                return;
            }

            if (parentNode.m_lstChild.Count == 0)
            {
                userGroupTable.DeleteNode(parentNode.m_Uuid);
            }

            DeleteParentNodes(userGroupTable, parentNode.m_LParentUuid);
        }

        /// <summary>
        /// On success, a new Site is added as a CH_SITE node only in tables that already hold its
        /// parent; other tables are left unchanged. Success and failure both return 0, and nothing
        /// is forwarded.
        /// </summary>
        private int AddMappingSiteTable(RequestObj ResObj)
        {            
            if (ResObj.m_nResCode == RES_CODE.RES_SUCCESS)
            {
                Site pObj = (Site)ResObj.m_lstData[0];
                lock (m_DataCenter)
                {
                    foreach (SiteTable siteTable in m_DataCenter.GetAllSiteTable())
                    {
                        if (siteTable.GetNode(pObj.ParentUuid) != null)
                        {
                            siteTable.AddNode(pObj.Uuid, pObj.ParentUuid, 0, CHANNEL_TYPE.CH_SITE);
                        }
                    }
                }
            }

            return 0;
        }
        /// <summary>
        /// On success, the site's node is deleted from every site table, whether or not that table
        /// holds it.
        /// </summary>
        private int DeleteMappingSiteTable(RequestObj ResObj)
        {
            if (ResObj.m_nResCode == RES_CODE.RES_SUCCESS)
            {
                Site pObj = (Site)ResObj.m_lstData[0];
                lock (m_DataCenter)
                {
                    foreach (SiteTable siteTable in m_DataCenter.GetAllSiteTable())
                    {
                        siteTable.DeleteNode(pObj.Uuid);
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// The layout counterpart of AddMappingSiteTable: the new layout and its screen mode are
        /// added under its parent in each layout table that already contains the parent.
        /// </summary>
        private int AddMappingLayout(RequestObj ResObj)
        {
            if (ResObj.m_nResCode == RES_CODE.RES_SUCCESS)
            {
                Layout pObj = (Layout)ResObj.m_lstData[0];
                lock (m_DataCenter)
                {
                    foreach (LayoutTable LayoutTable in m_DataCenter.GetAllLayoutList())
                    {
                        if (LayoutTable.GetNode(pObj.ParentUuid) != null)
                        {
                            LayoutTable.AddNode(pObj.Uuid, pObj.ParentUuid, pObj.m_nScreenMode);
                        }
                    }
                }
            }

            return 0;
        }
        /// <summary>
        /// Unlike DeleteMappingSiteTable, this deletes the layout only from tables where GetNode
        /// finds it.
        /// </summary>
        private int DeleteMappingLayout(RequestObj ResObj)
        {
            if (ResObj.m_nResCode == RES_CODE.RES_SUCCESS)
            {
                Layout pObj = (Layout)ResObj.m_lstData[0];
                lock (m_DataCenter)
                {
                    foreach (LayoutTable LayoutTable in m_DataCenter.GetAllLayoutList())
                    {
                        if (LayoutTable.GetNode(pObj.Uuid) != null)
                        {
                            LayoutTable.DeleteNode(pObj.Uuid);
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Applies a layout assignment change to the table named by LayoutTableInfo.Uuid, without
        /// taking the lock. Insert adds only nodes whose stored config is found, and uses that
        /// layout's screen mode. The cast to Layout throws InvalidCastException for a config of
        /// another type. Delete removes each listed node.
        /// </summary>
        private int Res_LayoutAssignTable(RequestObj ResObj)
        {
            LayoutTableInfo LayoutTableInfo = (LayoutTableInfo)ResObj.m_lstData[0];
            LayoutTable pLayoutTable = m_DataCenter.GetLayoutList(LayoutTableInfo.Uuid);

            if (LayoutTableInfo.Operation == LayoutTableInfo.OPERATION.OP_INSERT)
            {
                foreach (LayoutTableInfo.LayoutAssignInfo uaInfo in LayoutTableInfo.LayoutAssignList)
                {
                    Layout pLayout = (Layout)m_DataCenter.GetConfig(uaInfo.NodeGuid);
                    if (pLayout != null)
                    {
                        pLayoutTable.AddNode(uaInfo.NodeGuid, uaInfo.ParentNodeGuid, pLayout.m_nScreenMode);
                    }
                }
            }
            else if (LayoutTableInfo.Operation == LayoutTableInfo.OPERATION.OP_DELETE)
            {
                foreach (LayoutTableInfo.LayoutAssignInfo uaInfo in LayoutTableInfo.LayoutAssignList)
                {
                    pLayoutTable.DeleteNode(uaInfo.NodeGuid);
                }
            }           

            return OnResponseEx(ResObj);
        }
        /// <summary>
        /// Makes the same table change as Res_LayoutAssignTable, but from an event, and passes it
        /// on with OnEventEx and a null target list.
        /// </summary>
        private int Evt_LayoutAssignTable(EventObj EvtObj)
        {
            LayoutTableInfo LayoutTableInfo = (LayoutTableInfo)EvtObj.m_lstData[0];
            LayoutTable pLayoutTable = m_DataCenter.GetLayoutList(LayoutTableInfo.Uuid);

            if (LayoutTableInfo.Operation == LayoutTableInfo.OPERATION.OP_INSERT)
            {
                foreach (LayoutTableInfo.LayoutAssignInfo uaInfo in LayoutTableInfo.LayoutAssignList)
                {
                    Layout pLayout = (Layout)m_DataCenter.GetConfig(uaInfo.NodeGuid);
                    if (pLayout != null)
                    {
                        pLayoutTable.AddNode(uaInfo.NodeGuid, uaInfo.ParentNodeGuid, pLayout.m_nScreenMode);
                    }
                }
            }
            else if (LayoutTableInfo.Operation == LayoutTableInfo.OPERATION.OP_DELETE)
            {
                foreach (LayoutTableInfo.LayoutAssignInfo uaInfo in LayoutTableInfo.LayoutAssignList)
                {
                    pLayoutTable.DeleteNode(uaInfo.NodeGuid);
                }
            }

            return OnEventEx(EvtObj, null);
        }

        
    }
}
