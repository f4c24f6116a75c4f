/*
 * Tests the in-memory registry. Parent-child trees must form no matter which end arrives first.
 * Updates must replace the stored instance in place, and deletes must take subtrees with them.
 * Duplicate checks compare network details of a candidate device against stored ones. Permissions
 * come from the current user's group and the server a unit sits under, and federation from the
 * server's SystemUuid and from FederationSiteInfo records. Site and layout tables are built node
 * by node and registered with the DataCenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using Xunit;

namespace CommonLib.Tests
{
    /// <summary>
    /// The in-memory registry: units, entities, configs, duplicate checks, permissions, federation,
    /// site and layout tables. Each test has its own DataCenter.
    /// </summary>
    public class DataCenterTests
    {
        readonly DataCenter m_DataCenter = new DataCenter();

        BaseUnit Add(BaseUnit unit)
        {
            // AddChannel takes the unit by ref, so it may leave a different instance there; the
            // helper returns whatever unit holds afterwards.
            m_DataCenter.AddChannel(ref unit);
            return unit;
        }

        /// <summary>
        /// Builds network details from a TCP address, a TCP port and a MAC string.
        /// </summary>
        static NetworkInfo Net(string strAddress, ushort nPort, string strMac)
        {
            NetworkInfo info = new NetworkInfo();
            info.SetAddress(ADDRESS_TYPE.TCP, strAddress);
            info.SetPort(ADDRESS_TYPE.TCP, nPort);
            info.m_strMacAddress = strMac;
            return info;
        }

        [Fact]
        public void Units_ChildBeforeParent_JoinsTreeWhenParentArrives()
        {
            Guid siteId = Guid.NewGuid(), recId = Guid.NewGuid(), camId = Guid.NewGuid();
            // The camera arrives before its recorder, and the recorder before its site. Each
            // parent is therefore missing when its child is added, yet the tree is expected in
            // site, recorder, camera order at the end.
            Add(new Camera(camId, recId));
            BaseUnit recorder = Add(new Recorder(recId, siteId, RECORDER_TYPE.NONE));
            BaseUnit site = Add(new Site(siteId, Guid.Empty));

            Assert.Equal(new[] { siteId, recId, camId }, m_DataCenter.GetChannelWithSubChannels(siteId).Select(u => u.Uuid));
            // GetParentChannel gives the direct parent. FindParentChannel walks up until it meets
            // the given channel type.
            Assert.Same(recorder, m_DataCenter.GetParentChannel(camId));
            Assert.Same(site, m_DataCenter.FindParentChannel(camId, CHANNEL_TYPE.SITE));

            Camera newer = new Camera(camId, recId) { m_strShortCut = "7" };
            // The update swaps in the new instance; the recorder's child list then returns that
            // instance, not the old one.
            m_DataCenter.UpdateChannel(newer);
            List<BaseUnit> lstCamera = new List<BaseUnit>();
            m_DataCenter.GetSubChannels(recId, ref lstCamera, CHANNEL_TYPE.CAMERA);
            Assert.Same(newer, lstCamera.Single());

            m_DataCenter.DeleteChannel(camId);
            Assert.Null(m_DataCenter.GetChannel(camId));
            // Deletion removes the camera from the lookup and from its recorder's children.
            Assert.Equal(new[] { siteId, recId }, m_DataCenter.GetChannelWithSubChannels(siteId).Select(u => u.Uuid));
        }

        [Fact]
        public void EntitiesAndConfigs_AddUpdateDeleteFind()
        {
            BaseEntity live = new LiveVideoEntity(Guid.NewGuid());
            m_DataCenter.AddEntity(ref live);
            BaseEntity newer = new LiveVideoEntity(live.Uuid);
            m_DataCenter.UpdateEntity(newer);
            // Entities follow the same rule as channels: the updated instance replaces the stored
            // one.
            Assert.Same(newer, m_DataCenter.GetEntityList(ENTITY_TYPE.MEDIA_VIDEO_LIVE).Single());
            m_DataCenter.DeleteEntity(live.Uuid);
            Assert.Null(m_DataCenter.GetEntity(live.Uuid));

            Guid layoutId = Guid.NewGuid(), spotId = Guid.NewGuid();
            // The spot refers to a layout that is not stored yet; the layout adopts it when added.
            BaseConfig spot = new WallSpot(spotId, layoutId);
            m_DataCenter.AddConfig(ref spot);
            BaseConfig layout = new WallLayout(layoutId, Guid.Empty);
            m_DataCenter.AddConfig(ref layout);
            m_DataCenter.UpdateConfig(new WallSpot(spotId, layoutId));
            Assert.Equal(new[] { layoutId, spotId }, m_DataCenter.GetConfigWithSubConfigs(layoutId).Select(c => c.Uuid));
            List<BaseConfig> lstSpot = new List<BaseConfig>();
            m_DataCenter.GetSubConfigs(layoutId, ref lstSpot, CONFIGURATION_TYPE.WALL_SPOT);
            Assert.Equal(spotId, lstSpot.Single().Uuid);

            BaseConfig sysInfo = new SystemInfo();
            m_DataCenter.AddConfig(ref sysInfo);
            // Adding a SystemInfo config makes it available through SysInfo.
            Assert.Same(sysInfo, m_DataCenter.SysInfo);

            m_DataCenter.DeleteConfigWithSubConfigs(layoutId);
            // The list is expected to be empty even though SystemInfo was added, so SystemInfo is
            // not counted among GetAllConfigList's entries.
            Assert.Empty(m_DataCenter.GetAllConfigList());
        }

        [Fact]
        public void DuplicateChecks_BeforeRegisteringADevice()
        {
            Guid recId = Guid.NewGuid();
            Add(new Recorder(recId, Guid.Empty, RECORDER_TYPE.NONE) { NetInfo = Net("10.0.0.1", 554, "AA:BB") });
            // Same address and port, with the MAC differing only in letter case, counts as a
            // duplicate in all three checks.
            Recorder recorder = new Recorder(Guid.NewGuid(), Guid.Empty, RECORDER_TYPE.NONE) { NetInfo = Net("10.0.0.1", 554, "aa:bb") };
            Assert.True(m_DataCenter.IsDuplicatedComponent(recorder));
            Assert.True(m_DataCenter.IsDuplicatedRecorder(recorder));
            Assert.True(m_DataCenter.IsDuplicatedRecorderEx(recorder));
            // A different port clears IsDuplicatedRecorder, so the port is part of its match.
            recorder.NetInfo.SetPort(ADDRESS_TYPE.TCP, 555);
            Assert.False(m_DataCenter.IsDuplicatedRecorder(recorder));
            // A different connect type clears IsDuplicatedRecorderEx, so that check also compares
            // the connection type.
            recorder.NetInfo.m_nConnectType = CONNECT_TYPE.DALBEREX_DDNS;
            Assert.False(m_DataCenter.IsDuplicatedRecorderEx(recorder));

            Camera stored = (Camera)Add(new Camera(Guid.NewGuid(), recId) { NetInfo = Net("10.0.0.2", 80, "11:22") });
            // Same address, a different port and no MAC. The plain camera check says no, while the
            // Ex and IP checks match on the address.
            Camera other = new Camera(Guid.NewGuid(), recId) { NetInfo = Net("10.0.0.2", 81, "") };
            Assert.False(m_DataCenter.IsDuplicatedCamera(other));
            Assert.True(m_DataCenter.IsDuplicatedCameraEx(other));
            Assert.True(m_DataCenter.IsDuplicatedCameraIP(other));
            Assert.False(m_DataCenter.IsDuplicatedCameraMAC(other));
            other.NetInfo.m_strMacAddress = "11:22";
            Assert.True(m_DataCenter.IsDuplicatedCameraMAC(other));
            Assert.False(m_DataCenter.IsDuplicatedCameraMAC(stored));   // its own entry does not count
            // Once the stored camera is deactivated, it no longer counts against the new one.
            stored.Capability = ENTITY_CAPABILITY.DEACTIVATE;
            Assert.False(m_DataCenter.IsDuplicatedCamera(other));
        }

        [Fact]
        public void Permissions_AndFederation()
        {
            Guid mgmtId = Guid.NewGuid(), remoteId = Guid.NewGuid(), groupId = Guid.NewGuid(), userId = Guid.NewGuid();
            Add(new ManagementServer(mgmtId, Guid.Empty));
            // Only the second server has a SystemUuid; the federation checks below tell the two
            // servers apart by it.
            Add(new ManagementServer(remoteId, Guid.Empty) { SystemUuid = Guid.NewGuid() });
            BaseUnit camera = Add(new Camera(Guid.NewGuid(), mgmtId));
            BaseUnit remoteCamera = Add(new Camera(Guid.NewGuid(), remoteId));
            // The group grants LIVE and CONSOLE. The user belongs to it and lists only the local
            // server.
            UserGroup group = new UserGroup(groupId, mgmtId) { m_nPermission = USER_CAP.LIVE | USER_CAP.CONSOLE };
            User user = new User(userId, groupId);
            user.m_lstServerInfo.Add(mgmtId);
            BaseConfig config = group;
            m_DataCenter.AddConfig(ref config);
            config = user;
            m_DataCenter.AddConfig(ref config);
            // The permission checks work for the current user and group set here.
            m_DataCenter.UserGroupUuid = groupId;
            m_DataCenter.UserUuid = userId;

            // A unit's user group is found through the server it sits under.
            Assert.Same(group, m_DataCenter.FindParentUserGroup(camera.Uuid));
            Assert.True(m_DataCenter.CheckUserPermission(camera.Uuid, USER_CAP.LIVE));
            Assert.False(m_DataCenter.CheckUserPermission(camera.Uuid, USER_CAP.SEARCH));
            Assert.False(m_DataCenter.CheckUserPermission(remoteCamera.Uuid, USER_CAP.LIVE));   // another server's unit
            // CONSOLE is still expected for the remote camera, though LIVE is refused.
            Assert.True(m_DataCenter.CheckUserPermission(remoteCamera.Uuid, USER_CAP.CONSOLE));

            Guid mgmt_uuid = Guid.Empty;
            // mgmt_uuid is an output of the check; the test only asserts the result.
            Assert.False(m_DataCenter.CheckFederatedUnit(camera, ref mgmt_uuid));
            Assert.True(m_DataCenter.CheckFederatedUnit(remoteCamera, ref mgmt_uuid));

            BaseConfig top = new FederationSiteInfo(Guid.NewGuid(), Guid.Empty);
            m_DataCenter.AddConfig(ref top);
            // A lone top-level federation record is not enough to count as federated. One member
            // under it is.
            Assert.False(m_DataCenter.IsFederated());
            BaseConfig member = new FederationSiteInfo(Guid.NewGuid(), top.Uuid);
            m_DataCenter.AddConfig(ref member);
            Assert.True(m_DataCenter.IsFederated());
            // Guid.Empty looks up the top record; any other ID looks up that member.
            Assert.Same(top, m_DataCenter.GetFederationUnit(Guid.Empty));
            Assert.Same(member, m_DataCenter.GetFederationUnit(member.Uuid));
        }

        [Fact]
        public void SiteAndLayoutTables()
        {
            Guid tableId = Guid.NewGuid(), siteId = Guid.NewGuid(), cam1 = Guid.NewGuid(), cam2 = Guid.NewGuid();
            SiteTable table = new SiteTable(tableId, Guid.Empty);
            // The camera is placed under a site node that does not exist yet.
            table.AddNode(cam1, siteId, 1, CHANNEL_TYPE.CAMERA);
            table.AddNode(new Site(siteId, Guid.Empty));           // a site adopts nodes already under it
            m_DataCenter.AddSiteTable(tableId, table);

            SiteTableInfo info = new SiteTableInfo { Uuid = tableId, ParentNodeGuid = siteId, Operation = SiteTableInfo.OPERATION.ADD };
            info.ChannelNodeList.Add(new SiteTableInfo.ChannelAssignInfo { ChannelNodeGuid = cam2, ChannelType = CHANNEL_TYPE.CAMERA });
            // ADD under the parent appends, so cam2 follows cam1.
            m_DataCenter.UpdateSiteTable(info);
            Assert.Equal(new[] { cam1, cam2 }, m_DataCenter.GetSiteTable(tableId).GetNode(siteId).m_lstChild.Select(n => n.m_Uuid));

            // REMOVE with the site's own ID removes the site node, not a child under it.
            info.ChannelNodeList[0].ChannelNodeGuid = siteId;
            info.Operation = SiteTableInfo.OPERATION.REMOVE;
            m_DataCenter.UpdateSiteTable(info);
            Assert.Empty(table.List);                              // the site's subtree went with it
            // Removing nodes leaves the table itself registered; only DeleteSiteTable unregisters
            // it.
            Assert.Same(table, m_DataCenter.GetAllSiteTable().Single());
            m_DataCenter.DeleteSiteTable(tableId);
            Assert.Null(m_DataCenter.GetSiteTable(tableId));

            Guid screenId = Guid.NewGuid(), tileId = Guid.NewGuid();
            LayoutTable layouts = new LayoutTable(Guid.NewGuid(), Guid.Empty);
            // The tile is added before its screen; the screen adopts it when added.
            layouts.AddNode(tileId, screenId, default(SCREEN_MODE));
            layouts.AddNode(screenId, Guid.Empty, default(SCREEN_MODE));
            Assert.Equal(tileId, layouts.GetNode(screenId).m_lstChild.Single().m_Uuid);
            m_DataCenter.AddLayoutList(layouts.Uuid, layouts);
            Assert.Same(layouts, m_DataCenter.GetAllLayoutList().Single());
            // The table is fetched through the DataCenter, so the same instance held in layouts is
            // changed, and the tile goes with its screen.
            m_DataCenter.GetLayoutList(layouts.Uuid).DeleteNode(screenId);
            Assert.Empty(layouts.List);
            m_DataCenter.DeleteLayoutList(layouts.Uuid);
            Assert.Null(m_DataCenter.GetLayoutList(layouts.Uuid));
        }

        [Fact]
        public void SiteAndLayoutTables_ReAddingANodeKeepsItsSubtree()
        {
            Guid siteId = Guid.NewGuid(), subId = Guid.NewGuid(), camId = Guid.NewGuid();
            SiteTable table = new SiteTable(Guid.NewGuid(), Guid.Empty);
            table.AddNode(new Site(siteId, Guid.Empty));
            table.AddNode(subId, siteId, 0, CHANNEL_TYPE.SITE);
            table.AddNode(camId, subId, 0, CHANNEL_TYPE.CAMERA);
            table.AddNode(new Site(siteId, Guid.Empty));           // re-added to update its values
            // The sub-site is re-added with a new value (1 instead of 0), and it keeps the camera
            // below it.
            table.AddNode(subId, siteId, 1, CHANNEL_TYPE.SITE);
            Assert.Equal(subId, table.GetNode(siteId).m_lstChild.Single().m_Uuid);
            Assert.Equal(camId, table.GetNode(subId).m_lstChild.Single().m_Uuid);

            LayoutTable layouts = new LayoutTable(Guid.NewGuid(), Guid.Empty);
            layouts.AddNode(siteId, Guid.Empty, default(SCREEN_MODE));
            layouts.AddNode(camId, siteId, default(SCREEN_MODE));
            // Re-adding the layout node keeps its existing child too.
            layouts.AddNode(siteId, Guid.Empty, default(SCREEN_MODE));
            Assert.Equal(camId, layouts.GetNode(siteId).m_lstChild.Single().m_Uuid);
        }
    }
}
