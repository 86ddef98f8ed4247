/*
 * Base view model for a device's connection-info screen: it holds the selected unit and a dialog
 * service and lets a schedule grid cell be edited. The view sets SelectedCells, and
 * SetStartAndEndTimeForDateTimePickerByDoubleClickedCell takes the first cell, finds the schedule
 * item covering that column's hour and loads its times and index into the picker properties.
 * ApplyCommand then builds a one-item DailySchedule from the pickers. It hands it to the
 * ApplyScheduleSetting callback with the day, that index and a holiday flag, then closes the
 * window. RefreshDeviceStatus refreshes bindings according to the unit's type.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using ConfigurationManager.View;
using Microsoft.Practices.Unity;
using CommonLib.Channels;
using System.Windows.Controls;
using CommonLib;
using CommonLib.Exceptions;

namespace ConfigurationManager.ViewModel
{
    public class DeviceConnectionInfoBaseViewModel : ObservableObject
    {
        public enum ScheduleScreenTouchMode { ASSIGN, ASSIGN_FOR_WCLOCK, REMOVE }

        /// <summary>
        /// Resolved from the Unity container in the constructor, so App's container must be set up
        /// before any instance is built.
        /// </summary>
        protected readonly IDialogService mm;

        /// <summary>
        /// Callback that stores an edited schedule. It receives the one-item schedule, the day, the
        /// index of the item being edited and whether the day is Holiday. ApplyExecute calls it
        /// directly and ignores its bool result, so a view using ApplyCommand needs one passed to
        /// the constructor.
        /// </summary>
        public Func<CommonLib.Channels.ScheduleInfo.DailySchedule, ConfigurationManager.Model.DailySchedule.NameOfDay, int, bool, bool> ApplyScheduleSetting;

        protected ConfigurationManager.Model.UnitModel selectedUnit;
        public DeviceConnectionInfoBaseViewModel(ConfigurationManager.Model.UnitModel selectedUnit,Func<CommonLib.Channels.ScheduleInfo.DailySchedule, ConfigurationManager.Model.DailySchedule.NameOfDay,int,bool, bool > applyScheduleSetting = null)
        {
            SelectedUnit = selectedUnit;
            ApplyScheduleSetting = applyScheduleSetting;

            mm = App.GetContainer().Resolve<IDialogService>();
        }

        public ConfigurationManager.Model.UnitModel SelectedUnit
        {
            get
            {
                return selectedUnit;
            }
            set
            {
                selectedUnit = value;
                RaisePropertyChanged("SelectedUnit");
            }
        }

        protected bool isVisible;

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Holds the grid selection as an IList of DataGridCellInfo. The lookup method casts it and
        /// reads element 0, so it must contain at least one cell when the lookup runs.
        /// </summary>
        protected object selectedCells;

        public object SelectedCells
        {
            get
            {
                return selectedCells;
            }
            set
            {
                selectedCells = value;
                RaisePropertyChanged("SelectedCells");
            }
        }


        protected System.Windows.Controls.DataGridCellInfo doubleClickedCell;

        public System.Windows.Controls.DataGridCellInfo DoubleClickedCell
        {
            get
            {
                return doubleClickedCell;
            }
            set
            {
                doubleClickedCell = value;
                RaisePropertyChanged("DoubleClickedCell");
            }
        }

        #region ScheduleDetailSettingViewModel Use

        /// <summary>
        /// Index, within the day's item list, of the item found for the double-clicked cell. It is
        /// -1 until a lookup succeeds, and a failed lookup leaves the previous value.
        /// </summary>
        private int indexOfScheduleItemCorrespondingToDoubleClickedCell = -1;

        protected DateTime startTimeFromDateTimePicker;

        public DateTime StartTimeFromDateTimePicker
        {
            get
            {
                return startTimeFromDateTimePicker;
            }
            set
            {
                startTimeFromDateTimePicker = value;
                RaisePropertyChanged("StartTimeFromDateTimePicker");
            }
        }

        /// <summary>
        /// The setter rebuilds the DateTime with the new hour, keeping date, minute and second and
        /// dropping any milliseconds. A value outside 0 to 23 makes the DateTime constructor throw.
        /// Only StartHour is notified, not StartTimeFromDateTimePicker.
        /// </summary>
        public int StartHour
        {
            get
            {
                return startTimeFromDateTimePicker.Hour;
            }
            set 
            {
                startTimeFromDateTimePicker = new DateTime(startTimeFromDateTimePicker.Year, startTimeFromDateTimePicker.Month, startTimeFromDateTimePicker.Day, value, startTimeFromDateTimePicker.Minute, startTimeFromDateTimePicker.Second);
                RaisePropertyChanged("StartHour");   
            }
        }
        /// <summary>
        /// Same rebuild for the minute; a value outside 0 to 59 throws.
        /// </summary>
        public int StartMinute
        {
            get
            {
                return startTimeFromDateTimePicker.Minute;
            }
            set 
            {
                startTimeFromDateTimePicker = new DateTime(startTimeFromDateTimePicker.Year, startTimeFromDateTimePicker.Month, startTimeFromDateTimePicker.Day, startTimeFromDateTimePicker.Hour, value, startTimeFromDateTimePicker.Second);
                RaisePropertyChanged("StartMinute");   
            }
        }

        protected DateTime endTimeFromDateTimePicker;

        public DateTime EndTimeFromDateTimePicker
        {
            get
            {
                return endTimeFromDateTimePicker;
            }
            set
            {
                endTimeFromDateTimePicker = value;
                RaisePropertyChanged("EndTimeFromDateTimePicker");
            }
        }

        
        /// <summary>
        /// The end-time parts follow the same rebuild and notification rules as StartHour and
        /// StartMinute.
        /// </summary>
        public int EndHour
        {
            get
            {
                return endTimeFromDateTimePicker.Hour;
            }
            set
            {
                endTimeFromDateTimePicker = new DateTime(endTimeFromDateTimePicker.Year, endTimeFromDateTimePicker.Month, endTimeFromDateTimePicker.Day, value, endTimeFromDateTimePicker.Minute, endTimeFromDateTimePicker.Second); 
                RaisePropertyChanged("EndHour");
            }
        }
        public int EndMinute
        {
            get
            {
                return endTimeFromDateTimePicker.Minute;
            }
            set
            {
                endTimeFromDateTimePicker = new DateTime(endTimeFromDateTimePicker.Year, endTimeFromDateTimePicker.Month, endTimeFromDateTimePicker.Day, endTimeFromDateTimePicker.Hour, value, endTimeFromDateTimePicker.Second);
                RaisePropertyChanged("EndMinute");
            }
        }

        /// <summary>
        /// Returns false when the first selected cell's column has no header, or the cycle is not
        /// daily, manual or weekly. It also returns false when the row's day has no case here, such
        /// as Holiday, or when no item covers the hour.
        /// </summary>
        public bool SetStartAndEndTimeForDateTimePickerByDoubleClickedCell()
        {
            DoubleClickedCell = ((System.Collections.Generic.IList<System.Windows.Controls.DataGridCellInfo>)(this.selectedCells))[0];
            
            if (DoubleClickedCell.Column.Header == null)
                return false;

            System.Collections.Generic.List<CommonLib.Channels.ScheduleInfo.DailySchedule.DailyScheduleItem> list = null;
            // Daily and manual cycles keep a single day list at index 0. Weekly cycles index seven
            // day lists, Sunday at 0 through Saturday at 6, chosen by the clicked row's day.
            if (((CommonLib.Channels.ScheduleInfo)(this.selectedUnit.BaseConfig)).m_nTimeCycle == CommonLib.Channels.ScheduleInfo.TIME_CYCLE.DAILY || ((CommonLib.Channels.ScheduleInfo)(this.selectedUnit.BaseConfig)).m_nTimeCycle == CommonLib.Channels.ScheduleInfo.TIME_CYCLE.MANUAL)
            {
                list = ((CommonLib.Channels.ScheduleInfo)(this.selectedUnit.BaseConfig)).m_lstSchedule[0].m_lstSchedule;
            }
            else if (((CommonLib.Channels.ScheduleInfo)(this.selectedUnit.BaseConfig)).m_nTimeCycle == CommonLib.Channels.ScheduleInfo.TIME_CYCLE.WEEKLY)
            {
                switch (((ConfigurationManager.Model.DailySchedule)DoubleClickedCell.Item).nameOfDay)
                {
                    case ConfigurationManager.Model.DailySchedule.NameOfDay.Sunday:
                        list = ((CommonLib.Channels.ScheduleInfo)(this.selectedUnit.BaseConfig)).m_lstSchedule[0].m_lstSchedule;
                        break;
                    case ConfigurationManager.Model.DailySchedule.NameOfDay.Monday:
                        list = ((CommonLib.Channels.ScheduleInfo)(this.selectedUnit.BaseConfig)).m_lstSchedule[1].m_lstSchedule;
                        break;
                    case ConfigurationManager.Model.DailySchedule.NameOfDay.Tuesday:
                        list = ((CommonLib.Channels.ScheduleInfo)(this.selectedUnit.BaseConfig)).m_lstSchedule[2].m_lstSchedule;
                        break;
                    case ConfigurationManager.Model.DailySchedule.NameOfDay.Wednesday:
                        list = ((CommonLib.Channels.ScheduleInfo)(this.selectedUnit.BaseConfig)).m_lstSchedule[3].m_lstSchedule;
                        break;
                    case ConfigurationManager.Model.DailySchedule.NameOfDay.Thursday:
                        list = ((CommonLib.Channels.ScheduleInfo)(this.selectedUnit.BaseConfig)).m_lstSchedule[4].m_lstSchedule;
                        break;
                    case ConfigurationManager.Model.DailySchedule.NameOfDay.Friday:
                        list = ((CommonLib.Channels.ScheduleInfo)(this.selectedUnit.BaseConfig)).m_lstSchedule[5].m_lstSchedule;
                        break;
                    case ConfigurationManager.Model.DailySchedule.NameOfDay.Saturday:
                        list = ((CommonLib.Channels.ScheduleInfo)(this.selectedUnit.BaseConfig)).m_lstSchedule[6].m_lstSchedule;
                        break;
                }                
            }

            if (list != null)
            {
                // Column headers are hour numbers, and the first item whose start hour is at most
                // and end hour at least that hour wins. For example, header "9" matches an item
                // from 08:00 to 10:30 because 8 ≤ 9 ≤ 10, so the pickers get 08:00 and 10:30.
                for (int i = 0; i < list.Count; i++)
                {
                    CommonLib.Channels.ScheduleInfo.DailySchedule.DailyScheduleItem scheduleItem = list[i];
                    if (scheduleItem.StartTime.Hour <= Int32.Parse(DoubleClickedCell.Column.Header.ToString()) && scheduleItem.EndTime.Hour >= Int32.Parse(DoubleClickedCell.Column.Header.ToString()))
                    {
                        StartTimeFromDateTimePicker = scheduleItem.StartTime;
                        EndTimeFromDateTimePicker = scheduleItem.EndTime;

                        indexOfScheduleItemCorrespondingToDoubleClickedCell = i;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The schedule detail window arrives as the command parameter so ApplyExecute can close
        /// it.
        /// </summary>
        public ICommand ApplyCommand
        {
            get { return new RelayCommand<Window>((x) => ApplyExecute(x)); }
        }

        private void ApplyExecute(Window scheduleDetailSettingView)
        {

            // Both picker times are placed on one fixed date so only hour and minute are compared.
            // The start gets second 0 and the end second 59 so the end covers its whole minute.
            // Start 10:00 with end 10:00 gives 10:00:00 to 10:00:59 and is accepted. Start 10:01
            // with end 10:00 is rejected with IDS_CMS_TIMELIMIT, and the window stays open.
            DateTime startTime = new DateTime(1984, 07, 20, StartTimeFromDateTimePicker.Hour, StartTimeFromDateTimePicker.Minute, 0);
            DateTime endTime = new DateTime(1984, 07, 20, EndTimeFromDateTimePicker.Hour, EndTimeFromDateTimePicker.Minute, 59);

            if (startTime > endTime)
            {
                OneBtnMessageViewModel dialogViewModel = new OneBtnMessageViewModel();
                dialogViewModel.Message = CommonLib.Language.GetInstance().GetText("IDS_CMS_TIMELIMIT");
                dialogViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                mm.ShowDialog(this, dialogViewModel);
                return;
            }

            // The edited range is sent as a new DailySchedule holding only this item, together
            // with the index found by the lookup.
            ScheduleInfo.DailySchedule scheduleItem = new ScheduleInfo.DailySchedule();

            ScheduleInfo.DailySchedule.DailyScheduleItem tempitem = new ScheduleInfo.DailySchedule.DailyScheduleItem();
            tempitem.StartTime = startTime;
            tempitem.EndTime = endTime;
            scheduleItem.m_lstSchedule.Add(tempitem);

            ConfigurationManager.Model.DailySchedule clickedDay = (ConfigurationManager.Model.DailySchedule)DoubleClickedCell.Item;
            ApplyScheduleSetting(scheduleItem, clickedDay.nameOfDay,indexOfScheduleItemCorrespondingToDoubleClickedCell,clickedDay.nameOfDay == ConfigurationManager.Model.DailySchedule.NameOfDay.Holiday);

            // The window is closed whatever the callback returns.
            scheduleDetailSettingView.Close();
        }

        /// <summary>
        /// Recorder and MediaGateway are matched by exact type, but Camera by is, so Camera
        /// subclasses also qualify. The Camera branch needs this instance to be a
        /// CameraConnectionInfoViewModel, and the MediaGateway branch needs SelectedUnit to be a
        /// MediaGatewayModel, or the casts throw. Other unit types do nothing.
        /// </summary>
        public void RefreshDeviceStatus()
        {
            System.Type type = selectedUnit.BaseUnit.GetType();
            //OnRecorder
            if (type == typeof(Recorder))
            {
                // For a recorder only change notifications are raised, so bindings reread the
                // connection-state properties and SelectedUnit.
                RaisePropertyChanged("IsConnectDevice");
                RaisePropertyChanged("IsDisConnectDevice");

                RaisePropertyChanged("SelectedUnit");
            }
            //OnCamera
            else if (selectedUnit.BaseUnit is Camera)
            {
                ((CameraConnectionInfoViewModel)(this)).RefreshDeviceConnectionInfo();
            }
            else if (type == typeof(MediaGateway))
                ((MediaGatewayModel)(selectedUnit)).RefreshProperty();
        }

        public ICommand CancelCommand
        {
            get { return new RelayCommand<Window>((x) => CancelExecute(x)); }
        }

        /// <summary>
        /// Closes the window without calling ApplyScheduleSetting, so the schedule is left
        /// unchanged.
        /// </summary>
        private void CancelExecute(Window scheduleDetailSettingView)
        {
            scheduleDetailSettingView.Close();
        }

        #endregion
    }
}
