/*
 * Reads recorder devices from a legacy configuration source so they can be migrated, choosing the
 * reader by the type given at construction. For the NIV type it queries a password-protected
 * Access file over OleDb; for the NIV 2.0 type it calls a native library that returns a packed
 * array of DEVICE_INFO records. Each record becomes a Recorder carrying its network settings. For
 * the NIV type, UpdateUnitName looks the recorder up by MAC in the same file and copies the stored
 * unit names onto a caller-supplied unit list. Each operation opens its own connection and closes
 * it before returning.
 */
using CommonLib;
using CommonLib.Channels;
using LogLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace ConfigurationManager
{
    /// <summary>
    /// DatabaseMigration Class
    /// </summary>
    public class MigrateDB : IDisposable
    {
        // DLL 호출
        [DllImport("DBMigrateLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void LoadDeviceList(int nType, string strFileName, ref int pLen, ref IntPtr pDeviceInfo);

        /// <summary>
        /// Releases the buffer that the native LoadDeviceList returned; it is called once, after
        /// every entry has been copied into a Recorder.
        /// </summary>
        [DllImport("DBMigrateLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeDeviceList(ref IntPtr pDeviceInfo);

        /// <summary>
        /// Holds an open connection only for the length of a single load or update; ConnectDB
        /// replaces it and DisconnectDB closes it and sets it back to null.
        /// </summary>
        private OleDbConnection m_DbConn = null;

        /// <summary>
        /// Path of the legacy source, passed both into the OleDb connection string and to the
        /// native loader.
        /// </summary>
        private string	m_strFileName	= "";
		private int		m_nType			= 0;//1.NIV, 2.NIV2.0

		#region [Public Method]

		/// <summary>
		/// 생상자
		/// </summary>
		/// <param name="strFileName"></param>
		public MigrateDB(string strFileName, int nType)
		{
			this.m_strFileName	= strFileName;
			this.m_nType		= nType;
		}

		/// <summary>
		/// 소멸자
		/// </summary>
		~MigrateDB()
		{
			// When the object is collected, this runs DisconnectDB through Dispose; DisconnectDB
			// does nothing when no connection is held.
			Dispose();
		}

		/// <summary>
		/// 데이터베이스 연결해제
		/// </summary>
		public virtual void Dispose()
		{
			this.DisconnectDB();
		}

        #endregion

        #region [Private Method - Database]

        /// <summary>
        /// 데이터베이스 연결
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        private int ConnectDB(string strFileName)
		{
			// Closing any previous connection first leaves m_DbConn null, so the check below
			// always builds a new connection object.
			this.DisconnectDB();

            try
            {
                if (m_DbConn == null)
                    m_DbConn = new OleDbConnection();

                // Opens the file through the Jet 4.0 OLE DB provider with a database password,
                // using the given path as the data source.
                string strConn = "Provider=Microsoft.JET.OLEDB.4.0;" + "Jet OLEDB:Database Password=<DB_PASSWORD>;" + "data source=" + strFileName;
                m_DbConn.ConnectionString = strConn;
                m_DbConn.Open();
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString((int)LOG_TYPE.LOG_ERROR, this, "[EXCEPTION] MigrateDB.ConnectDB() : " + ex.Message);
                // An open failure is logged and returned as -1; the callers here test IsConnected
                // rather than this code.
                return -1;
            }
            
			return 0;
		}

		/// <summary>
		/// 데이터베이스 연결해제
		/// </summary>
		private void DisconnectDB()
		{
			try
			{
				if (this.m_DbConn != null)
				{
					// The connection is closed only if it is not already closed, and the reference
					// is dropped either way so that IsConnected reports false afterwards.
					if (m_DbConn.State != ConnectionState.Closed)
						m_DbConn.Close();

					m_DbConn = null;
				}
			}
			catch (Exception ex)
			{
				LogManager.OutputDebugString((int)LOG_TYPE.LOG_ERROR, this, "[EXCEPTION] MigrateDB.DisconnectDB() : " + ex.Message);
			}
		}

		/// <summary>
		/// 데이터베이스 연결확인
		/// </summary>
		/// <returns></returns>
		private bool IsConnected()
		{
            if (m_DbConn != null && (m_DbConn.State == ConnectionState.Open))
                return true;
			
            return false;
		}

        #endregion

        /// <summary>
        /// 장비리스트를 로드한다.
        /// </summary>
        public List<Recorder> LoadDeviceList()
        {
            List<Recorder> lstRecorder = null;
			// Dispatches on the type given to the constructor; any other value returns null, as
			// does a failed load.
			if (this.m_nType == (int)NvrType.NVR_TYPE_NIV)
			{
                lstRecorder = LoadNIVDeviceList();
            }
			else if (this.m_nType == (int)NvrType.NVR_TYPE_NIV20)
			{
                lstRecorder = LoadSMV2DeviceList();
            }

            return lstRecorder;
        }

        /// <summary>
        /// NIV 장비리스트를 로드한다.
        /// </summary>
        private List<Recorder> LoadNIVDeviceList()
        {
            List<Recorder> lstRecorder = new List<Recorder>();

            try
            {
                // 데이터베이스 연결
                ConnectDB(m_strFileName);
                // A failed open has already been logged in ConnectDB and shows up here as a null
                // result.
                if (IsConnected() == false)
                    return null;

                // 장비정보 로드
                OleDbCommand oSqlCommand = new OleDbCommand();
                OleDbDataReader oRowDB = null;
                oSqlCommand.Connection = m_DbConn;
                oSqlCommand.CommandType = CommandType.Text;
                // The ordinal reads below depend on this column order, advancing nIndex by one
                // column per field.
                oSqlCommand.CommandText = "Select VendorName, ModelName, DisplayName, Name, IPType, MACAddress, Address, Port, HttpPort, UserID, Password, DDNSID From Device";
                oRowDB = oSqlCommand.ExecuteReader();
                while ((oRowDB != null) && oRowDB.Read())
                {
                    Recorder oRecorder = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.RECORDER_TYPE_NIV);
                    int nIndex = 0;
                    oRecorder.NetInfo.m_strVendorName = oRowDB.GetString(nIndex++);
                    oRecorder.NetInfo.m_strModelType = oRowDB.GetString(nIndex++);
                    // The DisplayName column is stored as the model name, and ModelName as the
                    // model type.
                    oRecorder.NetInfo.m_strModelName = oRowDB.GetString(nIndex++);
                    oRecorder.Name = oRowDB.GetString(nIndex++);
                    int nIpType = oRowDB.GetInt32(nIndex++);
                    // IPType codes 1 to 5 map to HTTP, ONVIF, SXP, QNAP and DDNS; any other code
                    // becomes undefined.
                    oRecorder.NetInfo.m_nConnectType = nIpType == 1 ? CONNECT_TYPE.CONNECT_TYPE_HTTP : (nIpType == 2 ? CONNECT_TYPE.CONNECT_TYPE_ONVIF :
                                                       (nIpType == 3 ? CONNECT_TYPE.CONNECT_TYPE_SXP : (nIpType == 4 ? CONNECT_TYPE.CONNECT_TYPE_QNAP :
                                                       (nIpType == 5 ? CONNECT_TYPE.CONNECT_TYPE_DDNS : CONNECT_TYPE.CONNECT_TYPE_UNDEFINED))));
                    // MAC 주소에 구분자를 넣는다.
                    string strMacAddress = oRowDB.GetString(nIndex++);
                    int nLen = strMacAddress.Length;
                    // Works back from the end, inserting a colon every two characters. For
                    // example, "001122334455" (length 12) gets colons at 10, 8, 6, 4 and 2, giving
                    // "00:11:22:33:44:55". An odd length such as "abcde" gives "a:bc:de".
                    while ((nLen - 2) > 0)
                    {
                        nLen = nLen - 2;
                        strMacAddress = strMacAddress.Insert(nLen, ":");
                    }
                    oRecorder.NetInfo.m_strMacAddress = strMacAddress;
                    oRecorder.NetInfo.m_lstAddress[ADDRESS_TYPE.ADDRESS_TYPE_IPV4] = oRowDB.GetString(nIndex++);
					// Both port columns are read as decimals and narrowed to ushort.
					oRecorder.NetInfo.m_lstPort[ADDRESS_TYPE.ADDRESS_TYPE_IPV4] = (ushort)oRowDB.GetDecimal(nIndex++);
					oRecorder.NetInfo.m_lstPort[ADDRESS_TYPE.ADDRESS_TYPE_HTTP] = (ushort)oRowDB.GetDecimal(nIndex++);
					oRecorder.NetInfo.m_strID = oRowDB.GetString(nIndex++);
                    oRecorder.NetInfo.m_strPassword = oRowDB.GetString(nIndex++);
                    oRecorder.NetInfo.m_strDdnsID = oRowDB.GetString(nIndex++);
                    lstRecorder.Add(oRecorder);
                }
                if (oRowDB != null)
                    oRowDB.Close();

                // 데이터베이스 연결해제
                DisconnectDB();
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString((int)LOG_TYPE.LOG_ERROR, this, "[EXCEPTION] MigrateDB.LoatNIVDeviceList() : " + ex.Message);
                return null;
            }
            
            return lstRecorder;
        }

        /// <summary>
        /// SMV2.0 장비리스트를 로드한다.
        /// </summary>
        private List<Recorder> LoadSMV2DeviceList()
        {
			try
			{
				// 장비정보 로드
				List<Recorder> lstRecorder = new List<Recorder>();

				IntPtr pPointer = IntPtr.Zero;
				// Stride of one native record: entry i starts at pPointer + i * nSize, so the
				// unmanaged array must use the same layout as DEVICE_INFO.
				int	nSize		= Marshal.SizeOf(typeof(DEVICE_INFO));
				int nLen		= 0;
				// The native call sets nLen to the record count and pPointer to their buffer; when
				// nLen is zero the loop is skipped and an empty list is returned.
				LoadDeviceList((int)NvrType.NVR_TYPE_NIV20, m_strFileName, ref nLen, ref pPointer);
				for(int i=0; i<nLen; i++)
				{
					DEVICE_INFO stDeviceInfo	= (DEVICE_INFO)Marshal.PtrToStructure(pPointer + (nSize * i), typeof(DEVICE_INFO));

					Recorder oRecorder = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.RECORDER_TYPE_NIV);
					// Every field is copied into the Recorder before FreeDeviceList releases the
					// native buffer.
					oRecorder.NetInfo.m_strVendorName = string.Copy(stDeviceInfo.strVendor);
					oRecorder.NetInfo.m_strModelType = string.Copy(stDeviceInfo.strModelType);
					oRecorder.NetInfo.m_strModelName = string.Copy(stDeviceInfo.strModelName);
					oRecorder.Name = string.Copy(stDeviceInfo.strName);
					// Unlike the database path, the native IP type is cast straight to
					// CONNECT_TYPE with no remapping.
					oRecorder.NetInfo.m_nConnectType = (CONNECT_TYPE)stDeviceInfo.nIPType;
					// The six MAC bytes are printed as two-digit lowercase hex separated by
					// colons; for example, 0x0A becomes "0a".
					oRecorder.NetInfo.m_strMacAddress = string.Format("{0:x02}:{1:x02}:{2:x02}:{3:x02}:{4:x02}:{5:x02}", stDeviceInfo.btMac[0], stDeviceInfo.btMac[1], stDeviceInfo.btMac[2], stDeviceInfo.btMac[3], stDeviceInfo.btMac[4], stDeviceInfo.btMac[5]);
					oRecorder.NetInfo.m_lstAddress[ADDRESS_TYPE.ADDRESS_TYPE_IPV4] = string.Copy(stDeviceInfo.strAddress);
					oRecorder.NetInfo.m_lstPort[ADDRESS_TYPE.ADDRESS_TYPE_IPV4] = stDeviceInfo.nPort;
					oRecorder.NetInfo.m_lstPort[ADDRESS_TYPE.ADDRESS_TYPE_HTTP] = stDeviceInfo.nHttpPort;

					oRecorder.NetInfo.m_strID = string.Copy(stDeviceInfo.strUserID);
					oRecorder.NetInfo.m_strPassword = string.Copy(stDeviceInfo.strPassword);
					oRecorder.NetInfo.m_strDdnsID = string.Copy(stDeviceInfo.strDdnsID);
					lstRecorder.Add(oRecorder);
				}

				FreeDeviceList(ref pPointer);
				return lstRecorder;
			}
			catch (Exception e)
			{
				LogManager.OutputDebugString((int)LOG_TYPE.LOG_ERROR, this, "[EXCEPTION] MigrateDB.LoadSMV20DeviceList() : " + e.Message);
				return null;
            }
        }

        /// <summary>
        /// 장비마이그레이션을 위해 유니트이름을 수정한다.
        /// </summary>
        /// <param name="lstUnit"></param>
        /// <returns></returns>
        public bool UpdateUnitName(ref List<BaseObj> lstUnit)
        {
			// Only the NIV type renames units; every other type reports success without touching
			// the list.
			if (this.m_nType == (int)NvrType.NVR_TYPE_NIV)
			{
				return UpdateNIVUnitName(ref lstUnit);
            }
            
            return true;
        }

        /// <summary>
        /// NIV 장비마이그레이션을 위해 유니트이름을 수정한다.
        /// </summary>
        /// <param name="lstUnit"></param>
        /// <returns></returns>
        private bool UpdateNIVUnitName(ref List<BaseObj> lstUnit)
        {
            // 유니트 검색조건을 확인한다.
            if ((lstUnit == null) || (lstUnit.Count < 2) || (lstUnit[0].GetType() != typeof(Recorder)))
                return false;

            try
            {
                // 데이터베이스 연결
                ConnectDB(m_strFileName);
                if (IsConnected() == false)
                    return false;

                // 장비 UID를 조회한다.
                OleDbCommand oSqlCommand = new OleDbCommand();
                OleDbDataReader oRowDB = null;
                UInt32 nUid = 0;
                bool bFound = false;
                // The recorder's MAC has its colons removed and is lowercased so it can be
                // compared with the colon-free MACAddress column that LoadNIVDeviceList reads.
                string strMacAddress = ((Recorder)lstUnit[0]).NetInfo.m_strMacAddress.Replace(":", "").ToLower();
                oSqlCommand.Connection = m_DbConn;
                oSqlCommand.CommandType = CommandType.Text;
                oSqlCommand.CommandText = "Select UID, MACAddress From Device Where MACAddress=?";
                // OleDb binds ? placeholders by position, so the parameter name plays no part in
                // the match.
                oSqlCommand.Parameters.AddWithValue("@MACAddress", strMacAddress);
                oRowDB = oSqlCommand.ExecuteReader();
                while ((oRowDB != null) && oRowDB.Read())
                {
                    int nIndex = 0;
                    nUid = (UInt32)oRowDB.GetDecimal(nIndex++);
                    bFound = true;
                    // Only the first matching device is used. With no match the method returns
                    // false before the unit query.
                    break;
                }
                if (oRowDB != null)
                    oRowDB.Close();

                if (!bFound)
                {
                    DisconnectDB();
                    return false;
                }

                // 유니트목록을 로드
                oSqlCommand = new OleDbCommand();
                oRowDB = null;
                oSqlCommand.Connection = m_DbConn;
                oSqlCommand.CommandType = CommandType.Text;
                // Selects the device's own row together with its direct children; nUid is a number
                // read from the database and is concatenated into the query text.
                oSqlCommand.CommandText = "Select UID, ParentPID, Type, Name From Unit Where UID=" + nUid.ToString() + " or ParentPID=" + nUid.ToString();
                oRowDB = oSqlCommand.ExecuteReader();
                // One running counter per unit kind records how many rows of that kind have been
                // assigned so far. The k-th row of a kind renames the k-th unit of that kind in
                // lstUnit, in the order the reader returns rows.
                int nCurChannelIdx = 0;
                int nCurCameraIdx = 0;
                int nCurSensorIdx = 0;
                int nCurRelayIdx = 0;
                while ((oRowDB != null) && oRowDB.Read())
                {
                    int nIndex = 0;
                    // Counts the units of the row's kind passed over in lstUnit while looking for
                    // the one at that kind's counter position.
                    int nCurObjIdx = 0;
                    // UID is read here as Int32 but in the lookup above as decimal; ParentPID is
                    // read as decimal.
                    UInt32 nUIdDB = (UInt32)oRowDB.GetInt32(nIndex++);
                    UInt32 nParUidDB = (UInt32)oRowDB.GetDecimal(nIndex++);
                    int nType = oRowDB.GetInt32(nIndex++);
                    string strName = oRowDB.GetString(nIndex++);

                    // Example: with lstUnit [Recorder, Camera A, Camera B], the first camera row
                    // finds A at position 0, which equals nCurCameraIdx 0, and renames A. The
                    // second camera row skips A (nCurObjIdx becomes 1) and renames B.
                    foreach (BaseUnit oBaseUnit in lstUnit)
                    {
                        bool bNextUnit = false;
						switch (nType)
						{
							// Encoder, decoder, channel-encoder and recorder rows all rename
							// Recorder units and share nCurChannelIdx.
							case (int)DEVICE_TYPE.DEVICE_TYPE_OBJ_ENCODER:
							case (int)DEVICE_TYPE.DEVICE_TYPE_OBJ_DECODER:
							case (int)DEVICE_TYPE.DEVICE_TYPE_CHANNEL_ENCODER:
							case (int)DEVICE_TYPE.DEVICE_TYPE_OBJ_RECORDER:
                                if ((oBaseUnit.GetType() == typeof(Recorder)))
                                {
                                    if (nCurChannelIdx == nCurObjIdx)
                                    {
                                        oBaseUnit.Name = strName;
                                        nCurChannelIdx++;
                                        bNextUnit = true;
                                        // This break leaves only the switch; bNextUnit below then
                                        // ends the foreach.
                                        break;
                                    }
                                    // 검색개체증가
                                    nCurObjIdx += 1;
                                }

                                break;
                            case (int)DEVICE_TYPE.DEVICE_TYPE_OBJ_CAMERA:
                                // Cameras are matched with is, so subclasses count, while the
                                // other kinds require the exact type.
                                if (oBaseUnit is Camera)
                                {
                                    if (nCurCameraIdx == nCurObjIdx)
                                    {
                                        oBaseUnit.Name = strName;
                                        nCurCameraIdx++;
                                        bNextUnit = true;
                                        break;
                                    }
                                    // 검색개체증가
                                    nCurObjIdx += 1;
                                }

                                break;
                            case (int)DEVICE_TYPE.DEVICE_TYPE_OBJ_SENSOR:
                                if (oBaseUnit.GetType() == typeof(Sensor))
                                {
                                    if (nCurSensorIdx == nCurObjIdx)
                                    {
                                        oBaseUnit.Name = strName;
                                        nCurSensorIdx++;
                                        bNextUnit = true;
                                        break;
                                    }
                                    // 검색개체증가
                                    nCurObjIdx += 1;
                                }

                                break;
                            case (int)DEVICE_TYPE.DEVICE_TYPE_OBJ_RELAY:
                                if (oBaseUnit.GetType() == typeof(Relay))
                                {
                                    if (nCurRelayIdx == nCurObjIdx)
                                    {
                                        oBaseUnit.Name = strName;
                                        nCurRelayIdx++;
                                        bNextUnit = true;
                                        break;
                                    }
                                    // 검색개체증가
                                    nCurObjIdx += 1;
                                }

                                break;
                        }

                        if (bNextUnit)
                            break;
                    }
                }
                if (oRowDB != null)
                    oRowDB.Close();

                // 데이터베이스 연결해제
                DisconnectDB();
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString((int)LOG_TYPE.LOG_ERROR, this, "[EXCEPTION] MigrateDB.UpdateNIVUnitName() : " + ex.Message);
                return false;
            }

            // True means the device was found and the unit query ran, even if nothing was renamed;
            // a row whose kind has no unit left at the counter's position is skipped.
            return true;
        }
    }
}
