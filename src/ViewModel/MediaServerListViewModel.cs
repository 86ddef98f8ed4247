using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using static DataManMS.Enumerations;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    public class MediaServerListViewModel : ConfigViewModel
    {
        #region -- Field --
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private AssignmentMediaServerViewModel assignmentMediaServerViewModel;
        private MediaServerModel selectedMediaServer;
        // Record, Released, System, Archive and Restore disks (MediaServerModel.DiskStatus).
        private static readonly List<DISK_STATUS> diskStatusFilter = new uint[] { 1, 2, 4, 5, 6 }.Select(x => (DISK_STATUS)x).ToList();
        #endregion

        #region -- Property --
        public AssignmentMediaServerViewModel AssignmentMediaServerViewModel
        {
            get { return assignmentMediaServerViewModel; }
        }

        public MediaServerModel SelectedMediaServer
        {
            get { return selectedMediaServer; }
            set
            {
                selectedMediaServer = value;
                RaisePropertyChanged("SelectedMediaServer");
            }
        }
        #endregion

        #region -- Singleton Pattern --
        private static MediaServerListViewModel instance;
        private MediaServerListViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            assignmentMediaServerViewModel = new AssignmentMediaServerViewModel();
            assignmentMediaServerViewModel.DoSomethingWhenSelectionChange = OnChangeMediaServerModelSelection;
        }
        public static MediaServerListViewModel Instance
        {
            get
            {
                if (instance == null) instance = new MediaServerListViewModel();
                return instance;
            }
        }
        #endregion

        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            messenger.Messenger.Register<Message>("GetMediaServerDiskInfo", OnGetMediaServerDiskInfo);
            messenger.Messenger.Register<Message>("GetMediaServerRecordInfo", OnGetMediaServerRecordInfo);
            messenger.Messenger.Register<Message>("OnUpdateRSDiskInfo", OnUpdateRSDiskInfo);
            configMan.RequestCall(REQ_TYPE.GET_UNIT_LIST, SUB_REQ_TYPE.ALL_UNIT, new List<BaseObj>());
        }

        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        #region -- Functions --
        private MediaServerModel FindMediaServer(string uid)
        {
            Guid guid;
            if (assignmentMediaServerViewModel.MediaServers == null || !Guid.TryParse(uid, out guid))
                return null;
            return assignmentMediaServerViewModel.MediaServers.FirstOrDefault(m => m.UID == guid);
        }

        private void OnGetUnitList(Message message)
        {
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
            assignmentMediaServerViewModel.SetMediaServerModels((IEnumerable<BaseObj>)message.Payload);
            SelectedMediaServer = null;
            foreach (MediaServerModel ms in assignmentMediaServerViewModel.MediaServers)
            {
                configMan.RequestCall(REQ_TYPE.GET_UNIT_LIST, (SUB_REQ_TYPE)MsSubReqType.GET_DISK_INFO, new List<BaseObj>() { ms.Unit });
                configMan.RequestCall(REQ_TYPE.GET_UNIT_LIST, (SUB_REQ_TYPE)MsSubReqType.GET_RECORD_INFO, new List<BaseObj>() { ms.Unit });
            }
        }

        private void OnUpdateUnitList(Message message)
        {
            if (assignmentMediaServerViewModel.MediaServers != null)
                assignmentMediaServerViewModel.UpdateUnitList((IEnumerable<BaseObj>)message.Payload);
        }

        private void OnGetMediaServerDiskInfo(Message message)
        {
            DiskInfoList diskInfoList = (DiskInfoList)message.Payload;
            if (diskInfoList.DiskInfo != null && FindMediaServer(diskInfoList.DbParentGuid) != null)
                assignmentMediaServerViewModel.SetDiskInfoModels(diskInfoList.DiskInfo, diskStatusFilter);
        }

        private void OnGetMediaServerRecordInfo(Message message)
        {
            RecordInfo recInfo = (RecordInfo)message.Payload;
            MediaServerModel ms = FindMediaServer(recInfo.DbParentGuid);
            if (ms != null)
                ms.RecInfo = recInfo;
        }

        private void OnUpdateRSDiskInfo(Message message)
        {
            DiskInfo diskInfo = (DiskInfo)message.Payload;
            MediaServerModel ms = FindMediaServer(diskInfo.DbParentGuid);
            if (ms == null)
                return;
            MediaServerModel old = ms.Children.OfType<MediaServerModel>().FirstOrDefault(d => d.diskInfo.DiskName == diskInfo.DiskName);
            if (old == null)
                return;
            MediaServerModel disk = new MediaServerModel(diskInfo);
            disk.Parent = ms;
            ms.Children[ms.Children.IndexOf(old)] = disk;
        }

        private object OnChangeMediaServerModelSelection(MediaServerModel oldModel, MediaServerModel newModel)
        {
            MediaServerModel current = assignmentMediaServerViewModel.CurrentMediaServer;
            SelectedMediaServer = current == null ? null : assignmentMediaServerViewModel.MediaServers.FirstOrDefault(m => m.UID == current.UID);
            return null;
        }
        #endregion

        #region -- Command --
        public ICommand ApplyCommand
        {
            get { return new RelayCommand(ApplyExecute); }
        }
        private void ApplyExecute()
        {
            if (SelectedMediaServer == null)
                return;
            ObjectList objList = new ObjectList();
            objList.DbGuid = SelectedMediaServer.UID.ToString();
            objList.DiskInfo = SelectedMediaServer.Children.OfType<MediaServerModel>().Select(d => d.diskInfo).ToArray();
            foreach (DiskInfo diskInfo in objList.DiskInfo)
                diskInfo.DbParentGuid = objList.DbGuid;
            if (SelectedMediaServer.RecInfo != null)
            {
                SelectedMediaServer.RecInfo.DbParentGuid = objList.DbGuid;
                objList.RecordInfo = new RecordInfo[] { SelectedMediaServer.RecInfo };
            }
            if (objList.DiskInfo.Length == 0)
                objList.DiskInfo = null;
            configMan.RequestCall(REQ_TYPE.UPDATE_UNIT, (SUB_REQ_TYPE)MsSubReqType.SET_DISK_INFO, objList);
        }
        #endregion
    }
}
