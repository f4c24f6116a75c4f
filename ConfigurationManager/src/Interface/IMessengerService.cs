/*
 * Lists the named messages between the back end and the screens, one void method per message.
 * Every payload is typed as object, so the sender and each receiver must agree on its real type,
 * and a mismatch shows only at run time when a receiver casts it. Nothing is returned, so the
 * outgoing and returning sides of an exchange are two separate messages, not one call with a
 * result.
 */
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Interface
{
    /// <summary>
    /// The messages between the back end and the screens: each method sends the message of its own
    /// name, carrying its argument, through Messenger.
    /// </summary>
    public interface IMessengerService
    {
        /// <summary>
        /// Exposes the same Messenger the methods below send through, so other code can work with
        /// that instance directly rather than through these wrappers.
        /// </summary>
        Messenger Messenger { get; }

        /// <summary>
        /// Add, Delete and Update for archiving schedules, backup schedule lists and unit lists are
        /// separate messages, so a receiver can tell the kind of change from the message alone and
        /// not from the payload.
        /// </summary>
        void AddArchivingSchedule(object payload);
        void AddBackupScheduleList(object payload);
        void AddUnitList(object payload);
        void AfterSelectedUnitFromAssignSiteTree(object payload);
        void AfterSelectedUnitFromAssignUserGroupTree(object payload);
        void ChangeConfigView(object payload);
        void ChangeLanguage(object payload);
        void DeleteArchivingSchedule(object payload);
        void DeleteBackupScheduleList(object payload);
        void DeleteUnitList(object payload);
        void DeviceAutoScan(object payload);
        void DisableIPAddrBox(object payload);
        void DoLoading(object payload);
        void EnableIPAddrBox(object payload);
        void EventMediaServerRecordInfo(object payload);
        void EventOfMsCamInfo(object payload);
        void EventOfRsDiskInfo(object payload);
        void EvtDDNSTest(object payload);
        void EvtDeviceIPInstall(object payload);
        void EvtIsInProgressDevOption(object payload);
        void GetAbsPosition(object payload);
        void GetArchivingSchedule(object payload);
        void GetBackupOption(object payload);
        void GetBackupScheduleList(object payload);
        void GetBackupStatus(object payload);
        void GetEntityList(object payload);
        void GetEventEmail(object payload);
        void GetFederationEventList(object payload);
        void GetFederationRequestList(object payload);
        void GetFederationUnitList(object payload);
        void GetGISServerInfo(object payload);
        void GetMSRecProfile(object payload);
        void GetMSSystemSetting(object payload);
        void GetMediaServerCameraList(object payload);
        void GetMediaServerDiskInfo(object payload);
        void GetMediaServerInfoFromRepository(object payload);
        void GetMediaServerRecordInfo(object payload);
        void GetPanoramaAssignInfo(object payload);
        void GetPresetGroup(object payload);
        void GetUnitList(object payload);
        void LogInRespone(object payload);
        void OnAutoScanEvent(object payload);
        void OnEvent(object payload);
        void OnEventVideoList(object payload);
        void OnForceLogoutResponse(object payload);
        void OnGetLogInInfo(object payload);
        void OnGetVideoList(object payload);
        void OnLogoutResponse(object payload);
        void OnMainWindowCloseByLogoutResponse(object payload);
        void OnPTZControlEvent(object payload);
        void OnPasswordChangeResponse(object payload);
        void OnResEventTable(object payload);
        void OnResponse(object payload);
        void OnUpdateRSDiskInfo(object payload);
        /// <summary>
        /// The four PopCameraResolutionOneDlg messages differ only by suffix, so a receiver handles
        /// each suffix as its own message, each with its own payload.
        /// </summary>
        void PopCameraResolutionOneDlgCamera(object payload);
        void PopCameraResolutionOneDlgHigh(object payload);
        void PopCameraResolutionOneDlgLow(object payload);
        void PopCameraResolutionOneDlgRec(object payload);
        void ReqGetEventList(object payload);
        /// <summary>
        /// The IP address exchange comes in three variants (register, external register, external
        /// modify), each with a Req and a Res message, while ReqInitPAddrForRefresh has no Res
        /// counterpart among these members.
        /// </summary>
        void ReqGetIPAddrForExModify(object payload);
        void ReqGetIPAddrForExRegister(object payload);
        void ReqGetIPAddrForRegister(object payload);
        void ReqIMVPtzControl(object payload);
        void ReqInitPAddrForRefresh(object payload);
        void ReqXScreenMaskSettings(object payload);
        void RequestChangeMediaGateway(object payload);
        void ResCameraPresetList(object payload);
        void ResChangeMGInfo(object payload);
        void ResConfigExport(object payload);
        void ResConfigImport(object payload);
        void ResConfigMSExport(object payload);
        void ResConfigMSImport(object payload);
        void ResConfigMSInit(object payload);
        void ResConfigMSSWUpgrade(object payload);
        void ResDDNSTest(object payload);
        void ResDevUpdate(object payload);
        void ResGetBrodcastFilePath(object payload);
        void ResGetIPAddrForExModify(object payload);
        void ResGetIPAddrForExRegister(object payload);
        void ResGetIPAddrForRegister(object payload);
        void ResGetSSLOption(object payload);
        void ResImageSettings(object payload);
        void ResSSLFileInstall(object payload);
        void SelectedExUnitChanged(object payload);
        void SelectedUnitChanged(object payload);
        void SetEventList(object payload);
        void SetXScreenMaskMode(object payload);
        void TestEventEmail(object payload);
        void UpdateArchivingSchedule(object payload);
        void UpdateBackupScheduleList(object payload);
        void UpdateDeviceConnect(object payload);
        void UpdateDeviceEvent(object payload);
        void UpdateDeviceResponse(object payload);
        void UpdateRecordingServerSSLoption(object payload);
        void UpdateUnitList(object payload);
        /// <summary>
        /// The only message with two arguments: the data and a result code travel apart, so unlike
        /// the others a receiver gets the outcome without unpacking it from a single payload.
        /// </summary>
        void OnUpdateMSCameraInfo(object data, object resCode);
    }
}
