using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    public class EventActionViewModel : ConfigViewModel
    {
        #region -- Field --
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        private List<BaseObj> units = new List<BaseObj>();
        private ObservableCollection<EventInfoModel> events;
        private EventInfoModel selectedEvent;
        private ObservableCollection<UnitModel> eventActions;
        private UnitModel selectedEventAction;
        private EventActionTable action;
        private ObservableCollection<EnhancedTreeViewItem> devices;
        private UnitModel selectedDevice;
        private ObservableCollection<UnitModel> checkedOutputs = new ObservableCollection<UnitModel>();
        private ObservableCollection<EventsSequenceModel> eventsSequence = new ObservableCollection<EventsSequenceModel>();
        #endregion

        #region -- Property --
        public ObservableCollection<EventInfoModel> Events
        {
            get { return events; }
            set { events = value; RaisePropertyChanged("Events"); }
        }

        public EventInfoModel SelectedEvent
        {
            get { return selectedEvent; }
            set
            {
                selectedEvent = value;
                RaisePropertyChanged("SelectedEvent");
                RefreshEventActions();
            }
        }

        public ObservableCollection<UnitModel> EventActions
        {
            get { return eventActions; }
            set { eventActions = value; RaisePropertyChanged("EventActions"); }
        }

        public UnitModel SelectedEventAction
        {
            get { return selectedEventAction; }
            set
            {
                selectedEventAction = value;
                action = value == null ? null : ((EventActionTable)value.BaseConfig).Copy();
                RefreshEventsSequence();
                Devices = CMCommUtil.SortUnitListAsUnitModels(units, new EnhancedTreeViewItem(), new List<Type>() { typeof(Recorder), typeof(Camera), typeof(Sensor), typeof(Relay) },
                    x => x.UnitType == typeof(Recorder), x => action != null && (x.BaseUnit is Relay || x.BaseUnit is Camera),
                    x => x.Tag = new EventTypeTreeItemModel(x.UID, action.m_lstAction.Any(a => a.m_Uuid == x.UID)));
                RefreshCheckedOutputs();
                foreach (string name in new[] { "SelectedEventAction", "Name", "Enable", "Level", "Schedule", "Email", "Sound", "PopupMsg", "BroadcastFileName" })
                    RaisePropertyChanged(name);
            }
        }

        public string Name { get { return action == null ? null : action.Name; } set { action.Name = value; RaisePropertyChanged("Name"); } }
        public bool Enable { get { return action != null && action.m_bEnable; } set { action.m_bEnable = value; RaisePropertyChanged("Enable"); } }
        public int Level { get { return action == null ? 0 : action.m_nLevel; } set { action.m_nLevel = value; RaisePropertyChanged("Level"); } }
        public ScheduleInfo Schedule { get { return action == null ? null : Schedules.FirstOrDefault(s => s.Uuid == action.m_nScheduleGuid); } set { if (action != null && value != null) action.m_nScheduleGuid = value.Uuid; RaisePropertyChanged("Schedule"); } }
        public bool Email { get { return action != null && action.m_bEmail; } set { action.m_bEmail = value; RaisePropertyChanged("Email"); } }
        public bool Sound { get { return action != null && action.m_bSound; } set { action.m_bSound = value; RaisePropertyChanged("Sound"); } }
        public bool PopupMsg { get { return action != null && action.m_bPopupMsg; } set { action.m_bPopupMsg = value; RaisePropertyChanged("PopupMsg"); } }
        public string BroadcastFileName { get { return action == null ? null : action.m_strBroadcastFileName; } }

        public IEnumerable<ScheduleInfo> Schedules
        {
            get { return units.OfType<ScheduleInfo>(); }
        }

        public ObservableCollection<EnhancedTreeViewItem> Devices
        {
            get { return devices; }
            set { devices = value; RaisePropertyChanged("Devices"); }
        }

        public UnitModel SelectedDevice
        {
            get { return selectedDevice; }
            set { selectedDevice = value; RaisePropertyChanged("SelectedDevice"); }
        }

        public ObservableCollection<UnitModel> CheckedOutputs
        {
            get { return checkedOutputs; }
            set { checkedOutputs = value; RaisePropertyChanged("CheckedOutputs"); }
        }

        public ObservableCollection<EventsSequenceModel> EventsSequence
        {
            get { return eventsSequence; }
            set { eventsSequence = value; RaisePropertyChanged("EventsSequence"); }
        }
        #endregion

        #region -- Singleton Pattern --
        private static EventActionViewModel instance;
        private EventActionViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
        }
        public static EventActionViewModel Instance
        {
            get
            {
                if (instance == null) instance = new EventActionViewModel();
                return instance;
            }
        }
        #endregion

        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("AddUnitList", OnChangedUnitList);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnChangedUnitList);
            messenger.Messenger.Register<Message>("DeleteUnitList", OnChangedUnitList);
            messenger.Messenger.Register<Message>("OnResEventTable", (x) => Events = new ObservableCollection<EventInfoModel>(((EventTable)x.Payload).GetList().Select(e => new EventInfoModel(e))));
            messenger.Messenger.Register<Message>("SetEventList", (x) => Events = new ObservableCollection<EventInfoModel>((List<EventInfoModel>)x.Payload));
            messenger.Messenger.Register<Message>("ResGetBrodcastFilePath", OnResGetBrodcastFilePath);
            messenger.Messenger.Register<Message>("UpdateCheckedOutputTree", OnUpdateCheckedOutputTree);
            configMan.RequestCall(REQ_TYPE.GET_EVENT_TABLE, SUB_REQ_TYPE.NONE, null);
            configMan.RequestCall(REQ_TYPE.GET_UNIT_LIST, SUB_REQ_TYPE.ALL_UNIT, new List<BaseObj>());
        }

        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        #region -- Functions --
        private string UnitName(Guid uid)
        {
            BaseUnit unit = configMan.GetUnitWithUID(uid);
            return unit == null ? uid.ToString() : unit.Name;
        }

        private void OnGetUnitList(Message message)
        {
            units = ((IEnumerable<BaseObj>)message.Payload).ToList();
            RaisePropertyChanged("Schedules");
            RefreshEventActions();
        }

        private void OnChangedUnitList(Message message)
        {
            if (((IEnumerable<BaseObj>)message.Payload).Any(x => x is EventActionTable))
                configMan.RequestCall(REQ_TYPE.GET_UNIT_LIST, SUB_REQ_TYPE.ALL_UNIT, new List<BaseObj>());
        }

        private void RefreshEventActions()
        {
            Guid selected = action == null ? Guid.Empty : action.Uuid;
            EventActions = new ObservableCollection<UnitModel>(units.OfType<EventActionTable>()
                .Where(t => SelectedEvent != null && t.m_nCompositeEventType == (int)SelectedEvent.LogType).Select(t => new UnitModel(t)));
            SelectedEventAction = EventActions.FirstOrDefault(m => m.UID == selected);
        }

        private void RefreshEventsSequence()
        {
            EventsSequence = new ObservableCollection<EventsSequenceModel>(action == null ? new EventsSequenceModel[0] :
                action.m_lstEvent.Select((e, i) => new EventsSequenceModel() { DeviceUuid = e.m_Uuid, DeviceName = UnitName(e.m_Uuid), EventIndex = i }));
        }

        private void RefreshCheckedOutputs()
        {
            CheckedOutputs = new ObservableCollection<UnitModel>(action == null ? new UnitModel[0] :
                action.m_lstAction.Select(a => configMan.GetUnitWithUID(a.m_Uuid)).Where(u => u != null).Select(u => new UnitModel(u)));
        }

        // An output's check in the Devices tree went the other way: it goes into or out of the action's outputs.
        private void OnUpdateCheckedOutputTree(Message message)
        {
            Guid uid = Guid.Parse((string)message.Payload);
            if (action.m_lstAction.RemoveAll(a => a.m_Uuid == uid) == 0)
                action.m_lstAction.Add(new EventActionTable.BaseAction() { m_Uuid = uid });
            RefreshCheckedOutputs();
        }

        private void OnResGetBrodcastFilePath(Message message)
        {
            EventActionTable table = (EventActionTable)message.Payload;
            if (action == null || table.Uuid != action.Uuid)
                return;
            action.m_strBroadcastPath = table.m_strBroadcastPath;
            action.m_strBroadcastFileName = table.m_strBroadcastFileName;
            action.m_nBroadcastFileIndex = table.m_nBroadcastFileIndex;
            RaisePropertyChanged("BroadcastFileName");
        }
        #endregion

        #region -- Command --
        public ICommand AddCommand
        {
            get { return new RelayCommand(AddExecute); }
        }
        private void AddExecute()
        {
            if (SelectedEvent == null)
                return;
            EventActionTable table = new EventActionTable();
            table.Name = SelectedEvent.EventName;
            table.m_bEnable = true;
            table.m_nLevel = 1;
            table.m_nScheduleGuid = configMan.GetAlwaysScheduleUID();
            table.m_nCompositeEventType = (int)SelectedEvent.LogType;
            configMan.RequestCall(REQ_TYPE.INSERT_UNIT, SUB_REQ_TYPE.NONE, new List<BaseObj>() { table });
        }

        public ICommand ApplyCommand
        {
            get { return new RelayCommand(ApplyExecute); }
        }
        private void ApplyExecute()
        {
            if (action == null)
                return;
            configMan.RequestCall(REQ_TYPE.UPDATE_UNIT, SUB_REQ_TYPE.NONE, new List<BaseObj>() { action.Copy() });
        }

        public ICommand AddEventsSequenceCommand
        {
            get { return new RelayCommand(AddEventsSequenceExecute); }
        }
        private void AddEventsSequenceExecute()
        {
            if (action == null || SelectedDevice == null)
                return;
            action.m_lstEvent.Add(new EventActionTable.BaseEvent() { m_Uuid = SelectedDevice.UID });
            RefreshEventsSequence();
        }

        public ICommand DeleteEventsSequenceCommand
        {
            get { return new RelayCommand(DeleteEventsSequenceExecute); }
        }
        private void DeleteEventsSequenceExecute()
        {
            if (action == null || SelectedDevice == null)
                return;
            action.m_lstEvent.RemoveAll(e => e.m_Uuid == SelectedDevice.UID);
            RefreshEventsSequence();
        }

        public ICommand DeleteCommand
        {
            get { return new RelayCommand(DeleteExecute); }
        }
        private void DeleteExecute()
        {
            if (action == null)
                return;
            TwoBtnMessageViewModel confirm = new TwoBtnMessageViewModel();
            confirm.Message = Language.GetInstance().GetText("IDS_CMS_MSG_CONFIRM_DELETE");
            confirm.MessageType = IMAGE_TYPE.WARNING_ICON;
            if (dialog.ShowDialog(this, confirm) == true)
                configMan.RequestCall(REQ_TYPE.DEL_UNIT, SUB_REQ_TYPE.NONE, new List<BaseObj>() { action.Copy() });
        }

        public ICommand GetBroadcastFileCommand
        {
            get { return new RelayCommand(GetBroadcastFileExecute); }
        }
        private void GetBroadcastFileExecute()
        {
            if (action != null)
                configMan.RequestCall(REQ_TYPE.GET_UNIT_LIST, (SUB_REQ_TYPE)EventActionType.BRODCASTCONTINUESRECORDING_STATUS, new List<BaseObj>() { action.Copy() });
        }

        public ICommand PopEmailOptionCommand
        {
            get { return new RelayCommand(PopEmailOptionExecute); }
        }
        private void PopEmailOptionExecute()
        {
            ManagementServer server = units.OfType<ManagementServer>().FirstOrDefault();
            if (server == null)
                return;
            ClientConfig config = units.OfType<ClientConfig>().FirstOrDefault();
            EventOptionViewModel option = EventOptionViewModel.Instance;
            option.MgmtServerInfo = new MgmtServerModel(server.Copy(), config == null ? new ClientConfig() : config.Copy());
            option.Users = CMCommUtil.SortUnitListAsUnitModels(units, new EnhancedTreeViewItem(), new List<Type>() { typeof(UserGroup), typeof(User) },
                x => x.UnitType == typeof(UserGroup));
            option.StartService();
            dialog.ShowDialog(this, option);
            option.StopService();
        }
        #endregion
    }
}
