/*
 * Wraps an archiving schedule record or an archiving task record as a bindable tree-unit model, so
 * one model type can edit either kind. Assigning MsArchivingSchedule or MsArchivingTask attaches a
 * record. The public modelType field then decides where each setter writes: into the schedule,
 * into the task, or into the base unit's Name and Description. Getters for values that belong only
 * to a task or only to a schedule return 0 or false when the matching record is missing or the
 * mode differs. Setters raise property changes so WPF bindings refresh.
 */
using ConfigurationManager.Infrastructure;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using CommonLib;
namespace ConfigurationManager.Model
{
    public class ArchivingScheduleModel : UnitModel
    {
        /// <summary>
        /// The kind of record this model currently stands for; the setters below compare modelType
        /// against these values to choose which object they write into.
        /// </summary>
        public enum ModelType
        {
            MEDIA_SERVER = 0, CAMERA = 1, ARCHIVING_SCHEDULE = 2, ARCHIVING_TASK = 3
        }
        /// <summary>
        /// Starts as MEDIA_SERVER, the enum's zero value, until MsArchivingSchedule sets it or code
        /// assigns it directly; in MEDIA_SERVER mode the name and description setters fall through
        /// to the base unit.
        /// </summary>
        public ModelType modelType;

        #region Private fields
        private string archivingScheduleName;
        private string archivingScheduleDescription;

        private int useOverWrite;

        private List<String> targetDisksList;

        private String selectedTargetDisk;

        private DiskInfo diskInfo;
        private MsArchivingSchedule msArchivingSchedule;
        private MsArchivingTask msArchivingTask;
        private int archivingPeriod;
        private string displayTaskPeriodDescription;
        private List<string> stringDisksList;
        private int selectedDiskIndex;
        private int selectedArchivingtypeIdx;

        /// <summary>
        /// Plain public counter, set to 0 by the single-argument constructor; changing it raises no
        /// property change.
        /// </summary>
        public int NumofTasks;

        #endregion
        #region Constructors
        /// <summary>
        /// Chains to the two-argument constructor with an empty child list first, so baseUnit is
        /// already set when this body copies its Name and Description.
        /// </summary>
        public ArchivingScheduleModel(BaseObj unit) : this(unit, new ObservableCollection<EnhancedTreeViewItem>())
        {
            this.NumofTasks = 0;

            this.UID = unit.Uuid;            
            // Writes the backing fields directly rather than through the properties, because those
            // setters ignore assignments until a schedule or task record is attached.
            this.archivingScheduleName = this.baseUnit.Name;
            this.archivingScheduleDescription = this.baseUnit.Description;
            this.useOverWrite = 0;

            this.stringDisksList = new List<string>();
            this.selectedTargetDisk = "";
        }
        /// <summary>
        /// A unit that is not a BaseUnit, or a null unit, is replaced by a fresh BaseUnit, so the
        /// base class always receives a non-null BaseUnit, even though UID above still comes from
        /// the original object.
        /// </summary>
        public ArchivingScheduleModel(BaseObj unit ,ObservableCollection<EnhancedTreeViewItem> children) : base(unit as BaseUnit ?? new BaseUnit(), children)
        {
        }
        #endregion

        #region Public Properties
        public MsArchivingSchedule MsArchivingSchedule
        {
            get
            {
                return msArchivingSchedule;
            }
            set
            {
                this.msArchivingSchedule = value;
                // modelType must be switched before the assignments below, because
                // ArchivingScheduleName, ArchivingScheduleDescription and UseOverWrite route by
                // it; if it were set later, the name would go to whatever target the previous mode
                // selects.
                this.modelType = ModelType.ARCHIVING_SCHEDULE;

                // 사용자가 DB로 설정한 기본 정보.
                this.ArchivingScheduleName = msArchivingSchedule.name;
                this.ArchivingScheduleDescription = msArchivingSchedule.description;
                // Any nonzero overwrite_flag counts as true, and the setter writes back 1 or 0, so
                // a stored 5 is normalised to 1.
                this.UseOverWrite = msArchivingSchedule.overwrite_flag == 0 ? false : true;
                
            }
        }

        public MsArchivingTask MsArchivingTask
        {
            get
            {
                return msArchivingTask;
            }
            set
            {
                // Unlike the schedule setter, this one leaves modelType as it is, so modelType
                // must already be ARCHIVING_TASK for the name below to land in the task record.
                this.msArchivingTask = value;

                // 사용자가 DB로 설정한 기본 정보.
                this.ArchivingScheduleName = msArchivingTask.name;
            }
        }
        
        public String ArchivingScheduleName
        {
            get
            {
                return this.archivingScheduleName;
            }
            set
            {
                // With neither record attached, the assignment is ignored entirely, including the
                // backing field and the change notification.
                if(null != this.msArchivingSchedule || null != this.msArchivingTask)
                { // 기본 정보를 변경하는 상황.
                    if (modelType == ArchivingScheduleModel.ModelType.ARCHIVING_SCHEDULE)
                    {
                        this.msArchivingSchedule.name = value;
                        this.archivingScheduleName = value;
                    }
                    else if (modelType == ArchivingScheduleModel.ModelType.ARCHIVING_TASK)
                    {
                        this.msArchivingTask.name = value;
                        this.archivingScheduleName = value;
                    }
                    else
                    {
                        // Any other mode (MEDIA_SERVER or CAMERA) sends the name to the base
                        // unit's Name.
                        this.Name = value;
                        this.archivingScheduleName = value;
                    }
                    this.RaisePropertyChanged("ArchivingScheduleName");
                }
            }
        }
        public String ArchivingScheduleDescription
        {
            get
            {
                return this.archivingScheduleDescription;
            }
            set
            {
               // Same routing as ArchivingScheduleName: ignored when no record is attached,
               // otherwise written into the schedule, the task or the base Description according
               // to modelType.
               if (null != this.msArchivingSchedule || null != this.msArchivingTask)
                {
                    if (modelType == ArchivingScheduleModel.ModelType.ARCHIVING_SCHEDULE)
                    {
                        this.msArchivingSchedule.description = value;
                        this.archivingScheduleDescription = value;
                    }
                    else if (modelType == ArchivingScheduleModel.ModelType.ARCHIVING_TASK)
                    {
                        this.msArchivingTask.description = value;
                        this.archivingScheduleDescription = value;
                    }
                    else
                    {
                        this.Description = value;
                        this.archivingScheduleDescription = value;
                    }
                    this.RaisePropertyChanged("ArchivingScheduleDescription");
                }
            }
        }

        public bool UseOverWrite
        {
            get
            {
                // Overwrite belongs only to schedules, so the getter returns false without a
                // schedule or outside ARCHIVING_SCHEDULE mode.
                if(null == this.msArchivingSchedule)
                {
                    return false;
                }

                if (modelType == ArchivingScheduleModel.ModelType.ARCHIVING_SCHEDULE)
                {
                    return msArchivingSchedule.overwrite_flag == 0 ? false : true;
                }

                return false;
            }
            set
            {
                // Outside schedule mode the flag is left untouched, yet the notification still
                // fires while a schedule is attached.
                if (null != this.msArchivingSchedule)
                {
                    if (modelType == ArchivingScheduleModel.ModelType.ARCHIVING_SCHEDULE)
                    {
                        this.msArchivingSchedule.overwrite_flag = value ? 1 : 0;
                    }
                    this.RaisePropertyChanged("UseOverWrite");
                }
            }
        }




        public string SelectedTargetDisk
        {
            get
            {
                return selectedTargetDisk;
            }
            set
            {
                // All three branches store the same value, so in effect the disk is kept only
                // while a task record is attached; the notification is raised in every case.
                if (null != msArchivingTask)
                {
                    if (modelType == ArchivingScheduleModel.ModelType.ARCHIVING_SCHEDULE)
                    {
                        selectedTargetDisk = value;
                    }
                    else if (modelType == ArchivingScheduleModel.ModelType.ARCHIVING_TASK)
                    {
                        selectedTargetDisk = value;
                    }
                    else
                    {
                        selectedTargetDisk = value;
                    }
                }
                this.RaisePropertyChanged("SelectedTargetDisk");
            }
        }
        public int SelectedDiskIndex
        {
            get
            { 
                return selectedDiskIndex; 
            }
            set
            {
                selectedDiskIndex = value;
                this.RaisePropertyChanged("StringDisksList");
            }
        }

        /// <summary>
        /// Period read straight from the task record; it reads as 0 without a task or outside
        /// ARCHIVING_TASK mode.
        /// </summary>
        public int ArchivingPeriod
        {
            get
            {
                if (null == msArchivingTask)
                {
                    return 0;
                }

                if (modelType == ArchivingScheduleModel.ModelType.ARCHIVING_TASK)
                {
                    return msArchivingTask.period;
                }
                    
                return 0;
            }
            set
            {
                if (null != msArchivingTask)
                {
                    if (modelType == ArchivingScheduleModel.ModelType.ARCHIVING_TASK)
                    {
                        msArchivingTask.period = value;
                        // Regenerates the display text after period is updated, because
                        // GetTaskPeriodDescription reads the new value back through
                        // ArchivingPeriod.
                        this.DisplayTaskPeriodDescription = this.GetTaskPeriodDescription();
                    }
                }

                // Both notifications fire even when the assignment was ignored.
                this.RaisePropertyChanged("ArchivingPeriod");
                this.RaisePropertyChanged("DisplayTaskPeriodDescription");
            }
        }
        /// <summary>
        /// Read-only; the priority chooses the wording in GetTaskPeriodDescription.
        /// </summary>
        public int TaskPriority
        {
            get
            {
                if (null == msArchivingTask)
                { return 0; }

                if (modelType == ArchivingScheduleModel.ModelType.ARCHIVING_TASK)
                {
                    return msArchivingTask.priority;
                }
                    
                return 0;                
            }
        }
        public String DisplayTaskPeriodDescription
        {
            get { return this.displayTaskPeriodDescription; }
            set {
                this.displayTaskPeriodDescription = value;
                this.RaisePropertyChanged("DisplayTaskPeriodDescription");
            }
        }

        /// <summary>
        /// Builds Korean text describing which data the task archives. Priority 1 counts the period
        /// back from the current date. Any other priority counts back from the task one step
        /// earlier: priority 3 with period 7 names Task 2 and 7 days. Requires msArchivingTask to
        /// be attached. The day count comes through ArchivingPeriod, so the text shows 0 days
        /// outside ARCHIVING_TASK mode.
        /// </summary>
        public String GetTaskPeriodDescription()
        {
            String retDescription = "";
                if (msArchivingTask.priority == 1)
                {
                    retDescription = "현재 날짜 기준으로 " + this.ArchivingPeriod + " 일 전 데이터를 Archive합니다.";
                }
                else
                {
                    retDescription = "Archive Task " + (this.msArchivingTask.priority - 1) + " 날짜 기준으로" +
                        this.ArchivingPeriod + " 일 전 데이터를 Task" + (this.msArchivingTask.priority - 1) + "에서 Archive합니다.";
                }

            return retDescription;
        }

        /// <summary>
        /// The getter reads archiving_type from the task record directly; it returns 0 without a
        /// task or outside ARCHIVING_TASK mode.
        /// </summary>
        public int SelectedArchivingtypeIdx { 
            get
            {
                if (null == msArchivingTask)
                {
                    return 0;
                }
                
                if (modelType == ArchivingScheduleModel.ModelType.ARCHIVING_TASK)
                {
                    return msArchivingTask.archiving_type;
                }

                return 0; 
            }
            set
            {
                if (null != msArchivingTask)
                {
                    if (modelType == ArchivingScheduleModel.ModelType.ARCHIVING_TASK)
                    {
                        msArchivingTask.archiving_type = value;
                        this.selectedArchivingtypeIdx = value;
                    }
                }
                this.RaisePropertyChanged("SelectedArchivingtypeIdx");
            }
        }

        /// <summary>
        /// Maps the task's unsigned encrypt_enable to a bool: a nonzero value reads as true, and a
        /// set writes 1 or 0. Only ARCHIVING_TASK mode touches the record, though the notification
        /// fires whenever a task is attached.
        /// </summary>
        public bool UseEncryption
        {
            get
            {
                if (null == msArchivingTask)
                {
                    return false;
                }

                if (modelType == ArchivingScheduleModel.ModelType.ARCHIVING_TASK)
                {
                    return msArchivingTask.encrypt_enable == 0 ? false : true;
                }

                return false;
            }
            set
            {
                if (null != msArchivingTask)
                {
                    if (modelType == ArchivingScheduleModel.ModelType.ARCHIVING_TASK)
                    {
                        msArchivingTask.encrypt_enable = (uint)(value ? 1 : 0);
                    }

                    this.RaisePropertyChanged("UseEncryption");
                }
            }
        }
        #endregion

    }
}
