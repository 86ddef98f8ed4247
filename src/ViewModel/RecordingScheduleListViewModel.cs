/*
 * Drives the recording schedule list page. StartService registers the messenger handlers and then
 * requests the event table and the schedule list, and the replies arrive as messages. The
 * GetUnitList handler builds a lookup of repeating schedule infos, hands the filtered list to the
 * nested AssignmentRecordingScheduleViewModel and then deregisters itself. The add, delete and
 * update handlers keep that view model's list and its linearDevices index in step. A selection
 * change in the nested view model calls back into OnSelectedRecordingScheduleChanged, which builds
 * SelectedRecordingSchedule for editing. Add, Apply and Delete only send requests and leave the
 * lists to the message handlers.
 */
namespace ConfigurationManager.ViewModel
{
    using CommonLib;
    using CommonLib.Channels;
    using CommonLib.Control;
    using ConfigurationManager;
    using ConfigurationManager.Infrastructure;
    using ConfigurationManager.Infrastructure.Localization;
    using ConfigurationManager.Interface;
    using ConfigurationManager.Model;
    using Microsoft.Practices.Unity;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using System.Windows.Threading;

    public class RecordingScheduleListViewModel : ConfigViewModel
    {
        private IConfigurationMan configMan = App.GetContainer().Resolve<IConfigurationMan>(new ResolverOverride[0]);
        private IDialogService dialog = App.GetContainer().Resolve<IDialogService>(new ResolverOverride[0]);
        /// <summary>
        /// Dispatcher of whichever thread constructs this instance.
        /// </summary>
        private Dispatcher mainThreadDispatcher;
        private IMessengerService messenger = App.GetContainer().Resolve<IMessengerService>(new ResolverOverride[0]);
        /// <summary>
        /// Created lazily on the first read of Instance; the public constructor can still create
        /// further instances.
        /// </summary>
        private static RecordingScheduleListViewModel instance = null;
        private ConfigurationManager.ViewModel.AssignmentRecordingScheduleViewModel assignmentRecordingScheduleViewModel;
        /// <summary>
        /// Holds the ScheduleInfo objects keyed by Uuid, except those that run only once. It is
        /// rebuilt on every GetUnitList reply and handed to each RecordingScheduleModel built on
        /// selection.
        /// </summary>
        private Dictionary<Guid, UnitModel> dicScheduleInfos;
        private EventInfoModel motionColorInfoContainer;
        private EventInfoModel sensorColorInfoContainer;
        private EventInfoModel videoLossColorInfoContainer;
        private EventInfoModel vaColorInfoContainer;
        private EventInfoModel audioColorInfoContainer;
        private RecordingScheduleModel selectedRecordingSchedule;

        public RecordingScheduleListViewModel()
        {
            this.assignmentRecordingScheduleViewModel = new ConfigurationManager.ViewModel.AssignmentRecordingScheduleViewModel();
            this.dicScheduleInfos = new Dictionary<Guid, UnitModel>();
            this.mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            // The callback's object return value is not used here;
            // OnSelectedRecordingScheduleChanged returns null only to fit the delegate type.
            this.assignmentRecordingScheduleViewModel.DoSomethingWhenSelectionChange = newValue => this.OnSelectedRecordingScheduleChanged(newValue);
        }

        private void AddExecute()
        {
            // A new schedule goes under the default management parent and takes a name generated
            // by configMan.
            RecordSchedule unit = new RecordSchedule {
                ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID
            };
            unit.Name = this.configMan.GetNewName(unit);
            Guid alwaysScheduleUID = this.configMan.GetAlwaysScheduleUID();
            // Fills all six slots with the always-schedule Uuid, for example six copies of the
            // same Guid, so a new schedule begins as always-on in each slot.
            unit.m_nRecordScheduleGuidArray = Enumerable.Repeat<Guid>(alwaysScheduleUID, 6).ToArray<Guid>();
            // The local lists are not touched here; new schedules enter them only through
            // OnAddUnitList.
            this.configMan.RequestCall(REQ_TYPE.REQ_SET, SUB_REQ_TYPE.REQ_SET_RCD_SCHEDULE, new List<BaseObj> { unit });
        }

        private void ApplyExecute()
        {
            // The field is null only before the first selection change. A cleared selection yields
            // a model around a fresh RecordSchedule, and that model is the one sent.
            if (this.selectedRecordingSchedule != null)
            {
                this.configMan.RequestCall(REQ_TYPE.REQ_SET, SUB_REQ_TYPE.REQ_SET_RCD_SCHEDULE, new List<BaseObj> { this.selectedRecordingSchedule.Unit });
            }
        }

        /// <summary>
        /// Always false, so this page never reports pending edits.
        /// </summary>
        public override bool CheckModification() => 
            false;

        private void DeleteExecute()
        {
            // Delete reads the nested view model's selection, not the edited
            // SelectedRecordingSchedule copy.
            if (this.assignmentRecordingScheduleViewModel.SelectedRecordingSchedule == null)
            {
                OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel {
                    Message = string.Format((string) TranslationManager.Instance.Translate("IDS_CMS_SELECT_DELETE_UNIT2"), (string) TranslationManager.Instance.Translate("IDS_CMS_REC_SCHEDULE")),
                    MessageType = IMAGE_TYPE.WARNING_ICON
                };
                this.dialog.ShowDialog(this, viewModel);
            }
            else
            {
                TwoBtnMessageViewModel viewModel2 = new TwoBtnMessageViewModel {
                    Message = Language.GetInstance().GetText("IDS_CMS_MSG_CONFIRM_DELETE"),
                    MessageType = IMAGE_TYPE.WARNING_ICON
                };
                // Only a true result from the confirmation dialog goes on to send the delete
                // request.
                if (!this.dialog.ShowDialog(this, viewModel2).Value)
                {
                    return;
                }
                // The delete uses REQ_DEL with the same sub-type as a set; removal from the lists
                // happens later, in OnDeleteUnitList.
                this.configMan.RequestCall(REQ_TYPE.REQ_DEL, SUB_REQ_TYPE.REQ_SET_RCD_SCHEDULE, new List<BaseObj> { this.assignmentRecordingScheduleViewModel.SelectedRecordingSchedule.Unit });
            }
        }

        private void OnAddUnitList(Message message)
        {
            IEnumerable<BaseObj> list = (IEnumerable<BaseObj>) message.Payload;
            foreach (BaseConfig config in list)
            {
                // An exact type match, so objects of types derived from RecordSchedule are
                // skipped.
                if ((config.GetType() == typeof(RecordSchedule)))
                {
                    UnitModel item = new UnitModel(config);
                    this.assignmentRecordingScheduleViewModel.RecordingSchedules.Add(item);
                    // linearDevices maps a UID to every UnitModel carrying it; the list for a UID
                    // is created when that UID first appears.
                    if (!this.assignmentRecordingScheduleViewModel.linearDevices.ContainsKey(item.UID))
                    {
                        this.assignmentRecordingScheduleViewModel.linearDevices[item.UID] = new List<UnitModel>();
                    }
                    this.assignmentRecordingScheduleViewModel.linearDevices[item.UID].Add(item);
                }
            }
        }

        private void OnDeleteUnitList(Message message)
        {
            IEnumerable<BaseObj> list = (IEnumerable<BaseObj>) message.Payload;
            foreach (BaseObj obj in list)
            {
                if ((obj.GetType() == typeof(RecordSchedule)))
                {
                    UnitModel parent;
                    // Uuids with no entry in linearDevices are ignored.
                    if (!this.assignmentRecordingScheduleViewModel.linearDevices.ContainsKey(((BaseConfig) obj).Uuid))
                    {
                        continue;
                    }
                    // Works on a snapshot because the loop removes items from linearDevices lists;
                    // enumerating the live list while removing from it would throw.
                    List<UnitModel> units = new List<UnitModel>();
                    units.AddRange(this.assignmentRecordingScheduleViewModel.linearDevices[((BaseConfig) obj).Uuid]);
                    using (List<UnitModel>.Enumerator enumerator = units.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            UnitModel current = enumerator.Current;
                            // RecordSchedule entries are top-level items of the list. Entries of
                            // other types are detached from their parent node instead.
                            if (current.UnitType == typeof(RecordSchedule))
                            {
                                this.assignmentRecordingScheduleViewModel.RecordingSchedules.Remove(current);
                            }
                            else
                            {
                                parent = (UnitModel) current.Parent;
                                if (parent != null)
                                {
                                    parent.DeleteChild(current);
                                }
                            }
                            this.assignmentRecordingScheduleViewModel.linearDevices[current.UID].Remove(current);
                            // Empty lists are dropped, so ContainsKey is true only for UIDs that
                            // still have entries.
                            if (this.assignmentRecordingScheduleViewModel.linearDevices[current.UID].Count == 0)
                            {
                                this.assignmentRecordingScheduleViewModel.linearDevices.Remove(current.UID);
                            }
                        }
                    }
                }
            }
        }

        private void OnGetUnitList(Message message)
        {
            // Clearing first keeps Dictionary.Add below from failing when the reply is handled
            // again after a later StartService.
            this.dicScheduleInfos.Clear();
            // Keeps RecordSchedule, ManagementServer and any ScheduleInfo that is not ONCE,
            // ordered management servers first, then schedule infos, then schedules. For example,
            // [schedule A, weekly W, once O, server M] becomes [M, W, A]. OrderBy is stable, so
            // items of the same type keep their arrival order.
            IOrderedEnumerable<BaseObj> list = from e in message.Payload as List<BaseObj>
                where ((e.GetType() == typeof(RecordSchedule)) || ((e.GetType() == typeof(ScheduleInfo)) && (((ScheduleInfo) e).m_nTimeCycle != ScheduleInfo.TIME_CYCLE.ONCE))) || (e.GetType() == typeof(CommonLib.Channels.ManagementServer))
                orderby (e.GetType() == typeof(CommonLib.Channels.ManagementServer)) ? 1 : ((e.GetType() == typeof(ScheduleInfo)) ? 2 : ((e.GetType() == typeof(RecordSchedule)) ? 3 : 4))
                select e;
            // Schedule infos are added in name order. Add throws on a repeated Uuid, so each
            // ScheduleInfo must appear only once in the payload.
            foreach (BaseObj obj in from x in list
                where x is ScheduleInfo
                orderby ((ScheduleInfo) x).Name
                select x)
            {
                this.dicScheduleInfos.Add(obj.Uuid, new UnitModel(obj));
            }
            this.assignmentRecordingScheduleViewModel.SetRecordingSchedules(list);
            // A one-shot handler: later GetUnitList messages are ignored until StartService
            // registers it again.
            this.messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(this.OnGetUnitList));
        }

        private void OnResEventTable(Message message)
        {
            // Each recognised log type sets one colour property. A later entry of the same type
            // replaces an earlier one, and other log types are ignored.
            EventTable table = (EventTable) message.Payload;
            List<EventInfo> list = table.GetList();
            foreach (EventInfo info in list)
            {
                if (info.m_nLogType == EventInfo.LOG_TYPE.LOG_DETECT_MOTION)
                {
                    this.MotionColorInfoContainer = new EventInfoModel(info);
                    continue;
                }
                if (info.m_nLogType == EventInfo.LOG_TYPE.LOG_SENSORIN)
                {
                    this.SensorColorInfoContainer = new EventInfoModel(info);
                    continue;
                }
                if (info.m_nLogType == EventInfo.LOG_TYPE.LOG_SYSTEM_VIDEOLOSS)
                {
                    this.VideoLossColorInfoContainer = new EventInfoModel(info);
                    continue;
                }
                if (info.m_nLogType == EventInfo.LOG_TYPE.LOG_DETECT_VA)
                {
                    this.VAColorInfoContainer = new EventInfoModel(info);
                    continue;
                }
                if (info.m_nLogType == EventInfo.LOG_TYPE.LOG_DETECT_AUDIO)
                {
                    this.AudioColorInfoContainer = new EventInfoModel(info);
                }
            }
        }

        private object OnSelectedRecordingScheduleChanged(UnitModel newUnitModel)
        {
            RecordingScheduleModel model;
            // A null selection still produces a model, around an empty RecordSchedule, so bindings
            // always have an object.
            if (newUnitModel == null)
            {
                model = new RecordingScheduleModel(new RecordSchedule());
            }
            else
            {
                model = new RecordingScheduleModel(ObjectExtensions.Copy<BaseConfig>(newUnitModel.BaseConfig));
            }
            // The schedule-info lookup is attached before the property is assigned, so listeners
            // notified by the setter see a filled model.
            model.SetRecordingScheduleInfo(this.dicScheduleInfos);
            this.SelectedRecordingSchedule = model;
            return null;
        }

        private void OnUpdateUnitList(Message message)
        {
            // Payloads that are not a List of BaseObj are ignored entirely.
            List<BaseObj> list = message.Payload as List<BaseObj>;
            if (list != null)
            {
                this.assignmentRecordingScheduleViewModel.UpdateUnitList(list);
                // The completion dialog appears only when the update holds at least one
                // RecordSchedule; other updates pass silently.
                if ((from e in message.Payload as IEnumerable<BaseObj>
                    where e.GetType() == typeof(RecordSchedule)
                    select (RecordSchedule) e).Count<RecordSchedule>() > 0)
                {
                    OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel {
                        Message = (string) TranslationManager.Instance.Translate("STRING_FINISHED"),
                        MessageType = IMAGE_TYPE.WARNING_ICON
                    };
                    this.dialog.ShowDialog(this, viewModel);
                }
            }
        }

        public override void StartService()
        {
            // Handlers are registered before the requests below go out, so their replies have a
            // receiver.
            this.messenger.Messenger.Register<Message>("GetUnitList", new Action<Message>(this.OnGetUnitList));
            this.messenger.Messenger.Register<Message>("AddUnitList", new Action<Message>(this.OnAddUnitList));
            this.messenger.Messenger.Register<Message>("DeleteUnitList", new Action<Message>(this.OnDeleteUnitList));
            this.messenger.Messenger.Register<Message>("UpdateUnitList", new Action<Message>(this.OnUpdateUnitList));
            this.messenger.Messenger.Register<Message>("OnResEventTable", new Action<Message>(this.OnResEventTable));
            // The event table request passes null for the list, while the schedule request passes
            // an empty list.
            this.configMan.RequestCall(REQ_TYPE.REQ_GET_EVENT_TABLE, SUB_REQ_TYPE.NONE, null);
            this.configMan.RequestCall(REQ_TYPE.REQ_GET, SUB_REQ_TYPE.REQ_GET_RCD_SCHEDULE, new List<BaseObj>());
        }

        public override void StopService()
        {
            // After this, StartService must run again before any of the messages above are
            // handled.
            this.messenger.Messenger.DeRegister(this);
        }

        public ConfigurationManager.ViewModel.AssignmentRecordingScheduleViewModel AssignmentRecordingScheduleViewModel
        {
            get => 
                this.assignmentRecordingScheduleViewModel;
            set
            {
                this.assignmentRecordingScheduleViewModel = value;
                base.RaisePropertyChanged("AssignmentRecordingScheduleViewModel");
            }
        }

        /// <summary>
        /// Each read builds a new RelayCommand.
        /// </summary>
        public ICommand AddCommand =>
            new RelayCommand(() => this.AddExecute());

        public ICommand ApplyCommand =>
            new RelayCommand(() => this.ApplyExecute());

        public EventInfoModel AudioColorInfoContainer
        {
            get => 
                this.audioColorInfoContainer;
            set
            {
                this.audioColorInfoContainer = value;
                base.RaisePropertyChanged("AudioColorInfoContainer");
            }
        }

        public ICommand DeleteCommand =>
            new RelayCommand(() => this.DeleteExecute());

        public static RecordingScheduleListViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RecordingScheduleListViewModel();
                }
                return instance;
            }
        }

        public EventInfoModel MotionColorInfoContainer
        {
            get => 
                this.motionColorInfoContainer;
            set
            {
                this.motionColorInfoContainer = value;
                base.RaisePropertyChanged("MotionColorInfoContainer");
            }
        }

        public EventInfoModel SensorColorInfoContainer
        {
            get => 
                this.sensorColorInfoContainer;
            set
            {
                this.sensorColorInfoContainer = value;
                base.RaisePropertyChanged("SensorColorInfoContainer");
            }
        }

        public RecordingScheduleModel SelectedRecordingSchedule
        {
            get => 
                this.selectedRecordingSchedule;
            set
            {
                this.selectedRecordingSchedule = value;
                base.RaisePropertyChanged("SelectedRecordingSchedule");
            }
        }

        public EventInfoModel VAColorInfoContainer
        {
            get => 
                this.vaColorInfoContainer;
            set
            {
                this.vaColorInfoContainer = value;
                base.RaisePropertyChanged("VAColorInfoContainer");
            }
        }

        public EventInfoModel VideoLossColorInfoContainer
        {
            get => 
                this.videoLossColorInfoContainer;
            set
            {
                this.videoLossColorInfoContainer = value;
                base.RaisePropertyChanged("VideoLossColorInfoContainer");
            }
        }
    }
}
