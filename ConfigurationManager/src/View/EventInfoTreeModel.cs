/*
 * Builds a two-level category tree from a flat list of EventInfoModel items and flattens such a
 * tree back into a list. Two static builders hang each item under one of a fixed set of category
 * nodes under Root, and some categories are attached only when a license capability is active. One
 * builder groups items by UnitType; the federation builder groups them by protocol LogType and
 * also folds each child's BEventAction into its category. GetEventInfoTreeModel walks the two
 * levels below Root and expands some single summary items into many concrete events, using the
 * parallel static log-type and description lists. GetChildren and HasChildren serve the tree
 * control through ITreeModel.
 */
using Aga.Controls.Tree;
using CommonLib;
using CommonLib.Control;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ConfigurationManager.ViewModel;
using ConfigurationManager.Model;

namespace ConfigurationManager.View
{
    /// <summary>
    /// Root is an empty EventInfoModel whose Children are the category nodes; every node in the
    /// tree is an EventInfoModel, and the tree control reaches them only through GetChildren and
    /// HasChildren.
    /// </summary>
    public class EventInfoTreeModel : ITreeModel
    {
        /// <summary>
        /// Returns a new tree with one category node per unit type and each item of evtList
        /// attached below its category. The items themselves go into the tree, and some have
        /// EventName and EventDescription overwritten, so the caller's list objects change. Items
        /// are handled in list order, which matters for the nested device and camera cases below.
        /// </summary>
        public static EventInfoTreeModel SetEventInfoTreeModel(List<EventInfoModel> evtList)
        {
            EventInfoTreeModel treeModel = new EventInfoTreeModel();

            // Category nodes carry only a display name and a UnitType; SSM and the later access,
            // intrusion, Epos and Stentofon names are fixed English text, while the rest come from
            // the Language table.
            EventInfoModel SSMEventTreeNode = new EventInfoModel
            {
                EventName = "SSM",
                UnitType = UNIT_TYPE.SSM
            };

            //Parent Node Setting
            EventInfoModel DeviceEventTreeNode = new EventInfoModel
            {
                EventName = Language.GetInstance().GetText("IDS_CMS_DEVICE"),
                UnitType = UNIT_TYPE.NVR
            };
            EventInfoModel CameraEventTreeNode = new EventInfoModel
            {
                EventName = Language.GetInstance().GetText("IDS_CMS_CAMERA"),
                UnitType = UNIT_TYPE.CAMERA
            };
            EventInfoModel SensorEventTreeNode = new EventInfoModel
            {
                EventName = Language.GetInstance().GetText("IDS_CMS_SENSOR"),
                UnitType = UNIT_TYPE.SENSOR
            };
            EventInfoModel AlarmOutTreeNode = new EventInfoModel
            {
                EventName = Language.GetInstance().GetText("IDS_CMS_ALARM_OUT"),
                UnitType = UNIT_TYPE.AO
            };

            EventInfoModel Access_EventTreeNode = new EventInfoModel
            {
                EventName = "Access Control",
                UnitType = UNIT_TYPE.ACCESSCONTROL
            };

            EventInfoModel Access_Door_EventTreeNode = new EventInfoModel
            {
                EventName = "Access Control Door",
                UnitType = UNIT_TYPE.ACCESSCONTROLDOOR
            };

            EventInfoModel Intrusion_Detection_EventTreeNode = new EventInfoModel
            {
                EventName = "Intrusion Detection",
                UnitType = UNIT_TYPE.INTRUSIONDETECTION
            };

            EventInfoModel EposEventTreeNode = new EventInfoModel
            {
                EventName = "Epos",
                UnitType = UNIT_TYPE.EPOS
            };

            EventInfoModel StentofonTreeNode = new EventInfoModel
            {
                EventName = "Stentofon",
                UnitType = UNIT_TYPE.STENTOFON
            };
            // The order of these Add calls sets the order of categories under Root; Alarm Out
            // comes before Epos here, and Stentofon is always last.
            treeModel.Root.Children.Add(SSMEventTreeNode);
            treeModel.Root.Children.Add(DeviceEventTreeNode);
            treeModel.Root.Children.Add(CameraEventTreeNode);
            treeModel.Root.Children.Add(SensorEventTreeNode);
            treeModel.Root.Children.Add(AlarmOutTreeNode);
            treeModel.Root.Children.Add(EposEventTreeNode);

            // Without the DOOR capability the two access nodes are never attached to Root, yet the
            // loop below still fills their Children, so those events are built but never shown and
            // never returned by GetEventInfoTreeModel.
            if (LicenseHandler.CheckActivation(LICENSE_CAP.DOOR))
            {
                treeModel.Root.Children.Add(Access_EventTreeNode);
                treeModel.Root.Children.Add(Access_Door_EventTreeNode);
            }
            if (LicenseHandler.CheckActivation(LICENSE_CAP.INTRUSION_DETECTION))
            {
                treeModel.Root.Children.Add(Intrusion_Detection_EventTreeNode);
            }
            treeModel.Root.Children.Add(StentofonTreeNode);

            //Child Node Setting
            foreach (EventInfoModel item in evtList)
            {
                // An item whose UnitType has no case below is skipped and does not appear in the
                // tree.
                switch(item.UnitType)
                {
                    // Recovery server and CMS events share the SSM category; GetEventInfoTreeModel
                    // later expands a recovery server child into the recovery server event list.
                    case UNIT_TYPE.SSM:
                    case UNIT_TYPE.RECOVERYSERVER:
                    case UNIT_TYPE.CMS:
                        SSMEventTreeNode.Children.Add(item);
                        
                        break;
                    case UNIT_TYPE.NVR:
                        if(item.LogType == LOG_TYPE.DEVICE_ARB)
                        {
                            // The ARB item stands for the whole family of auto recovery backup
                            // events; GetEventInfoTreeModel expands it into the seven ARBLoglist
                            // entries.
                            item.EventName = "Auto Recovery Backup";
                            item.EventDescription = "Auto Recovery Backup";
                            DeviceEventTreeNode.Children.Add(item);
                        }
                        else if(item.LogType == LOG_TYPE.DEVICE_SETTING_CHANGED_BY_REMOTE_CLIENT ||
                            item.LogType == LOG_TYPE.DEVICE_CONNECT)
                        {
                            // Remote setting changes and connect events nest under the device
                            // child whose LogType is DEVICE_DISCONNECT. That child must already
                            // have been added, so it has to come earlier in evtList; if it is
                            // absent, the item is dropped.
                            EventInfoModel tempEvt = DeviceEventTreeNode.Children.FirstOrDefault(x => x.LogType == LOG_TYPE.DEVICE_DISCONNECT);
                            if (tempEvt != null)
                                tempEvt.Children.Add(item);
                        }
                        else
                            DeviceEventTreeNode.Children.Add(item);
                        break;
                    case UNIT_TYPE.CAMERA:
                        // CAMERA_SYSTEM_TYPE becomes a single localized System entry that
                        // GetEventInfoTreeModel expands into the sixteen CameraSystemLoglist
                        // events. The appearance and motion detection branches below index
                        // Children[0] of the camera node, so at least one camera item must precede
                        // them in evtList. The appearance item itself is not added; only its media
                        // color is copied onto that first child, and motion detection becomes a
                        // child of it.
                        if (item.LogType == LOG_TYPE.CAMERA_SYSTEM_TYPE)
                        {
                            item.EventName = Language.GetInstance().GetText("IDS_CMS_SYSTEM");
                            item.EventDescription = Language.GetInstance().GetText("IDS_CMS_SYSTEM");
                            CameraEventTreeNode.Children.Add(item);
                        }
                        else if (item.LogType == LOG_TYPE.CAMERA_APPEARANCE)
                        {
                            // this event is not a child node of Camera System node
                            // this event is a child node of Camera Connect
                            // these node are to be modified, so temporarily set up like that
                            CameraEventTreeNode.Children[0].EventMediaColor = item.EventMediaColor;
                        }
                        else if (item.LogType == LOG_TYPE.CAMERA_MOTION_DETECTION)
                        {
                            // same case with Camera Appearance 
                            CameraEventTreeNode.Children[0].Children.Add(item);
                        }
                        else
                        {
                            CameraEventTreeNode.Children.Add(item);
                        }
                        break;
                    case UNIT_TYPE.SENSOR:
                        SensorEventTreeNode.Children.Add(item);
                        break;
                    case UNIT_TYPE.AO:
                        AlarmOutTreeNode.Children.Add(item);
                        break;
                    case UNIT_TYPE.ACCESSCONTROL:
                        Access_EventTreeNode.Children.Add(item);
                        break;
                    case UNIT_TYPE.ACCESSCONTROLDOOR:
                        Access_Door_EventTreeNode.Children.Add(item);
                        break;
                    case UNIT_TYPE.INTRUSIONDETECTION:
                        Intrusion_Detection_EventTreeNode.Children.Add(item);
                        break;
                    case UNIT_TYPE.EPOS:
                        EposEventTreeNode.Children.Add(item);
                        break;
                    case UNIT_TYPE.STENTOFON:
                        StentofonTreeNode.Children.Add(item);
                        break;
                }
                
            }

            return treeModel;
        }

        /// <summary>
        /// Builds the federation variant: categories are identified by a protocol LogType and
        /// EventCode instead of a UnitType, and items are sorted by LogType. Each category's
        /// BEventAction ends up true only when it has at least one child and every child's
        /// BEventAction is true. Unlike SetEventInfoTreeModel, there are no Alarm Out or Epos
        /// categories, and items are attached as they are, without renaming.
        /// </summary>
        public static EventInfoTreeModel SetFederationEventInfoTreeModel(List<EventInfoModel> evtList)
        {
            EventInfoTreeModel treeModel = new EventInfoTreeModel();

            // Every category starts with BEventAction true; the loops below can only clear it,
            // never set it back.
            EventInfoModel SSMEventTreeNode = new EventInfoModel
            {
                EventDescription = "SSM",
                BEventAction = true,
                EventCode = (int)LOG_TYPE.SSM_PROTOCOL,
                LogType = LOG_TYPE.SSM_PROTOCOL
            };

            //Parent Node Setting
            EventInfoModel DeviceEventTreeNode = new EventInfoModel
            {
                EventDescription = Language.GetInstance().GetText("IDS_CMS_DEVICE"),
                BEventAction = true,
                EventCode = (int)LOG_TYPE.NVR_PROTOCOL,
                LogType = LOG_TYPE.NVR_PROTOCOL
            };
            EventInfoModel CameraEventTreeNode = new EventInfoModel
            {
                EventDescription = Language.GetInstance().GetText("IDS_CMS_CAMERA"),
                BEventAction = true,
                EventCode = (int)LOG_TYPE.CAMERA_PROTOCOL,
                LogType = LOG_TYPE.CAMERA_PROTOCOL
            };
            EventInfoModel SensorEventTreeNode = new EventInfoModel
            {
                EventDescription = Language.GetInstance().GetText("IDS_CMS_SENSOR"),
                BEventAction = true,
                EventCode = (int)LOG_TYPE.SENSOR_PROTOCOL,
                LogType = LOG_TYPE.SENSOR_PROTOCOL
            };
            EventInfoModel Access_EventTreeNode = new EventInfoModel
            {
                EventDescription = "Access Control",
                BEventAction = true,
                EventCode = (int)LOG_TYPE.ACCESSCONTROL_PROTOCOL,
                LogType = LOG_TYPE.ACCESSCONTROL_PROTOCOL
            };
            EventInfoModel Access_Door_EventTreeNode = new EventInfoModel
            {
                EventDescription = "Access Control Door",
                BEventAction = true,
                EventCode = (int)LOG_TYPE.DOOR_PROTOCOL,
                LogType = LOG_TYPE.DOOR_PROTOCOL
            };

            EventInfoModel Intrusion_Detection_EventTreeNode = new EventInfoModel
            {
                EventDescription = "Intrusion Detection",
                BEventAction = true,
                EventCode = (int)LOG_TYPE.INTRUSIONDETECTION_PROTOCOL,
                LogType = LOG_TYPE.INTRUSIONDETECTION_PROTOCOL
            };

            EventInfoModel StentofonTreeNode = new EventInfoModel
            {
                EventDescription = "Stentofon Intercom",
                BEventAction = true,
                EventCode = (int)LOG_TYPE.STENTOFON_PROTOCOL,
                LogType = LOG_TYPE.STENTOFON_PROTOCOL
            };

            

            treeModel.Root.Children.Add(SSMEventTreeNode);
            treeModel.Root.Children.Add(DeviceEventTreeNode);
            treeModel.Root.Children.Add(CameraEventTreeNode);
            treeModel.Root.Children.Add(SensorEventTreeNode);
            // Same license gating as SetEventInfoTreeModel: items routed to an unattached access
            // or intrusion node are collected but never reach Root.
            if (LicenseHandler.CheckActivation(LICENSE_CAP.DOOR))
            {
                treeModel.Root.Children.Add(Access_EventTreeNode);
                treeModel.Root.Children.Add(Access_Door_EventTreeNode);
            }
            if (LicenseHandler.CheckActivation(LICENSE_CAP.INTRUSION_DETECTION))
            {
                treeModel.Root.Children.Add(Intrusion_Detection_EventTreeNode);
            }
            treeModel.Root.Children.Add(StentofonTreeNode);


            //Child Node Setting
            foreach (EventInfoModel item in evtList)
            {
                // Items whose LogType has no case here are left out of the tree.
                switch (item.LogType)
                {
                    case LOG_TYPE.SSM_PROTOCOL:
                    case LOG_TYPE.RECOVERYSERVER_PROTOCOL:
                    case LOG_TYPE.CMS_PROTOCOL:
                        // One child with BEventAction false clears the category's flag; for
                        // example, children with flags true, false, true leave the SSM node false,
                        // while true, true leaves it true.
                        if (!item.BEventAction)
                        {
                            SSMEventTreeNode.BEventAction = false;
                        }

                        SSMEventTreeNode.Children.Add(item);
                        break;
                    case LOG_TYPE.NVR_PROTOCOL:
                    case LOG_TYPE.NVR_PROTOCOL_SUB:
                    case LOG_TYPE.NVR_ARB:
                        if (!item.BEventAction)
                        {
                            DeviceEventTreeNode.BEventAction = false;
                        }

                        DeviceEventTreeNode.Children.Add(item);
                        break;
                    case LOG_TYPE.CAMERA_PROTOCOL:
                        if (!item.BEventAction)
                        {
                            CameraEventTreeNode.BEventAction = false;
                        }

                        CameraEventTreeNode.Children.Add(item);
                        break;
                    case LOG_TYPE.SENSOR_PROTOCOL:
                    case LOG_TYPE.SENSOR_PROTOCOL_SUB:
                        if (!item.BEventAction)
                        {
                            SensorEventTreeNode.BEventAction = false;
                        }

                        SensorEventTreeNode.Children.Add(item);
                        break;
                    case LOG_TYPE.ACCESSCONTROL_PROTOCOL:
                        if (!item.BEventAction)
                        {
                            Access_EventTreeNode.BEventAction = false;
                        }

                        Access_EventTreeNode.Children.Add(item);
                        break;
                    case LOG_TYPE.DOOR_PROTOCOL:
                        if (!item.BEventAction)
                        {
                            Access_Door_EventTreeNode.BEventAction = false;
                        }

                        Access_Door_EventTreeNode.Children.Add(item);
                        break;
                    case LOG_TYPE.INTRUSIONDETECTION_PROTOCOL:
                        if (!item.BEventAction)
                        {
                            Intrusion_Detection_EventTreeNode.BEventAction = false;
                        }

                        Intrusion_Detection_EventTreeNode.Children.Add(item);
                        break;
                    case LOG_TYPE.STENTOFON_PROTOCOL:
                        if (!item.BEventAction)
                        {
                            StentofonTreeNode.BEventAction = false;
                        }

                        StentofonTreeNode.Children.Add(item);
                        break;
                }

            }

            // A category that received no children is cleared as well, so an empty Camera node
            // shows false even though nothing under it is false. Only nodes attached to Root are
            // visited here.
            foreach (EventInfoModel item in treeModel.Root.Children)
            {
                if(item.Children.Count == 0)
                {
                    item.BEventAction = false;
                }
            }

            return treeModel;
        }

        /// <summary>
        /// Flattens the tree back into a list: every child of every category, in category order,
        /// each followed directly by any events it expands into. Nodes deeper than the second
        /// level, such as those nested under the DEVICE_DISCONNECT child or under the first camera
        /// child, are not visited.
        /// </summary>
        public static List<EventInfoModel> GetEventInfoTreeModel(EventInfoTreeModel model)
        {
            List<EventInfoModel> retEvt = new List<EventInfoModel>();

            for(int j = 0; j<model.Root.Children.Count; j++)
            {
                for (int i = 0; i < model.Root.Children[j].Children.Count; i++)
                {
                    // The summary item is always kept itself, with its expansions appended after
                    // it, so a camera category holding one CAMERA_SYSTEM_TYPE child yields 1 + 16
                    // = 17 entries.
                    retEvt.Add(model.Root.Children[j].Children[i]);

                    if (model.Root.Children[j].UnitType == UNIT_TYPE.CAMERA && model.Root.Children[j].Children[i].LogType == LOG_TYPE.CAMERA_SYSTEM_TYPE)
                    {
                        EventInfo newEvt = new EventInfo();
                        // The loop bound comes from CameraSystemDescriptionList, while LogType is
                        // read from CameraSystemLoglist at the same index, so the two lists must
                        // stay the same length and in matching order.
                        for (int k = 0; k < CameraSystemDescriptionList.Count(); k++)
                        {
                            newEvt = new EventInfo();
                            // Each generated event starts from Copy() of the summary item's
                            // EventInfo and then takes its own LogType and description. Media
                            // color, priority and use type are inherited from the summary, so one
                            // setting on the System entry applies to all sixteen events.
                            newEvt = model.Root.Children[j].Children[i].EventInfo.Copy();
                            EventInfoModel newEvtModel = new EventInfoModel(newEvt);
                            newEvtModel.LogType = CameraSystemLoglist[k];
                            newEvtModel.EventDescription = CameraSystemDescriptionList[k];
                            newEvtModel.EventMediaColor = model.Root.Children[j].Children[i].EventMediaColor;
                            newEvtModel.EventPriorityIndex = model.Root.Children[j].Children[i].EventPriorityIndex;
                            newEvtModel.UseType = model.Root.Children[j].Children[i].UseType;
                            // EventKey is rebuilt from the new model's EventID as text rather than
                            // taken from the summary item, unlike the recovery server case below.
                            newEvtModel.EventKey = newEvtModel.EventID.ToString();
                            retEvt.Add(newEvtModel);
                        }
                    }
                    // The ARB summary expands the same way through the parallel ARBLoglist and
                    // ARBDescriptionList, giving 1 + 7 = 8 entries for one DEVICE_ARB child.
                    if (model.Root.Children[j].UnitType == UNIT_TYPE.NVR && model.Root.Children[j].Children[i].LogType == LOG_TYPE.DEVICE_ARB)
                    {
                        EventInfo newEvt = new EventInfo();
                        for (int k = 0; k < ARBDescriptionList.Count(); k++)
                        {
                            newEvt = new EventInfo();
                            newEvt = model.Root.Children[j].Children[i].EventInfo.Copy();
                            EventInfoModel newEvtModel = new EventInfoModel(newEvt);
                            newEvtModel.LogType = ARBLoglist[k];
                            newEvtModel.EventDescription = ARBDescriptionList[k];
                            newEvtModel.EventMediaColor = model.Root.Children[j].Children[i].EventMediaColor;
                            newEvtModel.EventPriorityIndex = model.Root.Children[j].Children[i].EventPriorityIndex;
                            newEvtModel.UseType = model.Root.Children[j].Children[i].UseType;
                            newEvtModel.EventKey = newEvtModel.EventID.ToString();
                            retEvt.Add(newEvtModel);
                        }
                    }
                    // This tests the child's own UnitType rather than the category's, because
                    // recovery server items sit under the SSM category alongside SSM and CMS
                    // items.
                    if (model.Root.Children[j].Children[i].UnitType == UNIT_TYPE.RECOVERYSERVER)
                    {
                        // This expansion comes from the recovery server list held in the event
                        // registration table, not from the static lists.
                        List<EventInfo> EventList = EventRegistrationViewModel.Instance.EvtTable.GetList(UNIT_TYPE.RECOVERYSERVER);
                        if(EventList.Count > 0)
                        {
                            // When the first entry is the RECOVERYSERVER_PROTOCOL item, it is
                            // removed so that only concrete recovery server events are emitted; an
                            // empty list skips the check and produces no expansions.
                            if (EventList[0].m_nLogType == LOG_TYPE.RECOVERYSERVER_PROTOCOL)
                                EventList.RemoveAt(0);
                        }
                        for (int k = 0; k < EventList.Count; k++)
                        {
                            EventInfo newEvt = new EventInfo();
                            newEvt = EventList[k].Copy();
                            EventInfoModel newEvtModel = new EventInfoModel(newEvt);
                            newEvtModel.EventMediaColor = model.Root.Children[j].Children[i].EventMediaColor;
                            newEvtModel.EventPriorityIndex = model.Root.Children[j].Children[i].EventPriorityIndex;
                            newEvtModel.UseType = model.Root.Children[j].Children[i].UseType;
                            // Every expanded recovery server event reuses the tree item's
                            // EventKey, so all of them share one key, unlike the camera and ARB
                            // expansions.
                            newEvtModel.EventKey = model.Root.Children[j].Children[i].EventKey;
                            retEvt.Add(newEvtModel);
                        }
                    }
                }
            }
            return retEvt;
        }

        /// <summary>
        /// Invisible top node; its Children are the category nodes, which the static builders fill
        /// after construction.
        /// </summary>
        public EventInfoModel Root { get; private set; }

        public EventInfoTreeModel()
        {
            Root = new EventInfoModel();
        }

        /// <summary>
        /// The tree control asks for top-level items with a null parent, which is answered with
        /// Root's children; any other parent must be an EventInfoModel, or the cast throws.
        /// </summary>
        public System.Collections.IEnumerable GetChildren(object parent)
        {
            if (parent == null)
                parent = Root;
            return ((EventInfoModel)parent).Children;
        }

        /// <summary>
        /// Decides whether a node can be expanded; unlike GetChildren, a null parent is not mapped
        /// to Root.
        /// </summary>
        public bool HasChildren(object parent)
        {
            return ((EventInfoModel)parent).Children.Count > 0;
        }

        /// <summary>
        /// Log types generated from one CAMERA_SYSTEM_TYPE item, read by index in parallel with
        /// CameraSystemDescriptionList; index 0, CAMERA_APPEARANCE, is paired with the text Camera
        /// Connect.
        /// </summary>
        public static List<LOG_TYPE> CameraSystemLoglist = new List<LOG_TYPE>()
        {
            LOG_TYPE.CAMERA_APPEARANCE,
            LOG_TYPE.CAMERA_MOTION_DETECTION,
            LOG_TYPE.CAMERA_CONNECTION_FAIL,
            LOG_TYPE.CAMERA_CAPTURE,
            LOG_TYPE.CAMERA_PRINTSCREEN,
            LOG_TYPE.CAMERA_BACKUP_START,
            LOG_TYPE.CAMERA_BACKUP_END,
            LOG_TYPE.CAMERA_LOCALRECORDING_START,
            LOG_TYPE.CAMERA_LOCALRECORDING_STOP,
            LOG_TYPE.CAMERA_PTZ,
            LOG_TYPE.CAMERA_SYSTEM_SD_NONE,
            LOG_TYPE.CAMERA_SYSTEM_SD_STORAGE,
            LOG_TYPE.CAMERA_SYSTEM_SD_RECORD,
            LOG_TYPE.CAMERA_SYSTEM_SD_ADD,
            LOG_TYPE.CAMERA_SYSTEM_SD_REMOVE,
            LOG_TYPE.CAMERA_SYSTEM_SD_FORMAT
        };

        /// <summary>
        /// Descriptions for the generated camera events; its Count is the loop bound of the camera
        /// expansion, so an entry added here needs a matching LOG_TYPE at the same index in
        /// CameraSystemLoglist.
        /// </summary>
        public static List<string> CameraSystemDescriptionList = new List<string>()
        {
            "Camera Connect",
            "Camera Disconnect",
            "Connect Fail",
            "User Camera Capture",
            "User Camera Print",
            "User Camera Backup Start",
            "User Camera Backup End",
            "User Camera Local Recording Start",
            "User Camera Local Recording End",
            "User Camera PTZ",
            "No SD Card",
            "SD Card Storage Error",
            "SD Card Recording Error",
            "SD Card Add",
            "SD Card Remove",
            "SD Card Format"
        };

        /// <summary>
        /// Log types generated from one DEVICE_ARB item, paired by index with ARBDescriptionList.
        /// </summary>
        public static List<LOG_TYPE> ARBLoglist = new List<LOG_TYPE>()
        {
            LOG_TYPE.DEVICE_ARB_START,
            LOG_TYPE.DEVICE_ARB_STOP,
            LOG_TYPE.DEVICE_ARB_FAIL_1_NO_RESPONSE,
            LOG_TYPE.DEVICE_ARB_FAIL_2_NO_BACKUP_DATA,
            LOG_TYPE.DEVICE_ARB_FAIL_3_DRIVE_FULL,
            LOG_TYPE.DEVICE_ARB_FAIL_4_NO_ARB_SERVICE,
            LOG_TYPE.DEVICE_ARB_FAIL_5_DEVICE_DISCONNECTED
        };

        /// <summary>
        /// Descriptions for the ARB expansion; its Count bounds that loop, so it must not grow past
        /// ARBLoglist.
        /// </summary>
        public static List<string> ARBDescriptionList = new List<string>()
        {
            "ARB Start",
            "ARB Stop",
            "ARB Failed(No Response)",
            "ARB Failed(No Backup Data)",
            "ARB Failed(Disk Full)",
            "ARB Failed(No Service)",
            "ARB Failed(Device Disconnect)"
        };
    }
}
