/*
 * Lets the user add cameras to, or remove them from, a media server's archiving schedule.
 * StartService registers messenger handlers and asks the configuration manager for the unit list.
 * That reply fills the companion MediaServerArchivingScheduleViewModel and leads to a media server
 * info request, whose reply loads the schedules and caches each server's MsCamera array. Choosing
 * another media server in the companion view model rebuilds the camera list from that cache, and
 * each schedule reply recomputes which cameras are enabled. The Assign and Deassign commands
 * rebuild the schedule's camera UID array and send it back as a SET request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;

using Microsoft.Practices.Unity;


using System.ServiceProcess;
using System.Management;

using CommonLib;
using ConfigurationManager;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Model;
using ConfigurationManager.Interface;
using Microsoft.Win32;
using ScheduleBackupCommonLib;


using CommonLib.Channels;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Its state is filled in step by step as reply messages arrive after StartService, so most
    /// handlers check whether earlier data is present before using it.
    /// </summary>
    public class CameraToArchivingScheduleViewModel : ConfigViewModel
    {
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        private Dispatcher mainThreadDispatcher;
        /// <summary>
        /// Holds the MsCamera arrays received for each media server, keyed by the DbParentGuid of
        /// the first camera in each array; GetCamerasForSelectedMediaServer reads it to attach
        /// camera details to the models it builds.
        /// </summary>
        private SortedList<Guid, MsCamera[]> dicMsCameras;
        /// <summary>
        /// Holds a copy of the cameras in the last SET built by AssignExecute; it is reset to an
        /// empty list in the constructor and in each StartService.
        /// </summary>
        private ObjectList tempSelectedCams;

        /// <summary>
        /// Companion view model that owns the media server and schedule tree, the current selection
        /// and the camera lookups used throughout this class.
        /// </summary>
        private MediaServerArchivingScheduleViewModel mediaServerArchivingScheduleViewModel;
        public MediaServerArchivingScheduleViewModel MediaServerArchivingScheduleViewModel
        {
            get
            {
                return mediaServerArchivingScheduleViewModel;
            }
            set
            {
                mediaServerArchivingScheduleViewModel = value;
                this.RaisePropertyChanged("MediaServerArchivingScheduleViewModel");
            }
        }

        private static CameraToArchivingScheduleViewModel instance;
        /// <summary>
        /// Created on the first read and reused afterwards; the constructor is public, so an
        /// instance made with new is a separate object from this one.
        /// </summary>
        public static CameraToArchivingScheduleViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new CameraToArchivingScheduleViewModel();

                return instance;
            }
        }

        /// <summary>
        /// Root node built on a recorder with empty Guids and unknown type; its Children collection
        /// is the list exposed as CamerasForSelectedMediaServer, and each camera model placed in
        /// that list is re-parented to it.
        /// </summary>
        private MediaServerModel rootCameraModel;
        /// <summary>
        /// The setter replaces the root's Children instead of editing it, so bindings see a new
        /// collection through the property change notification.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> CamerasForSelectedMediaServer
        {
            get
            {
                return rootCameraModel.Children;
            }
            set
            {
                rootCameraModel.Children = value;
                this.RaisePropertyChanged("CamerasForSelectedMediaServer");
            }
        }

        /// <summary>
        /// Cameras picked by the user for assignment; AssignExecute reads it but nothing in this
        /// class adds to it.
        /// </summary>
        private ObservableCollection<MediaServerModel> selectedCameras;
        public ObservableCollection<MediaServerModel> SelectedCameras
        {
            get
            {
                return selectedCameras;
            }
            set
            {
                selectedCameras = value;
                RaisePropertyChanged("SelectedCameras");
            }
        }

        /// <summary>
        /// Handlers are registered before the unit list request, because the reply comes back as a
        /// GetUnitList message and needs OnGetUnitList to be registered already.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList"
                                               , OnGetUnitList);
            messenger.Messenger.Register<Message>("GetMediaServerCameraList"
                                               , (x) => OnGetMediaServerCameraList(x.Payload as ObjectList));
            messenger.Messenger.Register<Message>("UseDevicesName"
                                               , (x) => OnChangeUseDeviceNameOption(x));
            messenger.Messenger.Register<Message>("UpdateUnitList"
                                               , (x) => OnUpdateUnitList(x));
            messenger.Messenger.Register<Message>("GetMediaServerInfoFromRepository"
                                               , (x) => OnGetMediaServerInfoFromRepository(x));
            messenger.Messenger.Register<Message>("SelectedUnitChanged"
                                               , (x) => OnSelectedUnitChanged(x));
            messenger.Messenger.Register<Message>("GetArchivingSchedule"
                                               , (x) => OnGetArchivingSchedule(x));
            messenger.Messenger.Register<Message>("UpdateArchivingSchedule"
                                               , (x) => OnUpdateArchivingSchedule(x));
            // Starts each service run with no cameras remembered from an earlier assignment.
            tempSelectedCams = new ObjectList();

            configMan.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.UNIT_LIST, new List<BaseObj>());
        }

        /// <summary>
        /// Removes every registration made for this instance in StartService.
        /// </summary>
        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        /// <summary>
        /// Resolves its services from the application container and wires
        /// OnChangeMediaServerModelSelection in as the companion view model's selection callback.
        /// </summary>
        public CameraToArchivingScheduleViewModel()
        {
            this.configMan = App.GetContainer().Resolve<IConfigurationMan>();
            this.messenger = App.GetContainer().Resolve<IMessengerService>();
            this.dialog = App.GetContainer().Resolve<IDialogService>();

            mediaServerArchivingScheduleViewModel = new MediaServerArchivingScheduleViewModel(true);
            mediaServerArchivingScheduleViewModel.DoSomethingWhenSelectionChange = OnChangeMediaServerModelSelection;
            this.dicMsCameras = new SortedList<Guid, MsCamera[]>();

            // Captured on the thread that builds the view model.
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;

            selectedCameras = new ObservableCollection<MediaServerModel>();
            rootCameraModel = new MediaServerModel(new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.UNKNOWN)
                           , false);
            tempSelectedCams = new ObjectList();
        }

        /// <summary>
        /// Always reports that there are no pending changes.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }

        /// <summary>
        /// Hands the unit list to the companion view model and then asks for media server info, but
        /// only when that produced a MediaServers collection.
        /// </summary>
        private void OnGetUnitList(Message message)
        {
            List<BaseObj> lists = message.Payload as List<BaseObj>;
            mediaServerArchivingScheduleViewModel.SetMediaServerModels(lists);

            if (this.MediaServerArchivingScheduleViewModel.MediaServers != null)
            {
                configMan.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.MEDIA_SERVER_INFO, new object());
            }
            // Runs once per registration: the handler deregisters itself, so later GetUnitList
            // messages are not handled here until StartService registers it again.
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }

        /// <summary>
        /// Schedules are set up for every list first; then each list that has at least one camera
        /// goes through OnGetMediaServerCameraList, which caches its cameras and may fill the
        /// camera list for the current server.
        /// </summary>
        private void OnGetMediaServerInfoFromRepository(Message message)
        {
            List<ObjectList> lists = message.Payload as List<ObjectList>;

            if (lists != null)
            {
                mediaServerArchivingScheduleViewModel.InitArchivingSchedules(lists);

                for (int i = 0; i < lists.Count; i++)
                {
                    ObjectList objectList = lists[i];
                    if (objectList != null)
                    {
                        if (objectList.MsCamera != null)
                        {
                            if (objectList.MsCamera.Length > 0)
                            {
                                OnGetMediaServerCameraList(objectList);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ignored when nothing is selected; when the selected item is a media server unit, it
        /// requests that server's archiving schedule, naming it by putting the current media
        /// server's UID in DbGuid.
        /// </summary>
        private void OnSelectedUnitChanged(Message message)
        {
            UnitModel selected = message.Payload as UnitModel;

            if (this.MediaServerArchivingScheduleViewModel.SelectedItem == null)
                return;

            ArchivingScheduleModel copy = new ArchivingScheduleModel(this.MediaServerArchivingScheduleViewModel.SelectedItem.Unit.Copy());
            
            if (this.MediaServerArchivingScheduleViewModel.SelectedItem.BaseUnit.ChannelType == CHANNEL_TYPE.MEDIA_SERVER_UNIT)
            {
                ObjectList list = new ObjectList() { DbGuid = mediaServerArchivingScheduleViewModel.CurrentMediaServer.UID.ToString() };
                List<BaseObj> target = new List<BaseObj>()
                {
                    mediaServerArchivingScheduleViewModel.CurrentMediaServer.Unit
                };

                configMan.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.ARCHIVING_SCHEDULE, list);
            }
        }


        /// <summary>
        /// Finds the owning media server from the DbParentGuid of the first schedule in the reply
        /// and clears that server model's children before InitArchivingSchedules reloads it from
        /// this single-item list.
        /// </summary>
        private void OnGetArchivingSchedule(Message message)
        {
            ObjectList objectList = message.Payload as ObjectList;
            List<ObjectList> objList = new List<ObjectList>();
            objList.Add(objectList);
            if (objectList != null)
            {
                if (objectList.MsArchivingSchedule != null)
                {
                    string idx = objectList.MsArchivingSchedule[0].DbParentGuid;
                    if (mediaServerArchivingScheduleViewModel.CurrentMediaServer != null)
                    {
                        // Guid.Parse throws a FormatException if DbParentGuid is not a GUID
                        // string; the server is only looked up when a current media server is set.
                        UnitModel model = (UnitModel)mediaServerArchivingScheduleViewModel.MediaServers.ToList().FirstOrDefault(u => ((UnitModel)u).UID == Guid.Parse(idx.ToString()));
                        if (model != null)
                        {
                            model.Children.Clear();
                        }
                    }
                    mediaServerArchivingScheduleViewModel.InitArchivingSchedules(objList);
                }
            }
            // 해당 소속 카메라중 할당된 카메라를 제외하고 보이기
            foreach (MediaServerModel camera in CamerasForSelectedMediaServer)
            {
                // IsEnabled is recalculated for every camera on each reply, so a camera removed
                // from a schedule becomes selectable again.
                if (mediaServerArchivingScheduleViewModel.CameraUidListForRecordingserver.Exists(a => a == camera.UID))
                    camera.IsEnabled = false;
                else
                    camera.IsEnabled = true;
            }
        }

        /// <summary>
        /// Same as OnGetArchivingSchedule except that the reply goes through
        /// UpdateArchivingSchedules and no server children are cleared first.
        /// </summary>
        private void OnUpdateArchivingSchedule(Message message)
        {
            ObjectList objectList = message.Payload as ObjectList;
            List<ObjectList> objList = new List<ObjectList>();
            objList.Add(objectList);
            mediaServerArchivingScheduleViewModel.UpdateArchivingSchedules(objList);
            // 해당 소속 카메라중 할당된 카메라를 제외하고 보이기
            foreach (MediaServerModel camera in CamerasForSelectedMediaServer)
            {
                if (mediaServerArchivingScheduleViewModel.CameraUidListForRecordingserver.Exists(a => a == camera.UID))
                    camera.IsEnabled = false;
                else
                    camera.IsEnabled = true;
            }
        }

        /// <summary>
        /// Returns an empty collection unless the UID is found both in the companion's camera
        /// lookup and in dicMsCameras; otherwise it builds one model per camera and attaches the
        /// MsCamera whose DbGuid matches that model's UID.
        /// </summary>
        private ObservableCollection<EnhancedTreeViewItem> GetCamerasForSelectedMediaServer(Guid UID)
        {
            ObservableCollection<EnhancedTreeViewItem> cameras = new ObservableCollection<EnhancedTreeViewItem>();
            if (mediaServerArchivingScheduleViewModel.dicCamerasInMediaServers.ContainsKey(UID))
            {
                if (dicMsCameras.ContainsKey(UID))
                {
                    cameras = new ObservableCollection<EnhancedTreeViewItem>(mediaServerArchivingScheduleViewModel.dicCamerasInMediaServers[UID].Select
                                                                                                (
                                                                                                    e => new MediaServerModel(e, true)
                                                                                                ));

                    MsCamera[] camInfos = dicMsCameras[UID];
                    foreach (MediaServerModel cameraModel in cameras)
                    {
                        MsCamera camInfo = null;
                        // A model with no matching MsCamera keeps whatever camInfo its constructor
                        // gave it.
                        camInfo = camInfos.FirstOrDefault(c => Guid.Parse(c.DbGuid.ToString()) == cameraModel.UID);
                        if (camInfo != null)
                            cameraModel.camInfo = camInfo;
                    }
                }
            }

            return cameras;
        }

        /// <summary>
        /// Passes the changed units on to the companion view model, then renames any Camera in the
        /// payload that is also shown in the camera list and refreshes its header.
        /// </summary>
        protected void OnUpdateUnitList(Message message)
        {
            IEnumerable<BaseObj> objs = message.Payload as IEnumerable<BaseObj>;
            if (objs != null)
            {
                mediaServerArchivingScheduleViewModel.UpdateUnitList(objs);
            }

            var cameras = objs.Where(e => e is Camera);
            foreach (BaseUnit cam in cameras)
            {
                var cameraModel = CMCommUtil.FindUnitModelByUID(this.CamerasForSelectedMediaServer, cam.Uuid);
                if (cameraModel != null)
                {
                    cameraModel.Name = cam.Name;
                    cameraModel.UpdateTreeViewItemHeaderImageStrings();
                }
            }
        }


        /// <summary>
        /// Does three things for one server's camera array: updates camInfo on the camera models
        /// already shown, caches the array under the server's Guid, and builds the camera list when
        /// that server is current and the list is still empty.
        /// </summary>
        protected void OnGetMediaServerCameraList(ObjectList objectList)
        {
            if (objectList != null)
            {
                if (objectList.MsCamera != null)
                {
                    if (objectList.MsCamera.Length > 0)
                    {
                        for (int i = 0; i < objectList.MsCamera.Length; i++)
                        {
                            MsCamera msCamera = objectList.MsCamera[i];
                            // The cast inside the predicate assumes every item in the camera list
                            // is a MediaServerModel, which holds for lists built by
                            // GetCamerasForSelectedMediaServer.
                            MediaServerModel camera = (MediaServerModel)CamerasForSelectedMediaServer.FirstOrDefault(c => ((MediaServerModel)c).UID == Guid.Parse(msCamera.DbGuid.ToString()));
                            if (camera != null)
                            {
                                camera.camInfo = msCamera;
                            }
                        }

                        // SortedList.Add throws on a duplicate key, so an existing entry is
                        // removed first; a newer array for the same server replaces the older one.
                        if (dicMsCameras.ContainsKey(Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString())))
                            dicMsCameras.Remove(Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()));
                        dicMsCameras.Add(Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()), objectList.MsCamera);

                        if (mediaServerArchivingScheduleViewModel.CurrentMediaServer != null)
                        {
                            if (mediaServerArchivingScheduleViewModel.CurrentMediaServer.UID == Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()))
                            {
                                // Only fills an empty list. For example, when info for the current
                                // server arrives after it was selected and found no cached
                                // cameras, the list is built here; a list already on screen is
                                // left as it is.
                                if (CamerasForSelectedMediaServer.Count == 0)
                                {
                                    CamerasForSelectedMediaServer = GetCamerasForSelectedMediaServer(Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()));

                                    foreach (EnhancedTreeViewItem item in CamerasForSelectedMediaServer)
                                    {
                                        MediaServerModel cameraModel = (MediaServerModel)item;
                                        cameraModel.Parent = rootCameraModel;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the names in the companion tree, then the name of each camera in the list,
        /// after the use-device-name option changes.
        /// </summary>
        private void OnChangeUseDeviceNameOption(Message message)
        {
            mediaServerArchivingScheduleViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
            for(int i=0; i<CamerasForSelectedMediaServer.Count; i++)
            {
                CMCommUtil.RefreshDeviceAndCameraName(CamerasForSelectedMediaServer[i]);
            }
        }

        /// <summary>
        /// Checks happen in order: a schedule item must be selected, at least one camera must be
        /// chosen, and no more than one schedule item may be selected; each failed check shows a
        /// warning dialog and sends nothing.
        /// </summary>
        private void AssignExecute()
        {
            if(mediaServerArchivingScheduleViewModel.SelectedItem == null)
            {
                OneBtnMessageViewModel alarmVM = new OneBtnMessageViewModel();
                alarmVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_NO_MEDIASERVER_DISK_SELECT");
                alarmVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, alarmVM);
            }
            else if(selectedCameras.Count == 0)
            {
                OneBtnMessageViewModel alarmVM = new OneBtnMessageViewModel();
                alarmVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_NO_CAMERA_SELECT");
                alarmVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, alarmVM);
            }
            else if(this.mediaServerArchivingScheduleViewModel.SelectedItems.Count > 1)
            {
                OneBtnMessageViewModel alarmVM = new OneBtnMessageViewModel();
                alarmVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_NO_CAMERA_SELECT");
                alarmVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, alarmVM);
            }
            else
            {
                ObjectList setObject = new ObjectList();
                
                // Cameras already shown as children of the selected item are dropped, so each
                // camera is assigned only once; every remaining camera's camInfo is copied into
                // the request.
                setObject.MsCamera = selectedCameras.Where(e => CMCommUtil.FindUnitModelByUID(mediaServerArchivingScheduleViewModel.SelectedItem.Children, e.UID) == null)
                                                    .Select(e => e.camInfo.Copy()).ToArray();

                tempSelectedCams = setObject.Copy();

                // If every chosen camera is already assigned, the array is empty and no request is
                // sent.
                if (setObject.MsCamera.Length > 0)
                {
                    // The request always carries a four-slot schedule array, but only slot 0 is
                    // filled, with the selected item's schedule.
                    var msArchivingSchedules = new MsArchivingSchedule[4];
                    msArchivingSchedules[0] = ((ArchivingScheduleModel)mediaServerArchivingScheduleViewModel.SelectedItem).MsArchivingSchedule;

                    List<Guid> cameraIdList = new List<Guid>();
                    if (msArchivingSchedules[0].MsArchivingCameraUid == null)
                    {
                        msArchivingSchedules[0].MsArchivingCameraUid = new MsArchivingCameraUid[setObject.MsCamera.Length];
                    }
                    else
                    {
                        // Existing camera ids are read from a copy of the array and reading stops
                        // at the first null entry, so ids after a gap are not carried over.
                        List<MsArchivingCameraUid> tempCamIds = msArchivingSchedules[0].MsArchivingCameraUid.ToList().Copy();

                        foreach (MsArchivingCameraUid msArchivingCameraUid in tempCamIds)
                        {
                            if (msArchivingCameraUid == null)
                            {
                                break;
                            }
                            else
                            {
                                cameraIdList.Add(Guid.Parse(msArchivingCameraUid.DbCamGuid.ToString()));
                            }
                        }
                    }

                    foreach (MsCamera camera in setObject.MsCamera)
                    {
                        cameraIdList.Add(Guid.Parse(camera.DbGuid.ToString()));
                    }
                    // The UID array is rebuilt to the combined length; for example, 2 existing ids
                    // plus 1 new camera give an array of 3, existing ids first and new ones after.
                    msArchivingSchedules[0].MsArchivingCameraUid = new MsArchivingCameraUid[cameraIdList.Count()];
                    int index = 0;
                    foreach (Guid cameraId in cameraIdList)
                    {
                        MsArchivingCameraUid cameraUid = new MsArchivingCameraUid();
                        cameraUid.DbCamGuid = cameraId.ToString();
                        msArchivingSchedules[0].MsArchivingCameraUid[index++] = cameraUid;
                    }
                    setObject.MsArchivingSchedule = msArchivingSchedules;

                    configMan.RequestCall(REQ_TYPE.SET, SUB_REQ_TYPE.ARCHIVING_SCHEDULE, setObject);
                }
            }
        }

        /// <summary>
        /// Checks happen in order: something must be selected and every selected item must be a
        /// camera; otherwise a warning is shown and nothing is sent.
        /// </summary>
        private void DeassignExecute()
        {
            if (mediaServerArchivingScheduleViewModel.SelectedItem == null)
            {
                OneBtnMessageViewModel alarmVM = new OneBtnMessageViewModel();
                alarmVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_NO_CAMERA_SELECT");
                alarmVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, alarmVM);
            }
            else if (this.mediaServerArchivingScheduleViewModel.SelectedItems.FirstOrDefault(m => m.BaseUnit.ChannelType != CHANNEL_TYPE.CAMERA) != null)
            {
                OneBtnMessageViewModel alarmVM = new OneBtnMessageViewModel();
                alarmVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_ONLY_CAMERA_CAN_DEASSIGN");
                alarmVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, alarmVM);
            }
            else
            {
                var msArchivingSchedules = new MsArchivingSchedule[4];
                // The schedule to edit is taken from the parent of SelectedItem alone, and every
                // selected camera is removed from that one schedule's list.
                msArchivingSchedules[0] = ((ArchivingScheduleModel)mediaServerArchivingScheduleViewModel.SelectedItem.Parent).MsArchivingSchedule;

                List<MsArchivingCameraUid> cameraIdList = new List<MsArchivingCameraUid>();
                List<string> deassignCamUids = new List<string>();

                // Collects the Uuid of each selected camera, stopping at the first null entry.
                foreach (ArchivingScheduleModel archivingSchedule in mediaServerArchivingScheduleViewModel.SelectedItems)
                {
                    if (archivingSchedule == null)
                    {
                        break;
                    }
                    deassignCamUids.Add(archivingSchedule.BaseUnit.Uuid.ToString());
                }
                List<string> remainingCameraUids = new List<string>();
                // Copies the schedule's current camera ids up to the first null entry; this loop
                // expects MsArchivingCameraUid not to be null.
                foreach (MsArchivingCameraUid msArchivingCameraUid in ((ArchivingScheduleModel)mediaServerArchivingScheduleViewModel.SelectedItem.Parent).MsArchivingSchedule.MsArchivingCameraUid)
                {
                    if (msArchivingCameraUid == null)
                    {
                        break;
                    }
                    else
                    {
                        remainingCameraUids.Add(msArchivingCameraUid.DbCamGuid);
                    }
                }

                // The inner lookup returns the id itself when it is in the deassign list and null
                // otherwise, so only matching ids are removed; for example, A, B, C with B
                // deassigned leave A, C.
                remainingCameraUids.RemoveAll(a => a == deassignCamUids.FirstOrDefault(b => b == a));

                msArchivingSchedules[0].MsArchivingCameraUid = new MsArchivingCameraUid[remainingCameraUids.Count];
                for (int i = 0; i < remainingCameraUids.Count; i++)
                {
                    msArchivingSchedules[0].MsArchivingCameraUid[i] = new MsArchivingCameraUid();
                    msArchivingSchedules[0].MsArchivingCameraUid[i].DbCamGuid = remainingCameraUids[i];
                }
                // Unlike AssignExecute, the request carries only the schedule array and no
                // MsCamera entries.
                ObjectList setObject = new ObjectList();
                setObject.MsArchivingSchedule = msArchivingSchedules;

                configMan.RequestCall(REQ_TYPE.SET, SUB_REQ_TYPE.ARCHIVING_SCHEDULE, setObject);
            }
        }

        /// <summary>
        /// Each model is walked up through Parent to its MEDIA_SERVER ancestor, and the camera list
        /// is rebuilt only when the new selection is null, there was no old selection, or the two
        /// ancestors have different UIDs, so moving between items of one server keeps the current
        /// list.
        /// </summary>
        private object OnChangeMediaServerModelSelection(MediaServerModel oldModel, MediaServerModel newModel)
        {
            MediaServerModel oModel = oldModel;
            MediaServerModel nModel = newModel;

            bool isChange = false;

            // A null new selection clears the camera list, because an empty collection is assigned
            // below.
            if (nModel == null)
            {
                isChange = true;
            }
            else
            {
                // UnitType이 아닌 경우 Parent검색
                while (nModel.modelType != MediaServerModel.ModelType.MEDIA_SERVER)
                {
                    nModel = (MediaServerModel)nModel.Parent;
                }

                if (oModel == null)
                {
                    isChange = true;
                }
                else
                {
                    while (oModel.modelType != MediaServerModel.ModelType.MEDIA_SERVER)
                    {
                        oModel = (MediaServerModel)oModel.Parent;
                    }

                    if (oModel.UID != nModel.UID)
                    {
                        isChange = true;
                    }
                }
            }

            if (isChange)
            {
                var cameras = new ObservableCollection<EnhancedTreeViewItem>();
                if (nModel != null)
                {
                    cameras = GetCamerasForSelectedMediaServer(nModel.UID);
                }

                // The camera list is replaced with the new collection, and each camera in it is
                // then attached to the root model as its parent.
                CamerasForSelectedMediaServer = cameras;

                foreach (EnhancedTreeViewItem item in CamerasForSelectedMediaServer)
                {
                    MediaServerModel cameraModel = (MediaServerModel)item;
                    cameraModel.Parent = rootCameraModel;
                }
            }

            // The return value is always null.
            return null;
        }
        /// <summary>
        /// Each read creates a new RelayCommand over AssignExecute.
        /// </summary>
        public ICommand AssignCommand
        {
            get { return new RelayCommand(AssignExecute); }
        }

        /// <summary>
        /// Each read creates a new RelayCommand over DeassignExecute.
        /// </summary>
        public ICommand DeassignCommand
        {
            get { return new RelayCommand(DeassignExecute); }
        }
    }
}
