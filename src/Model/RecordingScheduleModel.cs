/*
 * Links a camera's RecordSchedule to six schedule models, one per record event type, in a fixed
 * slot order: 0 motion, 1 sensor, 2 video loss, 3 VA, 4 audio, 5 continuous.
 * SetRecordingScheduleInfo must run first. It stores the dictionary of all schedules by id, picks
 * the model for each slot from the GUIDs in m_nRecordScheduleGuidArray, and builds the weekly
 * view. Each slot setter writes the chosen model's UID back into that array and rebuilds
 * DailyRecordSchedules. That is a seven-day list in which every day carries one DailySchedule per
 * slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConfigurationManager.ViewModel;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using System.Collections.ObjectModel;

namespace ConfigurationManager.Model
{
    public class RecordingScheduleModel : UnitModel
    {
        /// <summary>
        /// Schedule models keyed by id. Until SetRecordingScheduleInfo stores one this stays null,
        /// and AllSchedules then returns an empty collection.
        /// </summary>
        private Dictionary<Guid, UnitModel> allSchedules;
        private UnitModel motion;
        private UnitModel sensor;
        private UnitModel videoLoss;
        private UnitModel va;
        private UnitModel audio;
        private UnitModel continuous;
        private List<DailyRecordSchedule> dailyRecordSchedules;

        /// <summary>
        /// Starts the model with an empty child collection.
        /// </summary>
        public RecordingScheduleModel(BaseConfig baseConfig) : this(baseConfig, new ObservableCollection<EnhancedTreeViewItem>()) {}

        public RecordingScheduleModel(BaseConfig baseConfig, ObservableCollection<EnhancedTreeViewItem> children) : base(baseConfig, children) {}

        /// <summary>
        /// Builds a new ObservableCollection from the dictionary values on every get. Adding to the
        /// returned collection does not change the stored schedules, and the order follows the
        /// dictionary's enumeration.
        /// </summary>
        public ObservableCollection<UnitModel> AllSchedules
        {
            get
            {
                List<UnitModel> list = new List<UnitModel>();
                if (allSchedules != null)
                {
                    list = allSchedules.Values.Select(e => e).ToList<UnitModel>();
                }
                return new ObservableCollection<UnitModel>(list);
            }
        }

        /// <summary>
        /// Slot 0 of m_nRecordScheduleGuidArray. When baseConfig is not a RecordSchedule, only the
        /// field and notification change and the weekly view is not rebuilt.
        /// </summary>
        public UnitModel Motion
        {
            get { return motion; }
            set 
            { 
                motion = value;
                RaisePropertyChanged("Motion");
                RecordSchedule sched = this.baseConfig as RecordSchedule;
                if (sched != null)
                {
                    // The UID is written before the rebuild, so the array and the weekly view
                    // agree once the setter returns.
                    sched.m_nRecordScheduleGuidArray[0] = value.UID;
                    RefreshRecordingScheduleInfo();
                }
            }
        }

        /// <summary>
        /// Slot 1, following the same pattern as Motion.
        /// </summary>
        public UnitModel Sensor
        {
            get { return sensor; }
            set 
            { 
                sensor = value;
                RaisePropertyChanged("Sensor");
                RecordSchedule sched = this.baseConfig as RecordSchedule;
                if (sched != null)
                {
                    sched.m_nRecordScheduleGuidArray[1] = value.UID;
                    RefreshRecordingScheduleInfo();
                }
            }
        }

        /// <summary>
        /// Slot 2.
        /// </summary>
        public UnitModel VideoLoss
        {
            get { return videoLoss; }
            set 
            { 
                videoLoss = value;
                RaisePropertyChanged("VideoLoss");
                RecordSchedule sched = this.baseConfig as RecordSchedule;
                if (sched != null)
                {
                    sched.m_nRecordScheduleGuidArray[2] = value.UID;
                    RefreshRecordingScheduleInfo();
                }
            }
        }

        /// <summary>
        /// Slot 3.
        /// </summary>
        public UnitModel VA
        {
            get { return va; }
            set 
            { 
                va = value;
                RaisePropertyChanged("VA");
                RecordSchedule sched = this.baseConfig as RecordSchedule;
                if (sched != null)
                {
                    sched.m_nRecordScheduleGuidArray[3] = value.UID;
                    RefreshRecordingScheduleInfo();
                }
            }
        }

        /// <summary>
        /// Slot 4.
        /// </summary>
        public UnitModel Audio
        {
            get { return audio; }
            set 
            { 
                audio = value;
                RaisePropertyChanged("Audio");
                RecordSchedule sched = this.baseConfig as RecordSchedule;
                if (sched != null)
                {
                    sched.m_nRecordScheduleGuidArray[4] = value.UID;
                    RefreshRecordingScheduleInfo();
                }
            }
        }

        /// <summary>
        /// Slot 5.
        /// </summary>
        public UnitModel Continuous
        {
            get { return continuous; }
            set 
            {
                continuous = value;
                RaisePropertyChanged("Continuous");
                RecordSchedule sched = this.baseConfig as RecordSchedule;
                if (sched != null)
                {
                    sched.m_nRecordScheduleGuidArray[5] = value.UID;
                    RefreshRecordingScheduleInfo();
                }
            }
        }

        /// <summary>
        /// Order matters: the slot fields must be filled before RefreshRecordingScheduleInfo reads
        /// their BaseConfig.
        /// </summary>
        public void SetRecordingScheduleInfo(Dictionary<Guid, UnitModel> allSchedules)
        {
            this.allSchedules = allSchedules;
            RecognizeScheduleUnitModelsForEachRecordEventType();

            RefreshRecordingScheduleInfo();
        }

        public List<DailyRecordSchedule> DailyRecordSchedules
        {
            get { return dailyRecordSchedules; }
            set
            {
                this.dailyRecordSchedules = value;
                RaisePropertyChanged("DailyRecordSchedules");
            }
        }

        /// <summary>
        /// Fills all six entries from matching keys in the dictionary. A slot whose GUID is
        /// Guid.Empty or is not a key gets a new UnitModel around a default daily ScheduleInfo. If
        /// either argument is null, the array comes back with all six entries null.
        /// </summary>
        private UnitModel[] GetScheduleUnitModelsForEachRecordEventType(RecordSchedule recScheduleInfo, Dictionary<Guid, UnitModel> allSchedules)
        {
            // 리턴할 어레이 만들고..
            UnitModel[] retVal = new UnitModel[6];

            // m_nRecordScheduleGuidArray 정보를 참조하여..
            // EventType 별로 ScheduleUnitModel을 가져온다.
            if (recScheduleInfo == null)
            {
                return retVal;
            }

            // 선택된 (혹은 처리해야 할) 스케줄 모델들 리스트 확인..
            if (allSchedules == null)
            {
                return retVal;
            }

            // 빈 (기본) 타입의 ScheduleInfo를 만들어서 넣어준다..
            ScheduleInfo defScheduleInfo = new ScheduleInfo();
            // The single empty entry lets the daily branch in RefreshRecordingScheduleInfo read
            // m_lstSchedule[0]. Every fallback slot in this call wraps this same instance.
            defScheduleInfo.m_lstSchedule.Add(new ScheduleInfo.DailySchedule());
            defScheduleInfo.m_nTimeCycle = ScheduleInfo.TIME_CYCLE.DAILY;

            // For example, with the array {A, empty, B, ...} where A is a key and B is not, slot 0
            // gets the stored model for A and slots 1 and 2 get fallbacks.
            if (recScheduleInfo.m_nRecordScheduleGuidArray[0] != Guid.Empty && this.allSchedules.ContainsKey(recScheduleInfo.m_nRecordScheduleGuidArray[0]))
            {
                retVal[0] = this.allSchedules[recScheduleInfo.m_nRecordScheduleGuidArray[0]];
            }
            else
            {
                retVal[0] = new UnitModel(defScheduleInfo);
            }

            if (recScheduleInfo.m_nRecordScheduleGuidArray[1] != Guid.Empty && this.allSchedules.ContainsKey(recScheduleInfo.m_nRecordScheduleGuidArray[1]))
            {
                retVal[1] = this.allSchedules[recScheduleInfo.m_nRecordScheduleGuidArray[1]];
            }
            else
            {
                retVal[1] = new UnitModel(defScheduleInfo);
            }

            if (recScheduleInfo.m_nRecordScheduleGuidArray[2] != Guid.Empty && this.allSchedules.ContainsKey(recScheduleInfo.m_nRecordScheduleGuidArray[2]))
            {
                retVal[2] = this.allSchedules[recScheduleInfo.m_nRecordScheduleGuidArray[2]];
            }
            else
            {
                retVal[2] = new UnitModel(defScheduleInfo);
            }

            if (recScheduleInfo.m_nRecordScheduleGuidArray[3] != Guid.Empty && this.allSchedules.ContainsKey(recScheduleInfo.m_nRecordScheduleGuidArray[3]))
            {
                retVal[3] = this.allSchedules[recScheduleInfo.m_nRecordScheduleGuidArray[3]];
            }
            else
            {
                retVal[3] = new UnitModel(defScheduleInfo);
            }

            if (recScheduleInfo.m_nRecordScheduleGuidArray[4] != Guid.Empty && this.allSchedules.ContainsKey(recScheduleInfo.m_nRecordScheduleGuidArray[4]))
            {
                retVal[4] = this.allSchedules[recScheduleInfo.m_nRecordScheduleGuidArray[4]];
            }
            else
            {
                retVal[4] = new UnitModel(defScheduleInfo);
            }

            if (recScheduleInfo.m_nRecordScheduleGuidArray[5] != Guid.Empty && this.allSchedules.ContainsKey(recScheduleInfo.m_nRecordScheduleGuidArray[5]))
            {
                retVal[5] = this.allSchedules[recScheduleInfo.m_nRecordScheduleGuidArray[5]];
            }
            else
            {
                retVal[5] = new UnitModel(defScheduleInfo);
            }

            return retVal;
        }

        /// <summary>
        /// CameraSetupView의 RecordingSchedule 콤보박스 초기화..
        /// 기존에 설정된 스케줄을 읽어 보여주기 위함..
        /// </summary>
        public void RecognizeScheduleUnitModelsForEachRecordEventType()
        {
            // m_nRecordScheduleGuidArray 정보를 참조하여..
            // EventType 별로 ScheduleUnitModel을 가져온다.
            RecordSchedule recSched = this.baseConfig as RecordSchedule;

            // Assigns the fields directly, so none of the slot setters run: no notifications and
            // no writes back into m_nRecordScheduleGuidArray.
            UnitModel[] modelArr = this.GetScheduleUnitModelsForEachRecordEventType(recSched, this.allSchedules);

            this.motion   = modelArr[0];
            this.sensor   = modelArr[1];
            this.videoLoss = modelArr[2];
            this.va       = modelArr[3];
            this.audio    = modelArr[4];
            this.continuous    = modelArr[5];
        }

        /// <summary>
        /// 현재 선택된 스케줄 모델들로부터 스케줄 타임라인 정보 추려냄..
        /// 타임라인 컨트롤에 그려질 이벤트들에 대한 색을 일괄 1차원적으로 나타낸다.
        ///
        /// 색을 섞지 않고, 각 이벤트 타입별로 요일별 스케줄 정보를 추려내는 것이 아니기 때문에..
        /// 이벤트 녹화 스케줄을 한주(7일)간의 일별 스케줄 정보를 얻어낸다는 개념을 위해서는
        /// ScheduleInfo를 재정의할 필요가 있다.
        /// 지금은 일단은 이-케 이용한다..
        /// </summary>
        public void RefreshRecordingScheduleInfo()
        {
            // The outer loop index i is the day, from 0 (Sunday) to 6 (Saturday); the inner index
            // j is the slot.
            List<DailyRecordSchedule> l = new List<DailyRecordSchedule>();
            for (int i = 0; i < 7; i++)
            {
                ScheduleInfo.DailySchedule[] dailyScheds = new ScheduleInfo.DailySchedule[6];
                for (int j = 0; j < dailyScheds.Length; j++)
                {
                    ScheduleInfo info = null;
                    if(j == 0)
                    {
                        info = (ScheduleInfo)this.motion.BaseConfig;
                    }
                    else if(j == 1)
                    {
                        info = (ScheduleInfo)this.sensor.BaseConfig;
                    }
                    else if(j == 2)
                    {
                        info = (ScheduleInfo)this.videoLoss.BaseConfig;
                    }
                    else if(j == 3)
                    {
                        info = (ScheduleInfo)this.va.BaseConfig;
                    }
                    else if(j == 4)
                    {
                        info = (ScheduleInfo)this.audio.BaseConfig;
                    }
                    else if (j == 5)
                    {
                        info = (ScheduleInfo)this.continuous.BaseConfig;
                    }
                    
                    // A null BaseConfig is replaced by an empty ScheduleInfo, whose cycle then
                    // decides the branch below.
                    if (info == null)
                    {
                        info = new ScheduleInfo();
                    }

                    // 매일(매주), 요일별 (혹은 요일 구분없이 매일 동일) 스케줄이면,,
                    // 0 <- DAILY, DAILY_SAME
                    // 4 <- TEMPORARY
                    // 5 <- WEEKDAYS
                    if (info.m_nTimeCycle == ScheduleInfo.TIME_CYCLE.DAILY || info.m_nTimeCycle == ScheduleInfo.TIME_CYCLE.WEEKDAYS || info.m_nTimeCycle == ScheduleInfo.TIME_CYCLE.TEMPORARY || info.m_nTimeCycle == ScheduleInfo.TIME_CYCLE.ALWAYS || info.m_nTimeCycle == ScheduleInfo.TIME_CYCLE.HOLIDAY)
                    {
                        // These cycles repeat the same day, so entry 0 serves all seven days.
                        dailyScheds[j] = info.m_lstSchedule[0];
                    }
                    else if (info.m_nTimeCycle == ScheduleInfo.TIME_CYCLE.WEEKLY)
                    {
                        // A weekly schedule holds one entry per day, indexed like i, so it needs
                        // at least seven entries; on Wednesday (i = 3), entry 3 is taken. Any
                        // other cycle leaves the slot null.
                        dailyScheds[j] = info.m_lstSchedule[i];
                    }
                }

                DailyRecordSchedule.NameOfDay d;
                switch (i)
                {
                    case 0: d = DailyRecordSchedule.NameOfDay.Sunday; break;
                    case 1: d = DailyRecordSchedule.NameOfDay.Monday; break;
                    case 2: d = DailyRecordSchedule.NameOfDay.Tuesday; break;
                    case 3: d = DailyRecordSchedule.NameOfDay.Wednesday; break;
                    case 4: d = DailyRecordSchedule.NameOfDay.Thursday; break;
                    case 5: d = DailyRecordSchedule.NameOfDay.Friday; break;
                    case 6: d = DailyRecordSchedule.NameOfDay.Saturday; break;
                    default: d = DailyRecordSchedule.NameOfDay.Monday; break;
                }

                DailyRecordSchedule sched = new DailyRecordSchedule(dailyScheds, d);
                l.Add(sched);
            }
            // Assigned through the property, so the change is raised once with the full week.
            this.DailyRecordSchedules = l;
        }
    }
}
