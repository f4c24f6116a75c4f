using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;

using Microsoft.Win32;


using LogLib;
using XmlLib;
using CommonLib;
using CommonLib.Channels;
using CommonLib.IManager;
using DataCenterLib;

using ConvertLib;

using DllTranscoderWrapper;
using DllDasherWrapper;
using CommonLib.Control;
using VIDEO_PROFILE_FLAG = CommonLib.ENTITY_CAPABILITY;

namespace DllSystemMan
{
    public partial class SystemMan : BaseMan
    {
        /// <summary>
        /// Sends a single KeyInfo for the component and returns whatever RequestEx returns for the
        /// LICENSE manager.
        /// </summary>
        private int UpdateDeviceLicense(BaseComponent component, bool activation)
        {
            // 장비 Activation Key 요청
            License license = new License();
            license.Uuid = component.Uuid;

            License.KeyInfo key = new License.KeyInfo();
            key.strProductName = component.NetInfo.m_strModelName;
            // A component without a LICENSE_KEY temp parameter is sent with an empty license ID
            // rather than skipped.
            key.strLicenseID = ((component.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.LICENSE_KEY)) ?
                component.m_lstTempParam[TEMP_PARAM_KEY.LICENSE_KEY] : "");
            key.bActivation = activation;
            key.strSeverName = component.Name;

            license.lstKeyInfo.Add(key);

            LogManager.OutputDebugString(1, this, string.Format("UpdateDeviceLicense : UID[{0}] ProductName[{1}] LicenseID[{2}] Activate[{3}] ServerName[{4}]",
                license.Uuid, key.strProductName, key.strLicenseID, key.bActivation, key.strSeverName));

            RequestObj reqobj = new RequestObj(REQ_TYPE.REQ_SET_LICENSE);
            reqobj.m_lstData.Add(license);
            reqobj.m_nSeqID = GetNextSeqID();
            return RequestEx(ref reqobj, MAN_TYPE.LICENSE);
        }

        private enum RECV_DATA_TYPE
        {
            NONE = 0,
            RESPONSE = 1,
            EVENT = 2
        }
        /// <summary>
        /// A received response or event, kept as what Copy returns rather than as the object passed
        /// in.
        /// </summary>
        private class RecvData
        {
            public RECV_DATA_TYPE m_nType;
            public object m_Data;

            public RecvData(RECV_DATA_TYPE type, object data)
            {
                m_nType = type;

                // NONE leaves m_Data null. Data whose type does not match the given kind throws
                // InvalidCastException here.
                switch (type)
                {
                    case RECV_DATA_TYPE.EVENT:
                        m_Data = ((EventObj)data).Copy();
                        break;
                    case RECV_DATA_TYPE.RESPONSE:
                        m_Data = ((RequestObj)data).Copy();
                        break;
                }
            }
        }

        #region PTZ
        private void StartPtzControl(Guid uuid)
        {
            m_hashPtzStartCamera.Add(uuid);
        }
        private void StopPtzControl(Guid uuid)
        {
            m_hashPtzStartCamera.Remove(uuid);
        }
        private bool IsPtzControl(Guid uuid)
        {
            return m_hashPtzStartCamera.Contains(uuid);
        }
        #endregion

        /// <summary>
        /// 녹화서버 여부
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        private bool IsRecordingServer(BaseUnit channel)
        {
            // The cast to Recorder is reached only after ChannelType is RECORDER, so this test
            // must stay before the cast.
            if (channel != null &&
                channel.ChannelType == CHANNEL_TYPE.RECORDER &&
                ((Recorder)channel).RecorderType == RECORDER_TYPE.RECORDER)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fills the HIGH, LOW, RECORD and ANALYSIS slots of m_lstProfile. A slot is reselected
        /// when it is missing or 0, names a profile absent from the camera's list, or names a
        /// profile flagged DEFAULT. bChanged is true if any slot was rewritten.
        /// </summary>
        private void SetDefaultVideoProfile(ref CameraEx cameraChannel, out bool bChanged)
        {
            bChanged = false;

            if (cameraChannel.GetProfileCount() == 0)
            {
                bChanged = false;
            }

            // With an empty list nothing is touched and bChanged stays false.
            List<VideoProfileInfo> lstProfile = cameraChannel.GetAllVideoProfileInfos();

            if (lstProfile.Count > 0)
            {
                // HIGH choice order: the first non-DEFAULT H264 or MJPEG profile in list order,
                // then the active profile, then 1.
                if(cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.HIGH_PROFILE) == false || cameraChannel.m_lstProfile[PROFILE_TYPE.HIGH_PROFILE] == 0)
                {
                    bChanged = true;

                    // 고화질 프로파일 설정 없거나, 설정한 프로파일이 없을 때 (첫번째 온라인 시 or 카메라 변경 시...)
                    // 기본이 아닌 프로파일 중 H264 또는 MJPEG 프로파일이 있으면 고화질 설정
                    // 이 것도 없으면, 활성화된 프로파일 설정
                    // 이 것도 없으면, 프로파일 1 설정

                    UInt32 nHighProfileIndex = 0;
                    // 0 marks "none found", so a profile numbered 0 can never be chosen here.
                    foreach (VideoProfileInfo info in lstProfile)
                    {
                        if ((info.Capability & VIDEO_PROFILE_FLAG.DEFAULT) != VIDEO_PROFILE_FLAG.DEFAULT)
                        {
                            if (info.m_nVideoCodec == CODEC_TYPE.CODEC_H264 ||
                                info.m_nVideoCodec == CODEC_TYPE.CODEC_MJPEG)
                            {
                                nHighProfileIndex = info.m_nProfile;
                                break;
                            }
                        }
                    }

                    // Values are stored as ushort, so a profile number above 65535 is truncated.
                    // For example, 65537 becomes 1.
                    if (nHighProfileIndex != 0)
                    {
                        if (cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.HIGH_PROFILE))
                        {
                            cameraChannel.m_lstProfile[PROFILE_TYPE.HIGH_PROFILE] = (ushort)nHighProfileIndex;
                        }
                        else
                        {
                            cameraChannel.m_lstProfile.Add(PROFILE_TYPE.HIGH_PROFILE, (ushort)nHighProfileIndex);
                        }
                    }
                    else
                    {
                        // The active profile is taken even if it is flagged DEFAULT.
                        VideoProfileInfo activeInfo = cameraChannel.GetActivateVideoProfileInfo();
                        if (activeInfo != null)
                        {
                            if (cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.HIGH_PROFILE))
                            {
                                cameraChannel.m_lstProfile[PROFILE_TYPE.HIGH_PROFILE] = (ushort)activeInfo.m_nProfile;
                            }
                            else
                            {
                                cameraChannel.m_lstProfile.Add(PROFILE_TYPE.HIGH_PROFILE, (ushort)activeInfo.m_nProfile);
                            }
                        }
                        else if (cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.HIGH_PROFILE))
                        {
                            cameraChannel.m_lstProfile[PROFILE_TYPE.HIGH_PROFILE] = 1;
                        }
                        else
                        {
                            cameraChannel.m_lstProfile.Add(PROFILE_TYPE.HIGH_PROFILE, 1);
                        }
                    }
                }
                else
                {
                    // A slot is kept only when its profile exists in the list and is not DEFAULT.
                    // Otherwise the same selection as above runs again.
                    int nHighProfile = cameraChannel.m_lstProfile[PROFILE_TYPE.HIGH_PROFILE];

                    VideoProfileInfo high_info = lstProfile.Find(delegate(VideoProfileInfo video)
                    {
                        return video.m_nProfile == nHighProfile;
                    });

                    if(high_info == null || ((high_info.Capability & VIDEO_PROFILE_FLAG.DEFAULT) == VIDEO_PROFILE_FLAG.DEFAULT))
                    {
                        bChanged = true;

                        // 기본 프로파일 일 때 (또는 선택된 프로파일이 없을때)

                        UInt32 nHighProfileIndex = 0;
                        foreach (VideoProfileInfo info in lstProfile)
                        {
                            if ((info.Capability & VIDEO_PROFILE_FLAG.DEFAULT) != VIDEO_PROFILE_FLAG.DEFAULT)
                            {
                                if (info.m_nVideoCodec == CODEC_TYPE.CODEC_H264 ||
                                    info.m_nVideoCodec == CODEC_TYPE.CODEC_MJPEG)
                                {
                                    nHighProfileIndex = info.m_nProfile;
                                    break;
                                }
                            }
                        }

                        if (nHighProfileIndex != 0)
                        {
                            if (cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.HIGH_PROFILE))
                            {
                                cameraChannel.m_lstProfile[PROFILE_TYPE.HIGH_PROFILE] = (ushort)nHighProfileIndex;
                            }
                            else
                            {
                                cameraChannel.m_lstProfile.Add(PROFILE_TYPE.HIGH_PROFILE, (ushort)nHighProfileIndex);
                            }
                        }
                        else
                        {
                            VideoProfileInfo activeInfo = cameraChannel.GetActivateVideoProfileInfo();
                            if (activeInfo != null)
                            {
                                if (cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.HIGH_PROFILE))
                                {
                                    cameraChannel.m_lstProfile[PROFILE_TYPE.HIGH_PROFILE] = (ushort)activeInfo.m_nProfile;
                                }
                                else
                                {
                                    cameraChannel.m_lstProfile.Add(PROFILE_TYPE.HIGH_PROFILE, (ushort)activeInfo.m_nProfile);
                                }
                            }
                            else if (cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.HIGH_PROFILE))
                            {
                                cameraChannel.m_lstProfile[PROFILE_TYPE.HIGH_PROFILE] = 1;
                            }
                            else
                            {
                                cameraChannel.m_lstProfile.Add(PROFILE_TYPE.HIGH_PROFILE, 1);
                            }
                        }
                    }
                }

                // LOW always falls back to profile 1, whatever its codec or flags.
                if (cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.LOW_PROFILE) == false || cameraChannel.m_lstProfile[PROFILE_TYPE.LOW_PROFILE] == 0)
                {
                    bChanged = true;

                    // 저화질 프로파일 설정 없거나, 설정한 프로파일이 없을 때 (첫번째 온라인 시 or 카메라 변경 시...)

                    // 무조건 설정
                    if (cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.LOW_PROFILE))
                    {
                        cameraChannel.m_lstProfile[PROFILE_TYPE.LOW_PROFILE] = 1;
                    }
                    else
                    {
                        cameraChannel.m_lstProfile.Add(PROFILE_TYPE.LOW_PROFILE, 1);
                    }
                }
                else
                {
                    int nLowProfile = cameraChannel.m_lstProfile[PROFILE_TYPE.LOW_PROFILE];

                    VideoProfileInfo low_info = lstProfile.Find(delegate(VideoProfileInfo video)
                    {
                        return video.m_nProfile == nLowProfile;
                    });

                    if (low_info == null || ((low_info.Capability & VIDEO_PROFILE_FLAG.DEFAULT) == VIDEO_PROFILE_FLAG.DEFAULT))
                    {
                        bChanged = true;

                        // 기본 프로파일 일 때

                        // 무조건 설정
                        if (cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.LOW_PROFILE))
                        {
                            cameraChannel.m_lstProfile[PROFILE_TYPE.LOW_PROFILE] = 1;
                        }
                        else
                        {
                            cameraChannel.m_lstProfile.Add(PROFILE_TYPE.LOW_PROFILE, 1);
                        }
                    }
                }

                // RECORD choice order: the first non-DEFAULT profile with BANDWIDTH_RATIO_CONTROL,
                // then 1. The active profile is not consulted.
                if (cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.RECORD_PROFILE) == false || cameraChannel.m_lstProfile[PROFILE_TYPE.RECORD_PROFILE] == 0)
                {
                    bChanged = true;

                    // 녹화 프로파일 설정 없거나, 설정한 프로파일이 없을 때 (첫번째 온라인 시 or 카메라 변경 시...)
                    // 비율 대역폭 제어 기능이 있는지 확인하여, 있으면 해당 값 설정
                    // 이 것도 없으면, 프로파일 1 설정

                    UInt32 nRecProfileIndex = 0;
                    foreach (VideoProfileInfo info in lstProfile)
                    {
                        if ((info.Capability & VIDEO_PROFILE_FLAG.DEFAULT) != VIDEO_PROFILE_FLAG.DEFAULT)
                        {
                            if ((info.Capability & VIDEO_PROFILE_FLAG.BANDWIDTH_RATIO_CONTROL) == VIDEO_PROFILE_FLAG.BANDWIDTH_RATIO_CONTROL)
                            {
                                nRecProfileIndex = info.m_nProfile;
                                break;
                            }
                        }
                    }

                    if (nRecProfileIndex != 0)
                    {
                        if (cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.RECORD_PROFILE))
                        {
                            cameraChannel.m_lstProfile[PROFILE_TYPE.RECORD_PROFILE] = (ushort)nRecProfileIndex;
                        }
                        else
                        {
                            cameraChannel.m_lstProfile.Add(PROFILE_TYPE.RECORD_PROFILE, (ushort)nRecProfileIndex);
                        }
                    }
                    else if (cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.RECORD_PROFILE))
                    {
                        cameraChannel.m_lstProfile[PROFILE_TYPE.RECORD_PROFILE] = 1;
                    }
                    else
                    {
                        cameraChannel.m_lstProfile.Add(PROFILE_TYPE.RECORD_PROFILE, 1);
                    }
                }
                else
                {
                    int nRecProfile = cameraChannel.m_lstProfile[PROFILE_TYPE.RECORD_PROFILE];

                    VideoProfileInfo rec_info = lstProfile.Find(delegate(VideoProfileInfo video)
                    {
                        return video.m_nProfile == nRecProfile;
                    });

                    if (rec_info == null || ((rec_info.Capability & VIDEO_PROFILE_FLAG.DEFAULT) == VIDEO_PROFILE_FLAG.DEFAULT))
                    {
                        bChanged = true;

                        // 기본 프로파일 일 때 (또는 선택된 프로파일이 없을때)

                        UInt32 nRecProfileIndex = 0;
                        foreach (VideoProfileInfo info in lstProfile)
                        {
                            if ((info.Capability & VIDEO_PROFILE_FLAG.DEFAULT) != VIDEO_PROFILE_FLAG.DEFAULT)
                            {
                                if ((info.Capability & VIDEO_PROFILE_FLAG.BANDWIDTH_RATIO_CONTROL) == VIDEO_PROFILE_FLAG.BANDWIDTH_RATIO_CONTROL)
                                {
                                    nRecProfileIndex = info.m_nProfile;
                                    break;
                                }
                            }
                        }

                        if (nRecProfileIndex != 0)
                        {
                            if (cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.RECORD_PROFILE))
                            {
                                cameraChannel.m_lstProfile[PROFILE_TYPE.RECORD_PROFILE] = (ushort)nRecProfileIndex;
                            }
                            else
                            {
                                cameraChannel.m_lstProfile.Add(PROFILE_TYPE.RECORD_PROFILE, (ushort)nRecProfileIndex);
                            }
                        }
                        else if (cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.RECORD_PROFILE))
                        {
                            cameraChannel.m_lstProfile[PROFILE_TYPE.RECORD_PROFILE] = 1;
                        }
                        else
                        {
                            cameraChannel.m_lstProfile.Add(PROFILE_TYPE.RECORD_PROFILE, 1);
                        }
                    }
                }

                // ANALYSIS always takes GetLastProfileIndex, without checking that profile's
                // flags.
                if (cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.ANALYSIS_PROFILE) == false || cameraChannel.m_lstProfile[PROFILE_TYPE.ANALYSIS_PROFILE] == 0)
                {
                    bChanged = true;

                    // 분석 프로파일 설정 없거나, 설정한 프로파일이 없을 때 (첫번째 온라인 시 or 카메라 변경 시...)

                    // 무조건 마지막 프로파일 설정
                    if (cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.ANALYSIS_PROFILE))
                    {
                        cameraChannel.m_lstProfile[PROFILE_TYPE.ANALYSIS_PROFILE] = (ushort)cameraChannel.GetLastProfileIndex();
                    }
                    else
                    {
                        cameraChannel.m_lstProfile.Add(PROFILE_TYPE.ANALYSIS_PROFILE, (ushort)cameraChannel.GetLastProfileIndex());
                    }
                }
                else
                {
                    // 분석 프로파일 설정 있을 때

                    int nProfile = cameraChannel.m_lstProfile[PROFILE_TYPE.ANALYSIS_PROFILE];

                    VideoProfileInfo info = lstProfile.Find(delegate(VideoProfileInfo video)
                    {
                        return video.m_nProfile == nProfile;
                    });

                    if(info == null || ((info.Capability & VIDEO_PROFILE_FLAG.DEFAULT) == VIDEO_PROFILE_FLAG.DEFAULT))
                    {
                        // 기본 프로파일 일 때
                        bChanged = true;

                        // 무조건 마지막 프로파일 설정
                        if (cameraChannel.m_lstProfile.ContainsKey(PROFILE_TYPE.ANALYSIS_PROFILE))
                        {
                            cameraChannel.m_lstProfile[PROFILE_TYPE.ANALYSIS_PROFILE] = (ushort)cameraChannel.GetLastProfileIndex();
                        }
                        else
                        {
                            cameraChannel.m_lstProfile.Add(PROFILE_TYPE.ANALYSIS_PROFILE, (ushort)cameraChannel.GetLastProfileIndex());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites the Listen port of CGI_webserver.conf and restarts the service when
        /// bForceRestart is set or the ports differ.
        /// </summary>
        private void CheckWebServerHTTPPort(bool bForceRestart)
        {
            string conf_name = "CGI_webserver.conf";
            int nServerHttpPort = GetHTTPPort(conf_name);
            // 4512 is the fallback passed when HttpPort is not configured.
            int nConfigHttpPort = SystemConfig.GetValue("HttpPort", 4512);

            // A conf file that cannot be read yields -1, which never equals a valid port, so it
            // too triggers a rewrite and restart.
            if (bForceRestart || nServerHttpPort != nConfigHttpPort)
            {
                LogManager.OutputDebugString(1, this, string.Format("[INFO] HttpPort config({0}) != Apache config({1}) ForceRestart({2})", 
                    nConfigHttpPort, nServerHttpPort, bForceRestart));
                SetHTTPPort(nConfigHttpPort, conf_name);

                // Stop must come first. StartWin32Service leaves a running service alone and
                // returns 1, so the new port would not be picked up.
                StopWin32Service("CGI_webserver");
                StartWin32Service("CGI_webserver");
            }
            else
            {
                LogManager.OutputDebugString(1, this, string.Format("[INFO] HttpPort config == Apache config : {0} ForceRestart({1})",
                    nConfigHttpPort, bForceRestart));
            }
        }

        #region 동적 아파치 포트 수정.
        /// <summary>
        /// ConfName에 설정되어 있는 http포트를 읽어온다.
        /// </summary>
        /// <param name="ConfName"></param>
        /// <returns></returns>
        public static int GetHTTPPort(string ConfName)
        {
            string strApachPath = GetApachPath();
            strApachPath = strApachPath + "\\conf\\" + ConfName;

            return GetHTTPPortFile(strApachPath);
        }

        /// <summary>
        /// 선택된 파일에서 http포트 읽어오기.
        /// </summary>
        /// <param name="path">파일명 full path(expl : c:\test.conf)</param>
        /// <returns>포트 숫자, 오류나면 -1</returns>
        private static int GetHTTPPortFile(string path)
        {
            try
            {
                string strText = System.IO.File.ReadAllText(path);
                // Only a Listen line preceded by CRLF matches. A Listen on the first line, or a
                // file with LF-only line endings, gives no match.
                System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(strText, "\\r\\nListen \\d*");

                // For example, "\r\nListen 4512" becomes " 4512", and Convert accepts the leading
                // space, giving 4512. No match leaves "", which throws FormatException and returns
                // -1.
                string strPort = match.Value.Replace("\r\nListen", "");
                return Convert.ToInt32(strPort);
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString("[EXCEPTION] SystemMan.GetHTTPPortFile : " + ex.Message, SUB_LOG_TYPE.EXCEPTION);
            }

            return -1;
        }

        /// <summary>
        /// 아파치 서버 루트 읽어오기.
        /// </summary>
        /// <returns></returns>
        private static string GetApachPath()
        {
            try
            {
                // Any failure, a missing key included, is logged and turned into an empty string.
                // The conf path built from it then starts with "\conf\".
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Apache Software Foundation\\Apache\\2.2.17"))
                {
                    return (string)key.GetValue("ServerRoot");
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString("[EXCEPTION] SystemMan.GetApachPath : " + ex.Message, SUB_LOG_TYPE.EXCEPTION);
                return "";
            }
        }

        public static bool SetHTTPPort(int port, string ConfName)
        {
            string strApachPath = GetApachPath();
            strApachPath = strApachPath + "\\conf\\" + ConfName;

            return SetHTTPPortFile(strApachPath, port);
        }

        private static bool SetHTTPPortFile(string path, int port)
        {
            try
            {
                string strText = System.IO.File.ReadAllText(path);
                // Every CRLF-preceded Listen line is rewritten to the same port, while
                // GetHTTPPortFile reads only the first. The file is rewritten even when nothing
                // matched.
                strText = System.Text.RegularExpressions.Regex.Replace(strText, "\\r\\nListen \\d*", "\r\nListen " + port);

                System.IO.File.WriteAllText(path, strText);

                return true;
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString("[EXCEPTION] SystemMan.SetHTTPPortFile : " + ex.Message, SUB_LOG_TYPE.EXCEPTION);
            }

            return false;
        }
        #endregion

        #region 서비스 작동/정지
        /// <summary>
        /// Backslashes are doubled before quotes are escaped. Reversing the order would double the
        /// backslash added for each quote. For example, a'b becomes a\'b.
        /// </summary>
        private static string EscapeWqlString(string value)
        {
            if (value == null)
                return null;

            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        public static bool StopWin32Service(string strServiceName)
        {
            try
            {
                LogManager.OutputDebugString(string.Format("[INFO] SystemMan.StopWin32Service({0})", strServiceName));
                string sObjPath = "Win32_Service.Name='" + strServiceName + "'";
                ManagementPath path = new ManagementPath(sObjPath);
                // Stop and start each wait up to 90 seconds.
                TimeSpan timeout = new TimeSpan(0, 0, 90);

                if (path != null)
                {
                    using (System.ServiceProcess.ServiceController sc = new System.ServiceProcess.ServiceController())
                    {
                        sc.ServiceName = strServiceName;

                        // Every non-Stopped state is sent Stop. A service already Stopped returns
                        // true without being touched.
                        switch (sc.Status)
                        {
                            case System.ServiceProcess.ServiceControllerStatus.Running:
                            case System.ServiceProcess.ServiceControllerStatus.StartPending:
                            case System.ServiceProcess.ServiceControllerStatus.StopPending:
                            case System.ServiceProcess.ServiceControllerStatus.ContinuePending:
                            case System.ServiceProcess.ServiceControllerStatus.PausePending:
                            case System.ServiceProcess.ServiceControllerStatus.Paused:
                                sc.Stop();
                                // WaitForStatus throws System.ServiceProcess.TimeoutException when
                                // the wait runs out, which leads to the kill path below.
                                sc.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped, timeout);

                                if (sc.Status != System.ServiceProcess.ServiceControllerStatus.Stopped)
                                    throw new System.ServiceProcess.TimeoutException();
                                break;
                            case System.ServiceProcess.ServiceControllerStatus.Stopped:
                            default:
                                break;
                        }
                    }
                }
            }
            catch (System.ServiceProcess.TimeoutException ex)
            {
                LogManager.OutputDebugString(string.Format("[EXCEPTION] TimeoutException SystemMan.StopWin32Service({0})  : {1}",
                    strServiceName, ex.Message));

                // On a timeout the service's executable is killed by image name, and the stop
                // still counts as done.
                string sObjNewPath = "SELECT PathName FROM Win32_Service WHERE Name='" + EscapeWqlString(strServiceName) + "'";
                ManagementObjectSearcher searcher1 = new ManagementObjectSearcher(sObjNewPath);
                ManagementObjectCollection collection1 = searcher1.Get();
                foreach (ManagementObject item in collection1)
                {
                    string strPathName = (string)item["PathName"];
                    KillWin32Process(strPathName);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(string.Format("[EXCEPTION] Exception SystemMan.StopWin32Service({0}) : {1}",
                    strServiceName, ex.Message));

                // Any other failure also kills the executable by name, but returns false.
                string sObjNewPath = "SELECT PathName FROM Win32_Service WHERE Name='" + EscapeWqlString(strServiceName) + "'";
                ManagementObjectSearcher searcher1 = new ManagementObjectSearcher(sObjNewPath);
                ManagementObjectCollection collection1 = searcher1.Get();
                foreach (ManagementObject item in collection1)
                {
                    string strPathName = (string)item["PathName"];
                    KillWin32Process(strPathName);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns 1 if already running or starting, and 0 after a start or a stop-then-start. It
        /// returns -1 on a timeout, an unhandled status or an error. When the cause is a
        /// Win32Exception, it returns that exception's native error code.
        /// </summary>
        public static int StartWin32Service(string strServiceName)
        {
            try
            {
                LogManager.OutputDebugString(string.Format("[INFO] SystemMan.StartWin32Service({0})", strServiceName));
                string sObjPath = "Win32_Service.Name='" + strServiceName + "'";
                ManagementPath path = new ManagementPath(sObjPath);
                TimeSpan timeout = new TimeSpan(0, 0, 90);

                if (path != null)
                {
                    using (System.ServiceProcess.ServiceController sc = new System.ServiceProcess.ServiceController())
                    {
                        sc.ServiceName = strServiceName;

                        switch (sc.Status)
                        {
                            case System.ServiceProcess.ServiceControllerStatus.Running:
                            case System.ServiceProcess.ServiceControllerStatus.StartPending:
                                return 1;
                            case System.ServiceProcess.ServiceControllerStatus.Stopped:
                                sc.Start();
                                sc.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running, timeout);
                                return 0;
                            // Pending and paused states are stopped before starting, since Start
                            // is only issued from Stopped.
                            case System.ServiceProcess.ServiceControllerStatus.StopPending:
                            case System.ServiceProcess.ServiceControllerStatus.ContinuePending:
                            case System.ServiceProcess.ServiceControllerStatus.PausePending:
                            case System.ServiceProcess.ServiceControllerStatus.Paused:
                                sc.Stop();
                                sc.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped, timeout);
                                sc.Start();
                                sc.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running, timeout);
                                return 0;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (System.ServiceProcess.TimeoutException)
            {
                // This includes a start that does not reach Running within the 90 seconds.
                return -1;
            }
            catch (Exception ex)
            {
                if (ex.InnerException is System.ComponentModel.Win32Exception)
                {
                    System.ComponentModel.Win32Exception wex = ex.InnerException as System.ComponentModel.Win32Exception;
                    return wex.NativeErrorCode;
                }
                else
                {
                    return -1;
                }
            }
            return -1;
        }

        /// <summary>
        /// 프로세스 강제 종료 시킴
        /// </summary>
        /// <param name="strPathName">프로세스 Imagepath가 명시된 String</param>
        /// <remarks>Imagepath를 제공하면, 프로세스 이름을 분석해서 이름과 같은 프로스세 강제 종료
        /// Imagepath에서 ~~.exe 에서 ~~만 프로세스 이름으로 간주함</remarks>
        /// <returns>항상 true</returns>
        public static bool KillWin32Process(string strPathName)
        {
            string strImageName = null;
            string strProcessName = null;
            try
            {
                // For example, "C:\svc\httpd.exe" with quotes gives httpd.exe" here, then httpd
                // below. A path without a backslash is used whole.
                strImageName = strPathName.Substring(strPathName.LastIndexOf(@"\") + 1);
                // A name without a dot makes Substring throw. That is logged and nothing is
                // killed.
                strProcessName = strImageName.Substring(0, strImageName.LastIndexOf("."));

                // Kills every process with that name, not only the one the service started.
                Process[] sProcs = Process.GetProcessesByName(strProcessName);
                foreach (Process proc in sProcs)
                {
                    proc.Kill();
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(string.Format("[EXCEPTION] SystemControl.KillWin32Process({0}) :  {1}",
                    strProcessName, ex.Message));
            }
            // Failures are only logged, so callers cannot tell whether anything was killed.
            return true;
        }
        #endregion
    }
}
