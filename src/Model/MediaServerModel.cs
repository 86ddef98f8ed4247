/*
 * Wraps a media server unit, a camera unit or a disk record as one bindable model, with
 * `modelType`, chosen by the constructor that runs, deciding which properties respond. Camera,
 * recording and SSL settings come from the `camInfo`, `recInfo` and `msSSLCfg` objects, which
 * callers assign after construction. Until they are set, or when the kind does not match, the
 * getters return empty, false or zero and the setters write nothing. Getters turn the stored uint
 * codes into display strings such as "Off", "30sec", "1min" or "All Frames", and setters parse
 * those strings back into codes. Each setter that writes a value then raises a change notification
 * under the property's own name.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using DataManMS;
using DataMan = DataManMS;
using CameraSchedules = NetComManMS.MSPeer.CameraSchedules;
using System.Windows;
using System.Windows.Threading;
using ConfigurationManager.Infrastructure.Localization;
using CommonLib;
using CommonLib.Channels;
using TransactionStatusManaged;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// One class serves three kinds of tree item, so nearly every property first checks `modelType`
    /// and then whether its backing object exists.
    /// </summary>
    public class MediaServerModel : UnitModel
    {
        /// <summary>
        /// The kind is fixed once a constructor has run and is never changed afterwards in this
        /// class.
        /// </summary>
        public enum ModelType 
        { 
            MEDIA_SERVER, 
            DISK, 
            CAMERA,
        }

        /// <summary>
        /// When the unit passed in is neither exactly a `Recorder` nor a `Camera`, neither branch
        /// assigns this field, so it keeps the enum default, MEDIA_SERVER, the first member.
        /// </summary>
        public ModelType modelType;
        /// <summary>
        /// Set only by the disk constructor; the disk properties read it without a null check and
        /// depend on `modelType` being DISK.
        /// </summary>
        public DiskInfo diskInfo;
        /// <summary>
        /// No constructor sets this public field, so camera properties return empty strings until a
        /// caller assigns it, and assigning it raises no notification.
        /// </summary>
        public MsCamera camInfo;
        /// <summary>
        /// Assigned through `RecInfo`, whose setter tells bindings to re-read the five recording
        /// properties that depend on it.
        /// </summary>
        private RecordInfo recInfo;
        /// <summary>
        /// Assigned through `MsSSLCfg`, which raises a notification for `UseSSL` only.
        /// </summary>
        private MsSSLCfg msSSLCfg;

        /// <summary>
        /// Choice lists for the settings views; apart from `frameTypes`, which the camera
        /// constructor fills, they stay null until a caller assigns them through their properties.
        /// </summary>
        private ObservableCollection<string> lstRetensions;
        private ObservableCollection<string> onOff;
        private ObservableCollection<string> frameTypes;
        private ObservableCollection<string> recordingFps;
        private ObservableCollection<string> preEventRecDuration;
        private ObservableCollection<string> postEventRecDuration;
        /// <summary>
        /// These exact strings are both list entries and the values that `NormalMPEG` and
        /// `EventMPEG` compare against, so a selected item must match them character for character.
        /// </summary>
        public const string ALL_FRAMES = "All Frames";
        public const string KEY_FRAMES = "Key Frames";
        /// <summary>
        /// Only the camera constructor sets this; when true, `Name` appends a drive letter for each
        /// disk bit in `camInfo.Disk`.
        /// </summary>
        private bool needDisplayDiskAssignInfo;

        /// <summary>
        /// Captured at construction because `DiskStatus` later uses it to queue a rollback;
        /// Dispatcher.CurrentDispatcher returns the dispatcher of the constructing thread, creating
        /// one if that thread has none.
        /// </summary>
        private Dispatcher mainThreadDispatcher;

        private IDialogService dialog;

        /// <summary>
        /// Recorder or camera item; `baseUnit` is read here after the base constructor has received
        /// `unit`.
        /// </summary>
        public MediaServerModel(BaseUnit unit, bool needDisplayDiskAssignInfo = false)
            : base(unit)
        {
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            // The Recorder test needs the exact runtime type, while the Camera test with `is` also
            // accepts derived types.
            if (baseUnit.GetType() == typeof(Recorder)) modelType = ModelType.MEDIA_SERVER;
            else if (baseUnit is Camera)
            {
                modelType = ModelType.CAMERA;
                // Camera items get a two-entry frame type list so the MPEG frame settings have
                // their choices without any outside setup.
                frameTypes = new ObservableCollection<string>();
                frameTypes.Add(ALL_FRAMES);
                frameTypes.Add(KEY_FRAMES);
                this.needDisplayDiskAssignInfo = needDisplayDiskAssignInfo;
            }
        }

        /// <summary>
        /// Disk item; the base receives null, so nothing on the disk path may touch `baseUnit`, and
        /// `Name`, `NameWithoutIP` and `Copy` all branch on DISK before doing so.
        /// </summary>
        public MediaServerModel(DiskInfo diskInfo)
            : base(null)
        {
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            modelType = ModelType.DISK;
            this.diskInfo = diskInfo;
            // Only a `DisplayOption` of exactly 1 sets emphasis; any other value leaves
            // `IsEmphasized` untouched.
            if (diskInfo.DisplayOption == 1) 
            {
                IsEmphasized = true;
            }

            UpdateTreeViewItemHeaderImageStrings();
        }

        private ObservableCollection<string> diskNameList;
        /// <summary>
        /// Plain bindable list with no default; it stays null until assigned.
        /// </summary>
        public ObservableCollection<string> DiskNameList
        {
            get
            {
                return diskNameList;
            }
            set
            {
                diskNameList = value;
                RaisePropertyChanged("DiskNameList");
            }
        }

        /// <summary>
        /// Always reports false, whatever the state of `recInfo`.
        /// </summary>
        public bool IsRecordingEncryption
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Retention choices, assigned from outside; the `Retension` setter parses whatever string
        /// is chosen, so entries must be digits or "∞".
        /// </summary>
        public ObservableCollection<string> LstRetensions
        {
            get
            {
                return lstRetensions;
            }
            set
            {
                lstRetensions = value;
                RaisePropertyChanged("LstRetensions");
            }
        }

        public ObservableCollection<string> OnOff
        {
            get
            {
                return onOff;
            }
            set
            {
                onOff = value;
                RaisePropertyChanged("OnOff");
            }
        }

        public ObservableCollection<string> FrameTypes
        {
            get
            {
                return frameTypes;
            }
            set
            {
                frameTypes = value;
                RaisePropertyChanged("FrameTypes");
            }
        }

        public ObservableCollection<string> RecordingFps
        {
            get
            {
                return recordingFps;
            }
            set
            {
                recordingFps = value;
                RaisePropertyChanged("RecordingFps");
            }
        }


        public ObservableCollection<string> PreEventRecDuration
        {
            get
            {
                return preEventRecDuration;
            }
            set
            {
                preEventRecDuration = value;
                RaisePropertyChanged("PreEventRecDuration");
            }
        }

        public ObservableCollection<string> PostEventRecDuration
        {
            get
            {
                return postEventRecDuration;
            }
            set
            {
                postEventRecDuration = value;
                RaisePropertyChanged("PostEventRecDuration");
            }
        }

        /// <summary>
        /// Display name without the peer address; `App.GetUseDeviceName()` decides whether `Name`
        /// or `Name2` is shown, and disks show their type and name.
        /// </summary>
        public string NameWithoutIP
        {
            get
            {
                string modelName = string.Empty;

                if (modelType == ModelType.MEDIA_SERVER || modelType== ModelType.CAMERA)
                {
                    // The flag is read on every call, so changing it only shows up after a fresh
                    // read, for example one triggered by `RefreshName`.
                    if (!App.GetUseDeviceName())
                    {
                        modelName= baseUnit.Name;
                    }
                    else
                    {
                         // The cast relies on the constructor having tied MEDIA_SERVER to a
                         // `Recorder` and CAMERA to a `Camera`.
                         modelName = modelType == ModelType.MEDIA_SERVER ? ((Recorder)baseUnit).Name2 : ((Camera)baseUnit).Name2;
                    }
                }
                else if(modelType == ModelType.DISK)
                {
                    // Example: a disk with `DiskName` "D" and the hard disk type gives "Local Disk
                    // (D)"; any other `DiskType` gives "Unknown (D)".
                    modelName = string.Format("{0} ({1})", diskInfo.DiskType == (uint)Enumerations.VNPE_DISK_TYPE.VNPE_HARD_DISK ?
                        "Local Disk" : "Unknown", diskInfo.DiskName);
                }

                return modelName;
            }
            // Writes to the same name field that the getter reads under the current
            // `GetUseDeviceName()` setting, so a value written is a value read back.
            set
            {
                if (modelType == ModelType.MEDIA_SERVER)
                {
                    if (App.GetUseDeviceName())
                    {
                        ((Recorder)baseUnit).Name2 = value;
                    }
                    else
                        baseUnit.Name = value;
                }
                else if(modelType == ModelType.CAMERA)
                {
                    if (App.GetUseDeviceName())
                    {
                        ((Camera)baseUnit).Name2 = value;
                    }
                    else
                        baseUnit.Name = value;
                }
                else if (modelType == ModelType.DISK)
                {
                    // read only
                }

                // Raised even for disks, whose name does not change.
                RaisePropertyChanged("NameWithoutIP");
            }
        }

        /// <summary>
        /// Lets callers force bindings to re-read `Name` after a change made outside this model,
        /// such as a new `camInfo` or a new device-name setting.
        /// </summary>
        public void RefreshName()
        {
            RaisePropertyChanged("Name");
        }

        /// <summary>
        /// Builds the full label: `NameWithoutIP`, then the peer address in parentheses, then drive
        /// letters for cameras when `needDisplayDiskAssignInfo` is set and `camInfo` exists.
        /// </summary>
        public string Name
        {
            get
            {
                string modelName = string.Empty;

                if (modelType == ModelType.MEDIA_SERVER || modelType==ModelType.CAMERA)
                {
                    modelName = NameWithoutIP;
                     
                    modelName += " (" + baseUnit.PeerAddress + ")";

                    if(modelType == ModelType.CAMERA && camInfo != null)
                    {
                        if (needDisplayDiskAssignInfo)
                        {
                            // Tests bits 0 to 25 of `camInfo.Disk`; each set bit is cast on its
                            // own to `VNPE_DRIVE_INDEX` and printed. Example: `Disk` of 5 sets
                            // bits 0 and 2, giving two suffixes built from the enum names for 1
                            // and 4. A mask with no named member prints as its number.
                            for (int i = 0; i < 26; i++)
                            {
                                if (((long)camInfo.Disk & (1 << i)) != 0)
                                    modelName += " (" + ((Enumerations.VNPE_DRIVE_INDEX)((long)camInfo.Disk & (1 << i))).ToString() + ":)";
                            }
                        }
                    }
                }
                else if (modelType == ModelType.DISK)
                {
                    modelName = string.Format("{0} ({1})", diskInfo.DiskType == (uint)Enumerations.VNPE_DISK_TYPE.VNPE_HARD_DISK ?
                        "Local Disk" : "Unknown", diskInfo.DiskName);
                }

                return modelName;
            }
            // Delegates to `NameWithoutIP`, so the value must not contain the address or drive
            // suffixes, and then raises both notifications.
            set
            {
                NameWithoutIP = value;
                
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// The setter raises notifications for the five properties derived from `recInfo`, but none
        /// for `RecInfo` itself.
        /// </summary>
        public RecordInfo RecInfo
        {
            get
            {
                return recInfo;
            }
            set
            {
                recInfo = value;
                RaisePropertyChanged("IsUsingOverwrite");
                RaisePropertyChanged("IsUsingAutomaticRecovery");
                RaisePropertyChanged("RecordingEncryptionType");
                RaisePropertyChanged("RecordingEncryptionAlgorithm");
                RaisePropertyChanged("EncryptedKey");
            }
        }

        /// <summary>
        /// Only `UseSSL` depends on this object, so only that notification is raised.
        /// </summary>
        public MsSSLCfg MsSSLCfg
        {
            get
            {
                return msSSLCfg;
            }
            set
            {
                msSSLCfg = value;
                RaisePropertyChanged("UseSSL");
            }
        }

        /// <summary>
        /// Any nonzero `UseOverwrite` reads as true and writes store 1 or 0; it applies only to
        /// media servers and writes do nothing without `recInfo`.
        /// </summary>
        public bool IsUsingOverwrite
        {
            get
            {
                if (recInfo == null) return false;
                else if (modelType == ModelType.MEDIA_SERVER) return ((recInfo.UseOverwrite == 0 ? false : true)) ;
                else return false;
            }
            set
            {
                if (recInfo != null)
                {
                    if (modelType == ModelType.MEDIA_SERVER)
                    {
                        recInfo.UseOverwrite = value ? (uint)1 : (uint)0;
                        RaisePropertyChanged("IsUsingOverwrite");
                    }
                }
            }
        }

        /// <summary>
        /// Same mapping as `IsUsingOverwrite`, but on `UseRecoverRec`.
        /// </summary>
        public bool IsUsingAutomaticRecovery
        {
            get
            {
                if (recInfo == null) return false;
                else if (modelType == ModelType.MEDIA_SERVER) return (recInfo.UseRecoverRec == 0 ? false : true);
                else return false;
            }
            set
            {
                if (recInfo != null)
                {
                    if (modelType == ModelType.MEDIA_SERVER)
                    {
                        recInfo.UseRecoverRec = value ? (uint)1 : (uint)0;
                        RaisePropertyChanged("IsUsingAutomaticRecovery");
                    }
                }
            }
        }

        /// <summary>
        /// Passes `RecEncryptKey` through unchanged in both directions, for media servers with
        /// `recInfo` only.
        /// </summary>
        public string EncryptedKey
        {
            get
            {
                if (recInfo == null) return string.Empty;
                else if (modelType == ModelType.MEDIA_SERVER) return recInfo.RecEncryptKey;
                else return string.Empty;

            }
            set
            {
                if (recInfo != null)
                {
                    if (modelType == ModelType.MEDIA_SERVER)
                    {
                        recInfo.RecEncryptKey = value;
                        RaisePropertyChanged("EncryptedKey");
                    }
                }
            }
        }

        /// <summary>
        /// Nonzero `RecEncryptType` reads as true; writes store 1 or 0.
        /// </summary>
        public bool RecordingEncryptionType
        {
            get
            {
                if (recInfo == null) return false;
                else if (modelType == ModelType.MEDIA_SERVER) return ((recInfo.RecEncryptType == 0 ? false : true));
                else return false;
            }
            set
            {
                if (recInfo != null)
                {
                    if (modelType == ModelType.MEDIA_SERVER)
                    {
                        recInfo.RecEncryptType = value ? (uint)1 : (uint)0;
                        RaisePropertyChanged("RecordingEncryptionType");
                    }
                }
            }
        }

        /// <summary>
        /// Same as the type flag, on `RecEncryptAlgorithm`, so only codes 0 and 1 are ever written
        /// from here.
        /// </summary>
        public bool RecordingEncryptionAlgorithm
        {
            get
            {
                if (recInfo == null) return false;
                else if (modelType == ModelType.MEDIA_SERVER) return ((recInfo.RecEncryptAlgorithm == 0 ? false : true));
                else return false;
            }
            set
            {
                if (recInfo != null)
                {
                    if (modelType == ModelType.MEDIA_SERVER)
                    {
                        recInfo.RecEncryptAlgorithm = value ? (uint)1 : (uint)0;
                        RaisePropertyChanged("RecordingEncryptionAlgorithm");
                    }
                }
            }
        }

        /// <summary>
        /// Maps status codes 4, 1, 5, 6 and 2 to System, Record, Archive, Restore and Released; any
        /// other code reads as an empty string.
        /// </summary>
        public string DiskStatus
        {
            get
            {
                if (modelType == ModelType.DISK)
                {
                    return diskInfo.DiskStatus == 4? "System" : diskInfo.DiskStatus == 1 ? "Record" : diskInfo.DiskStatus == 5 ? "Archive" : diskInfo.DiskStatus == 6 ? "Restore" : diskInfo.DiskStatus == 2 ? "Released" : string.Empty;
                }
                else return string.Empty;
            }
            set
            {
                if (modelType == ModelType.DISK)
                {
                    uint oldStatus = diskInfo.DiskStatus;
                    // Any string outside the five names, including empty, is stored as 4, the
                    // System code. Example: "Archive" stores 5.
                    diskInfo.DiskStatus = value == "System" ? (uint)(4) : value == "Record" ? (uint)(1) : value == "Archive" ? (uint)(5) : value == "Restore" ? (uint)(6) : value == "Released" ? (uint)(2) : (uint)(4);
                    
                    // Bindings see the new status here, before the check below may revert it.
                    RaisePropertyChanged("DiskStatus");

                    // A disk leaving status 2 with free space divided by 1024, rounded down by
                    // integer division, below 2 is reverted. Example: `FreeSpace` 1500 gives 1 and
                    // is reverted; 2048 gives 2 and the change stays.
                    if ((oldStatus == 2) && (AvailableSpace / 1024) < 2)
                    {
                        // The rollback is queued with BeginInvoke rather than done inline, so it
                        // runs after the current binding update has finished and the control then
                        // receives a second notification carrying the old value.
                        mainThreadDispatcher.BeginInvoke(new Action(() =>
                            {
                                diskInfo.DiskStatus = oldStatus;

                                RaisePropertyChanged("DiskStatus");
                            }), new object[0]);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same code 4 that `DiskStatus` shows as "System".
        /// </summary>
        public bool IsSystemDisk
        {
            get
            {
                if (modelType == ModelType.DISK)
                {
                    return diskInfo.DiskStatus == 4;
                }
                else return false;
            }

        }

        /// <summary>
        /// The size values are raw `diskInfo` numbers with no unit conversion; items other than
        /// disks get 0.
        /// </summary>
        public uint FullSpace
        {
            get
            {
                if (modelType == ModelType.DISK) return diskInfo.TotalSpace;
                else return 0;
            }
        }

        public uint UsingSpace
        {
            get
            {
                if (modelType == ModelType.DISK) return diskInfo.UsedSpace;
                else return 0;
            }
        }

        public uint AvailableSpace
        {
            get
            {
                if (modelType == ModelType.DISK) return diskInfo.FreeSpace;
                else return 0;
            }
        }

        /// <summary>
        /// Divides `WriteBandWidth` by 1024.0 and formats it to two decimals. Example: 1536 gives
        /// "1.50". string.Format uses the current culture, so the decimal separator can be a comma.
        /// </summary>
        public string WritingSpeed
        {
            get
            {
                if (modelType == ModelType.DISK) return string.Format("{0:0.00}", diskInfo.WriteBandWidth / 1024.0);
                else return string.Empty;
            }
        }

        /// <summary>
        /// The copy is built by a constructor, so `camInfo`, `recInfo`, `msSSLCfg` and the option
        /// lists are not transferred, and a camera copy always has `needDisplayDiskAssignInfo`
        /// false.
        /// </summary>
        public MediaServerModel Copy()
        {
            if (modelType == ModelType.MEDIA_SERVER || modelType == ModelType.CAMERA) return new MediaServerModel(baseUnit.Copy(), false);
            else if (modelType == ModelType.DISK) return new MediaServerModel(diskInfo.Copy());
            else return null;
        }

        



        /// <summary>
        /// Splits `RecExpHour` into days and hours with translated units. Example: 50 gives 2 days
        /// and 2 hours, while 23 gives only the hour part. It is read-only and has no notification
        /// of its own.
        /// </summary>
        public string ExpectedRetension
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        uint day = camInfo.RecExpHour / 24;
                        uint hour = camInfo.RecExpHour % 24;

                        if (day != 0)
                        {
                            returnValue = string.Format("{0}{1} {2}{3}", day, TranslationManager.Instance.Translate("IDS_CMS_DAY"), hour,TranslationManager.Instance.Translate("IDS_CMS_HOUR"));
                        }
                        else
                        {
                            returnValue = string.Format("{0}{1}", hour, TranslationManager.Instance.Translate("IDS_CMS_HOUR"));
                        }
                    }
                }
                return returnValue;
            }
        }
        

        /// <summary>
        /// A `RecAutoDelDuration` of 0 reads as "∞"; the setter maps "∞" back to 0 and otherwise
        /// uses uint.Parse, which throws on text that is not a plain non-negative number.
        /// </summary>
        public string Retension
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        returnValue = camInfo.RecAutoDelDuration.ToString();
                        if (returnValue == "0") returnValue = "∞";
                    }
                }
                return returnValue;
            }
            set
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        camInfo.RecAutoDelDuration = value == "∞" ? (uint)0 : uint.Parse(value);
                        RaisePropertyChanged("Retension");
                    }
                }
            }
        }

        /// <summary>
        /// Any value other than exactly "Off", including an empty string, stores 1.
        /// </summary>
        public string EdgeStorageBackup
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        returnValue = camInfo.EdgeStorageBackupOn == 0 ? "Off" : "On";
                    }
                }
                return returnValue;
            }
            set
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        camInfo.EdgeStorageBackupOn = value == "Off" ? (uint)0 : (uint)1;
                        RaisePropertyChanged("EdgeStorageBackup");
                    }
                }
            }
        }

        /// <summary>
        /// Same On/Off mapping, on `AudioRecOn`.
        /// </summary>
        public string AudioRecording
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        returnValue = camInfo.AudioRecOn == 0 ? "Off" : "On";
                    }
                }
                return returnValue;
            }
            set
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        camInfo.AudioRecOn = value == "Off" ? (uint)0 : (uint)1;
                        RaisePropertyChanged("AudioRecording");
                    }
                }
            }
        }

        /// <summary>
        /// Code 2 reads as `ALL_FRAMES` and every other code as `KEY_FRAMES`; writes store only 2
        /// or 1, so a stored 0 becomes 1 after a read-and-write round trip.
        /// </summary>
        public string NormalMPEG
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        returnValue = camInfo.NormalRecFrameType == 2 ? ALL_FRAMES : KEY_FRAMES;
                    }
                }
                return returnValue;
            }
            set
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        camInfo.NormalRecFrameType = value == ALL_FRAMES ? (uint)2 : (uint)1;
                        RaisePropertyChanged("NormalMPEG");
                    }
                }
            }
        }

        /// <summary>
        /// Same frame type mapping as `NormalMPEG`, on `EventRecFrameType`.
        /// </summary>
        public string EventMPEG
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        returnValue = camInfo.EventRecFrameType == 2 ? ALL_FRAMES : KEY_FRAMES;
                    }
                }
                return returnValue;
            }
            set
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        camInfo.EventRecFrameType = value == ALL_FRAMES ? (uint)2 : (uint)1;
                        RaisePropertyChanged("EventMPEG");
                    }
                }
            }
        }

        /// <summary>
        /// Shows the rate with an "fps" suffix; the setter removes "fps" before parsing, so "15fps"
        /// stores 15.
        /// </summary>
        public string NormalMJPEG
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        returnValue = string.Format("{0}fps", camInfo.NormalRecFps.ToString());
                    }
                }
                return returnValue;
            }
            set
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        camInfo.NormalRecFps = uint.Parse( value.Replace("fps",""));
                        RaisePropertyChanged("NormalMJPEG");
                    }
                }
            }
        }

        /// <summary>
        /// Same "fps" format and parsing as `NormalMJPEG`, on `EventRecFps`.
        /// </summary>
        public string EventMJPEG
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        returnValue = string.Format("{0}fps", camInfo.EventRecFps.ToString());
                    }
                }
                return returnValue;
            }
            set
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        camInfo.EventRecFps = uint.Parse(value.Replace("fps", ""));
                        RaisePropertyChanged("EventMJPEG");
                    }
                }
            }
        }

        /// <summary>
        /// Seconds: 0 is "Off", below 60 shows as "Nsec", and otherwise whole minutes from integer
        /// division. Example: 90 reads as "1min", and writing that back stores 60, so the remainder
        /// is lost. The setter tests for "min" before falling back to "sec".
        /// </summary>
        public string MotionPre
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        returnValue = camInfo.MotionPre == 0 ? "Off" : camInfo.MotionPre < 60 ? string.Format("{0}sec", camInfo.MotionPre.ToString()) : string.Format("{0}min", (camInfo.MotionPre / 60).ToString());
                    }
                }
                return returnValue;
            }
            set
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        camInfo.MotionPre = value == "Off" ? 0 : value.Contains("min") ? uint.Parse(value.Replace("min", "")) * 60 : uint.Parse(value.Replace("sec", ""));
                        RaisePropertyChanged("MotionPre");
                    }
                }
            }
        }

        /// <summary>
        /// Same seconds format and parsing as `MotionPre`, applied to `AlarmPre`.
        /// </summary>
        public string SensorPre
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        returnValue = camInfo.AlarmPre == 0 ? "Off" : camInfo.AlarmPre < 60 ? string.Format("{0}sec", camInfo.AlarmPre.ToString()) : string.Format("{0}min", (camInfo.AlarmPre / 60).ToString());
                    }
                }
                return returnValue;
            }
            set
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        camInfo.AlarmPre = value == "Off" ? 0 : value.Contains("min") ? uint.Parse(value.Replace("min", "")) * 60 : uint.Parse(value.Replace("sec", ""));
                        RaisePropertyChanged("SensorPre");
                    }
                }
            }
        }

        /// <summary>
        /// Same seconds format and parsing, applied to `VLossPre`.
        /// </summary>
        public string VideoLossPre
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        returnValue = camInfo.VLossPre == 0 ? "Off" : camInfo.VLossPre < 60 ? string.Format("{0}sec", camInfo.VLossPre.ToString()) : string.Format("{0}min", (camInfo.VLossPre / 60).ToString());
                    }
                }
                return returnValue;
            }
            set
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        camInfo.VLossPre = value == "Off" ? 0 : value.Contains("min") ? uint.Parse(value.Replace("min", "")) * 60 : uint.Parse(value.Replace("sec", ""));
                        RaisePropertyChanged("VideoLossPre");
                    }
                }
            }
        }

        /// <summary>
        /// The getter stays empty unless `HasVACap` is true, but the setter writes `IvPre` whatever
        /// the capability.
        /// </summary>
        public string VAPre
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        if (HasVACap)
                        {
                            // Same seconds format as `MotionPre`.
                            returnValue = camInfo.IvPre == 0 ? "Off" : camInfo.IvPre < 60 ? string.Format("{0}sec", camInfo.IvPre.ToString()) : string.Format("{0}min", (camInfo.IvPre / 60).ToString());
                        }
                    }
                }
                return returnValue;
            }
            set 
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        camInfo.IvPre = value == "Off" ? 0 : value.Contains("min") ? uint.Parse(value.Replace("min", "")) * 60 : uint.Parse(value.Replace("sec", ""));
                        RaisePropertyChanged("VAPre");
                    }
                }
            }
        }

        /// <summary>
        /// Shown only when `HasAudioCap` is true; the setter writes `AudioPre` without that check.
        /// </summary>
        public string AudioPre
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        if (HasAudioCap)
                        {
                            returnValue = camInfo.AudioPre == 0 ? "Off" : camInfo.AudioPre < 60 ? string.Format("{0}sec", camInfo.AudioPre.ToString()) : string.Format("{0}min", (camInfo.AudioPre / 60).ToString());
                        }
                    }
                }
                return returnValue;
            }
            set
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        camInfo.AudioPre = value == "Off" ? 0 : value.Contains("min") ? uint.Parse(value.Replace("min", "")) * 60 : uint.Parse(value.Replace("sec", ""));
                        RaisePropertyChanged("AudioPre");
                    }
                }
            }
        }

        /// <summary>
        /// Post-event counterpart of `MotionPre`, with the same format and the same minute
        /// truncation.
        /// </summary>
        public string MotionPost
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        returnValue = camInfo.MotionPost == 0 ? "Off" : camInfo.MotionPost < 60 ? string.Format("{0}sec", camInfo.MotionPost.ToString()) : string.Format("{0}min", (camInfo.MotionPost / 60).ToString());
                    }
                }
                return returnValue;
            }
            set
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        camInfo.MotionPost = value == "Off" ? 0 : value.Contains("min") ? uint.Parse(value.Replace("min", "")) * 60 : uint.Parse(value.Replace("sec", ""));
                        RaisePropertyChanged("MotionPost");
                    }
                }
            }
        }

        /// <summary>
        /// Post-event counterpart of `SensorPre`, on `AlarmPost`.
        /// </summary>
        public string SensorPost
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        returnValue = camInfo.AlarmPost == 0 ? "Off" : camInfo.AlarmPost < 60 ? string.Format("{0}sec", camInfo.AlarmPost.ToString()) : string.Format("{0}min", (camInfo.AlarmPost / 60).ToString());
                    }
                }
                return returnValue;
            }
            set
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        camInfo.AlarmPost = value == "Off" ? 0 : value.Contains("min") ? uint.Parse(value.Replace("min", "")) * 60 : uint.Parse(value.Replace("sec", ""));
                        RaisePropertyChanged("SensorPost");
                    }
                }
            }
        }

        /// <summary>
        /// Like `VAPre`, the getter is gated on `HasVACap` and the setter is not.
        /// </summary>
        public string VAPost
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        if (HasVACap)
                        {
                            returnValue = camInfo.IvPost == 0 ? "Off" : camInfo.IvPost < 60 ? string.Format("{0}sec", camInfo.IvPost.ToString()) : string.Format("{0}min", (camInfo.IvPost / 60).ToString());
                        }
                    }
                }
                return returnValue;
            }
            set
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        
                        camInfo.IvPost = value == "Off" ? 0 : value.Contains("min") ? uint.Parse(value.Replace("min", "")) * 60 : uint.Parse(value.Replace("sec", ""));
                        RaisePropertyChanged("VAPost");
                    }
                }
            }
        }

        /// <summary>
        /// Like `AudioPre`, the getter is gated on `HasAudioCap` and the setter is not.
        /// </summary>
        public string AudioPost
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        if (HasAudioCap)
                        {
                            returnValue = camInfo.AudioPost == 0 ? "Off" : camInfo.AudioPost < 60 ? string.Format("{0}sec", camInfo.AudioPost.ToString()) : string.Format("{0}min", (camInfo.AudioPost / 60).ToString());
                        }
                    }
                }
                return returnValue;
            }
            set
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        camInfo.AudioPost = value == "Off" ? 0 : value.Contains("min") ? uint.Parse(value.Replace("min", "")) * 60 : uint.Parse(value.Replace("sec", ""));
                        RaisePropertyChanged("AudioPost");
                    }
                }
            }
        }

        /// <summary>
        /// True when any one of three capability bits is set: the intelligent-video bit in
        /// `UnitCap2`, or the intelligent-video or VA-event bit in `UnitCap`.
        /// </summary>
        public bool HasVACap
        {
            get
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        return !((camInfo.UnitCap2 & (uint)Enumerations.VNPE_UNIT_CAP2.VNPE_UCAP2_INTELLI_VIDEO_SRC) == 0)
                            || !((camInfo.UnitCap & (uint)Enumerations.VNPE_UNIT_FUNCTION_CAPABILITY.VNPE_UCAP_INTELLI_VIDEO_SRC) == 0)
                            || !((camInfo.UnitCap & (uint)Enumerations.VNPE_UNIT_FUNCTION_CAPABILITY.VNPE_UCAP_VAEVENT_SRC) == 0);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// A single bit in `UnitCap2` decides it; it is false for non-cameras and when `camInfo` is
        /// missing.
        /// </summary>
        public bool HasAudioCap
        {
            get
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        return !((camInfo.UnitCap2 & (uint)Enumerations.VNPE_UNIT_CAP2.VNPE_UCAP2_AUDIODETECTEVENT_SRC) == 0);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Camera-level encryption switch stored in `camInfo.RecEncryptOn`, separate from the media
        /// server flags held in `recInfo`; any value but "Off" stores 1.
        /// </summary>
        public string RecordingEncryptionOn
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        returnValue = camInfo.RecEncryptOn == 0 ? "Off" : "On";
                    }
                }
                return returnValue;
            }
            set
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        camInfo.RecEncryptOn = value == "Off" ? (uint)0 : (uint)1;
                        RaisePropertyChanged("RecordingEncryptionOn");
                    }
                }
            }
        }

        /// <summary>
        /// On/Off view of `EventRecOn`, with the same rule that anything but "Off" stores 1.
        /// </summary>
        public string EventRecordingProfile
        {
            get
            {
                string returnValue = string.Empty;
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        returnValue = camInfo.EventRecOn == 0 ? "Off" : "On";
                    }
                }
                return returnValue;
            }
            set
            {
                if (modelType == ModelType.CAMERA)
                {
                    if (camInfo != null)
                    {
                        camInfo.EventRecOn = value == "Off" ? (uint)0 : (uint)1;
                        RaisePropertyChanged("EventRecordingProfile");
                    }
                }
            }
        }

        /// <summary>
        /// Nonzero `UseSSL` reads as true; it applies only to media servers with `msSSLCfg`
        /// assigned, and otherwise writes are ignored.
        /// </summary>
        public bool UseSSL
        {
            get
            {
                if (msSSLCfg == null) return false;
                else if (modelType == ModelType.MEDIA_SERVER) return ((msSSLCfg.UseSSL == 0 ? false : true));
                else return false;
            }
            set
            {
                if (msSSLCfg != null)
                {
                    if (modelType == ModelType.MEDIA_SERVER)
                    {
                        msSSLCfg.UseSSL = value ? (uint)1 : (uint)0;
                        RaisePropertyChanged("UseSSL");
                    }
                }
            }
        }

    }
}
