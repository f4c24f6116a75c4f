/*
 * Drives a BackEnd through the requests that the preset, panorama, media-server, event and
 * federation pages send, and checks the answers and the state left behind. Each test builds a
 * BackEnd, sometimes seeded with units or federation entries, and calls LogIn. It then calls
 * Record for each message name before sending anything, so each returned list collects that
 * message's answers in the order they arrive. Requests go through Send, which takes a request
 * type, a sub-type and the page's objects, or through m_ConfigMan.RequestCall. The assertions read
 * the recorded lists and, where a value has to persist, m_Store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using Xunit;

namespace ConfigurationManager.Tests
{
    /// <summary>
    /// The pages' requests that the management server answers from what it holds (presets, dewarp
    /// views, camera position, preset groups, image settings, panorama assignment, SSL option) bring
    /// back the message the page listens for, and the entries the event, federation, preset and
    /// panorama pages add are all kept.
    /// </summary>
    public class PageAnswerTests
    {
        /// <summary>
        /// The same ResCameraPresetList recording serves both the preset list and the dewarp-view
        /// list, so each check reads its newest entry.
        /// </summary>
        [Fact]
        public void PresetPageKeepsPresetsAndDewarpViewsAndGetsImageSettingsAndPresetGroups()
        {
            // A fresh Guid, so the store holds no presets, views or image settings for this camera
            // until the test sends them.
            Guid camera = Guid.NewGuid();
            using (BackEnd b = new BackEnd())
            {
                b.LogIn();
                List<object> lstPreset = b.Record("ResCameraPresetList");
                List<object> lstImage = b.Record("ResImageSettings");
                // GetAbsPosition is read with Single below, so only the GET_ABS_POS request may
                // answer on it; the move request itself must not.
                List<object> lstPosition = b.Record("GetAbsPosition");
                List<object> lstGroup = b.Record("GetPresetGroup");
                // Two presets added and the first deleted, then the list read again, as the page does.
                foreach (Tuple<PTZ_ACTION, uint, string> preset in new[] { Tuple.Create(PTZ_ACTION.PTZ_ACTION_ADD_PRESET, 1u, "Door"),
                    Tuple.Create(PTZ_ACTION.PTZ_ACTION_ADD_PRESET, 2u, "Gate"), Tuple.Create(PTZ_ACTION.PTZ_ACTION_DEL_PRESET, 1u, "Door") })
                    b.Send(REQ_TYPE.GET_PTZ_CONTROL, SUB_REQ_TYPE.SUB_PTZ_LIST, new PtzCtrl { Uuid = camera, m_nAction = preset.Item1, m_nCommand = PTZ_COMMAND.PTZ_COMMAND_SETUP,
                        m_lstItem = { new PtzCtrl.ListItem { m_nIndex = preset.Item2, m_strName = preset.Item3 } } });
                // GET_PRESET_POS carries no items; it only asks for the current list, whose answer
                // becomes the newest entry in lstPreset.
                b.Send(REQ_TYPE.GET_PTZ_CONTROL, SUB_REQ_TYPE.SUB_PTZ_LIST, new PtzCtrl { Uuid = camera, m_nAction = PTZ_ACTION.PTZ_ACTION_GET_PRESET_POS, m_nCommand = PTZ_COMMAND.PTZ_COMMAND_SETUP });
                RequestObj list = (RequestObj)lstPreset.Last();
                // Both values go into one array so a single assert checks them; the answer must
                // keep the sub-type the page sent.
                Assert.Equal(new object[] { RES_CODE.RES_CODE_SUCCESS, SUB_REQ_TYPE.SUB_PTZ_LIST }, new object[] { list.m_nResCode, list.m_nSubCommand });
                // Worked case: add Door at index 1, add Gate at index 2, then delete index 1,
                // which leaves only Gate; if the delete were ignored, Single would throw.
                Assert.Equal("Gate", ((PtzCtrl)list.m_lstData[0]).m_lstItem.Single().m_strName);

                // A dewarp view saved after a move: the position is asked, then the list sent with the view.
                b.Send(REQ_TYPE.SET_PTZ_ABS_MOVE, SUB_REQ_TYPE.SUB_PTZ_ABS_POSITION, new PtzCtrl { Uuid = camera, m_nAction = PTZ_ACTION.PTZ_ACTION_ABS_MOVE,
                    m_nCommand = PTZ_COMMAND.PTZ_COMMAND_PTZ, m_fPan = 0.25f, m_fTilt = 0.5f, m_fZoom = 1.5f, m_nSpeed = 50 });
                // The move stored pan 0.25, tilt 0.5 and zoom 1.5, and this query must report
                // them; the values are not checked here but through the view saved from them.
                b.Send(REQ_TYPE.SET_PTZ_ABS_MOVE, SUB_REQ_TYPE.SUB_PTZ_ABS_POSITION, new PtzCtrl { Uuid = camera, m_nAction = PTZ_ACTION.PTZ_ACTION_GET_ABS_POS, m_nCommand = PTZ_COMMAND.PTZ_COMMAND_PTZ });
                PtzCtrl position = (PtzCtrl)lstPosition.Single();
                b.Send(REQ_TYPE.GET_PTZ_CONTROL, SUB_REQ_TYPE.SUB_PTZ_ABS_POSITION, new PtzCtrl { Uuid = camera, m_nAction = PTZ_ACTION.PTZ_ACTION_ADD_PRESET, m_nCommand = PTZ_COMMAND.PTZ_COMMAND_SETUP,
                    m_lstItem = { new PtzCtrl.ListItem { m_nIndex = 1, m_strName = "Hall", m_fPan = position.m_fPan, m_fTilt = position.m_fTilt, m_fZoom = position.m_fZoom } } });
                b.Send(REQ_TYPE.GET_PTZ_CONTROL, SUB_REQ_TYPE.SUB_PTZ_ABS_POSITION, new PtzCtrl { Uuid = camera, m_nAction = PTZ_ACTION.PTZ_ACTION_GET_PRESET_POS, m_nCommand = PTZ_COMMAND.PTZ_COMMAND_SETUP });
                // The view list holds exactly one item even though Gate is still a preset, so
                // views sent under SUB_PTZ_ABS_POSITION are kept apart from presets sent under
                // SUB_PTZ_LIST.
                PtzCtrl.ListItem view = ((PtzCtrl)((RequestObj)lstPreset.Last()).m_lstData[0]).m_lstItem.Single();
                // The floats are copied and never computed, and 0.25, 0.5 and 1.5 are exact in
                // binary floating point, so an exact comparison is sound.
                Assert.Equal(new[] { 0.25f, 0.5f, 1.5f }, new[] { view.m_fPan, view.m_fTilt, view.m_fZoom });

                b.Send(REQ_TYPE.REQ_TYPE_READ, SUB_REQ_TYPE.SUB_PRESET_GROUP_LIST, new PresetGroupCtrl { m_CamUuid = camera });
                // Single requires exactly one GetPresetGroup answer, and that answer names the
                // camera that was asked about.
                Assert.Equal(camera, ((PresetGroupCtrl)lstGroup.Single()).m_CamUuid);

                // Options and focus options as the page asks on choosing the camera, a WDR mode and
                // a focus step set, then the settings of this camera and of one never set.
                ImageCamera wdr = new ImageCamera { Uuid = camera };
                // WDR is set so the two reads below can tell the stored settings of this camera
                // from the settings of a camera that was never set.
                wdr.m_ImageCameraBacklight.m_nCompensationMode = IMAGE_CAMERA_COMPENSATION_MODE.WDR;
                // The range 3 sent here is checked in the first recorded answer.
                b.Send(REQ_TYPE.GET_IMAGE_SETTINGS_OPTIONS, SUB_REQ_TYPE.SUB_NONE, new ImageCameraOptions { Uuid = camera, m_nDayNightModeRange = 3 });
                b.Send(REQ_TYPE.GET_IMAGE_FOCUS_OPTIONS, SUB_REQ_TYPE.SUB_NONE, new ImageFocusOptions { Uuid = camera });
                b.Send(REQ_TYPE.SET_IMAGE_SETTINGS, SUB_REQ_TYPE.SUB_NONE, wdr);
                // A negative focus step is sent; only its success code is checked below, not the
                // value.
                b.Send(REQ_TYPE.SET_IMAGE_FOCUS_CONTROLS, SUB_REQ_TYPE.SUB_NONE, new ImageFocusControl { Uuid = camera, m_nFocus = -10 });
                b.Send(REQ_TYPE.GET_IMAGE_SETTINGS, SUB_REQ_TYPE.SUB_NONE, new ImageCamera { Uuid = camera });
                // A Guid that was never set: its answer must still succeed, but it must not carry
                // the WDR mode stored for the other camera, so settings are kept per camera.
                b.Send(REQ_TYPE.GET_IMAGE_SETTINGS, SUB_REQ_TYPE.SUB_NONE, new ImageCamera { Uuid = Guid.NewGuid() });
                // All six requests answer on ResImageSettings in the order they were sent, so
                // indexes 4 and 5 are the two GET_IMAGE_SETTINGS answers.
                RequestObj[] arrAnswer = lstImage.Cast<RequestObj>().ToArray();
                Assert.Equal(new List<REQ_TYPE> { REQ_TYPE.GET_IMAGE_SETTINGS_OPTIONS, REQ_TYPE.GET_IMAGE_FOCUS_OPTIONS, REQ_TYPE.SET_IMAGE_SETTINGS,
                    REQ_TYPE.SET_IMAGE_FOCUS_CONTROLS, REQ_TYPE.GET_IMAGE_SETTINGS, REQ_TYPE.GET_IMAGE_SETTINGS }, arrAnswer.Select(answer => answer.m_nCommand).ToList());
                Assert.All(arrAnswer, answer => Assert.Equal(RES_CODE.RES_CODE_SUCCESS, answer.m_nResCode));
                Assert.Equal(3, ((ImageCameraOptions)arrAnswer[0].m_lstData[0]).m_nDayNightModeRange);
                Assert.Equal(IMAGE_CAMERA_COMPENSATION_MODE.WDR, ((ImageCamera)arrAnswer[4].m_lstData[0]).m_ImageCameraBacklight.m_nCompensationMode);
                Assert.NotEqual(IMAGE_CAMERA_COMPENSATION_MODE.WDR, ((ImageCamera)arrAnswer[5].m_lstData[0]).m_ImageCameraBacklight.m_nCompensationMode);
            }
        }

        /// <summary>
        /// Worked case: the only seeded view is named Panorama View Camera3 and the expected new
        /// name is Camera4, so the number follows the existing view's number rather than a count of
        /// views, which would give 2.
        /// </summary>
        [Fact]
        public void PanoramaPageNamesANewViewAndItsApplyChangesTheAssignment()
        {
            // RECORDER_TYPE.PANORAMA is the type that GetPanoramaDevice is expected to find when
            // the new view's parent is taken from it.
            Recorder pano = new Recorder(Guid.NewGuid(), DEF_VALUE.DEFAULT_SITE_UID, RECORDER_TYPE.PANORAMA) { Name = "Panorama" };
            PanoramaCamera view = new PanoramaCamera(Guid.NewGuid(), pano.Uuid) { Name = "Panorama View Camera3", ChannelSubType = CHANNEL_SUB_TYPE.PANO_VIEW_CAM };
            // other is a view that was never assigned; box and box2 are the camera IDs that the
            // two applies send.
            Guid other = Guid.NewGuid(), box = Guid.NewGuid(), box2 = Guid.NewGuid();
            using (BackEnd b = new BackEnd(pano, view))
            {
                b.LogIn();
                // Guid.Empty IDs, as for an entry not yet added; only the parent and the sub-type
                // steer GetNewName.
                PanoramaCamera added = new PanoramaCamera(Guid.Empty, Guid.Empty) { ParentUuid = b.m_ConfigMan.GetPanoramaDevice().Uuid, ChannelSubType = CHANNEL_SUB_TYPE.PANO_VIEW_CAM };
                Assert.Equal("Panorama View Camera4", b.m_ConfigMan.GetNewName(added));

                // Apply with two cameras assigned, then with the first taken away; each refreshes.
                List<object> lstAssign = b.Record("GetPanoramaAssignInfo");
                // OnResponse records the RequestObj of every answer, and the test uses it to check
                // the order of commands across all four sends.
                List<object> lstAnswer = b.Record("OnResponse");
                // Worked case: the add sends box and box2, and the remove sends box, so only box2
                // should stay assigned to the view.
                foreach (Tuple<REQ_TYPE, Guid[]> apply in new[] { Tuple.Create(REQ_TYPE.SV_ADD_CAM_PANO_ASSIGN, new[] { box, box2 }), Tuple.Create(REQ_TYPE.SV_REMOVE_CAM_PANO_ASSIGN, new[] { box }) })
                {
                    // A new info on each pass, so the remove message carries only box and not the
                    // cameras from the add.
                    PanoramaAssignInfo info = new PanoramaAssignInfo { Uuid = view.Uuid, ParentUuid = pano.Uuid };
                    info.m_lstPanoramaAssignCamInfo.AddRange(apply.Item2.Select(cam => new PanoramaAssignInfo.PanoramaAssignCamInfo { m_BoxCamUuid = cam }));
                    b.Send(apply.Item1, SUB_REQ_TYPE.NONE, info);
                }
                b.Send(REQ_TYPE.SV_GET_CAM_PANO_ASSIGN_INFO, SUB_REQ_TYPE.NONE, new PanoramaAssignInfo { Uuid = view.Uuid });
                b.Send(REQ_TYPE.SV_GET_CAM_PANO_ASSIGN_INFO, SUB_REQ_TYPE.NONE, new PanoramaAssignInfo { Uuid = other });
                // Each assign-info answer must carry exactly one PanoramaAssignInfo, or Single
                // throws.
                PanoramaAssignInfo[] arrInfo = lstAssign.Select(answer => (PanoramaAssignInfo)((RequestObj)answer).m_lstData.Single()).ToArray();
                Assert.Equal(new[] { view.Uuid, other }, arrInfo.Select(info => info.Uuid));
                Assert.Equal(box2, arrInfo[0].m_lstPanoramaAssignCamInfo.Single().m_BoxCamUuid);
                // A view with no assignment is answered with an empty camera list rather than an
                // error or a missing answer.
                Assert.Empty(arrInfo[1].m_lstPanoramaAssignCamInfo);
                Assert.Equal(new List<REQ_TYPE> { REQ_TYPE.SV_ADD_CAM_PANO_ASSIGN, REQ_TYPE.SV_REMOVE_CAM_PANO_ASSIGN, REQ_TYPE.SV_GET_CAM_PANO_ASSIGN_INFO, REQ_TYPE.SV_GET_CAM_PANO_ASSIGN_INFO },
                    lstAnswer.Select(answer => ((RequestObj)answer).m_nCommand).ToList());
            }
        }

        /// <summary>
        /// Writing m_Store between the two requests shows that each answer reads the option at
        /// request time; it is not fixed at login.
        /// </summary>
        [Fact]
        public void MediaServerPageGetsTheSslOption()
        {
            using (BackEnd b = new BackEnd())
            {
                b.LogIn();
                List<object> lstOption = b.Record("ResGetSSLOption");
                // The sub-request comes from the GUI.SSM.Common enum and is cast because Send
                // takes the CommonLib SUB_REQ_TYPE; no data objects are sent.
                b.Send(REQ_TYPE.TL_EXT_SSM, (SUB_REQ_TYPE)GUI.SSM.Common.SUB_REQ_TYPE.TL_GET_SSL_OPTION);
                b.m_Store.m_nSSLOption = 1;
                b.Send(REQ_TYPE.TL_EXT_SSM, (SUB_REQ_TYPE)GUI.SSM.Common.SUB_REQ_TYPE.TL_GET_SSL_OPTION);
                // The first answer gives the store's default of 0, and the second gives the 1
                // written just before it.
                Assert.Equal(new uint[] { 0, 1 }, lstOption.Select(answer => ((SSLInformation)((RequestObj)answer).m_lstData.Single()).m_nOption));
            }
        }

        /// <summary>
        /// Two events with distinct keys are sent in separate SET_EX_EVENT requests; the second
        /// must not replace the first.
        /// </summary>
        [Fact]
        public void EventPageKeepsTwoNewExternalEvents()
        {
            using (BackEnd b = new BackEnd())
            {
                b.LogIn();
                List<object> lstTable = b.Record("OnResEventTable");
                foreach (string strKey in new[] { "DOOR1", "DOOR2" })
                {
                    // A new table for each request, holding only the one event being added.
                    EventTable add = new EventTable();
                    add.Add(new EventInfo { m_strName = strKey, m_bExternal = true, m_bEventAction = true, m_strExtKey = strKey });
                    b.Send(REQ_TYPE.SET_EX_EVENT, SUB_REQ_TYPE.NONE, add);
                }
                // The null data is cast so that the call binds to the IEnumerable<BaseObj>
                // overload; the table answer arrives on OnResEventTable.
                b.m_ConfigMan.RequestCall(REQ_TYPE.GET_EVENT_TABLE, SUB_REQ_TYPE.NONE, (IEnumerable<BaseObj>)null);
                // The DOOR prefix filter leaves out any other entries the table holds.
                List<EventInfo> lstDoor = ((EventTable)lstTable.Single()).GetList().Where(info => info.m_strExtKey.StartsWith("DOOR")).ToList();
                Assert.Equal(new[] { "DOOR1", "DOOR2" }, lstDoor.Select(info => info.m_strName));
                // The store must hold exactly two external events: both adds were kept and nothing
                // else is marked external.
                Assert.Equal(2, b.m_Store.m_EventTable.GetList().Count(info => info.m_bExternal));
            }
        }

        /// <summary>
        /// The seeded VIDEO_LOSS entry must be gone after Apply: the kept list holds only the two
        /// codes sent.
        /// </summary>
        [Fact]
        public void FederationPageApplyKeepsEachEntrySent()
        {
            FederationSiteRequestInfo site = new FederationSiteRequestInfo { Uuid = Guid.NewGuid(), Name = "Branch", m_fedStatus = FederationStatus.Approved };
            // This existing entry has an ID and a code that Apply does not send again.
            FederationEventInfo old = new FederationEventInfo { Uuid = Guid.NewGuid(), fedevent_systemuuid = site.Uuid.ToString(), fedevent_code = (int)LOG_TYPE.VIDEO_LOSS, fedevent_status = 1 };
            using (BackEnd b = new BackEnd(site, old))
            {
                b.LogIn();
                List<object> lstEvent = b.Record("GetFederationEventList");
                // As Apply sends the events checked: new entries, no IDs.
                b.Send(REQ_TYPE.SET, SUB_REQ_TYPE.SET_FEDERATION_LOGLIST,
                    new FederationEventInfo { fedevent_systemuuid = site.Uuid.ToString(), fedevent_code = (int)LOG_TYPE.MOTION_DETECT, fedevent_status = 1 },
                    new FederationEventInfo { fedevent_systemuuid = site.Uuid.ToString(), fedevent_code = (int)LOG_TYPE.POS_EVENT, fedevent_status = 1 });
                // The Get carries no objects; its answer arrives as a List<BaseObj> on
                // GetFederationEventList.
                b.Send(REQ_TYPE.Get, SUB_REQ_TYPE.FEDERATION_EVENT);
                List<FederationEventInfo> lstKept = ((List<BaseObj>)lstEvent.Single()).Cast<FederationEventInfo>().ToList();
                // Both sides are sorted, so the order in which entries come back does not matter,
                // but the sets must match exactly.
                Assert.Equal(new[] { (int)LOG_TYPE.MOTION_DETECT, (int)LOG_TYPE.POS_EVENT }.OrderBy(nCode => nCode), lstKept.Select(info => info.fedevent_code).OrderBy(nCode => nCode));
                // The entries were sent with no ID, and the back end must give each one a distinct
                // non-empty Uuid.
                Assert.Equal(2, lstKept.Select(info => info.Uuid).Distinct().Count(uuid => uuid != Guid.Empty));
            }
        }
    }
}
