using ConfigurationManager.Interface;

namespace ConfigurationManager.Infrastructure
{
    /// <summary>
    /// Sends each call as the message of the method's name; two-argument calls carry both as an
    /// object array.
    /// </summary>
    public class MessengerService : IMessengerService
    {
        private readonly Messenger m_Messenger = new Messenger();

        public Messenger Messenger
        {
            get { return m_Messenger; }
        }

        public void AddArchivingSchedule(object payload) { m_Messenger.Send("AddArchivingSchedule", payload); }
        public void AddBackupScheduleList(object payload) { m_Messenger.Send("AddBackupScheduleList", payload); }
        public void AddUnitList(object payload) { m_Messenger.Send("AddUnitList", payload); }
        public void AfterSelectedUnitFromAssignSiteTree(object payload) { m_Messenger.Send("AfterSelectedUnitFromAssignSiteTree", payload); }
        public void AfterSelectedUnitFromAssignUserGroupTree(object payload) { m_Messenger.Send("AfterSelectedUnitFromAssignUserGroupTree", payload); }
        public void ChangeConfigView(object payload) { m_Messenger.Send("ChangeConfigView", payload); }
        public void ChangeLanguage(object payload) { m_Messenger.Send("ChangeLanguage", payload); }
        public void DeleteArchivingSchedule(object payload) { m_Messenger.Send("DeleteArchivingSchedule", payload); }
        public void DeleteBackupScheduleList(object payload) { m_Messenger.Send("DeleteBackupScheduleList", payload); }
        public void DeleteUnitList(object payload) { m_Messenger.Send("DeleteUnitList", payload); }
        public void DeviceAutoScan(object payload) { m_Messenger.Send("DeviceAutoScan", payload); }
        public void DisableIPAddrBox(object payload) { m_Messenger.Send("DisableIPAddrBox", payload); }
        public void DoLoading(object payload) { m_Messenger.Send("DoLoading", payload); }
        public void EnableIPAddrBox(object payload) { m_Messenger.Send("EnableIPAddrBox", payload); }
        public void EventMediaServerRecordInfo(object payload) { m_Messenger.Send("EventMediaServerRecordInfo", payload); }
        public void EventOfMsCamInfo(object payload) { m_Messenger.Send("EventOfMsCamInfo", payload); }
        public void EventOfRsDiskInfo(object payload) { m_Messenger.Send("EventOfRsDiskInfo", payload); }
        public void EvtDDNSTest(object payload) { m_Messenger.Send("EvtDDNSTest", payload); }
        public void EvtDeviceIPInstall(object payload) { m_Messenger.Send("EvtDeviceIPInstall", payload); }
        public void EvtIsInProgressDevOption(object payload) { m_Messenger.Send("EvtIsInProgressDevOption", payload); }
        public void GetAbsPosition(object payload) { m_Messenger.Send("GetAbsPosition", payload); }
        public void GetArchivingSchedule(object payload) { m_Messenger.Send("GetArchivingSchedule", payload); }
        public void GetBackupOption(object payload) { m_Messenger.Send("GetBackupOption", payload); }
        public void GetBackupScheduleList(object payload) { m_Messenger.Send("GetBackupScheduleList", payload); }
        public void GetBackupStatus(object payload) { m_Messenger.Send("GetBackupStatus", payload); }
        public void GetEntityList(object payload) { m_Messenger.Send("GetEntityList", payload); }
        public void GetEventEmail(object payload) { m_Messenger.Send("GetEventEmail", payload); }
        public void GetFederationEventList(object payload) { m_Messenger.Send("GetFederationEventList", payload); }
        public void GetFederationRequestList(object payload) { m_Messenger.Send("GetFederationRequestList", payload); }
        public void GetFederationUnitList(object payload) { m_Messenger.Send("GetFederationUnitList", payload); }
        public void GetGISServerInfo(object payload) { m_Messenger.Send("GetGISServerInfo", payload); }
        public void GetMSRecProfile(object payload) { m_Messenger.Send("GetMSRecProfile", payload); }
        public void GetMSSystemSetting(object payload) { m_Messenger.Send("GetMSSystemSetting", payload); }
        public void GetMediaServerCameraList(object payload) { m_Messenger.Send("GetMediaServerCameraList", payload); }
        public void GetMediaServerDiskInfo(object payload) { m_Messenger.Send("GetMediaServerDiskInfo", payload); }
        public void GetMediaServerInfoFromRepository(object payload) { m_Messenger.Send("GetMediaServerInfoFromRepository", payload); }
        public void GetMediaServerRecordInfo(object payload) { m_Messenger.Send("GetMediaServerRecordInfo", payload); }
        public void GetPanoramaAssignInfo(object payload) { m_Messenger.Send("GetPanoramaAssignInfo", payload); }
        public void GetPresetGroup(object payload) { m_Messenger.Send("GetPresetGroup", payload); }
        public void GetUnitList(object payload) { m_Messenger.Send("GetUnitList", payload); }
        public void LogInRespone(object payload) { m_Messenger.Send("LogInRespone", payload); }
        public void OnAutoScanEvent(object payload) { m_Messenger.Send("OnAutoScanEvent", payload); }
        public void OnEvent(object payload) { m_Messenger.Send("OnEvent", payload); }
        public void OnEventVideoList(object payload) { m_Messenger.Send("OnEventVideoList", payload); }
        public void OnForceLogoutResponse(object payload) { m_Messenger.Send("OnForceLogoutResponse", payload); }
        public void OnGetLogInInfo(object payload) { m_Messenger.Send("OnGetLogInInfo", payload); }
        public void OnGetVideoList(object payload) { m_Messenger.Send("OnGetVideoList", payload); }
        public void OnLogoutResponse(object payload) { m_Messenger.Send("OnLogoutResponse", payload); }
        public void OnMainWindowCloseByLogoutResponse(object payload) { m_Messenger.Send("OnMainWindowCloseByLogoutResponse", payload); }
        public void OnPTZControlEvent(object payload) { m_Messenger.Send("OnPTZControlEvent", payload); }
        public void OnPasswordChangeResponse(object payload) { m_Messenger.Send("OnPasswordChangeResponse", payload); }
        public void OnResEventTable(object payload) { m_Messenger.Send("OnResEventTable", payload); }
        public void OnResponse(object payload) { m_Messenger.Send("OnResponse", payload); }
        public void OnUpdateRSDiskInfo(object payload) { m_Messenger.Send("OnUpdateRSDiskInfo", payload); }
        public void PopCameraResolutionOneDlgCamera(object payload) { m_Messenger.Send("PopCameraResolutionOneDlgCamera", payload); }
        public void PopCameraResolutionOneDlgHigh(object payload) { m_Messenger.Send("PopCameraResolutionOneDlgHigh", payload); }
        public void PopCameraResolutionOneDlgLow(object payload) { m_Messenger.Send("PopCameraResolutionOneDlgLow", payload); }
        public void PopCameraResolutionOneDlgRec(object payload) { m_Messenger.Send("PopCameraResolutionOneDlgRec", payload); }
        public void ReqGetEventList(object payload) { m_Messenger.Send("ReqGetEventList", payload); }
        public void ReqGetIPAddrForExModify(object payload) { m_Messenger.Send("ReqGetIPAddrForExModify", payload); }
        public void ReqGetIPAddrForExRegister(object payload) { m_Messenger.Send("ReqGetIPAddrForExRegister", payload); }
        public void ReqGetIPAddrForRegister(object payload) { m_Messenger.Send("ReqGetIPAddrForRegister", payload); }
        public void ReqIMVPtzControl(object payload) { m_Messenger.Send("ReqIMVPtzControl", payload); }
        public void ReqInitPAddrForRefresh(object payload) { m_Messenger.Send("ReqInitPAddrForRefresh", payload); }
        public void ReqXScreenMaskSettings(object payload) { m_Messenger.Send("ReqXScreenMaskSettings", payload); }
        public void RequestChangeMediaGateway(object payload) { m_Messenger.Send("RequestChangeMediaGateway", payload); }
        public void ResCameraPresetList(object payload) { m_Messenger.Send("ResCameraPresetList", payload); }
        public void ResChangeMGInfo(object payload) { m_Messenger.Send("ResChangeMGInfo", payload); }
        public void ResConfigExport(object payload) { m_Messenger.Send("ResConfigExport", payload); }
        public void ResConfigImport(object payload) { m_Messenger.Send("ResConfigImport", payload); }
        public void ResConfigMSExport(object payload) { m_Messenger.Send("ResConfigMSExport", payload); }
        public void ResConfigMSImport(object payload) { m_Messenger.Send("ResConfigMSImport", payload); }
        public void ResConfigMSInit(object payload) { m_Messenger.Send("ResConfigMSInit", payload); }
        public void ResConfigMSSWUpgrade(object payload) { m_Messenger.Send("ResConfigMSSWUpgrade", payload); }
        public void ResDDNSTest(object payload) { m_Messenger.Send("ResDDNSTest", payload); }
        public void ResDevUpdate(object payload) { m_Messenger.Send("ResDevUpdate", payload); }
        public void ResGetBrodcastFilePath(object payload) { m_Messenger.Send("ResGetBrodcastFilePath", payload); }
        public void ResGetIPAddrForExModify(object payload) { m_Messenger.Send("ResGetIPAddrForExModify", payload); }
        public void ResGetIPAddrForExRegister(object payload) { m_Messenger.Send("ResGetIPAddrForExRegister", payload); }
        public void ResGetIPAddrForRegister(object payload) { m_Messenger.Send("ResGetIPAddrForRegister", payload); }
        public void ResGetSSLOption(object payload) { m_Messenger.Send("ResGetSSLOption", payload); }
        public void ResImageSettings(object payload) { m_Messenger.Send("ResImageSettings", payload); }
        public void ResSSLFileInstall(object payload) { m_Messenger.Send("ResSSLFileInstall", payload); }
        public void SelectedExUnitChanged(object payload) { m_Messenger.Send("SelectedExUnitChanged", payload); }
        public void SelectedUnitChanged(object payload) { m_Messenger.Send("SelectedUnitChanged", payload); }
        public void SetEventList(object payload) { m_Messenger.Send("SetEventList", payload); }
        public void SetXScreenMaskMode(object payload) { m_Messenger.Send("SetXScreenMaskMode", payload); }
        public void TestEventEmail(object payload) { m_Messenger.Send("TestEventEmail", payload); }
        public void UpdateArchivingSchedule(object payload) { m_Messenger.Send("UpdateArchivingSchedule", payload); }
        public void UpdateBackupScheduleList(object payload) { m_Messenger.Send("UpdateBackupScheduleList", payload); }
        public void UpdateDeviceConnect(object payload) { m_Messenger.Send("UpdateDeviceConnect", payload); }
        public void UpdateDeviceEvent(object payload) { m_Messenger.Send("UpdateDeviceEvent", payload); }
        public void UpdateDeviceResponse(object payload) { m_Messenger.Send("UpdateDeviceResponse", payload); }
        public void UpdateRecordingServerSSLoption(object payload) { m_Messenger.Send("UpdateRecordingServerSSLoption", payload); }
        public void UpdateUnitList(object payload) { m_Messenger.Send("UpdateUnitList", payload); }
        public void OnUpdateMSCameraInfo(object data, object resCode) { m_Messenger.Send("OnUpdateMSCameraInfo", new object[] { data, resCode }); }
    }
}
