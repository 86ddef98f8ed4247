/*
 * Backs the schedule management screen. It shows the schedule units received from the
 * configuration service as a tree and lets the user pick one. The user can edit its hourly time
 * ranges in a daily or weekly grid, or edit the holiday schedule in its own grid. Add, update and
 * delete requests go out through IConfigurationMan.RequestCall, and the results are applied to
 * Schedules by handlers for the GetUnitList, AddUnitList, DeleteUnitList and UpdateUnitList
 * messages. Editing works on a copy held in SelectedUnit.
 * CalculateDailyScheduleInfoBySelectedCells turns grid selections into hour ranges, and
 * ApplyScheduleInfoWithNewValue merges those ranges into, or cuts them out of, the stored ranges;
 * the child editors reach the same merge through the ApplyScheduleSettingFromTimePicker callback.
 */
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using ConfigurationManager.View;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;

namespace ConfigurationManager.ViewModel
{
    public class ScheduleManagementViewModel : ConfigViewModel
    {
        #region Declare Variables
        /// <summary>
        /// Source of the schedule list and target of every add, update and delete request; no
        /// RequestCall result is used here, the message handlers below apply the outcome when the
        /// matching message arrives.
        /// </summary>
        IConfigurationMan configMan;
        IMessengerService messenger;
        IDialogService dialog;
        /// <summary>
        /// Dispatcher of the thread that constructed the instance; used only to queue the rollback
        /// in the SelectedTimeSchedule setter.
        /// </summary>
        Dispatcher mainThreadDispatcher;
        #endregion

        #region Construction and Initialization
        private static ScheduleManagementViewModel instance;

        /// <summary>
        /// Used by Instance: resolves the services from the container but, unlike the public
        /// constructor, registers no handlers and sends no request, so an instance made here stays
        /// idle until StartService runs.
        /// </summary>
        private ScheduleManagementViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Lazily creates the shared instance through the private constructor on first read.
        /// </summary>
        public static ScheduleManagementViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new ScheduleManagementViewModel();
                return instance;
            }
        }

        /// <summary>
        /// Injection constructor: stores the services, subscribes to the four unit-list messages
        /// and asks for the schedule list at once, whose reply reaches OnGetUnitList.
        /// ChangeLanguage is subscribed only in StartService, not here.
        /// </summary>
        public ScheduleManagementViewModel(ConfigurationManager.Interface.IConfigurationMan configMan, ConfigurationManager.Interface.IMessengerService messenger, ConfigurationManager.Interface.IDialogService dialog)
        {
            this.configMan = configMan;
            this.messenger = messenger;
            this.dialog = dialog;
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;

            this.messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            this.messenger.Messenger.Register<Message>("AddUnitList", OnAddUnitList);
            this.messenger.Messenger.Register<Message>("DeleteUnitList", OnDeleteUnitList);
            this.messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);

            this.configMan.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.SUB_SCHEDULE_LIST, new List<BaseObj>());
        }

        /// <summary>
        /// Subscribes the same four handlers plus ChangeLanguage and requests the list again; since
        /// OnGetUnitList unsubscribes itself after one reply, this re-registration is what lets a
        /// later start rebuild the tree.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("AddUnitList", OnAddUnitList);
            messenger.Messenger.Register<Message>("DeleteUnitList", OnDeleteUnitList);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);

            configMan.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.SUB_SCHEDULE_LIST, new List<BaseObj>());
        }

        /// <summary>
        /// Drops this instance's messenger subscriptions; the tree and selection are kept and stay
        /// visible until a new list reply replaces them.
        /// </summary>
        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        /// <summary>
        /// Returns false regardless of any edited ranges held in the SelectedUnit copy.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }

        /// <summary>
        /// Unsubscribes from the messenger before base disposal and forces a full garbage
        /// collection.
        /// </summary>
        public override void Dispose()
        {
            messenger.Messenger.DeRegister(this);
            GC.Collect();
            base.Dispose();
        }
        #endregion

        #region Props for ScheduleManagement

        /// <summary>
        /// Tree bound to the list pane; OnGetUnitList replaces it wholesale, the add, delete and
        /// update handlers change it in place.
        /// </summary>
        ObservableCollection<EnhancedTreeViewItem> schedules;
        public ObservableCollection<EnhancedTreeViewItem> Schedules
        {
            get
            {
                return schedules;
            }
            set
            {
                schedules = value;
                RaisePropertyChanged("Schedules");
            }
        }

        UnitModel selectedUnit;
        public UnitModel SelectedUnit
        {
            get
            {
                return selectedUnit;
            }
            set
            {
                // The passed model is never kept: value.BaseConfig.Copy() is wrapped in a new
                // ScheduleModel, so grid edits touch only that object until ApplyExecute sends
                // SelectedUnit.Unit. The cycle is written to the field, not the
                // SelectedTimeSchedule property, to skip its confirmation dialog and range reset.
                // Setting null clears the selection but leaves SelectedViewModel as it was.
                selectedUnit = value == null ? null : new ScheduleModel(value.BaseConfig.Copy());
                RaisePropertyChanged("SelectedUnit");

                if (selectedUnit != null)
                {
                    selectedTimeSchedule = ((ScheduleInfo)selectedUnit.BaseConfig).m_nTimeCycle;
                    RaisePropertyChanged("SelectedTimeSchedule");

                    // Any cycle other than DAILY, such as HOLIDAY or TS_EVENT, gets the weekly
                    // editor.
                    if (((ScheduleInfo)selectedUnit.BaseConfig).m_nTimeCycle != ScheduleInfo.TIME_CYCLE.DAILY)
                        SelectedViewModel = new WeeklyScheduleInfoViewModel(selectedUnit, ApplyScheduleSettingFromTimePicker);
                    else
                        SelectedViewModel = new DailyScheduleInfoViewModel(selectedUnit, ApplyScheduleSettingFromTimePicker);
                }
            }
        }

        /// <summary>
        /// Editor for the current schedule's grid; rebuilt whenever the selection or confirmed
        /// cycle changes, and read by SetExecute and ApplyScheduleSettingFromTimePicker for its
        /// selected cells and unit.
        /// </summary>
        DeviceConnectionInfoBaseViewModel selectedViewModel;
        public DeviceConnectionInfoBaseViewModel SelectedViewModel
        {
            get
            {
                return selectedViewModel;
            }
            set
            {
                selectedViewModel = value;
                RaisePropertyChanged("SelectedViewModel");
            }
        }

        /// <summary>
        /// Set only by OptionExecute; SetExecute, ApplyExecute(true) and the holiday branch of
        /// ApplyScheduleSettingFromTimePicker read its SelectedUnit, so those paths expect
        /// OptionExecute to have run.
        /// </summary>
        HolidayScheduleSettingViewModel holidayScheduleSettingViewModel;
        public HolidayScheduleSettingViewModel HolidayScheduleSettingViewModel
        {
            get
            {
                return holidayScheduleSettingViewModel;
            }
            set
            {
                holidayScheduleSettingViewModel = value;
                RaisePropertyChanged("HolidayScheduleSettingViewModel");
            }
        }

        /// <summary>
        /// Holiday schedule picked out of the last list reply; OnGetUnitList writes the field
        /// directly, so no change notification is raised for it.
        /// </summary>
        UnitModel holidaySchedule;
        public UnitModel HolidaySchedule
        {
            get
            {
                return holidaySchedule;
            }
            set
            {
                holidaySchedule = value;
                RaisePropertyChanged("HolidaySchedule");
            }
        }

        /// <summary>
        /// A new list on every read offering only DAILY and WEEKLY; HOLIDAY and the other cycles
        /// can't be chosen here.
        /// </summary>
        public List<ScheduleInfo.TIME_CYCLE> TimeCycles
        {
            get
            {
                return new List<ScheduleInfo.TIME_CYCLE>() { ScheduleInfo.TIME_CYCLE.DAILY, ScheduleInfo.TIME_CYCLE.WEEKLY };
            }
        }

        ScheduleInfo.TIME_CYCLE selectedTimeSchedule;
        public ScheduleInfo.TIME_CYCLE SelectedTimeSchedule
        {
            get
            {
                return selectedTimeSchedule;
            }
            set
            {
                // There is no check for an unchanged value: every assignment through the property
                // publishes the new value and then asks for confirmation, because a change of
                // cycle wipes all ranges.
                var prevSelectedTimeSchedule = selectedTimeSchedule;
                selectedTimeSchedule = value;
                RaisePropertyChanged("SelectedTimeSchedule");

                var vm = new TwoBtnMessageViewModel();
                vm.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_SCHEDULE_INFO_INIT_ON_CHANGE_CYCLE");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                // On cancel the old value is queued on the dispatcher so the restore runs after
                // this setter has returned, giving the bound selector a second notification that
                // moves it back.
                if (!dialog.ShowDialog(this, vm).Value)
                {
                    mainThreadDispatcher.BeginInvoke(new Action(() =>
                    {
                        selectedTimeSchedule = prevSelectedTimeSchedule;
                        RaisePropertyChanged("SelectedTimeSchedule");
                    }));
                    return;
                }

                // With nothing selected only the field changes; there are no ranges to reset.
                if (selectedUnit == null)
                    return;

                // Confirming replaces every range with empty days: one DailySchedule for DAILY,
                // seven for WEEKLY, indexed Sunday 0 to Saturday 6 as SetExecute and
                // ApplyScheduleSettingFromTimePicker expect. Other cycle values change only the
                // field.
                if (selectedTimeSchedule == ScheduleInfo.TIME_CYCLE.DAILY)
                {
                    ((ScheduleInfo)selectedUnit.BaseConfig).m_nTimeCycle = ScheduleInfo.TIME_CYCLE.DAILY;
                    ((ScheduleInfo)selectedUnit.BaseConfig).m_lstSchedule = new List<ScheduleInfo.DailySchedule>() { new ScheduleInfo.DailySchedule() };
                    SelectedViewModel = new DailyScheduleInfoViewModel(selectedUnit, ApplyScheduleSettingFromTimePicker);
                }
                else if (selectedTimeSchedule == ScheduleInfo.TIME_CYCLE.WEEKLY)
                {
                    ((ScheduleInfo)selectedUnit.BaseConfig).m_nTimeCycle = ScheduleInfo.TIME_CYCLE.WEEKLY;
                    ((ScheduleInfo)selectedUnit.BaseConfig).m_lstSchedule = new List<ScheduleInfo.DailySchedule>() { new ScheduleInfo.DailySchedule(), new ScheduleInfo.DailySchedule(), new ScheduleInfo.DailySchedule(),
                                                                                                                    new ScheduleInfo.DailySchedule(), new ScheduleInfo.DailySchedule(), new ScheduleInfo.DailySchedule(), new ScheduleInfo.DailySchedule() };
                    SelectedViewModel = new WeeklyScheduleInfoViewModel(selectedUnit, ApplyScheduleSettingFromTimePicker);
                }
            }
        }
        #endregion

        # region Handle Message Box
        /// <summary>
        /// Handles the list reply by rebuilding Schedules under a management root from the payload.
        /// The first lambda accepts ScheduleInfo units whose cycle is not HOLIDAY; the second
        /// matches those whose cycle is HOLIDAY, TS_EVENT or UNCERTAIN. The third, given such a
        /// unit, stores a HOLIDAY one in holidaySchedule, deletes it from rootItem and returns
        /// null.
        /// </summary>
        protected void OnGetUnitList(Message message)
        {
            var classList = new List<Type>() { typeof(ScheduleInfo) };
            var rootItem = new UnitModel(new BaseUnit(CHANNEL_TYPE.MGMT));

            Schedules = CMCommUtil.SortUnitListAsUnitModels(((IEnumerable<BaseObj>)message.Payload)
                                                            , rootItem
                                                            , classList
                                                            , x => x.UnitType == typeof(ScheduleInfo) && ((ScheduleInfo)x.BaseConfig).m_nTimeCycle != ScheduleInfo.TIME_CYCLE.HOLIDAY
                                                            , u => u.UnitType == typeof(ScheduleInfo) && ((((ScheduleInfo)u.BaseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.HOLIDAY || ((ScheduleInfo)u.BaseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.TS_EVENT)
                                                            || ((ScheduleInfo)u.BaseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.UNCERTAIN)
                                                            , u =>
                                                                {
                                                                    if (((ScheduleInfo)u.BaseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.HOLIDAY)
                                                                        holidaySchedule = u;
                                                                    rootItem.DeleteChild(u);
                                                                    return null;
                                                                }
                                                            , true
                                                            );
            // If the selected schedule is missing from the new tree, a throwaway schedule with
            // empty days for the current cycle is selected and then cleared: the first assignment
            // swaps in a blank editor, the second clears the selection while that blank editor
            // stays shown.
            if (SelectedUnit != null && CMCommUtil.FindUnitModelByUID(Schedules, SelectedUnit.UID) == null)
            {
                var updateSchedule = new ScheduleInfo();
                updateSchedule.m_nTimeCycle = SelectedTimeSchedule;
                updateSchedule.m_lstSchedule = SelectedTimeSchedule == ScheduleInfo.TIME_CYCLE.DAILY ? new List<ScheduleInfo.DailySchedule>() { new ScheduleInfo.DailySchedule() }
                                                                : new List<ScheduleInfo.DailySchedule>() { new ScheduleInfo.DailySchedule(), new ScheduleInfo.DailySchedule(), new ScheduleInfo.DailySchedule(), new ScheduleInfo.DailySchedule(), new ScheduleInfo.DailySchedule(), new ScheduleInfo.DailySchedule(), new ScheduleInfo.DailySchedule() };

                SelectedUnit = new UnitModel(updateSchedule); 
                SelectedUnit = null;
            }
            // Unsubscribes itself after one reply, so later list messages are ignored until
            // StartService registers again.
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }

        /// <summary>
        /// Appends each ScheduleInfo in the payload as a new top-level item; the exact type test
        /// skips other types, subclasses included. Relies on OnGetUnitList having built Schedules
        /// first.
        /// </summary>
        private void OnAddUnitList(Message message)
        {
            var units = from e in ((IEnumerable<BaseObj>)message.Payload) where e.GetType() == typeof(ScheduleInfo) select e;
            foreach (ScheduleInfo unit in units)
            {
                Schedules.Add(new UnitModel(unit));
            }
        }

        private void OnDeleteUnitList(Message message)
        {
            // Removes each ScheduleInfo in the payload from the top level of Schedules by UID; a
            // UID not found there is ignored.
            var units = from e in ((IEnumerable<BaseObj>)message.Payload) where e.GetType() == typeof(ScheduleInfo) select e;
            foreach (ScheduleInfo unit in units)
            {
                int index = Schedules.ToList().FindIndex(u => ((UnitModel)u).UID == unit.Uuid);
                if (index != -1)
                    Schedules.RemoveAt(index);
            }

            // When the last schedule is gone the editor is reset to a blank one, using the same
            // select-then-clear pair as OnGetUnitList.
            if (Schedules.Count == 0)
            {
                var newOne = new ScheduleInfo();
                newOne.m_nTimeCycle = SelectedTimeSchedule;
                newOne.m_lstSchedule = SelectedTimeSchedule == ScheduleInfo.TIME_CYCLE.DAILY ? new List<ScheduleInfo.DailySchedule>() { new ScheduleInfo.DailySchedule() } 
                                                : new List<ScheduleInfo.DailySchedule>() { new ScheduleInfo.DailySchedule(), new ScheduleInfo.DailySchedule(), new ScheduleInfo.DailySchedule(), new ScheduleInfo.DailySchedule(), new ScheduleInfo.DailySchedule(), new ScheduleInfo.DailySchedule(), new ScheduleInfo.DailySchedule() };

                SelectedUnit = new UnitModel(newOne);
                SelectedUnit = null;
            }
        }

        private void OnChangeLanguage(Message message)
        {
            // Only forwards the language once OptionExecute has created the holiday editor.
            if (HolidayScheduleSettingViewModel != null)
                HolidayScheduleSettingViewModel.SetLanguageForControls((LANGUAGE_TYPE)message.Payload);
        }

        private void OnUpdateUnitList(Message message)
        {
            // Copies the name, time cycle and range list from each updated ScheduleInfo onto the
            // tree item that CMCommUtil.FindUnitModelByUID finds for its UID. The query is lazy,
            // so units.Count() below runs the filter over the payload again.
            var units = from u in message.Payload as IEnumerable<BaseObj> where u.GetType() == typeof(ScheduleInfo) select u;

            foreach (ScheduleInfo unit in units)
            {
                var findUnit = CMCommUtil.FindUnitModelByUID(Schedules, unit.Uuid);
                if (findUnit != null)
                {
                    if (App.GetUseDeviceName())
                        findUnit.Name = unit.Name;
                    else
                        findUnit.Name = unit.Name;

                    if (findUnit.UnitType == typeof(ScheduleInfo) && unit.GetType() == typeof(ScheduleInfo))
                    {
                        ((ScheduleInfo)findUnit.BaseConfig).m_nTimeCycle = unit.m_nTimeCycle;
                        ((ScheduleInfo)findUnit.BaseConfig).m_lstSchedule = unit.m_lstSchedule;
                    }
                }
            }
            
            // 완료 메시지
            if (units.Count() > 0)
            {
                // The finished notice appears for any message holding at least one ScheduleInfo,
                // whether or not a tree item matched it.
                var vm = new OneBtnMessageViewModel();
                vm.Message = (string)TranslationManager.Instance.Translate("STRING_FINISHED");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;

                dialog.ShowDialog(this, vm);
            }
        }

        #endregion
        #region Handle Command

        public ICommand ApplyCommand
        {
            get
            {
                // A new command on every read; its bool parameter picks the holiday schedule over
                // the selected one.
                return new RelayCommand<bool>(x => ApplyExecute(x));
            }
        }

        /// <summary>
        /// Sends the edited copy as an UPDATE, whose reply arrives as UpdateUnitList. A warning
        /// replaces the request only when nothing is selected and the call is not for the holiday
        /// schedule.
        /// </summary>
        private void ApplyExecute(bool isForHoliday)
        {
            if (SelectedUnit == null && !isForHoliday)
            {
                var vm = new OneBtnMessageViewModel();
                vm.Message = string.Format((string)TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_UPDATE_UNIT"), (string)TranslationManager.Instance.Translate("IDS_CMS_SCHEDULE"));
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
                return;
            }

            BaseObj requestUnit = null;
            if (isForHoliday)
                requestUnit = HolidayScheduleSettingViewModel.SelectedUnit.Unit;
            else
                requestUnit = SelectedUnit.Unit;

            configMan.RequestCall(REQ_TYPE.UPDATE, SUB_REQ_TYPE.SUB_SCHEDULE, new List<BaseObj>() { requestUnit });
        }

        public ICommand SetCommand
        {
            get
            {
                // The int parameter carries a ScheduleScreenTouchMode value from the grid.
                return new RelayCommand<int>(x => SetExecute(x));
            }
        }

        /// <summary>
        /// 스케줄 편집 핸들러
        /// </summary>
        private void SetExecute(int invokeFrom)
        {
            // ASSIGN and ASSIGN_FOR_WCLOCK add the selected hours, every other mode removes them.
            // ASSIGN and REMOVE act on the main editor; all other modes act on the holiday editor,
            // whose schedule is edited as one day at index 0. Column headers must parse as hour
            // numbers.
            bool isAssign = invokeFrom == (int)DeviceConnectionInfoBaseViewModel.ScheduleScreenTouchMode.ASSIGN ||
                            invokeFrom == (int)DeviceConnectionInfoBaseViewModel.ScheduleScreenTouchMode.ASSIGN_FOR_WCLOCK ? true : false;

            IList<System.Windows.Controls.DataGridCellInfo> selectedCells = null;
            ScheduleModel upperSchedule = null;
            if (invokeFrom == (int)DeviceConnectionInfoBaseViewModel.ScheduleScreenTouchMode.ASSIGN ||
                invokeFrom == (int)DeviceConnectionInfoBaseViewModel.ScheduleScreenTouchMode.REMOVE)
            {
                selectedCells = SelectedViewModel.SelectedCells as IList<System.Windows.Controls.DataGridCellInfo>;
                upperSchedule = ((ScheduleModel)SelectedViewModel.SelectedUnit);
            }
            else
            {
                selectedCells = HolidayScheduleSettingViewModel.SelectedCells as IList<System.Windows.Controls.DataGridCellInfo>;
                upperSchedule = ((ScheduleModel)HolidayScheduleSettingViewModel.SelectedUnit);
            }

            // An empty selection, or one that is not a list of DataGridCellInfo, changes nothing
            // and skips the refresh.
            if (selectedCells == null || selectedCells.Count == 0)
                return;

            if (invokeFrom == (int)DeviceConnectionInfoBaseViewModel.ScheduleScreenTouchMode.ASSIGN ||
                invokeFrom == (int)DeviceConnectionInfoBaseViewModel.ScheduleScreenTouchMode.REMOVE)
            {
                // The cycle is read from SelectedUnit, while the ranges are written into the
                // editor's own unit.
                if (((ScheduleInfo)SelectedUnit.BaseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.DAILY)
                {
                    // Sorting by hour is required because
                    // CalculateDailyScheduleInfoBySelectedCells joins only cells that are
                    // neighbours in list order.
                    var sortedSelectedCells = selectedCells.OrderBy(e => int.Parse(e.Column.Header.ToString())).ToList();
                    ApplyScheduleInfoWithNewValue(((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[0], CalculateDailyScheduleInfoBySelectedCells(sortedSelectedCells), isAssign);
                }
                else if (((ScheduleInfo)SelectedUnit.BaseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.WEEKLY)
                {
                    selectedCells = selectedCells.Where(e => e.Column.Header != null).ToList();
                    // Cells in columns without a header were dropped just above so int.Parse never
                    // sees null. Each day's cells are then picked by the row's NameOfDay and
                    // merged or cut into the day list at Sunday 0 through Saturday 6.
                    var sundaySchedule = selectedCells.OrderBy(e => int.Parse(e.Column.Header.ToString())).Where(e => ((DailySchedule)e.Item).nameOfDay == DailySchedule.NameOfDay.Sunday).ToList();
                    ApplyScheduleInfoWithNewValue(((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[0], CalculateDailyScheduleInfoBySelectedCells(sundaySchedule), isAssign);
                    var mondaySchedule = selectedCells.OrderBy(e => int.Parse(e.Column.Header.ToString())).Where(e => ((DailySchedule)e.Item).nameOfDay == DailySchedule.NameOfDay.Monday).ToList();
                    ApplyScheduleInfoWithNewValue(((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[1], CalculateDailyScheduleInfoBySelectedCells(mondaySchedule), isAssign);
                    var tuesdaySchedule = selectedCells.OrderBy(e => int.Parse(e.Column.Header.ToString())).Where(e => ((DailySchedule)e.Item).nameOfDay == DailySchedule.NameOfDay.Tuesday).ToList();
                    ApplyScheduleInfoWithNewValue(((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[2], CalculateDailyScheduleInfoBySelectedCells(tuesdaySchedule), isAssign);
                    var wednesdaySchedule = selectedCells.OrderBy(e => int.Parse(e.Column.Header.ToString())).Where(e => ((DailySchedule)e.Item).nameOfDay == DailySchedule.NameOfDay.Wednesday).ToList();
                    ApplyScheduleInfoWithNewValue(((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[3], CalculateDailyScheduleInfoBySelectedCells(wednesdaySchedule), isAssign);
                    var thursdaySchedule = selectedCells.OrderBy(e => int.Parse(e.Column.Header.ToString())).Where(e => ((DailySchedule)e.Item).nameOfDay == DailySchedule.NameOfDay.Thursday).ToList();
                    ApplyScheduleInfoWithNewValue(((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[4], CalculateDailyScheduleInfoBySelectedCells(thursdaySchedule), isAssign);
                    var fridaySchedule = selectedCells.OrderBy(e => int.Parse(e.Column.Header.ToString())).Where(e => ((DailySchedule)e.Item).nameOfDay == DailySchedule.NameOfDay.Friday).ToList();
                    ApplyScheduleInfoWithNewValue(((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[5], CalculateDailyScheduleInfoBySelectedCells(fridaySchedule), isAssign);
                    var saturdaySchedule = selectedCells.OrderBy(e => int.Parse(e.Column.Header.ToString())).Where(e => ((DailySchedule)e.Item).nameOfDay == DailySchedule.NameOfDay.Saturday).ToList();
                    ApplyScheduleInfoWithNewValue(((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[6], CalculateDailyScheduleInfoBySelectedCells(saturdaySchedule), isAssign);
                }
            }
            else
            {
                var sortedSelectedCells = selectedCells.OrderBy(e => int.Parse(e.Column.Header.ToString())).ToList();
                ApplyScheduleInfoWithNewValue(((ScheduleInfo)HolidayScheduleSettingViewModel.SelectedUnit.BaseConfig).m_lstSchedule[0], CalculateDailyScheduleInfoBySelectedCells(sortedSelectedCells), isAssign);
            }
            // Lets the model rebuild its display after the ranges changed in place.
            upperSchedule.RefreshScheduleInfo();
        }

        /// <summary>
        /// Turns sorted hour cells into ranges: each run of consecutive hours becomes one item from
        /// h:00:00 to the last hour's :59:59, all on one fixed calendar date so only the time of
        /// day counts. Example: headers 1, 2, 3, 7 give 01:00:00–03:59:59 and 07:00:00–07:59:59. An
        /// empty list yields a DailySchedule with no items added.
        /// </summary>
        private ScheduleInfo.DailySchedule CalculateDailyScheduleInfoBySelectedCells(List<System.Windows.Controls.DataGridCellInfo> selectedCells)
        {
            ScheduleInfo.DailySchedule newScheduleInfo = new ScheduleInfo.DailySchedule();
            ScheduleInfo.DailySchedule.DailyScheduleItem updatedScheduleItem = new ScheduleInfo.DailySchedule.DailyScheduleItem();
            bool isStartTimeSet = false;
            for (int i = 0; i < selectedCells.Count; i++)
            {
                var selectedItem = selectedCells[i];
                // The first cell of a run opens a range at its hour.
                if (!isStartTimeSet)
                {
                    updatedScheduleItem.StartTime = new DateTime(1984, 07, 20, int.Parse(selectedItem.Column.Header.ToString()), 0, 0);
                    isStartTimeSet = true;
                }

                if (isStartTimeSet)
                {
                    // The last cell always closes the open range.
                    if (i == selectedCells.Count - 1)
                    {
                        updatedScheduleItem.EndTime = new DateTime(1984, 07, 20, int.Parse(selectedItem.Column.Header.ToString()), 59, 59);
                        newScheduleInfo.m_lstSchedule.Add(updatedScheduleItem);
                    }
                    else
                    {
                        // A gap before the next cell's hour closes the range and resets the flag
                        // so the next cell opens a new one; in the example, 3 followed by 7 closes
                        // at 03:59:59. A repeated hour also counts as a gap, giving a second range
                        // at the same hour.
                        if (int.Parse(selectedItem.Column.Header.ToString()) != int.Parse(selectedCells[i + 1].Column.Header.ToString()) - 1)
                        {
                            updatedScheduleItem.EndTime = new DateTime(1984, 07, 20, int.Parse(selectedItem.Column.Header.ToString()), 59, 59);
                            newScheduleInfo.m_lstSchedule.Add(updatedScheduleItem);
                            updatedScheduleItem = new ScheduleInfo.DailySchedule.DailyScheduleItem();
                            isStartTimeSet = false;
                        }
                    }
                }
            }
            return newScheduleInfo;
        }

        /// <summary>
        /// Merges (isAssign) or cuts (otherwise) each range of newVersion into oldVersion in place.
        /// Both branches assume oldVersion's items are sorted by start and don't overlap, and the
        /// merge keeps that order.
        /// </summary>
        private void ApplyScheduleInfoWithNewValue(ScheduleInfo.DailySchedule oldVersion, ScheduleInfo.DailySchedule newVersion, bool isAssign)
        {
            if (isAssign)
            {
                for (int i = 0; i < newVersion.m_lstSchedule.Count; i++)
                {
                    var newScheduleItem = newVersion.m_lstSchedule[i];

                    List<int> updatingScheduleItemIndex = new List<int>();
                    bool isCovered = false;
                    for (int j = 0; j < oldVersion.m_lstSchedule.Count; j++)
                    {
                        var existingItem = oldVersion.m_lstSchedule[j];
                        // An existing range is collected if its start or end lies inside the new
                        // range; indexes go in ascending order, so the first and last collected
                        // are the earliest and latest overlaps. A range that fully contains the
                        // new one, checked only when neither end lies inside, marks it as covered.
                        if ((newScheduleItem.StartTime <= existingItem.StartTime && existingItem.StartTime <= newScheduleItem.EndTime) ||
                            (newScheduleItem.StartTime <= existingItem.EndTime && existingItem.EndTime <= newScheduleItem.EndTime))
                        {
                            updatingScheduleItemIndex.Add(j);
                        }
                        else if (existingItem.StartTime <= newScheduleItem.StartTime && newScheduleItem.EndTime <= existingItem.EndTime)
                        {
                            isCovered = true;
                        }
                    }

                    // A covered range adds nothing.
                    if (isCovered)
                        continue;

                    var updatedScheduleItem = new ScheduleInfo.DailySchedule.DailyScheduleItem();

                    // With no overlap the range goes before the first existing range that starts
                    // after its end, or at the end. Touching ranges such as 08:00–08:59:59 and
                    // 09:00–09:59:59 don't overlap and stay separate.
                    if (updatingScheduleItemIndex.Count == 0)
                    {
                        updatedScheduleItem.StartTime = newScheduleItem.StartTime;
                        updatedScheduleItem.EndTime = newScheduleItem.EndTime;

                        if (oldVersion.m_lstSchedule.Count == 0)
                        {
                            oldVersion.m_lstSchedule.Add(updatedScheduleItem);
                        }
                        else
                        {
                            for (int j = 0; j < oldVersion.m_lstSchedule.Count; j++)
                            {
                                var existingItem = oldVersion.m_lstSchedule[j];
                                if (updatedScheduleItem.EndTime < existingItem.StartTime)
                                {
                                    oldVersion.m_lstSchedule.Insert(j, updatedScheduleItem);
                                    break;
                                }
                                else if (j == oldVersion.m_lstSchedule.Count - 1)
                                {
                                    oldVersion.m_lstSchedule.Add(updatedScheduleItem);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The merged range runs from the earlier of the new start and the first
                        // overlap's start to the later of the new end and the last overlap's end.
                        // Example: existing 08:00–09:59:59 and 12:00–12:59:59, new 09:00–12:59:59;
                        // both overlap, start stays 08:00, end stays 12:59:59, so one range
                        // 08:00–12:59:59 replaces them.
                        updatedScheduleItem.StartTime = (newScheduleItem.StartTime < oldVersion.m_lstSchedule[updatingScheduleItemIndex[0]].StartTime && oldVersion.m_lstSchedule[updatingScheduleItemIndex[0]].StartTime < newScheduleItem.EndTime)
                            ? newScheduleItem.StartTime : oldVersion.m_lstSchedule[updatingScheduleItemIndex[0]].StartTime;
                        updatedScheduleItem.EndTime = (newScheduleItem.StartTime < oldVersion.m_lstSchedule[updatingScheduleItemIndex[updatingScheduleItemIndex.Count - 1]].EndTime && oldVersion.m_lstSchedule[updatingScheduleItemIndex[updatingScheduleItemIndex.Count - 1]].EndTime < newScheduleItem.EndTime)
                            ? newScheduleItem.EndTime : oldVersion.m_lstSchedule[updatingScheduleItemIndex[updatingScheduleItemIndex.Count - 1]].EndTime;

                        // Removing from the highest index down keeps the lower indexes valid, so
                        // the merged range can then be inserted at the first overlapped index.
                        for (int j = updatingScheduleItemIndex.Count - 1; j > -1; j--)
                        {
                            oldVersion.m_lstSchedule.RemoveAt(updatingScheduleItemIndex[j]);
                        }

                        oldVersion.m_lstSchedule.Insert(updatingScheduleItemIndex[0], updatedScheduleItem);
                    }
                }
            }
            else
            {
                for (int i = 0; i < newVersion.m_lstSchedule.Count; i++)
                {
                    var newScheduleItem = newVersion.m_lstSchedule[i];

                    List<int> deletingScheduleItemIndex = new List<int>();
                    Dictionary<int, ScheduleInfo.DailySchedule.DailyScheduleItem> scheduleItemsForChangeStartTime = new Dictionary<int, ScheduleInfo.DailySchedule.DailyScheduleItem>();
                    for (int j = 0; j < oldVersion.m_lstSchedule.Count; j++)
                    {
                        var existingItem = oldVersion.m_lstSchedule[j];
                        // Cutting: ranges clear of the cut are skipped, ranges inside it are
                        // deleted, and partly overlapping ranges are trimmed to end one second
                        // before the cut or start one second after it.
                        if (existingItem.EndTime < newScheduleItem.StartTime || existingItem.StartTime > newScheduleItem.EndTime)
                        {
                            continue;
                        }
                        else if (existingItem.StartTime >= newScheduleItem.StartTime && existingItem.EndTime <= newScheduleItem.EndTime)
                        {
                            deletingScheduleItemIndex.Add(j);
                        }
                        else if (existingItem.StartTime < newScheduleItem.StartTime && existingItem.EndTime > newScheduleItem.EndTime)
                        {
                            // A range that strictly contains the cut is split: a left piece ending
                            // one second before the cut is built, and the existing item is moved
                            // to start one second after the cut. Its index goes into both
                            // collections so the loop below inserts the left piece instead of
                            // deleting. Example: 08:00–11:59:59 cut by 09:00–09:59:59 leaves
                            // 08:00–08:59:59 and 10:00–11:59:59.
                            ScheduleInfo.DailySchedule.DailyScheduleItem newItem = new ScheduleInfo.DailySchedule.DailyScheduleItem();
                            newItem.StartTime = existingItem.StartTime;
                            newItem.EndTime = newScheduleItem.StartTime.AddSeconds(-1);

                            deletingScheduleItemIndex.Add(j);
                            scheduleItemsForChangeStartTime[j] = newItem;
                            existingItem.StartTime = newScheduleItem.EndTime.AddSeconds(1);
                            
                        }
                        else if (existingItem.StartTime < newScheduleItem.StartTime && existingItem.EndTime >= newScheduleItem.StartTime)
                        {
                            existingItem.EndTime = newScheduleItem.StartTime.AddSeconds(-1);
                        }
                        else if (existingItem.StartTime <= newScheduleItem.EndTime && existingItem.EndTime > newScheduleItem.EndTime)
                        {
                            existingItem.StartTime = newScheduleItem.EndTime.AddSeconds(1);
                        }
                    }

                    // Walking the indexes from highest to lowest keeps each removal or insertion
                    // from shifting an index still to be handled.
                    for (int j = deletingScheduleItemIndex.Count - 1; j > -1; j--)
                    {
                        if (scheduleItemsForChangeStartTime.ContainsKey(deletingScheduleItemIndex[j]))
                        {
                            oldVersion.m_lstSchedule.Insert(deletingScheduleItemIndex[j], scheduleItemsForChangeStartTime[deletingScheduleItemIndex[j]]);
                        }
                        else
                        {
                            oldVersion.m_lstSchedule.RemoveAt(deletingScheduleItemIndex[j]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Callback given to the daily, weekly and holiday editors: it replaces the item at
        /// indexOfUpdatedScheduleItem in the matching day with newScheduleInfo's ranges, then
        /// refreshes the model and returns true. DAILY and HOLIDAY use day 0, WEEKLY maps Sunday 0
        /// through Saturday 6, and any other cycle only refreshes.
        /// </summary>
        public bool ApplyScheduleSettingFromTimePicker(ScheduleInfo.DailySchedule newScheduleInfo, DailySchedule.NameOfDay dayOfWeek, int indexOfUpdatedScheduleItem, bool isHolidaySetting)
        {
            ScheduleModel upperSchedule = isHolidaySetting ? (ScheduleModel)HolidayScheduleSettingViewModel.SelectedUnit : (ScheduleModel)SelectedViewModel.SelectedUnit;

            if (((ScheduleInfo)upperSchedule.BaseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.DAILY
                || ((ScheduleInfo)upperSchedule.BaseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.HOLIDAY)
            {
                ((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[0].m_lstSchedule.RemoveAt(indexOfUpdatedScheduleItem);
                // Removing the old item first means it can't block the new ranges as covering them
                // or widen them during the merge.
                ApplyScheduleInfoWithNewValue(((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[0], newScheduleInfo, true);
            }
            else if (((ScheduleInfo)upperSchedule.BaseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.WEEKLY)
            {
                switch (dayOfWeek)
                {
                    case ConfigurationManager.Model.DailySchedule.NameOfDay.Sunday:
                        ((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[0].m_lstSchedule.RemoveAt(indexOfUpdatedScheduleItem);
                        ApplyScheduleInfoWithNewValue(((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[0], newScheduleInfo, true);
                        break;
                    case ConfigurationManager.Model.DailySchedule.NameOfDay.Monday:
                        ((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[1].m_lstSchedule.RemoveAt(indexOfUpdatedScheduleItem);
                        ApplyScheduleInfoWithNewValue(((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[1], newScheduleInfo, true);
                        break;
                    case ConfigurationManager.Model.DailySchedule.NameOfDay.Tuesday:
                        ((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[2].m_lstSchedule.RemoveAt(indexOfUpdatedScheduleItem);
                        ApplyScheduleInfoWithNewValue(((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[2], newScheduleInfo, true);
                        break;
                    case ConfigurationManager.Model.DailySchedule.NameOfDay.Wednesday:
                        ((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[3].m_lstSchedule.RemoveAt(indexOfUpdatedScheduleItem);
                        ApplyScheduleInfoWithNewValue(((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[3], newScheduleInfo, true);
                        break;
                    case ConfigurationManager.Model.DailySchedule.NameOfDay.Thursday:
                        ((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[4].m_lstSchedule.RemoveAt(indexOfUpdatedScheduleItem);
                        ApplyScheduleInfoWithNewValue(((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[4], newScheduleInfo, true);
                        break;
                    case ConfigurationManager.Model.DailySchedule.NameOfDay.Friday:
                        ((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[5].m_lstSchedule.RemoveAt(indexOfUpdatedScheduleItem);
                        ApplyScheduleInfoWithNewValue(((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[5], newScheduleInfo, true);
                        break;
                    case ConfigurationManager.Model.DailySchedule.NameOfDay.Saturday:
                        ((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[6].m_lstSchedule.RemoveAt(indexOfUpdatedScheduleItem);
                        ApplyScheduleInfoWithNewValue(((ScheduleInfo)upperSchedule.BaseConfig).m_lstSchedule[6], newScheduleInfo, true);
                        break;
                }
            }
            upperSchedule.RefreshScheduleInfo();
            return true;
        }

        public ICommand AddScheduleCommand
        {
            get
            {
                return new RelayCommand(() => AddScheduleExecute());
            }
        }

        /// <summary>
        /// Builds a DAILY schedule with one empty day under the default management parent, named by
        /// configMan, and requests its addition; Schedules changes only when AddUnitList arrives.
        /// </summary>
        private void AddScheduleExecute()
        {
            var newOne = new ScheduleInfo();
            newOne.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
            newOne.Name = configMan.GetNewName(newOne);
            newOne.m_lstSchedule.Add(new ScheduleInfo.DailySchedule());
            newOne.m_nTimeCycle = ScheduleInfo.TIME_CYCLE.DAILY;

            configMan.RequestCall(REQ_TYPE.ADD, SUB_REQ_TYPE.SUB_SCHEDULE, new List<BaseObj>() { newOne });
        }

        public ICommand DeleteCommand
        {
            get
            {
                return new RelayCommand(() => DeleteExecute());
            }
        }

        /// <summary>
        /// After the user confirms, the selected copy is sent for deletion, and OnDeleteUnitList
        /// later removes it from the tree by UID.
        /// </summary>
        private void DeleteExecute()
        {
            if (SelectedUnit == null)
            {
                var vm = new OneBtnMessageViewModel();
                vm.Message = string.Format((string)TranslationManager.Instance.Translate("IDS_CMS_SELECT_DELETE_UNIT"), (string)TranslationManager.Instance.Translate("IDS_CMS_SCHEDULE"));
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
                return;
            }

            // 선택된 units가 있으면~
            var precheck = new TwoBtnMessageViewModel();
            precheck.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_DELETE");
            precheck.MessageType = IMAGE_TYPE.WARNING_ICON;
            if (dialog.ShowDialog(this, precheck).Value == false)
            {
                return;
            }

            configMan.RequestCall(REQ_TYPE.DELETE, SUB_REQ_TYPE.SUB_SCHEDULE, new List<BaseObj>() { selectedUnit.Unit });
        }
        #endregion

        #region Option
        public ICommand OptionCommand
        {
            get
            {
                return new RelayCommand(() => OptionExecute());
            }
        }

        private void OptionExecute()
        {
            // The holiday editor gets holidaySchedule.Copy() rather than holidaySchedule, so its
            // edits reach configMan only through ApplyExecute(true). This needs OnGetUnitList to
            // have stored a HOLIDAY schedule first; the editor's controls are then set to the
            // current language.
            HolidayScheduleSettingViewModel = new HolidayScheduleSettingViewModel(holidaySchedule.Copy(), ApplyScheduleSettingFromTimePicker);
            HolidayScheduleSettingViewModel.SetLanguageForControls(TranslationManager.Instance.CurrentLanguage);
        }   
        #endregion
    }
}
