/*
 * Holds the editable recording settings for one camera row. These are fixed option lists (frame
 * types, on/off, recording rates, retention days, pre- and post-event durations) plus a selection
 * index per setting. init fills the lists, and the pre-event list grows with the value passed to
 * the constructor. Each index setter stores the value, raises its change notification and then
 * calls setAudioRec on the MediaServerCameraSetupViewModel singleton with the property's name, so
 * the shared view model reacts to every selection. Setting IsRS00 swaps the retention list between
 * a 16-entry list and the default one.
 */
using System.Collections.ObjectModel;
using CommonLib;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.Model
{
    public class MultiMediaServerModel : ConfigurationManager.Infrastructure.ObservableObject
    {
        /// <summary>
        /// These become entries 0 and 1 of FrameTypes in that order, so a frame-type position of 0
        /// is "All Frames" and 1 is "Key Frames".
        /// </summary>
        public const string ALL_FRAMES = "All Frames";
        public const string KEY_FRAMES = "Key Frames";
        
        /// <summary>
        /// init sets this public field to CAMERA; it is a field, so changing it raises no
        /// notification.
        /// </summary>
        public MultiMediaServerModel.ModelType modelType;
        public DiskInfo diskInfo;
        public MsCamera camInfo;
        private RecordInfo recInfo;

        private ObservableCollection<string> lstRetensions;

        private ObservableCollection<string> frameTypes;
        private ObservableCollection<string> recordingFps;
        private ObservableCollection<string> preEventRecDuration;
        private ObservableCollection<string> postEventRecDuration;
        private ObservableCollection<string> edgeStorageBackup;

        private string parentName;
        private string name;
        private string expectedRetension;

        private ObservableCollection<string> onOff;

        /// <summary>
        /// Every selection index starts at -1, a position outside all the lists, so nothing counts
        /// as chosen until a setter or binding assigns one.
        /// </summary>
        private int edgeStorageBackupIndex = -1;
        private bool hasAudioCap;
        private bool hasVACap;

        private int vAPostIndex = -1;
        private int vAPreIndex = -1;
        private int audioPostIndex = -1;
        private int sensorPostIndex = -1;
        private int motionPostIndex = -1;
        private int audioPreIndex = -1;
        private int sensorPreIndex = -1;
        private int motionPreIndex = -1;
        private int videoLossIndex = -1;
        private int retensionIndex = -1;
        private int eventMjpegIndex = -1;
        private int normalMjpegIndex = -1;
        private int eventMpegIndex = -1;
        private int normalMpegIndex = -1;
        private int audioRecIndex = -1;
        private int recordingEncryptionIndex = -1;
        private int eventRecordingProfileIndex = -1;
        /// <summary>
        /// Changed through IsRS00, whose setter also rebuilds the retention list.
        /// </summary>
        private bool isRS00;


        public bool updatingDatagridItems = false;

        /// <summary>
        /// Passes a pre-event limit of 0, so PreEventRecDuration gets only its four base entries:
        /// Off, 5sec, 10sec and 15sec.
        /// </summary>
        public MultiMediaServerModel()
        {
            this.init(0);
            
        }

        /// <summary>
        /// preValue decides how many entries the pre-event list gets; the thresholds are in init.
        /// </summary>
        public MultiMediaServerModel(uint preValue)
        {
            this.init(preValue);
        }

        /// <summary>
        /// Builds every option list from scratch and assigns the fields directly, so no change
        /// notification is raised. Calling it again on a live object swaps the lists under any
        /// existing bindings without telling them.
        /// </summary>
        public void init(uint valueForPre)
        {
            modelType = ModelType.CAMERA;

            this.frameTypes = new ObservableCollection<string>();
            FrameTypes.Add(ALL_FRAMES);
            FrameTypes.Add(KEY_FRAMES);

            this.onOff = new ObservableCollection<string>();
            this.onOff.Add("On");
            this.onOff.Add("Off");

            // Ends with 8 entries: "1fps" and "3fps", then 5 to 30 in steps of 5. So position 2 is
            // "5fps" and position 7 is "30fps".
            this.recordingFps = new ObservableCollection<string>();
            this.recordingFps.Add("1fps");
            this.recordingFps.Add("3fps");
            for (int i = 5; i <= 30; i += 5)
            {
                this.recordingFps.Add(string.Format("{0}fps", i.ToString()));
            }

            // Position 0 is "∞" and position n (1 to 365) is the string of n, so a position equals
            // its day count; 366 entries in all.
            this.lstRetensions = new ObservableCollection<string>();
            this.lstRetensions.Add("∞");
            for (int i = 1; i <= 365; i++)
            {
                this.lstRetensions.Add(i.ToString());
            }

            // Holds the same two entries as onOff, but as a separate collection, so editing one
            // list leaves the other alone.
            this.edgeStorageBackup = new ObservableCollection<string>();
            this.edgeStorageBackup.Add("On");
            this.edgeStorageBackup.Add("Off");

            // The thresholds add up. valueForPre 0 gives 4 entries, 30 gives 7 (up to "30sec"), 60
            // gives 10 (up to "1min"), and 120 or more gives 11 (up to "2min"). A value in
            // between, such as 45, stops at the lower step with 7 entries.
            this.preEventRecDuration = new ObservableCollection<string>();
            this.preEventRecDuration.Add("Off");
            this.preEventRecDuration.Add("5sec");
            this.preEventRecDuration.Add("10sec");
            this.preEventRecDuration.Add("15sec");
            if (valueForPre >= 30)
            {
                this.preEventRecDuration.Add("20sec");
                this.preEventRecDuration.Add("25sec");
                this.preEventRecDuration.Add("30sec");
            }
            if (valueForPre >= 60)
            {
                this.preEventRecDuration.Add("40sec"); 
                this.preEventRecDuration.Add("50sec"); 
                this.preEventRecDuration.Add("1min");
            }
            if (valueForPre >= 120)
            {
                this.preEventRecDuration.Add("2min");
            }

            // Both capability flags start true on every instance; only their setters change them
            // afterwards.
            hasAudioCap = true;


            // Fixed at 10 entries from "Off" to "20min", independent of valueForPre. Equal
            // positions in the two duration lists can mean different times: position 3 is "15sec"
            // in the pre-event list but "20sec" here.
            this.postEventRecDuration = new ObservableCollection<string>();
            this.postEventRecDuration.Add("Off");
            this.postEventRecDuration.Add("5sec");
            this.postEventRecDuration.Add("10sec");
            this.postEventRecDuration.Add("20sec");
            this.postEventRecDuration.Add("30sec");
            this.postEventRecDuration.Add("1min");
            this.postEventRecDuration.Add("3min");
            this.postEventRecDuration.Add("5min");
            this.postEventRecDuration.Add("10min");
            this.postEventRecDuration.Add("20min");

            hasVACap = true;
        }

        /// <summary>
        /// Reads the singleton view model's dataGridSelectedItems on every get. This model keeps no
        /// list of its own, so every instance returns that same collection.
        /// </summary>
        public ObservableCollection<MediaServerModel> DataGridSelectedItems
        {
            get { return MediaServerCameraSetupViewModel.Instance.dataGridSelectedItems; }
        }

        public string ParentName
        {
            get
            {
                return parentName;
            }
            set
            {
                parentName = value;
                RaisePropertyChanged("ParentName");
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Index setters share one pattern: store, raise the notification, then call setAudioRec
        /// with the property's own name. The notification comes first, so the view model already
        /// sees the new value when called. There is no equality check, so reassigning the same
        /// index still notifies and calls the view model.
        /// </summary>
        public int EdgeStorageBackupIndex
        {
            get
            {
                return edgeStorageBackupIndex;
            }
            set
            {
                this.edgeStorageBackupIndex = value;
                RaisePropertyChanged("EdgeStorageBackupIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("EdgeStorageBackupIndex");
            }
        }

        public int VAPostIndex
        {
            get
            {
                return vAPostIndex;
            }
            set
            {
                this.vAPostIndex = value;
                RaisePropertyChanged("VAPostIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("VAPostIndex");
            }
        }

        public int VAPreIndex
        {
            get
            {
                return vAPreIndex;
            }
            set
            {
                this.vAPreIndex = value;
                RaisePropertyChanged("VAPreIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("VAPreIndex");
            }
        }

        public int AudioPostIndex
        {
            get
            {
                return audioPostIndex;
            }
            set
            {
                this.audioPostIndex = value;
                RaisePropertyChanged("AudioPostIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("AudioPostIndex");
            }
        }

        public int SensorPostIndex
        {
            get
            {
                return sensorPostIndex;
            }
            set
            {
                this.sensorPostIndex = value;
                RaisePropertyChanged("SensorPostIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("SensorPostIndex");
            }
        }

        public int MotionPostIndex
        {
            get
            {
                return motionPostIndex;
            }
            set
            {
                this.motionPostIndex = value;
                RaisePropertyChanged("MotionPostIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("MotionPostIndex");
            }
        }

        /// <summary>
        /// Unlike the index setters, the capability flags raise only their own notification and do
        /// not call setAudioRec.
        /// </summary>
        public bool HasVACap
        {
            get
            {
                return hasVACap;
            }
            set
            {
                this.hasVACap = value;
                RaisePropertyChanged("HasVACap");
            }
        }

        public bool HasAudioCap
        {
            get
            {
                return hasAudioCap;
            }
            set
            {
                this.hasAudioCap = value;
                RaisePropertyChanged("HasAudioCap");
            }
        }

        /// <summary>
        /// Replacing a list through these setters raises its notification, whereas init writes the
        /// fields directly and raises none.
        /// </summary>
        public ObservableCollection<string> PostEventRecDuration
        {
            get
            {
                return postEventRecDuration;
            }
            set
            {
                this.postEventRecDuration = value;
                RaisePropertyChanged("PostEventRecDuration");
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
                this.preEventRecDuration = value;
                RaisePropertyChanged("PreEventRecDuration");
            }
        }

        public int AudioPreIndex
        {
            get
            {
                return audioPreIndex;
            }
            set
            {
                this.audioPreIndex = value;
                RaisePropertyChanged("AudioPreIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("AudioPreIndex");
            }
        }

        public int SensorPreIndex
        {
            get
            {
                return sensorPreIndex;
            }
            set
            {
                this.sensorPreIndex = value;
                RaisePropertyChanged("SensorPreIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("SensorPreIndex");
            }
        }

        public int MotionPreIndex
        {
            get
            {
                return motionPreIndex;
            }
            set
            {
                this.motionPreIndex = value;
                RaisePropertyChanged("MotionPreIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("MotionPreIndex");
            }
        }

        public int VideoLossIndex
        {
            get
            {
                return videoLossIndex;
            }
            set
            {
                this.videoLossIndex = value;
                RaisePropertyChanged("VideoLossIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("VideoLossIndex");
            }
        }

        /// <summary>
        /// A plain text value that raises only its own notification; unlike RetensionIndex, it does
        /// not call setAudioRec.
        /// </summary>
        public string ExpectedRetension
        {
            get
            {
                return expectedRetension;
            }
            set
            {
                this.expectedRetension = value;
                RaisePropertyChanged("ExpectedRetension");
            }
        }
        public int RetensionIndex
        {
            get
            {
                return retensionIndex;
            }
            set
            {
                this.retensionIndex = value;
                RaisePropertyChanged("RetensionIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("RetensionIndex");
            }
        }

        public int EventMjpegIndex
        {
            get
            {
                return eventMjpegIndex;
            }
            set
            {
                this.eventMjpegIndex = value;
                RaisePropertyChanged("EventMjpegIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("EventMjpegIndex");
            }
        }
        public int NormalMjpegIndex
        {
            get
            {
                return normalMjpegIndex;
            }
            // The MJPEG and MPEG indexes come in event and normal pairs, and each is stored,
            // notified and reported to setAudioRec under its own name.
            set
            {
                this.normalMjpegIndex = value;
                RaisePropertyChanged("NormalMjpegIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("NormalMjpegIndex");
            }
        }

        public int EventMpegIndex
        {
            get
            {
                return eventMpegIndex;
            }
            set
            {
                this.eventMpegIndex = value;
                RaisePropertyChanged("EventMpegIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("EventMpegIndex");
            }
        }
        public int NormalMpegIndex
        {
            get
            {
                return normalMpegIndex;
            }
            set
            {
                this.normalMpegIndex = value;
                RaisePropertyChanged("NormalMpegIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("NormalMpegIndex");
            }
        }

        public int AudioRecIndex
        {
            get
            {
                return audioRecIndex;
            }
            set
            {
                this.audioRecIndex = value;
                RaisePropertyChanged("AudioRecIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("AudioRecIndex");
            }
        }

        public int RecordingEncryptionIndex
        {
            get
            {
                return recordingEncryptionIndex;
            }
            set
            {
                this.recordingEncryptionIndex = value;
                RaisePropertyChanged("RecordingEncryptionIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("RecordingEncryptionIndex");
            }
        }

        public int EventRecordingProfileIndex
        {
            get
            {
                return eventRecordingProfileIndex;
            }
            set
            {
                this.eventRecordingProfileIndex = value;
                RaisePropertyChanged("EventRecordingProfileIndex");
                MediaServerCameraSetupViewModel.Instance.setAudioRec("EventRecordingProfileIndex");
            }
        }

        /// <summary>
        /// The getter hands out the live collection. IsRS00 replaces it with a new collection
        /// rather than editing it in place, so code holding the old reference keeps the old
        /// entries.
        /// </summary>
        public ObservableCollection<string> LstRetensions 
        {
            get { return lstRetensions; }
            set 
            {
                this.lstRetensions = value;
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
                this.onOff = value;
                RaisePropertyChanged("OnOff");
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
                this.recordingFps = value;
                RaisePropertyChanged("RecordingFps");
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
                this.frameTypes = value;
                RaisePropertyChanged("FrameTypes");
            }
        }

        /// <summary>
        /// Setting true replaces the retention list with "1" to "16": 16 entries with no "∞", so
        /// position n means n+1 days. False rebuilds the default "∞" plus 1 to 365. A new
        /// collection is built on every set, even when the value is unchanged. Only LstRetensions
        /// is notified, not IsRS00. RetensionIndex is left as it is, so position 3 reads "3" in the
        /// default list but "4" in the short one.
        /// </summary>
        public bool IsRS00 
        {
            get { return isRS00; }
            set 
            {
                this.isRS00 = value;
                if (isRS00)
                {
                    this.lstRetensions = new ObservableCollection<string>();
                    for (int i = 1; i <= 16; i++)
                    {
                        this.lstRetensions.Add(i.ToString());
                    }
                }
                else
                {
                    this.lstRetensions = new ObservableCollection<string>();
                    this.lstRetensions.Add("∞");
                    for (int i = 1; i <= 365; i++)
                    {
                        this.lstRetensions.Add(i.ToString());
                    }
                }

                RaisePropertyChanged("LstRetensions");
            }
        }

        /// <summary>
        /// Kind of node the model stands for; init always picks CAMERA.
        /// </summary>
        public enum ModelType
        {
            MEDIA_SERVER,
            DISK,
            CAMERA
        }

      
    }
}
