/*
 * Drives the recording settings of media-server cameras: a tree of recorders and cameras, a grid
 * with one row per camera of the selected recorder, and one editor model that writes a chosen
 * option to every selected row. StartService registers message handlers and asks for media server
 * info. The first unit list fills the tree, and RecordInfo values from the repository or from
 * events are stored in each recorder node's Tag. A selection change empties the grid and requests
 * camera info for the owning recorder, and OnGetMediaServerCameraList then builds rows that share
 * one set of option lists. Selecting rows loads the editor through
 * InitSelectedMultiMediaServerCamera and getExactIndex, setAudioRec pushes edited indexes back,
 * and ApplyCommand sends the rows' camInfo, with OnResponse ending the loading state and possibly
 * resending.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows.Input;
using System.Collections;
using System.Windows;

using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;
using CommonLib;
using Microsoft.Practices.Unity;
using ConfigurationManager.Interface;
using System.Windows.Threading;
using CommonLib.Generic;
using CommonLib.Channels;
using CommonLib.ViewModels;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Works on one selected tree unit at a time. A recorder shows a row per child camera, a camera
    /// shows only its own row, and the RecordInfo stored in each recorder's Tag decides how long
    /// the pre-event duration list grows.
    /// </summary>
    public class MediaServerCameraSetupViewModel : ConfigViewModel
    {
        /// <summary>
        /// Resolved from the application container in the constructor. configMan sends requests,
        /// messenger carries the named messages handled below, and dialog shows the performance
        /// popup in OnResponse.
        /// </summary>
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;

        /// <summary>
        /// Dispatcher of the thread that ran the constructor, captured once.
        /// </summary>
        private Dispatcher mainThreadDispatcher;

        /// <summary>
        /// Rows bound to the grid; replaced with a new empty collection on each selection change
        /// and refilled by OnGetMediaServerCameraList.
        /// </summary>
        private ObservableCollection<MediaServerModel> mediaServerCameras; //Recorder's camera lists
        /// <summary>
        /// Pre-event duration choices. The field is null until the first camera list or matching
        /// record-info event arrives. It is then rebuilt as a fresh collection each time, so rows
        /// made earlier keep the list instance they were given.
        /// </summary>
        private ObservableCollection<string> preEventRecDuration;
        /// <summary>
        /// Tree of media servers and their cameras; its SelectedItem decides which recorder's
        /// cameras are loaded and whether RS00 rules apply.
        /// </summary>
        private MediaServerCameraViewModel mediaServerCameraViewModel;

        /// <summary>
        /// Shared instance returned by Instance, created on first read.
        /// </summary>
        private static MediaServerCameraSetupViewModel instance;

        /// <summary>
        /// Second set of rows, built only while it is empty: on the first camera-list reply after
        /// StartService or after a selection change. OnResponse resends the camInfo held here.
        /// </summary>
        private ObservableCollection<MediaServerModel> tempMediaServerCameras;
        /// <summary>
        /// Rows currently selected in the grid, refilled in place by the DataGridSelectedItems
        /// setter so this instance never changes; setAudioRec writes to these rows.
        /// </summary>
        public ObservableCollection<MediaServerModel> dataGridSelectedItems;
        
        /// <summary>
        /// Editor model whose index properties mirror the selected rows. It stays the same instance
        /// for zero or one selected row and is replaced when several rows are selected or the
        /// language changes.
        /// </summary>
        private MultiMediaServerModel selectedMultiMediaServerCamera;
        
        /// <summary>
        /// True between sending a forced set request and the next RES_CODE reply; OnResponse uses
        /// it to turn the loading indicator off once.
        /// </summary>
        private bool isLoading;

        /// <summary>
        /// Creates the instance on the first read and returns the same object on every later read.
        /// </summary>
        public static MediaServerCameraSetupViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new MediaServerCameraSetupViewModel();

                return instance;
            }
        }

        /// <summary>
        /// Resolves services and creates empty collections. No handler is registered and no request
        /// is sent until StartService runs.
        /// </summary>
        public MediaServerCameraSetupViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();

            mediaServerCameraViewModel = new MediaServerCameraViewModel();

            // Single selection in the tree, so SelectedItem is the one unit whose cameras the grid
            // shows.
            mediaServerCameraViewModel.IsMultiSelectTree = false;
            tempMediaServerCameras = new ObservableCollection<MediaServerModel>();
            mediaServerCameras = new ObservableCollection<MediaServerModel>();

            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            dataGridSelectedItems = new ObservableCollection<MediaServerModel>();

            selectedMultiMediaServerCamera = new MultiMediaServerModel();

            isLoading = false;
        }

        /// <summary>
        /// Registers every handler, resets the snapshot rows, then asks configMan for media server
        /// info with an empty unit list; StopService removes these registrations again.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("SelectedUnitChanged", OnSelectedUnitChanged);
            // The payload is cast with as, so a payload that is not an ObjectList reaches the
            // handler as null and is ignored there.
            messenger.Messenger.Register<Message>("GetMediaServerCameraList",
                                                 (e) => OnGetMediaServerCameraList(e.Payload as ObjectList));
            messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            messenger.Messenger.Register<Message>("GetMediaServerInfoFromRepository", OnGetMediaServerInfoFromRepository);
            messenger.Messenger.Register<Message>("EventMediaServerRecordInfo", OnEventMediaServerRecordInfo);
            messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);
            messenger.Messenger.Register<Message>("OnResponse", OnResponse);
            // Empties the snapshot so the first camera list after starting refills it.
            tempMediaServerCameras = new ObservableCollection<MediaServerModel>();
            configMan.RequestCall(REQ_TYPE.CONFIG, SUB_REQ_TYPE.CONFIG_MEDIASERVER_INFO, new List<BaseObj>());
        }

        public override void StopService()
        {
            // Drops this object's registrations; StartService must run again before any of the
            // messages above are handled.
            messenger.Messenger.DeRegister(this);
        }

        /// <summary>
        /// Always reports no pending changes, whatever rows were edited.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }

        public MediaServerCameraViewModel MediaServerCameraViewModel
        {
            get { return mediaServerCameraViewModel; }
            set
            {
                mediaServerCameraViewModel = value;
                RaisePropertyChanged("MediaServerCameraViewModel");
            }
        }

        /// <summary>
        /// The setter raises the change notice so a replaced collection rebinds the grid;
        /// OnSelectedUnitChanged relies on this when it assigns a new empty collection.
        /// </summary>
        public ObservableCollection<MediaServerModel> MediaServerCameras
        {
            get { return mediaServerCameras; }
            set
            {
                mediaServerCameras = value;
                RaisePropertyChanged("MediaServerCameras");
            }
        }

        /// <summary>
        /// Typed as object so the grid's selected-items list can be bound directly. The setter
        /// copies every item into dataGridSelectedItems and reloads the editor model from them.
        /// </summary>
        public Object DataGridSelectedItems
        {
            get { return dataGridSelectedItems; }
            set
            {
                // Every item must be a MediaServerModel, or the foreach throws
                // InvalidCastException. A null value throws in the foreach after the list has
                // already been cleared.
                var items = (IList)value;
                dataGridSelectedItems.Clear();
                foreach (MediaServerModel model in items)
                    dataGridSelectedItems.Add(model);

                // Runs after the copy so InitSelectedMultiMediaServerCamera sees the new selection
                // count.
                InitSelectedMultiMediaServerCamera();
                RaisePropertyChanged("DataGridSelectedItems");
            }
        }

        public MultiMediaServerModel SelectedMultiMediaServerCamera
        {
            get { return selectedMultiMediaServerCamera; }
            set
            {
                selectedMultiMediaServerCamera = value;
                RaisePropertyChanged("SelectedMultiMediaServerCamera");
            }
        }

        /// <summary>
        /// Asks the license handler on every read, so a change in activation shows up the next time
        /// the binding reads the property.
        /// </summary>
        public bool IsRecordingEncryption => (LicenseHandler.CheckActivation(LICENSE_CAP.ENCRYPTION));

        /// <summary>
        /// True when the selected tree unit is a recorder whose name contains "RS00", or a camera
        /// whose parent's name does. The match is case-sensitive, so "Site-RS00" counts and
        /// "site-rs00" does not. RS00 units get the 1–16 retention list without "∞".
        /// </summary>
        public bool ISSelectedUnitIsRS00
        {
            get
            {
                if (mediaServerCameraViewModel.SelectedItem != null)
                {
                    if ((mediaServerCameraViewModel.SelectedItem.UnitType == typeof(Recorder)) &&
                        mediaServerCameraViewModel.SelectedItem.Name.Contains("RS00"))
                    {
                        return true;
                    }
                    else if (mediaServerCameraViewModel.SelectedItem.UnitType == typeof(Camera) &&
                        ((UnitModel)mediaServerCameraViewModel.SelectedItem.Parent).Name.Contains("RS00"))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Loads the editor model from the grid selection. With one row, each string setting is
        /// turned into a list position by getExactIndex. With several rows, a fresh model starts
        /// with no values copied and with updatingDatagridItems set; setAudioRec clears that flag
        /// after writing the last row.
        /// </summary>
        public void InitSelectedMultiMediaServerCamera()
        {
            // With no rows only the name is blanked; the index fields keep whatever the previous
            // selection left.
            if( dataGridSelectedItems.Count() == 0)
            {
                selectedMultiMediaServerCamera.Name = "";
            }
            else if( dataGridSelectedItems.Count() == 1)
            {
                // Fills the existing model field by field rather than replacing it, so the option
                // lists set on it in OnGetMediaServerCameraList stay in place.
                selectedMultiMediaServerCamera.Name = dataGridSelectedItems[0].Name;
                selectedMultiMediaServerCamera.AudioRecIndex = getExactIndex("AudioRecording", dataGridSelectedItems[0].AudioRecording);
                selectedMultiMediaServerCamera.NormalMpegIndex = getExactIndex("NormalMPEG", dataGridSelectedItems[0].NormalMPEG);
                selectedMultiMediaServerCamera.EventMpegIndex = getExactIndex("EventMPEG", dataGridSelectedItems[0].EventMPEG);
                selectedMultiMediaServerCamera.NormalMjpegIndex = getExactIndex("NormalMJPEG", dataGridSelectedItems[0].NormalMJPEG);
                selectedMultiMediaServerCamera.EventMjpegIndex = getExactIndex("EventMJPEG", dataGridSelectedItems[0].EventMJPEG);
                // Expected retention is copied as it stands; it is not one of the list-backed
                // choices.
                selectedMultiMediaServerCamera.ExpectedRetension = dataGridSelectedItems[0].ExpectedRetension;
                selectedMultiMediaServerCamera.RetensionIndex = getExactIndex("Retension", dataGridSelectedItems[0].Retension);

                selectedMultiMediaServerCamera.VideoLossIndex = getExactIndex("VideoLossPre", dataGridSelectedItems[0].VideoLossPre);
                selectedMultiMediaServerCamera.MotionPreIndex = getExactIndex("MotionPre", dataGridSelectedItems[0].MotionPre);
                selectedMultiMediaServerCamera.SensorPreIndex = getExactIndex("SensorPre", dataGridSelectedItems[0].SensorPre);
                selectedMultiMediaServerCamera.AudioPreIndex = getExactIndex("AudioPre", dataGridSelectedItems[0].AudioPre);
                // Capability flags come straight from the row, but setAudioRec checks each row's
                // own flags, not these, when it skips cameras.
                selectedMultiMediaServerCamera.HasAudioCap = dataGridSelectedItems[0].HasAudioCap;
                            
                selectedMultiMediaServerCamera.MotionPostIndex = getExactIndex("MotionPost", dataGridSelectedItems[0].MotionPost);
                selectedMultiMediaServerCamera.SensorPostIndex = getExactIndex("SensorPost", dataGridSelectedItems[0].SensorPost);
                selectedMultiMediaServerCamera.AudioPostIndex = getExactIndex("AudioPost", dataGridSelectedItems[0].AudioPost);
                selectedMultiMediaServerCamera.HasVACap = dataGridSelectedItems[0].HasVACap;
                
                selectedMultiMediaServerCamera.VAPreIndex = getExactIndex("VAPre", dataGridSelectedItems[0].VAPre);
                selectedMultiMediaServerCamera.VAPostIndex = getExactIndex("VAPost", dataGridSelectedItems[0].VAPost);
                selectedMultiMediaServerCamera.EdgeStorageBackupIndex = getExactIndex("EdgeStorageBackup", dataGridSelectedItems[0].EdgeStorageBackup);
                selectedMultiMediaServerCamera.RecordingEncryptionIndex = getExactIndex("RecordingEncryptionOn", dataGridSelectedItems[0].RecordingEncryptionOn);
                selectedMultiMediaServerCamera.EventRecordingProfileIndex = getExactIndex("EventRecordingProfile", dataGridSelectedItems[0].EventRecordingProfile);

            }
            else if (dataGridSelectedItems.Count() > 1)
            {
                // This case is reached only with a recorder selected, because a selected camera
                // yields at most one row. MaxPreRec from the recorder's RecordInfo Tag is passed
                // to the new model's constructor. It stays 0 while the Tag has not arrived.
                UnitModel selectedUnit = mediaServerCameraViewModel.SelectedItem;
                uint maxPreRec = 0;
                if (selectedUnit != null)
                {
                    if (selectedUnit.UnitType == typeof(Recorder) && selectedUnit.Tag != null)
                    {
                        maxPreRec = ((RecordInfo)selectedUnit.Tag).MaxPreRec;
                    }
                }
                
                // Assigned through the property so bindings see the new model. The option lists
                // set on the old model by OnGetMediaServerCameraList are not carried over to it.
                SelectedMultiMediaServerCamera = new MultiMediaServerModel(maxPreRec);
                SelectedMultiMediaServerCamera.IsRS00 = ISSelectedUnitIsRS00;
                // Marks the model as fed by several rows; setAudioRec clears the flag after
                // writing the last selected row.
                SelectedMultiMediaServerCamera.updatingDatagridItems = true;
            }
        }

        /// <summary>
        /// Turns a row's displayed string into its position in the matching option list of a
        /// throwaway MultiMediaServerModel(120); title names the source field, not the index
        /// property. setAudioRec later applies that position to each row's own list, so both lists
        /// must hold the same strings in the same order. An unknown title, or a string not in the
        /// list, returns -1.
        /// </summary>
        public int getExactIndex(string title, string item)
        {
            int index = -1;
            var multiMediaServerTemp = new MultiMediaServerModel(120);
            // Side effect: refreshes IsRS00 on the shared model on every call, before any lookup.
            SelectedMultiMediaServerCamera.IsRS00 = ISSelectedUnitIsRS00;

            switch (title)
            {
                case "AudioRecording":
                    index = multiMediaServerTemp.OnOff.IndexOf(item);
                    break;
                case "NormalMPEG":
                    index = multiMediaServerTemp.FrameTypes.IndexOf(item);
                    break;
                case "EventMPEG":
                    index = multiMediaServerTemp.FrameTypes.IndexOf(item);
                    break;
                case "NormalMJPEG":
                    index = multiMediaServerTemp.RecordingFps.IndexOf(item);
                    break;
                case "EventMJPEG":
                    index = multiMediaServerTemp.RecordingFps.IndexOf(item);
                    break;
                // For RS00 units the found position is lowered by one. The RS00 row list built in
                // OnGetMediaServerCameraList starts at "1" with no leading "∞". A missing value
                // then gives -2 rather than -1.
                case "Retension":
                    if (ISSelectedUnitIsRS00)
                        index = multiMediaServerTemp.LstRetensions.IndexOf(item) - 1;
                    else
                        index = multiMediaServerTemp.LstRetensions.IndexOf(item);
                    break;
                // All four pre-event sources look up the same list, and the three post-event
                // sources share another, so equal strings map to equal indexes.
                case "VideoLossPre":
                    index = multiMediaServerTemp.PreEventRecDuration.IndexOf(item);
                    break;
                case "MotionPre":
                    index = multiMediaServerTemp.PreEventRecDuration.IndexOf(item);
                    break;
                case "SensorPre":
                    index = multiMediaServerTemp.PreEventRecDuration.IndexOf(item);
                    break;
                case "AudioPre":
                    index = multiMediaServerTemp.PreEventRecDuration.IndexOf(item);
                    break;
                case "MotionPost":
                    index = multiMediaServerTemp.PostEventRecDuration.IndexOf(item);
                    break;
                case "SensorPost":
                    index = multiMediaServerTemp.PostEventRecDuration.IndexOf(item);
                    break;
                case "AudioPost":
                    index = multiMediaServerTemp.PostEventRecDuration.IndexOf(item);
                    break;
                case "VAPre":
                    index = multiMediaServerTemp.PreEventRecDuration.IndexOf(item);
                    break;
                case "VAPost":
                    index = multiMediaServerTemp.PostEventRecDuration.IndexOf(item);
                    break;
                // The last three settings are On/Off choices looked up in OnOff, as AudioRecording
                // is.
                case "EdgeStorageBackup":
                    index = multiMediaServerTemp.OnOff.IndexOf(item);
                    break;
                case "RecordingEncryptionOn":
                    index = multiMediaServerTemp.OnOff.IndexOf(item);
                    break;
                case "EventRecordingProfile":
                    index = multiMediaServerTemp.OnOff.IndexOf(item);
                    break;
      
            }

            return index;
        }

        /// <summary>
        /// Pushes one editor index to every selected row. title names the index property that
        /// changed, and the row field gets the string at that position in the row's own option
        /// list. For example, with three rows selected and MotionPreIndex at 2, each row's
        /// MotionPre becomes element 2 of its PreEventRecDuration. A title that matches no branch
        /// leaves all rows unchanged.
        /// </summary>
        public void setAudioRec(string title)
        {
            // Every index is read once before the loop, so all rows get the value the editor held
            // when the call began.
            int selectedIndex_AudioRecIndex = selectedMultiMediaServerCamera.AudioRecIndex;
            int selectedIndex_NormalMpeg = selectedMultiMediaServerCamera.NormalMpegIndex;
            int selectedIndex_EventMpeg = selectedMultiMediaServerCamera.EventMpegIndex;
            int selectedIndex_NormalMjpeg = selectedMultiMediaServerCamera.NormalMjpegIndex;
            int selectedIndex_EventMjpeg = selectedMultiMediaServerCamera.EventMjpegIndex;
            int selectedIndex_Retension = selectedMultiMediaServerCamera.RetensionIndex;
            int selectedIndex_VideoLossIndex = selectedMultiMediaServerCamera.VideoLossIndex;
            int selectedIndex_MotionPreIndex = selectedMultiMediaServerCamera.MotionPreIndex;
            int selectedIndex_SensorPreIndex = selectedMultiMediaServerCamera.SensorPreIndex;
            int selectedIndex_AudioPreIndex = selectedMultiMediaServerCamera.AudioPreIndex;
            int selectedIndex_MotionPostIndex = selectedMultiMediaServerCamera.MotionPostIndex;
            int selectedIndex_SensorPostIndex = selectedMultiMediaServerCamera.SensorPostIndex;
            int selectedIndex_AudioPostIndex = selectedMultiMediaServerCamera.AudioPostIndex;

            int selectedIndex_VAPre = selectedMultiMediaServerCamera.VAPreIndex;
            int selectedIndex_VAPost = selectedMultiMediaServerCamera.VAPostIndex;
            int selectedIndex_EdgeStorageBackup = selectedMultiMediaServerCamera.EdgeStorageBackupIndex;
            int selectedIndex_RecordingEncryption = selectedMultiMediaServerCamera.RecordingEncryptionIndex;
            int selectedIndex_EventRecordingProfile= selectedMultiMediaServerCamera.EventRecordingProfileIndex;

            // ElementAt throws ArgumentOutOfRangeException for -1 or for a position past the row's
            // list. That stops the loop part way, with earlier rows already changed.
            for (int i = 0; i < dataGridSelectedItems.Count(); i++)
            {
                if( title == "AudioRecIndex")
                {
                    dataGridSelectedItems[i].AudioRecording = dataGridSelectedItems[i].OnOff.ElementAt(selectedIndex_AudioRecIndex);

                    // On the last row, if the model was set up for several rows, the flag is
                    // cleared first and the captured index is then written back to the model. That
                    // way the write-back happens with updatingDatagridItems already false.
                    if( i == dataGridSelectedItems.Count -1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                    {
                        selectedMultiMediaServerCamera.updatingDatagridItems = false;
                        selectedMultiMediaServerCamera.AudioRecIndex = selectedIndex_AudioRecIndex;
                    }
                    
                }
                else if (title == "NormalMpegIndex")
                {
                    dataGridSelectedItems[i].NormalMPEG = dataGridSelectedItems[i].FrameTypes.ElementAt(selectedIndex_NormalMpeg);

                    if (i == dataGridSelectedItems.Count - 1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                    {
                        selectedMultiMediaServerCamera.updatingDatagridItems = false;
                        selectedMultiMediaServerCamera.NormalMpegIndex = selectedIndex_NormalMpeg;
                
                    }


                }
                else if (title == "EventMpegIndex")
                {
                    dataGridSelectedItems[i].EventMPEG = dataGridSelectedItems[i].FrameTypes.ElementAt(selectedIndex_EventMpeg);

                    if (i == dataGridSelectedItems.Count - 1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                    {
                        selectedMultiMediaServerCamera.updatingDatagridItems = false;
                        selectedMultiMediaServerCamera.EventMpegIndex = selectedIndex_EventMpeg;
                     
                    }

                }
                else if (title == "NormalMjpegIndex")
                {
                    dataGridSelectedItems[i].NormalMJPEG = dataGridSelectedItems[i].RecordingFps.ElementAt(selectedIndex_NormalMjpeg);
                    if (i == dataGridSelectedItems.Count - 1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                    {
                        selectedMultiMediaServerCamera.updatingDatagridItems = false;
                        selectedMultiMediaServerCamera.NormalMjpegIndex = selectedIndex_NormalMjpeg;
                      
                    }
                }
                else if (title == "EventMjpegIndex")
                {
                    dataGridSelectedItems[i].EventMJPEG = dataGridSelectedItems[i].RecordingFps.ElementAt(selectedIndex_EventMjpeg);
                    if (i == dataGridSelectedItems.Count - 1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                    {
                        selectedMultiMediaServerCamera.updatingDatagridItems = false;
                        selectedMultiMediaServerCamera.EventMjpegIndex = selectedIndex_EventMjpeg;
       
                    }

                }
                else if (title == "RetensionIndex")
                {
                    dataGridSelectedItems[i].Retension = dataGridSelectedItems[i].LstRetensions.ElementAt(selectedIndex_Retension);
      
                    if (i == dataGridSelectedItems.Count - 1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                    {
                        selectedMultiMediaServerCamera.updatingDatagridItems = false;
                        selectedMultiMediaServerCamera.RetensionIndex = selectedIndex_Retension;
        
                    }
                }
                else if (title == "VideoLossIndex")
                {

              
                    dataGridSelectedItems[i].VideoLossPre = dataGridSelectedItems[i].PreEventRecDuration.ElementAt(selectedIndex_VideoLossIndex);
                    if (i == dataGridSelectedItems.Count - 1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                    {
                        selectedMultiMediaServerCamera.updatingDatagridItems = false;
                        selectedMultiMediaServerCamera.VideoLossIndex = selectedIndex_VideoLossIndex;
    
                    }
                }
                else if (title == "MotionPreIndex")
                {
                    
                    dataGridSelectedItems[i].MotionPre = dataGridSelectedItems[i].PreEventRecDuration.ElementAt(selectedIndex_MotionPreIndex);
                    if (i == dataGridSelectedItems.Count - 1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                    {
                        selectedMultiMediaServerCamera.updatingDatagridItems = false;
                        selectedMultiMediaServerCamera.MotionPreIndex = selectedIndex_MotionPreIndex;
         
                    }
                }
                else if (title == "SensorPreIndex")
                {
                   
                    dataGridSelectedItems[i].SensorPre = dataGridSelectedItems[i].PreEventRecDuration.ElementAt(selectedIndex_SensorPreIndex);
                    if (i == dataGridSelectedItems.Count - 1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                    {
                        selectedMultiMediaServerCamera.updatingDatagridItems = false;
                        selectedMultiMediaServerCamera.SensorPreIndex = selectedIndex_SensorPreIndex;
           
                    }
                }
                else if (title == "AudioPreIndex")
                {
                    // Rows without audio capability are skipped. If the last selected row is one
                    // of them, updatingDatagridItems stays set and no write-back happens.
                    if (dataGridSelectedItems[i].HasAudioCap)
                    {
                        dataGridSelectedItems[i].AudioPre = dataGridSelectedItems[i].PreEventRecDuration.ElementAt(selectedIndex_AudioPreIndex);
                        if (i == dataGridSelectedItems.Count - 1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            selectedMultiMediaServerCamera.updatingDatagridItems = false;
                            selectedMultiMediaServerCamera.AudioPreIndex = selectedIndex_AudioPreIndex;

                        }
                    }
                }
                else if (title == "MotionPostIndex")
                {
             
                    dataGridSelectedItems[i].MotionPost = dataGridSelectedItems[i].PostEventRecDuration.ElementAt(selectedIndex_MotionPostIndex);

                    if (i == dataGridSelectedItems.Count - 1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                    {
                        selectedMultiMediaServerCamera.updatingDatagridItems = false;
                        selectedMultiMediaServerCamera.MotionPostIndex = selectedIndex_MotionPostIndex;

                    }
                }
                else if (title == "SensorPostIndex")
                {
                 
                    dataGridSelectedItems[i].SensorPost = dataGridSelectedItems[i].PostEventRecDuration.ElementAt(selectedIndex_SensorPostIndex);

                    if (i == dataGridSelectedItems.Count - 1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                    {
                        selectedMultiMediaServerCamera.updatingDatagridItems = false;
                        selectedMultiMediaServerCamera.SensorPostIndex = selectedIndex_SensorPostIndex;

                    }
                }
                else if (title == "AudioPostIndex")
                {

                    if (dataGridSelectedItems[i].HasAudioCap)
                    {
                        dataGridSelectedItems[i].AudioPost = dataGridSelectedItems[i].PostEventRecDuration.ElementAt(selectedIndex_AudioPostIndex);
                        if (i == dataGridSelectedItems.Count - 1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            selectedMultiMediaServerCamera.updatingDatagridItems = false;
                            selectedMultiMediaServerCamera.AudioPostIndex = selectedIndex_AudioPostIndex;
  

                        }
                    }
                }
                else if (title == "VAPreIndex")
                {
                    // The two video-analytics settings skip rows lacking HasVACap, with the same
                    // last-row rule as the audio settings.
                    if (dataGridSelectedItems[i].HasVACap)
                    {
                        dataGridSelectedItems[i].VAPre = dataGridSelectedItems[i].PreEventRecDuration.ElementAt(selectedIndex_VAPre);
                        if (i == dataGridSelectedItems.Count - 1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            selectedMultiMediaServerCamera.updatingDatagridItems = false;
                            selectedMultiMediaServerCamera.VAPreIndex = selectedIndex_VAPre;

                        }
                    }
                }
                else if (title == "VAPostIndex")
                {
                    if (dataGridSelectedItems[i].HasVACap)
                    {
                        dataGridSelectedItems[i].VAPost = dataGridSelectedItems[i].PostEventRecDuration.ElementAt(selectedIndex_VAPost);
                        if (i == dataGridSelectedItems.Count() - 1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            selectedMultiMediaServerCamera.updatingDatagridItems = false;
                            selectedMultiMediaServerCamera.VAPostIndex = selectedIndex_VAPost;

                        }
                    }
                }
                else if (title == "EdgeStorageBackupIndex")
                {
                    // On/Off settings take their string from the row's OnOff list at the captured
                    // position.
                    dataGridSelectedItems[i].EdgeStorageBackup = dataGridSelectedItems[i].OnOff.ElementAt(selectedIndex_EdgeStorageBackup);
                    if (i == dataGridSelectedItems.Count() - 1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                    {
                        selectedMultiMediaServerCamera.updatingDatagridItems = false;
                        selectedMultiMediaServerCamera.EdgeStorageBackupIndex = selectedIndex_EdgeStorageBackup;


                    }
                }
                else if (title == "RecordingEncryptionIndex")
                {
                    dataGridSelectedItems[i].RecordingEncryptionOn = dataGridSelectedItems[i].OnOff.ElementAt(selectedIndex_RecordingEncryption);
                    if (i == dataGridSelectedItems.Count() - 1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                    {
                        selectedMultiMediaServerCamera.updatingDatagridItems = false;
                        selectedMultiMediaServerCamera.RecordingEncryptionIndex = selectedIndex_RecordingEncryption;


                    }
                }
                else if (title == "EventRecordingProfileIndex")
                {
                    dataGridSelectedItems[i].EventRecordingProfile = dataGridSelectedItems[i].OnOff.ElementAt(selectedIndex_EventRecordingProfile);
                    if (i == dataGridSelectedItems.Count() - 1 && selectedMultiMediaServerCamera.updatingDatagridItems)
                    {
                        selectedMultiMediaServerCamera.updatingDatagridItems = false;
                        selectedMultiMediaServerCamera.EventRecordingProfileIndex = selectedIndex_EventRecordingProfile;

                    }
                }
            }



        }
        /// <summary>
        /// Handles a request's result code. Any RES_CODE ends the loading state started by
        /// ApplyExecute or by this method's own resend. NOT_ENOUGH_RECORDING_PERFORMANCE shows a
        /// two-button popup and resends the camera settings when the dialog returns false.
        /// </summary>
        private void OnResponse(Message message)
        {
            if (message.Payload != null)
            {
                // Payloads of any other type, including boxed values of other enums, are ignored
                // before the loading state is touched.
                if (message.Payload.GetType() != typeof(RES_CODE))
                    return;

                var res = (RES_CODE)message.Payload;

                // Clears the flag before calling DoLoading(false), so a later reply does not turn
                // the indicator off a second time.
                if (isLoading)
                {
                    isLoading = false;
                    messenger.DoLoading(false);
                }


                if (res == RES_CODE.NOT_ENOUGH_RECORDING_PERFORMANCE)
                {
                    var popup = new TwoBtnMessageViewModel();
                    popup.Message = Language.GetInstance().GetText("IDS_CMS_ARB_RECORDING_PERFORMANCE_POPUP");
                    popup.MessageType = IMAGE_TYPE.INFO_ICON;
                    // The nullable dialog result is read through Value, so a null result throws
                    // InvalidOperationException.
                    var result = dialog.ShowDialog(this, popup).Value;
                    var cameraSettings = new ObjectList();
                    // The resend takes camInfo from tempMediaServerCameras, which were filled
                    // through Copy() when the rows were first loaded. ApplyExecute uses
                    // MediaServerCameras instead. Rows without camInfo are left out.
                    cameraSettings.MsCamera = tempMediaServerCameras.Where(e => e.camInfo != null).Select(e => e.camInfo).ToArray();
                    if(result == false )
                    {
                        // Same forced set request as ApplyExecute; loading turns on again and the
                        // next RES_CODE turns it off.
                        configMan.RequestCall(REQ_TYPE.CONFIG_SET, SUB_REQ_TYPE.CONFIG_MEDIASERVER_INFO_FORCE, cameraSettings);
                        isLoading = true;
                        messenger.DoLoading(isLoading);
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the editor model with its default constructor and replays the current selection
        /// as a SelectedUnitChanged message. That clears the grid and requests camera info again,
        /// so rows are rebuilt after a language switch.
        /// </summary>
        private void OnChangeLanguage(Message message)
        {
            Language l = Language.GetInstance();
            SelectedMultiMediaServerCamera = new MultiMediaServerModel();
            SelectedMultiMediaServerCamera.IsRS00 = ISSelectedUnitIsRS00;
            var selectedUnitMessage = new Message("SelectedUnitChanged");
            selectedUnitMessage.Payload = mediaServerCameraViewModel.SelectedItem;
            OnSelectedUnitChanged(selectedUnitMessage);
        }




        /// <summary>
        /// Handles only the first unit list. It fills the tree, asks recorders for media server
        /// info when the tree holds at least one media server, then unregisters itself. A null or
        /// empty MediaServers skips the request.
        /// </summary>
        private void OnGetUnitList(Message message)
        {
            var units = message.Payload as List<BaseObj>;

            mediaServerCameraViewModel.SetMediaServerModels(units);

            var backedUpList = ObjectExtensions.Copy(units);


            if (mediaServerCameraViewModel.MediaServers != null)
            {
                if (mediaServerCameraViewModel.MediaServers.Count > 0)
                {
                    configMan.RequestCall(REQ_TYPE.CONFIG, SUB_REQ_TYPE.CONFIG_MEDIASERVER_INFO_FROM_RECORDER, new object());
                }
            }
            // A new delegate for the same method on the same object compares equal to the one
            // registered in StartService, so the two can be matched by equality.
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }

        /// <summary>
        /// Stores the first RecordInfo of each entry on the media server node whose UID equals the
        /// entry's DbGuid; nodes with no match keep their old Tag.
        /// InitSelectedMultiMediaServerCamera and OnGetMediaServerCameraList later read that Tag as
        /// a RecordInfo for MaxPreRec.
        /// </summary>
        private void OnGetMediaServerInfoFromRepository(Message message)
        {
            var objectList = message.Payload as List<ObjectList>;

            if (objectList != null)
            {
                foreach (var obj in objectList)
                {
                    if (obj.RecordInfo.Length > 0)
                    {
                        // DbGuid goes through ToString and Guid.Parse, so a value that is not a
                        // GUID string throws FormatException.
                        var unit = (UnitModel)mediaServerCameraViewModel.MediaServers.FirstOrDefault(u => ((UnitModel)u).UID == Guid.Parse(obj.DbGuid.ToString()));
                        if (unit != null)
                        {
                            unit.Tag = obj.RecordInfo[0];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps recorders (exact type) and cameras (any Camera, subclasses included) and renames
        /// the matching tree node and grid row by UUID. With the use-device-name option on, Name2
        /// is shown instead of Name. Only the tree node has its header images refreshed.
        /// </summary>
        private void OnUpdateUnitList(Message message)
        {
            // The payload is read with as, so anything other than an IEnumerable<BaseObj> makes
            // Where throw ArgumentNullException.
            var units = (message.Payload as IEnumerable<BaseObj>).Where(e => e.GetType() == typeof(Recorder) || e is Camera).Select(e => (BaseUnit)e);
            foreach (var unit in units)
            {
                var uo = CMCommUtil.FindUnitModelByUID(mediaServerCameraViewModel.MediaServers, unit.Uuid);
                if (uo != null)
                {
                    if (App.GetUseDeviceName())
                        uo.Name = unit.GetType() == typeof(Recorder) ? ((Recorder)unit).Name2 : (unit is Camera ? ((Camera)unit).Name2 : unit.Name);
                    else
                        uo.Name = unit.Name;
                    uo.UpdateTreeViewItemHeaderImageStrings();
                }

                // Grid rows are searched as EnhancedTreeViewItem; OfType filters out rows of any
                // other type.
                uo = CMCommUtil.FindUnitModelByUID(mediaServerCameras.OfType<EnhancedTreeViewItem>(), unit.Uuid);
                if (uo != null)
                {
                    if (App.GetUseDeviceName())
                        uo.Name = unit.GetType() == typeof(Recorder) ? ((Recorder)unit).Name2 : (unit is Camera ? ((Camera)unit).Name2 : unit.Name);
                    else
                        uo.Name = unit.Name;
                }
            }
        }

        /// <summary>
        /// Applies a pushed RecordInfo. It stores it on the recorder whose UID equals DbParentGuid.
        /// Then, when the selected unit is that recorder or one of its cameras, it rebuilds the
        /// pre-event duration list from MaxPreRec.
        /// </summary>
        private void OnEventMediaServerRecordInfo(Message message)
        {
            var recInfo = message.Payload as RecordInfo;
            if (recInfo != null)
            {
                var u = (UnitModel)mediaServerCameraViewModel.MediaServers.FirstOrDefault(r => ((UnitModel)r).UID == Guid.Parse(recInfo.DbParentGuid.ToString()));
                if (u != null)
                {
                    u.Tag = recInfo;
                }

                if (mediaServerCameraViewModel.SelectedItem != null)
                {
                    bool isCurrentUnitItem = false;
                    if (mediaServerCameraViewModel.SelectedItem.UnitType == typeof(Recorder))
                    {
                        if (mediaServerCameraViewModel.SelectedItem.UID ==
                            Guid.Parse(recInfo.DbParentGuid.ToString()))
                        {
                            isCurrentUnitItem = true;
                        }
                    }
                    else if (mediaServerCameraViewModel.SelectedItem.UnitType == typeof(Camera))
                    {
                        if (((UnitModel)mediaServerCameraViewModel.SelectedItem.Parent).UID ==
                            Guid.Parse(recInfo.DbParentGuid.ToString()))
                        {
                            isCurrentUnitItem = true;
                        }
                    }
                     
                    // The new list goes into the field only; rows and the editor model keep the
                    // list instance they were given. Tiers: a MaxPreRec of 29 gives the four base
                    // entries, 30 adds 20–30sec (7 entries), 60 adds 40sec–1min (10 entries), and
                    // 120 adds 2min (11 entries).
                    if (isCurrentUnitItem)
                    {
                        preEventRecDuration = new ObservableCollection<string>();
                        preEventRecDuration.Add("Off");
                        preEventRecDuration.Add("5sec");
                        preEventRecDuration.Add("10sec");
                        preEventRecDuration.Add("15sec");
                        if (recInfo.MaxPreRec >= 30)
                        {
                            preEventRecDuration.Add("20sec");
                            preEventRecDuration.Add("25sec");
                            preEventRecDuration.Add("30sec");
                        }
                        if (recInfo.MaxPreRec >= 60)
                        {
                            preEventRecDuration.Add("40sec");
                            preEventRecDuration.Add("50sec");
                            preEventRecDuration.Add("1min");
                        }
                        if (recInfo.MaxPreRec >= 120)
                        {
                            preEventRecDuration.Add("2min");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empties the grid at once through the property setter, then asks for media server info of
        /// the recorder that owns the selection: the recorder itself, or a camera's parent. A null
        /// or non-UnitModel payload leaves the grid empty and sends no request.
        /// </summary>
        private void OnSelectedUnitChanged(Message message)
        {
            MediaServerCameras = new ObservableCollection<MediaServerModel>();

            var selectedItem = message.Payload as UnitModel;
            if (selectedItem != null)
            {
                // Clearing the snapshot makes the next camera list refill it for the new unit.
                tempMediaServerCameras.Clear();
                if (selectedItem.UnitType == typeof(Recorder))
                    configMan.RequestCall(REQ_TYPE.CONFIG, SUB_REQ_TYPE.CONFIG_GET_MS_INFO, new List<BaseObj>() { selectedItem.Unit });
                else if (selectedItem.UnitType == typeof(Camera))
                    configMan.RequestCall(REQ_TYPE.CONFIG, SUB_REQ_TYPE.CONFIG_GET_MS_INFO, new List<BaseObj>() { ((UnitModel)selectedItem.Parent).Unit });
            }
        }

        /// <summary>
        /// Builds grid rows from a camera-info reply for the selected unit. Nothing happens for a
        /// null list, a null or empty MsCamera, or no selection, so the grid keeps what it had.
        /// Option lists are built once per call and shared by every row, by the editor model and,
        /// on first fill, by the snapshot rows.
        /// </summary>
        private void OnGetMediaServerCameraList(ObjectList objectList)
        {
            if( objectList != null)
            {
                if (objectList.MsCamera != null)
                {
                    if (objectList.MsCamera.Length > 0)
                    {
                        if (mediaServerCameraViewModel.SelectedItem != null)
                        {
                            var selectedUnit = mediaServerCameraViewModel.SelectedItem;

                            var lstRetensions = new ObservableCollection<string>();

                            // RS00 gets "1" to "16" (16 entries). Other units get "∞" then "1" to
                            // "365" (366 entries), so the same day count sits one position higher
                            // than in the RS00 list.
                            if (ISSelectedUnitIsRS00)
                            {
                                for (var i = 1; i <= 16; i++)
                                    lstRetensions.Add(i.ToString());
                            }
                            else
                            {
                                lstRetensions.Add("∞");
                                for (var i = 1; i <= 365; i++)
                                    lstRetensions.Add(i.ToString());
                            }

                            ObservableCollection<string> onOff = new ObservableCollection<string>();
                            onOff.Add("On");
                            onOff.Add("Off");

                            // 1fps, 3fps, then 5 to 30 in steps of 5: eight entries in all.
                            ObservableCollection<string> lstFps = new ObservableCollection<string>();
                            lstFps.Add("1fps");
                            lstFps.Add("3fps");
                            for (var i = 5; i <= 30; i += 5)
                                lstFps.Add(string.Format("{0}fps", i.ToString()));

                            // Ten fixed post-event durations, the same for every recorder.
                            ObservableCollection<string> postEventRecDuration = new ObservableCollection<string>();
                            postEventRecDuration.Add("Off");
                            postEventRecDuration.Add("5sec");
                            postEventRecDuration.Add("10sec");
                            postEventRecDuration.Add("20sec");
                            postEventRecDuration.Add("30sec");
                            postEventRecDuration.Add("1min");
                            postEventRecDuration.Add("3min");
                            postEventRecDuration.Add("5min");
                            postEventRecDuration.Add("10min");
                            postEventRecDuration.Add("20min");

                            // The pre-event list starts with four entries. It is extended below by
                            // the owning recorder's MaxPreRec, using the same tiers as
                            // OnEventMediaServerRecordInfo.
                            preEventRecDuration = new ObservableCollection<string>();
                            preEventRecDuration.Add("Off");
                            preEventRecDuration.Add("5sec");
                            preEventRecDuration.Add("10sec");
                            preEventRecDuration.Add("15sec");


                            // Clears rows left from an earlier reply for the same selection before
                            // adding new ones.
                            MediaServerCameras.Clear();

                            if (selectedUnit.UnitType == typeof(Recorder))
                            {
                                // Only the first MsCamera entry's parent is checked. A reply whose
                                // first entry belongs to another recorder is dropped, leaving the
                                // grid empty.
                                if (Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()) == selectedUnit.UID)
                                {
                                    // Without a RecordInfo Tag the pre-event list stays at the
                                    // four base entries.
                                    if (selectedUnit.Tag != null)
                                    {
                                        if (((RecordInfo)selectedUnit.Tag).MaxPreRec >= 30)
                                        {
                                            preEventRecDuration.Add("20sec");
                                            preEventRecDuration.Add("25sec");
                                            preEventRecDuration.Add("30sec");
                                        }
                                        if (((RecordInfo)selectedUnit.Tag).MaxPreRec >= 60)
                                        {
                                            preEventRecDuration.Add("40sec");
                                            preEventRecDuration.Add("50sec");
                                            preEventRecDuration.Add("1min");
                                        }
                                        if (((RecordInfo)selectedUnit.Tag).MaxPreRec >= 120)
                                        {
                                            preEventRecDuration.Add("2min");
                                        }
                                    }

                                    // One row per child node, in tree order. camInfo is null when
                                    // the reply holds no entry with that child's UID, and
                                    // ApplyExecute leaves such rows out.
                                    foreach (UnitModel child in selectedUnit.Children)
                                    {
                                        MediaServerModel mediaServerCameraModel = new MediaServerModel(child.BaseUnit, false);
                                        mediaServerCameraModel.Parent = selectedUnit;
                                        mediaServerCameraModel.camInfo = objectList.MsCamera.FirstOrDefault(c => Guid.Parse(c.DbGuid.ToString()) == mediaServerCameraModel.UID);

                                        mediaServerCameraModel.LstRetensions = lstRetensions;
                                        mediaServerCameraModel.OnOff = onOff;
                                        mediaServerCameraModel.RecordingFps = lstFps;
                                        mediaServerCameraModel.PostEventRecDuration = postEventRecDuration;
                                        mediaServerCameraModel.PreEventRecDuration = preEventRecDuration;

                                        MediaServerCameras.Add(mediaServerCameraModel);
                                    }
                                }
                            }
                            else if (selectedUnit.UnitType == typeof(Camera))
                            {
                                // A camera's durations follow its parent recorder's MaxPreRec.
                                if (selectedUnit.Parent != null)
                                {
                                    if (selectedUnit.Parent.Tag != null)
                                    {
                                        if (((RecordInfo)selectedUnit.Parent.Tag).MaxPreRec >= 30)
                                        {
                                            preEventRecDuration.Add("20sec");
                                            preEventRecDuration.Add("25sec");
                                            preEventRecDuration.Add("30sec");
                                        }
                                        if (((RecordInfo)selectedUnit.Parent.Tag).MaxPreRec >= 60)
                                        {
                                            preEventRecDuration.Add("40sec");
                                            preEventRecDuration.Add("50sec");
                                            preEventRecDuration.Add("1min");
                                        }
                                        if (((RecordInfo)selectedUnit.Parent.Tag).MaxPreRec >= 120)
                                        {
                                            preEventRecDuration.Add("2min");
                                        }
                                    }
                                }

                                // A selected camera gets a row only when the reply holds an entry
                                // with its own UID.
                                var cam = objectList.MsCamera.FirstOrDefault(c => Guid.Parse(c.DbGuid.ToString()) == selectedUnit.UID);
                                if (cam != null)
                                {
                                    MediaServerModel mediaServerCameraModel = new MediaServerModel(selectedUnit.BaseUnit, false);
                                    mediaServerCameraModel.Parent = selectedUnit.Parent;
                                    mediaServerCameraModel.camInfo = cam;
                                    mediaServerCameraModel.LstRetensions = lstRetensions;
                                    mediaServerCameraModel.OnOff = onOff;
                                    mediaServerCameraModel.RecordingFps = lstFps;
                                    mediaServerCameraModel.PreEventRecDuration = preEventRecDuration;
                                    mediaServerCameraModel.PostEventRecDuration = postEventRecDuration;
                                    MediaServerCameras.Add(mediaServerCameraModel);
                                }
                            }


                            // The editor model shares these list instances, so a position chosen
                            // from its lists names the same string in every row's lists.
                            selectedMultiMediaServerCamera.OnOff = onOff;
                            selectedMultiMediaServerCamera.RecordingFps = lstFps;
                            selectedMultiMediaServerCamera.LstRetensions = lstRetensions;
                            selectedMultiMediaServerCamera.PreEventRecDuration = preEventRecDuration;
                            selectedMultiMediaServerCamera.PostEventRecDuration = postEventRecDuration;

                            // Snapshot rows are built only while the snapshot is empty: on the
                            // first reply after StartService or after a selection change. Their
                            // Parent is always selectedUnit, even when that unit is a camera.
                            // Their camInfo goes through Copy(), unlike the grid rows.
                            if (tempMediaServerCameras.Count() == 0)
                            {
                                foreach (var item in mediaServerCameras)
                                {
                                    MediaServerModel mediaServerCameraModel = new MediaServerModel(item.BaseUnit, false);
                                    mediaServerCameraModel.Parent = selectedUnit;
                                    mediaServerCameraModel.camInfo =
                                        objectList.MsCamera.FirstOrDefault(
                                            c => Guid.Parse(c.DbGuid.ToString()) == mediaServerCameraModel.UID).Copy();

                                    mediaServerCameraModel.LstRetensions = lstRetensions;
                                    mediaServerCameraModel.OnOff = onOff;
                                    mediaServerCameraModel.RecordingFps = lstFps;
                                    mediaServerCameraModel.PostEventRecDuration = postEventRecDuration;
                                    mediaServerCameraModel.PreEventRecDuration = preEventRecDuration;
                                    tempMediaServerCameras.Add(mediaServerCameraModel);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After the use-device-name option changes, refreshes names in the tree and then in every
        /// grid row.
        /// </summary>
        private void OnChangeUseDeviceNameOption(Message message)
        {
            mediaServerCameraViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();

            for (int i = 0; i < mediaServerCameras.Count; i++)
            {
                CMCommUtil.RefreshDeviceAndCameraName(mediaServerCameras[i]);
            }
        }

        /// <summary>
        /// Sends the camInfo of every grid row that has one as a forced set request, and turns on
        /// loading until OnResponse sees a RES_CODE. An empty grid sends nothing and leaves loading
        /// off. A grid whose rows all lack camInfo still sends an empty array.
        /// </summary>
        private void ApplyExecute()
        {

            if (mediaServerCameras.Count > 0)
            {
                var cameraSettings = new ObjectList();
                cameraSettings.MsCamera = mediaServerCameras.Where(e => e.camInfo != null).Select(e => e.camInfo).ToArray();

                configMan.RequestCall(REQ_TYPE.CONFIG_SET, SUB_REQ_TYPE.CONFIG_MEDIASERVER_INFO_FORCE, cameraSettings);
                isLoading = true;
                messenger.DoLoading(isLoading);
            }
        }

        /// <summary>
        /// A new RelayCommand is created on each read, with no can-execute condition given.
        /// </summary>
        public ICommand ApplyCommand
        {
            get { return new RelayCommand(ApplyExecute); }
        }
    }
}
