/*
 * Turns a ScheduleInfo configuration into rows for an hour grid. ScheduleModel reads the cycle
 * type and schedule list from its BaseConfig and builds one DailySchedule per row. Each
 * DailySchedule flattens its time ranges into 24 hour flags, exposed as Hour0 to Hour23 for
 * binding. RefreshScheduleInfo runs in the constructor and can be called again; each call replaces
 * the whole row list. The holiday flag is exposed twice, as Use and as its negation NotUse, and
 * both read and write the same ScheduleInfo field.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Collections.ObjectModel;
using System.Xml.Serialization;

using CommonLib.UnitConfig;
using CommonLib.Control;
using CommonLib.Control.Process.ResultMessage;
using CommonLib.Protocol;
using CommonLib.Channels;

using Xceed.Wpf.Toolkit;

using ConfigurationManager.Infrastructure;
using ConfigurationManager.Utilities;

using CommonLib;
using Infrastructure.Diagnostics;
using System.Windows;

using CommonLib.MessageBoxEx;
using CommonLib.Message;

using System.Windows.Forms;

using XceedFilteredDataGrid.Infrastructure;
using System.Windows.Media;

namespace ConfigurationManager.Model
{
    public class ScheduleModel : UnitModel
    {
        /// <summary>
        /// Delegates with an empty child collection, so the schedule is built in the other
        /// constructor either way.
        /// </summary>
        public ScheduleModel(BaseConfig baseConfig) : this(baseConfig,new ObservableCollection<EnhancedTreeViewItem>())
        {
        }
        public ScheduleModel(BaseConfig baseConfig, ObservableCollection<EnhancedTreeViewItem> children): base(baseConfig, children) {
            // Builds DailySchedules at once, so BaseConfig must already be a ScheduleInfo whose
            // schedule list suits its time cycle.
            RefreshScheduleInfo();
        }


        /// <summary>
        /// Use and NotUse are two views of one flag, suited to a pair of radio buttons; each setter
        /// raises a change for its own name only.
        /// </summary>
        public bool Use
        {
            get { return ((ScheduleInfo)baseConfig).m_bUseHolidaySchedule;  }
            set { ((ScheduleInfo)baseConfig).m_bUseHolidaySchedule = value; RaisePropertyChanged("Use"); }           
        }
        public bool NotUse
        {
            get { return !((ScheduleInfo)baseConfig).m_bUseHolidaySchedule; }
            set { ((ScheduleInfo)baseConfig).m_bUseHolidaySchedule = !value; RaisePropertyChanged("NotUse"); }
        }
        /// <summary>
        /// Holds the rows last built by RefreshScheduleInfo; assigning through DailySchedules
        /// raises the change notification.
        /// </summary>
        protected List<DailySchedule> dailySchedules;
        public List<DailySchedule> DailySchedules
        {
            get { return dailySchedules; }
            set { dailySchedules = value; RaisePropertyChanged("DailySchedules"); }
        }

        /// <summary>
        /// Rebuilds the rows from the current ScheduleInfo. DAY and NIGHT give a single row from
        /// the first schedule entry, WEEKLY gives one row per entry, and any other cycle leaves the
        /// list empty.
        /// </summary>
        public void RefreshScheduleInfo()
        {
            // Fills a local list and assigns it once at the end, so the property change is raised
            // a single time, with the finished list.
            List<DailySchedule> dailySchedules = new List<DailySchedule>();
            DailySchedule dailySchedule;
            //Day Night
            if (((ScheduleInfo)baseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.DAY || ((ScheduleInfo)baseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.NIGHT)
            {
                // Only m_lstSchedule[0] is used, so the list must hold at least one entry; a NIGHT
                // cycle is labelled Holiday and shows as H.
                dailySchedule = new DailySchedule(((ScheduleInfo)baseConfig).m_lstSchedule[0], ((ScheduleInfo)baseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.DAY ? DailySchedule.NameOfDay.Day : DailySchedule.NameOfDay.Holiday);
                dailySchedules.Add(dailySchedule);
            }
                //day of week
            else if (((ScheduleInfo)baseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.WEEKLY)
            {
                for (int i = 0; i < ((ScheduleInfo)baseConfig).m_lstSchedule.Count; i++)
                {
                    ScheduleInfo.DailySchedule item = ((ScheduleInfo)baseConfig).m_lstSchedule[i];
                    // Maps the entry index to a weekday starting at Sunday: index 0 is Sunday and
                    // 6 is Saturday, and any index from 7 on falls back to the Day label.
                    DailySchedule.NameOfDay nameOfDay = i == 0 ? DailySchedule.NameOfDay.Sunday : i == 1 ? DailySchedule.NameOfDay.Monday : i == 2 ? DailySchedule.NameOfDay.Tuesday : i == 3 ? DailySchedule.NameOfDay.Wednesday : i == 4 ? DailySchedule.NameOfDay.Thursday : i == 5 ? DailySchedule.NameOfDay.Friday : i == 6 ? DailySchedule.NameOfDay.Saturday : DailySchedule.NameOfDay.Day;
                    dailySchedule = new DailySchedule(item, nameOfDay);
                    dailySchedules.Add(dailySchedule);
                }
            }

            DailySchedules = dailySchedules;
        }
    }
    /// <summary>
    /// One grid row: a label plus 24 hour flags built from the ranges of one
    /// ScheduleInfo.DailySchedule.
    /// </summary>
    public class DailySchedule : ObservableObject
    {
        public enum NameOfDay
        {
            Day = 0, //Day
            Sunday = 1,
            Monday = 2,
            Tuesday = 3,
            Wednesday = 4,
            Thursday = 5,
            Friday = 6,
            Saturday = 7,
            Holiday = 8 //Holiday         
        }
        public NameOfDay nameOfDay;
        /// <summary>
        /// Marks every hour from each range's start hour to its end hour inclusive, ignoring
        /// minutes, so a range from 09:30 to 11:00 sets hours 9, 10 and 11. A range whose end hour
        /// is below its start hour marks nothing, and overlapping ranges only set the same flags
        /// again.
        /// </summary>
        public DailySchedule(ScheduleInfo.DailySchedule dailyScheduleInfo, NameOfDay nameOfDay)
        {
            this.nameOfDay = nameOfDay;
            // Starts with all 24 hours off; the array is created here, so writes through HourN
            // change this array and not the source entry.
            this.dailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();
            foreach (var item in dailyScheduleInfo.m_lstSchedule)
            {
                int start = item.StartTime.Hour, end = item.EndTime.Hour;
                for (int i = start; i <= end; i++)
                {
                    this.dailyScheduleInfo[i] = true;
                }
            }
        }
        /// <summary>
        /// Short label for the row header: Day gives D, Holiday gives H, and an undefined enum
        /// value gives an empty string.
        /// </summary>
        public string DayOfWeek { get { return nameOfDay == NameOfDay.Monday ? "Mon" : nameOfDay == NameOfDay.Tuesday ? "Tue" : nameOfDay == NameOfDay.Wednesday ? "Wed" : nameOfDay == NameOfDay.Thursday ? "Thu" : nameOfDay == NameOfDay.Friday ? "Fri" : nameOfDay == NameOfDay.Saturday ? "Sat" : nameOfDay == NameOfDay.Sunday ? "Sun" : nameOfDay == NameOfDay.Day ? "D" : nameOfDay == NameOfDay.Holiday ? "H" : string.Empty; } }
        /// <summary>
        /// Sunday rows are drawn red, Saturday rows blue, all others black.
        /// </summary>
        public Brush ColorOfDay { get { return nameOfDay == NameOfDay.Sunday ? Brushes.Red : nameOfDay == NameOfDay.Saturday ? Brushes.Blue : Brushes.Black; } }


        /// <summary>
        /// The index is the hour of day, 0 to 23; HourN reads and writes element N and raises a
        /// change for that name only.
        /// </summary>
        protected bool[] dailyScheduleInfo;
        public bool Hour0 { get { return dailyScheduleInfo[0]; } set { dailyScheduleInfo[0] = value; RaisePropertyChanged("Hour0"); } }
        public bool Hour1 { get { return dailyScheduleInfo[1]; } set { dailyScheduleInfo[1] = value; RaisePropertyChanged("Hour1"); } }
        public bool Hour2 { get { return dailyScheduleInfo[2]; } set { dailyScheduleInfo[2] = value; RaisePropertyChanged("Hour2"); } }
        public bool Hour3 { get { return dailyScheduleInfo[3]; } set { dailyScheduleInfo[3] = value; RaisePropertyChanged("Hour3"); } }
        public bool Hour4 { get { return dailyScheduleInfo[4]; } set { dailyScheduleInfo[4] = value; RaisePropertyChanged("Hour4"); } }
        public bool Hour5 { get { return dailyScheduleInfo[5]; } set { dailyScheduleInfo[5] = value; RaisePropertyChanged("Hour5"); } }
        public bool Hour6 { get { return dailyScheduleInfo[6]; } set { dailyScheduleInfo[6] = value; RaisePropertyChanged("Hour6"); } }
        public bool Hour7 { get { return dailyScheduleInfo[7]; } set { dailyScheduleInfo[7] = value; RaisePropertyChanged("Hour7"); } }
        public bool Hour8 { get { return dailyScheduleInfo[8]; } set { dailyScheduleInfo[8] = value; RaisePropertyChanged("Hour8"); } }
        public bool Hour9 { get { return dailyScheduleInfo[9]; } set { dailyScheduleInfo[9] = value; RaisePropertyChanged("Hour9"); } }
        public bool Hour10 { get { return dailyScheduleInfo[10]; } set { dailyScheduleInfo[10] = value; RaisePropertyChanged("Hour10"); } }
        public bool Hour11 { get { return dailyScheduleInfo[11]; } set { dailyScheduleInfo[11] = value; RaisePropertyChanged("Hour11"); } }
        public bool Hour12 { get { return dailyScheduleInfo[12]; } set { dailyScheduleInfo[12] = value; RaisePropertyChanged("Hour12"); } }
        public bool Hour13 { get { return dailyScheduleInfo[13]; } set { dailyScheduleInfo[13] = value; RaisePropertyChanged("Hour13"); } }
        public bool Hour14 { get { return dailyScheduleInfo[14]; } set { dailyScheduleInfo[14] = value; RaisePropertyChanged("Hour14"); } }
        public bool Hour15 { get { return dailyScheduleInfo[15]; } set { dailyScheduleInfo[15] = value; RaisePropertyChanged("Hour15"); } }
        public bool Hour16 { get { return dailyScheduleInfo[16]; } set { dailyScheduleInfo[16] = value; RaisePropertyChanged("Hour16"); } }
        public bool Hour17 { get { return dailyScheduleInfo[17]; } set { dailyScheduleInfo[17] = value; RaisePropertyChanged("Hour17"); } }
        public bool Hour18 { get { return dailyScheduleInfo[18]; } set { dailyScheduleInfo[18] = value; RaisePropertyChanged("Hour18"); } }
        public bool Hour19 { get { return dailyScheduleInfo[19]; } set { dailyScheduleInfo[19] = value; RaisePropertyChanged("Hour19"); } }
        public bool Hour20 { get { return dailyScheduleInfo[20]; } set { dailyScheduleInfo[20] = value; RaisePropertyChanged("Hour20"); } }
        public bool Hour21 { get { return dailyScheduleInfo[21]; } set { dailyScheduleInfo[21] = value; RaisePropertyChanged("Hour21"); } }
        public bool Hour22 { get { return dailyScheduleInfo[22]; } set { dailyScheduleInfo[22] = value; RaisePropertyChanged("Hour22"); } }
        public bool Hour23 { get { return dailyScheduleInfo[23]; } set { dailyScheduleInfo[23] = value; RaisePropertyChanged("Hour23"); } }
    }
}
