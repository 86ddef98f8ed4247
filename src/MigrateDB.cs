using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Runtime.InteropServices; // DllImport

namespace ConfigurationManager
{
    public class MigrateDB : IDisposable
    {
        [DllImport("DBMigrateLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void LoadDeviceList(int nType, string strFileName, ref int pLen, ref IntPtr pDeviceInfo);
        [DllImport("DBMigrateLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeDeviceList(ref IntPtr pDeviceInfo);

        OleDbConnection m_DbConn = null;
        string m_strFileName = "";
        int m_nType = 0;

        public MigrateDB(string strFileName, int nType)
        {
            m_strFileName = strFileName;
            m_nType = nType;
        }

        /// <summary>
        /// DB정리
        /// </summary>
        ~MigrateDB()
        {
            Dispose();
        }

        public virtual void Dispose()
        {
            DisconnectDB();
        }

        /// <summary>
        /// DB Open
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        int ConnectDB(string strFileName)
        {
            DisconnectDB();

            try
            {
                if (m_DbConn == null)
                    m_DbConn = new OleDbConnection();

                string strConnection = string.Format( "Provider=Microsoft.JET.OLEDB.4.0;Jet OLEDB:Database Password=<DB_PASSWORD>;data source={0}", strFileName);
                m_DbConn.ConnectionString = strConnection;
                m_DbConn.Open();
            }
            catch (Exception ex)
            {
                LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.ERROR, this, "[EXCEPTION] MigrateDB.ConnectDB() : " + ex.Message);
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// DB연결을 끊는다.
        /// </summary>
        void DisconnectDB()
        {
            try
            {
                if (m_DbConn != null)
                {
                    if (m_DbConn.State != System.Data.ConnectionState.Closed)
                        m_DbConn.Close();
                    m_DbConn = null;
                }
            }
            catch (Exception ex)
            {
                LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.ERROR, this, "[EXCEPTION] MigrateDB.DisconnectDB() : " + ex.Message);
            }
        }

        /// <summary>
        /// 연결인지 체크 //
        /// </summary>
        /// <returns></returns>
        bool IsConnected()
        {
            if (m_DbConn != null && m_DbConn.State == System.Data.ConnectionState.Open)
                return true;
            return false;
        }

        private static string GetStringOrEmpty(OleDbDataReader rd, int nIndex)
        {
            return rd.IsDBNull(nIndex) ? "" : rd.GetString(nIndex);
        }

        /// <summary>
        /// 디바이스리스트를 불러온다.
        /// </summary>
        /// <returns></returns>
        public List<CommonLib.Channels.Recorder> LoadDeviceList()
        {
            List<CommonLib.Channels.Recorder> lstDevice = null;

            if (m_nType == 1)// NIV
            {
                lstDevice = LoadNIVDeviceList();
            }
            else if (m_nType == 2)
            {
                lstDevice = LoadSMV2DeviceList();
            }

            return lstDevice;
        }

        /// <summary>
        /// NIV에서 디바이스 정보를 불러온다.
        /// </summary>
        /// <returns></returns>
        List<CommonLib.Channels.Recorder> LoadNIVDeviceList()
        {
            List<CommonLib.Channels.Recorder> lstDevice = new List<CommonLib.Channels.Recorder>();

            try
            {
                ConnectDB(m_strFileName);
                if (!IsConnected())
                    return null;

                OleDbCommand comm = new OleDbCommand();
                OleDbDataReader rd = null;
                comm.Connection = m_DbConn;
                comm.CommandType = System.Data.CommandType.Text;
                comm.CommandText = "Select VendorName, ModelName, DisplayName, Name, IPType, MACAddress, Address, Port, HttpPort, UserID, Password, DDNSID From Device";
                rd = comm.ExecuteReader();
                while (rd != null && rd.Read())
                {
                    // vendor, modename, displayname(사용안함), name, ziptype, mac, address, port, httpport, userid, password, ddnsid
                    CommonLib.Channels.Recorder recorder = new CommonLib.Channels.Recorder(Guid.Empty, Guid.Empty, CommonLib.Channels.RECORDER_TYPE.NVR);
                    int i=0;
                    recorder.NetInfo.m_strVendorName = GetStringOrEmpty(rd, i++);
                    recorder.NetInfo.m_strModelType = GetStringOrEmpty(rd, i++);
                    recorder.NetInfo.m_strModelName = GetStringOrEmpty(rd, i++);
                    recorder.Name = GetStringOrEmpty(rd, i++);
                    int ip_type = rd.GetInt32(i++);
                    recorder.NetInfo.m_nConnectType = (ip_type == 1) ? CommonLib.CONNECT_TYPE.INTERNAL :
                                                      (ip_type == 2) ? CommonLib.CONNECT_TYPE.PPP :
                                                      (ip_type == 3) ? CommonLib.CONNECT_TYPE.DHCP :
                                                      (ip_type == 4) ? CommonLib.CONNECT_TYPE.STATIC :
                                                      (ip_type == 5) ? CommonLib.CONNECT_TYPE.DDNS : default(CommonLib.CONNECT_TYPE);
                    string strMac = GetStringOrEmpty(rd, i++);
                    int nPos = strMac.Length;
                    while (nPos - 2 > 0)
                    {
                        nPos -= 2;
                        strMac = strMac.Insert(nPos, ":");
                    }
                    recorder.NetInfo.m_strMacAddress = strMac;
                    recorder.NetInfo.m_lstAddress[CommonLib.ADDRESS_TYPE.INTERNAL] = GetStringOrEmpty(rd, i++);
                    recorder.NetInfo.m_lstPort[CommonLib.ADDRESS_TYPE.INTERNAL] = (ushort)rd.GetDecimal(i++);
                    recorder.NetInfo.m_lstPort[CommonLib.ADDRESS_TYPE.HTTP] = (ushort)rd.GetDecimal(i++);
                    recorder.NetInfo.m_strID = GetStringOrEmpty(rd, i++);
                    recorder.NetInfo.m_strPassword = GetStringOrEmpty(rd, i++);
                    recorder.NetInfo.m_strDdnsID = GetStringOrEmpty(rd, i++);
                    lstDevice.Add(recorder);
                }
                if (rd != null)
                    rd.Close();
                DisconnectDB();
            }
            catch (Exception ex)
            {
                LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.ERROR, this, "[EXCEPTION] MigrateDB.LoatNIVDeviceList() : " + ex.Message);
                return null;
            }
            return lstDevice;
        }

        /// <summary>
        /// SMV2.0(style_view2로부터 로딩)
        /// </summary>
        /// <returns></returns>
        List<CommonLib.Channels.Recorder> LoadSMV2DeviceList()
        {
            List<CommonLib.Channels.Recorder> lstDevice = new List<CommonLib.Channels.Recorder>();
            
            try
            {
                lstDevice = new List<CommonLib.Channels.Recorder>();

                IntPtr pBuffer = IntPtr.Zero;
                int DevInfoSize = Marshal.SizeOf(typeof(DEVICE_INFO));// 620
                int nLen = 0;
                LoadDeviceList(2, m_strFileName, ref nLen, ref pBuffer);

                for (int i = 0; i < nLen; i++)
                {
                    DEVICE_INFO Dev = (DEVICE_INFO)Marshal.PtrToStructure(pBuffer + DevInfoSize * i, typeof(DEVICE_INFO));
                    CommonLib.Channels.Recorder recorder = new CommonLib.Channels.Recorder(Guid.Empty, Guid.Empty, CommonLib.Channels.RECORDER_TYPE.NVR);
                    recorder.NetInfo.m_strVendorName = string.Copy(Dev.strVendor);
                    recorder.NetInfo.m_strModelType = string.Copy(Dev.strModelType);
                    recorder.NetInfo.m_strModelName = string.Copy(Dev.strModelName);
                    recorder.Name = string.Copy(Dev.strName);
                    recorder.NetInfo.m_nConnectType = (CommonLib.CONNECT_TYPE)Dev.nIPType;
                    recorder.NetInfo.m_strMacAddress = string.Format("{0:x02}:{1:x02}:{2:x02}:{3:x02}:{4:x02}:{5:x02}",
                        Dev.btMac[0], Dev.btMac[1], Dev.btMac[2], Dev.btMac[3], Dev.btMac[4], Dev.btMac[5]);
                    recorder.NetInfo.m_lstAddress[CommonLib.ADDRESS_TYPE.INTERNAL] = string.Copy(Dev.strAddress);
                    recorder.NetInfo.m_lstPort[CommonLib.ADDRESS_TYPE.INTERNAL] = Dev.nPort;
                    recorder.NetInfo.m_lstPort[CommonLib.ADDRESS_TYPE.HTTP] = Dev.nHttpPort;
                    recorder.NetInfo.m_strID = string.Copy(Dev.strUserID);
                    recorder.NetInfo.m_strPassword = string.Copy(Dev.strPassword);
                    recorder.NetInfo.m_strDdnsID = string.Copy(Dev.strDdnsID);
                    lstDevice.Add(recorder);
                }
                FreeDeviceList(ref pBuffer);
            }
            catch (Exception ex)
            {
                LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.ERROR, this, "[EXCEPTION] MigrateDB.LoadSMV20DeviceList() : " + ex.Message);
                return null;
            }
            return lstDevice;
        }

        public bool UpdateUnitName(ref List<CommonLib.BaseObj> lstUnit)
        {
            if (m_nType == 1)// NIVCD
            {
                return UpdateNIVUnitName(ref lstUnit);
            }
            else
                return true;
        }

        bool UpdateNIVUnitName(ref List<CommonLib.BaseObj> lstUnit)
        {
            if (lstUnit == null || lstUnit.Count < 2 || lstUnit[0].GetType() != typeof(CommonLib.Channels.Recorder))
                return false;
            
            try
            {
                ConnectDB(m_strFileName);
                if (!IsConnected())
                    return false;

                {
                    OleDbCommand comm = new OleDbCommand();
                    OleDbDataReader rd = null;
                    uint nUid = 0;
                    string strMac = (lstUnit[0] as CommonLib.Channels.Recorder).NetInfo.m_strMacAddress.Replace(":", "").ToLower();

                    comm.Connection = m_DbConn;
                    comm.CommandType = System.Data.CommandType.Text;
                    comm.CommandText = "Select UID, MACAddress From Device Where MACAddress=?";
                    comm.Parameters.AddWithValue("@MACAddress", strMac);
                    rd = comm.ExecuteReader();
                    while (rd != null && rd.Read())
                    {
                        int i = 0;
                        nUid = (uint)rd.GetDecimal(i++);
                        break;
                    }
                    if (rd != null)
                        rd.Close();

                    comm = new OleDbCommand();
                    rd = null;
                    comm.Connection = m_DbConn;
                    comm.CommandType = System.Data.CommandType.Text;
                    comm.CommandText = "Select UID, ParentPID, Type, Name From Unit Where UID=" + nUid.ToString() + " or ParentPID=" + nUid.ToString();
                    rd = comm.ExecuteReader();
                    int nCamCnt = 0; int nSensCnt = 0; int nRelayCnt = 0; int nOwnerCnt = 0;
                    while (rd != null && rd.Read())
                    {
                        int i = 0;
                        int nIndex = 0;
                        uint unUID = (uint)rd.GetInt32(i++);
                        uint unPPID = (uint)rd.GetDecimal(i++);
                        int nType = rd.GetInt32(i++);
                        string strName = rd.GetString(i++);

                        foreach (CommonLib.BaseUnit unit in lstUnit)
                        {
                            if ((nType == 1 || nType == 2 || nType == 3 || nType == 14) && 
                                unit.GetType() == typeof(CommonLib.Channels.Recorder))
                            {
                                if (nOwnerCnt == nIndex)
                                {
                                    unit.Name = strName;
                                    nOwnerCnt++;
                                    break;
                                }
                                nIndex++;
                            }
                            else if (nType == 4 && unit is CommonLib.Channels.Camera)
                            {
                                if (nCamCnt == nIndex)
                                {
                                    unit.Name = strName;
                                    nCamCnt++;
                                    break;
                                }
                                nIndex++;
                            }
                            else if (nType == 5 && unit.GetType() == typeof(CommonLib.Channels.Sensor))
                            {
                                if (nSensCnt == nIndex)
                                {
                                    unit.Name = strName;
                                    nSensCnt++;
                                    break;
                                }
                                nIndex++;
                            }
                            else if (nType == 23 && unit.GetType() == typeof(CommonLib.Channels.Relay))
                            {
                                if (nRelayCnt == nIndex)
                                {
                                    unit.Name = strName;
                                    nRelayCnt++;
                                    break;
                                }
                                nIndex++;
                            }
                        }
                    }
                    if (rd != null)
                        rd.Close();
                }
                DisconnectDB();
            }
            catch (Exception ex)
            {
                LogLib.LogManager.OutputDebugString(LogLib.LOG_LEVEL.ERROR, this, "[EXCEPTION] MigrateDB.UpdateNIVUnitName() : " + ex.Message);
                return false;
            }
            return true;
        }
    }
}
