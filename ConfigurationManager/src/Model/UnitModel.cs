/*
 * Adapts either a device channel (BaseUnit) or a configuration entry (BaseConfig) into a tree-view
 * node with change notification and drag-and-drop support. The constructor records which kind it
 * wraps in unitModelType, and most properties use that flag or a null check to pick the backing
 * object they read or write before raising a property change. Children are kept unique by UID. A
 * drag builds a List<object> payload of the source plus a RequestObj. CheckDropable accepts only
 * MediaGateway targets, and Drop re-parents the dragged node and sends a gateway-change request
 * through the messenger service.
 */
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Utilities.DragDrop;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ConfigurationManager.Model
{
    public class UnitModel : EnhancedTreeViewItem, IDragable, IDropable
    {
        //Message Queue
        private IMessengerService messenger;

        /// <summary>
        /// True when the wrapped object is a BaseUnit. False for a BaseConfig, and also when the
        /// object is neither or the parameterless constructor was used; in those last two cases
        /// both backing fields stay null.
        /// </summary>
        protected bool unitModelType;
        protected BaseUnit baseUnit;
        protected BaseConfig baseConfig;
        protected BaseObj unit;
        int orderingNumber;
        long createTime;

        public UnitModel()
        { }

        public UnitModel(BaseUnit unit)
            : this(unit, new System.Collections.ObjectModel.ObservableCollection<EnhancedTreeViewItem>())
        { }


        public UnitModel(BaseConfig baseConfig)
            : this(baseConfig, new System.Collections.ObjectModel.ObservableCollection<EnhancedTreeViewItem>())
        { }

        public UnitModel(BaseObj baseObj)
            : this(baseObj, new System.Collections.ObjectModel.ObservableCollection<EnhancedTreeViewItem>())
        { }

        /// <summary>
        /// Chooses the backing field by runtime type, testing BaseUnit first. A null children
        /// argument is replaced with an empty collection, so this constructor always leaves
        /// Children set. The parameterless constructor does not set Children.
        /// </summary>
        public UnitModel(BaseObj baseObj, ObservableCollection<EnhancedTreeViewItem> children = null)
        {
            if (baseObj is BaseUnit)
            {
                unitModelType = true;
                this.baseUnit = baseObj as BaseUnit;
            }
            else if (baseObj is BaseConfig)
            {
                unitModelType = false;
                this.baseConfig = baseObj as BaseConfig;
            }

            if (children == null)
                this.children = new ObservableCollection<EnhancedTreeViewItem>();
            else
                this.children = children;

            // The header image delegate is assigned before the update call that follows, so that
            // call already has it.
            this.GetTreeViewItemHeaderImageString = new EnhancedTreeViewItem.DeleGetTreeViewItemHeaderImageString(CMCommUtil.GetTreeHeaderImageString);
            UpdateTreeViewItemHeaderImageStrings();

        }

        public BaseUnit BaseUnit
        {
            get
            {
                return this.baseUnit;
            }
            set
            {
                this.baseUnit = value;
                RaisePropertyChanged("BaseUnit");
            }
        }

        public BaseConfig BaseConfig
        {
            get
            {
                return this.baseConfig;
            }
            set
            {
                this.baseConfig = value;
                RaisePropertyChanged("BaseConfig");
            }
        }


        /// <summary>
        /// Reads Guid.Empty when the backing object selected by unitModelType is null. A write in
        /// that case is dropped without a change notification.
        /// </summary>
        public Guid UID
        {
            get
            {
                if (unitModelType)
                {
                    if (this.baseUnit != null)
                        return this.baseUnit.Uuid;
                    else
                        return Guid.Empty;
                }
                else
                {
                    if (this.baseConfig != null)
                        return this.baseConfig.Uuid;
                    else
                        return Guid.Empty;
                }
            }
            set
            {
                if (unitModelType)
                {
                    if (this.baseUnit != null)
                    {
                        this.baseUnit.Uuid = value;
                        RaisePropertyChanged("UID");
                    }
                }
                else
                {
                    if (this.baseConfig != null)
                    {
                        this.baseConfig.Uuid = value;
                        RaisePropertyChanged("UID");
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same null handling as UID: an empty Guid on read, and a write that is silently
        /// ignored.
        /// </summary>
        public Guid ParentUuid
        {
            get
            {
                if (unitModelType)
                {
                    if (this.baseUnit != null)
                        return this.baseUnit.ParentUuid;
                    else
                        return Guid.Empty;
                }
                else
                {
                    if (this.baseConfig != null)
                        return this.baseConfig.ParentUuid;
                    else
                        return Guid.Empty;
                }
            }
            set
            {
                if (unitModelType)
                {
                    if (this.baseUnit != null)
                    {
                        this.baseUnit.ParentUuid = value;
                        RaisePropertyChanged("ParentUuid");
                    }
                }
                else
                {
                    if (this.baseConfig != null)
                    {
                        this.baseConfig.ParentUuid = value;
                        RaisePropertyChanged("ParentUuid");
                    }
                }
            }
        }

        /// <summary>
        /// The setter casts to the type implied by unitModelType and never changes that flag, so
        /// assigning a BaseConfig to a unit node, or the reverse, throws InvalidCastException.
        /// </summary>
        public BaseObj Unit
        {
            set
            {
                if (unitModelType)
                    this.baseUnit = (BaseUnit)value;
                else
                    this.baseConfig = (BaseConfig)value;
                RaisePropertyChanged("Unit");
            }
            get
            {
                if (unitModelType)
                    return this.baseUnit;
                else
                    return this.baseConfig;
            }
        }

        /// <summary>
        /// Builds a new node from the backing object's own Copy() result and a fresh empty child
        /// list, so the children of this node are not carried over. Throws if the selected backing
        /// object is null.
        /// </summary>
        public UnitModel Copy()
        {
            if (unitModelType)
            {
                return new UnitModel(this.baseUnit.Copy(), new ObservableCollection<EnhancedTreeViewItem>());
            }
            else
            {
                return new UnitModel(this.baseConfig.Copy(), new ObservableCollection<EnhancedTreeViewItem>());
            }
        }

        

        /// <summary>
        /// Reports the runtime type of the backing object, which the drag-and-drop code compares
        /// against exact types such as typeof(Recorder). Throws if that object is null.
        /// </summary>
        public Type UnitType
        {
            get
            {
                if (unitModelType)
                {
                    return baseUnit.GetType();
                }
                else
                {
                    return baseConfig.GetType();
                }
            }
        }


        /// <summary>
        /// The peer address is appended in parentheses for exact Recorder, Sensor, Relay and Epos
        /// types, and for any Camera whose sub-type is not INFOTOX. For example, a name Lobby with
        /// peer address P gives "Lobby (P)". When App.GetUseDeviceName() is true, Recorder and
        /// Camera read Name2 instead of Name. Config nodes return their name as is, and a node with
        /// no backing object returns an empty string.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.baseUnit != null)
                {
                    if (this.baseUnit.GetType() == typeof(Recorder) ||
                        (this.baseUnit is Camera && ((Camera)this.baseUnit).ChannelSubType != CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_INFOTOX) ||
                        this.baseUnit.GetType() == typeof(Sensor) || this.baseUnit.GetType() == typeof(Relay) ||
                        this.baseUnit.GetType() == typeof(Epos))
                    {
                        string strName = String.Empty;
                        if (!App.GetUseDeviceName())
                        {
                            strName = this.baseUnit.Name;
                        }
                        else
                        {
                            if (this.baseUnit.GetType() == typeof(Recorder))
                                strName = ((Recorder)this.baseUnit).Name2;
                            else if (this.baseUnit is Camera)
                                strName = ((Camera)this.baseUnit).Name2;
                            else
                                strName = this.baseUnit.Name;
                        }
                        return strName + " (" + this.baseUnit.PeerAddress + ")";
                    }
                    else
                        return this.baseUnit.Name;
                }
                else if (this.baseConfig != null)
                {
                    return this.baseConfig.Name;
                }
                return String.Empty;
            }
            // Writes the same field the getter reads, without the address suffix, and raises only
            // Name; RefreshName also updates NameWithoutIP bindings. With no backing object, only
            // the notification is raised.
            set
            {
                if (this.baseUnit != null)
                {
                    if (App.GetUseDeviceName())
                    {
                        if (this.baseUnit.GetType() == typeof(Recorder))
                            ((Recorder)this.baseUnit).Name2 = value;
                        else if (this.baseUnit is Camera)
                            ((Camera)this.baseUnit).Name2 = value;
                        else
                            this.baseUnit.Name = value;
                    }
                    else
                        this.baseUnit.Name = value;
                }
                else if (this.baseConfig != null)
                {
                    this.baseConfig.Name = value;
                }
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Chooses the field the same way as Name but never appends the peer address. The drag
        /// payloads in Data use it to build their own name-plus-address label.
        /// </summary>
        public string NameWithoutIP
        {
            get
            {
                string strName = String.Empty;
                if (this.baseUnit != null)
                {
                    if (!App.GetUseDeviceName())
                    {
                        strName = this.baseUnit.Name;
                    }
                    else
                    {
                        if (this.baseUnit.GetType() == typeof(Recorder))
                            strName = ((Recorder)this.baseUnit).Name2;
                        else if (this.baseUnit is Camera)
                            strName = ((Camera)this.baseUnit).Name2;
                        else
                            strName = this.baseUnit.Name;
                    }
                }
                else if (this.baseConfig != null)
                {
                    strName = this.baseConfig.Name;
                }
                return strName;
            }
            set
            {
                if (this.baseUnit != null)
                {
                    if (App.GetUseDeviceName())
                    {
                        if (this.baseUnit.GetType() == typeof(Recorder))
                            ((Recorder)this.baseUnit).Name2 = value;
                        else if (this.baseUnit is Camera)
                            ((Camera)this.baseUnit).Name2 = value;
                        else
                            this.baseUnit.Name = value;
                    }
                    else
                        this.baseUnit.Name = value;
                }
                else if (this.baseConfig != null)
                {
                    this.baseConfig.Name = value;
                }
                RaisePropertyChanged("NameWithoutIP");
            }
        }

        public void RefreshName()
        {
            RaisePropertyChanged("Name");
            RaisePropertyChanged("NameWithoutIP");
        }

        /// <summary>
        /// Unlike UID and Name, this has no null check, so a node whose selected backing object is
        /// null throws NullReferenceException on read or write.
        /// </summary>
        public string Description
        {
            get
            {
                if (unitModelType)
                {
                    return this.baseUnit.Description;
                }
                else
                {
                    return this.baseConfig.Description;
                }
            }
            set
            {
                if (unitModelType)
                {
                    this.baseUnit.Description = value;
                    RaisePropertyChanged("Description");
                }
                else
                {
                    this.baseConfig.Description = value;
                    RaisePropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Always reads 0. The setter discards the value and only raises a change notification.
        /// </summary>
        public UInt32 SystemUID
        {
            get
            {
                return 0;
            }
            set
            {
                RaisePropertyChanged("SystemUID");
            }
        }

        /// <summary>
        /// For unit nodes only: it reads and writes baseUnit directly, so a config node throws
        /// NullReferenceException here. STATUS below behaves the same way.
        /// </summary>
        public ENTITY_CAPABILITY CAPABILITY
        {
            get
            {
                return this.baseUnit.Capability;
            }
            set
            {
                this.baseUnit.Capability = value;
                RaisePropertyChanged("CAPABILITY");
            }
        }

        public ENTITY_STATUS STATUS
        {
            get
            {
                return this.baseUnit.Status;
            }
            set
            {
                this.baseUnit.Status = value;
                RaisePropertyChanged("STATUS");
            }
        }

        /// <summary>
        /// Picks which ExtUuid to expose by ChannelType, then casts to the matching class, so
        /// ChannelType must agree with the runtime type or an InvalidCastException follows. Other
        /// channel types read as an empty string, and a write to them changes nothing but still
        /// raises GUID.
        /// </summary>
        public string GUID
        {
            get
            {
                String guid = String.Empty;
                if (this.baseUnit != null)
                {
                    guid = ((this.baseUnit.ChannelType == CHANNEL_TYPE.CHANNEL_TYPE_RECORDER) ? ((Recorder)this.baseUnit).ExtUuid :
                            (this.baseUnit.ChannelType == CHANNEL_TYPE.CHANNEL_TYPE_CAMERA) ? ((Camera)this.baseUnit).ExtUuid :
                            (this.baseUnit.ChannelType == CHANNEL_TYPE.CHANNEL_TYPE_SENSOR) ? ((Sensor)this.baseUnit).ExtUuid :
                            (this.baseUnit.ChannelType == CHANNEL_TYPE.CHANNEL_TYPE_RELAY) ? ((Relay)this.baseUnit).ExtUuid : "");
                }

                return guid;
            }
            set
            {
                if (this.baseUnit != null)
                {
                    if (this.baseUnit.ChannelType == CHANNEL_TYPE.CHANNEL_TYPE_RECORDER)
                        ((Recorder)this.baseUnit).ExtUuid = value;
                    else if (this.baseUnit.ChannelType == CHANNEL_TYPE.CHANNEL_TYPE_CAMERA)
                        ((Camera)this.baseUnit).ExtUuid = value;
                    else if (this.baseUnit.ChannelType == CHANNEL_TYPE.CHANNEL_TYPE_SENSOR)
                        ((Sensor)this.baseUnit).ExtUuid = value;
                    else if (this.baseUnit.ChannelType == CHANNEL_TYPE.CHANNEL_TYPE_RELAY)
                        ((Relay)this.baseUnit).ExtUuid = value;

                    RaisePropertyChanged("GUID");
                }
            }
        }

        public int OrderingNumber
        {
            get
            {
                return orderingNumber;
            }
            set
            {
                orderingNumber = value;
                RaisePropertyChanged("Children");
            }
        }

        /// <summary>
        /// Config nodes always read 0. Writes to config nodes are ignored while baseUnit is null.
        /// </summary>
        public long CreateTime
        {
            // Unit nodes read baseUnit.CreateTime, which throws if baseUnit is null.
            get
            {
                if (unitModelType)
                {
                    return this.baseUnit.CreateTime;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (unitModelType)
                {
                    this.baseUnit.CreateTime = value;
                }
                else
                {
                    if (this.baseUnit != null)
                        this.baseUnit.CreateTime = 0;
                }
            }
        }


        /// <summary>
        /// A child whose UID matches an existing child is ignored, so the list holds at most one
        /// node per UID. Each existing child is cast to UnitModel during the check, so a
        /// non-UnitModel entry throws InvalidCastException.
        /// </summary>
        public void AddChild(UnitModel child)
        {
            List<EnhancedTreeViewItem> childrenTree = Children.ToList();
            if (!childrenTree.Exists(u => ((UnitModel)u).UID == child.UID))
            {
                Children.Add(child);
                RaisePropertyChanged("Children");
            }
        }

        /// <summary>
        /// Follows the same UID duplicate rule as AddChild. The index must lie between 0 and
        /// Children.Count inclusive, or ObservableCollection.Insert throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void InsertChild(int index, UnitModel child)
        {
            List<EnhancedTreeViewItem> childrenTree = Children.ToList();
            if (!childrenTree.Exists(u => ((UnitModel)u).UID == child.UID))
            {
                Children.Insert(index, child);
                RaisePropertyChanged("Children");
            }
        }

        /// <summary>
        /// Removes the first child with the same UID, which need not be the same instance. A null
        /// child or an unknown UID leaves the list and its notifications untouched.
        /// </summary>
        public void DeleteChild(UnitModel child)
        {
            if (child != null)
            {
                List<EnhancedTreeViewItem> childrenTree = Children.ToList();

                int childrenIndex = -1;
                if ((childrenIndex = childrenTree.FindIndex(u => ((UnitModel)u).UID == child.UID)) >= 0)
                {
                    Children.RemoveAt(childrenIndex);
                    RaisePropertyChanged("Children");
                }
            }
        }

        /// <summary>
        /// True for a transaction-server Recorder, a POS Camera, an audio-transaction or audio-bell
        /// Sensor, or an intelligent Relay; any other or missing backing object gives false.
        /// CheckDropable uses it to refuse such nodes as dragged items.
        /// </summary>
        public bool IsParentTransactionServer
        {
            get
            {
                if (this.baseUnit is Recorder)
                    return ((Recorder)this.baseUnit).RecorderType == RECORDER_TYPE.RECORDER_TRANS_SVR;
                else if (this.baseUnit is Camera)
                    return ((Camera)this.baseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_POS;
                else if (baseUnit is Sensor)
                    return ((Sensor)this.baseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_AUDIO_TRANS ||
                            ((Sensor)this.baseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_AUDIO_BELL;
                else if (baseUnit is Relay)
                    return ((Relay)this.baseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_INTELLIGENT;
                else
                    return false;
            }
        }
        #region Drag & Drop
        public Type DataType
        {
            get { return typeof(List<object>); }
        }

        /// <summary>
        /// Builds the drag payload as a two-element list: the dragged source first, then a
        /// RequestObj addressed to the media server. A Recorder puts itself (the UnitModel) first,
        /// while Camera, Sensor and Relay put the raw baseUnit first. Any other type yields an
        /// empty list.
        /// </summary>
        public object Data
        {
            get
            {
                List<object> result = new List<object>();
                RequestObj reqObj = new RequestObj();
                reqObj.m_DestMan = MAN_TYPE.MAN_MEDIA_SVR;

                if (UnitType == typeof(Recorder))
                {
                    // Each child is cast to UnitModel, and only those whose UnitType is exactly
                    // Camera become stream requests parented to this recorder's UID. For example,
                    // a recorder with two cameras and one sensor yields two MediaReq entries.
                    foreach (UnitModel item in Children)
                    {
                        if (item.UnitType == typeof(Camera))
                        {
                            MediaReq mediaReq = new MediaReq();
                            mediaReq.Uuid = item.UID;
                            mediaReq.ParentUuid = this.UID;
                            mediaReq.m_nStreamType = STREAM_TYPE.STREAM_R_TYPE;
                            reqObj.m_lstData.Add(mediaReq);
                        }
                    }

                    reqObj.m_nCommand = REQ_TYPE.REQ_PLAY_IMAGE_LIST;
                    result.Add(this);
                    result.Add(reqObj);
                }

                else if (UnitType == typeof(Camera))
                {
                    MediaReq mediaReq = new MediaReq();
                    mediaReq.Uuid = UID;
                    mediaReq.ParentUuid = ParentUuid;
                    mediaReq.m_nStreamType = STREAM_TYPE.STREAM_R_TYPE;

                    // A camera drag carries both a stream request and a popup map layout. The
                    // layout label is NameWithoutIP plus the peer address, so for an INFOTOX
                    // camera it differs from Name, which has no address.
                    MapLayout layoutInfo = new MapLayout();
                    layoutInfo.Uuid = UID;
                    layoutInfo.ParentUuid = ParentUuid;
                    layoutInfo.m_strName = NameWithoutIP + " (" + baseUnit.PeerAddress + ")";
                    layoutInfo.m_MapObjectType = MAP_OBJECT_TYPE.MOT_CAMERA_POPUP;

                    reqObj.m_lstData.Add(mediaReq);
                    reqObj.m_lstData.Add(layoutInfo);
                    reqObj.m_nCommand = REQ_TYPE.REQ_PLAY_IMAGE_LIST;
                    result.Add(baseUnit);
                    result.Add(reqObj);
                }

                else if (UnitType == typeof(Sensor))
                {
                    // Sensor and Relay drags send only a layout entry with the screen-layout
                    // command and no stream request.
                    MapLayout layoutInfo = new MapLayout();
                    layoutInfo.Uuid = UID;
                    layoutInfo.ParentUuid = ParentUuid;
                    layoutInfo.m_strName = NameWithoutIP + " (" + baseUnit.PeerAddress + ")";
                    layoutInfo.m_MapObjectType = MAP_OBJECT_TYPE.MOT_SENSOR;

                    reqObj.m_lstData.Add(layoutInfo);
                    reqObj.m_nCommand = REQ_TYPE.REQ_PLAY_SCREEN_LAYOUT;
                    result.Add(baseUnit);
                    result.Add(reqObj);
                }

                else if (UnitType == typeof(Relay))
                {
                    MapLayout layoutInfo = new MapLayout();
                    layoutInfo.Uuid = UID;
                    layoutInfo.ParentUuid = ParentUuid;
                    layoutInfo.m_strName = NameWithoutIP + " (" + baseUnit.PeerAddress + ")";
                    layoutInfo.m_MapObjectType = MAP_OBJECT_TYPE.MOT_RELAY;

                    reqObj.m_lstData.Add(layoutInfo);
                    reqObj.m_nCommand = REQ_TYPE.REQ_PLAY_SCREEN_LAYOUT;
                    result.Add(baseUnit);
                    result.Add(reqObj);
                }

                return result;
            }
        }

        /// <summary>
        /// The target test runs first, so non-gateway nodes refuse any data without indexing it. Of
        /// the payloads Data builds, only the Recorder one has a UnitModel first, so camera, sensor
        /// and relay drags are refused here, and so is a transaction-server recorder. The data must
        /// be a List&lt;object&gt;, and an empty list reaching the index check throws.
        /// </summary>
        public bool CheckDropable(Object data)
        {
            List<object> result = (List<object>)data;
            if (UnitType != typeof(CommonLib.Channels.MediaGateway))
                return false;

            if (result[0].GetType() != typeof(UnitModel))
                return false;

            if (result[0].GetType() == typeof(UnitModel) && ((UnitModel)result[0]).IsParentTransactionServer)
                return false;

            return true;
        }

        /// <summary>
        /// The old gateway UUID is read from the dragged node before its ParentUuid is overwritten
        /// below. Doing these steps in the reverse order would report the new gateway as the old
        /// one.
        /// </summary>
        public void Drop(Object data, int index = -1)
        {
            List<object> result = (List<object>)data;

            ChangeMediagatewayInfo changeGateway = new ChangeMediagatewayInfo();
            ChangeMediagatewayInfo.DeviceInfo device = new ChangeMediagatewayInfo.DeviceInfo();
            device.m_OldMediagatewayUuid = ((UnitModel)result[0]).ParentUuid;
            device.m_DeviceUuid = ((UnitModel)result[0]).UID;
            changeGateway.ltDevice.Add(device);
            changeGateway.m_NewMediagatewayUuid = this.UID;
           
            // The node is appended directly, without AddChild's UID duplicate check, and is then
            // pointed at this gateway through Parent and ParentUuid.
            Children.Add((UnitModel)result[0]);
            ((UnitModel)result[0]).Parent = this;
            ((UnitModel)result[0]).ParentUuid = this.UID;

            // The messenger is resolved from the App's Unity container on each drop, stored in the
            // field, and asked to send the gateway-change request built above.
            messenger = (IMessengerService)App.GetContainer().Resolve<IMessengerService>();
            messenger.RequestChangeMediaGateway(changeGateway);
        }

        /// <summary>
        /// Detaches this node from its parent by UID through DeleteChild. A null Parent, or a
        /// parent that is not a UnitModel, throws inside the try; the exception is written to the
        /// trace output and otherwise ignored. The result is 0 in every case.
        /// </summary>
        public int Remove(Object data)
        {
            try
            {
                ((UnitModel)Parent).DeleteChild(this);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }

            return 0;
        }
        #endregion
    }
}
