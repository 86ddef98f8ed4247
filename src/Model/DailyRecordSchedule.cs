using System;
using System.Linq;
using System.Windows.Media;
using static CommonLib.Channels.ScheduleInfo;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    public class DailyRecordSchedule : ObservableObject
    {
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
        public NameOfDay nameOfDay;

        protected bool[] motionDailyScheduleInfo;
        protected bool[] sensorDailyScheduleInfo;
        protected bool[] videoLossDailyScheduleInfo;
        protected bool[] vaDailyScheduleInfo;
        protected bool[] audioDailyScheduleInfo;
        protected bool[] continuousDailyScheduleInfo;


        public DailyRecordSchedule(CommonLib.Channels.ScheduleInfo.DailySchedule[] dailyScheduleInfos, NameOfDay nameOfDay)
        {
            this.nameOfDay = nameOfDay;

            motionDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();
            sensorDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();
            videoLossDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();
            vaDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();
            audioDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();
            continuousDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();

            for (int idx = 0; idx < dailyScheduleInfos.Length; idx++)
            {
                bool[] dailyInfo = Enumerable.Repeat(false, 24).ToArray();

                if (idx == 0) dailyInfo = motionDailyScheduleInfo;
                else if (idx == 1) dailyInfo = sensorDailyScheduleInfo;
                else if (idx == 2) dailyInfo = videoLossDailyScheduleInfo;
                else if (idx == 3) dailyInfo = vaDailyScheduleInfo;
                else if (idx == 4) dailyInfo = audioDailyScheduleInfo;
                else if (idx == 5) dailyInfo = continuousDailyScheduleInfo;

                foreach (var dsi in dailyScheduleInfos[idx].m_lstSchedule)
                {
                    int start = dsi.StartTime.Hour;
                    int end = dsi.EndTime.Hour;

                    for (int iHour = start; iHour <= end; iHour++)
                    {
                        dailyInfo[iHour] = true;
                    }
                }
            }
            
        }

        public string DayOfWeek
        {
            get
            {
                return nameOfDay == NameOfDay.Monday ? "Mon" :
                        nameOfDay == NameOfDay.Tuesday ? "Tue" :
                        nameOfDay == NameOfDay.Wednesday ? "Wed" :
                        nameOfDay == NameOfDay.Thursday ? "Thu" :
                        nameOfDay == NameOfDay.Friday ? "Fri" :
                        nameOfDay == NameOfDay.Saturday ? "Sat" :
                        nameOfDay == NameOfDay.Sunday ? "Sun" : string.Empty;
                
            }
        }
        public Brush ColorOfDay 
        {
            get
            {
                return nameOfDay == NameOfDay.Sunday ? Brushes.Red :
                        nameOfDay == NameOfDay.Saturday ? Brushes.Blue :
                         Brushes.Black;
            }
        }

        //Motion
        public bool MotionHour0
        {
            get { bool vale = motionDailyScheduleInfo[0]; return vale; }
            set { this.motionDailyScheduleInfo[0] = value; RaisePropertyChanged("MotionHour0"); }
        }

        public bool MotionHour1
        {
            get { var vale = motionDailyScheduleInfo[1]; return vale; }
            set { this.motionDailyScheduleInfo[1] = value; RaisePropertyChanged("MotionHour1"); }
        }

        public bool MotionHour2
        {
            get { var vale = motionDailyScheduleInfo[2]; return vale; }
            set { this.motionDailyScheduleInfo[2] = value; RaisePropertyChanged("MotionHour2"); }
        }

        public bool MotionHour3
        {
            get { var vale = motionDailyScheduleInfo[3]; return vale; }
            set { this.motionDailyScheduleInfo[3] = value; RaisePropertyChanged("MotionHour3"); }
        }

        public bool MotionHour4
        {
            get { var vale = motionDailyScheduleInfo[4]; return vale; }
            set { this.motionDailyScheduleInfo[4] = value; RaisePropertyChanged("MotionHour4"); }
        }

        public bool MotionHour5
        {
            get { var vale = motionDailyScheduleInfo[5]; return vale; }
            set { this.motionDailyScheduleInfo[5] = value; RaisePropertyChanged("MotionHour5"); }
        }

        public bool MotionHour6
        {
            get { var vale = motionDailyScheduleInfo[6]; return vale; }
            set { this.motionDailyScheduleInfo[6] = value; RaisePropertyChanged("MotionHour6"); }
        }

        public bool MotionHour7
        {
            get { var vale = motionDailyScheduleInfo[7]; return vale; }
            set { this.motionDailyScheduleInfo[7] = value; RaisePropertyChanged("MotionHour7"); }
        }

        public bool MotionHour8
        {
            get { var vale = motionDailyScheduleInfo[8]; return vale; }
            set { this.motionDailyScheduleInfo[8] = value; RaisePropertyChanged("MotionHour8"); }
        }

        public bool MotionHour9
        {
            get { var vale = motionDailyScheduleInfo[9]; return vale; }
            set { this.motionDailyScheduleInfo[9] = value; RaisePropertyChanged("MotionHour9"); }
        }

        public bool MotionHour10
        {
            get { var vale = motionDailyScheduleInfo[10]; return vale; }
            set { this.motionDailyScheduleInfo[10] = value; RaisePropertyChanged("MotionHour10"); }
        }

        public bool MotionHour11
        {
            get { var vale = motionDailyScheduleInfo[11]; return vale; }
            set { this.motionDailyScheduleInfo[11] = value; RaisePropertyChanged("MotionHour11"); }
        }

        public bool MotionHour12
        {
            get { var vale = motionDailyScheduleInfo[12]; return vale; }
            set { this.motionDailyScheduleInfo[12] = value; RaisePropertyChanged("MotionHour12"); }
        }

        public bool MotionHour13
        {
            get { var vale = motionDailyScheduleInfo[13]; return vale; }
            set { this.motionDailyScheduleInfo[13] = value; RaisePropertyChanged("MotionHour13"); }
        }

        public bool MotionHour14
        {
            get { var vale = motionDailyScheduleInfo[14]; return vale; }
            set { this.motionDailyScheduleInfo[14] = value; RaisePropertyChanged("MotionHour14"); }
        }

        public bool MotionHour15
        {
            get { var vale = motionDailyScheduleInfo[15]; return vale; }
            set { this.motionDailyScheduleInfo[15] = value; RaisePropertyChanged("MotionHour15"); }
        }

        public bool MotionHour16
        {
            get { var vale = motionDailyScheduleInfo[16]; return vale; }
            set { this.motionDailyScheduleInfo[16] = value; RaisePropertyChanged("MotionHour16"); }
        }

        public bool MotionHour17
        {
            get { var vale = motionDailyScheduleInfo[17]; return vale; }
            set { this.motionDailyScheduleInfo[17] = value; RaisePropertyChanged("MotionHour17"); }
        }

        public bool MotionHour18
        {
            get { var vale = motionDailyScheduleInfo[18]; return vale; }
            set { this.motionDailyScheduleInfo[18] = value; RaisePropertyChanged("MotionHour18"); }
        }

        public bool MotionHour19
        {
            get { var vale = motionDailyScheduleInfo[19]; return vale; }
            set { this.motionDailyScheduleInfo[19] = value; RaisePropertyChanged("MotionHour19"); }
        }

        public bool MotionHour20
        {
            get { var vale = motionDailyScheduleInfo[20]; return vale; }
            set { this.motionDailyScheduleInfo[20] = value; RaisePropertyChanged("MotionHour20"); }
        }

        public bool MotionHour21
        {
            get { var vale = motionDailyScheduleInfo[21]; return vale; }
            set { this.motionDailyScheduleInfo[21] = value; RaisePropertyChanged("MotionHour21"); }
        }

        public bool MotionHour22
        {
            get { var vale = motionDailyScheduleInfo[22]; return vale; }
            set { this.motionDailyScheduleInfo[22] = value; RaisePropertyChanged("MotionHour22"); }
        }

        public bool MotionHour23
        {
            get { var vale = motionDailyScheduleInfo[23]; return vale; }
            set { this.motionDailyScheduleInfo[23] = value; RaisePropertyChanged("MotionHour23"); }
        }


        //Sensor
        public bool SensorHour0
        {
            get { var vale = sensorDailyScheduleInfo[0]; return vale; }
            set { this.sensorDailyScheduleInfo[0] = value; RaisePropertyChanged("SensorHour0"); }
        }

        public bool SensorHour1
        {
            get { var vale = sensorDailyScheduleInfo[1]; return vale; }
            set { this.sensorDailyScheduleInfo[1] = value; RaisePropertyChanged("SensorHour1"); }
        }

        public bool SensorHour2
        {
            get { var vale = sensorDailyScheduleInfo[2]; return vale; }
            set { this.sensorDailyScheduleInfo[2] = value; RaisePropertyChanged("SensorHour2"); }
        }

        public bool SensorHour3
        {
            get { var vale = sensorDailyScheduleInfo[3]; return vale; }
            set { this.sensorDailyScheduleInfo[3] = value; RaisePropertyChanged("SensorHour3"); }
        }

        public bool SensorHour4
        {
            get { var vale = sensorDailyScheduleInfo[4]; return vale; }
            set { this.sensorDailyScheduleInfo[4] = value; RaisePropertyChanged("SensorHour4"); }
        }

        public bool SensorHour5
        {
            get { var vale = sensorDailyScheduleInfo[5]; return vale; }
            set { this.sensorDailyScheduleInfo[5] = value; RaisePropertyChanged("SensorHour5"); }
        }

        public bool SensorHour6
        {
            get { var vale = sensorDailyScheduleInfo[6]; return vale; }
            set { this.sensorDailyScheduleInfo[6] = value; RaisePropertyChanged("SensorHour6"); }
        }

        public bool SensorHour7
        {
            get { var vale = sensorDailyScheduleInfo[7]; return vale; }
            set { this.sensorDailyScheduleInfo[7] = value; RaisePropertyChanged("SensorHour7"); }
        }

        public bool SensorHour8
        {
            get { var vale = sensorDailyScheduleInfo[8]; return vale; }
            set { this.sensorDailyScheduleInfo[8] = value; RaisePropertyChanged("SensorHour8"); }
        }

        public bool SensorHour9
        {
            get { var vale = sensorDailyScheduleInfo[9]; return vale; }
            set { this.sensorDailyScheduleInfo[9] = value; RaisePropertyChanged("SensorHour9"); }
        }

        public bool SensorHour10
        {
            get { var vale = sensorDailyScheduleInfo[10]; return vale; }
            set { this.sensorDailyScheduleInfo[10] = value; RaisePropertyChanged("SensorHour10"); }
        }

        public bool SensorHour11
        {
            get { var vale = sensorDailyScheduleInfo[11]; return vale; }
            set { this.sensorDailyScheduleInfo[11] = value; RaisePropertyChanged("SensorHour11"); }
        }

        public bool SensorHour12
        {
            get { var vale = sensorDailyScheduleInfo[12]; return vale; }
            set { this.sensorDailyScheduleInfo[12] = value; RaisePropertyChanged("SensorHour12"); }
        }

        public bool SensorHour13
        {
            get { var vale = sensorDailyScheduleInfo[13]; return vale; }
            set { this.sensorDailyScheduleInfo[13] = value; RaisePropertyChanged("SensorHour13"); }
        }

        public bool SensorHour14
        {
            get { var vale = sensorDailyScheduleInfo[14]; return vale; }
            set { this.sensorDailyScheduleInfo[14] = value; RaisePropertyChanged("SensorHour14"); }
        }

        public bool SensorHour15
        {
            get { var vale = sensorDailyScheduleInfo[15]; return vale; }
            set { this.sensorDailyScheduleInfo[15] = value; RaisePropertyChanged("SensorHour15"); }
        }

        public bool SensorHour16
        {
            get { var vale = sensorDailyScheduleInfo[16]; return vale; }
            set { this.sensorDailyScheduleInfo[16] = value; RaisePropertyChanged("SensorHour16"); }
        }

        public bool SensorHour17
        {
            get { var vale = sensorDailyScheduleInfo[17]; return vale; }
            set { this.sensorDailyScheduleInfo[17] = value; RaisePropertyChanged("SensorHour17"); }
        }

        public bool SensorHour18
        {
            get { var vale = sensorDailyScheduleInfo[18]; return vale; }
            set { this.sensorDailyScheduleInfo[18] = value; RaisePropertyChanged("SensorHour18"); }
        }

        public bool SensorHour19
        {
            get { var vale = sensorDailyScheduleInfo[19]; return vale; }
            set { this.sensorDailyScheduleInfo[19] = value; RaisePropertyChanged("SensorHour19"); }
        }

        public bool SensorHour20
        {
            get { var vale = sensorDailyScheduleInfo[20]; return vale; }
            set { this.sensorDailyScheduleInfo[20] = value; RaisePropertyChanged("SensorHour20"); }
        }

        public bool SensorHour21
        {
            get { var vale = sensorDailyScheduleInfo[21]; return vale; }
            set { this.sensorDailyScheduleInfo[21] = value; RaisePropertyChanged("SensorHour21"); }
        }

        public bool SensorHour22
        {
            get { var vale = sensorDailyScheduleInfo[22]; return vale; }
            set { this.sensorDailyScheduleInfo[22] = value; RaisePropertyChanged("SensorHour22"); }
        }

        public bool SensorHour23
        {
            get { var vale = sensorDailyScheduleInfo[23]; return vale; }
            set { this.sensorDailyScheduleInfo[23] = value; RaisePropertyChanged("SensorHour23"); }
        }

        //VideoLoss
        public bool VideoLossHour0
        {
            get { var vale = videoLossDailyScheduleInfo[0]; return vale; }
            set { this.videoLossDailyScheduleInfo[0] = value; RaisePropertyChanged("VideoLossHour0"); }
        }

        public bool VideoLossHour1
        {
            get { var vale = videoLossDailyScheduleInfo[1]; return vale; }
            set { this.videoLossDailyScheduleInfo[1] = value; RaisePropertyChanged("VideoLossHour1"); }
        }

        public bool VideoLossHour2
        {
            get { var vale = videoLossDailyScheduleInfo[2]; return vale; }
            set { this.videoLossDailyScheduleInfo[2] = value; RaisePropertyChanged("VideoLossHour2"); }
        }

        public bool VideoLossHour3
        {
            get { var vale = videoLossDailyScheduleInfo[3]; return vale; }
            set { this.videoLossDailyScheduleInfo[3] = value; RaisePropertyChanged("VideoLossHour3"); }
        }

        public bool VideoLossHour4
        {
            get { var vale = videoLossDailyScheduleInfo[4]; return vale; }
            set { this.videoLossDailyScheduleInfo[4] = value; RaisePropertyChanged("VideoLossHour4"); }
        }

        public bool VideoLossHour5
        {
            get { var vale = videoLossDailyScheduleInfo[5]; return vale; }
            set { this.videoLossDailyScheduleInfo[5] = value; RaisePropertyChanged("VideoLossHour5"); }
        }

        public bool VideoLossHour6
        {
            get { var vale = videoLossDailyScheduleInfo[6]; return vale; }
            set { this.videoLossDailyScheduleInfo[6] = value; RaisePropertyChanged("VideoLossHour6"); }
        }

        public bool VideoLossHour7
        {
            get { var vale = videoLossDailyScheduleInfo[7]; return vale; }
            set { this.videoLossDailyScheduleInfo[7] = value; RaisePropertyChanged("VideoLossHour7"); }
        }

        public bool VideoLossHour8
        {
            get { var vale = videoLossDailyScheduleInfo[8]; return vale; }
            set { this.videoLossDailyScheduleInfo[8] = value; RaisePropertyChanged("VideoLossHour8"); }
        }

        public bool VideoLossHour9
        {
            get { var vale = videoLossDailyScheduleInfo[9]; return vale; }
            set { this.videoLossDailyScheduleInfo[9] = value; RaisePropertyChanged("VideoLossHour9"); }
        }

        public bool VideoLossHour10
        {
            get { var vale = videoLossDailyScheduleInfo[10]; return vale; }
            set { this.videoLossDailyScheduleInfo[10] = value; RaisePropertyChanged("VideoLossHour10"); }
        }

        public bool VideoLossHour11
        {
            get { var vale = videoLossDailyScheduleInfo[11]; return vale; }
            set { this.videoLossDailyScheduleInfo[11] = value; RaisePropertyChanged("VideoLossHour11"); }
        }

        public bool VideoLossHour12
        {
            get { var vale = videoLossDailyScheduleInfo[12]; return vale; }
            set { this.videoLossDailyScheduleInfo[12] = value; RaisePropertyChanged("VideoLossHour12"); }
        }

        public bool VideoLossHour13
        {
            get { var vale = videoLossDailyScheduleInfo[13]; return vale; }
            set { this.videoLossDailyScheduleInfo[13] = value; RaisePropertyChanged("VideoLossHour13"); }
        }

        public bool VideoLossHour14
        {
            get { var vale = videoLossDailyScheduleInfo[14]; return vale; }
            set { this.videoLossDailyScheduleInfo[14] = value; RaisePropertyChanged("VideoLossHour14"); }
        }

        public bool VideoLossHour15
        {
            get { var vale = videoLossDailyScheduleInfo[15]; return vale; }
            set { this.videoLossDailyScheduleInfo[15] = value; RaisePropertyChanged("VideoLossHour15"); }
        }

        public bool VideoLossHour16
        {
            get { var vale = videoLossDailyScheduleInfo[16]; return vale; }
            set { this.videoLossDailyScheduleInfo[16] = value; RaisePropertyChanged("VideoLossHour16"); }
        }

        public bool VideoLossHour17
        {
            get { var vale = videoLossDailyScheduleInfo[17]; return vale; }
            set { this.videoLossDailyScheduleInfo[17] = value; RaisePropertyChanged("VideoLossHour17"); }
        }

        public bool VideoLossHour18
        {
            get { var vale = videoLossDailyScheduleInfo[18]; return vale; }
            set { this.videoLossDailyScheduleInfo[18] = value; RaisePropertyChanged("VideoLossHour18"); }
        }

        public bool VideoLossHour19
        {
            get { var vale = videoLossDailyScheduleInfo[19]; return vale; }
            set { this.videoLossDailyScheduleInfo[19] = value; RaisePropertyChanged("VideoLossHour19"); }
        }

        public bool VideoLossHour20
        {
            get { var vale = videoLossDailyScheduleInfo[20]; return vale; }
            set { this.videoLossDailyScheduleInfo[20] = value; RaisePropertyChanged("VideoLossHour20"); }
        }

        public bool VideoLossHour21
        {
            get { var vale = videoLossDailyScheduleInfo[21]; return vale; }
            set { this.videoLossDailyScheduleInfo[21] = value; RaisePropertyChanged("VideoLossHour21"); }
        }

        public bool VideoLossHour22
        {
            get { var vale = videoLossDailyScheduleInfo[22]; return vale; }
            set { this.videoLossDailyScheduleInfo[22] = value; RaisePropertyChanged("VideoLossHour22"); }
        }

        public bool VideoLossHour23
        {
            get { var vale = videoLossDailyScheduleInfo[23]; return vale; }
            set { this.videoLossDailyScheduleInfo[23] = value; RaisePropertyChanged("VideoLossHour23"); }
        }

        //VA
        public bool VAHour0
        {
            get { var vale = vaDailyScheduleInfo[0]; return vale; }
            set { this.vaDailyScheduleInfo[0] = value; RaisePropertyChanged("VAHour0"); }
        }

        public bool VAHour1
        {
            get { var vale = vaDailyScheduleInfo[1]; return vale; }
            set { this.vaDailyScheduleInfo[1] = value; RaisePropertyChanged("VAHour1"); }
        }

        public bool VAHour2
        {
            get { var vale = vaDailyScheduleInfo[2]; return vale; }
            set { this.vaDailyScheduleInfo[2] = value; RaisePropertyChanged("VAHour2"); }
        }

        public bool VAHour3
        {
            get { var vale = vaDailyScheduleInfo[3]; return vale; }
            set { this.vaDailyScheduleInfo[3] = value; RaisePropertyChanged("VAHour3"); }
        }

        public bool VAHour4
        {
            get { var vale = vaDailyScheduleInfo[4]; return vale; }
            set { this.vaDailyScheduleInfo[4] = value; RaisePropertyChanged("VAHour4"); }
        }

        public bool VAHour5
        {
            get { var vale = vaDailyScheduleInfo[5]; return vale; }
            set { this.vaDailyScheduleInfo[5] = value; RaisePropertyChanged("VAHour5"); }
        }

        public bool VAHour6
        {
            get { var vale = vaDailyScheduleInfo[6]; return vale; }
            set { this.vaDailyScheduleInfo[6] = value; RaisePropertyChanged("VAHour6"); }
        }

        public bool VAHour7
        {
            get { var vale = vaDailyScheduleInfo[7]; return vale; }
            set { this.vaDailyScheduleInfo[7] = value; RaisePropertyChanged("VAHour7"); }
        }

        public bool VAHour8
        {
            get { var vale = vaDailyScheduleInfo[8]; return vale; }
            set { this.vaDailyScheduleInfo[8] = value; RaisePropertyChanged("VAHour8"); }
        }

        public bool VAHour9
        {
            get { var vale = vaDailyScheduleInfo[9]; return vale; }
            set { this.vaDailyScheduleInfo[9] = value; RaisePropertyChanged("VAHour9"); }
        }

        public bool VAHour10
        {
            get { var vale = vaDailyScheduleInfo[10]; return vale; }
            set { this.vaDailyScheduleInfo[10] = value; RaisePropertyChanged("VAHour10"); }
        }

        public bool VAHour11
        {
            get { var vale = vaDailyScheduleInfo[11]; return vale; }
            set { this.vaDailyScheduleInfo[11] = value; RaisePropertyChanged("VAHour11"); }
        }

        public bool VAHour12
        {
            get { var vale = vaDailyScheduleInfo[12]; return vale; }
            set { this.vaDailyScheduleInfo[12] = value; RaisePropertyChanged("VAHour12"); }
        }

        public bool VAHour13
        {
            get { var vale = vaDailyScheduleInfo[13]; return vale; }
            set { this.vaDailyScheduleInfo[13] = value; RaisePropertyChanged("VAHour13"); }
        }

        public bool VAHour14
        {
            get { var vale = vaDailyScheduleInfo[14]; return vale; }
            set { this.vaDailyScheduleInfo[14] = value; RaisePropertyChanged("VAHour14"); }
        }

        public bool VAHour15
        {
            get { var vale = vaDailyScheduleInfo[15]; return vale; }
            set { this.vaDailyScheduleInfo[15] = value; RaisePropertyChanged("VAHour15"); }
        }

        public bool VAHour16
        {
            get { var vale = vaDailyScheduleInfo[16]; return vale; }
            set { this.vaDailyScheduleInfo[16] = value; RaisePropertyChanged("VAHour16"); }
        }

        public bool VAHour17
        {
            get { var vale = vaDailyScheduleInfo[17]; return vale; }
            set { this.vaDailyScheduleInfo[17] = value; RaisePropertyChanged("VAHour17"); }
        }

        public bool VAHour18
        {
            get { var vale = vaDailyScheduleInfo[18]; return vale; }
            set { this.vaDailyScheduleInfo[18] = value; RaisePropertyChanged("VAHour18"); }
        }

        public bool VAHour19
        {
            get { var vale = vaDailyScheduleInfo[19]; return vale; }
            set { this.vaDailyScheduleInfo[19] = value; RaisePropertyChanged("VAHour19"); }
        }

        public bool VAHour20
        {
            get { var vale = vaDailyScheduleInfo[20]; return vale; }
            set { this.vaDailyScheduleInfo[20] = value; RaisePropertyChanged("VAHour20"); }
        }

        public bool VAHour21
        {
            get { var vale = vaDailyScheduleInfo[21]; return vale; }
            set { this.vaDailyScheduleInfo[21] = value; RaisePropertyChanged("VAHour21"); }
        }

        public bool VAHour22
        {
            get { var vale = vaDailyScheduleInfo[22]; return vale; }
            set { this.vaDailyScheduleInfo[22] = value; RaisePropertyChanged("VAHour22"); }
        }

        public bool VAHour23
        {
            get { var vale = vaDailyScheduleInfo[23]; return vale; }
            set { this.vaDailyScheduleInfo[23] = value; RaisePropertyChanged("VAHour23"); }
        }

        //Audio
        public bool AudioHour0
        {
            get { var vale = audioDailyScheduleInfo[0]; return vale; }
            set { this.audioDailyScheduleInfo[0] = value; RaisePropertyChanged("AudioHour0"); }
        }

        public bool AudioHour1
        {
            get { var vale = audioDailyScheduleInfo[1]; return vale; }
            set { this.audioDailyScheduleInfo[1] = value; RaisePropertyChanged("AudioHour1"); }
        }

        public bool AudioHour2
        {
            get { var vale = audioDailyScheduleInfo[2]; return vale; }
            set { this.audioDailyScheduleInfo[2] = value; RaisePropertyChanged("AudioHour2"); }
        }

        public bool AudioHour3
        {
            get { var vale = audioDailyScheduleInfo[3]; return vale; }
            set { this.audioDailyScheduleInfo[3] = value; RaisePropertyChanged("AudioHour3"); }
        }

        public bool AudioHour4
        {
            get { var vale = audioDailyScheduleInfo[4]; return vale; }
            set { this.audioDailyScheduleInfo[4] = value; RaisePropertyChanged("AudioHour4"); }
        }

        public bool AudioHour5
        {
            get { var vale = audioDailyScheduleInfo[5]; return vale; }
            set { this.audioDailyScheduleInfo[5] = value; RaisePropertyChanged("AudioHour5"); }
        }

        public bool AudioHour6
        {
            get { var vale = audioDailyScheduleInfo[6]; return vale; }
            set { this.audioDailyScheduleInfo[6] = value; RaisePropertyChanged("AudioHour6"); }
        }

        public bool AudioHour7
        {
            get { var vale = audioDailyScheduleInfo[7]; return vale; }
            set { this.audioDailyScheduleInfo[7] = value; RaisePropertyChanged("AudioHour7"); }
        }

        public bool AudioHour8
        {
            get { var vale = audioDailyScheduleInfo[8]; return vale; }
            set { this.audioDailyScheduleInfo[8] = value; RaisePropertyChanged("AudioHour8"); }
        }

        public bool AudioHour9
        {
            get { var vale = audioDailyScheduleInfo[9]; return vale; }
            set { this.audioDailyScheduleInfo[9] = value; RaisePropertyChanged("AudioHour9"); }
        }

        public bool AudioHour10
        {
            get { var vale = audioDailyScheduleInfo[10]; return vale; }
            set { this.audioDailyScheduleInfo[10] = value; RaisePropertyChanged("AudioHour10"); }
        }

        public bool AudioHour11
        {
            get { var vale = audioDailyScheduleInfo[11]; return vale; }
            set { this.audioDailyScheduleInfo[11] = value; RaisePropertyChanged("AudioHour11"); }
        }

        public bool AudioHour12
        {
            get { var vale = audioDailyScheduleInfo[12]; return vale; }
            set { this.audioDailyScheduleInfo[12] = value; RaisePropertyChanged("AudioHour12"); }
        }

        public bool AudioHour13
        {
            get { var vale = audioDailyScheduleInfo[13]; return vale; }
            set { this.audioDailyScheduleInfo[13] = value; RaisePropertyChanged("AudioHour13"); }
        }

        public bool AudioHour14
        {
            get { var vale = audioDailyScheduleInfo[14]; return vale; }
            set { this.audioDailyScheduleInfo[14] = value; RaisePropertyChanged("AudioHour14"); }
        }

        public bool AudioHour15
        {
            get { var vale = audioDailyScheduleInfo[15]; return vale; }
            set { this.audioDailyScheduleInfo[15] = value; RaisePropertyChanged("AudioHour15"); }
        }

        public bool AudioHour16
        {
            get { var vale = audioDailyScheduleInfo[16]; return vale; }
            set { this.audioDailyScheduleInfo[16] = value; RaisePropertyChanged("AudioHour16"); }
        }

        public bool AudioHour17
        {
            get { var vale = audioDailyScheduleInfo[17]; return vale; }
            set { this.audioDailyScheduleInfo[17] = value; RaisePropertyChanged("AudioHour17"); }
        }

        public bool AudioHour18
        {
            get { var vale = audioDailyScheduleInfo[18]; return vale; }
            set { this.audioDailyScheduleInfo[18] = value; RaisePropertyChanged("AudioHour18"); }
        }

        public bool AudioHour19
        {
            get { var vale = audioDailyScheduleInfo[19]; return vale; }
            set { this.audioDailyScheduleInfo[19] = value; RaisePropertyChanged("AudioHour19"); }
        }

        public bool AudioHour20
        {
            get { var vale = audioDailyScheduleInfo[20]; return vale; }
            set { this.audioDailyScheduleInfo[20] = value; RaisePropertyChanged("AudioHour20"); }
        }

        public bool AudioHour21
        {
            get { var vale = audioDailyScheduleInfo[21]; return vale; }
            set { this.audioDailyScheduleInfo[21] = value; RaisePropertyChanged("AudioHour21"); }
        }

        public bool AudioHour22
        {
            get { var vale = audioDailyScheduleInfo[22]; return vale; }
            set { this.audioDailyScheduleInfo[22] = value; RaisePropertyChanged("AudioHour22"); }
        }

        public bool AudioHour23
        {
            get { var vale = audioDailyScheduleInfo[23]; return vale; }
            set { this.audioDailyScheduleInfo[23] = value; RaisePropertyChanged("AudioHour23"); }
        }

        //Continuous
        public bool ContinuousHour0
        {
            get { var vale = continuousDailyScheduleInfo[0]; return vale; }
            set { this.continuousDailyScheduleInfo[0] = value; RaisePropertyChanged("ContinuousHour0"); }
        }

        public bool ContinuousHour1
        {
            get { var vale = continuousDailyScheduleInfo[1]; return vale; }
            set { this.continuousDailyScheduleInfo[1] = value; RaisePropertyChanged("ContinuousHour1"); }
        }

        public bool ContinuousHour2
        {
            get { var vale = continuousDailyScheduleInfo[2]; return vale; }
            set { this.continuousDailyScheduleInfo[2] = value; RaisePropertyChanged("ContinuousHour2"); }
        }

        public bool ContinuousHour3
        {
            get { var vale = continuousDailyScheduleInfo[3]; return vale; }
            set { this.continuousDailyScheduleInfo[3] = value; RaisePropertyChanged("ContinuousHour3"); }
        }

        public bool ContinuousHour4
        {
            get { var vale = continuousDailyScheduleInfo[4]; return vale; }
            set { this.continuousDailyScheduleInfo[4] = value; RaisePropertyChanged("ContinuousHour4"); }
        }

        public bool ContinuousHour5
        {
            get { var vale = continuousDailyScheduleInfo[5]; return vale; }
            set { this.continuousDailyScheduleInfo[5] = value; RaisePropertyChanged("ContinuousHour5"); }
        }

        public bool ContinuousHour6
        {
            get { var vale = continuousDailyScheduleInfo[6]; return vale; }
            set { this.continuousDailyScheduleInfo[6] = value; RaisePropertyChanged("ContinuousHour6"); }
        }

        public bool ContinuousHour7
        {
            get { var vale = continuousDailyScheduleInfo[7]; return vale; }
            set { this.continuousDailyScheduleInfo[7] = value; RaisePropertyChanged("ContinuousHour7"); }
        }

        public bool ContinuousHour8
        {
            get { var vale = continuousDailyScheduleInfo[8]; return vale; }
            set { this.continuousDailyScheduleInfo[8] = value; RaisePropertyChanged("ContinuousHour8"); }
        }

        public bool ContinuousHour9
        {
            get { var vale = continuousDailyScheduleInfo[9]; return vale; }
            set { this.continuousDailyScheduleInfo[9] = value; RaisePropertyChanged("ContinuousHour9"); }
        }

        public bool ContinuousHour10
        {
            get { var vale = continuousDailyScheduleInfo[10]; return vale; }
            set { this.continuousDailyScheduleInfo[10] = value; RaisePropertyChanged("ContinuousHour10"); }
        }

        public bool ContinuousHour11
        {
            get { var vale = continuousDailyScheduleInfo[11]; return vale; }
            set { this.continuousDailyScheduleInfo[11] = value; RaisePropertyChanged("ContinuousHour11"); }
        }

        public bool ContinuousHour12
        {
            get { var vale = continuousDailyScheduleInfo[12]; return vale; }
            set { this.continuousDailyScheduleInfo[12] = value; RaisePropertyChanged("ContinuousHour12"); }
        }

        public bool ContinuousHour13
        {
            get { var vale = continuousDailyScheduleInfo[13]; return vale; }
            set { this.continuousDailyScheduleInfo[13] = value; RaisePropertyChanged("ContinuousHour13"); }
        }

        public bool ContinuousHour14
        {
            get { var vale = continuousDailyScheduleInfo[14]; return vale; }
            set { this.continuousDailyScheduleInfo[14] = value; RaisePropertyChanged("ContinuousHour14"); }
        }

        public bool ContinuousHour15
        {
            get { var vale = continuousDailyScheduleInfo[15]; return vale; }
            set { this.continuousDailyScheduleInfo[15] = value; RaisePropertyChanged("ContinuousHour15"); }
        }

        public bool ContinuousHour16
        {
            get { var vale = continuousDailyScheduleInfo[16]; return vale; }
            set { this.continuousDailyScheduleInfo[16] = value; RaisePropertyChanged("ContinuousHour16"); }
        }

        public bool ContinuousHour17
        {
            get { var vale = continuousDailyScheduleInfo[17]; return vale; }
            set { this.continuousDailyScheduleInfo[17] = value; RaisePropertyChanged("ContinuousHour17"); }
        }

        public bool ContinuousHour18
        {
            get { var vale = continuousDailyScheduleInfo[18]; return vale; }
            set { this.continuousDailyScheduleInfo[18] = value; RaisePropertyChanged("ContinuousHour18"); }
        }

        public bool ContinuousHour19
        {
            get { var vale = continuousDailyScheduleInfo[19]; return vale; }
            set { this.continuousDailyScheduleInfo[19] = value; RaisePropertyChanged("ContinuousHour19"); }
        }

        public bool ContinuousHour20
        {
            get { var vale = continuousDailyScheduleInfo[20]; return vale; }
            set { this.continuousDailyScheduleInfo[20] = value; RaisePropertyChanged("ContinuousHour20"); }
        }

        public bool ContinuousHour21
        {
            get { var vale = continuousDailyScheduleInfo[21]; return vale; }
            set { this.continuousDailyScheduleInfo[21] = value; RaisePropertyChanged("ContinuousHour21"); }
        }

        public bool ContinuousHour22
        {
            get { var vale = continuousDailyScheduleInfo[22]; return vale; }
            set { this.continuousDailyScheduleInfo[22] = value; RaisePropertyChanged("ContinuousHour22"); }
        }

        public bool ContinuousHour23
        {
            get { var vale = continuousDailyScheduleInfo[23]; return vale; }
            set { this.continuousDailyScheduleInfo[23] = value; RaisePropertyChanged("ContinuousHour23"); }
        }
       
    }
}
