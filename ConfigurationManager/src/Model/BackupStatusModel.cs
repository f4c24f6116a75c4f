/*
 * Presents one SBStatusList as a read-only row of list name, schedule, camera name and status
 * text. The constructor casts the incoming BaseObj, which must be an SBStatusList. SbStatus can be
 * replaced later, but the four text properties raise no change notifications of their own.
 */
using CommonLib;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    public class BackupStatusModel : ObservableObject
    {
        private SBStatusList sbStatus;


        public BackupStatusModel(BaseObj baseObj)
        {
            // Assigning through the property rather than the field also raises SbStatus's change
            // notification.
            this.SbStatus = (SBStatusList)baseObj;
        }

        public SBStatusList SbStatus
        {
            get { return sbStatus; }
            set { sbStatus = value; RaisePropertyChanged("SbStatus"); }
        }

        public string BackupName
        {
            get { return this.sbStatus.m_strListName; }
        }
        public string Schedule
        {
            get { return this.sbStatus.m_strSchedule; }
        }
        public string CamName
        {
            get { return this.sbStatus.m_strCameraName; }
        }
        public string Status
        {
            get { return this.sbStatus.m_strStatus; }
        }
    }
}
