using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModel
{
    public class HolidayScheduleSettingViewModel : DeviceConnectionInfoBaseViewModel
    {
        #region -- Field --
        private List<Model.DailySchedule> holidaySchedules;
        private ObservableCollection<DateTime> holidays;
        private DateTime selectedDate = DateTime.Today;
        private string cultureCode;
        #endregion

        public HolidayScheduleSettingViewModel(UnitModel selectedUnit,
            Func<ScheduleInfo.DailySchedule, Model.DailySchedule.NameOfDay, int, bool, bool> applyScheduleSetting)
            : base(new ScheduleModel(selectedUnit.BaseConfig), applyScheduleSetting)
        {
            holidays = new ObservableCollection<DateTime>(Schedule.m_lstScheduleDay);
            RefreshHolidaySchedules();
            // ScheduleModel lays out no row for a HOLIDAY cycle; rebuild the one row whenever the schedule is refreshed
            SelectedUnit.PropertyChanged += OnScheduleChanged;
        }

        #region -- Property --
        private ScheduleInfo Schedule
        {
            get { return (ScheduleInfo)SelectedUnit.BaseConfig; }
        }

        public List<Model.DailySchedule> HolidaySchedules
        {
            get { return holidaySchedules; }
            set
            {
                holidaySchedules = value;
                RaisePropertyChanged("HolidaySchedules");
            }
        }

        public ObservableCollection<DateTime> Holidays
        {
            get { return holidays; }
        }

        public DateTime SelectedDate
        {
            get { return selectedDate; }
            set
            {
                selectedDate = value;
                RaisePropertyChanged("SelectedDate");
            }
        }

        public bool UseHoliday
        {
            get { return Schedule.m_bUseHolidaySchedule; }
            set
            {
                Schedule.m_bUseHolidaySchedule = value;
                RaisePropertyChanged("UseHoliday");
            }
        }

        public string CultureCode
        {
            get { return cultureCode; }
            set
            {
                cultureCode = value;
                RaisePropertyChanged("CultureCode");
            }
        }
        #endregion

        public ICommand AddHolidayCommand
        {
            get { return new RelayCommand(AddHolidayExecute); }
        }

        private void AddHolidayExecute()
        {
            if (holidays.Contains(SelectedDate.Date))
                return;
            holidays.Add(SelectedDate.Date);
            Schedule.m_lstScheduleDay.Add(SelectedDate.Date);
        }

        public ICommand DeleteHolidayCommand
        {
            get { return new RelayCommand<object>(x => DeleteHolidayExecute(x)); }
        }

        private void DeleteHolidayExecute(object day)
        {
            if (!(day is DateTime))
                return;
            holidays.Remove((DateTime)day);
            Schedule.m_lstScheduleDay.Remove((DateTime)day);
        }

        public void SetLanguageForControls(LANGUAGE_TYPE language)
        {
            CultureCode = CMCommUtil.GetCultureCodeFromLanguageType(language);
        }

        private void OnScheduleChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DailySchedules")
                RefreshHolidaySchedules();
        }

        private void RefreshHolidaySchedules()
        {
            if (Schedule.m_lstSchedule.Count == 0)
                Schedule.m_lstSchedule.Add(new ScheduleInfo.DailySchedule());
            HolidaySchedules = new List<Model.DailySchedule>() { new Model.DailySchedule(Schedule.m_lstSchedule[0], Model.DailySchedule.NameOfDay.Holiday) };
        }
    }
}
