using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    public class ArchivingScheduleListViewModel : ConfigViewModel
    {
        #region -- Field --
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        private MediaServerArchivingScheduleViewModel mediaServerArchivingScheduleViewModel;
        private SortedList<Guid, ObjectList> diskLists = new SortedList<Guid, ObjectList>();
        #endregion

        #region -- Property --
        public MediaServerArchivingScheduleViewModel MediaServerArchivingScheduleViewModel
        {
            get { return mediaServerArchivingScheduleViewModel; }
        }
        #endregion

        #region -- Singleton Pattern --
        private static ArchivingScheduleListViewModel instance;
        private ArchivingScheduleListViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            mediaServerArchivingScheduleViewModel = new MediaServerArchivingScheduleViewModel(false);
            mediaServerArchivingScheduleViewModel.DoSomethingWhenSelectionChange = OnChangeMediaServerSelection;
        }
        public static ArchivingScheduleListViewModel Instance
        {
            get
            {
                if (instance == null) instance = new ArchivingScheduleListViewModel();
                return instance;
            }
        }
        #endregion

        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("UpdateUnitList", (x) => mediaServerArchivingScheduleViewModel.UpdateUnitList((IEnumerable<BaseObj>)x.Payload));
            messenger.Messenger.Register<Message>("GetMediaServerDiskInfo", OnGetMediaServerDiskInfo);
            messenger.Messenger.Register<Message>("GetArchivingSchedule", OnGetArchivingSchedule);
            messenger.Messenger.Register<Message>("AddArchivingSchedule", (x) => ReqArchivingSchedule(((ObjectList)x.Payload).DbGuid));
            messenger.Messenger.Register<Message>("UpdateArchivingSchedule",
                (x) => mediaServerArchivingScheduleViewModel.UpdateArchivingSchedules(new List<ObjectList>() { (ObjectList)x.Payload }));
            messenger.Messenger.Register<Message>("DeleteArchivingSchedule", OnDeleteArchivingSchedule);
            configMan.RequestCall(REQ_TYPE.GET_UNIT_LIST, SUB_REQ_TYPE.ALL_UNIT, new List<BaseObj>());
        }

        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        #region -- Functions --
        private void ReqArchivingSchedule(string msUid)
        {
            configMan.RequestCall(REQ_TYPE.GET_UNIT_LIST, (SUB_REQ_TYPE)MsSubReqType.ARCHIVING_SCHEDULE, new ObjectList() { DbGuid = msUid });
        }

        private UnitModel FindMediaServer(string msUid)
        {
            return mediaServerArchivingScheduleViewModel.MediaServers.OfType<UnitModel>().FirstOrDefault(m => m.UID.ToString() == msUid);
        }

        private ArchivingScheduleModel SelectedSchedule
        {
            get
            {
                ArchivingScheduleModel model = mediaServerArchivingScheduleViewModel.SelectedItem as ArchivingScheduleModel;
                while (model != null && model.MsArchivingSchedule == null)
                    model = model.Parent as ArchivingScheduleModel;
                return model;
            }
        }

        private void OnGetUnitList(Message message)
        {
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
            mediaServerArchivingScheduleViewModel.SetMediaServerModels((IEnumerable<BaseObj>)message.Payload);
            diskLists.Clear();
            foreach (UnitModel ms in mediaServerArchivingScheduleViewModel.MediaServers.OfType<UnitModel>())
            {
                ReqArchivingSchedule(ms.UID.ToString());
                configMan.RequestCall(REQ_TYPE.GET_UNIT_LIST, (SUB_REQ_TYPE)MsSubReqType.GET_DISK_INFO, new List<BaseObj>() { ms.Unit });
            }
        }

        private void OnGetMediaServerDiskInfo(Message message)
        {
            DiskInfoList diskInfoList = (DiskInfoList)message.Payload;
            Guid msUid;
            if (diskInfoList.DiskInfo == null || !Guid.TryParse(diskInfoList.DbParentGuid, out msUid)
                || FindMediaServer(msUid.ToString()) == null)
                return;
            diskLists[msUid] = new ObjectList() { DbGuid = diskInfoList.DbParentGuid, DiskInfo = diskInfoList.DiskInfo };
        }

        private void OnGetArchivingSchedule(Message message)
        {
            ObjectList objList = (ObjectList)message.Payload;
            UnitModel ms = FindMediaServer(objList.DbGuid);
            if (ms == null)
                return;
            ms.Children.Clear();
            foreach (MsArchivingSchedule schedule in objList.MsArchivingSchedule ?? new MsArchivingSchedule[0])
                schedule.DbParentGuid = objList.DbGuid;
            mediaServerArchivingScheduleViewModel.InitArchivingSchedules(new List<ObjectList>() { objList });
        }

        private void OnDeleteArchivingSchedule(Message message)
        {
            ObjectList objList = (ObjectList)message.Payload;
            UnitModel ms = FindMediaServer(objList.DbGuid);
            if (ms == null || objList.MsArchivingSchedule == null)
                return;
            foreach (MsArchivingSchedule schedule in objList.MsArchivingSchedule)
                foreach (ArchivingScheduleModel model in ms.Children.OfType<ArchivingScheduleModel>().Where(m => m.MsArchivingSchedule.uid == schedule.uid).ToList())
                    ms.Children.Remove(model);
            mediaServerArchivingScheduleViewModel.SelectedItem = null;
        }

        private object OnChangeMediaServerSelection(MediaServerModel oldModel, MediaServerModel newModel)
        {
            mediaServerArchivingScheduleViewModel.StringDisksList = new List<string>();
            if (newModel != null && diskLists.ContainsKey(newModel.UID))
                mediaServerArchivingScheduleViewModel.SetTargetDiskList(diskLists[newModel.UID]);
            return null;
        }

        private ObjectList MakeObjectList(MsArchivingSchedule schedule)
        {
            return new ObjectList() { DbGuid = schedule.DbParentGuid, MsArchivingSchedule = new MsArchivingSchedule[] { schedule } };
        }
        #endregion

        #region -- Command --
        public ICommand AddCommand
        {
            get { return new RelayCommand(AddExecute); }
        }
        private void AddExecute()
        {
            MediaServerModel ms = mediaServerArchivingScheduleViewModel.CurrentMediaServer;
            if (ms == null)
                return;
            MsArchivingSchedule schedule = new MsArchivingSchedule();
            schedule.uid = Guid.NewGuid();
            schedule.name = "Archiving Schedule " + (FindMediaServer(ms.UID.ToString()).Children.Count + 1);
            schedule.description = "";
            schedule.DbParentGuid = ms.UID.ToString();
            schedule.MsArchivingTask = new MsArchivingTask[] { new MsArchivingTask() { name = "Task 1", description = "", period = 1, priority = 1, archiving_type = 1, target_disk = "" } };
            schedule.MsArchivingCameraUid = new MsArchivingCameraUid[0];
            configMan.RequestCall(REQ_TYPE.INSERT_UNIT, (SUB_REQ_TYPE)MsSubReqType.ARCHIVING_SCHEDULE, MakeObjectList(schedule));
        }

        public ICommand ApplyCommand
        {
            get { return new RelayCommand(ApplyExecute); }
        }
        private void ApplyExecute()
        {
            ArchivingScheduleModel model = SelectedSchedule;
            if (model == null)
                return;
            MsArchivingSchedule schedule = model.MsArchivingSchedule;
            schedule.name = model.ArchivingScheduleName;
            schedule.description = model.ArchivingScheduleDescription;
            schedule.overwrite_flag = model.UseOverWrite ? 1 : 0;
            configMan.RequestCall(REQ_TYPE.UPDATE_UNIT, (SUB_REQ_TYPE)MsSubReqType.ARCHIVING_SCHEDULE, MakeObjectList(schedule));
        }

        public ICommand DeleteCommand
        {
            get { return new RelayCommand(DeleteExecute); }
        }
        private void DeleteExecute()
        {
            ArchivingScheduleModel model = SelectedSchedule;
            if (model == null)
                return;
            TwoBtnMessageViewModel confirm = new TwoBtnMessageViewModel();
            confirm.Message = Language.GetInstance().GetText("IDS_CMS_MSG_CONFIRM_DELETE");
            confirm.MessageType = IMAGE_TYPE.WARNING_ICON;
            if (dialog.ShowDialog(this, confirm) == true)
                configMan.RequestCall(REQ_TYPE.DEL_UNIT, (SUB_REQ_TYPE)MsSubReqType.ARCHIVING_SCHEDULE, MakeObjectList(model.MsArchivingSchedule));
        }
        #endregion
    }
}
