/*
 * Wraps either a backup-list record or a device unit as one tree node, so both kinds can sit in
 * the same hierarchy of EnhancedTreeViewItem children. The constructor checks the runtime type,
 * stores the object in one of two fields and fixes modelType. From then on, UuID, Name,
 * Description and Copy branch on modelType. The remaining properties read and write the backup
 * record directly, and most raise PropertyChanged under their own name. AddChild and DeleteChild
 * edit the Children collection: adding skips duplicate UuIDs, and deleting matches children by
 * their unit Guid.
 */
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ConfigurationManager.Model
{
    public class BackupModel : EnhancedTreeViewItem
    {
        /// <summary>
        /// Chosen once in the constructor. It tells the branching members which of backup or unit
        /// to use.
        /// </summary>
        public enum MODEL_TYPE
        {
            BACKUP      = 0,
            UNIT        = 1,
        }

        /// <summary>
        /// It is readonly, so a node cannot switch kinds after construction, even if the Backup or
        /// Unit setter later assigns the other field.
        /// </summary>
        public readonly MODEL_TYPE modelType;

        /// <summary>
        /// The constructor sets only the field that matches modelType and leaves the other one
        /// null.
        /// </summary>
        SBBackupList backup;
        BaseUnit unit;

        /// <summary>
        /// Each node built this way gets a fresh, empty child collection of its own.
        /// </summary>
        public BackupModel(BaseObj baseObj) : this(baseObj, new ObservableCollection<EnhancedTreeViewItem>())
        {

        }

        public BackupModel(BaseObj baseObj, ObservableCollection<EnhancedTreeViewItem> children)
        {
            // This is an exact type comparison, not an "is" test, so a subclass of SBBackupList
            // takes the else branch. Any object that is not an SBBackupList must be a BaseUnit, or
            // the cast throws InvalidCastException.
            if(baseObj.GetType() == typeof(SBBackupList))
            {
                this.backup = (SBBackupList)baseObj;
                this.modelType = MODEL_TYPE.BACKUP;
            }
            else
            {
                this.unit = (BaseUnit)baseObj;
                this.modelType = MODEL_TYPE.UNIT;
            }
            
            this.children = children;
            // Children and the header-image delegate are both assigned before
            // UpdateTreeViewItemHeaderImageStrings runs.
            this.GetTreeViewItemHeaderImageString = CMCommUtil.GetTreeHeaderImageString;
            UpdateTreeViewItemHeaderImageStrings();
        }

        public SBBackupList Backup
        {
            get { return this.backup; }
            set
            {
                this.backup = value;
                RaisePropertyChanged("Backup");
            }
        }

        public BaseUnit Unit
        {
            get { return this.unit; }
            set
            {
                this.unit = value;
                RaisePropertyChanged("Unit");
            }
        }

        /// <summary>
        /// Typed as object because the key differs by kind: a boxed uint for backups and a Guid for
        /// units. The setter's casts throw if given the other kind of value.
        /// </summary>
        public object UuID
        {
            get
            {
                if (this.modelType == MODEL_TYPE.BACKUP)
                    return this.backup.m_nBackupListUID;
                else
                    return this.unit.Uuid;
            }
            set
            {
                if (this.modelType == MODEL_TYPE.BACKUP)
                    this.backup.m_nBackupListUID = (uint) value;
                else
                    this.unit.Uuid = (Guid)value;
                RaisePropertyChanged("UuID");
            }
        }

        public string Name
        {
            get {
                if (this.modelType == MODEL_TYPE.BACKUP)
                    return this.backup.m_strBackupListName;
                else if (this.modelType == MODEL_TYPE.UNIT)
                {
                    // Only these four channel types get the peer address added; every other unit
                    // type shows its bare Name.
                    if (this.unit.ChannelType == CHANNEL_TYPE.RECORDER
                        || this.unit.ChannelType == CHANNEL_TYPE.CAMERA
                        || this.unit.ChannelType == CHANNEL_TYPE.DIGITAL_IO
                        || this.unit.ChannelType == CHANNEL_TYPE.BRIDGE)
                    {
                        string strName = string.Empty;
                        if (!App.GetUseDeviceName()) //기본값 System의 DeviceName으로 설정
                        {
                            strName = this.unit.Name;
                        }
                        else //Option - DeviceName 대신 DeviceName2 사용시
                        {
                            // With the option on, recorders and cameras show Name2, while
                            // DIGITAL_IO and BRIDGE still fall back to Name.
                            strName = this.unit.ChannelType == CHANNEL_TYPE.RECORDER ? ((Recorder)this.unit).Name2
                            : this.unit.ChannelType == CHANNEL_TYPE.CAMERA ? ((Camera)this.unit).Name2
                            : this.unit.Name;
                        }

                        // For example, a camera named Lobby is shown as "Lobby (" + PeerAddress +
                        // ")".
                        return strName + " (" + this.unit.PeerAddress + ")";
                    }
                    else
                        return this.unit.Name;
                }
                else
                    return string.Empty;
            }
            // The value is stored as given. The " (address)" suffix the getter adds is not
            // stripped, so writing back a displayed name would store the suffix as well.
            set
            {
                if (this.modelType == MODEL_TYPE.BACKUP)
                    this.backup.m_strBackupListName = value;
                else if (this.modelType == MODEL_TYPE.UNIT)
                {
                    // This mirrors the getter: with the option on, only recorders and cameras
                    // store into Name2.
                    if (App.GetUseDeviceName()) //Option - DeviceName 대신 DeviceName2 사용시
                    {
                        if (this.unit.ChannelType == CHANNEL_TYPE.RECORDER)
                        {
                            ((Recorder)this.unit).Name2 = value;
                        }
                        else if (this.unit.ChannelType == CHANNEL_TYPE.CAMERA)
                        {
                            ((Camera)this.unit).Name2 = value;
                        }
                        else
                        {
                            this.unit.Name = value;
                        }
                    }
                    else
                        this.unit.Name = value;
                }
                RaisePropertyChanged("Name");
            }
        }

        public string Description
        {
            get
            {
                if (this.modelType == MODEL_TYPE.BACKUP)
                    return this.backup.m_strBackupDescription;
                else
                    return this.unit.Description;
            }   
            set {
                if (this.modelType == MODEL_TYPE.BACKUP)
                    this.backup.m_strBackupDescription = value;
                else
                    this.unit.Description = value;
                RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// These members use the backup field without checking modelType, so they are only
        /// meaningful on BACKUP nodes.
        /// </summary>
        public bool IsUse {
            get { return this.backup.m_bUse; }
            set {
                this.backup.m_bUse = value;
                RaisePropertyChanged("IsUse");
            }
        }

        /// <summary>
        /// Both this and IsUse read and write the same m_bUse flag, so IsUnused is always the
        /// negation of IsUse. Each setter raises only its own property name.
        /// </summary>
        public bool IsUnused
        {
            get { return !this.backup.m_bUse; }
            set
            {
                this.backup.m_bUse = !value;
                RaisePropertyChanged("IsUnused");
            }
        }

        /// <summary>
        /// Setting true stores 1 and setting false stores 2, so IsSEC and IsAVI are complements
        /// over m_nFileBackupType. Any stored value other than 1 or 2 makes both read false.
        /// </summary>
        public bool IsSEC {
            get { return this.backup.m_nFileBackupType == 1; }
            set {
                if (value)
                    this.backup.m_nFileBackupType = 1;
                else
                    this.backup.m_nFileBackupType = 2;
                RaisePropertyChanged("IsSEC");
            }
        }

        /// <summary>
        /// This is the reverse of IsSEC: true stores 2 and false stores 1.
        /// </summary>
        public bool IsAVI {
            get { return this.backup.m_nFileBackupType == 2 ? true : false; }
            set {
                if (value)
                    this.backup.m_nFileBackupType = 2;
                else
                    this.backup.m_nFileBackupType = 1;
                RaisePropertyChanged("IsAVI");
            }
        }
        
        /// <summary>
        /// Playback - Exported File - Digital Signature 적용
        /// </summary>
        public bool IsUseDigitalSignature {
            get { return this.backup.m_bUseDigitSignature; }
            set {
                this.backup.m_bUseDigitSignature = value;
                RaisePropertyChanged("IsUseDigitalSignature");
            }
        }

        public bool Continuous {
            get { return this.backup.m_bCont; }
            set {
                this.backup.m_bCont = value;
                RaisePropertyChanged("Continuous");
            }
        }

        public bool Manual
        {
            get { return this.backup.m_bManually; }
            set
            {
                this.backup.m_bManually = value;
                RaisePropertyChanged("Manual");
            }
        }

        public bool VideoLoss
        {
            get { return this.backup.m_bVideoLoss; }
            set
            {
                this.backup.m_bVideoLoss = value;
                RaisePropertyChanged("VideoLoss");
            }
        }

        public bool MotionDetection
        {
            get { return this.backup.m_bMotion; }
            set
            {
                this.backup.m_bMotion = value;
                RaisePropertyChanged("MotionDetection");
            }
        }

        public bool VideoAnalysis
        {
            get { return this.backup.m_bIV; }
            set
            {
                this.backup.m_bIV = value;
                RaisePropertyChanged("VideoAnalysis");
            }
        }

        public bool AudioDetection
        {
            get { return this.backup.m_bAudioDetect; }
            set
            {
                this.backup.m_bAudioDetect = value;
                RaisePropertyChanged("AudioDetection");
            }
        }

        public bool Sensor
        {
            get { return this.backup.m_bSensor; }
            set
            {
                this.backup.m_bSensor = value;
                RaisePropertyChanged("Sensor");
            }
        }

        public string FileLocation {
            get { return this.backup.m_strBackupLocation; }
            set {
                this.backup.m_strBackupLocation = value;
                RaisePropertyChanged("FileLocation");
            }
        }

        public string NasLocation
        {
            get { return this.backup.m_strNasDriveIP; }
            set
            {
                this.backup.m_strNasDriveIP = value;
                RaisePropertyChanged("NasLocation");
            }
        }

        public string NasID
        {
            get { return this.backup.m_strNasID; }
            set
            {
                this.backup.m_strNasID = value;
                RaisePropertyChanged("NasID");
            }
        }

        public string NasPW
        {
            get { return this.backup.m_strNasPW; }
            set
            {
                this.backup.m_strNasPW = value;
                RaisePropertyChanged("NasPW");
            }
        }

        /// <summary>
        /// The underlying object is copied through its own Copy method. The result goes through the
        /// one-argument constructor, so the clone starts with an empty child list and has no
        /// children carried over.
        /// </summary>
        public BackupModel Copy()
        {
            if (this.modelType == MODEL_TYPE.BACKUP)
                return new BackupModel(this.backup.Copy());
            else if (this.modelType == MODEL_TYPE.UNIT)
                return new BackupModel(unit.Copy());
            else
                return null;
        }

        public void AddChild(BackupModel child)
        {  
            // Every existing child must be a BackupModel, or this cast throws.
            List<BackupModel> list = Children.Select(e => (BackupModel)e).ToList();        //LINQ - EnhancedTreeViewItem -> BackupModel로 형변환
            
            // object.Equals compares boxed values by value, so two separately boxed uint 5 keys
            // match. An == on the object-typed UuID would compare references and miss the
            // duplicate.
            bool isExist = list.Exists(u => Equals(u.UuID, child.UuID));
            if (!isExist)                                                                   //리스트에 없을 경우에만 Child에 추가함
            {
                Children.Add(child);
                // The collection already notifies on Add; this also raises a change for the
                // Children property itself.
                RaisePropertyChanged("Children");
            }
        }

        public void DeleteChild(BackupModel child)
        {
            if(child != null)
            {
                // The list is built in the same order as Children, so an index found here is valid
                // for RemoveAt on Children.
                List<BackupModel> list = Children.Select(e => (BackupModel)e).ToList();     //LINQ - EnhancedTreeViewItem -> BackupModel로 형변환
                int index = -1;

                // Matching goes through Unit.Uuid, so the child and every listed node must be UNIT
                // models. Only the first match is removed.
                if ((index = list.FindIndex(u => u.Unit.Uuid == child.Unit.Uuid)) >= 0)     //리스트안에 있을경우만 삭제함
                {
                    Children.RemoveAt(index);
                    RaisePropertyChanged("Children");
                }
            }      
        }


        //Ax Schedule User Interface 구현
        public Guid ScheduleUuID
        {
            // This read and the write below go straight to the backup record. The setter raises no
            // PropertyChanged.
            get { return backup.m_nScheduleUuID;  }
            set
            {
                this.backup.m_nScheduleUuID = value;
            }
        }

        public UInt32 DayOfWeekSelIdx
        {
            // The value is passed through unchanged as an index, with no range check here.
            get { return this.backup.m_nStartDateOfWeek; }
            set { this.backup.m_nStartDateOfWeek = value; RaisePropertyChanged("DayOfWeekSelIdx"); }
        }

        public DateTime StartTime
        {
            get { return this.backup.m_dtStartTime; }
            set { this.backup.m_dtStartTime = value; RaisePropertyChanged("StartTime"); }
        }

    }
}
