/*
 * Keeps a HASP licence session open for one feature and reports its state to the owning IBaseMan.
 * The constructor logs in and arms an eight-hour timer. On most ticks the callback reads the key's
 * read-write file to keep the session alive; on every third tick it logs in again. After every
 * tick it sends a LicenseChanged event carrying the same License record that GetLicenseInfo builds
 * on demand. Dispose stops the timer, logs out and frees the timer, and the finalizer calls
 * Dispose.
 */
using System;

using System.Threading;
using System.Xml;

using CommonLib;
using CommonLib.IManager;
using Aladdin.HASP;

using CommonLib.Control;

namespace DllSystemMan
{
    class LicenseManager : IDisposable
    {
        /// <summary>
        /// Number of maintain ticks before a re-login tick. With 2, the counter runs 0→1
        /// (maintain), 1→2 (maintain), then 2 triggers a re-login and resets to 0, so re-login
        /// happens on every third tick.
        /// </summary>
        const int MAX_LICENSE_CHECK_COUNT = 2;
        /// <summary>
        /// 8 × 3600 × 1000 = 28,800,000 ms, used as both the first due time and the period. With
        /// the counter, a re-login comes every 24 hours.
        /// </summary>
        const int LICENSE_CHECK_PERIOD_MS = (8 * 3600 * 1000);

        private LICENSE_FEATURE_ID m_featureID;
        private Timer m_LicenseCheckTimer;
        private IBaseMan m_ISysMan;
        private Hasp m_Hasp;

        /// <summary>
        /// Result of the latest Login or MaintainSession. Once false, maintain ticks skip the file
        /// read, so only a re-login tick can set it true again.
        /// </summary>
        private bool m_bLicenseActivation;
        /// <summary>
        /// Counts ticks since the timer started or the last re-login, and ranges from 0 to
        /// MAX_LICENSE_CHECK_COUNT.
        /// </summary>
        private int m_nLicenseCheckCnt;

        private string m_strServerName = "";
        private string m_strProductName = "";
        private Guid m_MgUuid = Guid.Empty;


        /// <summary>
        /// Fields are assigned before Login because Login reads m_featureID. The timer is created
        /// before StartLicenseCheckTimer calls Change on it. No event is sent here; the first
        /// notification comes with the first tick.
        /// </summary>
        public LicenseManager(IBaseMan ISysMan, LICENSE_FEATURE_ID featureNumber, string serverName, Guid mgUuid)
        {
            
            m_strServerName = serverName;
            m_strProductName = featureNumber.ToString();
            m_MgUuid = mgUuid;
            
            m_ISysMan = ISysMan;
            m_featureID = featureNumber;
            
            m_LicenseCheckTimer = new Timer(new TimerCallback(LicenseCheckTimerHandler));
            
            m_bLicenseActivation = Login();
            StartLicenseCheckTimer();
        }

        /// <summary>
        /// Calls Dispose when the object is collected, so the HASP session is logged out even if
        /// the owner never disposed it explicitly.
        /// </summary>
        ~LicenseManager()
        {
            Dispose();
        }

        /// <summary>
        /// Changes only the name, product text and Uuid reported in later License records.
        /// m_featureID and the open HASP session stay as they were.
        /// </summary>
        public void ResetServerInfo(LICENSE_FEATURE_ID featureNumber, string serverName, Guid mgUuid)
        {
            m_strServerName = serverName;
            m_strProductName = featureNumber.ToString();
            m_MgUuid = mgUuid;
        }

        /// <summary>
        /// The timer is stopped before Logout so no further tick is scheduled while the Hasp object
        /// is being disposed.
        /// </summary>
        public void Dispose()
        {
            StopLicenseCheckTimer();
            
            Logout();

            if (m_LicenseCheckTimer != null)
            {
                m_LicenseCheckTimer.Dispose();
                m_LicenseCheckTimer = null;
            }

        }

        /// <summary>
        /// Asks the Hasp object for its live login state, unlike m_bLicenseActivation, which holds
        /// the last result of Login or the file read.
        /// </summary>
        public bool IsActivation()
        {
            if (m_Hasp != null && m_Hasp.IsLoggedIn())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The activation flag comes from the cached field, while the licence ID is read from the
        /// key session at call time.
        /// </summary>
        public License GetLicenseInfo()
        {
            License lc = new License();
            lc.Uuid = m_MgUuid;

            License.KeyInfo key = new License.KeyInfo();
            lc.lstKeyInfo.Add(key);

            key.bActivation = m_bLicenseActivation;
            key.strSeverName = m_strServerName;
            key.strProductName = m_strProductName;
            key.strLicenseID = GetLicenseID();

            return lc;

        }

        /// <summary>
        /// Builds the same one-key record as GetLicenseInfo, wraps it in a LicenseChanged event and
        /// passes it to m_ISysMan.OnEvent on the timer thread.
        /// </summary>
        private void NotifyLicenseUpdate()
        {
            EventObj ev = new EventObj(EVENT_TYPE.LicenseChanged);
            
            License lc = new License();
            lc.Uuid = m_MgUuid;

            License.KeyInfo key = new License.KeyInfo();
            lc.lstKeyInfo.Add(key);

            key.bActivation = m_bLicenseActivation;
            key.strSeverName = m_strServerName;
            key.strProductName = m_strProductName;
            key.strLicenseID = GetLicenseID();

            ev.m_lstData.Add(lc);
            
            m_ISysMan.OnEvent(ev);
        }

        private bool Login()
        {
            bool bRet = false;

            // Discards any previous Hasp object first so each login starts from a fresh session
            // object.
            Logout();

            try
            {
                // The feature enum value is cast to int to select the HASP feature to log in to.
                HaspFeature tempHaspFeture = HaspFeature.FromFeature((int)m_featureID);

                m_Hasp = new Hasp(tempHaspFeture);

                string strMsg = string.Format("[LicenseManager] featureNumber = {0}, tempHaspFeture = {1}", m_featureID, tempHaspFeture.FeatureId);
                LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, strMsg);

                if (m_Hasp != null)
                {
                    LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] Login..");
                    HaspStatus Status = m_Hasp.Login(VendorCode.CodeToString);

                    if (Status != HaspStatus.StatusOk)
                    {
                        LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] Fail to login. Hasp ErrorCode = " + Status);
                    }
                    else
                    {
                        LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] login successfully.");                        
                        bRet = true;                       
                    }
                }
                else
                {
                    LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] Fail to Initialize HASP");
                }
                
            }
            catch (DllBrokenException ex)
            {
                LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] Fail to login. HASP Exception Code = " + ex.Message);
            }
            catch (Exception ex)
            {
                LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] Fail to login. Exception Code = " + ex.Message);
            }

            // Overwrites bRet with the live state, so the exception paths return false unless
            // m_Hasp is still logged in.
            bRet = m_Hasp != null && m_Hasp.IsLoggedIn();

            return bRet;
        }

        /// <summary>
        /// Logs out only if logged in, but disposes and nulls m_Hasp in either case. If an
        /// exception is thrown before the null assignment, m_Hasp keeps its old reference.
        /// </summary>
        private void Logout()
        {
            if (m_Hasp != null)
            {
                try
                {
                    bool bLoggedIn = m_Hasp.IsLoggedIn();

                    LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, string.Format("[LicenseManager] Current Login status check. IsLoggedIn({0})", bLoggedIn));

                    if (bLoggedIn == true)
                    {
                        LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] Log out Start");
                        HaspStatus Status = m_Hasp.Logout();

                        if (Status != HaspStatus.StatusOk)
                        {
                            LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] Fail to logout. Hasp ErrorCode = " + Status);
                        }
                        else
                        {
                            LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] Log out successfully");
                        }
                    }

                    LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] Hasp dispose..");
                    m_Hasp.Dispose();
                    m_Hasp = null;
                    LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] Hasp dispose ok");
                }
                catch (DllBrokenException ex)
                {
                    LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] Fail to logout. HASP Exception Code = " + ex.Message);
                }
                catch (Exception ex)
                {
                    LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] Fail to logout. Exception Code = " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns "" when there is no Hasp object, or when it is neither logged in nor marked
        /// active. Otherwise it returns the haspid text from the KeyInfo session XML.
        /// </summary>
        private string GetLicenseID()
        {

            try
            {
                if (m_Hasp == null)
                {
                    return "";
                }

                if (m_Hasp != null 
                    && m_Hasp.IsLoggedIn() == false
                    && m_bLicenseActivation == false)
                {
                    return "";
                }

                string xml = null;

                m_Hasp.GetSessionInfo(Hasp.KeyInfo, ref xml);

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xml);
                
                
                XmlNode rootNode = xmlDoc.DocumentElement;
                // An absolute XPath, so the result does not depend on rootNode. A missing node
                // gives null, the InnerText access throws, and the catch below returns "".
                XmlNode itemNode = rootNode.SelectSingleNode("/hasp_info/keyspec/hasp/haspid");

                return itemNode.InnerText;
                
            }
            catch
            {
                LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] Fail to Get Hasp ID.");
            }

            return "";
        }

        /// <summary>
        /// Reads 24 bytes from offset 0 of the read-write file to exercise the session. The bytes
        /// themselves are not examined; only whether the status is StatusOk decides the result.
        /// </summary>
        private bool MaintainSession()
        {
            bool bRet = false;

            HaspFile file = m_Hasp.GetFile(HaspFileId.ReadWrite);
            int size = 24;
            byte[] bytes = new byte[size];
            HaspStatus status = file.Read(bytes, 0, bytes.Length);
            if (status != HaspStatus.StatusOk)
            {
                bRet = false;
            }
            else
            {
                bRet = true;
            }
   
            return bRet;
        }

        /// <summary>
        /// Resetting the counter means the cycle always begins with two maintain ticks before the
        /// first re-login.
        /// </summary>
        private void StartLicenseCheckTimer()
        {
            m_nLicenseCheckCnt = 0;
            m_LicenseCheckTimer.Change(LICENSE_CHECK_PERIOD_MS, LICENSE_CHECK_PERIOD_MS);
        }

        private void StopLicenseCheckTimer()
        {
            // Infinite due time and period stop further ticks without disposing the timer.
            m_LicenseCheckTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void LicenseCheckTimerHandler(Object obj)
        {
            if (m_nLicenseCheckCnt < MAX_LICENSE_CHECK_COUNT)
            {
                // After a failed read the flag stays false and no more reads are tried until the
                // re-login tick.
                if (m_bLicenseActivation == true)
                {
                    m_bLicenseActivation = MaintainSession();
                    if (m_bLicenseActivation == true)
                    {
                        LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] MaintainSession - Success ");
                    }
                    else
                    {
                        LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] MaintainSession - Fail ");
                    }
                }
                
                m_nLicenseCheckCnt++;
            }
            else
            {
                // Reset before Login so the next two ticks are maintain ticks whatever the login
                // result.
                m_nLicenseCheckCnt = 0;

                m_bLicenseActivation = Login();
                if (m_bLicenseActivation == true)
                {
                    LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] Re-Login - Success ");
                }
                else
                {
                    LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.DEBUG, null, "[LicenseManager] Re-Login - Fail ");
                }
            }

            // Sent after every tick, whether or not the activation state changed.
            NotifyLicenseUpdate();
        }
        
    }
}
