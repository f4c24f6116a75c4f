namespace ConfigurationManager.Model {
public class MediaServerModel : UnitModel { public MediaServerModel(){} public MediaServerModel(params object[] a){} }
public class DeviceIpScanModel {} public class EventInfoModel {} public class PtzCtrlModel {} public class FederationApprovalModel {} public class DeviceModel : UnitModel {} public class CameraModel : UnitModel {}
public class AutoScanInfoModel {} public class MultiMediaServerModel { public MultiMediaServerModel(params object[] a){} } public class RootModel : ConfigurationManager.Infrastructure.ObservableObject { public void NotifyPropertyChanged(string s){} }
}
namespace ConfigurationManager.ViewModel {
public class DeviceConnectionInfoBaseViewModel : ConfigurationManager.Infrastructure.ObservableObject { public DeviceConnectionInfoBaseViewModel(params object[] a){} }
public class FindObjectViewModel : ConfigurationManager.Infrastructure.ObservableObject { public FindObjectViewModel(params object[] a){} }
public class AssignmentMediaServerViewModel {} public class UserInfoViewModel {} public class PresetGroupViewModel {} public class PanoramaSetupViewModel {} public class PanoramaProgressViewModel {}
public class MediaServerCameraViewModel {} public class IPInstallViewModel {} public class EditLayoutViewModel {} public class AssignmentBackupViewModel {} public class OptionViewModel { public static OptionViewModel Instance; public void StartService(){} }
}
