/*
 * Lets the user assign cameras to media server disks and remove them from those disks.
 * StartService registers messenger handlers and then requests the unit list. Each reply drives the
 * next request: the unit list leads to camera lists, and disk info leads to the cameras on that
 * server. Camera arrays are cached per media server in dicMsCameras. When the selected media
 * server changes, the camera list for that server is rebuilt under rootCameraModel. The Assign and
 * Deassign commands change bits in each camera's Disk mask, send an UPDATE_CAM_INFO request and
 * show the loading indicator, which the OnUpdateMSCameraInfo reply handler turns off again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using static DataManMS.Enumerations;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Talks to the configuration manager only through messenger registrations and RequestCall, so
    /// each handler below runs when its matching reply or event message arrives.
    /// </summary>
    public class CameraToMediaServerViewModel : ConfigViewModel
    {
        IConfigurationMan configMan;
        IMessengerService messenger;
        IDialogService dialog;
        Dispatcher mainThreadDispatcher;
        /// <summary>
        /// Keyed by media server UID, with the latest MsCamera array reported for that server. A
        /// new report for the same server replaces the old entry.
        /// </summary>
        SortedList<Guid, MsCamera[]> dicMsCameras;
        AssignmentMediaServerViewModel assignmentMediaServerViewModel;

        public AssignmentMediaServerViewModel AssignmentMediaServerViewModel
        {
            get { return assignmentMediaServerViewModel; }
            set
            {
                assignmentMediaServerViewModel = value;
                RaisePropertyChanged("AssignmentMediaServerViewModel");
            }
        }

        public CameraToMediaServerViewModel()
        {
            // Services come from the application's Unity container, so the container must be set
            // up before the first Instance access.
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            assignmentMediaServerViewModel = new AssignmentMediaServerViewModel();
            // Selection changes in the media server tree call back into this class, which rebuilds
            // the camera list only when the owning media server changes.
            assignmentMediaServerViewModel.DoSomethingWhenSelectionChange = OnChangeMediaServerModelSelection;
            dicMsCameras = new SortedList<Guid, MsCamera[]>();
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            selectedCameras = new ObservableCollection<MediaServerModel>();
            // Placeholder media-server node with empty Guids. Its Children collection is the
            // storage behind CamerasForSelectedMediaServer, and every shown camera model is
            // re-parented to it.
            rootCameraModel = new MediaServerModel(new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.RT_MEDIA_SERVER), false);
            tempSelectedCameras = new ObservableCollection<MediaServerModel>();
            tempSelectedCams = new ObjectList();
        }

        /// <summary>
        /// Created on first access and then reused, so every caller shares one set of handlers and
        /// caches.
        /// </summary>
        public static CameraToMediaServerViewModel Instance
        {
            get
            {

                if (instance == null)
                    instance = new CameraToMediaServerViewModel();
                return instance;
            }
        }

        private static CameraToMediaServerViewModel instance;

        private MediaServerModel rootCameraModel;
        /// <summary>
        /// Reads and writes go straight to rootCameraModel.Children. Setting a new collection
        /// replaces the children and raises a change notification.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> CamerasForSelectedMediaServer
        {
            get { return rootCameraModel.Children; }
            set
            {
                rootCameraModel.Children = value;
                RaisePropertyChanged("CamerasForSelectedMediaServer");
            }
        }

        private ObservableCollection<MediaServerModel> selectedCameras;

        public ObservableCollection<MediaServerModel> SelectedCameras
        {
            get { return selectedCameras; }
            set
            {
                selectedCameras = value;
                RaisePropertyChanged("SelectedCameras");
            }
        }

        ObservableCollection<MediaServerModel> tempSelectedCameras;
        /// <summary>
        /// Set by AssignExecute to the result of objlist.Copy, taken before any disk bits are
        /// added. The OVER_RECALL_LIMIT path sends it again if the user declines the popup.
        /// </summary>
        ObjectList tempSelectedCams;

        #region 상속 구현
        public override void StartService()
        {
            // Handlers are registered before the unit list request at the end of this method, so
            // that the reply to it has a receiver.
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("GetMediaServerDiskInfo", OnGetMediaServerDiskInfo);
            messenger.Messenger.Register<Message>("GetMediaServerCameraList", (Message x) => OnGetMediaServerCameraList(x.Payload as ObjectList));
            messenger.Messenger.Register<Message>("OnUpdateMSCameraInfo", (Message m) =>
            {
                // The reply payload is expected as a two-element array: the updated ObjectList
                // followed by a RES_CODE. Any other shape is ignored, and the loading indicator is
                // left as it was.
                object[] payload = m.Payload as object[];
                if (payload != null)
                {
                    if (payload.Length == 2)
                    {
                        if ((RES_CODE)payload[1] == RES_CODE.SUCCESS)
                        {
                            OnUpdateMediaServerCameraInfo((ObjectList)payload[0]);
                            messenger.DoLoading(false);
                        }
                        else if ((RES_CODE)payload[1] == RES_CODE.OVER_RECALL_LIMIT)
                        {
                            TwoBtnMessageViewModel tbmessage = new TwoBtnMessageViewModel();
                            tbmessage.Message = Language.GetInstance().GetText("IDS_CMS_ARB_RECORDING_PERFORMANCE_POPUP");
                            tbmessage.MessageType = IMAGE_TYPE.INFO_ICON;
                            bool isOk = dialog.ShowDialog(this, tbmessage).Value;

                            if (!isOk)
                            {
                                if (tempSelectedCams != null && tempSelectedCams.MsCamera.Count() != 0)
                                {
                                    configMan.RequestCall(REQ_TYPE.SET, SUB_REQ_TYPE.UPDATE_CAM_INFO, tempSelectedCams);
                                    messenger.DoLoading(true);
                                }
                            }
                            else
                            {
                                OnUpdateMediaServerCameraInfo((ObjectList)payload[0]);
                                messenger.DoLoading(false);
                            }
                        }
                    }
                }
            });

            messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            messenger.Messenger.Register<Message>("GetMediaServerInfoFromRepository", OnGetMediaServerInfoFromRepository);
            messenger.Messenger.Register<Message>("EventOfMsCamInfo", (Message m) =>
            {
                OnUpdateMediaServerCameraInfo(m.Payload as ObjectList);
            });

            messenger.Messenger.Register<Message>("EventOfRsDiskInfo", OnEventOfRsDiskInfo);
            messenger.Messenger.Register<Message>("OnUpdateRSDiskInfo", OnUpdateRecordingServerDiskInfo);

            // Fresh collections on each start, so anything left over from a previous session is
            // not sent again.
            tempSelectedCameras = new ObservableCollection<MediaServerModel>();
            tempSelectedCams = new ObjectList();


            configMan.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.UNIT, new List<BaseObj>());
        }
        public override void StopService()
        {
            // Removes every registration made for this instance, including the lambda handlers
            // above.
            messenger.Messenger.DeRegister(this);
        }
        public override bool CheckModification()
        {
            // Always reports no pending changes; assignments take effect immediately through
            // requests rather than being saved later.
            return false;
        }
        #endregion

        /// <summary>
        /// Builds the media server tree from the unit list. Camera lists for all servers are
        /// requested only when at least one media server exists.
        /// </summary>
        void OnGetUnitList(Message message)
        {
            List<BaseObj> deviceList = message.Payload as List<BaseObj>;
            if (deviceList != null) assignmentMediaServerViewModel.SetMediaServerModels(deviceList);
            if (assignmentMediaServerViewModel.MediaServers != null)
            {
                if (assignmentMediaServerViewModel.MediaServers.Count > 0)
                {
                    configMan.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.CAMERA_LIST_ALL, new object());
                }
            }
            // Unregisters itself after the first reply. Later unit changes come through the
            // UpdateUnitList message instead.
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }

        /// <summary>
        /// Handles repository data for several servers at once. For each non-null entry, disks are
        /// added with a NORMAL-only filter when present, and the cameras are handled as a regular
        /// camera list reply.
        /// </summary>
        void OnGetMediaServerInfoFromRepository(Message message)
        {
            List<ObjectList> repoinfos = message.Payload as List<ObjectList>;
            if (repoinfos != null)
            {
                foreach (ObjectList objlist in repoinfos)
                {
                    if (objlist == null)
                        continue;

                    if (objlist.DiskInfo != null)
                        if (objlist.DiskInfo.Length > 0)
                            assignmentMediaServerViewModel.SetDiskInfoModels(objlist.DiskInfo, new List<DISK_STATUS> { DISK_STATUS.NORMAL });

                    if (objlist.MsCamera != null)
                        if (objlist.MsCamera.Length > 0)
                            OnGetMediaServerCameraList(objlist);

                }
            }

        }

        /// <summary>
        /// Handles a single-disk status change. Status 2 removes the disk node with the same name
        /// from the owning media server. NORMAL adds the node if it is not already present.
        /// </summary>
        void OnUpdateRecordingServerDiskInfo(Message message)
        {
            DiskInfo diskInfo = message.Payload as DiskInfo;
            if (diskInfo != null)
            {
                // DbParentGuid is turned into a Guid through its string form so it can be compared
                // with the model UID. A disk for an unknown server is ignored.
                MediaServerModel targetMSModel = assignmentMediaServerViewModel.MediaServers.FirstOrDefault(r => r.UID == Guid.Parse(diskInfo.DbParentGuid.ToString()));
                if (targetMSModel != null)
                {
                    if (diskInfo.DiskStatus == 2)
                    {
                        MediaServerModel deleteModel = targetMSModel.Children.FirstOrDefault(d => ((MediaServerModel)d).diskInfo.DiskName == diskInfo.DiskName) as MediaServerModel;
                        if (deleteModel != null)
                        {
                            targetMSModel.Children.Remove(deleteModel);
                        }
                    }
                    else if (diskInfo.DiskStatus == (uint)DISK_STATUS.NORMAL) // DISK_STATUS.NORMAL(1) 정상  
                    {
                        MediaServerModel addModel = targetMSModel.Children.FirstOrDefault(d => ((MediaServerModel)d).diskInfo.DiskName == diskInfo.DiskName) as MediaServerModel;
                        if (addModel == null)
                        {
                            addModel = new MediaServerModel(diskInfo);
                            // Keeps children roughly ordered by the first character of DiskName
                            // only. For example, with children "C" and "E", a new "D" gets index 1
                            // and lands between them. When no child has a greater first character,
                            // IndexOf returns -1 and the disk is appended.
                            int sortindex = targetMSModel.Children.IndexOf(targetMSModel.Children.FirstOrDefault(d => ((MediaServerModel)d).diskInfo.DiskName.ToCharArray()[0] > diskInfo.DiskName.ToCharArray()[0]));
                            if (sortindex >= 0)
                                targetMSModel.Children.Insert(sortindex, addModel);
                            else
                                targetMSModel.Children.Add(addModel);
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Pushes updated camera info into the server tree first. The shown camera list is
        /// refreshed only when the update belongs to the media server it is displaying.
        /// </summary>
        protected void OnUpdateMediaServerCameraInfo(ObjectList objList)
        {
            if (objList != null)
            {
                if (objList.MsCamera != null)
                {
                    if (objList.MsCamera.Length > 0)
                    {
                        assignmentMediaServerViewModel.UpdateCameraModels(objList.MsCamera);
                        if (CamerasForSelectedMediaServer.Count > 0)
                        {
                            // The shown list holds cameras of one server, so the first entry's
                            // ParentUuid identifies which server is being displayed.
                            if (Guid.Parse(objList.DbGuid.ToString()) == (CamerasForSelectedMediaServer[0] as MediaServerModel).ParentUuid)
                            {
                                foreach (MediaServerModel cameraForSelectedMediaServer in CamerasForSelectedMediaServer)
                                {
                                    // Matched by DbGuid. Cameras missing from the update keep
                                    // their current camInfo and name.
                                    MsCamera camInfo = objList.MsCamera.FirstOrDefault(c => Guid.Parse(c.DbGuid.ToString()) == cameraForSelectedMediaServer.UID);
                                    if (camInfo != null)
                                    {
                                        cameraForSelectedMediaServer.camInfo = camInfo;
                                        cameraForSelectedMediaServer.RefreshName();
                                    }


                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only NORMAL disks before updating the models. Note that this replaces the DiskInfo
        /// array on the message's own payload object.
        /// </summary>
        protected void OnEventOfRsDiskInfo(Message message)
        {
            ObjectList diskInfo = message.Payload as ObjectList;
            if (diskInfo != null)
            {

                if (diskInfo.DiskInfo != null)
                {
                    diskInfo.DiskInfo = diskInfo.DiskInfo.Where(e => e.DiskStatus == (uint)DISK_STATUS.NORMAL).ToArray<DiskInfo>();
                    assignmentMediaServerViewModel.UpdateDiskModels(diskInfo);
                }
            }
        }

        /// <summary>
        /// Applies unit changes to the server tree first. It then renames any matching camera in
        /// the shown list and refreshes its header images.
        /// </summary>
        protected void OnUpdateUnitList(Message message)
        {
            var deviceList = message.Payload as IEnumerable<BaseObj>;
            if (deviceList != null)
            {
                assignmentMediaServerViewModel.UpdateUnitList(deviceList);
            }
            if (deviceList == null)
                return;
            // Only Camera entries are considered for the shown list; other unit types only affect
            // the server tree.
            var cameraList = deviceList.Where(e => e is Camera);
            foreach (BaseUnit unit in cameraList)
            {
                UnitModel unitToUpdate = CMCommUtil.FindUnitModelByUID(CamerasForSelectedMediaServer, unit.Uuid);
                if (unitToUpdate != null)
                {
                    unitToUpdate.Name = unit.Name;
                    unitToUpdate.UpdateTreeViewItemHeaderImageStrings();
                }
            }
        }

        /// <summary>
        /// After the disk models for one media server are set, the cameras on that server are
        /// requested. That reply arrives as GetMediaServerCameraList and is handled by
        /// OnGetMediaServerCameraList.
        /// </summary>
        protected void OnGetMediaServerDiskInfo(Message message)
        {

            DiskInfoList diskInfosForMediaServers = message.Payload as DiskInfoList;
            if (diskInfosForMediaServers == null)
                return;
            assignmentMediaServerViewModel.SetDiskInfoModels(diskInfosForMediaServers.DiskInfo, new List<DISK_STATUS> { DISK_STATUS.NORMAL });
            MediaServerModel targetMS = assignmentMediaServerViewModel.MediaServers.FirstOrDefault(m => m.UID == Guid.Parse(diskInfosForMediaServers.DbParentGuid.ToString()));
            if (targetMS != null)
            {
                configMan.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.GET_CAM_ON_MEDIASERVER, new List<BaseObj> { targetMS.Unit });
            }
        }


        /// <summary>
        /// Updates the server tree and any shown camera with matching DbGuid, then caches the array
        /// under its media server.
        /// </summary>
        protected void OnGetMediaServerCameraList(ObjectList objectList)
        {
            if (objectList != null)
            {
                if (objectList.MsCamera != null)
                {
                    if (objectList.MsCamera.Length > 0)
                    {
                        assignmentMediaServerViewModel.SetCameraModels(objectList.MsCamera);
                        foreach (var msCamera in objectList.MsCamera)
                        {
                            MediaServerModel cameraModel = CamerasForSelectedMediaServer.FirstOrDefault(c => ((MediaServerModel)c).UID == Guid.Parse(msCamera.DbGuid.ToString())) as MediaServerModel;
                            if (cameraModel != null)
                            {
                                cameraModel.camInfo = msCamera;
                            }
                        }


                        // The whole array is filed under the first camera's DbParentGuid, so every
                        // camera in one reply is taken to belong to that server. Remove then Add
                        // replaces any earlier array, because SortedList.Add throws on a duplicate
                        // key.
                        if (dicMsCameras.ContainsKey(Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString())))
                            dicMsCameras.Remove(Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()));
                        dicMsCameras.Add(Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()), objectList.MsCamera);
                        if (assignmentMediaServerViewModel.CurrentMediaServer != null)
                        {
                            if (assignmentMediaServerViewModel.CurrentMediaServer.UID == Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()))
                            {
                                // Fills the shown list only while it is empty. This covers a
                                // server that was selected before its camera data arrived; an
                                // already populated list is left to the per-camera updates above.
                                if (CamerasForSelectedMediaServer.Count == 0)
                                {
                                    CamerasForSelectedMediaServer = GetCamerasForSelectedMediaServer(Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()));
                                    foreach (MediaServerModel model in CamerasForSelectedMediaServer)
                                    {
                                        model.Parent = rootCameraModel;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both arguments may be tree nodes of any depth. Each one is walked up through Parent
        /// until a MEDIA_SERVER node is reached, so selecting a disk or a camera counts as
        /// selecting its server.
        /// </summary>
        private object OnChangeMediaServerModelSelection(MediaServerModel oldModel, MediaServerModel newModel)
        {
            MediaServerModel oldCurrentMediaServerModel = oldModel;
            MediaServerModel currentSelectedMediaServerModel = newModel;

            bool bSelectedChange = false;

            // Treated as a change: a null new selection clears the list, and a null old selection
            // with a non-null new one loads the new server's cameras.
            if (currentSelectedMediaServerModel == null) bSelectedChange = true;
            else
            {
                while (currentSelectedMediaServerModel.modelType != MediaServerModel.ModelType.MEDIA_SERVER)
                {
                    currentSelectedMediaServerModel = currentSelectedMediaServerModel.Parent as MediaServerModel;
                }
                if (oldCurrentMediaServerModel == null) bSelectedChange = true;
                else
                {
                    while (oldCurrentMediaServerModel.modelType != MediaServerModel.ModelType.MEDIA_SERVER)
                    {
                        oldCurrentMediaServerModel = oldCurrentMediaServerModel.Parent as MediaServerModel;
                    }
                    // Moving between disks or cameras of the same server leaves the shown list,
                    // and its selection, untouched.
                    if (oldCurrentMediaServerModel.UID != currentSelectedMediaServerModel.UID) bSelectedChange = true;
                }
            }
            if (bSelectedChange)
            {
                ObservableCollection<EnhancedTreeViewItem> cameraList = new ObservableCollection<EnhancedTreeViewItem>();
                if (currentSelectedMediaServerModel != null)
                {
                    cameraList = GetCamerasForSelectedMediaServer(currentSelectedMediaServerModel.UID);
                }
                CamerasForSelectedMediaServer = cameraList;
                foreach (MediaServerModel model in CamerasForSelectedMediaServer)
                {
                    model.Parent = rootCameraModel;
                }
            }
            // The return value has no meaning; the callback signature requires an object.
            return null;
        }

        /// <summary>
        /// Returns an empty collection unless the server appears both in the assignment model's
        /// camera dictionary and in dicMsCameras. Data from both the tree and the camera list reply
        /// is therefore needed before anything is shown.
        /// </summary>
        ObservableCollection<EnhancedTreeViewItem> GetCamerasForSelectedMediaServer(Guid UID)
        {
            ObservableCollection<EnhancedTreeViewItem> cameraList = new ObservableCollection<EnhancedTreeViewItem>();
            if (assignmentMediaServerViewModel.dicCamerasInMediaServers.ContainsKey(UID))
            {
                if (dicMsCameras.ContainsKey(UID))
                {

                    // Sorted by CreateTime, with each entry wrapped in a new MediaServerModel. The
                    // lazy query is run once, when the ObservableCollection is built from it.
                    IEnumerable<MediaServerModel> cams = assignmentMediaServerViewModel.dicCamerasInMediaServers[UID].OrderBy(e => e.CreateTime).Select(e => new MediaServerModel(e, true));
                    cameraList = new ObservableCollection<EnhancedTreeViewItem>(cams);
                    MsCamera[] deviceCams = dicMsCameras[UID];
                    foreach (MediaServerModel cameraModel in cameraList)
                    {
                        MsCamera msCam = null;
                        // Attaches the cached MsCamera with the same DbGuid. A model without a
                        // match keeps whatever camInfo its constructor gave it.
                        if ((msCam = deviceCams.FirstOrDefault(c => Guid.Parse(c.DbGuid.ToString()) == cameraModel.UID)) != null)
                            cameraModel.camInfo = msCam;
                    }
                }
            }
            return cameraList;
        }

        /// <summary>
        /// Renames entries in the server tree, then in the shown camera list, after the device-name
        /// display option changes.
        /// </summary>
        void OnChangeUseDeviceNameOption(Message message)
        {
            assignmentMediaServerViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
            for (int i = 0; i < CamerasForSelectedMediaServer.Count; i++)
            {
                CMCommUtil.RefreshDeviceAndCameraName(CamerasForSelectedMediaServer[i]);
            }
        }

        #region Command
        /// <summary>
        /// Each read returns a new RelayCommand over the same method.
        /// </summary>
        public ICommand AssignCommand
        {
            get
            {
                return new RelayCommand(AssignExecute);
            }
        }
        public ICommand DeassignCommand
        {
            get
            {
                return new RelayCommand(DeassignExecute);
            }
        }

        private void AssignExecute()
        {

            // A target is needed, and it must be a disk node rather than a server or camera. The
            // disk's name decides which bit is set.
            if (assignmentMediaServerViewModel.SelectedMediaServerModel == null || assignmentMediaServerViewModel.SelectedMediaServerModel.modelType != MediaServerModel.ModelType.DISK)
            {
                OneBtnMessageViewModel messageModel = new OneBtnMessageViewModel();
                messageModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_NO_MEDIASERVER_DISK_SELECT");
                messageModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageModel);
                return;
            }

            if (selectedCameras.Count == 0)
            {
                OneBtnMessageViewModel messageModel = new OneBtnMessageViewModel();
                messageModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_NO_CAMERA_SELECT");
                messageModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageModel);
                return;
            }

            ObjectList objlist = new ObjectList();
            // Cameras already present under the chosen disk are skipped. The rest are sent as
            // copies of their camInfo, so the shown models are not changed before the server
            // replies.
            objlist.MsCamera = selectedCameras.Where(e => CMCommUtil.FindUnitModelByUID(assignmentMediaServerViewModel.SelectedMediaServerModel.Children, e.UID) == null).Select(e => e.camInfo.Copy()).ToArray();
            tempSelectedCams = objlist.Copy<ObjectList>();

            // If every selected camera is already on that disk, nothing is sent and no loading
            // indicator is shown.
            if (objlist.MsCamera.Length > 0)
            {
                foreach (MsCamera obj in objlist.MsCamera)
                {
                    // Tries each single-bit value from 2^0 to 2^25 and uses the first one whose
                    // VNPE_DRIVE_INDEX name occurs in the disk name. For example, a first match at
                    // index 3 gives disk = 8, and Disk gains bit 8 while keeping its other bits.
                    for (int diskMask = 0; diskMask < 26; diskMask++)
                    {
                        uint disk = (uint)Math.Pow(2, diskMask);
                        if (assignmentMediaServerViewModel.SelectedMediaServerModel.diskInfo.DiskName.Contains(((VNPE_DRIVE_INDEX)disk).ToString()))
                        {
                            obj.Disk = obj.Disk | disk;
                            break;
                        }
                    }
                }
                configMan.RequestCall(REQ_TYPE.SET, SUB_REQ_TYPE.UPDATE_CAM_INFO, objlist);
                messenger.DoLoading(true);
            }
        }

        /// <summary>
        /// Only camera nodes can be deassigned, and only from one media server per request. Each
        /// failed check shows a warning and returns without sending anything.
        /// </summary>
        private void DeassignExecute()
        {
            if (assignmentMediaServerViewModel.SelectedMediaServerModels.Count == 0)
            {
                OneBtnMessageViewModel messageModel = new OneBtnMessageViewModel();
                messageModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_NO_CAMERA_SELECT");
                messageModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageModel);
                return;
            }
            if (assignmentMediaServerViewModel.SelectedMediaServerModels.FirstOrDefault(m => m.modelType != MediaServerModel.ModelType.CAMERA) != null)
            {
                OneBtnMessageViewModel messageModel = new OneBtnMessageViewModel();
                messageModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_ONLY_CAMERA_CAN_DEASSIGN");
                messageModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageModel);
                return;
            }

            // Fails when any two selected cameras have different ParentUuid values, meaning they
            // sit under different media servers.
            if (assignmentMediaServerViewModel.SelectedMediaServerModels.Count > 1 && assignmentMediaServerViewModel.SelectedMediaServerModels.FirstOrDefault(m => assignmentMediaServerViewModel.SelectedMediaServerModels.FirstOrDefault(c => c.ParentUuid != m.ParentUuid) != null) != null)
            {
                OneBtnMessageViewModel messageModel = new OneBtnMessageViewModel();
                messageModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_ONLY_ONE_MEDIASERVER_CAN_DEASSIGN");
                messageModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageModel);
                return;
            }


            // One MsCamera per camera: a camera selected under two disks reuses the entry already
            // in objList, so both disk bits are changed on the same object.
            List<MsCamera> objList = new List<MsCamera>();
            foreach (MediaServerModel deassignCamera in assignmentMediaServerViewModel.SelectedMediaServerModels)
            {
                // cam 은 disk위치에상관없이 동일하기때문에 리스트에 추가되어있는것으로 체크해준다.
                MsCamera mediaModel = objList.FirstOrDefault(c => c.DbGuid == deassignCamera.camInfo.DbGuid);
                if (mediaModel == null)
                {
                    // Uses the model's own camInfo object, so the mask is changed in place on the
                    // shown model before the request is sent.
                    mediaModel = deassignCamera.camInfo;
                }

                // The bit comes from the parent disk's name by the same lookup as in
                // AssignExecute. XOR clears that bit when it is set; for example, a Disk of 12
                // with bit 4 becomes 8.
                for (int diskMask = 0; diskMask < 26; diskMask++)
                {
                    uint disk = (uint)Math.Pow(2, diskMask);
                    if ((deassignCamera.Parent as MediaServerModel).diskInfo.DiskName.Contains(((VNPE_DRIVE_INDEX)disk).ToString()))
                    {
                        mediaModel.Disk = mediaModel.Disk ^ disk;
                        objList.Add(mediaModel);
                        break;
                    }
                }

            }
            ObjectList info = new ObjectList();
            info.MsCamera = objList.ToArray();
            // Sent as the same UPDATE_CAM_INFO request as assignment, so its reply goes through
            // the same OnUpdateMSCameraInfo handler in StartService.
            configMan.RequestCall(REQ_TYPE.SET, SUB_REQ_TYPE.UPDATE_CAM_INFO, info);
            messenger.DoLoading(true);
        }
        #endregion
    }
}
