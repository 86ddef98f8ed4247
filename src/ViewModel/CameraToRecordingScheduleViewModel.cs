/*
 * Keeps two trees in step for assigning cameras to recording schedules: a media-server tree of
 * cameras, and a schedule tree that holds copies of each assigned server and camera. StartService
 * registers the messenger handlers and requests the unit list. OnGetUnitList builds both trees and
 * asks for each server's camera info, and OnGetMediaServerCameraList merges that info in.
 * AssignExecute and DeassignExecute send camera records with a new or null ScheduleGuid to the
 * configuration manager. OnUpdateMSCameraInfo applies the response to both trees, and
 * OnEventOfRsCamInfo applies pushed disk-state events. dicMSCamera and notRecordedCameras are
 * shared by all of these handlers and by both commands.
 */
using System;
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
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Overrides StartService, StopService and CheckModification from ConfigViewModel. The message
    /// handlers below run only after StartService has registered them.
    /// </summary>
    public class CameraToRecordingScheduleViewModel : ConfigViewModel
    {
        /// <summary>
        /// Created lazily on the first read of Instance. The constructor is public, so other
        /// instances can still be built, and each one resolves its own services.
        /// </summary>
        private static CameraToRecordingScheduleViewModel instance;
        public static CameraToRecordingScheduleViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new CameraToRecordingScheduleViewModel();

                return instance;
            }
        }

        #region difinition
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        private Dispatcher mainThreadDispatcher;

        /// <summary>
        /// Schedule tree: each recording schedule holds copies of media-server nodes, and those
        /// copies hold copies of their assigned cameras.
        /// </summary>
        private AssignmentRecordingScheduleViewModel assignmentRecordingScheduleViewModel;
        /// <summary>
        /// Media-server tree: each server with its camera nodes. A camera node is disabled once it
        /// has a schedule and removed while its Disk value is 0.
        /// </summary>
        private MediaServerCameraViewModel mediaServerCameraViewModel;
        /// <summary>
        /// Latest MsCamera record per camera UID. Both commands build requests only from entries
        /// here, so a camera missing from this list is never sent.
        /// </summary>
        private SortedList<Guid, MsCamera> dicMSCamera;
        /// <summary>
        /// Camera nodes taken out of the media-server tree because their Disk value was 0, keyed by
        /// UID so OnEventOfRsCamInfo can put them back. SortedList.Add throws on a duplicate key,
        /// so a UID must leave this list before it can be added again.
        /// </summary>
        private SortedList<Guid, UnitModel> notRecordedCameras;
        #endregion

        #region Property
        public MediaServerCameraViewModel MediaServerCameraViewModel
        {
            get
            {
                return mediaServerCameraViewModel;
            }
            set
            {
                mediaServerCameraViewModel = value;
                RaisePropertyChanged("MediaServerCameraViewModel");
            }
        }

        public AssignmentRecordingScheduleViewModel AssignmentRecordingScheduleViewModel
        {
            get
            {
                return assignmentRecordingScheduleViewModel;
            }
            set
            {
                assignmentRecordingScheduleViewModel = value;
                RaisePropertyChanged("AssignmentRecordingScheduleViewModel");
            }
        }
        #endregion

        #region Command

        /// <summary>
        /// Each read builds a new RelayCommand around AssignExecute with no CanExecute, so all
        /// validation happens inside the handler through warning dialogs.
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

        #endregion

        #region Function

        /// <summary>
        /// Handlers are registered before the GET_UNIT_LIST request goes out, so its reply has a
        /// listener. The GetUnitList handler removes itself after its first call, so the full load
        /// runs once per StartService.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            // The payload is cast with as, so a payload of another type arrives as null and
            // OnGetMediaServerCameraList ignores it.
            messenger.Messenger.Register<Message>("GetMediaServerCameraList",
                (Message x) => OnGetMediaServerCameraList(x.Payload as ObjectList));
            messenger.Messenger.Register<Message>("OnUpdateMSCameraInfo", OnUpdateMSCameraInfo);
            messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            messenger.Messenger.Register<Message>("GetMediaServerInfoFromRepository", 
                OnGetMediaServerInfoFromRepository);
            // The message name and the handler name differ; the handler applies disk-state events
            // for one media server.
            messenger.Messenger.Register<Message>("EventOfMsCamInfo", OnEventOfRsCamInfo);

            configMan.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.GET_UNIT_LIST, new List<BaseObj>());
        }

        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        /// <summary>
        /// Resolves services from the App container, so the container must be set up before the
        /// first construction. Both trees allow multi-selection, which lets the commands act on
        /// several cameras or servers at once.
        /// </summary>
        public CameraToRecordingScheduleViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();

            assignmentRecordingScheduleViewModel = new AssignmentRecordingScheduleViewModel();
            assignmentRecordingScheduleViewModel.IsMultiSelectTree = true;
            mediaServerCameraViewModel = new MediaServerCameraViewModel();
            mediaServerCameraViewModel.IsMultiSelectTree = true;

            // Captures the dispatcher of whichever thread runs this constructor.
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;

            dicMSCamera = new SortedList<Guid, MsCamera>();
            notRecordedCameras = new SortedList<Guid, UnitModel>();
        }

        /// <summary>
        /// Always reports no unsaved changes. Assignment changes go out as requests when the
        /// commands run and are not held here.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }

        /// <summary>
        /// Rebuilds both trees from the same unit list, then clears both caches because their
        /// entries refer to nodes of the old trees. It then sends one GET_MS_INFO_WITH_GUID request
        /// per media server, and the camera lists that reach OnGetMediaServerCameraList refill the
        /// caches. A null payload is passed unchanged to both Set methods.
        /// </summary>
        private void OnGetUnitList(Message message)
        {
            List<BaseObj> unitList = message.Payload as List<BaseObj>;

            assignmentRecordingScheduleViewModel.SetRecordingSchedules(unitList);
            mediaServerCameraViewModel.SetMediaServerModels(unitList);

            dicMSCamera.Clear();
            notRecordedCameras.Clear();
            foreach (UnitModel ms in mediaServerCameraViewModel.MediaServers)
            {
                configMan.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.GET_MS_INFO_WITH_GUID, ms.UID);
            }

            // After this call, further GetUnitList messages are ignored until StartService
            // registers the handler again.
            messenger.Messenger.DeRegister("GetUnitList", (Action<Message>)OnGetUnitList);
        }

        /// <summary>
        /// Forwards only the lists that hold at least one camera. A null payload, or one of another
        /// type, does nothing.
        /// </summary>
        private void OnGetMediaServerInfoFromRepository(Message message)
        {
            List<ObjectList> objectLists = message.Payload as List<ObjectList>;
            if (objectLists != null)
            {
                foreach (var objectList in objectLists)
                {
                    if (objectList.MsCamera != null && objectList.MsCamera.Length > 0)
                        OnGetMediaServerCameraList(objectList);
                }
            }
        }

        /// <summary>
        /// Merges one server's camera list into both trees. Every camera is treated as belonging to
        /// the server named by the first camera's DbParentGuid; if that server is not in the tree,
        /// the whole list is skipped. Example: server M has A (Disk 0), B (schedule S) and C (no
        /// schedule). A is removed from M and parked. B and C are cached. A copy of M is found or
        /// created under S and given a copy of B, and B is disabled. C stays enabled, so M stays
        /// enabled.
        /// </summary>
        private void OnGetMediaServerCameraList(ObjectList objectList)
        {
            if (objectList == null) return;
            if (objectList.MsCamera == null) return;
            if (objectList.MsCamera.Length <= 0) return;

            UnitModel assignMs;
            UnitModel recordingSchedule, recordingMs, child;

            // Guid.Parse on the ToString value throws FormatException if the id is not a GUID
            // string.
            assignMs =
                (UnitModel)mediaServerCameraViewModel.MediaServers.FirstOrDefault(u => ((UnitModel)u).UID ==
                    Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()));
            if (assignMs == null) return;

            foreach (MsCamera msCamera in objectList.MsCamera)
            {
                // A camera unknown to the server's node is skipped entirely and does not enter the
                // cache.
                UnitModel msCameraUnit = (UnitModel)assignMs.Children.FirstOrDefault(u => ((UnitModel)u).UID == Guid.Parse(msCamera.DbGuid.ToString()));

                if (msCameraUnit == null) continue;

                // Disk 0 removes the camera from the server and parks it before the caching step,
                // so this method never puts such a camera into dicMSCamera.
                if (msCamera.Disk == 0)
                {
                    assignMs.DeleteChild(msCameraUnit);
                    notRecordedCameras.Add(msCameraUnit.UID, msCameraUnit);
                    continue;
                }

                // Remove followed by Add replaces any entry left from an earlier load, because
                // SortedList.Add alone would throw on that key.
                if (dicMSCamera.ContainsKey(Guid.Parse(msCamera.DbGuid.ToString())))
                    dicMSCamera.Remove(Guid.Parse(msCamera.DbGuid.ToString()));
                dicMSCamera.Add(Guid.Parse(msCamera.DbGuid.ToString()), msCamera);

                // A camera without a schedule stays enabled in the media-server tree and gets no
                // copy in the schedule tree.
                if (msCamera.ScheduleGuid == null) continue;

                recordingSchedule =
                    (UnitModel)assignmentRecordingScheduleViewModel.RecordingSchedules.FirstOrDefault(
                    u => ((RecordSchedule)((UnitModel)u).Unit).Uuid == Guid.Parse(msCamera.ScheduleGuid.ToString()));

                // A ScheduleGuid that matches no loaded schedule also skips the disable step
                // below, so that camera stays enabled.
                if (recordingSchedule == null) continue;

                recordingMs = null;
                // Reuses the schedule's existing copy of this server, so several cameras of one
                // server under one schedule share a single server node.
                if ((recordingMs = (UnitModel)recordingSchedule.Children.FirstOrDefault(u => ((UnitModel)u).UID == assignMs.UID)) == null)
                {
                    recordingMs = new UnitModel(assignMs.BaseUnit);
                    recordingSchedule.AddChild(recordingMs);
                    recordingMs.Parent = recordingSchedule;
                }

                // The schedule tree gets a new UnitModel over the same BaseUnit, not the
                // media-server node itself. The camera therefore appears in both trees, each node
                // with its own parent and enabled state.
                child = new UnitModel(msCameraUnit.BaseUnit);
                recordingMs.AddChild(child);
                child.Parent = recordingMs;

                // A disabled camera counts as already assigned, and AssignExecute sends only
                // enabled cameras.
                msCameraUnit.IsEnabled = false;
            }

            //관리 카메라에서 할당된 녹화스케줄 가지고 있던 녹화서버들을 모두 메모리에 로드
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(assignmentRecordingScheduleViewModel.RecordingSchedules, 
                ref assignmentRecordingScheduleViewModel.linearDevices);

            // The server is disabled when none of its remaining cameras is enabled, which includes
            // the case where it has no cameras left.
            if (assignMs.Children.FirstOrDefault(c => c.IsEnabled) == null)
            {
                assignMs.IsEnabled = false;
            }
        }

        /// <summary>
        /// Handles the result of an ASSIGN_TO_CRUD request. The payload must be a two-element array
        /// holding the returned ObjectList and its RES_CODE. On success, the first camera decides
        /// the branch: a non-null ScheduleGuid means assign and a null one means deassign, so all
        /// cameras in one response are expected to share that state.
        /// </summary>
        private void OnUpdateMSCameraInfo(Message message)
        {
            object[] objArray = message.Payload as object[];
            if (objArray != null)
            {
                if (objArray.Length == 2)
                {
                    if ((RES_CODE)objArray[1] == RES_CODE.SUCCESS)
                    {
                        ObjectList objContainer = objArray[0] as ObjectList;
                        if (objContainer != null)
                        {
                            if (objContainer.MsCamera != null)
                            {
                                if (objContainer.MsCamera.Length > 0)
                                {
                                    if (objContainer.MsCamera[0].ScheduleGuid != null)
                                    {
                                        //녹화서버 CRUD
                                        // 녹화서버 유니트를 생성시킴.
                                        UnitModel recordingSchedule =
                                            (UnitModel)assignmentRecordingScheduleViewModel.RecordingSchedules.FirstOrDefault(
                                                u => ((RecordSchedule)((UnitModel)u).Unit).Uuid ==
                                                    Guid.Parse(objContainer.MsCamera[0].ScheduleGuid.ToString()));

                                        // The schedule and the server are both found from the
                                        // first camera only. If either one is missing, the trees
                                        // are left unchanged, but the linear device list below is
                                        // still rebuilt.
                                        UnitModel assignedMediaServer =
                                            (UnitModel)mediaServerCameraViewModel.MediaServers.FirstOrDefault(
                                                u => ((UnitModel)u).UID ==
                                                    Guid.Parse(objContainer.MsCamera[0].DbParentGuid.ToString()));

                                        if ((recordingSchedule != null) && (assignedMediaServer != null))
                                        {
                                            UnitModel recordingMs =
                                                (UnitModel)recordingSchedule.Children.FirstOrDefault(u => ((UnitModel)u).UID == assignedMediaServer.UID);
                                            // Creates the schedule's copy of this server only when
                                            // the schedule does not hold one yet.
                                            if (recordingMs == null)
                                            {
                                                recordingMs = new UnitModel(assignedMediaServer.BaseUnit);
                                                recordingSchedule.AddChild(recordingMs);
                                                recordingMs.Parent = recordingSchedule;
                                            }

                                            // Each returned record is written into dicMSCamera
                                            // with the indexer, which adds or replaces and so
                                            // never throws on a UID already present.
                                            foreach (MsCamera assignedMsCamera in objContainer.MsCamera)
                                            {
                                                //할당된 카메라를 갱신시킴.
                                                dicMSCamera[Guid.Parse(assignedMsCamera.DbGuid.ToString())] = assignedMsCamera;

                                                //카메라의 처리 : 기존 녹화서버에서 삭제
                                                UnitModel assignedCamera = null;
                                                // Removes any existing copy of the camera anywhere
                                                // in the schedule trees first, so the camera moves
                                                // instead of showing twice. Example: camera B under
                                                // S1 reassigned to S2 loses its S1 copy here and
                                                // gains an S2 copy below.
                                                if ((assignedCamera =
                                                     CMCommUtil.FindUnitModelByUID(assignmentRecordingScheduleViewModel.RecordingSchedules,
                                                                                   Guid.Parse(assignedMsCamera.DbGuid.ToString()))) != null)
                                                {
                                                    assignedCamera.Parent.Children.Remove(assignedCamera);
                                                }

                                                // 녹화서버에 카메라 유니트를 생성시킴.
                                                UnitModel assignedMsCameraUnit = (UnitModel)assignedMediaServer.
                                                    Children.FirstOrDefault(u => ((UnitModel)u).UID == Guid.Parse(assignedMsCamera.DbGuid.ToString()));
                                                // A camera unknown to the media-server tree has
                                                // already lost its old copy above but gets no new
                                                // one.
                                                if (assignedMsCameraUnit == null) continue;
                                                UnitModel child = new UnitModel(assignedMsCameraUnit.BaseUnit);
                                                recordingMs.AddChild(child);
                                                child.Parent = recordingMs;

                                                assignedMsCameraUnit.IsEnabled = false;
                                            }

                                            // 할당된 카메라를 생성순으로 정렬 하여준다.
                                            ObservableCollection<EnhancedTreeViewItem> children = new ObservableCollection<EnhancedTreeViewItem>(recordingMs.Children.OrderBy(e => ((UnitModel)e).CreateTime));
                                            recordingMs.Children = children;

                                            // The server is disabled once all of its cameras are
                                            // assigned.
                                            if (assignedMediaServer.Children.
                                                FirstOrDefault(c => c.IsEnabled) == null)
                                            {
                                                assignedMediaServer.IsEnabled = false;
                                            }

                                        }
                                    }
                                    else
                                    {
                                        //녹화서버 CRUD 페이지나 카메라 CRUD페이지의 녹화스케줄 탭에서도 디어사인된 것에 대한 UI 반영
                                        UnitModel assignedMediaServer =
                                            (UnitModel)mediaServerCameraViewModel.MediaServers.FirstOrDefault(
                                                m => ((UnitModel)m).UID == Guid.Parse(objContainer.MsCamera[0].DbParentGuid.ToString()));

                                        // Only cameras already in dicMSCamera are handled. The
                                        // returned record has a null ScheduleGuid, so the old
                                        // schedule is found through the cached record, which this
                                        // branch does not overwrite.
                                        foreach (MsCamera deassignedMsCamera in objContainer.MsCamera)
                                        {
                                            if (dicMSCamera.ContainsKey(Guid.Parse(deassignedMsCamera.DbGuid.ToString())))
                                            {
                                                MsCamera deassigningMsCamera = dicMSCamera[Guid.Parse(deassignedMsCamera.DbGuid.ToString())];

                                                //할당된 카메라를 메모리에서 제거
                                                var recordingSchedule = (UnitModel)assignmentRecordingScheduleViewModel.RecordingSchedules.FirstOrDefault(
                                                    r => deassigningMsCamera.ScheduleGuid != null && ((RecordSchedule)((UnitModel)r).Unit).Uuid == Guid.Parse(deassigningMsCamera.ScheduleGuid.ToString())
                                                    );

                                                if (recordingSchedule != null)
                                                {
                                                    // The schedule's copy of the server is matched by
                                                    // the camera's DbParentGuid, the UID of the media
                                                    // server that owns the camera.
                                                    UnitModel recordingMs = (UnitModel)recordingSchedule.Children.FirstOrDefault(
                                                            m => ((UnitModel)m).UID == Guid.Parse(deassignedMsCamera.DbParentGuid.ToString())
                                                            );
                                                    if (recordingMs != null)
                                                    {
                                                        //할당된 카메라를 Ui에서 삭제
                                                        UnitModel recordingCamera = (UnitModel)recordingMs.Children.FirstOrDefault(
                                                            c => ((UnitModel)c).UID == Guid.Parse(deassignedMsCamera.DbGuid.ToString())
                                                            );

                                                        if (recordingCamera != null)
                                                        {
                                                            recordingMs.DeleteChild(recordingCamera);

                                                            //녹화 서버 밑에 카메라가 한대도 없으면 녹화 스케줄에서 녹화서버 항목 없앰.
                                                            if (recordingMs.Children.Count == 0)
                                                            {
                                                                recordingSchedule.DeleteChild(recordingMs);
                                                            }
                                                        }
                                                    }
                                                }

                                                //디어사인 됬으니까 다시 카메라 CRUD 페이지로 보낸다.
                                                if (assignedMediaServer != null)
                                                {
                                                    // Re-enabling the camera node makes it selectable
                                                    // for AssignExecute again. Its server is re-enabled
                                                    // as well, since it now has at least one enabled
                                                    // camera.
                                                    UnitModel deassignedCameraUnit = (UnitModel)assignedMediaServer.Children.FirstOrDefault(
                                                        c => ((UnitModel)c).UID == Guid.Parse(deassignedMsCamera.DbGuid.ToString())
                                                        );
                                                    if (deassignedCameraUnit != null)
                                                    {
                                                        deassignedCameraUnit.IsEnabled = true;

                                                        if (assignedMediaServer.IsEnabled == false)
                                                            assignedMediaServer.IsEnabled = true;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    //관리 카메라에서 할당된 녹화스케줄 가지고 있던 녹화서버들을 모두 메모리에 로드
                                    CMCommUtil.GetLinearUnitModelsFromRootUnitModels(assignmentRecordingScheduleViewModel.RecordingSchedules, 
                                        ref assignmentRecordingScheduleViewModel.linearDevices);
                                }
                            }
                        }
                    }
                    else if ((int)objArray[1] == 4133) // 그냥 짧게 메시지를 처리 하기 위해서 RES_CODE의 정의 되지 않은 부분을 사용함.
                    {
                        // Shows a single-button warning and leaves both trees unchanged for this
                        // response.
                        OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                        vm.Message = TranslationManager.Instance.Translate("IDS_CMS_RECORDING_SERVER_NOT_READY") as string;
                        vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                        dialog.ShowDialog(this, vm);
                    }
                }
                // Runs for every object-array payload, whether successful or not, and clears the
                // loading state set when the request was sent. A payload of any other type leaves
                // that state on.
                messenger.DoLoading(false);
            }
        }

        /// <summary>
        /// Both trees refresh their display names; the caches are not touched.
        /// </summary>
        private void OnChangeUseDeviceNameOption(Message message)
        {
            assignmentRecordingScheduleViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
            mediaServerCameraViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
        }

        /// <summary>
        /// 변경된 언어에 맞는 모델으로 갱신.
        /// </summary>
        protected void OnUpdateUnitList(Message message)
        {
            // A payload that is not an IEnumerable<BaseObj> is ignored. Unlike OnGetUnitList, this
            // updates the trees in place and leaves the caches and server requests alone.
            IEnumerable<BaseObj> unitList = message.Payload as IEnumerable<BaseObj>;
            if (unitList != null)
            {
                assignmentRecordingScheduleViewModel.UpdateUnitList(unitList);
                mediaServerCameraViewModel.UpdateUnitList(unitList);
            }
        }

        /// <summary>
        /// CMS_API 이벤트 노티 관련
        /// </summary>
        protected void OnEventOfRsCamInfo(Message message)
        {
            // Applies a pushed event for one media server, whose UID is objList.DbGuid. Cameras
            // with Disk 0 count as deassigned and all others as recovered. The schedule tree is
            // updated first, then the media-server tree. A null payload, a null camera array or an
            // empty array does nothing.
            ObjectList objList = message.Payload as ObjectList;
            if (objList != null)
            {
                if (objList.MsCamera != null)
                {
                    if (objList.MsCamera.Length > 0)
                    {
                        List<MsCamera> deassignedCameras = objList.MsCamera.Where(e => e.Disk == 0).ToList();
                        List<MsCamera> recoveredCameras = objList.MsCamera.Where(e => e.Disk != 0).ToList();

                        #region 녹화스케줄 별 카메라 복구 및 디어사인 에 대한 처리.
                        // Reused across the loop passes and after the loop; each pass assigns it a
                        // new value before using it.
                        UnitModel mediaServer = null;
                        foreach (UnitModel recordingSchedule in assignmentRecordingScheduleViewModel.RecordingSchedules)
                        {
                            // A recovered camera without a ScheduleGuid is never restored under a
                            // schedule. Here Guid.Parse takes the ScheduleGuid string directly.
                            List<MsCamera> recoveredCamerasFromSchedule = recoveredCameras.FindAll(
                                c => c.ScheduleGuid != null &&
                                Guid.Parse(c.ScheduleGuid) == ((RecordSchedule)recordingSchedule.Unit).Uuid
                                );

                            // This schedule's copy of the event's server, or null if the schedule
                            // does not hold one.
                            mediaServer = (UnitModel)recordingSchedule.Children.FirstOrDefault(m => ((UnitModel)m).UID == Guid.Parse(objList.DbGuid.ToString()));

                            if (recoveredCamerasFromSchedule.Count > 0)
                            {
                                foreach (MsCamera recoveredCamera in recoveredCamerasFromSchedule)
                                {
                                    bool needToAdd = false;
                                    if (mediaServer == null) //녹화스케줄에 속하지 않으면 녹화 스케줄에 아이템 추가.
                                    {
                                        // The schedule's new server copy is built over the
                                        // BaseUnit of the node in the media-server tree.
                                        UnitModel recordingMediaServer = (UnitModel)mediaServerCameraViewModel.MediaServers.FirstOrDefault(
                                                m => ((UnitModel)m).UID == Guid.Parse(objList.DbGuid.ToString())
                                                );

                                        if (recordingMediaServer != null)
                                        {
                                            mediaServer = new UnitModel(recordingMediaServer.BaseUnit);
                                            recordingSchedule.Children.Add(mediaServer);
                                            mediaServer.Parent = recordingSchedule;
                                        }
                                        needToAdd = true;
                                    }
                                    else if (mediaServer.Children.FirstOrDefault(
                                        c => ((UnitModel)c).UID == Guid.Parse(recoveredCamera.DbGuid.ToString())) == null)
                                    {
                                        needToAdd = true;
                                    }

                                    if (needToAdd)
                                    {
                                        // Only cameras parked in notRecordedCameras are restored
                                        // under the schedule. Because they are taken out of that
                                        // list here, the media-server section below no longer
                                        // finds them there.
                                        if (notRecordedCameras.ContainsKey(Guid.Parse(recoveredCamera.DbGuid.ToString())))
                                        {
                                            UnitModel recoveredUnit = new UnitModel(notRecordedCameras[Guid.Parse(recoveredCamera.DbGuid.ToString())].BaseUnit);
                                            mediaServer.Children.Add(recoveredUnit);
                                            recoveredUnit.Parent = mediaServer;
                                            notRecordedCameras.Remove(Guid.Parse(recoveredCamera.DbGuid.ToString()));
                                            // The cache gets the recovered record, so both
                                            // commands build their requests from current data.
                                            dicMSCamera[Guid.Parse(recoveredCamera.DbGuid.ToString())] = recoveredCamera;
                                        }
                                    }
                                }
                            }

                            // Runs even when no camera was recovered, so a pass may only remove
                            // deassigned cameras from an existing server copy.
                            if (mediaServer != null)
                            {
                                // 디어사인된 카메라는 녹화 스케줄 밑에서 삭제.
                                for (int index = mediaServer.Children.Count - 1; index >= 0; index--)
                                {
                                    // The loop runs from the last index so that RemoveAt never
                                    // shifts children not yet visited. Example: for [A, B, C] with
                                    // A and C deassigned, index 2 removes C, index 1 keeps B and
                                    // index 0 removes A, leaving [B].
                                    UnitModel updatedCamera = (UnitModel)mediaServer.Children[index];
                                    MsCamera updatedDataCamera = deassignedCameras.Find(c => Guid.Parse(c.DbGuid.ToString()) == updatedCamera.UID);

                                    if (updatedDataCamera != null)
                                    {
                                        mediaServer.Children.RemoveAt(index);

                                        // The cache keeps the Disk 0 record, so a later recovery
                                        // event finds the camera already known.
                                        dicMSCamera[updatedCamera.UID] = updatedDataCamera;
                                    }
                                }

                                //해당 녹화서버밑에 카메라가 아무것도 없어진 경우
                                if (mediaServer.Children.Count == 0)
                                    mediaServer.Parent.Children.Remove(mediaServer);
                            }
                        }
                        #endregion

                        // 카메라 CRUD 페이지 중 녹화 서버에 해당하는 아이템 찾음.
                        mediaServer = (UnitModel)mediaServerCameraViewModel.MediaServers.FirstOrDefault(
                            m => ((UnitModel)m).UID == Guid.Parse(objList.DbGuid.ToString()));
                        // Updates the media-server tree for the same server. If the server is not
                        // in that tree, only the schedule tree changes.
                        if (mediaServer != null)
                        {
                            #region 카메라 CRUD 페이지에서 녹화서버에 대한 카메라 디어사인에 대한 처리
                            // 카메라 CRUD 페이지에서 녹화 서버 밑에 속한 카메라 리스트를 순회하면서 이벤트에 의해 디어사인된 목록에 
                            // 속해있는 카메라를 notRecordedCameras 로 옮김.
                            for (int i = mediaServer.Children.Count - 1; i >= 0; i--)
                            {
                                // A deassigned camera is parked with its existing node so it can
                                // be restored later. Add throws if that UID is already parked.
                                UnitModel updatedCamera = (UnitModel)mediaServer.Children[i];
                                if (deassignedCameras.Exists(
                                    c => Guid.Parse(c.DbGuid.ToString()) == updatedCamera.UID))
                                {
                                    notRecordedCameras.Add(((UnitModel)mediaServer.Children[i]).UID, (UnitModel)mediaServer.Children[i]);
                                    mediaServer.Children.RemoveAt(i);
                                }
                            }
                            #endregion

                            #region 갱신된 카메라 정보 표시.
                            // Recovered cameras missing from the server are put back. A parked
                            // camera returns as a new UnitModel over its BaseUnit. Otherwise a
                            // node found in the schedule trees is reused and shown disabled. A
                            // camera found in neither place is not shown.
                            foreach (MsCamera recoveredCamera in recoveredCameras)
                            {
                                if (mediaServer.Children.FirstOrDefault(
                                    c => ((UnitModel)c).UID == Guid.Parse(recoveredCamera.DbGuid.ToString())) == null)
                                {
                                    UnitModel recoveredUnit = null;
                                    if (notRecordedCameras.ContainsKey(Guid.Parse(recoveredCamera.DbGuid.ToString())))
                                    {
                                        recoveredUnit = new UnitModel(notRecordedCameras[Guid.Parse(recoveredCamera.DbGuid.ToString())].BaseUnit);
                                        notRecordedCameras.Remove(Guid.Parse(recoveredCamera.DbGuid.ToString())); 
                                    }
                                    else //삭제된 카메라는 notRecordedCameras 에 없다.
                                    {
                                        // This fallback also reaches cameras that the schedule
                                        // loop above restored, because that loop already removed
                                        // them from notRecordedCameras.
                                        recoveredUnit = CMCommUtil.FindUnitModelByUID(assignmentRecordingScheduleViewModel.RecordingSchedules,
                                            Guid.Parse(recoveredCamera.DbGuid.ToString()));

                                        if (recoveredUnit != null)
                                            recoveredUnit.IsEnabled = false; // 회색으로 표시.
                                    }

                                    if (recoveredUnit != null)
                                    {
                                        mediaServer.Children.Add(recoveredUnit);
                                        recoveredUnit.Parent = mediaServer;
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends assignment requests that put the selected cameras under the one selected recording
        /// schedule. The checks run in order, and each failure shows a warning and returns: no
        /// camera selected, no RecordSchedule selected, or more than one schedule selected. The
        /// trees are not changed here; OnUpdateMSCameraInfo applies the server's response.
        /// </summary>
        private void AssignExecute()
        {
            // 카메라가 선택되고 녹화 스케줄이 선택 되어흔 서버에게 1차적으로 신호를 보냄 : 카메라 List 데이터 변경에 대한 모든 처리.(CRUD 포함)
            // recorder : recordingscheduleguid 전체 삽입 : CRUD 자동 처리
            // camera(관리카메라만) : recordingscheduleguid set not null : CRUD 자동 처리
            // MsCamera.Guid, MsCamera.ScheduleGuid -> set List
            OneBtnMessageViewModel vm;

            if ((mediaServerCameraViewModel.SelectedItems == null) || (mediaServerCameraViewModel.SelectedItems.Count == 0))
            {
                vm = new OneBtnMessageViewModel();
                vm.Message = TranslationManager.Instance.Translate("IDS_CMS_NO_CAMERA_SELECT_FOR_ASSIGN") as string;
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
                return;
            }

            if ((assignmentRecordingScheduleViewModel.SelectedRecordingSchedule == null) ||
                (assignmentRecordingScheduleViewModel.SelectedRecordingSchedule.UnitType != (typeof(RecordSchedule))))
            {
                vm = new OneBtnMessageViewModel();
                vm.Message = TranslationManager.Instance.Translate("IDS_CMS_NO_RECORDING_SCHEDULE_FOR_ASSIGN") as string;
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
                return;
            }

            if (assignmentRecordingScheduleViewModel.SelectedRecordingSchedules.Count > 1)
            {
                vm = new OneBtnMessageViewModel();
                vm.Message = TranslationManager.Instance.Translate("IDS_CMS_ONLY_ONE_RECORDING_SCHEDULE_CAN_ASSIGN") as string;
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
                return;
            }

            RecordSchedule recordingSchedule = assignmentRecordingScheduleViewModel.SelectedRecordingSchedule.Unit as RecordSchedule;

            // Keeps only selection roots, meaning items whose parent is not also selected, so a
            // server and its cameras selected together are sent once. Example: selecting server M
            // with its cameras A and B gives [M], while selecting only A and B gives [A, B].
            List<UnitModel> mediaServerCameraTreeRoots =
                mediaServerCameraViewModel.SelectedItems.Where(
                e => mediaServerCameraViewModel.SelectedItems.FirstOrDefault(
                    u => u.UID == e.ParentUuid) == null).ToList<UnitModel>();

            // 뭉탱이로 선택된 트리 중에 이것이 SessionServer(부모)일 경우와 DeviGroup, Camera(자식) 경우에 따른 처리
            Dictionary<string, List<MsCamera>> dicRequestData = new Dictionary<string, List<MsCamera>>();
            foreach (UnitModel pcRoot in mediaServerCameraTreeRoots)
            {
                // A server root sends only its enabled cameras, those not yet assigned, as one
                // request for that server.
                if (pcRoot.UnitType == typeof(Recorder))
                {
                    ObjectList objList = new ObjectList();
                    List<MsCamera> msCameraCollection = new List<MsCamera>();

                    // 체크된 것들 중에서 체크된 것만 추려서 보낸다.
                    List<EnhancedTreeViewItem> selected = pcRoot.Children.ToList<EnhancedTreeViewItem>().FindAll(u => (u.IsEnabled == true));

                    foreach (UnitModel child in selected)
                    {
                        // Only cameras with a cached record are sent. The ScheduleGuid is set on
                        // the Copy() result, and dicMSCamera is written only by the response and
                        // event handlers.
                        if (dicMSCamera.ContainsKey(child.UID))
                        {
                            MsCamera msCamera = dicMSCamera[child.UID].Copy();
                            msCamera.ScheduleGuid = recordingSchedule.Uuid.ToString();
                            msCameraCollection.Add(msCamera);
                        }
                    }

                    // A server with nothing to send makes no request. These per-server requests do
                    // not turn on the loading indicator.
                    if (msCameraCollection.Count > 0)
                    {
                        objList.MsCamera = msCameraCollection.ToArray();
                        configMan.RequestCall(REQ_TYPE.ASSIGN_TO_CRUD, SUB_REQ_TYPE.ASSIGN_RECORDING_SCHEDULE_TO_CAMERA, objList);
                    }

                }
                else if (pcRoot.UnitType == typeof(Camera))
                {
                    // Enabled camera roots are grouped by DbParentGuid, so each media server gets
                    // one request for all of its selected cameras.
                    if (pcRoot.IsEnabled == true)
                    {
                        if (dicMSCamera.ContainsKey(pcRoot.UID))
                        {
                            MsCamera msCamera = dicMSCamera[pcRoot.UID].Copy();
                            msCamera.ScheduleGuid = recordingSchedule.Uuid.ToString();

                            if (!dicRequestData.ContainsKey(msCamera.DbParentGuid))
                                dicRequestData[msCamera.DbParentGuid] = new List<MsCamera>();

                            dicRequestData[msCamera.DbParentGuid].Add(msCamera);
                        }
                    }
                }
            }

            // 여기서 동작이 끝나면 할당과 뭉탱이에 관한 모든 동작이 끝난 것이다.
            foreach (var element in dicRequestData.Values)
            {
                ObjectList objList = new ObjectList();
                objList.MsCamera = element.ToArray();

                configMan.RequestCall(REQ_TYPE.ASSIGN_TO_CRUD, SUB_REQ_TYPE.ASSIGN_RECORDING_SCHEDULE_TO_CAMERA, objList);

                // Called once per grouped request, inside the loop.
                messenger.DoLoading(true);
            }
        }

        /// <summary>
        /// Clears the schedule of the items selected in the schedule tree. Selecting a schedule
        /// node is rejected, even alongside cameras. A selected server copy sends all of its
        /// cameras, and a selected camera sends only itself.
        /// </summary>
        private void DeassignExecute()
        {
            OneBtnMessageViewModel vm;
            var selectedItems = assignmentRecordingScheduleViewModel.SelectedRecordingSchedules;

            if ((selectedItems == null) || (selectedItems.Count == 0))
            {
                vm = new OneBtnMessageViewModel();
                vm.Message = TranslationManager.Instance.Translate("IDS_CMS_NO_CAMERA_SELECT_FOR_DEASSIGN") as string;
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
                return;
            }

            if (selectedItems.FirstOrDefault(u => u.UnitType == typeof(RecordSchedule)) != null)
            {
                vm = new OneBtnMessageViewModel();
                vm.Message = TranslationManager.Instance.Translate("IDS_CMS_RECORDING_SCHEDULE_CANNOT_DEASSIGN") as string;
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
                return;
            }

            // Root filtering works the same way as in AssignExecute, so a server copy and its
            // cameras selected together are sent once.
            List<UnitModel> recordingMsTreeRoots =
                selectedItems.Where(
                e => selectedItems.FirstOrDefault(
                    u => u.UID == e.ParentUuid) == null).ToList<UnitModel>();

            // 뭉탱이로 선택된 트리 중에 이것이 SessionServer(부모)일 경우와 DeviGroup, Camera(자식) 경우에 따른 처리
            Dictionary<Guid, List<MsCamera>> dicRequestData = new Dictionary<Guid, List<MsCamera>>();
            // Requests are grouped by recorder UID, so cameras of the same recorder share one
            // request even when they sit under different schedules.
            foreach (UnitModel recordingMs in recordingMsTreeRoots)
            {
                if (recordingMs.UnitType == typeof(Recorder))
                {
                    // Every child of the server copy is sent; unlike AssignExecute, there is no
                    // enabled check here.
                    if (!dicRequestData.ContainsKey(recordingMs.UID))
                        dicRequestData[recordingMs.UID] = new List<MsCamera>();

                    List<MsCamera> msCameraCollection = dicRequestData[recordingMs.UID];
                    foreach (UnitModel child in recordingMs.Children)
                    {
                        if (dicMSCamera.ContainsKey(child.UID))
                        {
                            MsCamera msCamera = dicMSCamera[child.UID].Copy();
                            // OnUpdateMSCameraInfo takes a null ScheduleGuid as a deassignment.
                            msCamera.ScheduleGuid = null;
                            msCameraCollection.Add(msCamera);
                        }
                    }
                }
                else if (recordingMs.UnitType == typeof(Camera))
                {
                    // A camera root is grouped under its Parent, the server copy under the
                    // schedule, which the tree-building code sets whenever it adds a copy.
                    if (!dicRequestData.ContainsKey(((UnitModel)recordingMs.Parent).UID))
                        dicRequestData[((UnitModel)recordingMs.Parent).UID] = new List<MsCamera>();

                    List<MsCamera> msCameraCollection = dicRequestData[((UnitModel)recordingMs.Parent).UID];
                    if (dicMSCamera.ContainsKey(recordingMs.UID))
                    {
                        MsCamera msCamera = dicMSCamera[recordingMs.UID].Copy();
                        msCamera.ScheduleGuid = null;
                        msCameraCollection.Add(msCamera);
                    }
                }
            }

            // 여기서 동작이 끝나면 할당과 뭉탱이에 관한 모든 동작이 끝난 것이다.
            foreach (var element in dicRequestData.Values)
            {
                ObjectList objList = new ObjectList();
                objList.MsCamera = element.ToArray();
                // An entry is created before the cache check, so a recorder whose cameras have no
                // cached records still sends a request with an empty camera array.
                configMan.RequestCall(REQ_TYPE.ASSIGN_TO_CRUD, SUB_REQ_TYPE.ASSIGN_RECORDING_SCHEDULE_TO_CAMERA, objList);
            }

            // Turns the loading indicator on once after the requests, even when no request was
            // sent; OnUpdateMSCameraInfo turns it off.
            messenger.DoLoading(true);
        }

        #endregion
    }
}
