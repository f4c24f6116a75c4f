/*
 * Tests MGDataCenter, the in-memory store of units, entities and per-unit status. Each test builds
 * a fresh store through NewDataCenter, holding one recorder and one camera under it. It then
 * drives UpdateChannel, UpdateEntity, the status calls and the lookups, and checks the flags and
 * results they return. The only state the tests share is the recorder Guid, fixed for the run so
 * every unit can name it as parent.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using DataCenterLib;
using Xunit;

namespace DataCenterLib.Tests
{
    public class MGDataCenterTests
    {
        /// <summary>
        /// Fixed once per run so the camera and any units added later in a test can all point at
        /// the same recorder as parent.
        /// </summary>
        static readonly Guid RECORDER_UID = Guid.NewGuid();

        /// <summary>
        /// The recorder goes in before the camera; StatusIsKeptPerUnit shows the camera then has a
        /// status entry whose parent is this recorder, while the recorder itself has none.
        /// </summary>
        static MGDataCenter NewDataCenter(out CameraEx camera)
        {
            MGDataCenter dc = new MGDataCenter();
            BaseUnit recorder = new Recorder(RECORDER_UID, Guid.Empty, RECORDER_TYPE.NONE);
            dc.AddChannel(ref recorder);
            // The camera goes out to the caller because the store keeps this very instance, which
            // LookupsFindUnitsByOidAndKind checks with Assert.Same.
            camera = new CameraEx(new Camera(Guid.NewGuid(), RECORDER_UID) { Name = "Camera1" });
            BaseUnit unit = camera;
            dc.AddChannel(ref unit);
            return dc;
        }

        [Fact]
        public void UpdateChannelTellsAttributeFromStatusChanges()
        {
            CameraEx camera;
            MGDataCenter dc = NewDataCenter(out camera);
            bool bAttr, bStatus;

            // A copy with only the name changed counts as an attribute change, not a status
            // change, and the stored channel takes the new name.
            CameraEx renamed = new CameraEx(camera) { Name = "Gate" };
            dc.UpdateChannel(renamed, out bAttr, out bStatus);
            Assert.True(bAttr);
            Assert.False(bStatus);
            Assert.Equal("Gate", dc.GetChannel(camera.Uuid).Name);

            // Keeping the new name but changing Status flips the two flags: attribute false,
            // status true.
            CameraEx connected = new CameraEx(camera) { Name = "Gate", Status = (ENTITY_STATUS)1 };
            dc.UpdateChannel(connected, out bAttr, out bStatus);
            Assert.False(bAttr);
            Assert.True(bStatus);

            // An identical copy of a PTZ control channel, sent back unchanged, still sets bAttr.
            BaseUnit ptz = new BaseChannel(Guid.NewGuid(), RECORDER_UID, CHANNEL_TYPE.PTZControlUnit);
            dc.AddChannel(ref ptz);
            dc.UpdateChannel(new BaseChannel(ptz.Uuid, RECORDER_UID, CHANNEL_TYPE.PTZControlUnit), out bAttr, out bStatus);
            Assert.True(bAttr);
        }

        [Fact]
        public void UpdateChannelAddsOnlyNewDevicesAndChannels()
        {
            CameraEx camera;
            MGDataCenter dc = NewDataCenter(out camera);
            bool bAttr, bStatus;

            // A camera the store has not seen is added, and both flags come back true.
            CameraEx added = new CameraEx(new Camera(Guid.NewGuid(), RECORDER_UID));
            dc.UpdateChannel(added, out bAttr, out bStatus);
            Assert.True(bAttr && bStatus);
            Assert.NotNull(dc.GetChannel(added.Uuid));

            // A unit whose DataType is ROLE is neither added nor flagged.
            BaseUnit other = new BaseUnit(Guid.NewGuid(), Guid.Empty, CHANNEL_TYPE.SITE) { DataType = DATA_TYPE.ROLE };
            dc.UpdateChannel(other, out bAttr, out bStatus);
            Assert.False(bAttr || bStatus);
            Assert.Null(dc.GetChannel(other.Uuid));
        }

        [Fact]
        public void UpdateEntityReportsItsChanges()
        {
            CameraEx camera;
            MGDataCenter dc = NewDataCenter(out camera);
            BaseEntity entity = new LiveVideoEntity(Guid.NewGuid()) { ParentUuid = camera.Uuid };
            dc.AddEntity(ref entity);
            bool bAttr, bStatus;

            // Same Uuid with a changed StatusEx reports a status change only.
            LiveVideoEntity changed = new LiveVideoEntity(entity.Uuid) { ParentUuid = camera.Uuid, StatusEx = 1 };
            dc.UpdateEntity(changed, out bAttr, out bStatus);
            Assert.False(bAttr);
            Assert.True(bStatus);

            // An entity with an unknown Uuid sets both flags, as a new channel does.
            dc.UpdateEntity(new LiveVideoEntity(Guid.NewGuid()), out bAttr, out bStatus);
            Assert.True(bAttr && bStatus);
        }

        [Fact]
        public void StatusIsKeptPerUnit()
        {
            CameraEx camera;
            MGDataCenter dc = NewDataCenter(out camera);

            UnitStatus status = dc.GetObjectStatus(camera.Uuid);
            Assert.Equal(RECORDER_UID, status.m_ParantUuid);
            Assert.Null(dc.GetObjectStatus(RECORDER_UID));

            // Deleting by session ID 7 removes that ID from the camera's auto absolute PTZ list,
            // but the status entry itself stays.
            status.AddAutoAbsPtz(7);
            dc.DeleteObjectStatusWithSessID(7);
            Assert.Empty(dc.GetObjectStatus(camera.Uuid).m_lstAutoAbsPtzSessID);

            // Deleting by parent drops the status of units under the recorder, here the camera's.
            dc.DeleteObjectStatusByParant(RECORDER_UID);
            Assert.Null(dc.GetObjectStatus(camera.Uuid));
        }

        [Fact]
        public void LookupsFindUnitsByOidAndKind()
        {
            CameraEx camera;
            MGDataCenter dc = NewDataCenter(out camera);
            // The OID is kept as the text "0A0B"; the same camera is found by the two bytes 0x0A,
            // 0x0B and by the text with its recorder, but not with another recorder Guid.
            camera.m_lstTempParam[TEMP_PARAM_KEY.OID] = "0A0B";
            // GlobalValue.MediaGatewayUuid is static, so this value stays set for the rest of the
            // run.
            GlobalValue.MediaGatewayUuid = Guid.NewGuid();
            BaseUnit gateway = new MediaGateway(GlobalValue.MediaGatewayUuid, Guid.Empty);
            dc.AddChannel(ref gateway);

            Assert.Same(camera, dc.GetChannel(new byte[] { 0x0A, 0x0B }));
            Assert.Same(camera, dc.GetChannel("0A0B", RECORDER_UID));
            Assert.Null(dc.GetChannel("0A0B", Guid.NewGuid()));
            // The gateway and the camera are not counted; the list holds only the one recorder.
            Assert.Single(dc.GetAllRecorderList());
            Assert.Same(gateway, dc.GetMediaGateway());
            Assert.Null(dc.GetManagementServer());
        }

        [Fact]
        public void DeleteChannelWithEntityRemovesAllOfIt()
        {
            CameraEx camera;
            MGDataCenter dc = NewDataCenter(out camera);
            BaseEntity entity = new LiveVideoEntity(Guid.NewGuid()) { ParentUuid = camera.Uuid };
            dc.AddEntity(ref entity);
            // The entity is tied to the camera both by ParentUuid and through the camera's own
            // entity list before the delete.
            camera.AddEntityUuid(ENTITY_TYPE.MEDIA_VIDEO_LIVE, entity.Uuid);

            // One call removes the channel, the linked entity and the camera's status entry.
            dc.DeleteChannelWithEntity(camera.Uuid);

            Assert.Null(dc.GetChannel(camera.Uuid));
            Assert.Null(dc.GetEntity(entity.Uuid));
            Assert.Null(dc.GetObjectStatus(camera.Uuid));
        }
    }
}
