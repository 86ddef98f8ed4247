/*
 * Wraps either a backup list (SBBackupList) or a unit (BaseUnit) as a tree view node so bindings
 * can edit its fields. The constructor picks the mode from the object's exact runtime type and
 * stores it in modelType. The shared properties (UuID, Name, Description) check modelType to
 * choose which backing object to use. Backup-only properties read backup directly, so they need
 * BACKUP mode. Most setters write through to the wrapped object and then raise a change
 * notification. Children are added or removed by matching ids, and BackupStatusModel separately
 * exposes read-only text from a status record.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Interactivity;
using System.Windows.Threading;

using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using System.Data;

namespace ConfigurationManager.Model
{
    public class BackupModel : EnhancedTreeViewItem
    {
        public enum MODEL_TYPE
        {
            BACKUP,
            UNIT,
        }

        /// <summary>
        /// Fixed at construction; it decides which of backup or unit is non-null. The other field
        /// stays null, so any member that touches only one of them needs the matching mode.
        /// </summary>
        public readonly MODEL_TYPE modelType;
        private SBBackupList     backup;
        private BaseUnit         unit;

        /// <summary>
        /// Starts with an empty child collection; Copy uses this, so copies carry no children.
        /// </summary>
        public BackupModel(BaseObj baseObj) : this(baseObj, new ObservableCollection<EnhancedTreeViewItem>()) { }
        public BackupModel(BaseObj baseObj, ObservableCollection<EnhancedTreeViewItem> children)
        {
            // This is an exact type match, so a subclass of SBBackupList falls to the unit branch.
            // An object that is not a BaseUnit then throws InvalidCastException on the cast below.
            if (baseObj.GetType() == typeof(SBBackupList)) {
                backup    = (SBBackupList)baseObj;
                modelType = MODEL_TYPE.BACKUP;

            } else {
                unit      = (BaseUnit)baseObj;
                modelType = MODEL_TYPE.UNIT;
            }

            this.children = children;
            GetTreeViewItemHeaderImageString = new DeleGetTreeViewItemHeaderImageString(CMCommUtil.GetTreeHeaderImageString);

            UpdateTreeViewItemHeaderImageStrings();
        }
        
        /// <summary>
        /// Replacing backup or unit does not change modelType, so assigning the other mode's object
        /// leaves the shared properties reading the original one.
        /// </summary>
        public SBBackupList Backup
        {
            get { return backup; }
            set {
                backup = value;
                RaisePropertyChanged("Backup");
            }
        }

        public BaseUnit Unit
        {
            get { return unit; }
            set {
                unit = value;
                RaisePropertyChanged("Unit");
            }
        }

        
        /// <summary>
        /// Declared dynamic because the key type differs by mode: a uint list UID for BACKUP and a
        /// Guid for UNIT. The setter casts to the mode's type, so assigning the other type throws
        /// InvalidCastException at runtime.
        /// </summary>
        public dynamic UuID
        {
            get {
                if (modelType == MODEL_TYPE.BACKUP) return backup.m_nBackupListUID;
                else                                return unit.Uuid;
            }
            set {
                if (modelType == MODEL_TYPE.BACKUP) backup.m_nBackupListUID = (uint)value;
                else                                unit.Uuid = (Guid)value;
                RaisePropertyChanged("UID");
            }
        }

        public string Name
        {
            get {
                if(modelType == MODEL_TYPE.BACKUP) 
                    return backup.m_strBackupListName;
                else if (modelType == MODEL_TYPE.UNIT)
                {
                    // Only these four channel kinds get the peer address appended. For example, a
                    // camera with Name "Gate" and PeerAddress "P" shows as "Gate (P)" when device
                    // names are off, while other units show just their Name.
                    if ((Channel)unit.ChannelType == Channel.RECORDER
                        || (Channel)unit.ChannelType == Channel.CAMERA
                        || (Channel)unit.ChannelType == Channel.IPCAMERA
                        || (Channel)unit.ChannelType == Channel.ENCODER)
                    {
                        string strDisplayName = string.Empty;

                        // With device names on, recorders and cameras show Name2 instead; IP
                        // cameras and encoders still use Name.
                        if (!App.GetUseDeviceName())
                            strDisplayName = unit.Name;
                        else
                            strDisplayName = 
                                (Channel)unit.ChannelType == Channel.RECORDER ? ((Recorder)unit).Name2 :
                                (Channel)unit.ChannelType == Channel.CAMERA ? ((Camera)unit).Name2 :
                                unit.Name;

                        return strDisplayName + " (" + unit.PeerAddress + ")";
                    }
                    else
                        return unit.Name;
                }
                else
                    return string.Empty;

            }
            // The value is stored as given, without removing any address suffix. It goes to the
            // field the getter reads: Name2 for recorders and cameras when device names are on,
            // otherwise Name.
            set {
                if (modelType == MODEL_TYPE.BACKUP) 
                    backup.m_strBackupListName = value;
                else if (modelType == MODEL_TYPE.UNIT)
                {
                    if (App.GetUseDeviceName())
                    {
                        if ((Channel)unit.ChannelType == Channel.RECORDER) ((Recorder)unit).Name2 = value;
                        else if ((Channel)unit.ChannelType == Channel.CAMERA) ((Camera)unit).Name2 = value;
                        else unit.Name = value;
                    }
                    else unit.Name = value;
                }
                RaisePropertyChanged("Name");
            }
        }

        public string Description
        {
            get {
                if (modelType == MODEL_TYPE.BACKUP)  return backup.m_strBackupDescription;
                else                                 return unit.Description;
            }
            set {
                if (modelType == MODEL_TYPE.BACKUP)  backup.m_strBackupDescription = value;
                else                                 unit.Description = value;
                RaisePropertyChanged("Description");
            }
        }

        
        /// <summary>
        /// Backup-mode only; IsUnused below reads and writes the same m_bUse flag inverted.
        /// </summary>
        public bool IsUse
        {
            get { return backup.m_bUse; }
            set {
                backup.m_bUse = value;
                RaisePropertyChanged("IsUse");    
            }
        }

        public bool IsUnused
        {
            get { return !backup.m_bUse; }
            set {
                backup.m_bUse = !value;
                RaisePropertyChanged("IsUnused");    
            }  
        }

        /// <summary>
        /// m_nFileBackupType uses 1 for SEC and 2 for AVI, and clearing one selects the other. For
        /// example, IsSEC = false stores 2, so IsAVI then reads true. A stored value other than 1
        /// or 2 makes both read false.
        /// </summary>
        public bool IsSEC
        {
            get { return backup.m_nFileBackupType == 1; }
            set {
                if (value) backup.m_nFileBackupType = 1;
                else       backup.m_nFileBackupType = 2;
                RaisePropertyChanged("IsSEC");    
            }
        }

        public bool IsAVI
        {
            get { return backup.m_nFileBackupType == 2; }
            set {
                if (value) backup.m_nFileBackupType = 2;
                else       backup.m_nFileBackupType = 1;
                RaisePropertyChanged("IsAVI");    
            }
        }

        public bool IsUseDigitalSignature
        {
            get { return backup.m_bUseDigitSignature; }
            set {
                backup.m_bUseDigitSignature = value;
                RaisePropertyChanged("IsUseDigitalSignature");
            }
        }

        public bool Continuous
        {
            get { return backup.m_bCont; }
            set {
                backup.m_bCont = value;
                RaisePropertyChanged("Continuous");    
            }
        }

        public bool Manual
        {
            get { return backup.m_bManually; }
            set {
                backup.m_bManually = value;
                RaisePropertyChanged("Manual");    
            }
        }

        public bool VideoLoss
        {
            get { return backup.m_bVideoLoss; }
            set {
                backup.m_bVideoLoss = value;
                RaisePropertyChanged("VideoLoss");    
            }
        }

        public bool MotionDetection
        {
            get { return backup.m_bMotion; }
            set {
                backup.m_bMotion = value;
                RaisePropertyChanged("MotionDetection");    
            }
        }

        public bool VideoAnalysis
        {
            get { return backup.m_bIV; }
            set {
                backup.m_bIV = value;
                RaisePropertyChanged("VideoAnalysis");    
            }
        }

        public bool AudioDetection
        {
            get { return backup.m_bAudioDetect; }
            set {
                backup.m_bAudioDetect = value;
                RaisePropertyChanged("AudioDetection");    
            }
        }

        public bool Sensor
        {
            get { return backup.m_bSensor; }
            set {
                backup.m_bSensor = value;
                RaisePropertyChanged("Sensor");    
            }
        }

        /// <summary>
        /// Backup-mode only, like every member down to NasPW; these settings pass straight through
        /// to the wrapped list's fields.
        /// </summary>
        public string FileLocation
        {
            get {
                return backup.m_strBackupLocation;
            }
            set {
                backup.m_strBackupLocation = value;
                RaisePropertyChanged("FileLocation");
            }           
        }

        public string NasLocation
        {
            get { return backup.m_strNasDriveIP; }
            set {
                backup.m_strNasDriveIP = value;
                RaisePropertyChanged("NasLocation");    
            }           
        }

        public string NasID
        {
            get { return backup.m_strNasID; }
            set {
                backup.m_strNasID = value;
                RaisePropertyChanged("NasID");    
            }           
        }

        public string NasPW
        {
            get { return backup.m_strNasPW; }
            set {
                backup.m_strNasPW = value;
                RaisePropertyChanged("NasPW");    
            }           
        }

        /// <summary>
        /// Copies the wrapped object through its own Copy and wraps the result in a new model with
        /// an empty child list. The final null branch is not reached, because modelType is always
        /// one of the two values.
        /// </summary>
        public BackupModel Copy()
        {
            if(modelType == MODEL_TYPE.BACKUP) 
                return new BackupModel(backup.Copy());
            else if (modelType == MODEL_TYPE.UNIT)
                return new BackupModel(unit.Copy());
            else
                return null;           
        }

        public void AddChild( BackupModel child )
        {
            // Every child must be a BackupModel or this cast throws. Equals compares the boxed ids
            // by value, so a child whose UuID already exists is skipped; a uint id never matches a
            // Guid id.
            var converted = Children.Select( e => (BackupModel)e ).ToList();
            if( converted.Exists( u => Equals( u.UuID, child.UuID ) ) ) return;

            Children.Add( child );

            RaisePropertyChanged( "Children" ); 
        }

        public void DeleteChild( BackupModel child )
        {
            // A null child is ignored. Matching uses Unit.Uuid, so both the existing children and
            // child must be UNIT models, and only the first match is removed.
            if (child == null) return;
            var converted = Children.Select(e => (BackupModel)e).ToList();
            int nIdx      = -1;
            if ((nIdx = converted.FindIndex(u => u.Unit.Uuid == child.Unit.Uuid)) < 0) return;

            Children.RemoveAt(nIdx);

            RaisePropertyChanged("Children");
        }

        /// <summary>
        /// Backup-mode only; the setter writes straight through without raising a change
        /// notification.
        /// </summary>
        public Guid ScheduleUuID
        {
            set { backup.m_nScheduleUuID = value; }
            get { return backup.m_nScheduleUuID; }
        }

        /// <summary>
        /// Any uint is stored as given, with no range check.
        /// </summary>
        public uint DayOfWeekSelIdx
        {
            set
            {
                backup.m_nStartDateOfWeek = value;
                RaisePropertyChanged("DayOfWeekSelIdx");
            }
            get { return backup.m_nStartDateOfWeek; }
        }

        public DateTime StartTime
        {
            get { return backup.m_dtStartTime; }
            set
            {
                backup.m_dtStartTime = value;
                RaisePropertyChanged("StartTime");
            }
        }
    }

    /// <summary>
    /// A read-only view over a status record; each text property returns a field of sbStatus
    /// unchanged.
    /// </summary>
    public class BackupStatusModel : ObservableObject
    {
        private SBStatusList sbStatus;

        public BackupStatusModel(BaseObj baseObj)
        { 
            // Assigning through the property raises the SbStatus notification; a BaseObj that is
            // not an SBStatusList throws InvalidCastException here.
            SbStatus = (SBStatusList)baseObj;      
        }
        
        public SBStatusList SbStatus
        {
            get { return this.sbStatus; }
            set {
                this.sbStatus = value;
                RaisePropertyChanged("SbStatus");
            }
        }

        public string BackupName
        {
            get { return sbStatus.m_strListName; }
        }

        public string Schedule
        {
            get { return sbStatus.m_strSchedule; }
        }

        public string CamName
        {
            get { return sbStatus.m_strCameraName; }
        }

        public string Status
        {
            get {
                return sbStatus.m_strStatus;
            }
        }
    }
}
