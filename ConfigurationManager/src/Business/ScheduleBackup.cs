/*
 * Keeps schedule-backup settings in memory and passes commands to a scheduler service over an
 * XMLConnection to the local machine. Backup lists are read through XMLSchedule into
 * m_lstBackuplist, edited in place by the add, update and delete methods, and written back whole
 * by ApplyBackupList. Commands are wrapped in SBRequest objects and queued under m_objLock, and a
 * worker thread started by StartSendThread sends them. Because StartSendThread first clears the
 * queue, requests queued before it is called are dropped. The worker also starts the Windows
 * service if needed and reconnects, and status replies come back through CallBackFunc to the
 * caller's delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using SBCommonLib;
using CommonLib;
using LogLib;
using System.Diagnostics;

namespace ConfigurationManager.Business
{
    public class ScheduleBackup
    {
        /// <summary>
        /// Set by the constructor; CallBackFunc hands each GET_STATUS reply to it.
        /// </summary>
        DeleResponse Dele_Response;

        /// <summary>
        /// Filled by caller threads and emptied by the worker thread, so every access goes through
        /// m_objLock.
        /// </summary>
        Queue<SBRequest> m_Queue = new Queue<SBRequest>();
        /// <summary>
        /// Worker running SendRequestGirl; null when no worker has been started or after
        /// StopSendThread.
        /// </summary>
        Thread m_th = null;

        XMLConnection m_Connection = null;

        /// <summary>
        /// Scheduler endpoint, used both by the constructor and by the worker's reconnect attempts.
        /// </summary>
        UInt16 nPortNumber = 19372;
        string strIP = "127.0.0.1";

        /// <summary>
        /// Read by SendRequestGirl on every pass; once false, the loop clears the queue and exits.
        /// </summary>
        bool m_bCanRun = false;

        /// <summary>
        /// Windows service name that the worker checks and starts.
        /// </summary>
        const string m_strScheduleBackupName = "SSM Scheduler";

        // Schedule Backup variables
        XMLSchedule m_XMLSchedule = new XMLSchedule();
        /// <summary>
        /// Cached backup lists. Every edit here is saved through ApplyBackupList, which writes the
        /// whole list.
        /// </summary>
        List<SBBackupList> m_lstBackuplist = new List<SBBackupList>();
        /// <summary>
        /// UID for the next AddBackupList. GetScheduleBackupList sets it to the highest loaded UID
        /// plus one; before that it starts at 1.
        /// </summary>
        UInt32 nNextUID = 1;
        object m_objLock = new object();

        /// <summary>
        /// Private, so an instance can only be created with a response delegate.
        /// </summary>
        private ScheduleBackup()
        {
        }

        public ScheduleBackup(DeleResponse dele_res)
        {
            // CallBackFunc is registered to receive replies. Connecting here means the worker
            // skips its 5-second reconnect wait if this attempt succeeds.
            m_Connection = new XMLConnection(CallBackFunc);
            m_Connection.IsScheduleBackup = false;
            m_Connection.Connect(strIP, nPortNumber);

            Dele_Response = dele_res;
        }

        /// <summary>
        /// Only clears the run flag, which lets a running worker exit on its next pass.
        /// </summary>
        ~ScheduleBackup()
        {
            m_bCanRun = false;
        }

        /// <summary>
        /// Waits at most 2 seconds for the worker, then drops the reference and all pending
        /// requests even if the thread is still running.
        /// </summary>
        public void StopSendThread()
        {
            m_bCanRun = false;
            try
            {
                if (m_th != null)
                {
                    m_th.Join(2000);
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // If Join timed out, the old thread still exits by itself when it sees the cleared
                // flag.
                m_th = null;
                lock (m_objLock)
                {
                    m_Queue.Clear();
                }
            }

        }

        public void StartSendThread()
        {
            // Stopping first keeps a single worker alive, but it also empties the queue.
            StopSendThread();
            m_bCanRun = true;
            m_th = new Thread(SendRequestGirl);
            m_th.Start();
        }

        public List<SBBackupList> GetScheduleBackupList()
        {
            LogManager.OutputDebugString("[ScheduleBackup.cs][GetScheduleBackupList] -1-", SUB_LOG_TYPE.CONFIGURATION);

            Trace.WriteLine("[ScheduleBackup.cs][GetScheduleBackupList] -1-");
            // Loads the stored lists and rebuilds both the returned list and the cache from them.
            List<SBBackupListItemXML> m_lstBackupListXML = m_XMLSchedule.GetXMLBackupListFromConfMan();
            LogManager.OutputDebugString("[ScheduleBackup.cs][GetScheduleBackupList] -2-", SUB_LOG_TYPE.CONFIGURATION);
            Trace.WriteLine("[ScheduleBackup.cs][GetScheduleBackupList] -2-");
            
            List<SBBackupList> m_lstBackupList = new List<SBBackupList>();
            m_lstBackuplist.Clear();
            LogManager.OutputDebugString("[ScheduleBackup.cs][GetScheduleBackupList] -3-", SUB_LOG_TYPE.CONFIGURATION);
            Trace.WriteLine("[ScheduleBackup.cs][GetScheduleBackupList] -3-");

            for (int i = 0; i < m_lstBackupListXML.Count; i++)
            {
                // ConvSBBackupList is called once for each list, so the caller's list and the
                // cache are filled by separate conversions.
                m_lstBackupList.Add(m_XMLSchedule.ConvSBBackupList(m_lstBackupListXML[i]));
                m_lstBackuplist.Add(m_XMLSchedule.ConvSBBackupList(m_lstBackupListXML[i]));

                // Tracks the highest UID. For UIDs 3, 7, 5 it holds 3, then 7, then stays at 7;
                // the increment below makes it 8.
                if (i == 0) 
                    nNextUID = m_lstBackupList[i].m_nBackupListUID;
                else
                {
                    if (nNextUID <= m_lstBackupList[i].m_nBackupListUID) 
                        nNextUID = m_lstBackupList[i].m_nBackupListUID;
                }
            }

            LogManager.OutputDebugString("[ScheduleBackup.cs][GetScheduleBackupList] -4-", SUB_LOG_TYPE.CONFIGURATION);
            Trace.WriteLine("[ScheduleBackup.cs][GetScheduleBackupList] -4-");

            // With no stored lists the loop never runs, so the previous value is simply
            // incremented.
            nNextUID++;

            return m_lstBackupList;
        }

        /// <summary>
        /// Saves the option and then queues RUN so the scheduler applies it. Always returns true.
        /// </summary>
        public bool UpdateBackupOption(SBOption option)
        {
            m_XMLSchedule.SetLoginXml(option);
            
            ApplyScheduleBackup();
            return true;
        }

        public void DeleteDevice(List<Guid> nDeviceUID)
        {
            m_XMLSchedule.DeleteDeviceUID(nDeviceUID);
        }

        public SBOption GetBackupOption()
        {
            return m_XMLSchedule.GetSBOption();
        }

        /// <summary>
        /// Creates the initial XML files locally and then queues INIT_XML_DATABASE for the
        /// scheduler.
        /// </summary>
        public void InitXmlDataBase()
        {
            m_XMLSchedule.CreateInitScheduleBackupXMLFile("");
            m_XMLSchedule.CreateInitLoginXMLFile();

            SBRequest sbRequest = new SBRequest();
            sbRequest.m_nCmdType = SB_CMD_TYPE.INIT_XML_DATABASE;

            PushRequestGirl(sbRequest);
        }

        public void ChangeLanguage(LANGUAGE_TYPE type)
        {
            SBRequest sbRequest = new SBRequest();
            sbRequest.m_nCmdType = SB_CMD_TYPE.LANGUAGE_CHANGE;
            // The language enum value travels in m_nResType.
            sbRequest.m_nResType = (int)type;

            PushRequestGirl(sbRequest);
        }

        public void ChangeUseDevicesName(bool isViewCamName)
        {
            SBRequest sbRequest = new SBRequest();
            sbRequest.m_nCmdType = SB_CMD_TYPE.CHANGE_USE_DEVICES_NAME;
            // The flag is sent as 1 for true and 0 for false.
            sbRequest.m_nResType = isViewCamName ? 1 : 0;

            PushRequestGirl(sbRequest);
        }

        /// <summary>
        /// Finds the cached entry by UID. Only the first assignment entry's operation decides the
        /// path for the whole request. Returns true when the ADD or REMOVE path ran or no UID
        /// matched, and false when fields were copied or the entry was replaced.
        /// </summary>
        public bool UpdateBackupList(SBBackupList List)
        {
            bool bRet = true;
            for (int i = 0; i < m_lstBackuplist.Count; i++)
            {
                if (List.m_nBackupListUID == m_lstBackuplist[i].m_nBackupListUID)
                {
                    if (List.m_lstSBAssignTable.Count > 0)
                    {
                        if (List.m_lstSBAssignTable[0].m_nOperation == SBBackupList.UNIT_ASSIGN_OPERATION.ADD)
                        {
                            // The flag is set on the incoming list. AddCamera changes only the
                            // cached entry's assignment table.
                            List.m_bForceConnect = true;
                            // SBBackupList is a reference type (its fields are assigned through
                            // the list indexer below), so AddCamera edits the cached entry itself.
                            SBBackupList tempSBBackupList = m_lstBackuplist[i];
                            AddCamera(List, ref tempSBBackupList);
                        }
                        else if (List.m_lstSBAssignTable[0].m_nOperation == SBBackupList.UNIT_ASSIGN_OPERATION.REMOVE)
                        {
                            SBBackupList tempSBBackupList = m_lstBackuplist[i];
                            RemoveCamera(List, ref tempSBBackupList);
                        }
                        else
                        {
                            // Any other operation copies the settings field by field and keeps the
                            // cached UID and assignment table.
                            m_lstBackuplist[i].m_bAudioDetect = List.m_bAudioDetect;
                            m_lstBackuplist[i].m_bCont = List.m_bCont;
                            m_lstBackuplist[i].m_bForceConnect = List.m_bForceConnect;
                            m_lstBackuplist[i].m_bIV = List.m_bIV;
                            m_lstBackuplist[i].m_bManually = List.m_bManually;
                            m_lstBackuplist[i].m_bMotion = List.m_bMotion;
                            m_lstBackuplist[i].m_bSensor = List.m_bSensor;
                            m_lstBackuplist[i].m_bVideoLoss = List.m_bVideoLoss;
                            m_lstBackuplist[i].m_dtStartTime = List.m_dtStartTime;
                            m_lstBackuplist[i].m_nFileBackupType = List.m_nFileBackupType;
                            m_lstBackuplist[i].m_nScheduleUuID = List.m_nScheduleUuID;
                            m_lstBackuplist[i].m_nStartDateOfWeek = List.m_nStartDateOfWeek;
                            m_lstBackuplist[i].m_nTimeCycle = List.m_nTimeCycle;
                            m_lstBackuplist[i].m_strBackupDescription = List.m_strBackupDescription;
                            m_lstBackuplist[i].m_strBackupListName = List.m_strBackupListName;
                            m_lstBackuplist[i].m_strBackupLocation = List.m_strBackupLocation;
                            m_lstBackuplist[i].m_bUse = List.m_bUse;
                            m_lstBackuplist[i].m_strNasID = List.m_strNasID;
                            m_lstBackuplist[i].m_strNasPW = List.m_strNasPW;
                            m_lstBackuplist[i].m_strNasDriveIP = List.m_strNasDriveIP;
                            m_lstBackuplist[i].m_bUseDigitSignature = List.m_bUseDigitSignature;

                            bRet = false;
                        }
                    }
                    else
                    {
                        // With no assignment entries, the incoming object replaces the cached
                        // entry outright.
                        m_lstBackuplist[i] = List;
                        bRet = false;
                    }
                    break;
                }
            }
            // Saves even when no UID matched.
            ApplyBackupList();
            return bRet;
        }

        /// <summary>
        /// Merges source channels into target by device UID. If the target has device A {1,2} and
        /// the source has A {2,3} and B {5}, the result is A {1,2,3} plus a new entry B {5}.
        /// </summary>
        private void AddCamera(SBBackupList source, ref SBBackupList target)
        {
            // Working copy of the source entries, so matched devices can be removed without
            // changing the source list.
            SBBackupList tempSBBackupList = new SBBackupList();
            for(int i = 0; i < source.m_lstSBAssignTable.Count; i++)
            {
                tempSBBackupList.m_lstSBAssignTable.Add(source.m_lstSBAssignTable[i]);
            }
            for (int i = 0; i < target.m_lstSBAssignTable.Count; i++)
            {
                for (int j = 0; j < tempSBBackupList.m_lstSBAssignTable.Count; j++)
                {
                    if (target.m_lstSBAssignTable[i].m_nDeviceUID == tempSBBackupList.m_lstSBAssignTable[j].m_nDeviceUID)
                    {
                        for (int k = 0; k < tempSBBackupList.m_lstSBAssignTable[j].m_lstCHUID.Count; k++)
                        {
                            if (!target.m_lstSBAssignTable[i].m_lstCHUID.Contains(tempSBBackupList.m_lstSBAssignTable[j].m_lstCHUID[k]))
                            {
                                target.m_lstSBAssignTable[i].m_lstCHUID.Add(tempSBBackupList.m_lstSBAssignTable[j].m_lstCHUID[k]);
                            }
                        }

                        // Once a source device has merged into the first target entry with that
                        // UID, it is removed, so it cannot merge again.
                        tempSBBackupList.m_lstSBAssignTable.RemoveAt(j);
                        break;
                    }
                }
            }

            // Source devices with no target entry become new entries. Their channel list is built
            // fresh, so the target does not share the source's list object.
            for (int i = 0; i < tempSBBackupList.m_lstSBAssignTable.Count; i++)
            {
                SBBackupList.SBAssignTable tempSBAssignTable = new SBBackupList.SBAssignTable();
                tempSBAssignTable.m_nDeviceUID = tempSBBackupList.m_lstSBAssignTable[i].m_nDeviceUID;
                tempSBAssignTable.m_strMACAddress = tempSBBackupList.m_lstSBAssignTable[i].m_strMACAddress;

                for (int j = 0; j < tempSBBackupList.m_lstSBAssignTable[i].m_lstCHUID.Count; j++)
                {
                    tempSBAssignTable.m_lstCHUID.Add(tempSBBackupList.m_lstSBAssignTable[i].m_lstCHUID[j]);
                }
                target.m_lstSBAssignTable.Add(tempSBAssignTable);
            }
        }


        /// <summary>
        /// Removes the listed channels from matching target devices, then drops device entries left
        /// with no channels.
        /// </summary>
        private void RemoveCamera(SBBackupList source, ref SBBackupList target)
        {
            SBBackupList tempSBBackupList = new SBBackupList();
            for (int i = 0; i < source.m_lstSBAssignTable.Count; i++)
            {
                tempSBBackupList.m_lstSBAssignTable.Add(source.m_lstSBAssignTable[i]);
            }
            for (int i = 0; i < target.m_lstSBAssignTable.Count; i++)
            {
                for (int j = 0; j < tempSBBackupList.m_lstSBAssignTable.Count; j++)
                {
                    if (target.m_lstSBAssignTable[i].m_nDeviceUID == tempSBBackupList.m_lstSBAssignTable[j].m_nDeviceUID)
                    {
                        for (int k = 0; k < tempSBBackupList.m_lstSBAssignTable[j].m_lstCHUID.Count; k++)
                        {
                            if (target.m_lstSBAssignTable[i].m_lstCHUID.Contains(tempSBBackupList.m_lstSBAssignTable[j].m_lstCHUID[k]))
                            {
                                target.m_lstSBAssignTable[i].m_lstCHUID.Remove(tempSBBackupList.m_lstSBAssignTable[j].m_lstCHUID[k]);
                            }
                        }

                        // Each source device is applied only to the first target entry with the
                        // same UID.
                        tempSBBackupList.m_lstSBAssignTable.RemoveAt(j);
                        break;
                    }
                }
            }

            // Removes at most one empty entry per pass and repeats until a pass removes none. For
            // A {}, B {4}, C {}, the first pass removes A, the second removes C and the third
            // stops.
            while (true)
            {
                int nCnt = 0;
                nCnt = target.m_lstSBAssignTable.Count;

                if(nCnt == 0)   return;

                for (int i = 0; i < target.m_lstSBAssignTable.Count; i++)
                {
                    if(target.m_lstSBAssignTable[i].m_lstCHUID.Count == 0)
                    {
                        target.m_lstSBAssignTable.RemoveAt(i);
                        break;
                    }
                }

                if(nCnt == target.m_lstSBAssignTable.Count)
                    break;
            }
        }

        /// <summary>
        /// Enables every trigger flag, sets the type to EX and reads the backup path from the
        /// registry. The UID comes from nNextUID, which is only correct after GetScheduleBackupList
        /// has run.
        /// </summary>
        public void AddBackupList(SBBackupList list)
        {
            list.m_bAudioDetect = true;
            list.m_bCont = true;
            list.m_bForceConnect = true;
            list.m_bIV = true;
            list.m_bManually = true;
            list.m_bMotion = true;
            list.m_bSensor = true;
            list.m_bVideoLoss = true;
            list.m_nFileBackupType = (int)FILE_BACKUP_TYPE.EX;  // XMM(XVR Tranking)Type으로만 Backup이 되어지니 Default Value는 EX로 한다.
            list.m_strBackupLocation = CommUtil.GetRegValueEx("ScheduleBackup", "BackupPath");
            list.m_nBackupListUID = nNextUID;

            nNextUID++;
            m_lstBackuplist.Add(list);
            ApplyBackupList();
        }

        public void DeleteList(SBBackupList List)
        {
            // Removes only the first entry with a matching UID; an unknown UID changes nothing.
            for(int i = 0; i < m_lstBackuplist.Count;i++)
            {
                if(m_lstBackuplist[i].m_nBackupListUID == List.m_nBackupListUID)
                {
                    m_lstBackuplist.RemoveAt(i);
                    break;
                }
            }

            // When the last list is removed, RUN is queued so the scheduler reloads its now empty
            // setup.
            if (m_lstBackuplist.Count == 0)
            {
                ApplyScheduleBackup();
            }
            ApplyBackupList();
        }

        public void ApplyBackupList()
        {
            m_XMLSchedule.SaveBackupListXml(m_lstBackuplist);
        }

        /// <summary>
        /// Asks for status. The reply reaches the caller through CallBackFunc.
        /// </summary>
        public void GetBackupStatus(bool isUseDeviceName)
        {
            SBRequest sbRequest = new SBRequest();
            sbRequest.m_nCmdType = SB_CMD_TYPE.GET_STATUS;

            sbRequest.m_nResType = isUseDeviceName ? 1 : 0;

            PushRequestGirl(sbRequest);
        }

        public void ApplyScheduleBackup()
        {
            SBRequest sbRequest = new SBRequest();
            sbRequest.m_nCmdType = SB_CMD_TYPE.RUN;

            PushRequestGirl(sbRequest);
        }

        /// <summary>
        /// Queues GET_STATUS_END for the scheduler.
        /// </summary>
        public void StopBackupStatus()
        {
            SBRequest sbRequest = new SBRequest();
            sbRequest.m_nCmdType = SB_CMD_TYPE.GET_STATUS_END;

            PushRequestGirl(sbRequest);
        }

        /// <summary>
        /// Only GET_STATUS replies are forwarded. Each status entry is copied into a
        /// GET/BACKUP_STATUS_START answer for the caller.
        /// </summary>
        public void CallBackFunc(SBRequest sbReq)
        {
            if (sbReq.m_nCmdType == SB_CMD_TYPE.GET_STATUS)
            {
                RequestObj reqObj = new RequestObj(REQ_TYPE.GET);
                reqObj.m_nSubCommand = SUB_REQ_TYPE.BACKUP_STATUS_START;

                for (int i = 0; i < sbReq.m_SBStatusList.Count; i++)
                {
                    reqObj.m_lstData.Add(sbReq.m_SBStatusList[i]);
                }

                Dele_Response(reqObj);
            }
        }

        /// <summary>
        /// The producer side; the request is sent only once a running worker reaches it.
        /// </summary>
        private void PushRequestGirl(SBRequest SbReq)
        {
            lock (m_objLock)
            {
                m_Queue.Enqueue(SbReq);
            }
        }

        /// <summary>
        /// Polls every 10 ms and sends at most one request per pass, in queue order.
        /// </summary>
        private void SendRequestGirl()
        {
            SBRequest sbReq = null;

            while (true)
            {
                Thread.Sleep(10);

                if (!m_bCanRun)
                {
                    lock (m_objLock)
                    {
                        m_Queue.Clear();
                    }
                    return;
                }

                string strOverWrite = "";
                // Reads the registry on every pass, so a change takes effect without a restart.
                CommUtil.GetRegValue("ScheduleBackup\\IsOverWrite", ref strOverWrite);
                

                // Any of the three spellings of true turns off service management. Null, empty or
                // other values leave it on.
                if ((strOverWrite != null) && ((strOverWrite == "TRUE") || (strOverWrite == "true") || (strOverWrite == "True")))
                {
                    // 이 값이 TRUE일 때는 Scheduler를 직접 다루지 않도록 한다.
                }
                else
                {
                    // If the service is not running, the worker tries to start it and then waits
                    // 10 seconds before going on.
                    if (GetStatusWin32Service(m_strScheduleBackupName) != System.ServiceProcess.ServiceControllerStatus.Running)
                    {
                        StartWin32Service(m_strScheduleBackupName);
                        Thread.Sleep(10000);
                    }
                }

                // While disconnected, no request is sent. Each pass retries the connection and
                // waits 5 seconds, and queued requests keep waiting.
                if (!m_Connection.IsConnected)
                {
                    m_Connection.Connect(strIP, nPortNumber);
                    Thread.Sleep(5000);
                    continue;
                }

                // The lock is held during the send, so PushRequestGirl blocks until the send
                // returns.
                lock (m_objLock)
                {
                    if (m_Queue.Count > 0)
                    {
                        sbReq = m_Queue.Dequeue();

                        m_Connection.Request_ConfMan(sbReq);
                    }
                }

                sbReq = null;
            }
        }

        /// <summary>
        /// Any failure, such as a missing service, is reported as Stopped, which leads the worker
        /// to try StartWin32Service.
        /// </summary>
        public static System.ServiceProcess.ServiceControllerStatus GetStatusWin32Service(string strServiceName)
        {
            System.ServiceProcess.ServiceController svcCtrl = null;

            try
            {
                svcCtrl = new System.ServiceProcess.ServiceController(strServiceName);
                System.ServiceProcess.ServiceControllerStatus retval = svcCtrl.Status;
                svcCtrl.Dispose();
                return retval;
            }
            catch (System.Exception)
            {
                if (svcCtrl != null)
                    svcCtrl.Dispose();
                return System.ServiceProcess.ServiceControllerStatus.Stopped;
            }
        }

        /// <summary>
        /// Starts the service only if it is Stopped or StopPending, then polls up to ten times at
        /// 200 ms intervals, about 2 seconds. After the loop nTimeOut is 10, so the check at the
        /// end returns true whether or not Running was seen. It returns false only on an exception.
        /// </summary>
        public static bool StartWin32Service(string strServiceName)
        {
            System.ServiceProcess.ServiceController svcCtrl = new System.ServiceProcess.ServiceController(strServiceName);

            int nTimeOut = 0;

            try
            {
                if (svcCtrl.Status.Equals(System.ServiceProcess.ServiceControllerStatus.Stopped) || svcCtrl.Status.Equals(System.ServiceProcess.ServiceControllerStatus.StopPending))
                {
                    svcCtrl.Start();
                    while (nTimeOut < 10)
                    {
                        // status is chaged to Running.
                        if (svcCtrl.Status.Equals(System.ServiceProcess.ServiceControllerStatus.Running))
                        {
                            svcCtrl.Dispose();
                            return true;
                        }

                        // wait for 1/5 second.
                        Thread.Sleep(200);
                        svcCtrl.Refresh();

                        // increase loop count and check again.
                        nTimeOut++;
                    }
                }
                else
                {
                    return true;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            finally
            {
                // Runs on every exit path, including the early returns inside the try.
                svcCtrl.Close();
                svcCtrl.Dispose();
            }

            if (nTimeOut <= 10)
                return true;
            return false;
        }
    }
}
