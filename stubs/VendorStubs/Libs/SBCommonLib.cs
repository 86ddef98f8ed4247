// Stand-in for the vendor's SBCommonLib: the schedule-backup client (XMLConnection, in-process here in place of the
// "SSM Scheduler" service), XMLSchedule keeping backup lists and options in local XML files, and NAS/Windows helpers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using CommonLib;
using Microsoft.Win32;

namespace SBCommonLib
{
    public delegate int DeleResponse(RequestObj req);

    public enum SB_CMD_TYPE { CMD_NONE, CMD_INIT_DB, CMD_CHANGE_LANGUAGE, CMD_USE_DEVICES_NAME, CMD_GET_STATUS, CMD_APPLY, CMD_STOP_STATUS }

    [Serializable]
    public class SBRequest : BaseObj
    {
        public SB_CMD_TYPE m_nCmdType;
        public int m_nResType;
        public List<SBStatusList> m_SBStatusList = new List<SBStatusList>();
    }

    public class SBBackupListItemXML
    {
        public SBBackupList m_BackupList;
    }

    public static class SystemControl1
    {
        public static string GetRegValue(string strSection, string strKey)
        {
            return CommUtil.GetRegValueEx(strSection, strKey);
        }
    }

    // Answers the scheduler's status request from the backup lists saved by XMLSchedule.
    public class XMLConnection
    {
        private readonly Action<SBRequest> m_CallBack;

        // The scheduler runs in-process, so there is no Windows service for ScheduleBackup's send thread to start.
        public XMLConnection(Action<SBRequest> callBackFunc)
        {
            m_CallBack = callBackFunc;
            if (CommUtil.GetRegValueEx("ScheduleBackup", "IsOverWrite") != "TRUE")
                CommUtil.SetRegValueEx("ScheduleBackup", "IsOverWrite", "TRUE");
        }

        public bool IsScheduleBackup { get; set; }
        public bool IsConnected { get; private set; }

        public void Connect(string strIP, ushort nPortNumber)
        {
            IsConnected = true;
        }

        public void Request_ConfMan(SBRequest sbReq)
        {
            if (sbReq.m_nCmdType != SB_CMD_TYPE.CMD_GET_STATUS)
                return;

            SBRequest sbRes = new SBRequest { m_nCmdType = SB_CMD_TYPE.CMD_GET_STATUS, m_nResType = sbReq.m_nResType };
            foreach (SBBackupListItemXML item in new XMLSchedule().GetXMLBackupListFromConfMan())
            {
                SBBackupList list = item.m_BackupList;
                foreach (SBBackupList.SBAssignTable table in list.m_lstSBAssignTable)
                {
                    foreach (Guid chUid in table.m_lstCHUID)
                    {
                        sbRes.m_SBStatusList.Add(new SBStatusList
                        {
                            m_strListName = list.m_strBackupListName,
                            m_strSchedule = list.m_dtStartTime.ToString("g"),
                            m_strCameraName = CameraName(chUid, sbReq.m_nResType == 1),
                            m_strStatus = list.m_bUse ? "Waiting" : "Not used",
                            m_strLoginStatus = string.Empty
                        });
                    }
                }
            }
            m_CallBack(sbRes);
        }

        private static string CameraName(Guid chUid, bool bUseDeviceName)
        {
            BaseUnit unit = CommonLib.Channels.DataCenter.GetInstance().GetChannel(chUid);
            return unit == null ? chUid.ToString() : bUseDeviceName && !string.IsNullOrEmpty(unit.Name2) ? unit.Name2 : unit.Name;
        }
    }

    public class XMLSchedule
    {
        private static readonly object m_objLock = new object();

        private static string Folder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ScheduleBackup"); }
        }

        private static string BackupListFile
        {
            get { return Path.Combine(Folder, "ScheduleBackupList.xml"); }
        }

        private static string LoginFile
        {
            get { return Path.Combine(Folder, "ScheduleBackupLogin.xml"); }
        }

        public List<SBBackupListItemXML> GetXMLBackupListFromConfMan()
        {
            return Load<List<SBBackupList>>(BackupListFile).ConvertAll(x => new SBBackupListItemXML { m_BackupList = x });
        }

        public SBBackupList ConvSBBackupList(SBBackupListItemXML sBBackupListItemXML)
        {
            return XmlLib.XMLSerializeManager.DeserializeObject<SBBackupList>(XmlLib.XMLSerializeManager.SerializeString(sBBackupListItemXML.m_BackupList));
        }

        public void SaveBackupListXml(List<SBBackupList> lstBackupList)
        {
            Save(BackupListFile, lstBackupList);
        }

        public void DeleteDeviceUID(List<Guid> lstDeviceUID)
        {
            lock (m_objLock)
            {
                List<SBBackupList> lstBackupList = Load<List<SBBackupList>>(BackupListFile);
                lstBackupList.ForEach(x => x.m_lstSBAssignTable.RemoveAll(t => lstDeviceUID.Contains(t.m_nDeviceUID)));
                Save(BackupListFile, lstBackupList);
            }
        }

        public void SetLoginXml(SBOption option)
        {
            Save(LoginFile, option);
        }

        public SBOption GetSBOption()
        {
            return Load<SBOption>(LoginFile);
        }

        public void CreateInitScheduleBackupXMLFile(string strPath)
        {
            Save(BackupListFile, new List<SBBackupList>());
        }

        public void CreateInitLoginXMLFile()
        {
            Save(LoginFile, new SBOption());
        }

        private static T Load<T>(string strFile) where T : new()
        {
            lock (m_objLock)
            {
                return File.Exists(strFile) ? XmlLib.XMLSerializeManager.DeserializeObject<T>(File.ReadAllText(strFile)) : new T();
            }
        }

        private static void Save<T>(string strFile, T obj)
        {
            lock (m_objLock)
            {
                Directory.CreateDirectory(Folder);
                using (StreamWriter writer = new StreamWriter(strFile))
                {
                    new XmlSerializer(typeof(T)).Serialize(writer, obj);
                }
            }
        }
    }

    public static class NasCtrlClass
    {
        // Log-on account of a Windows service ("" when the service is unknown).
        public static string GetWindowServiceName(string strServiceName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + strServiceName))
            {
                return key == null ? string.Empty : Convert.ToString(key.GetValue("ObjectName", string.Empty));
            }
        }

        public static bool SetWindowAccount(string strServiceName, string strID, string strPW)
        {
            // Without the installed service the scheduler runs in-process under this user: only "no account" applies.
            if (GetWindowServiceName(strServiceName) == string.Empty)
                return string.IsNullOrEmpty(strID);
            try
            {
                ProcessStartInfo info = new ProcessStartInfo("sc.exe", string.Format("config \"{0}\" obj= \"{1}\" password= \"{2}\"", strServiceName, strID, strPW))
                {
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using (Process process = Process.Start(info))
                {
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        // A drive letter ("Z:") mapped to a network share is not local; outputName gets the share path.
        public static bool IsLocalDrive(string driveName, ref string outputName)
        {
            string strRemote = GetRemotePath(driveName);
            if (strRemote == null)
                return true;

            outputName = strRemote;
            return false;
        }

        // The drive must be mapped to a share of the NAS at strIP; nNasCnt counts the drives mapped to that NAS.
        public static REC_STATUS IsCorrectAccount(string strIP, string strID, string strPW, string driveName, ref int nNasCnt)
        {
            string strPrefix = @"\\" + strIP + @"\";
            nNasCnt = 0;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Network"))
            {
                if (key != null)
                {
                    foreach (string strDrive in key.GetSubKeyNames())
                    {
                        string strRemote = GetRemotePath(strDrive);
                        if (strRemote != null && strRemote.StartsWith(strPrefix, StringComparison.OrdinalIgnoreCase))
                            nNasCnt++;
                    }
                }
            }

            string strPath = GetRemotePath(driveName);
            return strPath != null && strPath.StartsWith(strPrefix, StringComparison.OrdinalIgnoreCase) ? REC_STATUS.OK : REC_STATUS.FAIL;
        }

        private static string GetRemotePath(string driveName)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Network\" + driveName.TrimEnd(':', '\\')))
            {
                return key == null ? null : key.GetValue("RemotePath") as string;
            }
        }
    }
}
