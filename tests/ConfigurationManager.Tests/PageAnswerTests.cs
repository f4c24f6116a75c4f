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
    /// The pages' requests that the management server answers from what it holds (presets, image
    /// settings, panorama assignment, SSL option) bring back the message the page listens for, and
    /// the entries the event and federation pages add are all kept.
    /// </summary>
    public class PageAnswerTests
    {
        [Fact]
        public void PresetPageGetsThePresetListAndTheImageSettingsSet()
        {
            Guid camera = Guid.NewGuid();
            using (BackEnd b = new BackEnd())
            {
                b.LogIn();
                List<object> lstPreset = b.Record("ResCameraPresetList");
                List<object> lstImage = b.Record("ResImageSettings");
                b.Send(REQ_TYPE.GET_PTZ_CONTROL, SUB_REQ_TYPE.SUB_PTZ_LIST, new PtzCtrl { Uuid = camera, m_nAction = PTZ_ACTION.PTZ_ACTION_GET_PRESET_POS, m_nCommand = PTZ_COMMAND.PTZ_COMMAND_SETUP });
                RequestObj list = (RequestObj)lstPreset.Single();
                Assert.Equal(new object[] { RES_CODE.RES_CODE_SUCCESS, SUB_REQ_TYPE.SUB_PTZ_LIST }, new object[] { list.m_nResCode, list.m_nSubCommand });
                Assert.Empty(((PtzCtrl)list.m_lstData[0]).m_lstItem);

                // Options and focus options as the page asks on choosing the camera, a WDR mode and
                // a focus step set, then the settings of this camera and of one never set.
                ImageCamera wdr = new ImageCamera { Uuid = camera };
                wdr.m_ImageCameraBacklight.m_nCompensationMode = IMAGE_CAMERA_COMPENSATION_MODE.WDR;
                b.Send(REQ_TYPE.GET_IMAGE_SETTINGS_OPTIONS, SUB_REQ_TYPE.SUB_NONE, new ImageCameraOptions { Uuid = camera, m_nDayNightModeRange = 3 });
                b.Send(REQ_TYPE.GET_IMAGE_FOCUS_OPTIONS, SUB_REQ_TYPE.SUB_NONE, new ImageFocusOptions { Uuid = camera });
                b.Send(REQ_TYPE.SET_IMAGE_SETTINGS, SUB_REQ_TYPE.SUB_NONE, wdr);
                b.Send(REQ_TYPE.SET_IMAGE_FOCUS_CONTROLS, SUB_REQ_TYPE.SUB_NONE, new ImageFocusControl { Uuid = camera, m_nFocus = -10 });
                b.Send(REQ_TYPE.GET_IMAGE_SETTINGS, SUB_REQ_TYPE.SUB_NONE, new ImageCamera { Uuid = camera });
                b.Send(REQ_TYPE.GET_IMAGE_SETTINGS, SUB_REQ_TYPE.SUB_NONE, new ImageCamera { Uuid = Guid.NewGuid() });
                RequestObj[] arrAnswer = lstImage.Cast<RequestObj>().ToArray();
                Assert.Equal(new List<REQ_TYPE> { REQ_TYPE.GET_IMAGE_SETTINGS_OPTIONS, REQ_TYPE.GET_IMAGE_FOCUS_OPTIONS, REQ_TYPE.SET_IMAGE_SETTINGS,
                    REQ_TYPE.SET_IMAGE_FOCUS_CONTROLS, REQ_TYPE.GET_IMAGE_SETTINGS, REQ_TYPE.GET_IMAGE_SETTINGS }, arrAnswer.Select(answer => answer.m_nCommand).ToList());
                Assert.All(arrAnswer, answer => Assert.Equal(RES_CODE.RES_CODE_SUCCESS, answer.m_nResCode));
                Assert.Equal(3, ((ImageCameraOptions)arrAnswer[0].m_lstData[0]).m_nDayNightModeRange);
                Assert.Equal(IMAGE_CAMERA_COMPENSATION_MODE.WDR, ((ImageCamera)arrAnswer[4].m_lstData[0]).m_ImageCameraBacklight.m_nCompensationMode);
                Assert.NotEqual(IMAGE_CAMERA_COMPENSATION_MODE.WDR, ((ImageCamera)arrAnswer[5].m_lstData[0]).m_ImageCameraBacklight.m_nCompensationMode);
            }
        }

        [Fact]
        public void PanoramaPageRefreshGetsTheViewsAssignment()
        {
            Guid view = Guid.NewGuid(), other = Guid.NewGuid(), box = Guid.NewGuid();
            using (BackEnd b = new BackEnd())
            {
                PanoramaAssignInfo held = new PanoramaAssignInfo { Uuid = view };
                held.m_lstPanoramaAssignCamInfo.Add(new PanoramaAssignInfo.PanoramaAssignCamInfo { m_BoxCamUuid = box });
                b.m_Store.m_dicPanoramaAssign[view] = held;
                b.LogIn();
                List<object> lstAssign = b.Record("GetPanoramaAssignInfo");
                b.Send(REQ_TYPE.SV_GET_CAM_PANO_ASSIGN_INFO, SUB_REQ_TYPE.NONE, new PanoramaAssignInfo { Uuid = view });
                b.Send(REQ_TYPE.SV_GET_CAM_PANO_ASSIGN_INFO, SUB_REQ_TYPE.NONE, new PanoramaAssignInfo { Uuid = other });
                PanoramaAssignInfo[] arrInfo = lstAssign.Select(answer => (PanoramaAssignInfo)((RequestObj)answer).m_lstData.Single()).ToArray();
                Assert.Equal(new[] { view, other }, arrInfo.Select(info => info.Uuid));
                Assert.Equal(box, arrInfo[0].m_lstPanoramaAssignCamInfo.Single().m_BoxCamUuid);
                Assert.Empty(arrInfo[1].m_lstPanoramaAssignCamInfo);
            }
        }

        [Fact]
        public void MediaServerPageGetsTheSslOption()
        {
            using (BackEnd b = new BackEnd())
            {
                b.LogIn();
                List<object> lstOption = b.Record("ResGetSSLOption");
                b.Send(REQ_TYPE.TL_EXT_SSM, (SUB_REQ_TYPE)GUI.SSM.Common.SUB_REQ_TYPE.TL_GET_SSL_OPTION);
                b.m_Store.m_nSSLOption = 1;
                b.Send(REQ_TYPE.TL_EXT_SSM, (SUB_REQ_TYPE)GUI.SSM.Common.SUB_REQ_TYPE.TL_GET_SSL_OPTION);
                Assert.Equal(new uint[] { 0, 1 }, lstOption.Select(answer => ((SSLInformation)((RequestObj)answer).m_lstData.Single()).m_nOption));
            }
        }

        [Fact]
        public void EventPageKeepsTwoNewExternalEvents()
        {
            using (BackEnd b = new BackEnd())
            {
                b.LogIn();
                List<object> lstTable = b.Record("OnResEventTable");
                foreach (string strKey in new[] { "DOOR1", "DOOR2" })
                {
                    EventTable add = new EventTable();
                    add.Add(new EventInfo { m_strName = strKey, m_bExternal = true, m_bEventAction = true, m_strExtKey = strKey });
                    b.Send(REQ_TYPE.SET_EX_EVENT, SUB_REQ_TYPE.NONE, add);
                }
                b.m_ConfigMan.RequestCall(REQ_TYPE.GET_EVENT_TABLE, SUB_REQ_TYPE.NONE, (IEnumerable<BaseObj>)null);
                List<EventInfo> lstDoor = ((EventTable)lstTable.Single()).GetList().Where(info => info.m_strExtKey.StartsWith("DOOR")).ToList();
                Assert.Equal(new[] { "DOOR1", "DOOR2" }, lstDoor.Select(info => info.m_strName));
                Assert.Equal(2, b.m_Store.m_EventTable.GetList().Count(info => info.m_bExternal));
            }
        }

        [Fact]
        public void FederationPageApplyKeepsEachEntrySent()
        {
            FederationSiteRequestInfo site = new FederationSiteRequestInfo { Uuid = Guid.NewGuid(), Name = "Branch", m_fedStatus = FederationStatus.Approved };
            FederationEventInfo old = new FederationEventInfo { Uuid = Guid.NewGuid(), fedevent_systemuuid = site.Uuid.ToString(), fedevent_code = (int)LOG_TYPE.VIDEO_LOSS, fedevent_status = 1 };
            using (BackEnd b = new BackEnd(site, old))
            {
                b.LogIn();
                List<object> lstEvent = b.Record("GetFederationEventList");
                // As Apply sends the events checked: new entries, no IDs.
                b.Send(REQ_TYPE.SET, SUB_REQ_TYPE.SET_FEDERATION_LOGLIST,
                    new FederationEventInfo { fedevent_systemuuid = site.Uuid.ToString(), fedevent_code = (int)LOG_TYPE.MOTION_DETECT, fedevent_status = 1 },
                    new FederationEventInfo { fedevent_systemuuid = site.Uuid.ToString(), fedevent_code = (int)LOG_TYPE.POS_EVENT, fedevent_status = 1 });
                b.Send(REQ_TYPE.Get, SUB_REQ_TYPE.FEDERATION_EVENT);
                List<FederationEventInfo> lstKept = ((List<BaseObj>)lstEvent.Single()).Cast<FederationEventInfo>().ToList();
                Assert.Equal(new[] { (int)LOG_TYPE.MOTION_DETECT, (int)LOG_TYPE.POS_EVENT }.OrderBy(nCode => nCode), lstKept.Select(info => info.fedevent_code).OrderBy(nCode => nCode));
                Assert.Equal(2, lstKept.Select(info => info.Uuid).Distinct().Count(uuid => uuid != Guid.Empty));
            }
        }
    }
}
