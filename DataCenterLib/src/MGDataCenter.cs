/*
 * Keeps the gateway's store of devices and channels in step with incoming copies of those units.
 * It merges each copy field by field into the stored instance and reports, through two out flags,
 * whether configuration attributes or runtime status changed. A separate UnitStatusCenter holds
 * status records for media channels and sensors, created when a channel is added and removed when
 * it is deleted. Lookups by OID scan every stored unit under a lock on m_lstChannel and match the
 * OID kept in each unit's m_lstTempParam. Entities get the same compare-then-store treatment
 * through CheckEntityChanged, which must run before base.UpdateEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;


namespace DataCenterLib
{
    public class MGDataCenter : DataCenter
    {
        /// <summary>
        /// Read once when the object is built from the MEDIA_THREAD_ON setting, with 0 as the
        /// default. Any nonzero value gives true, so 1 or 2 both enable it, and 0 or a missing key
        /// disables it.
        /// </summary>
        public bool IsEnableMediaThread = SystemConfig.GetValue<int>("MEDIA_THREAD_ON", 0) == 0 ? false : true;

        /// <summary>
        /// Runtime status records, kept apart from the channel store and keyed by unit Uuid. The
        /// UnitStatus region methods below read and change it, and AddChannel and DeleteChannel
        /// keep it in step with the store.
        /// </summary>
        private UnitStatusCenter m_StatusCenter = new UnitStatusCenter();
        private NetworkInfo m_NetworkInfo = new NetworkInfo();

        #region Channel management methods

        /// <summary>
        /// Adds the unit to the store, but registers its status record first.
        /// </summary>
        public override
        void AddChannel(ref BaseUnit unit)
        {
            // Acts only for MediaChannel and Sensor units, and skips any Uuid that already has a
            // record, so adding the same unit twice does not create a second record.
            AddObjectStatus(unit);

            base.AddChannel(ref unit);
        }

        /// <summary>
        /// Merges newUnit into the stored unit that has the same Uuid. bAttributeChanged covers
        /// configuration fields. bStatusChanged covers Status, SetupURI, camera video profile
        /// infos, and the camera lists of Epos and PreviewWindow units. An unknown DEVICE or
        /// CHANNEL is added instead, and both flags are set.
        /// </summary>
        public
        void UpdateChannel(BaseUnit newUnit, out bool bAttributeChanged, out bool bStatusChanged)
        {
            // Both flags start false, so a copy identical to the stored unit reports false and
            // false.
            bAttributeChanged = false;
            bStatusChanged = false;

            // Looks up the stored instance by Uuid, or gets null if there is none.
            BaseUnit unit = this.GetChannel(newUnit.Uuid);
            if (unit == null)
            {
                // A unit not yet stored is added only if it is a DEVICE or a CHANNEL. Any other
                // data type is ignored and both flags stay false.
                if (newUnit.DataType == DATA_TYPE.DEVICE || newUnit.DataType == DATA_TYPE.CHANNEL)
                {
                    bAttributeChanged = true;
                    bStatusChanged = true;

                    // Goes through this class's AddChannel override, so a status record is also
                    // created for media channels and sensors.
                    this.AddChannel(ref newUnit);
                }

                return;
            }
            else
            {
                // These two channel types skip field comparison. The whole newUnit goes to the
                // base store, and the attribute flag is set even if nothing differs, while the
                // status flag stays false.
                if (newUnit.ChannelType == CHANNEL_TYPE.PTZControlUnit ||
                    newUnit.ChannelType == CHANNEL_TYPE.PresetReceiveUnit)
                {
                    bAttributeChanged = true;
                    base.UpdateChannel(newUnit);
                    return;
                }
            }

            // Always true here, because the null case returned above.
            if (unit != null)
            {
                // Each field is compared and copied into the stored instance rather than replacing
                // it. Any code holding a reference to the stored unit therefore sees the new
                // values.
                if (unit.ParentUuid != newUnit.ParentUuid)
                {
                    bAttributeChanged = true;
                    unit.ParentUuid = newUnit.ParentUuid;
                }
                if (unit.Name != newUnit.Name)
                {
                    bAttributeChanged = true;
                    unit.Name = newUnit.Name;
                }
                if (unit.Description != newUnit.Description)
                {
                    bAttributeChanged = true;
                    unit.Description = newUnit.Description;
                }
                if (unit.PeerAddress != newUnit.PeerAddress)
                {
                    bAttributeChanged = true;
                    unit.PeerAddress = newUnit.PeerAddress;
                }
                if (unit.Capability != newUnit.Capability)
                {
                    bAttributeChanged = true;
                    unit.Capability = newUnit.Capability;
                }
                if (unit.Extension != newUnit.Extension)
                {
                    bAttributeChanged = true;
                    unit.Extension = newUnit.Extension;
                }
				if (unit.ExtUuid != newUnit.ExtUuid)
				{
					bAttributeChanged = true;
					unit.ExtUuid = newUnit.ExtUuid;
				}	
				if (unit.Disable != newUnit.Disable)
                {
                    bAttributeChanged = true;
                    unit.Disable = newUnit.Disable;
                }
                if (unit.Name2 != newUnit.Name2)
                {
                    bAttributeChanged = true;
                    unit.Name2 = newUnit.Name2;
                }
                if (unit.Order != newUnit.Order)
                {
                    bAttributeChanged = true;
                    unit.Order = newUnit.Order;
                }
                if (unit.CreateTime != newUnit.CreateTime)
                {
                    bAttributeChanged = true;
                    unit.CreateTime = newUnit.CreateTime;
                }
                // Status is the only common field that sets bStatusChanged rather than
                // bAttributeChanged.
                if (unit.Status != newUnit.Status)
                {
                    bStatusChanged = true;
                    unit.Status = newUnit.Status;
                }

                // The temp parameters, including the OID used by the GetChannel overloads below,
                // are replaced with a copy of newUnit's map and are never compared. A changed OID
                // therefore sets no flag. Clearing first also empties the old map for anyone still
                // holding it.
                Dictionary<string, string> temp = new Dictionary<string, string>(newUnit.m_lstTempParam);
                unit.m_lstTempParam.Clear();
                unit.m_lstTempParam = temp;

                #region DEVICE
                // The stored and new units are cast to the same classes, so both must be instances
                // of the class their DataType and ChannelType imply. Otherwise the cast throws.
                if (newUnit.DataType == DATA_TYPE.DEVICE)
                {
                    BaseComponent component = (BaseComponent)unit;
                    BaseComponent newComponent = (BaseComponent)newUnit;

                    // NetInfo is compared with IsChanged and stored as a Copy, so the stored unit
                    // does not share newComponent's object.
                    if (component.NetInfo.IsChanged(newComponent.NetInfo))
                    {
                        bAttributeChanged = true;
                        component.NetInfo = newComponent.NetInfo.Copy();
                    }
					if(component.m_TimeZone != newComponent.m_TimeZone)
					{
						bAttributeChanged = true;
						component.m_TimeZone = newComponent.m_TimeZone.Copy();
					}
					// A changed SetupURI counts as a status change, not an attribute change.
					if (component.SetupURI != newComponent.SetupURI)
                    {
                        bStatusChanged = true;
                        component.SetupURI = newComponent.SetupURI;
                    }

                    // Only Recorder devices have fields beyond the common device fields merged
                    // here.
                    switch (newUnit.ChannelType)
                    {
						case CHANNEL_TYPE.Recorder:
                            {
								Recorder channel = (Recorder)unit;
                                Recorder newRecorder = (Recorder)newUnit;

                                if (channel.RecorderType != newRecorder.RecorderType)
                                {
                                    bAttributeChanged = true;
                                    channel.RecorderType = newRecorder.RecorderType;
                                }

								if (channel.UserAuthorityKey != newRecorder.UserAuthorityKey)
                                {
                                    bAttributeChanged = true;
                                    channel.UserAuthorityKey = newRecorder.UserAuthorityKey;
                                }

								if (channel.Configurable != newRecorder.Configurable)
								{
									bAttributeChanged = true;
									channel.Configurable = newRecorder.Configurable;
								}
							}
							break;
					}
				}
                #endregion

                #region CHANNEL
                else if (newUnit.DataType == DATA_TYPE.CHANNEL)
                {
                    // For channels, the entity map below is replaced wholesale without comparison,
                    // the same way the temp parameters are, so entity changes set no flag.
                    BaseChannel channel = (BaseChannel)unit;
                    BaseChannel newChannel = (BaseChannel)newUnit;

                    if (channel.ChannelSubType != newChannel.ChannelSubType)
                    {
                        bAttributeChanged = true;
                        channel.ChannelSubType = newChannel.ChannelSubType;
                    }

                    // new entities
                    Dictionary<Guid, ENTITY_TYPE> tempEntity = new Dictionary<Guid, ENTITY_TYPE>(newChannel.m_lstEntity);
                    channel.m_lstEntity.Clear();
                    channel.m_lstEntity = tempEntity;

                    switch (newUnit.ChannelType)
                    {
                        // Cameras compare six profile slots, MAIN and SUB1 to SUB5, and then the
                        // per-camera settings. Each difference sets the attribute flag and copies
                        // the value across.
                        case CHANNEL_TYPE.MediaChannel:
                            {
                                CameraEx camera = (CameraEx)unit;
                                CameraEx newCamera = (CameraEx)newUnit;

                                if (camera.GetVideoProfile(PROFILE_TYPE.MAIN) != newCamera.GetVideoProfile(PROFILE_TYPE.MAIN))
                                {
                                    bAttributeChanged = true;
                                    camera.SetVideoProfile(PROFILE_TYPE.MAIN, newCamera.GetVideoProfile(PROFILE_TYPE.MAIN));
                                }
                                if (camera.GetVideoProfile(PROFILE_TYPE.SUB1) != newCamera.GetVideoProfile(PROFILE_TYPE.SUB1))
                                {
                                    bAttributeChanged = true;
                                    camera.SetVideoProfile(PROFILE_TYPE.SUB1, newCamera.GetVideoProfile(PROFILE_TYPE.SUB1));
                                }
                                if (camera.GetVideoProfile(PROFILE_TYPE.SUB2) != newCamera.GetVideoProfile(PROFILE_TYPE.SUB2))
                                {
                                    bAttributeChanged = true;
                                    camera.SetVideoProfile(PROFILE_TYPE.SUB2, newCamera.GetVideoProfile(PROFILE_TYPE.SUB2));
                                }
                                if (camera.GetVideoProfile(PROFILE_TYPE.SUB3) != newCamera.GetVideoProfile(PROFILE_TYPE.SUB3))
                                {
                                    bAttributeChanged = true;
                                    camera.SetVideoProfile(PROFILE_TYPE.SUB3, newCamera.GetVideoProfile(PROFILE_TYPE.SUB3));
                                }
                                if (camera.GetVideoProfile(PROFILE_TYPE.SUB4) != newCamera.GetVideoProfile(PROFILE_TYPE.SUB4))
                                {
                                    bAttributeChanged = true;
                                    camera.SetVideoProfile(PROFILE_TYPE.SUB4, newCamera.GetVideoProfile(PROFILE_TYPE.SUB4));
                                }

                                if (camera.GetVideoProfile(PROFILE_TYPE.SUB5) != newCamera.GetVideoProfile(PROFILE_TYPE.SUB5))
                                {
                                    bAttributeChanged = true;
                                    camera.SetVideoProfile(PROFILE_TYPE.SUB5, newCamera.GetVideoProfile(PROFILE_TYPE.SUB5));
                                }

                                if (camera.m_nPtclType != newCamera.m_nPtclType)
                                {
                                    bAttributeChanged = true;
                                    camera.m_nPtclType = newCamera.m_nPtclType;
                                }
                                if (camera.m_bVideoOn != newCamera.m_bVideoOn)
                                {
                                    bAttributeChanged = true;
                                    camera.m_bVideoOn = newCamera.m_bVideoOn;
                                }
                                if (camera.m_bAudioOn != newCamera.m_bAudioOn)
                                {
                                    bAttributeChanged = true;
                                    camera.m_bAudioOn = newCamera.m_bAudioOn;
                                }
                                if (camera.m_bCovert != newCamera.m_bCovert)
                                {
                                    bAttributeChanged = true;
                                    camera.m_bCovert = newCamera.m_bCovert;
                                }
                                if (camera.m_fAngle != newCamera.m_fAngle)
                                {
                                    bAttributeChanged = true;
                                    camera.m_fAngle = newCamera.m_fAngle;
                                }
                                if (camera.m_nInstType != newCamera.m_nInstType)
                                {
                                    bAttributeChanged = true;
                                    camera.m_nInstType = newCamera.m_nInstType;
                                }
                                if (camera.m_strShortCut != newCamera.m_strShortCut)
                                {
                                    bAttributeChanged = true;
                                    camera.m_strShortCut = newCamera.m_strShortCut;
                                }
                                if (camera.m_nLensType != newCamera.m_nLensType)
                                {
                                    bAttributeChanged = true;
                                    camera.m_nLensType = newCamera.m_nLensType;
                                }
                                if (camera.m_nPtzCap != newCamera.m_nPtzCap)
                                {
                                    bAttributeChanged = true;
                                    camera.m_nPtzCap = newCamera.m_nPtzCap;
                                }

                                if (camera.NetInfo.IsChanged(newCamera.NetInfo))
                                {
                                    bAttributeChanged = true;
                                    camera.NetInfo = newCamera.NetInfo.Copy();
                                }

                                // ReplaceVideoProfileInfos reports through bUpdated whether the
                                // stored profile infos differed. That is treated as a status
                                // change, not an attribute change.
                                bool bUpdated = false;
                                ((CameraEx)unit).ReplaceVideoProfileInfos(((CameraEx)newUnit).GetAllVideoProfileInfos(), out bUpdated);
                                if (bUpdated == true)
                                    bStatusChanged = true;

                                if (camera.SetupURI != newCamera.SetupURI)
                                {
                                    bStatusChanged = true;
                                    camera.SetupURI = newCamera.SetupURI;
                                }
                            }
                            break;

                        // The sensor's camera list is replaced without comparison, so it never
                        // sets either flag.
                        case CHANNEL_TYPE.Sensor:
                            {
                                Sensor sensor = (Sensor)unit;
                                Sensor newSensor = (Sensor)newUnit;

								List<Guid> ltNewCamera = new List<Guid>(newSensor.m_lstCameraGuid);
								sensor.m_lstCameraGuid.Clear();
								sensor.m_lstCameraGuid = ltNewCamera;
							}
                            break;

                        case CHANNEL_TYPE.Relay:
                            {
                                Relay relay = (Relay)unit;
                                Relay newRelay = (Relay)newUnit;

                                if (relay.m_nRelayType != newRelay.m_nRelayType)
                                {
                                    bAttributeChanged = true;
                                    relay.m_nRelayType = newRelay.m_nRelayType;
                                    // This inner break leaves the switch just as the outer break
                                    // does.
                                    break;
                                }
                                break;
                            }

                        // PreviewWindow units are cast to Epos too, so both types share this
                        // camera-list check.
                        case CHANNEL_TYPE.Epos:
                        case CHANNEL_TYPE.PreviewWindow:
                            Epos epos = (Epos)unit;
                            Epos newEpos = (Epos)newUnit;

                            // Lists of different lengths are changed outright, and no sort is
                            // needed.
                            if (epos.m_lstCameraGuid.Count != newEpos.m_lstCameraGuid.Count)
                            {
                                bStatusChanged = true;
                            }
                            else
                            {
                                // Both lists are sorted in place, including newEpos's own list, so
                                // that order does not matter. For example, stored [B, A] and new
                                // [A, B] both become [A, B], SequenceEqual returns true, and no
                                // flag is set.
                                epos.m_lstCameraGuid.Sort();
                                newEpos.m_lstCameraGuid.Sort();

                                bool bStatus = epos.m_lstCameraGuid.SequenceEqual(newEpos.m_lstCameraGuid);

                                if (bStatus == false)
                                {
                                    bStatusChanged = true;
                                }
                            }

                            // bStatusChanged may already be true from a Status change above. In
                            // that case the list is also replaced even when it is equal, which
                            // leaves the same contents.
                            if (bStatusChanged == true)
                            {
                                List<Guid> ltNewCamera = new List<Guid>(newEpos.m_lstCameraGuid);
                                epos.m_lstCameraGuid.Clear();
                                epos.m_lstCameraGuid = ltNewCamera;
                            }
                            break;
                    }
                }
                #endregion

                // The merged stored instance, not newUnit, goes to the base store.
                base.UpdateChannel(unit);
            }
        }

        /// <summary>
        /// Passes straight to the base store with no status-record handling, unlike AddChannel and
        /// DeleteChannel.
        /// </summary>
        public override
        void UpdateChannel(BaseUnit unit)
        {
            base.UpdateChannel(unit);
        }

        /// <summary>
        /// Drops the unit's status record before removing the unit. Records of its children are not
        /// touched here.
        /// </summary>
        public override
        void DeleteChannel(Guid uuid)
        {
            DeleteObjectStatus(uuid);

            base.DeleteChannel(uuid);
        }

        /// <summary>
        /// Finds the first stored unit whose temp parameters hold an OID key with exactly this
        /// value, using ordinal == comparison. The search is a linear scan, and it returns null
        /// when nothing matches.
        /// </summary>
        public
        BaseUnit GetChannel(String strOID)
        {
            BaseUnit rUnit = null;

            // The lock is on the same m_lstChannel object that GetAllRecorderList locks. A C# lock
            // can be re-entered by the same thread, so nested locking inside GetAllChannelList
            // cannot block this thread.
            lock (m_lstChannel)
            {
                List<BaseUnit> result = GetAllChannelList();

                rUnit = result.Find(delegate(BaseUnit obj)
                {
                    return ((obj.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID) == true) && (obj.m_lstTempParam[TEMP_PARAM_KEY.OID] == strOID));
                });
            }

            return rUnit;
        }

        /// <summary>
        /// Same search, limited to children of parentUuid.
        /// </summary>
        public
        BaseUnit GetChannel(String strOID, Guid parentUuid)
        {
            // An empty parent returns null at once, so this overload never finds units whose
            // ParentUuid is Guid.Empty.
            if (parentUuid == Guid.Empty)
                return null;

            BaseUnit rUnit = null;

            lock (m_lstChannel)
            {
                List<BaseUnit> result = GetAllChannelList();

                rUnit = result.Find(delegate(BaseUnit obj)
                {
                    return ((obj.ParentUuid == parentUuid) &&
                            (obj.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID) == true) &&
                            (obj.m_lstTempParam[TEMP_PARAM_KEY.OID] == strOID));
                });
            }

            return rUnit;
        }

        /// <summary>
        /// Converts the byte form of the OID to its string form, then searches as the string
        /// overload does. The match uses String.Compare, which is culture-sensitive but
        /// case-sensitive, instead of ordinal ==.
        /// </summary>
        public
        BaseUnit GetChannel(byte[] btOID)
        {
            BaseUnit unit = null;

            lock (m_lstChannel)
            {
                string strOID = "";
                // strOID starts empty and is filled by the conversion through ref.
                CommUtil.ConvertbyteOIDTostrOID(ref strOID, btOID);

                List<BaseUnit> result = GetAllChannelList();

                unit = result.Find(delegate(BaseUnit obj)
                {
                    return ((obj.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID) == true) && (String.Compare(obj.m_lstTempParam[TEMP_PARAM_KEY.OID], strOID) == 0));
                });
            }

            return unit;
        }

        /// <summary>
        /// Byte-OID search limited to children of parentUuid. An empty parent returns null, as in
        /// the string overload.
        /// </summary>
        public
        BaseUnit GetChannel(byte[] btOID, Guid parentUuid)
        {
            if (parentUuid == Guid.Empty)
                return null;

            BaseUnit unit = null;

            lock (m_lstChannel)
            {
                string strOID = "";
                CommUtil.ConvertbyteOIDTostrOID(ref strOID, btOID);

                List<BaseUnit> result = GetAllChannelList();

                unit = result.Find(delegate(BaseUnit obj)
                {
                    return ((obj.ParentUuid == parentUuid) &&
                            (obj.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID) == true) &&
                            (String.Compare(obj.m_lstTempParam[TEMP_PARAM_KEY.OID], strOID) == 0));
                });
            }

            return unit;
        }

        /// <summary>
        /// Copies configuration from src to dst only when both have the same ChannelType and Uuid,
        /// and then returns true. Otherwise dst is left untouched and the result is false.
        /// ParentUuid, Status and temp parameters are never copied.
        /// </summary>
        public
        bool CopyChannelWithoutClientData(BaseUnit srcChannel, BaseUnit dstChannel)
        {
            bool bResult = false;

            if (srcChannel.ChannelType == dstChannel.ChannelType && srcChannel.Uuid == dstChannel.Uuid)
            {
                // Attributes
                dstChannel.Name = srcChannel.Name;
                dstChannel.Description = srcChannel.Description;
                dstChannel.Extension = srcChannel.Extension;
				dstChannel.ExtUuid = srcChannel.ExtUuid;
				dstChannel.Order = srcChannel.Order;

                if (srcChannel.DataType == DATA_TYPE.CHANNEL)
                {
                    ((BaseChannel)dstChannel).ChannelSubType = ((BaseChannel)srcChannel).ChannelSubType;

                    switch (dstChannel.ChannelType)
                    {
                        // For cameras, this copies the MAIN through SUB4 profiles and the on/off,
                        // covert, angle, install, shortcut and lens settings. The mask list
                        // becomes a new list, so adding or removing masks on one camera does not
                        // affect the other.
                        case CHANNEL_TYPE.MediaChannel:
                            {
                                // Camera (without client data)
                                ((CameraEx)dstChannel).SetVideoProfile(PROFILE_TYPE.MAIN, ((CameraEx)srcChannel).GetVideoProfile(PROFILE_TYPE.MAIN));
                                ((CameraEx)dstChannel).SetVideoProfile(PROFILE_TYPE.SUB1, ((CameraEx)srcChannel).GetVideoProfile(PROFILE_TYPE.SUB1));
                                ((CameraEx)dstChannel).SetVideoProfile(PROFILE_TYPE.SUB2, ((CameraEx)srcChannel).GetVideoProfile(PROFILE_TYPE.SUB2));
                                ((CameraEx)dstChannel).SetVideoProfile(PROFILE_TYPE.SUB3, ((CameraEx)srcChannel).GetVideoProfile(PROFILE_TYPE.SUB3));
                                ((CameraEx)dstChannel).SetVideoProfile(PROFILE_TYPE.SUB4, ((CameraEx)srcChannel).GetVideoProfile(PROFILE_TYPE.SUB4));
                                ((CameraEx)dstChannel).m_bVideoOn = ((CameraEx)srcChannel).m_bVideoOn;
                                ((CameraEx)dstChannel).m_bAudioOn = ((CameraEx)srcChannel).m_bAudioOn;
                                ((CameraEx)dstChannel).m_bCovert = ((CameraEx)srcChannel).m_bCovert;
                                ((CameraEx)dstChannel).m_fAngle = ((CameraEx)srcChannel).m_fAngle;
                                ((CameraEx)dstChannel).m_nInstType = ((CameraEx)srcChannel).m_nInstType;
                                ((CameraEx)dstChannel).m_strShortCut = ((CameraEx)srcChannel).m_strShortCut;
                                ((CameraEx)dstChannel).m_nLensType = ((CameraEx)srcChannel).m_nLensType;

                                ((CameraEx)dstChannel).m_ltMask = new List<CommonLib.Control.MaskRect>(((CameraEx)srcChannel).m_ltMask);
                            }
                            break;
                    }
                }

                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Searches the direct sub-channels of uuid for the first device, or media channel, whose
        /// NetInfo contains the given address type, address and port. It returns null if none does.
        /// Units with a null NetInfo are skipped rather than dereferenced.
        /// </summary>
        public
        BaseUnit GetSubChannel(Guid uuid, ADDRESS_TYPE nAddressType, string strAddress, UInt16 nPort)
        {
            BaseUnit unit = null;
            List<BaseUnit> ltSub = new List<BaseUnit>();
            base.GetSubChannels(uuid, ref ltSub);

            unit = ltSub.Find(delegate(BaseUnit obj)
            {
                // DEVICE units are read as BaseComponent and media channels as Camera, because
                // NetInfo is reached through those classes.
                return ((obj.DataType == DATA_TYPE.DEVICE) && (((BaseComponent)obj).NetInfo != null) &&
                        (((BaseComponent)obj).NetInfo.ContainAddress(nAddressType, strAddress, nPort) == true)) ||
                        ((obj.DataType == DATA_TYPE.CHANNEL) && (obj.ChannelType == CHANNEL_TYPE.MediaChannel) &&
                        (((Camera)obj).NetInfo != null) && (((Camera)obj).NetInfo.ContainAddress(nAddressType, strAddress, nPort) == true));
            });

            return unit;
        }

        /// <summary>
        /// Returns null, not an empty list, unless three things hold: the camera has an OID, its
        /// parent is a Recorder device, and that recorder's type is sNAPI. Otherwise it returns
        /// every sibling whose OID matches the camera's OID in the two characters starting at index
        /// 16, and this includes the camera itself.
        /// </summary>
        public
        List<BaseUnit> GetChannelsUnderCamera(Camera camChannel)
        {
            List<BaseUnit> ltChannel = null;

            if (camChannel.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID) == true)
            {
                BaseUnit recorder = GetChannel(camChannel.ParentUuid);
                if (recorder != null && recorder.DataType == DATA_TYPE.DEVICE && recorder.ChannelType == CHANNEL_TYPE.Recorder)
                {
                    Recorder recChannel = (Recorder)recorder;

                    List<BaseUnit> ltSubChannels = new List<BaseUnit>();
                    GetSubChannels(recorder.Uuid, ref ltSubChannels);

                    if (ltSubChannels != null && recChannel.RecorderType == RECORDER_TYPE.sNAPI)
                    {
                        ltChannel = ltSubChannels.FindAll(delegate(BaseUnit obj)
                        {
                            // Compares only characters 16 and 17 of each OID. For example, two
                            // OIDs that both have "03" there match, whatever the rest of each
                            // string holds.
                            return (obj.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.OID) == true) &&
                                    (String.Compare(obj.m_lstTempParam[TEMP_PARAM_KEY.OID], 16, camChannel.m_lstTempParam[TEMP_PARAM_KEY.OID], 16, 2) == 0);
                        });

                        // OrderBy is a stable sort, so units with the same ChannelType keep the
                        // order GetSubChannels returned.
                        ltChannel = ltChannel.OrderBy(unit => unit.ChannelType).ToList();
                    }
                }
            }

            return ltChannel;
        }

        /// <summary>
        /// Deletes every entity listed in the channel's entity map, then the channel itself. The
        /// channel delete runs even when no stored unit has this Uuid.
        /// </summary>
        public void DeleteChannelWithEntity(Guid uuid)
        {
            BaseUnit channel = this.GetChannel(uuid);
            if (channel != null)
            {
                // The stored unit is cast to BaseChannel, so it must be a channel-class unit for
                // the entity loop to run.
                foreach (Guid entUuid in ((CommonLib.Channels.BaseChannel)channel).m_lstEntity.Keys)
                {
                    DeleteEntity(entUuid);
                }
            }

            this.DeleteChannel(uuid);
        }

        #endregion

        #region Entity management methods

        /// <summary>
        /// Passes straight to the base store.
        /// </summary>
        public override
        void AddEntity(ref BaseEntity entity)
        {
            base.AddEntity(ref entity);
        }

        /// <summary>
        /// CheckEntityChanged compares newEntity with the stored entity and sets the flags. It runs
        /// before base.UpdateEntity receives newEntity, so the comparison sees the values stored
        /// before this update.
        /// </summary>
        public
        void UpdateEntity(BaseEntity newEntity, out bool bAttrChanged, out bool bStatusChanged)
        {
            CheckEntityChanged(newEntity, out bAttrChanged, out bStatusChanged);
            base.UpdateEntity(newEntity);
        }

        /// <summary>
        /// Passes straight to the base store.
        /// </summary>
        public override
        void UpdateEntity(BaseEntity entity)
        {
            base.UpdateEntity(entity);
        }

        /// <summary>
        /// Passes straight to the base store, with no status-record handling.
        /// </summary>
        public override
        void DeleteEntity(Guid uuid)
        {
            base.DeleteEntity(uuid);
        }

        /// <summary>
        /// Sets the out flags by comparing newEntity with the stored entity of the same Uuid, and
        /// an unknown entity sets both. It also writes ParentUuid, temp parameters and Status into
        /// the stored entity. Capability and codec fields are only compared here, not copied. The
        /// return value is always false, so only the flags carry the result.
        /// </summary>
        public
        bool CheckEntityChanged(BaseEntity newEntity, out bool bAttrChanged, out bool bStatusChanged)
        {
            bAttrChanged = false;
            bStatusChanged = false;

            BaseEntity entity = this.GetEntity(newEntity.Uuid);

            if (entity == null)
            {
                bAttrChanged = true;
                bStatusChanged = true;
            }
            else
            {
                if (entity.Capability != newEntity.Capability)
                {
                    bAttrChanged = true;
                }

                // The parent is copied without being compared, so reparenting an entity sets no
                // flag.
                entity.ParentUuid = newEntity.ParentUuid;

                Dictionary<String, string> temp = new Dictionary<String, string>(newEntity.m_lstTempParam);
                entity.m_lstTempParam.Clear();
                entity.m_lstTempParam = temp;

                if (entity.Status != newEntity.Status)
                {
                    bStatusChanged = true;
                    entity.Status = newEntity.Status;
                }

                // The switch uses the stored entity's Type, and newEntity is cast to the same
                // class, so both must be that class.
                switch (entity.Type)
                {
                    case ENTITY_TYPE.VIDEO:
                        {
                            BaseVideoEntity video = (BaseVideoEntity)entity;
                            BaseVideoEntity newVideo = (BaseVideoEntity)newEntity;

                            if (video.m_nVideoCodecCap != newVideo.m_nVideoCodecCap)
                            {
                                bAttrChanged = true;
                            }

                            if (video.m_nAudioCodecCap != newVideo.m_nAudioCodecCap)
                            {
                                bAttrChanged = true;
                            }
                        }
                        break;

                    // Playback entities check the same codec caps as VIDEO, plus the play, speed
                    // and slow-speed caps of PlaybackVideoEntity.
                    case ENTITY_TYPE.PLAYBACK:
                        {
                            BaseVideoEntity video = (BaseVideoEntity)entity;
                            BaseVideoEntity newVideo = (BaseVideoEntity)newEntity;

                            if (video.m_nVideoCodecCap != newVideo.m_nVideoCodecCap)
                                bAttrChanged = true;

                            if (video.m_nAudioCodecCap != newVideo.m_nAudioCodecCap)
                                bAttrChanged = true;

                            PlaybackVideoEntity pvideo = (PlaybackVideoEntity)video;
                            PlaybackVideoEntity newPVideo = (PlaybackVideoEntity)newVideo;

                            if (pvideo.m_nPlayCap != newPVideo.m_nPlayCap)
                                bAttrChanged = true;

                            if (pvideo.m_nSpeedCap != newPVideo.m_nSpeedCap)
                                bAttrChanged = true;

                            if (pvideo.m_nSlowSpeedCap != newPVideo.m_nSlowSpeedCap)
                                bAttrChanged = true;
                        }
                        break;

                    // Talk entities compare codec, sample rate, bits per sample, channel count and
                    // frame size. Each difference sets only the attribute flag.
                    case ENTITY_TYPE.TALK:
                        {
                            TalkEntity talk = (TalkEntity)entity;
                            TalkEntity newTalk = (TalkEntity)newEntity;

                            if (talk.m_nCodec != newTalk.m_nCodec)
                            {
                                bAttrChanged = true;
                            }

                            if (talk.m_nSampleRate != newTalk.m_nSampleRate)
                            {
                                bAttrChanged = true;
                            }

                            if (talk.m_nBitsPerSample != newTalk.m_nBitsPerSample)
                            {
                                bAttrChanged = true;
                            }

                            if (talk.m_nChannel != newTalk.m_nChannel)
                            {
                                bAttrChanged = true;
                            }

                            if (talk.m_nFrameSize != newTalk.m_nFrameSize)
                            {
                                bAttrChanged = true;
                            }
                        }
                        break;

                    // Metadata entities have no extra fields to compare.
                    case ENTITY_TYPE.METADATA:
                        break;
                }
            }

            return false;
        }

        #endregion

        #region UnitStatus management methods

        /// <summary>
        /// Creates a status record, holding only the parent and own Uuid, for media channels and
        /// sensors that do not have one yet. Every other channel type gets no record.
        /// </summary>
        public void AddObjectStatus(BaseUnit unit)
        {
            if (unit.ChannelType == CHANNEL_TYPE.MediaChannel || unit.ChannelType == CHANNEL_TYPE.Sensor)
            {
                if (m_StatusCenter.GetStatus(unit.Uuid) == null)
                {
                    UnitStatus status = new UnitStatus();
                    status.m_ParantUuid = unit.ParentUuid;
                    status.m_Uuid = unit.Uuid;
                    m_StatusCenter.AddStatus(status);
                }
            }
        }

        /// <summary>
        /// Hands the removal of records under this parent Uuid to the status center.
        /// </summary>
        public void DeleteObjectStatusByParant(Guid parantUuid)
        {
            m_StatusCenter.DeleteStatusByParant(parantUuid);
        }

        /// <summary>
        /// Hands the removal of this unit's record to the status center. DeleteChannel calls it
        /// before removing the unit.
        /// </summary>
        public void DeleteObjectStatus(Guid uuid)
        {
            m_StatusCenter.DeleteStatus(uuid);
        }

        public UnitStatus GetObjectStatus(Guid uuid)
        {
            return m_StatusCenter.GetStatus(uuid);
        }

        /// <summary>
        /// Hands the given record to the status center to update.
        /// </summary>
        public void UpdateObjectStatus(UnitStatus Status)
        {
            m_StatusCenter.UpdateStatus(Status);
        }

        /// <summary>
        /// Hands removal by session id to the status center.
        /// </summary>
        public void DeleteObjectStatusWithSessID(uint nSessID)
        {
            m_StatusCenter.DeleteStatusWithSessID(nSessID);
        }

        /// <summary>
        /// Asks the status center for a list again on every read.
        /// </summary>
        public List<UnitStatus> lstStatus
        {
            get { return m_StatusCenter.GetStatusList(); }
        }
        #endregion

        #region Others
        /// <summary>
        /// Returns the Recorder units from the store as a new list, taken under the store lock, and
        /// the list is empty when there are none. If an exception is thrown, it is traced and null
        /// is returned, so callers must handle both null and empty.
        /// </summary>
        public List<BaseUnit> GetAllRecorderList()
        {
            try
            {
                lock (m_lstChannel)
                {
                    List<BaseUnit> allRecorderList = m_lstChannel.Where(kv => kv.Value.m_Unit.ChannelType == CHANNEL_TYPE.Recorder).Select(kv => kv.Value.m_Unit).ToList();

                    return allRecorderList;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("[EXCEPTION] DataCenter.GetAllRecorderList() : {0}", ex.Message));
            }

            return null;
        }

        /// <summary>
        /// Looks up the unit stored under GlobalValue.MediaGatewayUuid and returns null if it is
        /// absent. A stored unit of another class makes the cast throw.
        /// </summary>
        public CommonLib.Channels.MediaGateway GetMediaGateway()
        {
            BaseUnit mg = null;
            mg = GetChannel(GlobalValue.MediaGatewayUuid);
            if (mg != null) return (CommonLib.Channels.MediaGateway)mg;

            return null;
        }

        /// <summary>
        /// Same as GetMediaGateway, but for the unit stored under GlobalValue.ManagementServerUuid.
        /// </summary>
        public CommonLib.Channels.ManagementServer GetManagementServer()
        {
            BaseUnit ms = null;
            ms = GetChannel(GlobalValue.ManagementServerUuid);
            if (ms != null) return (CommonLib.Channels.ManagementServer)ms;

            return null;
        }

        #endregion
    }
}
