/*
 * Holds one day's recording schedule as six separate 24-slot hour grids, one per trigger kind, and
 * exposes every slot as a bindable bool property. The constructor reads an array of CommonLib
 * daily schedule entries and picks the target grid by each entry's position in that array. It then
 * marks every whole hour from each time range's start hour through its end hour. After
 * construction the six arrays are the only schedule state. Each HourN getter reads one slot, and
 * each setter writes it and passes the property's own name to RaisePropertyChanged from the
 * ObservableObject base. DayOfWeek and ColorOfDay derive a label and a brush from nameOfDay on
 * every read.
 */
using System;
using System.Linq;
using System.Windows.Media;
using static CommonLib.Channels.ScheduleInfo;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// Edits made through the HourN setters land only in the protected arrays. The class copies
    /// nothing back into the CommonLib schedule objects it was built from, so anything reading the
    /// edited hours must go through these properties or the arrays.
    /// </summary>
    public class DailyRecordSchedule : ObservableObject
    {
        /// <summary>
        /// The numbering matches System.DayOfWeek, with Sunday first at 0 and Saturday at 6. An int
        /// cast from System.DayOfWeek therefore lands on the same day here.
        /// </summary>
        public enum NameOfDay
        {
            Sunday = 0,
            Monday = 1,
            Tuesday = 2,
            Wednesday = 3,
            Thursday = 4,
            Friday = 5,
            Saturday = 6,
        }
        /// <summary>
        /// This is a public field, not a property. Assigning it after construction changes what
        /// DayOfWeek and ColorOfDay return, but no setter runs, so RaisePropertyChanged is not
        /// called for either of them.
        /// </summary>
        public NameOfDay nameOfDay;

        /// <summary>
        /// Each grid holds exactly 24 entries, with index = hour of day 0..23 and true meaning that
        /// hour is selected. This class never replaces the arrays after the constructor. A subclass
        /// writing into them directly skips the RaisePropertyChanged calls that the HourN setters
        /// make. This grid is filled from dailyScheduleInfos[0].
        /// </summary>
        protected bool[] motionDailyScheduleInfo;
        /// <summary>
        /// Filled from dailyScheduleInfos[1]; it stays all false when the input array has fewer
        /// than two elements.
        /// </summary>
        protected bool[] sensorDailyScheduleInfo;
        /// <summary>
        /// Filled from dailyScheduleInfos[2].
        /// </summary>
        protected bool[] videoLossDailyScheduleInfo;
        /// <summary>
        /// Filled from dailyScheduleInfos[3].
        /// </summary>
        protected bool[] vaDailyScheduleInfo;
        /// <summary>
        /// Filled from dailyScheduleInfos[4].
        /// </summary>
        protected bool[] audioDailyScheduleInfo;
        /// <summary>
        /// Filled from dailyScheduleInfos[5], the last position the constructor maps to a grid.
        /// </summary>
        protected bool[] continuousDailyScheduleInfo;


        /// <summary>
        /// dailyScheduleInfos must be non-null, and each element visited must have a non-null
        /// m_lstSchedule, or the loop throws NullReferenceException. Only an element's position in
        /// the array decides which grid it fills; nothing inside the element is consulted for that.
        /// An empty array yields six all-false grids.
        /// </summary>
        public DailyRecordSchedule(CommonLib.Channels.ScheduleInfo.DailySchedule[] dailyScheduleInfos, NameOfDay nameOfDay)
        {
            // Stored before the grids are built, although nothing in the constructor reads it.
            this.nameOfDay = nameOfDay;

            // All six grids are allocated before the loop, so each exists and is all false even
            // when dailyScheduleInfos is empty or shorter than six. The HourN getters rely on this
            // because they index the arrays without any null check.
            motionDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();
            sensorDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();
            videoLossDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();
            vaDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();
            audioDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();
            continuousDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();

            // Each pass handles one element, and its index alone selects the grid. For example, an
            // array of length 2 fills only the motion and sensor grids and leaves the other four
            // all false.
            for (int idx = 0; idx < dailyScheduleInfos.Length; idx++)
            {
                // A fresh local array is made on every pass. For indexes 0 to 5 it is then
                // replaced by a reference to one of the field arrays. For an index of 6 or more no
                // branch below matches, so the marks go only into this local array, which is
                // dropped at the end of the pass and leaves no trace in the object.
                bool[] dailyInfo = Enumerable.Repeat(false, 24).ToArray();

                // Assignment copies the reference, not the contents. After this chain, dailyInfo
                // and the chosen field are the same array object, so the writes in the inner loop
                // land directly in the field. The mapping is 0 motion, 1 sensor, 2 videoLoss, 3
                // va, 4 audio, 5 continuous.
                if (idx == 0) dailyInfo = motionDailyScheduleInfo;
                else if (idx == 1) dailyInfo = sensorDailyScheduleInfo;
                else if (idx == 2) dailyInfo = videoLossDailyScheduleInfo;
                else if (idx == 3) dailyInfo = vaDailyScheduleInfo;
                else if (idx == 4) dailyInfo = audioDailyScheduleInfo;
                else if (idx == 5) dailyInfo = continuousDailyScheduleInfo;

                // Each element of m_lstSchedule is one time range. Overlapping or repeated ranges
                // just set the same slots to true again, and nothing here ever sets a slot back to
                // false, so the grid ends up as the union of all ranges. An empty m_lstSchedule
                // leaves its grid all false.
                foreach (var dsi in dailyScheduleInfos[idx].m_lstSchedule)
                {
                    // Only the hour parts are read and minutes are dropped. A range from 08:30 to
                    // 09:15 is therefore treated as hours 8 through 9, which marks both slots even
                    // though neither hour is fully covered.
                    int start = dsi.StartTime.Hour;
                    int end = dsi.EndTime.Hour;

                    // The end hour is included. StartTime.Hour 8 and EndTime.Hour 10 mark slots 8,
                    // 9 and 10. When start equals end, e.g. 0 and 0, exactly one slot is set. When
                    // end is lower than start, e.g. 22 and 2, the condition fails at once and that
                    // range sets nothing at all.
                    for (int iHour = start; iHour <= end; iHour++)
                    {
                        // Every grid is exactly 24 long, so an hour outside 0..23 from either
                        // bound throws IndexOutOfRangeException here. Slots set before the throw
                        // stay set, but the object is never returned to the caller.
                        dailyInfo[iHour] = true;
                    }
                }
            }
            
        }

        /// <summary>
        /// Returns a three-letter English label by comparing nameOfDay against each enum member in
        /// turn. A NameOfDay value outside 0..6, possible only through an explicit int cast,
        /// matches none of them and yields string.Empty. Inside this class the name DayOfWeek
        /// resolves to this property, so the System.DayOfWeek type has to be written fully
        /// qualified here.
        /// </summary>
        public string DayOfWeek
        {
            get
            {
                // The comparisons are mutually exclusive, so their order does not change the
                // result. Monday being checked first and Sunday last only affects how many
                // comparisons run.
                return nameOfDay == NameOfDay.Monday ? "Mon" :
                        nameOfDay == NameOfDay.Tuesday ? "Tue" :
                        nameOfDay == NameOfDay.Wednesday ? "Wed" :
                        nameOfDay == NameOfDay.Thursday ? "Thu" :
                        nameOfDay == NameOfDay.Friday ? "Fri" :
                        nameOfDay == NameOfDay.Saturday ? "Sat" :
                        nameOfDay == NameOfDay.Sunday ? "Sun" : string.Empty;
                
            }
        }
        /// <summary>
        /// Sunday maps to Brushes.Red and Saturday to Brushes.Blue. Every other value, including an
        /// out-of-range cast, maps to Brushes.Black.
        /// </summary>
        public Brush ColorOfDay 
        {
            get
            {
                // The predefined WPF Brushes members are shared frozen instances, so the same
                // object is returned on every call. Trying to change a returned brush throws
                // InvalidOperationException. Because nameOfDay is read on each get, a changed
                // field shows up on the next read.
                return nameOfDay == NameOfDay.Sunday ? Brushes.Red :
                        nameOfDay == NameOfDay.Saturday ? Brushes.Blue :
                         Brushes.Black;
            }
        }

        //Motion
        public bool MotionHour0
        {
            // MotionHour0 through MotionHour23 map one-to-one onto motionDailyScheduleInfo[0..23],
            // which the constructor filled from dailyScheduleInfos[0]. Getter and setter both
            // index the array with a literal, so the number in the property name must stay equal
            // to the index in both places. If they differed, two properties would silently share
            // one hour.
            get { return motionDailyScheduleInfo[0]; }
            // The setter stores the value and then passes its own name as a string to
            // RaisePropertyChanged. There is no equality check, so assigning the current value
            // still makes the call. The literal repeats the property name, so renaming the
            // property without changing the string leaves the two out of step.
            set { this.motionDailyScheduleInfo[0] = value; RaisePropertyChanged("MotionHour0"); }
        }

        public bool MotionHour1
        {
            get { return motionDailyScheduleInfo[1]; }
            set { this.motionDailyScheduleInfo[1] = value; RaisePropertyChanged("MotionHour1"); }
        }

        public bool MotionHour2
        {
            get { return motionDailyScheduleInfo[2]; }
            set { this.motionDailyScheduleInfo[2] = value; RaisePropertyChanged("MotionHour2"); }
        }

        public bool MotionHour3
        {
            get { return motionDailyScheduleInfo[3]; }
            set { this.motionDailyScheduleInfo[3] = value; RaisePropertyChanged("MotionHour3"); }
        }

        public bool MotionHour4
        {
            get { return motionDailyScheduleInfo[4]; }
            set { this.motionDailyScheduleInfo[4] = value; RaisePropertyChanged("MotionHour4"); }
        }

        public bool MotionHour5
        {
            get { return motionDailyScheduleInfo[5]; }
            set { this.motionDailyScheduleInfo[5] = value; RaisePropertyChanged("MotionHour5"); }
        }

        public bool MotionHour6
        {
            get { return motionDailyScheduleInfo[6]; }
            set { this.motionDailyScheduleInfo[6] = value; RaisePropertyChanged("MotionHour6"); }
        }

        public bool MotionHour7
        {
            get { return motionDailyScheduleInfo[7]; }
            set { this.motionDailyScheduleInfo[7] = value; RaisePropertyChanged("MotionHour7"); }
        }

        public bool MotionHour8
        {
            // With a single motion range of StartTime.Hour 8 and EndTime.Hour 10 in
            // dailyScheduleInfos[0], MotionHour8, MotionHour9 and MotionHour10 read true right
            // after construction. Every other MotionHour property reads false.
            get { return motionDailyScheduleInfo[8]; }
            set { this.motionDailyScheduleInfo[8] = value; RaisePropertyChanged("MotionHour8"); }
        }

        public bool MotionHour9
        {
            get { return motionDailyScheduleInfo[9]; }
            set { this.motionDailyScheduleInfo[9] = value; RaisePropertyChanged("MotionHour9"); }
        }

        public bool MotionHour10
        {
            get { return motionDailyScheduleInfo[10]; }
            set { this.motionDailyScheduleInfo[10] = value; RaisePropertyChanged("MotionHour10"); }
        }

        public bool MotionHour11
        {
            get { return motionDailyScheduleInfo[11]; }
            set { this.motionDailyScheduleInfo[11] = value; RaisePropertyChanged("MotionHour11"); }
        }

        public bool MotionHour12
        {
            get { return motionDailyScheduleInfo[12]; }
            set { this.motionDailyScheduleInfo[12] = value; RaisePropertyChanged("MotionHour12"); }
        }

        public bool MotionHour13
        {
            get { return motionDailyScheduleInfo[13]; }
            set { this.motionDailyScheduleInfo[13] = value; RaisePropertyChanged("MotionHour13"); }
        }

        public bool MotionHour14
        {
            get { return motionDailyScheduleInfo[14]; }
            set { this.motionDailyScheduleInfo[14] = value; RaisePropertyChanged("MotionHour14"); }
        }

        public bool MotionHour15
        {
            get { return motionDailyScheduleInfo[15]; }
            set { this.motionDailyScheduleInfo[15] = value; RaisePropertyChanged("MotionHour15"); }
        }

        public bool MotionHour16
        {
            get { return motionDailyScheduleInfo[16]; }
            set { this.motionDailyScheduleInfo[16] = value; RaisePropertyChanged("MotionHour16"); }
        }

        public bool MotionHour17
        {
            get { return motionDailyScheduleInfo[17]; }
            set { this.motionDailyScheduleInfo[17] = value; RaisePropertyChanged("MotionHour17"); }
        }

        public bool MotionHour18
        {
            get { return motionDailyScheduleInfo[18]; }
            set { this.motionDailyScheduleInfo[18] = value; RaisePropertyChanged("MotionHour18"); }
        }

        public bool MotionHour19
        {
            get { return motionDailyScheduleInfo[19]; }
            set { this.motionDailyScheduleInfo[19] = value; RaisePropertyChanged("MotionHour19"); }
        }

        public bool MotionHour20
        {
            get { return motionDailyScheduleInfo[20]; }
            set { this.motionDailyScheduleInfo[20] = value; RaisePropertyChanged("MotionHour20"); }
        }

        public bool MotionHour21
        {
            get { return motionDailyScheduleInfo[21]; }
            set { this.motionDailyScheduleInfo[21] = value; RaisePropertyChanged("MotionHour21"); }
        }

        public bool MotionHour22
        {
            get { return motionDailyScheduleInfo[22]; }
            set { this.motionDailyScheduleInfo[22] = value; RaisePropertyChanged("MotionHour22"); }
        }

        public bool MotionHour23
        {
            // Index 23 is the last slot of the grid, and a range ending at hour 23 sets it. A
            // range such as 23 to 1 does not reach it, because the loop never runs when the end
            // hour is below the start hour.
            get { return motionDailyScheduleInfo[23]; }
            set { this.motionDailyScheduleInfo[23] = value; RaisePropertyChanged("MotionHour23"); }
        }


        //Sensor
        public bool SensorHour0
        {
            // SensorHour0 through SensorHour23 follow the same pattern over
            // sensorDailyScheduleInfo, filled from dailyScheduleInfos[1]. If the input array had
            // only one element, all of these start false.
            get { return sensorDailyScheduleInfo[0]; }
            // Writing here changes only the sensor grid. The same hour in another grid, such as
            // MotionHour0, is a separate array slot and keeps its value.
            set { this.sensorDailyScheduleInfo[0] = value; RaisePropertyChanged("SensorHour0"); }
        }

        public bool SensorHour1
        {
            get { return sensorDailyScheduleInfo[1]; }
            set { this.sensorDailyScheduleInfo[1] = value; RaisePropertyChanged("SensorHour1"); }
        }

        public bool SensorHour2
        {
            get { return sensorDailyScheduleInfo[2]; }
            set { this.sensorDailyScheduleInfo[2] = value; RaisePropertyChanged("SensorHour2"); }
        }

        public bool SensorHour3
        {
            get { return sensorDailyScheduleInfo[3]; }
            set { this.sensorDailyScheduleInfo[3] = value; RaisePropertyChanged("SensorHour3"); }
        }

        public bool SensorHour4
        {
            get { return sensorDailyScheduleInfo[4]; }
            set { this.sensorDailyScheduleInfo[4] = value; RaisePropertyChanged("SensorHour4"); }
        }

        public bool SensorHour5
        {
            get { return sensorDailyScheduleInfo[5]; }
            set { this.sensorDailyScheduleInfo[5] = value; RaisePropertyChanged("SensorHour5"); }
        }

        public bool SensorHour6
        {
            get { return sensorDailyScheduleInfo[6]; }
            set { this.sensorDailyScheduleInfo[6] = value; RaisePropertyChanged("SensorHour6"); }
        }

        public bool SensorHour7
        {
            get { return sensorDailyScheduleInfo[7]; }
            set { this.sensorDailyScheduleInfo[7] = value; RaisePropertyChanged("SensorHour7"); }
        }

        public bool SensorHour8
        {
            get { return sensorDailyScheduleInfo[8]; }
            set { this.sensorDailyScheduleInfo[8] = value; RaisePropertyChanged("SensorHour8"); }
        }

        public bool SensorHour9
        {
            get { return sensorDailyScheduleInfo[9]; }
            set { this.sensorDailyScheduleInfo[9] = value; RaisePropertyChanged("SensorHour9"); }
        }

        public bool SensorHour10
        {
            get { return sensorDailyScheduleInfo[10]; }
            set { this.sensorDailyScheduleInfo[10] = value; RaisePropertyChanged("SensorHour10"); }
        }

        public bool SensorHour11
        {
            get { return sensorDailyScheduleInfo[11]; }
            set { this.sensorDailyScheduleInfo[11] = value; RaisePropertyChanged("SensorHour11"); }
        }

        public bool SensorHour12
        {
            // Slot 12 is counted from StartTime.Hour like every other slot. A sensor range from
            // 11:45 to 12:10 therefore marks slots 11 and 12, because minutes are dropped before
            // the hour loop.
            get { return sensorDailyScheduleInfo[12]; }
            set { this.sensorDailyScheduleInfo[12] = value; RaisePropertyChanged("SensorHour12"); }
        }

        public bool SensorHour13
        {
            get { return sensorDailyScheduleInfo[13]; }
            set { this.sensorDailyScheduleInfo[13] = value; RaisePropertyChanged("SensorHour13"); }
        }

        public bool SensorHour14
        {
            get { return sensorDailyScheduleInfo[14]; }
            set { this.sensorDailyScheduleInfo[14] = value; RaisePropertyChanged("SensorHour14"); }
        }

        public bool SensorHour15
        {
            get { return sensorDailyScheduleInfo[15]; }
            set { this.sensorDailyScheduleInfo[15] = value; RaisePropertyChanged("SensorHour15"); }
        }

        public bool SensorHour16
        {
            get { return sensorDailyScheduleInfo[16]; }
            set { this.sensorDailyScheduleInfo[16] = value; RaisePropertyChanged("SensorHour16"); }
        }

        public bool SensorHour17
        {
            get { return sensorDailyScheduleInfo[17]; }
            set { this.sensorDailyScheduleInfo[17] = value; RaisePropertyChanged("SensorHour17"); }
        }

        public bool SensorHour18
        {
            get { return sensorDailyScheduleInfo[18]; }
            set { this.sensorDailyScheduleInfo[18] = value; RaisePropertyChanged("SensorHour18"); }
        }

        public bool SensorHour19
        {
            get { return sensorDailyScheduleInfo[19]; }
            set { this.sensorDailyScheduleInfo[19] = value; RaisePropertyChanged("SensorHour19"); }
        }

        public bool SensorHour20
        {
            get { return sensorDailyScheduleInfo[20]; }
            set { this.sensorDailyScheduleInfo[20] = value; RaisePropertyChanged("SensorHour20"); }
        }

        public bool SensorHour21
        {
            get { return sensorDailyScheduleInfo[21]; }
            set { this.sensorDailyScheduleInfo[21] = value; RaisePropertyChanged("SensorHour21"); }
        }

        public bool SensorHour22
        {
            get { return sensorDailyScheduleInfo[22]; }
            set { this.sensorDailyScheduleInfo[22] = value; RaisePropertyChanged("SensorHour22"); }
        }

        public bool SensorHour23
        {
            get { return sensorDailyScheduleInfo[23]; }
            set { this.sensorDailyScheduleInfo[23] = value; RaisePropertyChanged("SensorHour23"); }
        }

        //VideoLoss
        public bool VideoLossHour0
        {
            // VideoLossHourN reads and writes videoLossDailyScheduleInfo[N], the grid built from
            // dailyScheduleInfos[2]. With fewer than three input elements, every VideoLossHour
            // property is false after construction.
            get { return videoLossDailyScheduleInfo[0]; }
            // As in the other setters, the string literal is the only link between this setter and
            // the name handed to RaisePropertyChanged. It has to match VideoLossHour0 exactly.
            set { this.videoLossDailyScheduleInfo[0] = value; RaisePropertyChanged("VideoLossHour0"); }
        }

        public bool VideoLossHour1
        {
            get { return videoLossDailyScheduleInfo[1]; }
            set { this.videoLossDailyScheduleInfo[1] = value; RaisePropertyChanged("VideoLossHour1"); }
        }

        public bool VideoLossHour2
        {
            get { return videoLossDailyScheduleInfo[2]; }
            set { this.videoLossDailyScheduleInfo[2] = value; RaisePropertyChanged("VideoLossHour2"); }
        }

        public bool VideoLossHour3
        {
            get { return videoLossDailyScheduleInfo[3]; }
            set { this.videoLossDailyScheduleInfo[3] = value; RaisePropertyChanged("VideoLossHour3"); }
        }

        public bool VideoLossHour4
        {
            get { return videoLossDailyScheduleInfo[4]; }
            set { this.videoLossDailyScheduleInfo[4] = value; RaisePropertyChanged("VideoLossHour4"); }
        }

        public bool VideoLossHour5
        {
            get { return videoLossDailyScheduleInfo[5]; }
            set { this.videoLossDailyScheduleInfo[5] = value; RaisePropertyChanged("VideoLossHour5"); }
        }

        public bool VideoLossHour6
        {
            get { return videoLossDailyScheduleInfo[6]; }
            set { this.videoLossDailyScheduleInfo[6] = value; RaisePropertyChanged("VideoLossHour6"); }
        }

        public bool VideoLossHour7
        {
            get { return videoLossDailyScheduleInfo[7]; }
            set { this.videoLossDailyScheduleInfo[7] = value; RaisePropertyChanged("VideoLossHour7"); }
        }

        public bool VideoLossHour8
        {
            get { return videoLossDailyScheduleInfo[8]; }
            set { this.videoLossDailyScheduleInfo[8] = value; RaisePropertyChanged("VideoLossHour8"); }
        }

        public bool VideoLossHour9
        {
            get { return videoLossDailyScheduleInfo[9]; }
            set { this.videoLossDailyScheduleInfo[9] = value; RaisePropertyChanged("VideoLossHour9"); }
        }

        public bool VideoLossHour10
        {
            // The value set here stays in the array until the next write. The constructor's
            // marking does not run again, so later edits are never overwritten by the original
            // schedule data.
            get { return videoLossDailyScheduleInfo[10]; }
            set { this.videoLossDailyScheduleInfo[10] = value; RaisePropertyChanged("VideoLossHour10"); }
        }

        public bool VideoLossHour11
        {
            get { return videoLossDailyScheduleInfo[11]; }
            set { this.videoLossDailyScheduleInfo[11] = value; RaisePropertyChanged("VideoLossHour11"); }
        }

        public bool VideoLossHour12
        {
            get { return videoLossDailyScheduleInfo[12]; }
            set { this.videoLossDailyScheduleInfo[12] = value; RaisePropertyChanged("VideoLossHour12"); }
        }

        public bool VideoLossHour13
        {
            get { return videoLossDailyScheduleInfo[13]; }
            set { this.videoLossDailyScheduleInfo[13] = value; RaisePropertyChanged("VideoLossHour13"); }
        }

        public bool VideoLossHour14
        {
            get { return videoLossDailyScheduleInfo[14]; }
            set { this.videoLossDailyScheduleInfo[14] = value; RaisePropertyChanged("VideoLossHour14"); }
        }

        public bool VideoLossHour15
        {
            get { return videoLossDailyScheduleInfo[15]; }
            set { this.videoLossDailyScheduleInfo[15] = value; RaisePropertyChanged("VideoLossHour15"); }
        }

        public bool VideoLossHour16
        {
            get { return videoLossDailyScheduleInfo[16]; }
            set { this.videoLossDailyScheduleInfo[16] = value; RaisePropertyChanged("VideoLossHour16"); }
        }

        public bool VideoLossHour17
        {
            get { return videoLossDailyScheduleInfo[17]; }
            set { this.videoLossDailyScheduleInfo[17] = value; RaisePropertyChanged("VideoLossHour17"); }
        }

        public bool VideoLossHour18
        {
            get { return videoLossDailyScheduleInfo[18]; }
            set { this.videoLossDailyScheduleInfo[18] = value; RaisePropertyChanged("VideoLossHour18"); }
        }

        public bool VideoLossHour19
        {
            get { return videoLossDailyScheduleInfo[19]; }
            set { this.videoLossDailyScheduleInfo[19] = value; RaisePropertyChanged("VideoLossHour19"); }
        }

        public bool VideoLossHour20
        {
            get { return videoLossDailyScheduleInfo[20]; }
            set { this.videoLossDailyScheduleInfo[20] = value; RaisePropertyChanged("VideoLossHour20"); }
        }

        public bool VideoLossHour21
        {
            get { return videoLossDailyScheduleInfo[21]; }
            set { this.videoLossDailyScheduleInfo[21] = value; RaisePropertyChanged("VideoLossHour21"); }
        }

        public bool VideoLossHour22
        {
            get { return videoLossDailyScheduleInfo[22]; }
            set { this.videoLossDailyScheduleInfo[22] = value; RaisePropertyChanged("VideoLossHour22"); }
        }

        public bool VideoLossHour23
        {
            get { return videoLossDailyScheduleInfo[23]; }
            set { this.videoLossDailyScheduleInfo[23] = value; RaisePropertyChanged("VideoLossHour23"); }
        }

        //VA
        public bool VAHour0
        {
            // VAHourN reads and writes vaDailyScheduleInfo[N], the grid built from
            // dailyScheduleInfos[3].
            get { return vaDailyScheduleInfo[0]; }
            // Setting this property leaves the other 23 VA slots untouched. Clearing a whole VA
            // range therefore takes one assignment per hour, each with its own
            // RaisePropertyChanged call.
            set { this.vaDailyScheduleInfo[0] = value; RaisePropertyChanged("VAHour0"); }
        }

        public bool VAHour1
        {
            get { return vaDailyScheduleInfo[1]; }
            set { this.vaDailyScheduleInfo[1] = value; RaisePropertyChanged("VAHour1"); }
        }

        public bool VAHour2
        {
            get { return vaDailyScheduleInfo[2]; }
            set { this.vaDailyScheduleInfo[2] = value; RaisePropertyChanged("VAHour2"); }
        }

        public bool VAHour3
        {
            get { return vaDailyScheduleInfo[3]; }
            set { this.vaDailyScheduleInfo[3] = value; RaisePropertyChanged("VAHour3"); }
        }

        public bool VAHour4
        {
            get { return vaDailyScheduleInfo[4]; }
            set { this.vaDailyScheduleInfo[4] = value; RaisePropertyChanged("VAHour4"); }
        }

        public bool VAHour5
        {
            get { return vaDailyScheduleInfo[5]; }
            set { this.vaDailyScheduleInfo[5] = value; RaisePropertyChanged("VAHour5"); }
        }

        public bool VAHour6
        {
            get { return vaDailyScheduleInfo[6]; }
            set { this.vaDailyScheduleInfo[6] = value; RaisePropertyChanged("VAHour6"); }
        }

        public bool VAHour7
        {
            get { return vaDailyScheduleInfo[7]; }
            set { this.vaDailyScheduleInfo[7] = value; RaisePropertyChanged("VAHour7"); }
        }

        public bool VAHour8
        {
            get { return vaDailyScheduleInfo[8]; }
            set { this.vaDailyScheduleInfo[8] = value; RaisePropertyChanged("VAHour8"); }
        }

        public bool VAHour9
        {
            get { return vaDailyScheduleInfo[9]; }
            set { this.vaDailyScheduleInfo[9] = value; RaisePropertyChanged("VAHour9"); }
        }

        public bool VAHour10
        {
            get { return vaDailyScheduleInfo[10]; }
            set { this.vaDailyScheduleInfo[10] = value; RaisePropertyChanged("VAHour10"); }
        }

        public bool VAHour11
        {
            get { return vaDailyScheduleInfo[11]; }
            set { this.vaDailyScheduleInfo[11] = value; RaisePropertyChanged("VAHour11"); }
        }

        public bool VAHour12
        {
            // For a VA range of StartTime.Hour 12 and EndTime.Hour 12, only VAHour12 is true after
            // construction, since the inclusive loop runs exactly once when start equals end.
            get { return vaDailyScheduleInfo[12]; }
            set { this.vaDailyScheduleInfo[12] = value; RaisePropertyChanged("VAHour12"); }
        }

        public bool VAHour13
        {
            get { return vaDailyScheduleInfo[13]; }
            set { this.vaDailyScheduleInfo[13] = value; RaisePropertyChanged("VAHour13"); }
        }

        public bool VAHour14
        {
            get { return vaDailyScheduleInfo[14]; }
            set { this.vaDailyScheduleInfo[14] = value; RaisePropertyChanged("VAHour14"); }
        }

        public bool VAHour15
        {
            get { return vaDailyScheduleInfo[15]; }
            set { this.vaDailyScheduleInfo[15] = value; RaisePropertyChanged("VAHour15"); }
        }

        public bool VAHour16
        {
            get { return vaDailyScheduleInfo[16]; }
            set { this.vaDailyScheduleInfo[16] = value; RaisePropertyChanged("VAHour16"); }
        }

        public bool VAHour17
        {
            get { return vaDailyScheduleInfo[17]; }
            set { this.vaDailyScheduleInfo[17] = value; RaisePropertyChanged("VAHour17"); }
        }

        public bool VAHour18
        {
            get { return vaDailyScheduleInfo[18]; }
            set { this.vaDailyScheduleInfo[18] = value; RaisePropertyChanged("VAHour18"); }
        }

        public bool VAHour19
        {
            get { return vaDailyScheduleInfo[19]; }
            set { this.vaDailyScheduleInfo[19] = value; RaisePropertyChanged("VAHour19"); }
        }

        public bool VAHour20
        {
            get { return vaDailyScheduleInfo[20]; }
            set { this.vaDailyScheduleInfo[20] = value; RaisePropertyChanged("VAHour20"); }
        }

        public bool VAHour21
        {
            get { return vaDailyScheduleInfo[21]; }
            set { this.vaDailyScheduleInfo[21] = value; RaisePropertyChanged("VAHour21"); }
        }

        public bool VAHour22
        {
            get { return vaDailyScheduleInfo[22]; }
            set { this.vaDailyScheduleInfo[22] = value; RaisePropertyChanged("VAHour22"); }
        }

        public bool VAHour23
        {
            get { return vaDailyScheduleInfo[23]; }
            set { this.vaDailyScheduleInfo[23] = value; RaisePropertyChanged("VAHour23"); }
        }

        //Audio
        public bool AudioHour0
        {
            // AudioHourN reads and writes audioDailyScheduleInfo[N], the grid built from
            // dailyScheduleInfos[4]. It stays all false unless the input array has at least five
            // elements.
            get { return audioDailyScheduleInfo[0]; }
            // No bounds or type checks are needed here. The index is a fixed literal within 0..23,
            // and the array is always 24 long after the constructor.
            set { this.audioDailyScheduleInfo[0] = value; RaisePropertyChanged("AudioHour0"); }
        }

        public bool AudioHour1
        {
            get { return audioDailyScheduleInfo[1]; }
            set { this.audioDailyScheduleInfo[1] = value; RaisePropertyChanged("AudioHour1"); }
        }

        public bool AudioHour2
        {
            get { return audioDailyScheduleInfo[2]; }
            set { this.audioDailyScheduleInfo[2] = value; RaisePropertyChanged("AudioHour2"); }
        }

        public bool AudioHour3
        {
            get { return audioDailyScheduleInfo[3]; }
            set { this.audioDailyScheduleInfo[3] = value; RaisePropertyChanged("AudioHour3"); }
        }

        public bool AudioHour4
        {
            get { return audioDailyScheduleInfo[4]; }
            set { this.audioDailyScheduleInfo[4] = value; RaisePropertyChanged("AudioHour4"); }
        }

        public bool AudioHour5
        {
            get { return audioDailyScheduleInfo[5]; }
            set { this.audioDailyScheduleInfo[5] = value; RaisePropertyChanged("AudioHour5"); }
        }

        public bool AudioHour6
        {
            get { return audioDailyScheduleInfo[6]; }
            set { this.audioDailyScheduleInfo[6] = value; RaisePropertyChanged("AudioHour6"); }
        }

        public bool AudioHour7
        {
            get { return audioDailyScheduleInfo[7]; }
            set { this.audioDailyScheduleInfo[7] = value; RaisePropertyChanged("AudioHour7"); }
        }

        public bool AudioHour8
        {
            get { return audioDailyScheduleInfo[8]; }
            set { this.audioDailyScheduleInfo[8] = value; RaisePropertyChanged("AudioHour8"); }
        }

        public bool AudioHour9
        {
            get { return audioDailyScheduleInfo[9]; }
            set { this.audioDailyScheduleInfo[9] = value; RaisePropertyChanged("AudioHour9"); }
        }

        public bool AudioHour10
        {
            get { return audioDailyScheduleInfo[10]; }
            set { this.audioDailyScheduleInfo[10] = value; RaisePropertyChanged("AudioHour10"); }
        }

        public bool AudioHour11
        {
            get { return audioDailyScheduleInfo[11]; }
            set { this.audioDailyScheduleInfo[11] = value; RaisePropertyChanged("AudioHour11"); }
        }

        public bool AudioHour12
        {
            get { return audioDailyScheduleInfo[12]; }
            set { this.audioDailyScheduleInfo[12] = value; RaisePropertyChanged("AudioHour12"); }
        }

        public bool AudioHour13
        {
            get { return audioDailyScheduleInfo[13]; }
            set { this.audioDailyScheduleInfo[13] = value; RaisePropertyChanged("AudioHour13"); }
        }

        public bool AudioHour14
        {
            get { return audioDailyScheduleInfo[14]; }
            set { this.audioDailyScheduleInfo[14] = value; RaisePropertyChanged("AudioHour14"); }
        }

        public bool AudioHour15
        {
            // If two audio ranges were 13 to 15 and 15 to 17, this slot and hours 13 through 17
            // all read true, and hour 15 was marked twice with no other effect.
            get { return audioDailyScheduleInfo[15]; }
            set { this.audioDailyScheduleInfo[15] = value; RaisePropertyChanged("AudioHour15"); }
        }

        public bool AudioHour16
        {
            get { return audioDailyScheduleInfo[16]; }
            set { this.audioDailyScheduleInfo[16] = value; RaisePropertyChanged("AudioHour16"); }
        }

        public bool AudioHour17
        {
            get { return audioDailyScheduleInfo[17]; }
            set { this.audioDailyScheduleInfo[17] = value; RaisePropertyChanged("AudioHour17"); }
        }

        public bool AudioHour18
        {
            get { return audioDailyScheduleInfo[18]; }
            set { this.audioDailyScheduleInfo[18] = value; RaisePropertyChanged("AudioHour18"); }
        }

        public bool AudioHour19
        {
            get { return audioDailyScheduleInfo[19]; }
            set { this.audioDailyScheduleInfo[19] = value; RaisePropertyChanged("AudioHour19"); }
        }

        public bool AudioHour20
        {
            get { return audioDailyScheduleInfo[20]; }
            set { this.audioDailyScheduleInfo[20] = value; RaisePropertyChanged("AudioHour20"); }
        }

        public bool AudioHour21
        {
            get { return audioDailyScheduleInfo[21]; }
            set { this.audioDailyScheduleInfo[21] = value; RaisePropertyChanged("AudioHour21"); }
        }

        public bool AudioHour22
        {
            get { return audioDailyScheduleInfo[22]; }
            set { this.audioDailyScheduleInfo[22] = value; RaisePropertyChanged("AudioHour22"); }
        }

        public bool AudioHour23
        {
            get { return audioDailyScheduleInfo[23]; }
            set { this.audioDailyScheduleInfo[23] = value; RaisePropertyChanged("AudioHour23"); }
        }

        //Continuous
        public bool ContinuousHour0
        {
            // ContinuousHourN reads and writes continuousDailyScheduleInfo[N], the grid built from
            // dailyScheduleInfos[5], the highest index the constructor maps. Input elements beyond
            // index 5 never reach any of these six grids.
            get { return continuousDailyScheduleInfo[0]; }
            // Writing the continuous grid has no effect on the motion, sensor, videoLoss, va or
            // audio grids. Each kind is a separate array, and no setter here reads or changes
            // another kind's slots.
            set { this.continuousDailyScheduleInfo[0] = value; RaisePropertyChanged("ContinuousHour0"); }
        }

        public bool ContinuousHour1
        {
            get { return continuousDailyScheduleInfo[1]; }
            set { this.continuousDailyScheduleInfo[1] = value; RaisePropertyChanged("ContinuousHour1"); }
        }

        public bool ContinuousHour2
        {
            get { return continuousDailyScheduleInfo[2]; }
            set { this.continuousDailyScheduleInfo[2] = value; RaisePropertyChanged("ContinuousHour2"); }
        }

        public bool ContinuousHour3
        {
            get { return continuousDailyScheduleInfo[3]; }
            set { this.continuousDailyScheduleInfo[3] = value; RaisePropertyChanged("ContinuousHour3"); }
        }

        public bool ContinuousHour4
        {
            get { return continuousDailyScheduleInfo[4]; }
            set { this.continuousDailyScheduleInfo[4] = value; RaisePropertyChanged("ContinuousHour4"); }
        }

        public bool ContinuousHour5
        {
            get { return continuousDailyScheduleInfo[5]; }
            set { this.continuousDailyScheduleInfo[5] = value; RaisePropertyChanged("ContinuousHour5"); }
        }

        public bool ContinuousHour6
        {
            get { return continuousDailyScheduleInfo[6]; }
            set { this.continuousDailyScheduleInfo[6] = value; RaisePropertyChanged("ContinuousHour6"); }
        }

        public bool ContinuousHour7
        {
            get { return continuousDailyScheduleInfo[7]; }
            set { this.continuousDailyScheduleInfo[7] = value; RaisePropertyChanged("ContinuousHour7"); }
        }

        public bool ContinuousHour8
        {
            get { return continuousDailyScheduleInfo[8]; }
            set { this.continuousDailyScheduleInfo[8] = value; RaisePropertyChanged("ContinuousHour8"); }
        }

        public bool ContinuousHour9
        {
            get { return continuousDailyScheduleInfo[9]; }
            set { this.continuousDailyScheduleInfo[9] = value; RaisePropertyChanged("ContinuousHour9"); }
        }

        public bool ContinuousHour10
        {
            get { return continuousDailyScheduleInfo[10]; }
            set { this.continuousDailyScheduleInfo[10] = value; RaisePropertyChanged("ContinuousHour10"); }
        }

        public bool ContinuousHour11
        {
            get { return continuousDailyScheduleInfo[11]; }
            set { this.continuousDailyScheduleInfo[11] = value; RaisePropertyChanged("ContinuousHour11"); }
        }

        public bool ContinuousHour12
        {
            // An all-day continuous range with StartTime.Hour 0 and EndTime.Hour 23 marks all 24
            // slots, so ContinuousHour0 through ContinuousHour23 all read true.
            get { return continuousDailyScheduleInfo[12]; }
            set { this.continuousDailyScheduleInfo[12] = value; RaisePropertyChanged("ContinuousHour12"); }
        }

        public bool ContinuousHour13
        {
            get { return continuousDailyScheduleInfo[13]; }
            set { this.continuousDailyScheduleInfo[13] = value; RaisePropertyChanged("ContinuousHour13"); }
        }

        public bool ContinuousHour14
        {
            get { return continuousDailyScheduleInfo[14]; }
            set { this.continuousDailyScheduleInfo[14] = value; RaisePropertyChanged("ContinuousHour14"); }
        }

        public bool ContinuousHour15
        {
            get { return continuousDailyScheduleInfo[15]; }
            set { this.continuousDailyScheduleInfo[15] = value; RaisePropertyChanged("ContinuousHour15"); }
        }

        public bool ContinuousHour16
        {
            get { return continuousDailyScheduleInfo[16]; }
            set { this.continuousDailyScheduleInfo[16] = value; RaisePropertyChanged("ContinuousHour16"); }
        }

        public bool ContinuousHour17
        {
            get { return continuousDailyScheduleInfo[17]; }
            set { this.continuousDailyScheduleInfo[17] = value; RaisePropertyChanged("ContinuousHour17"); }
        }

        public bool ContinuousHour18
        {
            get { return continuousDailyScheduleInfo[18]; }
            set { this.continuousDailyScheduleInfo[18] = value; RaisePropertyChanged("ContinuousHour18"); }
        }

        public bool ContinuousHour19
        {
            get { return continuousDailyScheduleInfo[19]; }
            set { this.continuousDailyScheduleInfo[19] = value; RaisePropertyChanged("ContinuousHour19"); }
        }

        public bool ContinuousHour20
        {
            get { return continuousDailyScheduleInfo[20]; }
            set { this.continuousDailyScheduleInfo[20] = value; RaisePropertyChanged("ContinuousHour20"); }
        }

        public bool ContinuousHour21
        {
            get { return continuousDailyScheduleInfo[21]; }
            set { this.continuousDailyScheduleInfo[21] = value; RaisePropertyChanged("ContinuousHour21"); }
        }

        public bool ContinuousHour22
        {
            get { return continuousDailyScheduleInfo[22]; }
            set { this.continuousDailyScheduleInfo[22] = value; RaisePropertyChanged("ContinuousHour22"); }
        }

        public bool ContinuousHour23
        {
            // This is the last slot of the last grid. The class exposes 6 grids × 24 hours = 144
            // bool properties, one per array slot, with no indexer or collection over them.
            get { return continuousDailyScheduleInfo[23]; }
            // As with every other HourN setter, the value is written before RaisePropertyChanged
            // is called. Anything that reads ContinuousHour23 during that call already sees the
            // new value.
            set { this.continuousDailyScheduleInfo[23] = value; RaisePropertyChanged("ContinuousHour23"); }
        }
       
    }
}
