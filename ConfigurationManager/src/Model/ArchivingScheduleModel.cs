using CommonLib;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// A node of the archiving tree: a schedule of a recording server, one of its tasks (each
    /// task under the one before it), or a camera the schedule copies.
    /// </summary>
    public class ArchivingScheduleModel : UnitModel
    {
        public enum ModelType
        {
            ARCHIVING_SCHEDULE,
            ARCHIVING_TASK,
            CAMERA,
        }

        public ModelType modelType;
        private uint selectedArchivingtypeIdx;
        private string selectedTargetDisk;
        private string displayTaskPeriodDescription;

        public ArchivingScheduleModel(BaseObj baseObj)
            : base(baseObj)
        {
            modelType = baseObj is BaseUnit ? ModelType.CAMERA : ModelType.ARCHIVING_SCHEDULE;
            // The pages tell a schedule from a camera by its unit's channel type.
            if (!(baseObj is BaseUnit))
                BaseUnit = new BaseUnit(CHANNEL_TYPE.ARCHIVING_SCHEDULE);
        }

        public MsArchivingSchedule MsArchivingSchedule { get; set; }
        public MsArchivingTask MsArchivingTask { get; set; }

        /// <summary>
        /// A task's place in its schedule's chain: 1 for the first task.
        /// </summary>
        public int TaskPriority
        {
            get
            {
                int nPriority = 0;
                for (ArchivingScheduleModel node = this; node != null && node.modelType == ModelType.ARCHIVING_TASK; node = node.Parent as ArchivingScheduleModel)
                    nPriority++;
                return nPriority;
            }
        }

        public uint SelectedArchivingtypeIdx
        {
            get { return selectedArchivingtypeIdx; }
            set { selectedArchivingtypeIdx = value; RaisePropertyChanged("SelectedArchivingtypeIdx"); }
        }

        public string SelectedTargetDisk
        {
            get { return selectedTargetDisk; }
            set { selectedTargetDisk = value; RaisePropertyChanged("SelectedTargetDisk"); }
        }

        public string DisplayTaskPeriodDescription
        {
            get { return displayTaskPeriodDescription; }
            set { displayTaskPeriodDescription = value; RaisePropertyChanged("DisplayTaskPeriodDescription"); }
        }

        /// <summary>
        /// The text of the task's archiving type (IDS_CMS_ARCHIVING_TYPE_ and its number).
        /// </summary>
        public string GetTaskPeriodDescription()
        {
            return Language.GetInstance().GetText("IDS_CMS_ARCHIVING_TYPE_" + selectedArchivingtypeIdx);
        }

        public void AddChild(EnhancedTreeViewItem child)
        {
            Children.Add(child);
        }
    }
}
