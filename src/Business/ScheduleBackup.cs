using System;
using System.Collections.Generic;
using SBCommonLib;
using System.Threading;
using CommonLib;
using System.Diagnostics;
using System.ServiceProcess;

namespace ConfigurationManager.Business
{
    public class ScheduleBackup
    {
        private static string m_strScheduleBackupName = "SSM Scheduler";

        private DeleResponse Dele_Response;
        private Queue<SBRequest> m_Queue = new Queue<SBRequest>();
        private Thread m_th = null;
        XMLConnection m_Connection = null;
        UInt16 nPortNumber = 19372;
        private String strIP = "127.0.0.1";
        bool m_bCanRun = false;
        XMLSchedule m_XMLSchedule = new XMLSchedule();
        List< SBBackupList > m_lstBackuplist = new List< SBBackupList  >();
        UInt32 nNextUID = 1;
        object m_objLock = new object();

        private ScheduleBackup()
        {
        }

        public ScheduleBackup(DeleResponse dele_res)
        {
            
            m_Connection = new XMLConnection(CallBackFunc);
            m_Connection.IsScheduleBackup = false;
            m_Connection.Connect(strIP, nPortNumber);
            Dele_Response = dele_res;
        }

        ~ScheduleBackup()
        {
            m_bCanRun = false;
        }

        public void StopSendThread()
        {
            m_bCanRun = false;
            try
            {
                if (m_th != null)
                {
                    if (false == m_th.Join(2000))
                    {
                        // Stop에 실패했을때 코드
                    }
                }
            }
            catch (Exception)
            {

            }

            finally
            {
                m_th = null;

                lock (m_objLock)
                {
                    m_Queue.Clear();
                }
            }
            
        }

        public void StartSendThread()
        {
            StopSendThread();

            m_bCanRun = true;
            m_th = new Thread(SendRequestLoop);
            m_th.Start();

        }
        public List<CommonLib.SBBackupList> GetScheduleBackupList()
        {
            LogLib.LogManager.OutputDebugString("[ScheduleBackup.cs][GetScheduleBackupList] -1-");
            Trace.WriteLine("[ScheduleBackup.cs][GetScheduleBackupList] -1-");
            
            List<SBBackupListItemXML> lstTemp = m_XMLSchedule.GetXMLBackupListFromConfMan();
            LogLib.LogManager.OutputDebugString("[ScheduleBackup.cs][GetScheduleBackupList] -2-");
            Trace.WriteLine("[ScheduleBackup.cs][GetScheduleBackupList] -2-");
            
            List<CommonLib.SBBackupList> lstBackupListReady = new List<SBBackupList>();
            m_lstBackuplist.Clear();
            LogLib.LogManager.OutputDebugString("[ScheduleBackup.cs][GetScheduleBackupList] -3-");
            Trace.WriteLine("[ScheduleBackup.cs][GetScheduleBackupList] -3-");
            for (int i = 0; i < lstTemp.Count; i++)
            {
                lstBackupListReady.Add(m_XMLSchedule.ConvSBBackupList(lstTemp[i]));
                m_lstBackuplist.Add(m_XMLSchedule.ConvSBBackupList(lstTemp[i]));
                if (i == 0)
                {
                        nNextUID = lstBackupListReady[i].m_nBackupListUID;
                }
                else if (!(nNextUID > lstBackupListReady[i].m_nBackupListUID))
                {
                        nNextUID = lstBackupListReady[i].m_nBackupListUID;
                }
            }
            LogLib.LogManager.OutputDebugString("[ScheduleBackup.cs][GetScheduleBackupList] -4-");
            Trace.WriteLine("[ScheduleBackup.cs][GetScheduleBackupList] -4-");
            nNextUID++;
            return lstBackupListReady;
        }

        public bool UpdateBackupOption( CommonLib.SBOption option )
        {
            m_XMLSchedule.SetLoginXml( option );
            ApplyScheduleBackup();

            return true;
        }


        public void DeleteDevice( List<System.Guid> nDeviceUID )
        {
            m_XMLSchedule.DeleteDeviceUID( nDeviceUID );
        }

        public CommonLib.SBOption GetBackupOption()
        {
            return m_XMLSchedule.GetSBOption();
        }

        public void InitXmlDataBase()
        {
            m_XMLSchedule.CreateInitScheduleBackupXMLFile("");
            m_XMLSchedule.CreateInitLoginXMLFile();
            
            // ============================ Send To Child ===========================
            SBRequest Sbreq = new SBRequest();
            Sbreq.m_nCmdType = SB_CMD_TYPE.CMD_INIT_DB;
            PushRequest(Sbreq);
        }

        public void ChangeLanguage(LANGUAGE_TYPE type)
        {
            // ============================ Send To Child ===========================
            SBRequest Sbreq = new SBRequest();
            Sbreq.m_nCmdType = SB_CMD_TYPE.CMD_CHANGE_LANGUAGE;
            Sbreq.m_nResType = (int)type;
            PushRequest(Sbreq);
        }


        public void ChangeUseDevicesName(bool isViewCamName)
        {
            // ============================ Send To Child ===========================
            SBRequest Sbreq = new SBRequest();
            Sbreq.m_nCmdType = SB_CMD_TYPE.CMD_USE_DEVICES_NAME;
            Sbreq.m_nResType = isViewCamName ? 1 : 0; 
            PushRequest(Sbreq);
        }

        public bool UpdateBackupList(CommonLib.SBBackupList List)
        {
            bool bAdd = true;
            for (int i = 0; i < m_lstBackuplist.Count; i++)
            {
                if (List.m_nBackupListUID == m_lstBackuplist[i].m_nBackupListUID)
                {
                    if (List.m_lstSBAssignTable.Count != 0)
                    {
                        if (List.m_lstSBAssignTable[0].m_nOperation == SBBackupList.UNIT_ASSIGN_OPERATION.ADD_UNIT)
                        {
                            List.m_bForceConnect = true;
                            SBBackupList target = m_lstBackuplist[i];
                            AddCamera(List, ref target);
                        }
                        else if (List.m_lstSBAssignTable[0].m_nOperation == SBBackupList.UNIT_ASSIGN_OPERATION.REMOVE_UNIT)
                        {
                            SBBackupList target = m_lstBackuplist[i];
                            RemoveCamera(List, ref target);
                        }
                        else
                        {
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
                            bAdd = false;
                        }
                    }
                    else
                    {
                        m_lstBackuplist[i] = List;
                        bAdd = false;
                    }
                    break;
                }
            }

            ApplyBackupList();
            return bAdd;
        }

        private void AddCamera(SBBackupList source, ref SBBackupList target)
        {
            SBBackupList spareSource = new SBBackupList();
            for (int index = 0; index < source.m_lstSBAssignTable.Count; ++index)
            {
                spareSource.m_lstSBAssignTable.Add(source.m_lstSBAssignTable[index]);
            }
            //중복되는 카메라 UID삭제
            for (int t = 0; t < target.m_lstSBAssignTable.Count; ++t)
            {
                for (int s = 0; s < spareSource.m_lstSBAssignTable.Count; ++s)
                {
                    if (target.m_lstSBAssignTable[t].m_nDeviceUID == spareSource.m_lstSBAssignTable[s].m_nDeviceUID)
                    {
                        Boolean isExist = false;
                        for (int z = 0; z < spareSource.m_lstSBAssignTable[s].m_lstCHUID.Count; ++z)
                        {
                            isExist = false;
                            if (!isExist)
                            {
                                for (int ez = 0; ez < target.m_lstSBAssignTable[t].m_lstCHUID.Count; ++ez)
                                {
                                    if (target.m_lstSBAssignTable[t].m_lstCHUID[ez] == spareSource.m_lstSBAssignTable[s].m_lstCHUID[z])
                                    {
                                        isExist = true;
                                    }
                                }
                                if (isExist == false)
                                {
                                    target.m_lstSBAssignTable[t].m_lstCHUID.Add(spareSource.m_lstSBAssignTable[s].m_lstCHUID[z]);
                                }
                            }
                            
                        }
                        spareSource.m_lstSBAssignTable.RemoveAt(s);
                        break;
                    }
                }
            }

            for (int nCount = 0; nCount < spareSource.m_lstSBAssignTable.Count; ++nCount)
            {
                SBBackupList.SBAssignTable backupList = new SBBackupList.SBAssignTable();
                backupList.m_nDeviceUID = spareSource.m_lstSBAssignTable[nCount].m_nDeviceUID;
                backupList.m_strMACAddress = spareSource.m_lstSBAssignTable[nCount].m_strMACAddress;
                for (int nChCount = 0; nChCount < spareSource.m_lstSBAssignTable[nCount].m_lstCHUID.Count; ++nChCount)
                {
                    backupList.m_lstCHUID.Add(spareSource.m_lstSBAssignTable[nCount].m_lstCHUID[nChCount]);
                }
                
                target.m_lstSBAssignTable.Add(backupList);
            }
        }

        private void RemoveCamera(SBBackupList source, ref SBBackupList target)
        {
            SBBackupList spareSource = new SBBackupList();
            for (int index = 0; index < source.m_lstSBAssignTable.Count; ++index)
            {
                spareSource.m_lstSBAssignTable.Add(source.m_lstSBAssignTable[index]);
            }

            for (int t = 0; t < target.m_lstSBAssignTable.Count; ++t)
            {
                for (int s = 0; s < spareSource.m_lstSBAssignTable.Count; ++s)
                {
                    if (target.m_lstSBAssignTable[t].m_nDeviceUID == spareSource.m_lstSBAssignTable[s].m_nDeviceUID)
                    {
                        for (int z = 0; z < spareSource.m_lstSBAssignTable[s].m_lstCHUID.Count; ++z)
                        {
                            if (target.m_lstSBAssignTable[t].m_lstCHUID.Contains(spareSource.m_lstSBAssignTable[s].m_lstCHUID[z]))
                            {
                                target.m_lstSBAssignTable[t].m_lstCHUID.Remove(spareSource.m_lstSBAssignTable[s].m_lstCHUID[z]);
                            }
                        }
                        spareSource.m_lstSBAssignTable.RemoveAt(s);
                        break;
                    }
                }
            }

            while(true)
            {
                int countBefore = target.m_lstSBAssignTable.Count;
                if (countBefore == 0)
                {
                    break;
                }
                for (int nCount = 0; nCount < target.m_lstSBAssignTable.Count; nCount++)
                {
                    if (target.m_lstSBAssignTable[nCount].m_lstCHUID.Count == 0)
                    {
                        target.m_lstSBAssignTable.RemoveAt(nCount);
                        break;
                    }
                }
                if (countBefore == target.m_lstSBAssignTable.Count)
                    break;
            }
        }
        /// <summary>
        /// BackupList를 추가한다
        /// </summary>
        /// <param name="list"></param>
        public void AddBackupList(CommonLib.SBBackupList list)
        {
            list.m_bAudioDetect = true;
            list.m_bCont = true;
            list.m_bForceConnect = true;
            list.m_bIV = true;
            list.m_bManually = true;
            list.m_bMotion = true;
            list.m_bSensor = true;
            list.m_bVideoLoss = true;
            list.m_nFileBackupType = 1;
            list.m_strBackupLocation = SystemControl1.GetRegValue("ScheduleBackup", "BackupPath");
            
                list.m_nBackupListUID = nNextUID;
                nNextUID++;
            m_lstBackuplist.Add(list);

            // ============================ Send To Child ===========================
            ApplyBackupList(); // BackupList의 내용을 Backup서버로 보낸다
        }

        public void DeleteList(CommonLib.SBBackupList List)
        {
            for (int i = 0; i < m_lstBackuplist.Count; i++)
            {
                if (m_lstBackuplist[i].m_nBackupListUID == List.m_nBackupListUID)
                {
                    m_lstBackuplist.RemoveAt(i);
                    break;
                }
            }

            if (m_lstBackuplist.Count == 0)
            {
                ApplyScheduleBackup();
            }
            // ============================ Send To Child ===========================
            ApplyBackupList();
            
        }

        public void ApplyBackupList()
        {
            m_XMLSchedule.SaveBackupListXml(m_lstBackuplist);
        }

        public void GetBackupStatus( bool isUseDeviceName )
        {
            SBRequest sbReq = new SBRequest();
            sbReq.m_nCmdType = SB_CMD_TYPE.CMD_GET_STATUS;
            sbReq.m_nResType = isUseDeviceName ? 1 : 0; 
            PushRequest(sbReq);
        }

        public void ApplyScheduleBackup()
        {
            SBRequest sbReq = new SBRequest();
            sbReq.m_nCmdType = SB_CMD_TYPE.CMD_APPLY;
            PushRequest(sbReq);
        }
        
        public void StopBackupStatus()
        {
            SBRequest sbReq = new SBRequest();
            sbReq.m_nCmdType = SB_CMD_TYPE.CMD_STOP_STATUS;
            PushRequest(sbReq);
        }

        public void CallBackFunc(SBRequest sbReq)
        {
            if (sbReq.m_nCmdType == SB_CMD_TYPE.CMD_GET_STATUS)
            {
                CommonLib.RequestObj req = new CommonLib.RequestObj(CommonLib.REQ_TYPE.RES_SS_MAIN);
                req.m_nSubCommand = SUB_REQ_TYPE.RES_SBSTATUS;
                for (int i = 0; i < sbReq.m_SBStatusList.Count; i++)
                {
                    req.m_lstData.Add(sbReq.m_SBStatusList[i]); 
                }
                Dele_Response(req);
            }
        }


        #region Thread 제어

        private void PushRequest(SBRequest SbReq)
        {
            lock(m_objLock)
            {
                m_Queue.Enqueue(SbReq);
            }
        }

        private void SendRequestLoop()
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

                //--------서비스 시작---------
                string strOverWrite = "";
                CommonLib.CommUtil.GetRegValue("ScheduleBackup\\IsOverWrite", ref strOverWrite);
                if (strOverWrite == "TRUE" || strOverWrite == "true" || strOverWrite == "True")
                {
                    // Nothing to do !!
                }
                else
                {
                    if (GetStatusWin32Service(m_strScheduleBackupName) != ServiceControllerStatus.Running)
                    {
                        StartWin32Service(m_strScheduleBackupName);
						Thread.Sleep(10000);
                    }
                }
                //--------서비스 시작---------

                if( !m_Connection.IsConnected )
                {
                    m_Connection.Connect(strIP, nPortNumber);
					Thread.Sleep(5000);
                }
                lock (m_objLock)
                {
                    if (m_Queue.Count > 0)
                    {
                        sbReq = m_Queue.Dequeue();
                        // Send To child
						m_Connection.Request_ConfMan(sbReq);
                    }
                }
                sbReq = null;
            }
        }
        #endregion

		#region Service CONTROL
		public static ServiceControllerStatus GetStatusWin32Service(string strServiceName)
		{
			ServiceController service = null;
			try
			{
				service = new ServiceController(strServiceName);
				ServiceControllerStatus state = service.Status;
				service.Dispose();
				return state;
			}
			catch (Exception)
			{
				service.Dispose();
				return ServiceControllerStatus.Stopped; // 서비스가 없는 경우
			}        
		}

		public static bool StartWin32Service(string strServiceName)
		{
            ServiceController service = new ServiceController( strServiceName );
            int nTryCount = 0;
			try
			{
                if (service.Status.Equals(ServiceControllerStatus.Stopped) ||
                    service.Status.Equals(ServiceControllerStatus.StopPending))
                {
                    service.Start();
                    while (nTryCount < 10)
                    {
                        if (service.Status.Equals(ServiceControllerStatus.Running))
                        {
                            service.Dispose();
                            return true;
                        }
                        Thread.Sleep(200);
                        service.Refresh();
                        nTryCount++;
                    }
                }
                else return true;

			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
                service.Close();
                service.Dispose();
			}

            if (nTryCount <= 10) return true;

            return false;
		}
		#endregion
    }
}
