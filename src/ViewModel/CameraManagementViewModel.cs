using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using Microsoft.Practices.Unity;
using System.Windows.Input;
using LogLib;
using LOG_TYPE = LogLib.LOG_TYPE;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Singleton view model reached through Instance; the constructor is private, so every screen
    /// that uses this class shares one set of rows, one selection and one tree.
    /// </summary>
    public class CameraManagementViewModel : ConfigViewModel
    {
        /// <summary>
        /// Every outgoing request goes through configMan, and so does every lookup of a unit or
        /// entity by Guid (GetUnitWithUID, GetEntityWithGuid).
        /// </summary>
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        /// <summary>
        /// Captured once in the constructor, so it is the dispatcher of whichever thread first
        /// reads Instance; all BeginInvoke work in this class is queued on that thread.
        /// </summary>
        private System.Windows.Threading.Dispatcher mainThreadDispatcher;

        /// <summary>
        /// Created on the first Find command and reused by later ones; StopService disposes it and
        /// sets it back to null.
        /// </summary>
        private FindObjectViewModel findViewModel;
        /// <summary>
        /// Window of the find dialog; a non-null value tells FindObjectExcute to close and reopen
        /// instead of building a new view model.
        /// </summary>
        private Window findDialog;

        /// <summary>
        /// Backing field for Instance; it stays null until the first read.
        /// </summary>
        private static CameraManagementViewModel instance;

        /// <summary>
        /// Top-level tree items built by OnGetUnitList; FindUnitModelByUID searches this collection
        /// to map a Guid to its UnitModel, so lookups fail until the unit list has arrived.
        /// </summary>
        private ObservableCollection<EnhancedTreeViewItem> cameras;
        /// <summary>
        /// The unit whose cameras are listed; a Camera gives one row, and a site or recorder gives
        /// one row per direct child.
        /// </summary>
        private UnitModel selectedUnit;
        /// <summary>
        /// Compared against INFO_TYPE values to choose the stream family (live, high, low, mobile,
        /// recorder, VA, emergency) that the editor and the Set methods work on.
        /// </summary>
        private int selectedTabIdx = 0;
        private ObservableCollection<CameraResolutionModel> resolutions = new ObservableCollection<CameraResolutionModel>(); // 데이터 그리드에 사용되는 모댈의 리스트
        /// <summary>
        /// OnGetEntityList fills it with Dictionary.Add, so a repeated Uuid throws; StopService
        /// clears it, which lets a restarted service load the list again.
        /// </summary>
        public Dictionary<Guid, BaseEntity> entityDictionary = new Dictionary<Guid, BaseEntity>(); // UpdateResolution 함수에서 entity Uuid로 검색을 위해 사용되는 딕셔너리.
        /// <summary>
        /// This instance is never replaced; the DataGridSelectedItems setter clears and refills it,
        /// so anything holding a reference sees the new selection.
        /// </summary>
        public ObservableCollection<CameraResolutionModel> dataGridSelectedItems;
        /// <summary>
        /// When the grid selection is not exactly one row, InitSelectedCamera replaces it with a
        /// new empty instance; with one row it is reused and filled.
        /// </summary>
        private MultiCameraResolutionModel selectedCamera = new MultiCameraResolutionModel(); // 상단 선택기능에 사용

        /// <summary>
        /// Created lazily without locking. The first caller also fixes mainThreadDispatcher,
        /// because the constructor reads Dispatcher.CurrentDispatcher.
        /// </summary>
        public static CameraManagementViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new CameraManagementViewModel();
                return instance;
            }
        }

        /// <summary>
        /// Resolves the services and captures the dispatcher; it sends no requests and registers no
        /// handlers, which StartService does.
        /// </summary>
        private CameraManagementViewModel()
        {
            dataGridSelectedItems = new ObservableCollection<CameraResolutionModel>();

            // The same container supplies all three services, so tests or hosts must register
            // IConfigurationMan, IMessengerService and IDialogService before the first read of
            // Instance.
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            // Later BeginInvoke calls run on this thread, which is why the initial requests and
            // the row rebuild after profile events go through it.
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Registers one handler per message name and then queues the unit and entity requests.
        /// GetUnitList and GetEntityList deregister themselves after their first delivery, so each
        /// StartService call loads the tree and the entity dictionary once.
        /// </summary>
        public override void StartService()
        {
            // The reply to GET_UNIT builds the Cameras tree and queues a codec list request for
            // each media gateway.
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            // The reply to GET_ENTITY fills entityDictionary, which every CameraResolutionModel
            // built later receives.
            messenger.Messenger.Register<Message>("GetEntityList", OnGetEntityList);

            // OnGetVideoList merges full profile lists into the camera nodes; OnEventVideoList
            // merges changed profiles and rebuilds only the rows they affect.
            messenger.Messenger.Register<Message>("OnGetVideoList", OnGetVideoList);
            messenger.Messenger.Register<Message>("OnEventVideoList", OnEventVideoList);

            messenger.Messenger.Register<Message>("PopCameraResolutionDlg", PopCameraResolutionDlg);
            messenger.Messenger.Register<Message>("PopCameraResolutionOneDlgCamera", PopCameraResolutionOneDlgCamera);
            messenger.Messenger.Register<Message>("PopCameraResolutionOneDlgHigh", PopCameraResolutionOneDlgHigh);
            messenger.Messenger.Register<Message>("PopCameraResolutionOneDlgLow", PopCameraResolutionOneDlgLow);
            messenger.Messenger.Register<Message>("PopCameraResolutionOneDlgRec", PopCameraResolutionOneDlgRec);

            // Name changes of recorders and cameras, and audio codec changes of live video
            // entities, arrive here.
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            // Only VIDEO / UPDATE_CAMERA_BASIC responses are acted on; they sync each row's
            // CameraOrg with the camera the server returned.
            messenger.Messenger.Register<Message>("UpdateDeviceResponse", UpdateDeviceResponse);
            messenger.Messenger.Register<Message>("UpdateDeviceEvent", UpdateDeviceEvent);
            messenger.Messenger.Register<Message>("UpdateDeviceConnect", UpdateDeviceConnect);

            // Re-labels the tree and rebuilds the rows, so the switch between Name and Name2 takes
            // effect.
            messenger.Messenger.Register<Message>("UseDevicesName", OnRefreshResolution);

            // Fills the recording disk and rate columns of rows from media server camera info.
            messenger.Messenger.Register<Message>("GetMSRecProfile", GetMSRecProfile);

            // UnitList 요청
            Action doWorkGetUnitList = () => configMan.RequestCall(REQ_TYPE.OBJECT, SUB_REQ_TYPE.GET_UNIT, new List<BaseObj>());
            // Queued instead of called directly, so the request runs after StartService has
            // returned and all handlers are in place.
            mainThreadDispatcher.BeginInvoke(doWorkGetUnitList);

            // EntityList 요청
            Action doWorkGetEntityList = () => configMan.RequestCall(REQ_TYPE.OBJECT, SUB_REQ_TYPE.GET_ENTITY, new List<BaseObj>());
            // Queued after the unit request on the same dispatcher, so the two requests go out in
            // that order.
            mainThreadDispatcher.BeginInvoke(doWorkGetEntityList);

            // Goes through the property, which clears Resolutions and rebuilds rows for
            // SelectedUnit, if any, on the first tab.
            SelectedTabIdx = 0;
        }

        /// <summary>
        /// Undoes StartService: no handler of this instance stays registered, the rows and the
        /// entity dictionary are emptied, and the find dialog is closed.
        /// </summary>
        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);

            Resolutions.Clear();
            // Needed because OnGetEntityList uses Dictionary.Add; a second load without this clear
            // would throw on the first repeated Uuid.
            entityDictionary.Clear();

            // The window is closed before its view model is disposed, and both fields are nulled
            // so the next Find command builds fresh ones.
            if (findDialog != null) { findDialog.Close(); findDialog = null; }
            if (findViewModel != null) { findViewModel.Dispose(); findViewModel = null; }
        }

        /// <summary>
        /// Always reports no pending modification, whatever the IsChanged flags of the rows say;
        /// changes reach the server only through ApplyLiveCommand.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }

        /// <summary>
        /// The ordering commands replace the collection as a whole, so the setter raises the change
        /// for the tree to rebind.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> Cameras
        {
            get { return cameras; }
            set
            {
                cameras = value;
                RaisePropertyChanged("Cameras");
            }
        }

        /// <summary>
        /// Raises the change, then rebuilds the rows for the new unit, then re-reads the editor
        /// from whatever the grid selection now holds.
        /// </summary>
        public UnitModel SelectedUnit
        {
            get { return selectedUnit; }
            set
            {
                selectedUnit = value;
                RaisePropertyChanged("SelectedUnit");

                RequestRefreshResolution();

                InitSelectedCamera();
            }
        }

        /// <summary>
        /// The rows are rebuilt before the change is raised, so views reacting to the new tab
        /// already see rows for it. The editor is not re-read here; it is re-read when the grid
        /// selection changes.
        /// </summary>
        public int SelectedTabIdx
        {
            get { return selectedTabIdx; }
            set
            {
                selectedTabIdx = value;

                RequestRefreshResolution();

                RaisePropertyChanged("SelectedTabIdx");
            }
        }

        /// <summary>
        /// RefreshResolution both appends to this collection (camera unit) and replaces it (other
        /// units), so bindings rely on both the collection's own notifications and this setter.
        /// </summary>
        public ObservableCollection<CameraResolutionModel> Resolutions
        {
            get { return resolutions; }
            set
            {
                resolutions = value;
                RaisePropertyChanged("Resolutions");
            }
        }

        /// <summary>
        /// Typed as object so it can be bound to a grid's SelectedItems list. The setter casts the
        /// value to IList and each item to CameraResolutionModel, so any other value type or item
        /// type throws.
        /// </summary>
        public object DataGridSelectedItems
        {
            get
            {
                return dataGridSelectedItems;
            }

            set
            {
                var selectedList = (System.Collections.IList)value;
                // The items are copied into the existing collection instead of keeping the grid's
                // list, so the Set methods work on a stable snapshot of the selection.
                dataGridSelectedItems.Clear();
                foreach (var item in selectedList)
                    dataGridSelectedItems.Add((CameraResolutionModel)item);

                // A selection of one row loads that row into the editor; any other count resets it
                // to blank.
                InitSelectedCamera();
            }
        }

        /// <summary>
        /// Replacing the editor raises a change so the editor controls rebind to the new object.
        /// </summary>
        public MultiCameraResolutionModel SelectedCamera
        {
            get { return selectedCamera; }
            set
            {
                selectedCamera = value;
                RaisePropertyChanged("SelectedCamera");
            }
        }

        #region Function Refresh Resolution

        /// <summary>
        /// Turns a unit into grid rows. A Camera gives one row appended to Resolutions; any other
        /// unit with children gives one row per direct child, and that set replaces Resolutions at
        /// the end. Each row is labelled with its parent unit's name and peer address. Callers
        /// clear Resolutions first, which keeps camera rows from piling up.
        /// </summary>
        public void RefreshResolution(UnitModel unit, string stringOfNotUse)
        {


            // A unit whose UnitType is Camera is handled alone; any other type goes to the branch
            // that walks its direct children.
            if (unit.UnitType == typeof(Camera))
            {
                // On the recorder and emergency tabs, a camera whose parent is a Recorder of any
                // type other than ExtraRecorder is left out: the method returns without adding a
                // row. A parent that is not a Recorder passes this filter.
                if (SelectedTabIdx == (int)INFO_TYPE.RECORDER || SelectedTabIdx == (int)INFO_TYPE.EMERGENCY)
                {
                    BaseUnit tmpUnit = configMan.GetUnitWithUID(unit.ParentUuid);
                    if (tmpUnit != null && tmpUnit.GetType() == typeof(Recorder))
                        if (((Recorder)tmpUnit).RecorderType != RECORDER_TYPE.ExtraRecorder)
                            return;
                }

                // Rows are built from the tree's node with the same UID, not from the passed unit.
                // That node also carries the VideoModel list that OnGetVideoList keeps in its Tag.
                UnitModel cameraModel = CMCommUtil.FindUnitModelByUID(Cameras, unit.UID);

                // A camera that is missing from the tree is logged, and no row is added for it.
                if (cameraModel == null)
                {
                    LogManager.OutputDebugString(LOG_TYPE.L_ERROR, this, "RefreshResolution FindParentCam Null!!", SUB_LOG_TYPE.L_USER_EVENT);
                    return;
                }

                // Every row receives the shared entityDictionary, so entities loaded after this
                // point are still visible to rows that already exist.
                CameraResolutionModel model = new CameraResolutionModel(cameraModel, entityDictionary);

                BaseUnit parentUnit = configMan.GetUnitWithUID(cameraModel.ParentUuid);

                // A camera whose parent unit is unknown to configMan gets no row.
                if (parentUnit == null) return;

                if (App.GetUseDeviceName())
                    model.ParentDeviceName = ((Recorder)parentUnit).Name2 + " (" + parentUnit.PeerAddress + ")";
                else
                    model.ParentDeviceName = parentUnit.Name + " (" + parentUnit.PeerAddress + ")";

                // Appended to the existing collection, which is why callers clear it first.
                Resolutions.Add(model);
            }
            else
            {
                // A unit with no children adds nothing and leaves Resolutions as the caller left
                // it, normally empty.
                if (unit.Children.Count > 0)
                {
                    // Rows are collected here and assigned once at the end, so the grid gets a
                    // single replacement instead of one update per child.
                    ObservableCollection<CameraResolutionModel> tmpResolutions = new ObservableCollection<CameraResolutionModel>();

                    for (int i = 0; i < unit.Children.Count; i++)
                    {
                        // Children are cast to UnitModel directly, so the tree must hold only
                        // UnitModel items below this level.
                        UnitModel child_unit = (UnitModel)unit.Children[i];

                        // Same recorder and emergency tab filter as the camera branch, but here a
                        // filtered child returns from the whole method, so tmpResolutions is never
                        // assigned and no rows from this unit appear.
                        if (SelectedTabIdx == (int)INFO_TYPE.RECORDER || SelectedTabIdx == (int)INFO_TYPE.EMERGENCY)
                        {
                            BaseUnit tmpUnit = configMan.GetUnitWithUID(child_unit.ParentUuid);
                            if (tmpUnit != null && tmpUnit.GetType() == typeof(Recorder))
                                if (((Recorder)tmpUnit).RecorderType != RECORDER_TYPE.ExtraRecorder)
                                    return;
                        }


                        // A child missing from the tree also returns from the whole method after
                        // logging, which discards the rows already collected.
                        UnitModel cameraModel = CMCommUtil.FindUnitModelByUID(Cameras, child_unit.UID);

                        if (cameraModel == null)
                        {
                            LogManager.OutputDebugString(LOG_TYPE.L_ERROR, this, "RefreshResolution FindParentCam Null!!", SUB_LOG_TYPE.L_USER_EVENT);
                            return;
                        }

                        // Built the same way as in the camera branch: from the tree node, with the
                        // shared entity dictionary.
                        CameraResolutionModel model = new CameraResolutionModel(cameraModel, entityDictionary);
                        BaseUnit parentUnit = configMan.GetUnitWithUID(cameraModel.ParentUuid);

                        // An unknown parent likewise ends the method before the collected rows are
                        // assigned.
                        if (parentUnit == null) return;

                        // Same labelling rule as for a single camera; the Recorder cast applies
                        // only when device names are on.
                        if (App.GetUseDeviceName())
                            model.ParentDeviceName = ((Recorder)parentUnit).Name2 + " (" + parentUnit.PeerAddress + ")";
                        else
                            model.ParentDeviceName = parentUnit.Name + " (" + parentUnit.PeerAddress + ")";

                        // Collected, not yet shown; they become visible only when the loop
                        // finishes.
                        tmpResolutions.Add(model);
                    }
                    // Replaces the whole collection through the setter, which raises the
                    // Resolutions change.
                    Resolutions = tmpResolutions;
                }
            }


        }
        #endregion

        /// <summary>
        /// Asks media servers for record info so GetMSRecProfile can fill the recording columns.
        /// Sites recurse into their children; a recorder is asked directly when it is an online
        /// ExtraRecorder; a camera causes a request to its parent when that parent is an
        /// ExtraRecorder. Other unit types send nothing.
        /// </summary>
        public void ReqMSRecProfile(UnitModel unit)
        {
            //SITE인 경우
            if (unit.UnitType == typeof(Site))
            {
                //SITE 하위 항목 요청
                if (unit.Children.Count > 0)
                {
                    // Recursing handles sites nested under sites as well as the recorders and
                    // cameras below them.
                    for (int i = 0; i < unit.Children.Count; i++)
                    {
                        UnitModel child_unit = (UnitModel)unit.Children[i];
                        ReqMSRecProfile(child_unit);
                    }
                }
                else
                {
                }
            }
            //레코더인 경우
            else if (unit.UnitType == typeof(Recorder))
            {
                //ExtraRecorder이고, 연결상태이면
                if (((Recorder)unit.Unit).RecorderType == RECORDER_TYPE.ExtraRecorder &&
                    ((long)((Recorder)unit.Unit).Status & (uint)CommonLib.Def.PERSON_STATUS_TYPE.OUT_CON_ONLINE) == (uint)CommonLib.Def.PERSON_STATUS_TYPE.OUT_CON_ONLINE)
                {

                    // Reached only when the recorder is an ExtraRecorder and its Status has the
                    // OUT_CON_ONLINE bit set; any other Status bits make no difference. The
                    // request targets the recorder's own UID.
                    MediaServerConfig req = new MediaServerConfig();
                    req.Uuid = unit.UID;
                    // The command pair selects the component-class record info query; the answer
                    // arrives as the GetMSRecProfile message.
                    req.m_nMsCommand = (uint)MS_REQ_COMMAND_TYPE.MS_COMPONENT_CLASS;
                    req.m_nMsSubCommand = (uint)MS_REQ_SUB_COMMAND_TYPE.MS_GET_COMPONENT_RECORD_INFO;
                    // 레코드 정보 요청
                    configMan.RequestCall(REQ_TYPE.MEDIA_SERVER, SUB_REQ_TYPE.MEDIASERVER_CONFIG, new List<BaseObj>() { req });
                }
            }
            //카메라인 경우
            else if (unit.UnitType == typeof(Camera))
            {
                // The parent is cast to Recorder directly: a null parent is handled on the next
                // line, but a parent of another type would throw here.
                Recorder pRec = (Recorder)configMan.GetUnitWithUID(unit.ParentUuid);

                if (pRec == null) return;

                //ExtraRecorder인 경우
                if (pRec.RecorderType == RECORDER_TYPE.ExtraRecorder)
                {
                    // The request carries the parent recorder's Uuid, not the camera's, so the
                    // reply covers every camera on that recorder. Unlike the recorder branch, no
                    // online check is made.
                    MediaServerConfig req = new MediaServerConfig();
                    req.Uuid = unit.ParentUuid;
                    req.m_nMsCommand = (uint)MS_REQ_COMMAND_TYPE.MS_COMPONENT_CLASS;
                    req.m_nMsSubCommand = (uint)MS_REQ_SUB_COMMAND_TYPE.MS_GET_COMPONENT_RECORD_INFO;
                    // 레코드 정보 요청
                    configMan.RequestCall(REQ_TYPE.MEDIA_SERVER, SUB_REQ_TYPE.MEDIASERVER_CONFIG, new List<BaseObj>() { req });
                }
            }
        }

        #region Function Selected Camera

        /// <summary>
        /// Loads the editor from the single selected row for the current tab. Any other selection
        /// count gives a blank editor. The Set methods later push editor values back to all
        /// selected rows, so this method decides what the editor starts from.
        /// </summary>
        private void InitSelectedCamera()
        {
            // Zero or several selected rows give a fresh editor through the property, which raises
            // the change. The editor does not try to merge values from several rows.
            if (dataGridSelectedItems.Count != 1)
                SelectedCamera = new MultiCameraResolutionModel();
            else if (dataGridSelectedItems.Count == 1)
            {
                // The flag is raised before InitList and the index copies and lowered after them,
                // so the whole load is marked as an initialization on the editor object.
                SelectedCamera.IsInitializing = true;
                // Goes through the field, but it is the same object SelectedCamera returns.
                selectedCamera.InitList();

                // Each case copies one family of per-tab row indices into the same shared editor
                // fields. A tab index that matches no case leaves the editor with only its lists
                // freshly initialized.
                switch (SelectedTabIdx)
                {
                    // The live tab copies on/off style selections (video, audio, covert,
                    // multicast) rather than stream encoding settings.
                    case (int)INFO_TYPE.LIVE:
                        SelectedCamera.Cbo_Video_SelIdx = dataGridSelectedItems[0].Cbo_Video_SelIdx;
                        SelectedCamera.Cbo_Audio_SelIdx = dataGridSelectedItems[0].Cbo_Audio_SelIdx;
                        SelectedCamera.Cbo_Covert_SelIdx = dataGridSelectedItems[0].Cbo_Covert_SelIdx;
                        SelectedCamera.Cbo_Multicast_SelIdx = dataGridSelectedItems[0].Cbo_Multicast_SelIdx;
                        break;

                    // The high tab uses the row's unsuffixed fields; the tabs below use the fields
                    // suffixed _Low, _Mobile, _Rec, _VA and _ER.
                    case (int)INFO_TYPE.HIGH:
                        SelectedCamera.Cbo_LiveVideoSource_SelIdx = dataGridSelectedItems[0].Cbo_LiveVideoSource_SelIdx;
                        SelectedCamera.Cbo_Resolution_SelIdx = dataGridSelectedItems[0].Cbo_Resolution_SelIdx;
                        SelectedCamera.Cbo_FrameRate_SelIdx = dataGridSelectedItems[0].Cbo_FrameRate_SelIdx;
                        SelectedCamera.Cbo_Quality_SelIdx = dataGridSelectedItems[0].Cbo_Quality_SelIdx;
                        SelectedCamera.Cbo_Compress_SelIdx = dataGridSelectedItems[0].Cbo_Compress_SelIdx;
                        SelectedCamera.Cbo_BitrateCtrl_SelIdx = dataGridSelectedItems[0].Cbo_BitrateCtrl_SelIdx;
                        SelectedCamera.Cbo_GOP_SelIdx = dataGridSelectedItems[0].Cbo_GOP_SelIdx;
                        SelectedCamera.BitrateValue = dataGridSelectedItems[0].BitrateValue;
                        break;

                    // The low tab maps the _Low fields into the same editor properties the high
                    // tab uses, so one editor layout serves every stream tab.
                    case (int)INFO_TYPE.LOW:
                        SelectedCamera.Cbo_LiveVideoSource_SelIdx = dataGridSelectedItems[0].Cbo_LiveVideoSource_Low_SelIdx;
                        SelectedCamera.Cbo_Resolution_SelIdx = dataGridSelectedItems[0].Cbo_Resolution_Low_SelIdx;
                        SelectedCamera.Cbo_FrameRate_SelIdx = dataGridSelectedItems[0].Cbo_FrameRate_Low_SelIdx;
                        SelectedCamera.Cbo_Quality_SelIdx = dataGridSelectedItems[0].Cbo_Quality_Low_SelIdx;
                        SelectedCamera.Cbo_Compress_SelIdx = dataGridSelectedItems[0].Cbo_Compress_Low_SelIdx;
                        SelectedCamera.Cbo_BitrateCtrl_SelIdx = dataGridSelectedItems[0].Cbo_BitrateCtrl_Low_SelIdx;
                        SelectedCamera.Cbo_GOP_SelIdx = dataGridSelectedItems[0].Cbo_GOP_Low_SelIdx;
                        SelectedCamera.BitrateValue = dataGridSelectedItems[0].Bitrate_Low_Value;
                        break;

                    // The mobile tab works the same way, using the _Mobile fields.
                    case (int)INFO_TYPE.MOBILE:
                        SelectedCamera.Cbo_LiveVideoSource_SelIdx = dataGridSelectedItems[0].Cbo_LiveVideoSource_Mobile_SelIdx;
                        SelectedCamera.Cbo_Resolution_SelIdx = dataGridSelectedItems[0].Cbo_Resolution_Mobile_SelIdx;
                        SelectedCamera.Cbo_FrameRate_SelIdx = dataGridSelectedItems[0].Cbo_FrameRate_Mobile_SelIdx;
                        SelectedCamera.Cbo_Quality_SelIdx = dataGridSelectedItems[0].Cbo_Quality_Mobile_SelIdx;
                        SelectedCamera.Cbo_Compress_SelIdx = dataGridSelectedItems[0].Cbo_Compress_Mobile_SelIdx;
                        SelectedCamera.Cbo_BitrateCtrl_SelIdx = dataGridSelectedItems[0].Cbo_BitrateCtrl_Mobile_SelIdx;
                        SelectedCamera.Cbo_GOP_SelIdx = dataGridSelectedItems[0].Cbo_GOP_Mobile_SelIdx;
                        SelectedCamera.BitrateValue = dataGridSelectedItems[0].Bitrate_Mobile_Value;
                        break;
                    // The recorder tab works the same way, using the _Rec fields.
                    case (int)INFO_TYPE.RECORDER:
                        SelectedCamera.Cbo_LiveVideoSource_SelIdx = dataGridSelectedItems[0].Cbo_LiveVideoSource_Rec_SelIdx;
                        SelectedCamera.Cbo_Resolution_SelIdx = dataGridSelectedItems[0].Cbo_Resolution_Rec_SelIdx;
                        SelectedCamera.Cbo_FrameRate_SelIdx = dataGridSelectedItems[0].Cbo_FrameRate_Rec_SelIdx;
                        SelectedCamera.Cbo_Quality_SelIdx = dataGridSelectedItems[0].Cbo_Quality_Rec_SelIdx;
                        SelectedCamera.Cbo_Compress_SelIdx = dataGridSelectedItems[0].Cbo_Compress_Rec_SelIdx;
                        SelectedCamera.Cbo_BitrateCtrl_SelIdx = dataGridSelectedItems[0].Cbo_BitrateCtrl_Rec_SelIdx;
                        SelectedCamera.Cbo_GOP_SelIdx = dataGridSelectedItems[0].Cbo_GOP_Rec_SelIdx;
                        SelectedCamera.BitrateValue = dataGridSelectedItems[0].Bitrate_Rec_Value;
                        break;
                    // The video analytics tab works the same way, using the _VA fields.
                    case (int)INFO_TYPE.VIDEO_ANALYTICS:
                        SelectedCamera.Cbo_LiveVideoSource_SelIdx = dataGridSelectedItems[0].Cbo_LiveVideoSource_VA_SelIdx;
                        SelectedCamera.Cbo_Resolution_SelIdx = dataGridSelectedItems[0].Cbo_Resolution_VA_SelIdx;
                        SelectedCamera.Cbo_FrameRate_SelIdx = dataGridSelectedItems[0].Cbo_FrameRate_VA_SelIdx;
                        SelectedCamera.Cbo_Quality_SelIdx = dataGridSelectedItems[0].Cbo_Quality_VA_SelIdx;
                        SelectedCamera.Cbo_Compress_SelIdx = dataGridSelectedItems[0].Cbo_Compress_VA_SelIdx;
                        SelectedCamera.Cbo_BitrateCtrl_SelIdx = dataGridSelectedItems[0].Cbo_BitrateCtrl_VA_SelIdx;
                        SelectedCamera.Cbo_GOP_SelIdx = dataGridSelectedItems[0].Cbo_GOP_VA_SelIdx;
                        SelectedCamera.BitrateValue = dataGridSelectedItems[0].Bitrate_VA_Value;
                        break;
                    // The emergency tab works the same way, using the _ER fields.
                    case (int)INFO_TYPE.EMERGENCY:
                        SelectedCamera.Cbo_LiveVideoSource_SelIdx = dataGridSelectedItems[0].Cbo_LiveVideoSource_ER_SelIdx;
                        SelectedCamera.Cbo_Resolution_SelIdx = dataGridSelectedItems[0].Cbo_Resolution_ER_SelIdx;
                        SelectedCamera.Cbo_FrameRate_SelIdx = dataGridSelectedItems[0].Cbo_FrameRate_ER_SelIdx;
                        SelectedCamera.Cbo_Quality_SelIdx = dataGridSelectedItems[0].Cbo_Quality_ER_SelIdx;
                        SelectedCamera.Cbo_Compress_SelIdx = dataGridSelectedItems[0].Cbo_Compress_ER_SelIdx;
                        SelectedCamera.Cbo_BitrateCtrl_SelIdx = dataGridSelectedItems[0].Cbo_BitrateCtrl_ER_SelIdx;
                        SelectedCamera.Cbo_GOP_SelIdx = dataGridSelectedItems[0].Cbo_GOP_ER_SelIdx;
                        SelectedCamera.BitrateValue = dataGridSelectedItems[0].Bitrate_ER_Value;
                        break;
                }
                // Lowered only on the one-row path; the blank-editor path never raised it.
                SelectedCamera.IsInitializing = false;
            }
        }

        #region Function Settings

        /// <summary>
        /// Copies the editor's index straight to every selected row; no list matching is needed
        /// because the on/off choice has the same index on every row.
        /// </summary>
        public void SetVideoOn()
        {
            for (int i = 0; i < dataGridSelectedItems.Count; i++)
                dataGridSelectedItems[i].Cbo_Video_SelIdx = SelectedCamera.Cbo_Video_SelIdx;
        }

        /// <summary>
        /// Rows whose IsEnabledAudioType is false keep their audio setting.
        /// </summary>
        public void SetAudioOn()
        {
            for (int i = 0; i < dataGridSelectedItems.Count; i++)
            {
                if (dataGridSelectedItems[i].IsEnabledAudioType)
                    dataGridSelectedItems[i].Cbo_Audio_SelIdx = SelectedCamera.Cbo_Audio_SelIdx;
            }
        }

        /// <summary>
        /// Copied unconditionally to every selected row, like the video flag.
        /// </summary>
        public void SetCovert()
        {
            for (int i = 0; i < dataGridSelectedItems.Count; i++)
                dataGridSelectedItems[i].Cbo_Covert_SelIdx = SelectedCamera.Cbo_Covert_SelIdx;
        }

        /// <summary>
        /// Copied unconditionally to every selected row, like the video flag.
        /// </summary>
        public void SetMulticast()
        {
            for (int i = 0; i < dataGridSelectedItems.Count; i++)
                dataGridSelectedItems[i].Cbo_Multicast_SelIdx = SelectedCamera.Cbo_Multicast_SelIdx;
        }

        /// <summary>
        /// Applies the editor's live video source to each selected row by matching the source text,
        /// because each row has its own list. A row without that text falls back to "02", then to
        /// "01", and otherwise keeps its setting. For example, with the editor showing "03" and a
        /// row list of "01", "02", the row gets index 1. Afterwards the editor is re-read from the
        /// row.
        /// </summary>
        public void SetLiveVideoSource()
        {
            // An empty editor list means there is no value to match, so nothing is applied.
            if (SelectedCamera.LstLiveVideoSource.Count == 0) return;

            for (int i = 0; i < dataGridSelectedItems.Count; i++)
            {
                // Reset for each row; it records whether an exact text match was found.
                bool is_changed = false;

                for (int j = 0; j < dataGridSelectedItems[i].LstLiveVideoSource.Count; j++ )
                {
                    // Compares strings, so the match depends on identical text, not on position.
                    // Different cameras may list their sources in different orders.
                    if (dataGridSelectedItems[i].LstLiveVideoSource[j] == SelectedCamera.LstLiveVideoSource[SelectedCamera.Cbo_LiveVideoSource_SelIdx])
                    {
                        // The matched index goes into the field family of the current tab. The
                        // live tab and unknown tabs have no branch, so on them only is_changed is
                        // set.
                        if (SelectedTabIdx == (int)INFO_TYPE.HIGH)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_SelIdx = j;
                        else if (SelectedTabIdx == (int)INFO_TYPE.LOW)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_Low_SelIdx = j;
                        else if (SelectedTabIdx == (int)INFO_TYPE.MOBILE)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_Mobile_SelIdx = j;
                        else if (SelectedTabIdx == (int)INFO_TYPE.RECORDER)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_Rec_SelIdx = j;
                        else if (SelectedTabIdx == (int)INFO_TYPE.VIDEO_ANALYTICS)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_VA_SelIdx = j;
                        else if (SelectedTabIdx == (int)INFO_TYPE.EMERGENCY)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_ER_SelIdx = j;
                        
                        // Set only on an exact match, so the fallback below runs only when the row
                        // lacks the editor's value.
                        is_changed = true;

                        break;
                    }                   
                }

                if (!is_changed)
                {                  
                    // Both are looked up before choosing, because "02" takes priority over "01"
                    // whatever their positions.
                    int find_one = dataGridSelectedItems[i].LstLiveVideoSource.IndexOf("01");
                    int find_two = dataGridSelectedItems[i].LstLiveVideoSource.IndexOf("02");
 
                    // A row that has neither "02" nor "01" keeps its current source.
                    if (find_two != -1)
                    {
                        if (SelectedTabIdx == (int)INFO_TYPE.HIGH)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_SelIdx = find_two;
                        else if (SelectedTabIdx == (int)INFO_TYPE.LOW)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_Low_SelIdx = find_two;
                        else if (SelectedTabIdx == (int)INFO_TYPE.MOBILE)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_Mobile_SelIdx = find_two;
                        else if (SelectedTabIdx == (int)INFO_TYPE.RECORDER)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_Rec_SelIdx = find_two;
                        else if (SelectedTabIdx == (int)INFO_TYPE.VIDEO_ANALYTICS)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_VA_SelIdx = find_two;
                        else if (SelectedTabIdx == (int)INFO_TYPE.EMERGENCY)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_ER_SelIdx = find_two;       
                    }
                    else if (find_one != -1)
                    {
                        if (SelectedTabIdx == (int)INFO_TYPE.HIGH)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_SelIdx = find_one;
                        else if (SelectedTabIdx == (int)INFO_TYPE.LOW)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_Low_SelIdx = find_one;
                        else if (SelectedTabIdx == (int)INFO_TYPE.MOBILE)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_Mobile_SelIdx = find_one;
                        else if (SelectedTabIdx == (int)INFO_TYPE.RECORDER)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_Rec_SelIdx = find_one;
                        else if (SelectedTabIdx == (int)INFO_TYPE.VIDEO_ANALYTICS)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_VA_SelIdx = find_one;
                        else if (SelectedTabIdx == (int)INFO_TYPE.EMERGENCY)
                            dataGridSelectedItems[i].Cbo_LiveVideoSource_ER_SelIdx = find_one;      
                    }                   
                }               
            }

            // Re-loads the editor from the row after the change, so with one row selected the
            // editor shows the index the row actually received.
            InitSelectedCamera();
        }

        /// <summary>
        /// Applies the editor's resolution to each selected row by value, not by index. An exact
        /// match wins; otherwise the row takes its largest resolution below the target (compared by
        /// width, then height); otherwise its smallest. For example, target 1920*1080 with row list
        /// 1280*720, 640*480, 2560*1440 gives 1280*720, and target 320*240 gives 640*480.
        /// </summary>
        public void SetResolution()
        {
            // Without an editor list or an editor selection there is no target, so all rows are
            // left unchanged.
            if (SelectedCamera.LstResolution.Count == 0 || SelectedCamera.Cbo_Resolution_SelIdx == -1) return;

            // Scratch values hold the parsed row entry (tmpWidth/Height), the target (tmpL), the
            // best smaller entry so far (tmpLL) and the smallest entry so far (tmpSL). All of them
            // are reset at the end of each row.
            int tmpWidth = 0;
            int tmpHeight = 0;

            int tmpLWidth = 0;
            int tmpLHeight = 0;

            int tmpLLWidth = 0;
            int tmpLLHeight = 0;

            // Starts at int.MaxValue so the first parsed entry always becomes the smallest.
            int tmpSLWidth = int.MaxValue;
            int tmpSLHeight = int.MaxValue;

            for (int i = 0; i < dataGridSelectedItems.Count; i++)
            {

                // Picks the row's VideoModel for the current tab; the live tab and unknown tabs
                // give null, and those rows are skipped.
                VideoModel selectedVideoModel =
                     SelectedTabIdx == (int)INFO_TYPE.HIGH ? dataGridSelectedItems[i].Video_High :
                        SelectedTabIdx == (int)INFO_TYPE.LOW ? dataGridSelectedItems[i].Video_Low :
                        SelectedTabIdx == (int)INFO_TYPE.MOBILE ? dataGridSelectedItems[i].Video_Mobile :
                        SelectedTabIdx == (int)INFO_TYPE.RECORDER ? dataGridSelectedItems[i].Video_Rec :
                        SelectedTabIdx == (int)INFO_TYPE.VIDEO_ANALYTICS ? dataGridSelectedItems[i].Video_VA :
                        SelectedTabIdx == (int)INFO_TYPE.EMERGENCY ? dataGridSelectedItems[i].Video_ER :
                        /* 만에 하나대비*/ null;
                if (selectedVideoModel == null)
                { }
                else
                {

                    for (int j = 0; j < selectedVideoModel.LstResolution.Count; j++)
                    {
                        selectedVideoModel.LstResolution[j].Replace(" ", "");
                        // Entries are split on '*' and each side goes through Convert.ToInt32,
                        // which accepts the spaces around the numbers. An entry without a '*' or
                        // with non-numeric parts throws.
                        string[] data = selectedVideoModel.LstResolution[j].Split(new char[] { '*' });
                        tmpWidth = Convert.ToInt32(data[0]);
                        tmpHeight = Convert.ToInt32(data[1]);

                        // The target is re-parsed on every iteration; it comes from the editor and
                        // is the same each time.
                        SelectedCamera.LstResolution[SelectedCamera.Cbo_Resolution_SelIdx].Replace(" ", "");
                        string[] checkData = SelectedCamera.LstResolution[SelectedCamera.Cbo_Resolution_SelIdx].Split(new char[] { '*' });
                        tmpLWidth = Convert.ToInt32(checkData[0]);
                        tmpLHeight = Convert.ToInt32(checkData[1]);

                        // An exact match ends the scan, and tmpLL is set to it so the choice below
                        // takes it.
                        if (tmpWidth == tmpLWidth && tmpHeight == tmpLHeight)
                        {
                            tmpLLWidth = tmpWidth;
                            tmpLLHeight = tmpHeight;

                            break;
                        }
                        else if (tmpLWidth > tmpWidth || (tmpLWidth == tmpWidth && tmpLHeight > tmpHeight))
                        {
                            // Among the smaller entries, the largest by the same width-then-height
                            // order is kept.
                            if (tmpWidth > tmpLLWidth || (tmpWidth == tmpLLWidth && tmpHeight > tmpLLHeight))
                            {
                                tmpLLWidth = tmpWidth;
                                tmpLLHeight = tmpHeight;
                            }
                        }

                        // Tracks the overall smallest entry, which is used when nothing is smaller
                        // than the target.
                        if (tmpSLWidth > tmpWidth || (tmpSLWidth == tmpWidth && tmpSLHeight > tmpHeight))
                        {
                            tmpSLWidth = tmpWidth;
                            tmpSLHeight = tmpHeight;
                        }
                    }

                    // Zero means no exact or smaller entry was found; entries are assumed to have
                    // positive sizes.
                    if (tmpLLWidth > 0 && tmpLLHeight > 0)
                    {
                        tmpWidth = tmpLLWidth;
                        tmpHeight = tmpLLHeight;
                    }
                    else
                    {
                        tmpWidth = tmpSLWidth;
                        tmpHeight = tmpSLHeight;
                    }

                    // The chosen size is written back as "W * H" and compared by string equality
                    // below, so only entries in exactly that spacing can be selected; an entry
                    // stored as "1280*720" would not match.
                    string tmpRes = tmpWidth + " * " + tmpHeight;

                    // If no entry string equals the rebuilt one, the row keeps its previous
                    // resolution.
                    for (int j = 0; j < selectedVideoModel.LstResolution.Count; j++)
                    {
                        if (selectedVideoModel.LstResolution[j] == tmpRes)
                        {
                            // The found index goes into the current tab's resolution field; the
                            // live tab has no branch here.
                            if (SelectedTabIdx == (int)INFO_TYPE.HIGH)
                                dataGridSelectedItems[i].Cbo_Resolution_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.LOW)
                                dataGridSelectedItems[i].Cbo_Resolution_Low_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.MOBILE)
                                dataGridSelectedItems[i].Cbo_Resolution_Mobile_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.RECORDER)
                                dataGridSelectedItems[i].Cbo_Resolution_Rec_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.VIDEO_ANALYTICS)
                                dataGridSelectedItems[i].Cbo_Resolution_VA_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.EMERGENCY)
                                dataGridSelectedItems[i].Cbo_Resolution_ER_SelIdx = j;

                            break;
                        }
                    }

                    // The scratch variables are declared outside the row loop, so without this
                    // reset the best candidate of one row would carry into the next.
                    tmpWidth = 0;
                    tmpHeight = 0;

                    tmpLWidth = 0;
                    tmpLHeight = 0;

                    tmpLLWidth = 0;
                    tmpLLHeight = 0;

                    tmpSLWidth = int.MaxValue;
                    tmpSLHeight = int.MaxValue;
                }
            }
        }

        /// <summary>
        /// Applies the editor's frame rate to each selected row by value: an exact match, else the
        /// largest rate below the target, else the row's smallest rate. For example, target 15 with
        /// row list 30, 25, 20, 10, 5 gives 10, and target 3 gives 5. Rows of cameras with a
        /// max-frame capability are matched against LstFrameRate_MaxFR instead of LstFrameRate.
        /// </summary>
        public void SetFrameRate()
        {
            // The guard makes Count - 1 valid in the fallback below and rules out an index of -1.
            if (SelectedCamera.LstFrameRate.Count == 0 || SelectedCamera.Cbo_FrameRate_SelIdx == -1) return;

            int tmpFrameRate = 0;
            int tmpFrameRateL = 0;

            int tmpLFrameRate = 0;
            int tmpSLFrameRate = int.MaxValue;

            // Marks that the editor's index lay past the end of its own list, so the editor index
            // will be rewritten to the row's chosen index.
            bool backUpNeeded = false;

            for (int i = 0; i < dataGridSelectedItems.Count; i++)
            {
                VideoModel selectedVideoModel =
                      SelectedTabIdx == (int)INFO_TYPE.HIGH ? dataGridSelectedItems[i].Video_High :
                        SelectedTabIdx == (int)INFO_TYPE.LOW ? dataGridSelectedItems[i].Video_Low :
                        SelectedTabIdx == (int)INFO_TYPE.MOBILE ? dataGridSelectedItems[i].Video_Mobile :
                        SelectedTabIdx == (int)INFO_TYPE.RECORDER ? dataGridSelectedItems[i].Video_Rec :
                        SelectedTabIdx == (int)INFO_TYPE.VIDEO_ANALYTICS ? dataGridSelectedItems[i].Video_VA :
                        SelectedTabIdx == (int)INFO_TYPE.EMERGENCY ? dataGridSelectedItems[i].Video_ER :
                        /* 만에 하나대비*/ null;

                // Reset for every row; the flag is only set inside that row's scan.
                backUpNeeded = false;

                if (selectedVideoModel == null)
                { }
                else
                {
                    // 최대 프레임 레이트를 지원하는 카메라는 LstFrameRate_MaxFR 사용
                    ObservableCollection<string> curLstFrameRate;
                    // Either capability bit is enough to switch to the max-frame list; the same
                    // test picks the list in ApplyLiveExecute, so the indices chosen here line up
                    // with what that method reads.
                    if ((((ulong)dataGridSelectedItems[i].Camera.UnitCap & (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME) == (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME) ||
                        (((ulong)dataGridSelectedItems[i].Camera.UnitCap & (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME_REAL) == (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME_REAL))
                        curLstFrameRate = selectedVideoModel.LstFrameRate_MaxFR;
                    else

                        curLstFrameRate = selectedVideoModel.LstFrameRate;


                    for (int j = 0; j < curLstFrameRate.Count; j++)
                    {
                        // Entries go through Convert.ToInt32, so a non-numeric entry throws.
                        tmpFrameRate = Convert.ToInt32(curLstFrameRate[j]);

                        // When the editor's index is past the end of its list, its last entry
                        // becomes the target.
                        if (SelectedCamera.LstFrameRate.Count > SelectedCamera.Cbo_FrameRate_SelIdx)
                        {
                            tmpFrameRateL = Convert.ToInt32(SelectedCamera.LstFrameRate[SelectedCamera.Cbo_FrameRate_SelIdx]);
                        }
                        else
                        {
                            tmpFrameRateL = Convert.ToInt32(SelectedCamera.LstFrameRate[SelectedCamera.LstFrameRate.Count - 1]);
                            backUpNeeded = true;
                        }

                        if (tmpFrameRate == tmpFrameRateL)
                        {
                            tmpLFrameRate = tmpFrameRate;
                            break;
                        }
                        else if (tmpFrameRateL > tmpFrameRate && tmpFrameRate > tmpLFrameRate)
                        {
                            tmpLFrameRate = tmpFrameRate;
                        }

                        // Tracks the smallest rate, used when no rate is below the target.
                        if (tmpSLFrameRate > tmpFrameRate)
                        {
                            tmpSLFrameRate = tmpFrameRate;
                        }
                    }

                    // Zero means nothing equal or lower was found, so the smallest rate is used.
                    if (tmpLFrameRate > 0)
                        tmpFrameRate = tmpLFrameRate;
                    else
                        tmpFrameRate = tmpSLFrameRate;

                    for (int j = 0; j < curLstFrameRate.Count; j++)
                    {
                        // The chosen rate is compared by its plain integer text, so entries with
                        // leading zeros or padding would not be found and the row would stay
                        // unchanged.
                        if (curLstFrameRate[j] == tmpFrameRate.ToString())
                        {
                            if (SelectedTabIdx == (int)INFO_TYPE.HIGH)
                                dataGridSelectedItems[i].Cbo_FrameRate_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.LOW)
                                dataGridSelectedItems[i].Cbo_FrameRate_Low_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.MOBILE)
                                dataGridSelectedItems[i].Cbo_FrameRate_Mobile_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.RECORDER)
                                dataGridSelectedItems[i].Cbo_FrameRate_Rec_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.VIDEO_ANALYTICS)
                                dataGridSelectedItems[i].Cbo_FrameRate_VA_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.EMERGENCY)
                                dataGridSelectedItems[i].Cbo_FrameRate_ER_SelIdx = j;

                            // Writes the row's index j into the editor. With several rows
                            // selected, the last row that reaches this point decides the editor's
                            // index.
                            if (backUpNeeded)
                            {
                                SelectedCamera.Cbo_FrameRate_SelIdx = j;
                            }

                            break;
                        }
                    }

                    // The accumulators live outside the row loop, so they are reset here so the
                    // next row starts fresh.
                    tmpFrameRate = 0;
                    tmpFrameRateL = 0;

                    tmpLFrameRate = 0;
                    tmpSLFrameRate = int.MaxValue;
                }
            }
        }

        /// <summary>
        /// Applies the editor's quality to each selected row by matching the text; a row that does
        /// not list that exact value keeps its setting.
        /// </summary>
        public void SetQuality()
        {
            if (SelectedCamera.LstQuality.Count == 0 || SelectedCamera.Cbo_Quality_SelIdx == -1) return;

            // Rows are handled one by one, each with the VideoModel of the current tab.
            for (int i = 0; i < dataGridSelectedItems.Count; i++)
            {
                VideoModel selectedVideoModel =
                     SelectedTabIdx == (int)INFO_TYPE.HIGH ? dataGridSelectedItems[i].Video_High :
                        SelectedTabIdx == (int)INFO_TYPE.LOW ? dataGridSelectedItems[i].Video_Low :
                        SelectedTabIdx == (int)INFO_TYPE.MOBILE ? dataGridSelectedItems[i].Video_Mobile :
                        SelectedTabIdx == (int)INFO_TYPE.RECORDER ? dataGridSelectedItems[i].Video_Rec :
                        SelectedTabIdx == (int)INFO_TYPE.VIDEO_ANALYTICS ? dataGridSelectedItems[i].Video_VA :
                        SelectedTabIdx == (int)INFO_TYPE.EMERGENCY ? dataGridSelectedItems[i].Video_ER :
                        /* 만에 하나대비*/ null;

                if (selectedVideoModel == null)
                { }
                else
                {
                    for (int j = 0; j < selectedVideoModel.LstQuality.Count; j++)
                    {
                        // Text equality, so the value must be listed identically on the row; its
                        // position may differ.
                        if (selectedVideoModel.LstQuality[j] == SelectedCamera.LstQuality[SelectedCamera.Cbo_Quality_SelIdx])
                        {
                            if (SelectedTabIdx == (int)INFO_TYPE.HIGH)
                                dataGridSelectedItems[i].Cbo_Quality_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.LOW)
                                dataGridSelectedItems[i].Cbo_Quality_Low_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.MOBILE)
                                dataGridSelectedItems[i].Cbo_Quality_Mobile_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.RECORDER)
                                dataGridSelectedItems[i].Cbo_Quality_Rec_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.VIDEO_ANALYTICS)
                                dataGridSelectedItems[i].Cbo_Quality_VA_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.EMERGENCY)
                                dataGridSelectedItems[i].Cbo_Quality_ER_SelIdx = j;

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like SetQuality, but a row changes only when its compress setting is enabled for the
        /// current tab; a disabled row keeps its index even if the value matches.
        /// </summary>
        public void SetCompress()
        {
            if (SelectedCamera.LstCompress.Count == 0 || SelectedCamera.Cbo_Compress_SelIdx == -1) return;

            for (int i = 0; i < dataGridSelectedItems.Count; i++)
            {
                VideoModel selectedVideoModel =
                        SelectedTabIdx == (int)INFO_TYPE.HIGH ? dataGridSelectedItems[i].Video_High :
                        SelectedTabIdx == (int)INFO_TYPE.LOW ? dataGridSelectedItems[i].Video_Low :
                        SelectedTabIdx == (int)INFO_TYPE.MOBILE ? dataGridSelectedItems[i].Video_Mobile :
                        SelectedTabIdx == (int)INFO_TYPE.RECORDER ? dataGridSelectedItems[i].Video_Rec :
                        SelectedTabIdx == (int)INFO_TYPE.VIDEO_ANALYTICS ? dataGridSelectedItems[i].Video_VA :
                        SelectedTabIdx == (int)INFO_TYPE.EMERGENCY ? dataGridSelectedItems[i].Video_ER :
                        /* 만에 하나대비*/ null;

                if (selectedVideoModel == null)
                { }
                else
                {
                    for (int j = 0; j < selectedVideoModel.LstCompress.Count; j++)
                    {
                        if (selectedVideoModel.LstCompress[j] == SelectedCamera.LstCompress[SelectedCamera.Cbo_Compress_SelIdx])
                        {
                            // Each branch tests both the tab and the row's IsEnabledCompress flag
                            // for that stream; a disabled row matches no branch and still leaves
                            // the search loop.
                            if (SelectedTabIdx == (int)INFO_TYPE.HIGH && dataGridSelectedItems[i].IsEnabledCompress)
                                dataGridSelectedItems[i].Cbo_Compress_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.LOW && dataGridSelectedItems[i].IsEnabledCompress_Low)
                                dataGridSelectedItems[i].Cbo_Compress_Low_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.MOBILE && dataGridSelectedItems[i].IsEnabledCompress_Mobile)
                                dataGridSelectedItems[i].Cbo_Compress_Mobile_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.RECORDER && dataGridSelectedItems[i].IsEnabledCompress_Rec)
                                dataGridSelectedItems[i].Cbo_Compress_Rec_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.VIDEO_ANALYTICS && dataGridSelectedItems[i].IsEnabledCompress_VA)
                                dataGridSelectedItems[i].Cbo_Compress_VA_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.EMERGENCY && dataGridSelectedItems[i].IsEnabledCompress_ER)
                                dataGridSelectedItems[i].Cbo_Compress_ER_SelIdx = j;

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the editor's bitrate control mode to each selected row by matching the text,
        /// with no enable check.
        /// </summary>
        public void SetBitrateCtrl()
        {
            if (SelectedCamera.LstBitrateCtrl.Count == 0 || SelectedCamera.Cbo_BitrateCtrl_SelIdx == -1) return;

            for (int i = 0; i < dataGridSelectedItems.Count; i++)
            {
                VideoModel selectedVideoModel =
                       SelectedTabIdx == (int)INFO_TYPE.HIGH ? dataGridSelectedItems[i].Video_High :
                        SelectedTabIdx == (int)INFO_TYPE.LOW ? dataGridSelectedItems[i].Video_Low :
                        SelectedTabIdx == (int)INFO_TYPE.MOBILE ? dataGridSelectedItems[i].Video_Mobile :
                        SelectedTabIdx == (int)INFO_TYPE.RECORDER ? dataGridSelectedItems[i].Video_Rec :
                        SelectedTabIdx == (int)INFO_TYPE.VIDEO_ANALYTICS ? dataGridSelectedItems[i].Video_VA :
                        SelectedTabIdx == (int)INFO_TYPE.EMERGENCY ? dataGridSelectedItems[i].Video_ER :
                        /* 만에 하나대비*/ null;

                if (selectedVideoModel == null)
                { }
                else
                {                    
                    for (int j = 0; j < selectedVideoModel.LstBitrateCtrl.Count; j++)
                    {
                        // Positions may differ between rows, so the text is matched and that row's
                        // own index is stored.
                        if (selectedVideoModel.LstBitrateCtrl[j] == SelectedCamera.LstBitrateCtrl[SelectedCamera.Cbo_BitrateCtrl_SelIdx])
                        {
                            if (SelectedTabIdx == (int)INFO_TYPE.HIGH)
                                dataGridSelectedItems[i].Cbo_BitrateCtrl_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.LOW)
                                dataGridSelectedItems[i].Cbo_BitrateCtrl_Low_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.MOBILE)
                                dataGridSelectedItems[i].Cbo_BitrateCtrl_Mobile_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.RECORDER)
                                dataGridSelectedItems[i].Cbo_BitrateCtrl_Rec_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.VIDEO_ANALYTICS)
                                dataGridSelectedItems[i].Cbo_BitrateCtrl_VA_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.EMERGENCY)
                                dataGridSelectedItems[i].Cbo_BitrateCtrl_ER_SelIdx = j;

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like SetCompress: matched by text and gated by the row's IsEnabledGOP flag for the
        /// current tab.
        /// </summary>
        public void SetGOP()
        {
            if (SelectedCamera.LstGOP.Count == 0 || SelectedCamera.Cbo_GOP_SelIdx == -1) return;

            for (int i = 0; i < dataGridSelectedItems.Count; i++)
            {
                VideoModel selectedVideoModel =
                        SelectedTabIdx == (int)INFO_TYPE.HIGH ? dataGridSelectedItems[i].Video_High :
                        SelectedTabIdx == (int)INFO_TYPE.LOW ? dataGridSelectedItems[i].Video_Low :
                        SelectedTabIdx == (int)INFO_TYPE.MOBILE ? dataGridSelectedItems[i].Video_Mobile :
                        SelectedTabIdx == (int)INFO_TYPE.RECORDER ? dataGridSelectedItems[i].Video_Rec :
                        SelectedTabIdx == (int)INFO_TYPE.VIDEO_ANALYTICS ? dataGridSelectedItems[i].Video_VA :
                        SelectedTabIdx == (int)INFO_TYPE.EMERGENCY ? dataGridSelectedItems[i].Video_ER :
                        /* 만에 하나대비*/ null;

                if (selectedVideoModel == null)
                { }
                else
                {
                    for (int j = 0; j < selectedVideoModel.LstGOP.Count; j++)
                    {
                        if (selectedVideoModel.LstGOP[j] == SelectedCamera.LstGOP[SelectedCamera.Cbo_GOP_SelIdx])
                        {
                            // A row whose GOP field is disabled for this tab keeps its value.
                            if (SelectedTabIdx == (int)INFO_TYPE.HIGH && dataGridSelectedItems[i].IsEnabledGOP)
                                dataGridSelectedItems[i].Cbo_GOP_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.LOW && dataGridSelectedItems[i].IsEnabledGOP_Low)
                                dataGridSelectedItems[i].Cbo_GOP_Low_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.MOBILE && dataGridSelectedItems[i].IsEnabledGOP_Mobile)
                                dataGridSelectedItems[i].Cbo_GOP_Mobile_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.RECORDER && dataGridSelectedItems[i].IsEnabledGOP_Rec)
                                dataGridSelectedItems[i].Cbo_GOP_Rec_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.VIDEO_ANALYTICS && dataGridSelectedItems[i].IsEnabledGOP_VA)
                                dataGridSelectedItems[i].Cbo_GOP_VA_SelIdx = j;
                            else if (SelectedTabIdx == (int)INFO_TYPE.EMERGENCY && dataGridSelectedItems[i].IsEnabledGOP_ER)
                                dataGridSelectedItems[i].Cbo_GOP_ER_SelIdx = j;

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the editor's bitrate number directly to each selected row whose bitrate field is
        /// enabled for the current tab. There is no list to match and no early return.
        /// </summary>
        public void SetBitrateValue()
        {
            for (int i = 0; i < dataGridSelectedItems.Count; i++)
            {
                VideoModel selectedVideoModel =
                       SelectedTabIdx == (int)INFO_TYPE.HIGH ? dataGridSelectedItems[i].Video_High :
                        SelectedTabIdx == (int)INFO_TYPE.LOW ? dataGridSelectedItems[i].Video_Low :
                        SelectedTabIdx == (int)INFO_TYPE.MOBILE ? dataGridSelectedItems[i].Video_Mobile :
                        SelectedTabIdx == (int)INFO_TYPE.RECORDER ? dataGridSelectedItems[i].Video_Rec :
                        SelectedTabIdx == (int)INFO_TYPE.VIDEO_ANALYTICS ? dataGridSelectedItems[i].Video_VA :
                        SelectedTabIdx == (int)INFO_TYPE.EMERGENCY ? dataGridSelectedItems[i].Video_ER :
                        /* 만에 하나대비*/ null;

                // A null VideoModel (live or unknown tab) skips the row, the same as in the other
                // Set methods.
                if (selectedVideoModel == null)
                { }
                else if (SelectedTabIdx == (int)INFO_TYPE.HIGH && dataGridSelectedItems[i].IsEnabledBitrateValue)
                    dataGridSelectedItems[i].BitrateValue = SelectedCamera.BitrateValue;
                else if (SelectedTabIdx == (int)INFO_TYPE.LOW && dataGridSelectedItems[i].IsEnabledBitrateValue_Low)
                    dataGridSelectedItems[i].Bitrate_Low_Value = SelectedCamera.BitrateValue;
                else if (SelectedTabIdx == (int)INFO_TYPE.MOBILE && dataGridSelectedItems[i].IsEnabledBitrateValue_Mobile)
                    dataGridSelectedItems[i].Bitrate_Mobile_Value = SelectedCamera.BitrateValue;
                else if (SelectedTabIdx == (int)INFO_TYPE.RECORDER && dataGridSelectedItems[i].IsEnabledBitrateValue_Rec)
                    dataGridSelectedItems[i].Bitrate_Rec_Value = SelectedCamera.BitrateValue;
                else if (SelectedTabIdx == (int)INFO_TYPE.VIDEO_ANALYTICS && dataGridSelectedItems[i].IsEnabledBitrateValue_VA)
                    dataGridSelectedItems[i].Bitrate_VA_Value = SelectedCamera.BitrateValue;
                else if (SelectedTabIdx == (int)INFO_TYPE.EMERGENCY && dataGridSelectedItems[i].IsEnabledBitrateValue_ER)
                    dataGridSelectedItems[i].Bitrate_ER_Value = SelectedCamera.BitrateValue;
            }
        }

        #endregion // Function Settings

        #endregion

        #region Function Camera Resolution Dlg

        private void PopCameraResolutionDlg(Message message)
        {
        }

        private void PopCameraResolutionOneDlgCamera(Message message)
        {
        }

        private void PopCameraResolutionOneDlgHigh(Message message)
        {
        }

        private void PopCameraResolutionOneDlgLow(Message message)
        {
        }

        private void PopCameraResolutionOneDlgRec(Message message)
        {
        }
        #endregion

        #region Command Live

        /// <summary>
        /// Each read returns a new RelayCommand bound to ApplyLiveExecute.
        /// </summary>
        public RelayCommand ApplyLiveCommand
        {
            get
            {
                return new RelayCommand(ApplyLiveExecute);
            }
        }

        /// <summary>
        /// Sends every changed row in Resolutions, not only the selected ones. For each row, a
        /// camera change goes out as UPDATE_CAMERA_BASIC, and the changed stream profiles go out
        /// together in one UPDATE_VIDEO_PROFILE request, each clamped to its resolution's bitrate
        /// range. Then the row's change flags are reset.
        /// </summary>
        private void ApplyLiveExecute()
        {
            // With no rows there is nothing to send.
            if (Resolutions.Count == 0) return;

            
            for (int i = 0; i < Resolutions.Count; i++)
            {
                // A fresh list per row, so the requests of different rows never share items.
                List<BaseObj> cameraList = new List<BaseObj>();

                // All six stream models are read up front; each one is used below only if its
                // change flag is set and it has codec info.
                VideoModel videoHigh = Resolutions[i].Video_High;
                VideoModel videoLow = Resolutions[i].Video_Low;
                VideoModel videoMobile = Resolutions[i].Video_Mobile;
                VideoModel videoRec = Resolutions[i].Video_Rec;
                VideoModel videoVA = Resolutions[i].Video_VA;
                VideoModel videoER = Resolutions[i].Video_ER;

                
                // Rows without any change are skipped and keep their flags.
                if (!Resolutions[i].IsChanged)                                                   
                    continue;          
          

                // The camera unit itself is sent first, as its own request, ahead of any profile
                // request for the row.
                if (Resolutions[i].IsChangedCamera)
                {
                    cameraList.Add(Resolutions[i].Camera.Unit);
                    configMan.RequestCall(REQ_TYPE.VIDEO, SUB_REQ_TYPE.UPDATE_CAMERA_BASIC, cameraList);
                }

                // A row with only camera-level changes continues here, so no profile request is
                // sent for it.
                if (!Resolutions[i].IsChangedHigh &&
                    !Resolutions[i].IsChangedLow &&
                    !Resolutions[i].IsChangedMobile &&
                    !Resolutions[i].IsChangedRec &&
                    !Resolutions[i].IsChangedVA &&
                    !Resolutions[i].IsChangedER)
                    continue;

             
                // One VideoSetInfo per stream; only those that pass their guard below are added to
                // the request.
                VideoSetInfo tmpHighInfo = new VideoSetInfo();
                VideoSetInfo tmpLowInfo = new VideoSetInfo();
                VideoSetInfo tmpMobileInfo = new VideoSetInfo();
                VideoSetInfo tmpRecInfo = new VideoSetInfo();
                VideoSetInfo tmpVAInfo = new VideoSetInfo();
                VideoSetInfo tmpERInfo = new VideoSetInfo();

                // A new list, so the camera unit sent above is not part of the profile request.
                cameraList = new List<BaseObj>();

                // Sent only if the high stream changed and has a VideoModel with codec info, since
                // the values below are read from CodecInfo.
                if (Resolutions[i].IsChangedHigh && videoHigh != null && videoHigh.CodecInfo != null)
                {
                    // Targets the profile by the VideoModel's UID and ProfileID.
                    tmpHighInfo.Uuid = videoHigh.UID;
                    tmpHighInfo.m_nProfile = videoHigh.ProfileID;
                    // Starts empty and ORs in every change flag, so the whole profile is sent
                    // whichever field was edited.
                    tmpHighInfo.m_ChangedType = VIDEO_CHANGE_TYPE.CHANGED_NOTHING;
                    tmpHighInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_RESOLUTION;
                    tmpHighInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_FRAMERATE;
                    tmpHighInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_COMPRESS;
                    tmpHighInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_QUALITY;
                    tmpHighInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_BITRATE;
                    tmpHighInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_BIT_CONTROL;
                    tmpHighInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_GOP;

                    // The row's resolution index is applied directly to the codec's resolution
                    // info list, so the row's list and m_lstResolutionInfo must share the same
                    // order.
                    tmpHighInfo.m_Resolution = videoHigh.CodecInfo.m_lstResolutionInfo[Resolutions[i].Cbo_Resolution_SelIdx];

                    // 최대 프레임 레이트 사용한다면 LstFrameRate_MaxFR에서 선택, 아니라면 기존 방식대로 사용
                    if ((((ulong)Resolutions[i].Camera.UnitCap & (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME) == (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME) ||
                        (((ulong)Resolutions[i].Camera.UnitCap & (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME_REAL) == (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME_REAL))
                    {
                        // The max-frame list holds text; it is parsed to UInt16 and scaled by
                        // 1000, so "30" is sent as 30000. A non-numeric entry throws.
                        tmpHighInfo.m_FrameRate = Convert.ToUInt16(videoHigh.LstFrameRate_MaxFR[Resolutions[i].Cbo_FrameRate_SelIdx]);
                        tmpHighInfo.m_FrameRate *= 1000; // 초당 프레임처럼 나타내기 위해 뒷자리에 임의로 0을 붙임
                    }
                    else
                    {
                        // Without the capability, the raw codec frame-rate value at the row's
                        // index is sent unscaled.
                        tmpHighInfo.m_FrameRate = videoHigh.CodecInfo.m_lstFrameRateInfo[Resolutions[i].Cbo_FrameRate_SelIdx];
                    }

                    tmpHighInfo.m_CodecType = videoHigh.CodecInfo.m_CodecType;

                    // Quality comes from the quality value when the codec has quality steps,
                    // otherwise from the compress value; if neither count is non-zero, m_Quality
                    // keeps its default.
                    if (videoHigh.CodecInfo.m_nQualityCount != 0)
                        tmpHighInfo.m_Quality = videoHigh.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nQualityValue;
                    else if (videoHigh.CodecInfo.m_nCompressCount != 0)
                        tmpHighInfo.m_Quality = videoHigh.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nCompressValue;                    

                    // Bitrate control, bitrate, GOP and compress are taken from the first codec
                    // entry of the profile's current values, not from the CodecInfo lists.
                    tmpHighInfo.m_BitrateControl = videoHigh.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_BitrateControlValue;
                    tmpHighInfo.m_Bitrate = videoHigh.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue;
                    tmpHighInfo.m_GOPSize = videoHigh.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nGOPSizeValue;

                    tmpHighInfo.m_nCompress = videoHigh.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nCompressValue;

                     //Bitrate 보정 추가                 
                    if (videoHigh.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_BitrateControlValue == BITRATE_CONTROL_TYPE.VBR)
                    {                         
                        // The bitrate is clamped to the selected resolution's VBR range when
                        // control is VBR. For example, a range of 512 to 4096 sends 8000 as 4096
                        // and 300 as 512, and an in-range value is sent unchanged.
                        if (videoHigh.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue < tmpHighInfo.m_Resolution.m_nMinVBRBitrate)
                                tmpHighInfo.m_Bitrate = tmpHighInfo.m_Resolution.m_nMinVBRBitrate;

                        else if (videoHigh.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue > tmpHighInfo.m_Resolution.m_nMaxVBRBitrate)
                              tmpHighInfo.m_Bitrate = tmpHighInfo.m_Resolution.m_nMaxVBRBitrate;                            
                    }
                    else
                    {
                        // Every control type other than VBR is clamped to the CBR range instead.
                        if(videoHigh.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue < tmpHighInfo.m_Resolution.m_nMinCBRBitrate)
                            tmpHighInfo.m_Bitrate = tmpHighInfo.m_Resolution.m_nMinCBRBitrate;

                        else if (videoHigh.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue > tmpHighInfo.m_Resolution.m_nMaxCBRBitrate)
                             tmpHighInfo.m_Bitrate = tmpHighInfo.m_Resolution.m_nMaxCBRBitrate;                            
                    }

                    // Added only after the whole high stream block is filled.
                    cameraList.Add(tmpHighInfo);
                }
                    

                // The low stream block follows the high one step for step, using the _Low indices
                // of the row.
                if (Resolutions[i].IsChangedLow && videoLow != null && videoLow.CodecInfo != null)
                {
                    tmpLowInfo.Uuid = videoLow.UID;
                    tmpLowInfo.m_nProfile = videoLow.ProfileID;
                    tmpLowInfo.m_ChangedType = VIDEO_CHANGE_TYPE.CHANGED_NOTHING;
                    tmpLowInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_RESOLUTION;
                    tmpLowInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_FRAMERATE;
                    tmpLowInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_COMPRESS;
                    tmpLowInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_QUALITY;
                    tmpLowInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_BITRATE;
                    tmpLowInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_BIT_CONTROL;
                    tmpLowInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_GOP;

                    // Uses Cbo_Resolution_Low_SelIdx, so the low list of the row must share the
                    // order of the low codec's resolution info.
                    tmpLowInfo.m_Resolution = videoLow.CodecInfo.m_lstResolutionInfo[Resolutions[i].Cbo_Resolution_Low_SelIdx];

                    // 최대 프레임 레이트 사용한다면 LstFrameRate_MaxFR에서 선택, 아니라면 기존 방식대로 사용
                    if ((((ulong)Resolutions[i].Camera.UnitCap & (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME) == (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME) ||
                        (((ulong)Resolutions[i].Camera.UnitCap & (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME_REAL) == (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME_REAL))
                    {
                        // Same scaling as the high stream: the parsed value is multiplied by 1000.
                        tmpLowInfo.m_FrameRate = Convert.ToUInt16(videoLow.LstFrameRate_MaxFR[Resolutions[i].Cbo_FrameRate_Low_SelIdx]);
                        tmpLowInfo.m_FrameRate *= 1000; // 초당 프레임처럼 나타내기 위해 뒷자리에 임의로 0을 붙임
                    }
                    else
                    {
                        tmpLowInfo.m_FrameRate = videoLow.CodecInfo.m_lstFrameRateInfo[Resolutions[i].Cbo_FrameRate_Low_SelIdx];
                    }

                    tmpLowInfo.m_CodecType = videoLow.CodecInfo.m_CodecType;

                    if (videoLow.CodecInfo.m_nQualityCount != 0)
                        tmpLowInfo.m_Quality = videoLow.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nQualityValue;
                    else if (videoLow.CodecInfo.m_nCompressCount != 0)
                        tmpLowInfo.m_Quality = videoLow.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nCompressValue;                    

                    tmpLowInfo.m_BitrateControl = videoLow.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_BitrateControlValue;
                    tmpLowInfo.m_Bitrate = videoLow.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue;
                    tmpLowInfo.m_GOPSize = videoLow.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nGOPSizeValue;

                    tmpLowInfo.m_nCompress = videoLow.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nCompressValue;

                    //Bitrate 보정                                   
                    if (videoLow.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_BitrateControlValue == BITRATE_CONTROL_TYPE.VBR)
                    {
                        if (videoLow.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue < tmpLowInfo.m_Resolution.m_nMinVBRBitrate)
                            tmpLowInfo.m_Bitrate = tmpLowInfo.m_Resolution.m_nMinVBRBitrate;

                        else if (videoLow.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue > tmpLowInfo.m_Resolution.m_nMaxVBRBitrate)
                            tmpLowInfo.m_Bitrate = tmpLowInfo.m_Resolution.m_nMaxVBRBitrate;
                    }
                    else
                    {
                        if (videoLow.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue < tmpLowInfo.m_Resolution.m_nMinCBRBitrate)
                            tmpLowInfo.m_Bitrate = tmpLowInfo.m_Resolution.m_nMinCBRBitrate;

                        else if (videoLow.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue > tmpLowInfo.m_Resolution.m_nMaxCBRBitrate)
                            tmpLowInfo.m_Bitrate = tmpLowInfo.m_Resolution.m_nMaxCBRBitrate;
                    }


                    // Added to the same request list as the high stream, so both go out in one
                    // call.
                    cameraList.Add(tmpLowInfo);
                }
                    

                // The mobile stream block works the same way with the _Mobile indices.
                if (Resolutions[i].IsChangedMobile && videoMobile != null && videoMobile.CodecInfo != null)
                {
                    tmpMobileInfo.Uuid = videoMobile.UID;
                    tmpMobileInfo.m_nProfile = videoMobile.ProfileID;
                    tmpMobileInfo.m_ChangedType = VIDEO_CHANGE_TYPE.CHANGED_NOTHING;
                    tmpMobileInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_RESOLUTION;
                    tmpMobileInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_FRAMERATE;
                    tmpMobileInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_COMPRESS;
                    tmpMobileInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_QUALITY;
                    tmpMobileInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_BITRATE;
                    tmpMobileInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_BIT_CONTROL;
                    tmpMobileInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_GOP;

                    // Index taken from Cbo_Resolution_Mobile_SelIdx.
                    tmpMobileInfo.m_Resolution = videoMobile.CodecInfo.m_lstResolutionInfo[Resolutions[i].Cbo_Resolution_Mobile_SelIdx];

                    // 최대 프레임 레이트 사용한다면 LstFrameRate_MaxFR에서 선택, 아니라면 기존 방식대로 사용
                    if ((((ulong)Resolutions[i].Camera.UnitCap & (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME) == (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME) ||
                        (((ulong)Resolutions[i].Camera.UnitCap & (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME_REAL) == (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME_REAL))
                    {
                        tmpMobileInfo.m_FrameRate = Convert.ToUInt16(videoMobile.LstFrameRate_MaxFR[Resolutions[i].Cbo_FrameRate_Mobile_SelIdx]);
                        tmpMobileInfo.m_FrameRate *= 1000; // 초당 프레임처럼 나타내기 위해 뒷자리에 임의로 0을 붙임
                    }
                    else
                    {
                        tmpMobileInfo.m_FrameRate = videoMobile.CodecInfo.m_lstFrameRateInfo[Resolutions[i].Cbo_FrameRate_Mobile_SelIdx];
                    }

                    tmpMobileInfo.m_CodecType = videoMobile.CodecInfo.m_CodecType;

                    if (videoMobile.CodecInfo.m_nQualityCount != 0)
                        tmpMobileInfo.m_Quality = videoMobile.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nQualityValue;
                    else if (videoMobile.CodecInfo.m_nCompressCount != 0)
                        tmpMobileInfo.m_Quality = videoMobile.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nCompressValue;

                    tmpMobileInfo.m_BitrateControl = videoMobile.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_BitrateControlValue;
                    tmpMobileInfo.m_Bitrate = videoMobile.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue;
                    tmpMobileInfo.m_GOPSize = videoMobile.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nGOPSizeValue;

                    tmpMobileInfo.m_nCompress = videoMobile.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nCompressValue;

                    //Bitrate 보정 추가                                 
                    if (videoMobile.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_BitrateControlValue == BITRATE_CONTROL_TYPE.VBR)
                    {
                        if (videoMobile.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue < tmpMobileInfo.m_Resolution.m_nMinVBRBitrate)
                            tmpMobileInfo.m_Bitrate = tmpMobileInfo.m_Resolution.m_nMinVBRBitrate;

                        else if (videoMobile.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue > tmpMobileInfo.m_Resolution.m_nMaxVBRBitrate)
                            tmpMobileInfo.m_Bitrate = tmpMobileInfo.m_Resolution.m_nMaxVBRBitrate;
                    }
                    else
                    {
                        if (videoMobile.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue < tmpMobileInfo.m_Resolution.m_nMinCBRBitrate)
                            tmpMobileInfo.m_Bitrate = tmpMobileInfo.m_Resolution.m_nMinCBRBitrate;

                        else if (videoMobile.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue > tmpMobileInfo.m_Resolution.m_nMaxCBRBitrate)
                            tmpMobileInfo.m_Bitrate = tmpMobileInfo.m_Resolution.m_nMaxCBRBitrate;
                    }


                    // Joins the same per-row request.
                    cameraList.Add(tmpMobileInfo);
                }
                    
                // The recorder stream block works the same way with the _Rec indices.
                if (Resolutions[i].IsChangedRec && videoRec != null && videoRec.CodecInfo != null)
                {
                    tmpRecInfo.Uuid = videoRec.UID;
                    tmpRecInfo.m_nProfile = videoRec.ProfileID;
                    tmpRecInfo.m_ChangedType = VIDEO_CHANGE_TYPE.CHANGED_NOTHING;
                    tmpRecInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_RESOLUTION;
                    tmpRecInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_FRAMERATE;
                    tmpRecInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_COMPRESS;
                    tmpRecInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_QUALITY;
                    tmpRecInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_BITRATE;
                    tmpRecInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_BIT_CONTROL;
                    tmpRecInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_GOP;

                    // Index taken from Cbo_Resolution_Rec_SelIdx.
                    tmpRecInfo.m_Resolution = videoRec.CodecInfo.m_lstResolutionInfo[Resolutions[i].Cbo_Resolution_Rec_SelIdx];

                    // 최대 프레임 레이트 사용한다면 LstFrameRate_MaxFR에서 선택, 아니라면 기존 방식대로 사용
                    if ((((ulong)Resolutions[i].Camera.UnitCap & (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME) == (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME) ||
                        (((ulong)Resolutions[i].Camera.UnitCap & (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME_REAL) == (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME_REAL))
                    {
                        tmpRecInfo.m_FrameRate = Convert.ToUInt16(videoRec.LstFrameRate_MaxFR[Resolutions[i].Cbo_FrameRate_Rec_SelIdx]);
                        tmpRecInfo.m_FrameRate *= 1000; // 초당 프레임처럼 나타내기 위해 뒷자리에 임의로 0을 붙임
                    }
                    else
                    {
                        tmpRecInfo.m_FrameRate = videoRec.CodecInfo.m_lstFrameRateInfo[Resolutions[i].Cbo_FrameRate_Rec_SelIdx];
                    }

                    tmpRecInfo.m_CodecType = videoRec.CodecInfo.m_CodecType;

                    if (videoRec.CodecInfo.m_nQualityCount != 0)
                        tmpRecInfo.m_Quality = videoRec.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nQualityValue;
                    else if (videoRec.CodecInfo.m_nCompressCount != 0)
                    {
                            // As in the other blocks, the compress value stands in for quality
                            // when the codec has no quality steps.
                            tmpRecInfo.m_Quality = videoRec.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nCompressValue; 
                           
                    }

                    tmpRecInfo.m_BitrateControl = videoRec.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_BitrateControlValue;
                    tmpRecInfo.m_Bitrate = videoRec.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue;
                    tmpRecInfo.m_GOPSize = videoRec.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nGOPSizeValue;

                    tmpRecInfo.m_nCompress = videoRec.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nCompressValue;

                    //Bitrate 보정 추가                                
                    if (videoRec.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_BitrateControlValue == BITRATE_CONTROL_TYPE.VBR)
                    {
                        if (videoRec.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue < tmpRecInfo.m_Resolution.m_nMinVBRBitrate)
                            tmpRecInfo.m_Bitrate = tmpRecInfo.m_Resolution.m_nMinVBRBitrate;

                        else if (videoRec.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue > tmpRecInfo.m_Resolution.m_nMaxVBRBitrate)
                            tmpRecInfo.m_Bitrate = tmpRecInfo.m_Resolution.m_nMaxVBRBitrate;
                    }
                    else
                    {
                        if (videoRec.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue < tmpRecInfo.m_Resolution.m_nMinCBRBitrate)
                            tmpRecInfo.m_Bitrate = tmpRecInfo.m_Resolution.m_nMinCBRBitrate;

                        else if (videoRec.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue > tmpRecInfo.m_Resolution.m_nMaxCBRBitrate)
                            tmpRecInfo.m_Bitrate = tmpRecInfo.m_Resolution.m_nMaxCBRBitrate;
                    }


                    // Joins the same per-row request.
                    cameraList.Add(tmpRecInfo);
                }
                    

                // The video analytics stream block works the same way with the _VA indices.
                if (Resolutions[i].IsChangedVA && videoVA != null && videoVA.CodecInfo != null)
                {
                    tmpVAInfo.Uuid = videoVA.UID;
                    tmpVAInfo.m_nProfile = videoVA.ProfileID;
                    tmpVAInfo.m_ChangedType = VIDEO_CHANGE_TYPE.CHANGED_NOTHING;
                    tmpVAInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_RESOLUTION;
                    tmpVAInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_FRAMERATE;
                    tmpVAInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_COMPRESS;
                    tmpVAInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_QUALITY;
                    tmpVAInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_BITRATE;
                    tmpVAInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_BIT_CONTROL;
                    tmpVAInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_GOP;

                    // Index taken from Cbo_Resolution_VA_SelIdx.
                    tmpVAInfo.m_Resolution = videoVA.CodecInfo.m_lstResolutionInfo[Resolutions[i].Cbo_Resolution_VA_SelIdx];

                    // 최대 프레임 레이트 사용한다면 LstFrameRate_MaxFR에서 선택, 아니라면 기존 방식대로 사용
                    if ((((ulong)Resolutions[i].Camera.UnitCap & (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME) == (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME) ||
                        (((ulong)Resolutions[i].Camera.UnitCap & (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME_REAL) == (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME_REAL))
                    {
                        tmpVAInfo.m_FrameRate = Convert.ToUInt16(videoVA.LstFrameRate_MaxFR[Resolutions[i].Cbo_FrameRate_VA_SelIdx]);
                        tmpVAInfo.m_FrameRate *= 1000; // 초당 프레임처럼 나타내기 위해 뒷자리에 임의로 0을 붙임
                    }
                    else
                    {
                        tmpVAInfo.m_FrameRate = videoVA.CodecInfo.m_lstFrameRateInfo[Resolutions[i].Cbo_FrameRate_VA_SelIdx];
                    }

                    tmpVAInfo.m_CodecType = videoVA.CodecInfo.m_CodecType;

                    if (videoVA.CodecInfo.m_nQualityCount != 0)
                        tmpVAInfo.m_Quality = videoVA.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nQualityValue;
                    else if (videoVA.CodecInfo.m_nCompressCount != 0)
                        tmpVAInfo.m_Quality = videoVA.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nCompressValue;

                    tmpVAInfo.m_BitrateControl = videoVA.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_BitrateControlValue;
                    tmpVAInfo.m_Bitrate = videoVA.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue;
                    tmpVAInfo.m_GOPSize = videoVA.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nGOPSizeValue;

                    tmpVAInfo.m_nCompress = videoVA.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nCompressValue;

                    //Bitrate 보정 추가                                    
                    if (videoVA.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_BitrateControlValue == BITRATE_CONTROL_TYPE.VBR)
                    {
                        if (videoVA.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue < tmpVAInfo.m_Resolution.m_nMinVBRBitrate)
                            tmpVAInfo.m_Bitrate = tmpVAInfo.m_Resolution.m_nMinVBRBitrate;

                        else if (videoVA.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue > tmpVAInfo.m_Resolution.m_nMaxVBRBitrate)
                            tmpVAInfo.m_Bitrate = tmpVAInfo.m_Resolution.m_nMaxVBRBitrate;
                    }
                    else
                    {
                        if (videoVA.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue < tmpVAInfo.m_Resolution.m_nMinCBRBitrate)
                            tmpVAInfo.m_Bitrate = tmpVAInfo.m_Resolution.m_nMinCBRBitrate;

                        else if (videoVA.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue > tmpVAInfo.m_Resolution.m_nMaxCBRBitrate)
                            tmpVAInfo.m_Bitrate = tmpVAInfo.m_Resolution.m_nMaxCBRBitrate;
                    }


                    // Joins the same per-row request.
                    cameraList.Add(tmpVAInfo);
                }
                    
                // The emergency stream block works the same way with the _ER indices.
                if (Resolutions[i].IsChangedER && videoER != null && videoER.CodecInfo != null)
                {
                    tmpERInfo.Uuid = videoER.UID;
                    tmpERInfo.m_nProfile = videoER.ProfileID;
                    tmpERInfo.m_ChangedType = VIDEO_CHANGE_TYPE.CHANGED_NOTHING;
                    tmpERInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_RESOLUTION;
                    tmpERInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_FRAMERATE;
                    tmpERInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_COMPRESS;
                    tmpERInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_QUALITY;
                    tmpERInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_BITRATE;
                    tmpERInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_BIT_CONTROL;
                    tmpERInfo.m_ChangedType |= VIDEO_CHANGE_TYPE.CHANGED_GOP;

                    // Index taken from Cbo_Resolution_ER_SelIdx.
                    tmpERInfo.m_Resolution = videoER.CodecInfo.m_lstResolutionInfo[Resolutions[i].Cbo_Resolution_ER_SelIdx];

                    // 최대 프레임 레이트 사용한다면 LstFrameRate_MaxFR에서 선택, 아니라면 기존 방식대로 사용
                    if ((((ulong)Resolutions[i].Camera.UnitCap & (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME) == (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME) ||
                        (((ulong)Resolutions[i].Camera.UnitCap & (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME_REAL) == (ulong)CommonLib.Def.CAMERA_CAPABILITY.SUPPORT_MAX_FRAME_REAL))
                    {
                        tmpERInfo.m_FrameRate = Convert.ToUInt16(videoER.LstFrameRate_MaxFR[Resolutions[i].Cbo_FrameRate_ER_SelIdx]);
                        tmpERInfo.m_FrameRate *= 1000; // 초당 프레임처럼 나타내기 위해 뒷자리에 임의로 0을 붙임
                    }
                    else
                    {
                        tmpERInfo.m_FrameRate = videoER.CodecInfo.m_lstFrameRateInfo[Resolutions[i].Cbo_FrameRate_ER_SelIdx];
                    }

                    tmpERInfo.m_CodecType = videoER.CodecInfo.m_CodecType;

                    if (videoER.CodecInfo.m_nQualityCount != 0)
                        tmpERInfo.m_Quality = videoER.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nQualityValue;
                    else if (videoER.CodecInfo.m_nCompressCount != 0)
                        tmpERInfo.m_Quality = videoER.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nCompressValue;

                    tmpERInfo.m_BitrateControl = videoER.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_BitrateControlValue;
                    tmpERInfo.m_Bitrate = videoER.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue;
                    tmpERInfo.m_GOPSize = videoER.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nGOPSizeValue;

                    tmpERInfo.m_nCompress = videoER.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nCompressValue;

                    //Bitrate 보정 추가                                                          
                    if (videoER.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_BitrateControlValue == BITRATE_CONTROL_TYPE.VBR)
                    {
                        if (videoER.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue < tmpERInfo.m_Resolution.m_nMinVBRBitrate)
                            tmpERInfo.m_Bitrate = tmpERInfo.m_Resolution.m_nMinVBRBitrate;

                        else if (videoER.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue > tmpERInfo.m_Resolution.m_nMaxVBRBitrate)
                            tmpERInfo.m_Bitrate = tmpERInfo.m_Resolution.m_nMaxVBRBitrate;
                    }
                    else
                    {
                        if (videoER.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue < tmpERInfo.m_Resolution.m_nMinCBRBitrate)
                            tmpERInfo.m_Bitrate = tmpERInfo.m_Resolution.m_nMinCBRBitrate;

                        else if (videoER.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue > tmpERInfo.m_Resolution.m_nMaxCBRBitrate)
                            tmpERInfo.m_Bitrate = tmpERInfo.m_Resolution.m_nMaxCBRBitrate;
                    }


                    // Last of the six possible entries of this row's request.
                    cameraList.Add(tmpERInfo);
                }
                    
                
                // Sent even when no stream passed its guard, in which case the list is empty.
                configMan.RequestCall(REQ_TYPE.VIDEO, SUB_REQ_TYPE.UPDATE_VIDEO_PROFILE, cameraList);

                // Resets the row's change flags, so a second Apply does not resend the same
                // settings.
                Resolutions[i].InitChanged();
            }


        } 

        #endregion Command Live               

        #region Event Trigger

        // 디바이스 리스트를 받을 때
        protected void OnGetUnitList(Message message)
        {
            // Only Recorder and Camera units are allowed into the tree. The predicate below is
            // true for a Recorder that is not a VirtualRecorder and whose parent is a MediaGateway
            // carrying the local system Guid.
            List<Type> allowUnitTypeList = new List<Type>() { typeof(Recorder), typeof(Camera) };

            // The payload is cast to IEnumerable<BaseObj>; the result replaces Cameras through the
            // setter, which rebinds the tree.
            Cameras = CMCommUtil.SortUnitListAsUnitModels((IEnumerable<BaseObj>)message.Payload,
                                                          new EnhancedTreeViewItem(),
                                                          allowUnitTypeList,
                                                          x => ( (x.UnitType == typeof(Recorder) && ((Recorder)x.Unit).RecorderType != RECORDER_TYPE.VirtualRecorder) &&
                                                                  configMan.GetUnitWithUID(x.ParentUuid) is MediaGateway &&
                                                                  ((MediaGateway)configMan.GetUnitWithUID(x.ParentUuid)).SystemUuid == DEF_VALUE.LOCAL_SYSTEM_GUID)
                                                              ? true: false,
                                                          null,
                                                          null,
                                                          true);


            // Media gateways are picked out of the same payload by exact type, so subclasses of
            // MediaGateway are not included.
            var mediaGatewayList = (message.Payload as IEnumerable<BaseObj>).Where(e => e.GetType() == typeof(MediaGateway))
                                                                            .Select(e => (BaseUnit)e);

            // One codec GET_LIST request per gateway, each carrying that gateway's Uuid. After the
            // loop the handler deregisters itself, so only the first unit list after StartService
            // builds the tree.
            foreach (var gw in mediaGatewayList)
            {
                var vpf = new VideoProfile();
                vpf.Uuid = gw.Uuid;
                vpf.m_lstUuid.Add(gw.Uuid);
                configMan.RequestCall(REQ_TYPE.CODEC, SUB_REQ_TYPE.GET_LIST, new List<BaseObj>() { vpf });
            }

            // 한번만 호출하고 해제한다.
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }

        // 엔티티 리스트를 받을 때
        protected void OnGetEntityList(Message message)
        {
            // Every item is cast to BaseEntity by the foreach, so a non-entity item in the payload
            // throws.
            var entities = (IEnumerable<BaseObj>)message.Payload;
            foreach (BaseEntity entity in entities)
            {
                // Dictionary.Add throws on a Uuid that is already present, so the dictionary must
                // be empty or hold other Uuids.
                entityDictionary.Add(entity.Uuid, entity);
            }
            // Deregistered after one delivery; StartService registers it again for the next load.
            messenger.Messenger.DeRegister("GetEntityList", new Action<Message>(OnGetEntityList));
        }

        // 비디오 프로파일 리스트를 받을 때 (비디오셋 갱신)
        // 한번에 여러 프로파일을 받는다.
        protected void OnGetVideoList(Message message)
        {
            // Merges a list of stream profiles into the camera nodes, then rebuilds the rows. Each
            // camera node keeps a List<VideoModel> in its Tag with one entry per ProfileID; a
            // profile with a known ProfileID replaces the old entry, and a new one is appended.
            VideoProfile profile = (VideoProfile)message.Payload;

            for (int i = 0; i < profile.m_lstProfile.Count; i++)
            {
                UnitModel cam = CMCommUtil.FindUnitModelByUID(Cameras, profile.m_lstProfile[i].m_nCamUuid);

                // Profiles for cameras missing from the tree are dropped.
                if (cam == null) continue;

                // The list is created on the first profile for that camera.
                if (cam.Tag == null)
                {
                    cam.Tag = new List<VideoModel>();
                }

                // A VideoModel is built from the profile and the node's BaseUnit, before the
                // existing list is checked.
                var videoModel = new VideoModel(profile.m_lstProfile[i], cam.BaseUnit);

                // If Tag holds anything other than a List<VideoModel>, the profile is dropped.
                if (cam.Tag.GetType() == typeof(List<VideoModel>))
                {
                    // For example, with ProfileIDs 1 and 2 already stored, a new profile 2
                    // replaces the stored one and a new profile 3 is appended.
                    var vm = ((List<VideoModel>)cam.Tag).Find(v => v.ProfileID == videoModel.ProfileID);

                    if (vm == null)
                    {
                        ((List<VideoModel>)cam.Tag).Add(videoModel);
                    }
                    else
                    {
                        // vm came from this list, so IndexOf finds it; the check guards the
                        // replacement anyway.
                        var vi = ((List<VideoModel>)cam.Tag).IndexOf(vm);
                        if (vi >= 0)
                        {
                            ((List<VideoModel>)cam.Tag)[vi] = videoModel;
                        }
                    }
                }
            }

            // Rebuilds all rows so the new profiles show up.
            RequestRefreshResolution();
        }

        // 이벤트에서 변경된 비디오 프로파일 리스트를 받을때
        protected void OnEventVideoList(Message message)
        {
            // Same merge as OnGetVideoList, but afterwards only the rows of the cameras named in
            // the event are rebuilt and swapped in place, on the dispatcher thread.
            VideoProfile profile = (VideoProfile)message.Payload;
            // A set, so a camera listed in several profiles is rebuilt once.
            SortedSet<Guid> updatedCameraGuidList = new SortedSet<Guid>();


            for (int i = 0; i < profile.m_lstProfile.Count; i++)
            {
                UnitModel cam = CMCommUtil.FindUnitModelByUID(Cameras, profile.m_lstProfile[i].m_nCamUuid);

                // The Guid is recorded before the tree check, so a camera missing from the tree
                // still reaches the rebuild step, where it is logged and skipped.
                if(!updatedCameraGuidList.Contains(profile.m_lstProfile[i].m_nCamUuid))
                    updatedCameraGuidList.Add(profile.m_lstProfile[i].m_nCamUuid);

                if (cam == null) continue;

                if (cam.Tag == null)
                {
                    cam.Tag = new List<VideoModel>();
                }

                var videoModel = new VideoModel(profile.m_lstProfile[i], cam.BaseUnit);

                if (cam.Tag.GetType() == typeof(List<VideoModel>))
                {
                    var vm = ((List<VideoModel>)cam.Tag).Find(v => v.ProfileID == videoModel.ProfileID);

                    if (vm == null)
                    {
                        ((List<VideoModel>)cam.Tag).Add(videoModel);
                    }
                    else
                    {
                        var vi = ((List<VideoModel>)cam.Tag).IndexOf(vm);
                        if (vi >= 0)
                        {
                            ((List<VideoModel>)cam.Tag)[vi] = videoModel;
                        }
                    }
                }
            }
           
            // Queued on the dispatcher because it replaces items of the bound Resolutions
            // collection.
            Action doWork = () =>
            {
                // Iterates over a copy of the set.
                foreach (var guid in updatedCameraGuidList.ToList())
                {                 
                    // Null when the camera has no row on screen; IndexOf(null) below then gives -1
                    // and no row is replaced.
                    CameraResolutionModel tmpCam = Resolutions.FirstOrDefault(u => u.Camera.UID == guid);

                    UnitModel cam = CMCommUtil.FindUnitModelByUID(Cameras, guid);

                    if (cam == null)
                    {
                        LogManager.OutputDebugString(LOG_TYPE.L_ERROR, this, "RefreshResolution FindParentCam Null!!", SUB_LOG_TYPE.L_USER_EVENT);
                        continue;
                    }

                    // A fresh row built from the updated node, so it picks up the merged
                    // VideoModel list.
                    CameraResolutionModel model = new CameraResolutionModel(cam, entityDictionary);
                    BaseUnit parentUnit = configMan.GetUnitWithUID(cam.ParentUuid);

                    // This return leaves the whole queued action, so later cameras in the set and
                    // the notification below are skipped.
                    if (parentUnit == null) return;

                    // Same labelling rule as in RefreshResolution.
                    if (App.GetUseDeviceName())
                        model.ParentDeviceName = ((Recorder)parentUnit).Name2 + " (" + parentUnit.PeerAddress + ")";
                    else
                        model.ParentDeviceName = parentUnit.Name + " (" + parentUnit.PeerAddress + ")";

                    // Reads the backing field, which is the same collection as Resolutions.
                    int index = resolutions.IndexOf(tmpCam);

                    // Replaced at the same position, so the grid's order is kept.
                    if (index >= 0)
                        Resolutions[index] = model;
                }

                // Raised after all replacements, as one extra notification for the whole
                // collection.
                RaisePropertyChanged("Resolutions");
            };

            mainThreadDispatcher.BeginInvoke(doWork);
        }

        protected void GetMSRecProfile(Message message)
        {
            // Matches each media server camera to a row by comparing the row camera's Guid text
            // with DbGuid. Guid.ToString gives the hyphenated lowercase form, so DbGuid must use
            // that form.
            ObjectList objList = (ObjectList)message.Payload;

            // No camera array means nothing to update.
            if (objList.MsCamera == null) return;            

            for (int i = 0; i < objList.MsCamera.Length; i++)
            {
                List<CameraResolutionModel> list = Resolutions.Where(rm => rm.Camera.UID.ToString() == objList.MsCamera[i].DbGuid).ToList();

                // Media server cameras without a row are skipped; when several rows match, only
                // the first is updated.
                if (list.Count == 0)
                continue;                

                // A zero EventStatus blanks both recording columns.
                if (objList.MsCamera[i].EventStatus != 0)
                {
                    // The disk text is the drive letter followed by the write bandwidth divided by
                    // 1024 and shown with one decimal; for example 1536 shows as "1.5". A
                    // CurrentDisk of NONE gives empty text.
                    list[0].RecordHDDValue = objList.MsCamera[i].CurrentDisk == (uint)DRIVE_INDEX.NONE ? string.Empty :
                                                ConvertDriveIndexToDiskName((DRIVE_INDEX)(int)objList.MsCamera[i].CurrentDisk) + " ( " + Math.Round(objList.MsCamera[i].CurrentDiskWriteBandWidth / 1024.00, 2).ToString("N1") + " )";

                    // Divided by 1024 twice and shown with one decimal; for example 2097152 shows
                    // as "2.0".
                    double bitrate = (double)objList.MsCamera[i].Bitrate;
                    list[0].RecordMbpsValue = Math.Round(bitrate / (1024.00 * 1024.00), 2).ToString("N1");
                }
                else
                {
                    // Both columns are cleared rather than left at old values.
                    list[0].RecordHDDValue = string.Empty;
                    list[0].RecordMbpsValue = string.Empty;
                }
            }
        }

        /// <summary>
        /// Updates names in the tree and in the selected rows for changed recorders and cameras,
        /// then refreshes the audio codec of rows whose live video entity changed. Any exception,
        /// including a null payload, is caught and logged, so a failure leaves later items
        /// unprocessed.
        /// </summary>
        private void OnUpdateUnitList(Message message)
        {
            try
            {
                var updatedUnitList = message.Payload as IEnumerable<BaseObj>;

                // Only Recorder and Camera items are handled as units; the same payload is scanned
                // again below for entities.
                var unitList = updatedUnitList.Where(e => e is Recorder || e is Camera).Select(e => (BaseUnit)e);

                foreach (var updatedUnit in unitList)
                {
                    // Reads the cameras field directly, which is the same tree as Cameras.
                    UnitModel model = CMCommUtil.FindUnitModelByUID(cameras, updatedUnit.Uuid);
                    if (model != null)
                    {
                        // With device names on, recorders and cameras show Name2 and other units
                        // show Name.
                        if (App.GetUseDeviceName())
                            model.Name = updatedUnit.GetType() == typeof(Recorder) ? ((Recorder)updatedUnit).Name2 :
                                                (updatedUnit is Camera) ? ((Camera)updatedUnit).Name2 : updatedUnit.Name;
                        else
                            model.Name = updatedUnit.Name;
                        // The node's header image strings are refreshed with the new name.
                        model.UpdateTreeViewItemHeaderImageStrings();
                    }

                    // Only rows in the current selection are renamed; other rows keep their name
                    // until the rows are rebuilt.
                    CameraResolutionModel c = dataGridSelectedItems.FirstOrDefault(r => r.Camera.UID == updatedUnit.Uuid);
                    if (c != null)
                    {
                        if (App.GetUseDeviceName())
                            c.CameraName = updatedUnit.GetType() == typeof(Recorder) ? ((Recorder)updatedUnit).Name2 :
                                                (updatedUnit is Camera) ? ((Camera)updatedUnit).Name2 : updatedUnit.Name;
                        else
                            c.CameraName = updatedUnit.Name;
                    }
                }

                var entityList = message.Payload as IEnumerable<BaseObj>;
                // Entity changes travel in the same payload as unit changes; live video entities
                // are filtered out of it.
                var videoEntityList = entityList.Where(e => e is LiveVideoEntity)
                                                 .Select(e => (BaseEntity)e);
                foreach (var updatedEntity in videoEntityList)
                {                             
                    // A row is matched through its camera's LiveVideoEntity Uuid; a camera without
                    // that entity throws, which the catch below logs.
                    CameraResolutionModel rMod = Resolutions.FirstOrDefault(c => c.Camera.LiveVideoEntity.Uuid == updatedEntity.Uuid);
                    if (rMod != null)
                    {
                        // Copies the audio codec capability into the row's camera, and
                        // RefreshAudioCodec then updates the row.
                        rMod.Camera.AudioCodec = ((LiveVideoEntity)updatedEntity).m_nAudioCodecCap;
                        rMod.RefreshAudioCodec();
                    }
                }


            }
            catch (Exception e)
            {
                LogManager.OutputDebugString(LOG_TYPE.L_ERROR, this, "CameraManagementViewModel.OnUpdateUnitList()" + e.Message, SUB_LOG_TYPE.L_USER_EVENT);
            }
        }

        private void UpdateDeviceResponse(Message message)
        {
            // The payload is cast to RequestObj, so any other payload type throws here.
            RequestObj resp = (RequestObj)message.Payload;

            // Only responses to UPDATE_CAMERA_BASIC, the request ApplyLiveExecute sends for
            // camera-level changes, are used.
            if (resp.m_nCommand == REQ_TYPE.VIDEO && resp.m_nSubCommand == SUB_REQ_TYPE.UPDATE_CAMERA_BASIC)
            {
                UpdateCameraProfile(resp.m_lstData);
            }
        }

        private void UpdateDeviceEvent(Message message)
        {
            EventObj evnt = (EventObj)message.Payload;
        }

        private void UpdateDeviceConnect(Message message)
        {
        }

        /// <summary>
        /// Rebuilds the rows when an incoming Recorder is the parent of a shown row, or an incoming
        /// Camera is shown. A matching camera's row first gets a new CameraModel. The scan stops at
        /// the first hit, and the rebuild runs while the lock on Resolutions is held.
        /// </summary>
        public void UpdateResolution(List<BaseObj> lstData)
        {
            bool needRefresh = false;

            lock (Resolutions)
            {
                for (int i = 0; i < lstData.Count; i++)
                {
                    // A Recorder is matched by exact type; a Camera is matched with is, so
                    // subclasses count.
                    if (lstData[i].GetType() == typeof(Recorder))
                    {
                        Recorder rec = (Recorder)lstData[i];

                        for (int j = 0; j < Resolutions.Count; j++)
                        {
                            if (Resolutions[j].Camera.ParentUuid == rec.Uuid)
                            {
                                needRefresh = true;
                                break;
                            }
                        }
                    }
                    else if (lstData[i] is Camera)
                    {
                        Camera cam = (Camera)lstData[i];

                        for (int j = 0; j < Resolutions.Count; j++)
                        {
                            if (Resolutions[j].Camera.UID == cam.Uuid)
                            {
                                // The row's camera is replaced, but RequestRefreshResolution below
                                // clears and rebuilds every row anyway.
                                Resolutions[j].Camera = new CameraModel(cam, null);
                                needRefresh = true;
                                break;
                            }
                        }
                    }

                    // One hit is enough, since the rebuild covers every row.
                    if (needRefresh)
                    {
                        break;
                    }
                }

                if (needRefresh)
                {
                    RequestRefreshResolution();
                }

            }
        }

        /// <summary>
        /// Syncs each row's CameraOrg with a camera the server returned, profile ids and flags
        /// included, so later comparisons start from the server's values. The master, slave and
        /// mobile profile ids are read directly; the recorder and emergency ids are read only when
        /// ContainsKey reports them.
        /// </summary>
        public void UpdateCameraProfile(List<BaseObj> lstData)
        {
            lock (Resolutions)
            {
                for (int i = 0; i < lstData.Count; i++)
                {
                    if (lstData[i] is Camera)
                    {
                        Camera findCam = (Camera)lstData[i];
                        Guid streamGuid = findCam.GetEntityUuid(ENTITY_TYPE.LIVE_VIDEO);
                        LiveVideoEntity findStr = (LiveVideoEntity)configMan.GetEntityWithGuid(streamGuid);

                        // Works on a snapshot list; a camera without a row is ignored.
                        var model = Resolutions.ToList().Find(r => r.Camera.UID == findCam.Uuid);

                        if (model != null)
                        {
                            // Each field is written only when it differs.
                            if (model.CameraOrg.VideoUID != findCam.m_lstProfile[PROFILE_TYPE.CAM_RESOLUTION_MASTER])
                                model.CameraOrg.VideoUID = findCam.m_lstProfile[PROFILE_TYPE.CAM_RESOLUTION_MASTER];
                            if (model.CameraOrg.VideoUID_L != findCam.m_lstProfile[PROFILE_TYPE.CAM_RESOLUTION_SLAVE])
                                model.CameraOrg.VideoUID_L = findCam.m_lstProfile[PROFILE_TYPE.CAM_RESOLUTION_SLAVE];
                            if (model.CameraOrg.VideoUID_Mobile != findCam.m_lstProfile[PROFILE_TYPE.CAM_RESOLUTION_MOBILE])
                                model.CameraOrg.VideoUID_Mobile = findCam.m_lstProfile[PROFILE_TYPE.CAM_RESOLUTION_MOBILE];
                            // The recorder profile may be absent on some cameras, so it is read
                            // only when present.
                            if (findCam.m_lstProfile.ContainsKey(PROFILE_TYPE.CAM_RESOLUTION_RECORDER))
                            {                               
                                if (model.CameraOrg.VideoUID2 != findCam.m_lstProfile[PROFILE_TYPE.CAM_RESOLUTION_RECORDER])
                                    model.CameraOrg.VideoUID2 = findCam.m_lstProfile[PROFILE_TYPE.CAM_RESOLUTION_RECORDER];
                            }
                            // The emergency profile is handled the same way.
                            if (findCam.m_lstProfile.ContainsKey(PROFILE_TYPE.CAM_RESOLUTION_EMERGENCY))
                            {                               
                                if (model.CameraOrg.VideoUID_ER != findCam.m_lstProfile[PROFILE_TYPE.CAM_RESOLUTION_EMERGENCY])
                                    model.CameraOrg.VideoUID_ER = findCam.m_lstProfile[PROFILE_TYPE.CAM_RESOLUTION_EMERGENCY];
                            }
                            // The on/off flags are written on the CameraOrg unit cast to Camera,
                            // so CameraOrg.Unit must be a Camera.
                            if (((Camera)model.CameraOrg.Unit).m_bVideoOn != findCam.m_bVideoOn)
                                ((Camera)model.CameraOrg.Unit).m_bVideoOn = findCam.m_bVideoOn;
                            if (((Camera)model.CameraOrg.Unit).m_bAudioOn != findCam.m_bAudioOn)
                                ((Camera)model.CameraOrg.Unit).m_bAudioOn = findCam.m_bAudioOn;
                            if (((Camera)model.CameraOrg.Unit).m_bCovert != findCam.m_bCovert)
                                ((Camera)model.CameraOrg.Unit).m_bCovert = findCam.m_bCovert;
                            // The stream type takes the camera's m_nPtclType.
                            if (model.CameraOrg.StreamType != findCam.m_nPtclType)
                                model.CameraOrg.StreamType = findCam.m_nPtclType;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the names of the top-level tree items, then rebuilds the rows like
        /// RequestRefreshResolution, so a name-mode switch shows in both the tree and the grid.
        /// </summary>
        private void OnRefreshResolution(Message message)
        {
            for (int i = 0; i < Cameras.Count; i++)
            {
                CMCommUtil.RefreshDeviceAndCameraName((UnitModel)Cameras[i]);
            }

            // Cleared first, because a Camera unit's row is appended rather than replacing the
            // collection.
            Resolutions.Clear();

            if (SelectedUnit != null)
            {
                string stringOfNotUse = (string)TranslationManager.Instance.Translate("IDS_CMS_NOT_USE");
                RefreshResolution(SelectedUnit, stringOfNotUse);
                // On the recorder tab the recording info is requested again, so the rebuilt rows
                // get their disk and rate columns.
                if (SelectedTabIdx == (int)INFO_TYPE.RECORDER)
                    ReqMSRecProfile(SelectedUnit);
            }         

        }

        /// <summary>
        /// The common rebuild step: clears the rows, rebuilds them for SelectedUnit and, on the
        /// recorder tab, asks for record info. With no selected unit the grid is just emptied.
        /// </summary>
        public void RequestRefreshResolution()
        {

            // Without this clear, selecting a single camera twice would add its row twice.
            Resolutions.Clear();

            if (SelectedUnit != null)
            {
                string stringOfNotUse = (string)TranslationManager.Instance.Translate("IDS_CMS_NOT_USE");
                RefreshResolution(SelectedUnit, stringOfNotUse);
                if (SelectedTabIdx == (int)INFO_TYPE.RECORDER)
                    ReqMSRecProfile(SelectedUnit);
            }              
        }
        
        /// <summary>
        /// One bit per drive letter, A at bit 0 up to Z at bit 25; NONE is zero.
        /// </summary>
        public enum DRIVE_INDEX : int
        {
            NONE = 0x00000000,  // None
            A = 0x00000001,     // A drive
            B = 0x00000002,     // B drive
            C = 0x00000004,     // C drive
            D = 0x00000008,     // D drive	
            E = 0x00000010,     // E drive
            F = 0x00000020,     // F drive 
            G = 0x00000040,     // G drive 
            H = 0x00000080,     // H drive 
            I = 0x00000100,     // I drive 
            J = 0x00000200,     // J drive 
            K = 0x00000400,     // K drive 
            L = 0x00000800,     // L drive 
            M = 0x00001000,     // M drive 
            N = 0x00002000,     // N drive 
            O = 0x00004000,     // O drive 
            P = 0x00008000,     // P drive 
            Q = 0x00010000,     // Q drive 
            R = 0x00020000,     // R drive 
            S = 0x00040000,     // S drive 
            T = 0x00080000,     // T drive 
            U = 0x00100000,     // U drive 
            V = 0x00200000,     // V drive 
            W = 0x00400000,     // W drive 
            X = 0x00800000,     // X drive 
            Y = 0x01000000,     // Y drive 
            Z = 0x02000000,     // Z drive 
        };

        /// <summary>
        /// Maps a single-bit drive value to its letter. NONE, any combination of bits and any other
        /// value return empty text; for example 0x8 gives "D" and 0xC (C and D together) gives "".
        /// </summary>
        private string ConvertDriveIndexToDiskName(DRIVE_INDEX driveIndex)
        {
            switch (driveIndex)
            {
                case DRIVE_INDEX.A:
                    return "A";
                case DRIVE_INDEX.B:
                    return "B";
                case DRIVE_INDEX.C:
                    return "C";
                case DRIVE_INDEX.D:
                    return "D";
                case DRIVE_INDEX.E:
                    return "E";
                case DRIVE_INDEX.F:
                    return "F";
                case DRIVE_INDEX.G:
                    return "G";
                case DRIVE_INDEX.H:
                    return "H";
                case DRIVE_INDEX.I:
                    return "I";
                case DRIVE_INDEX.J:
                    return "J";
                case DRIVE_INDEX.K:
                    return "K";
                case DRIVE_INDEX.L:
                    return "L";
                case DRIVE_INDEX.M:
                    return "M";
                case DRIVE_INDEX.N:
                    return "N";
                case DRIVE_INDEX.O:
                    return "O";
                case DRIVE_INDEX.P:
                    return "P";
                case DRIVE_INDEX.Q:
                    return "Q";
                case DRIVE_INDEX.R:
                    return "R";
                case DRIVE_INDEX.S:
                    return "S";
                case DRIVE_INDEX.T:
                    return "T";
                case DRIVE_INDEX.U:
                    return "U";
                case DRIVE_INDEX.V:
                    return "V";
                case DRIVE_INDEX.W:
                    return "W";
                case DRIVE_INDEX.X:
                    return "X";
                case DRIVE_INDEX.Y:
                    return "Y";
                case DRIVE_INDEX.Z:
                    return "Z";
            }

            return "";
        }
        #endregion Event trigger

        #region Command OrderByUID

        /// <summary>
        /// Each read returns a new command bound to OrderByUIDExecute.
        /// </summary>
        public ICommand OrderByUIDCommand
        {
            get
            {
                return new RelayCommand(OrderByUIDExecute);
            }
        }

        private void OrderByUIDExecute()
        {
            // Sorts only the top-level items, by CreateTime; OrderBy is stable, so items with
            // equal times keep their order. The new collection replaces Cameras and the tree
            // rebinds.
            Cameras = new ObservableCollection<EnhancedTreeViewItem>(Cameras.OrderBy(i => ((UnitModel)i).CreateTime));

        }

        #endregion // Command OrderByUID

        #region Command OrderByName

        public ICommand OrderByNameCommand
        {
            get
            {
                return new RelayCommand(OrderByNameExecute);
            }
        }

        private void OrderByNameExecute()
        {
            // Sorts only the top-level items by Name with the default string comparer; children
            // are not reordered.
            Cameras = new ObservableCollection<EnhancedTreeViewItem>(Cameras.OrderBy(i => ((UnitModel)i).Name));

        }

        #endregion // Command OrderByName

        #region Command FindObject

        public ICommand FindObjectCommand
        {
            get
            {
                return new RelayCommand(FindObjectExcute);
            }
        }

        /// <summary>
        /// The first call builds the view model with the Cameras collection of that moment and
        /// shows the window. Later calls close the open window and show the same view model again,
        /// so it keeps the collection it was built with even after a sort has replaced Cameras.
        /// </summary>
        private void FindObjectExcute()
        {
            if (findDialog == null)
            {
                // The parent view is taken from the dialog service for this view model, and the
                // view model gets this instance and the tree.
                findViewModel = new FindObjectViewModel(Cameras, this, dialog.GetViewFromViewModel(this));
                findDialog = dialog.ShowWindow(this, findViewModel);
            }
            else
            {
                // Closing and reopening also brings back a window that the user already closed,
                // since findDialog stays non-null until StopService runs.
                findDialog.Close();
                findDialog = dialog.ShowWindow(this, findViewModel);
            }


        }

        #endregion // Command FindObject
    }
}
