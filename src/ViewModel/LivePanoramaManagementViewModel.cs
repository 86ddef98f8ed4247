/*
 * Edits which ordinary cameras feed each live panorama camera. It keeps two trees of units: the
 * panorama cameras, and the site tree of cameras that can be assigned. StartService registers the
 * message handlers and asks for all units. OnGetUnitList builds both trees and then asks for each
 * panorama camera's stored assignment, which arrives in OnGetPanoramaAssignInfo and is cached by
 * UID. Choosing a panorama camera shows its cached assignment. Assign and Deassign record pending
 * changes in two dictionaries, and ApplyExecute sends them as separate add and delete requests
 * before reading the result back.
 */
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// The view model is reached through the static Instance property, because its constructor is
    /// private.
    /// </summary>
    public class LivePanoramaManagementViewModel : ConfigViewModel
    {
        /// <summary>
        /// The constructor resolves these three services from the application container; every
        /// request and dialog in this class goes through them.
        /// </summary>
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;

        /// <summary>
        /// Holds the dispatcher of the thread that built the instance, so OnAddUnitList can marshal
        /// collection changes back to that thread.
        /// </summary>
        private Dispatcher mainThreadDispatcher;
        /// <summary>
        /// Holds the assignments added since the last apply or selection change, keyed by the
        /// camera UID. An entry moves between this dictionary and dicDelAssignInfo when the user
        /// toggles the same camera.
        /// </summary>
        private Dictionary<Guid, PanoramaAssignInfo.PanoramaAssignCamInfo> dicAddAssignInfo = new Dictionary<Guid, PanoramaAssignInfo.PanoramaAssignCamInfo>();
        /// <summary>
        /// Holds the assignments removed since the last apply or selection change, keyed by the
        /// camera UID.
        /// </summary>
        private Dictionary<Guid, PanoramaAssignInfo.PanoramaAssignCamInfo> dicDelAssignInfo = new Dictionary<Guid, PanoramaAssignInfo.PanoramaAssignCamInfo>();
        /// <summary>
        /// Caches the stored assignment of each panorama camera, at most one entry per UID, filled
        /// by OnGetPanoramaAssignInfo.
        /// </summary>
        private List<PanoramaAssignInfo> lstPanoramaAssignInfo = new List<PanoramaAssignInfo>();

        /// <summary>
        /// Holds the stored assignment of the selected panorama camera, which CheckAssignChanged
        /// compares with the on-screen list.
        /// </summary>
        private PanoramaAssignInfo tempAssignInfo = new PanoramaAssignInfo();

        /// <summary>
        /// Kept so later FindObjectExcute calls can reuse the window and its view model, and so
        /// StopService can close and dispose them.
        /// </summary>
        private Window findDialog;
        private FindObjectViewModel findViewModel;

        private static LivePanoramaManagementViewModel instance;

        public static LivePanoramaManagementViewModel Instance
        {
            get
            {
                // Created lazily on first access and reused afterwards, so its state lasts across
                // StopService and StartService.
                if (instance == null)
                    instance = new LivePanoramaManagementViewModel();
                return instance;
            }
        }

        //최초 시작
        private LivePanoramaManagementViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();

            // The site view model gets this instance as its baseViewModel, creating a
            // back-reference.
            assignmentSiteViewModel = new AssignmentSiteViewModel(true);
            IsMultiSelectTree = true;

            assignmentSiteViewModel.baseViewModel = this;
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        public override void StartService()
        {
            // Each handler stays registered until StopService, except GetUnitList, which
            // deregisters itself after the first unit list.
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("AddUnitList", OnAddUnitList);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            messenger.Messenger.Register<Message>("DeleteUnitList", OnDeleteUnitList);
            messenger.Messenger.Register<Message>("GetPanoramaAssignInfo", OnGetPanoramaAssignInfo);

            // Clears the cached trees and assignments before the read, so the reply rebuilds them
            // from scratch.
            PanoramaCameras.Clear();
            lstPanoramaAssignInfo.Clear();
            SelectedPanoramaCamera = null;
            // The reply is expected through the GetUnitList message handled by OnGetUnitList.
            configMan.RequestCall(REQ_TYPE.READ, SUB_REQ_TYPE.ALL_UNITS, new List<BaseObj>());
        }

        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
            if (findDialog != null)
            {
                findDialog.Close();
                findDialog = null;
            }
            if (findViewModel != null)
            {
                findViewModel.Dispose();
                findViewModel = null;
            }
        }

        /// <summary>
        /// Always returns false, so pending entries in the two assignment dictionaries do not count
        /// as modifications here.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }

        #region AllUnits

        ObservableCollection<EnhancedTreeViewItem> panoramaCameras = new ObservableCollection<EnhancedTreeViewItem>();
        public ObservableCollection<EnhancedTreeViewItem> PanoramaCameras
        {
            get { return panoramaCameras; }
            set { panoramaCameras = value; RaisePropertyChanged("PanoramaCameras"); }
        }

        UnitModel selectedPanoramaCamera;
        public UnitModel SelectedPanoramaCamera
        {
            get { return selectedPanoramaCamera; }
            set
            {
                // The setter refreshes the assigned list first and then clears both pending
                // dictionaries, so changing the selection throws away unapplied edits.
                selectedPanoramaCamera = value;
                if (selectedPanoramaCamera != null)
                    SelectedPanoramaCameraInfo = new CameraModel(selectedPanoramaCamera.BaseUnit, null);
                else
                    SelectedPanoramaCameraInfo = null;
                RaisePropertyChanged("SelectedPanoramaCamera");
                ChangeDeviceConnectionInfoView();
                dicAddAssignInfo.Clear();
                dicDelAssignInfo.Clear();
            }
        }

        CameraModel selectedPanoramaCameraInfo;
        public CameraModel SelectedPanoramaCameraInfo
        {
            get { return selectedPanoramaCameraInfo; }
            set { selectedPanoramaCameraInfo = value; RaisePropertyChanged("SelectedPanoramaCameraInfo"); }
        }

        bool isMultiSelectTree;
        public bool IsMultiSelectTree
        {
            get { return isMultiSelectTree; }
            set { isMultiSelectTree = value; RaisePropertyChanged("IsMultiSelectTree"); }
        }

        #endregion

        #region AssignmentTree

        ObservableCollection<EnhancedTreeViewItem> assignedCameras = new ObservableCollection<EnhancedTreeViewItem>();
        public ObservableCollection<EnhancedTreeViewItem> AssignedCameras
        {
            get { return assignedCameras; }
            set
            {
                assignedCameras = value;
                RaisePropertyChanged("AssignedCameras");
            }
        }

        ObservableCollection<UnitModel> selectedAssignedCameras = new ObservableCollection<UnitModel>();
        public ObservableCollection<UnitModel> SelectedAssignedCameras
        {
            get { return selectedAssignedCameras; }
            set { selectedAssignedCameras = value; RaisePropertyChanged("SelectedAssignedCameras"); }
        }

        /// <summary>
        /// Enabled while fewer than four cameras are shown: three gives true and four gives false.
        /// AssignExecute itself does not check this count.
        /// </summary>
        public bool IsEnabledAssignBtn { get { return AssignedCameras.Count < 4; } }
        public bool IsEnabledDeassignBtn { get { return AssignedCameras.Count > 0; } }
        
        #region Site Tree
        ObservableCollection<EnhancedTreeViewItem> cameras;

        public ObservableCollection<EnhancedTreeViewItem> Cameras
        {
            get { return cameras; }
            set { cameras = value; RaisePropertyChanged("Cameras"); }
        }

        protected AssignmentSiteViewModel assignmentSiteViewModel;

        public AssignmentSiteViewModel AssignmentSiteViewModel
        {
            get { return assignmentSiteViewModel; }
            set { assignmentSiteViewModel = value; RaisePropertyChanged("AssignmentSiteViewModel"); }
        }

        #endregion

        /// <summary>
        /// True only for two or more shown cameras that match the stored assignment exactly. For
        /// example, two stored and unchanged gives true, and one camera, or an unapplied change,
        /// gives false.
        /// </summary>
        public bool IsEnabledMakeMapBtn { get { return AssignedCameras.Count != 0 && AssignedCameras.Count > 1 && !CheckAssignChanged(); } }

        /// <summary>
        /// The first call builds the find view model over the site tree's roots. Later calls close
        /// the window and reopen it with the same view model, so its state is kept.
        /// </summary>
        public void FindObjectExcute()
        {
            if (findDialog == null)
            {
                findViewModel = new FindObjectViewModel(assignmentSiteViewModel.RootUnits, this, dialog.GetViewFromViewModel(this));
                findDialog = dialog.ShowWindow(this, findViewModel);
            }
            else
            {
                findDialog.Close();
                findDialog = dialog.ShowWindow(this, findViewModel);
            }
        }

        #endregion

        #region Methods

        protected void ChangeDeviceConnectionInfoView()
        {
            // Tells other listeners about the new selection, which may be null, before the
            // assigned list is rebuilt.
            messenger.SelectedUnitChanged(SelectedPanoramaCamera);

            SetAssignedCameras();
        }

        private void SetAssignedCameras()
        {
            AssignedCameras.Clear();
            if (SelectedPanoramaCamera == null)
                return;

            // A camera with no cached assignment yet gets an empty info, so the list shows empty
            // until OnGetPanoramaAssignInfo delivers one.
            PanoramaAssignInfo existList = lstPanoramaAssignInfo.Find(a => a.Uuid == SelectedPanoramaCamera.UID);
            if (existList == null)
                existList = new PanoramaAssignInfo();
            // This becomes the baseline for CheckAssignChanged until the next selection or
            // refresh.
            tempAssignInfo = existList;
            for (int i = 0; i < existList.m_lstPanoramaAssignCamInfo.Count; i++)
            {
                // Resolves each stored UID in the Cameras tree. UIDs not found there are skipped,
                // so the shown list can be shorter than the stored one.
                UnitModel um = CMCommUtil.FindUnitModelByUID(Cameras, existList.m_lstPanoramaAssignCamInfo[i].m_BoxCamUuid);
                if (um != null)
                {
                    // Adds a copy, so the list item is a separate object from the item in the
                    // camera tree.
                    UnitModel addUnit = um.Copy();
                    AssignedCameras.Add(addUnit);
                }
            }
            // These three properties are computed from AssignedCameras, so they must be raised
            // again whenever the list changes.
            RaisePropertyChanged("IsEnabledAssignBtn");
            RaisePropertyChanged("IsEnabledDeassignBtn");
            RaisePropertyChanged("IsEnabledMakeMapBtn");
        }

        #endregion

        #region Commands

        public ICommand AddPanoramaCameraCommand
        {
            get { return new RelayCommand(AddPanoramaCameraExecute); }
        }

        private void AddPanoramaCameraExecute()
        {
            // Both Guids start empty, and the parent is set to the configuration's panorama device
            // before the create request.
            PanoramaCamera addPanoramaCam = new PanoramaCamera(Guid.Empty, Guid.Empty);
            addPanoramaCam.ParentUuid = configMan.GetPanoramaDevice().Uuid;
            addPanoramaCam.ChannelSubType = CHANNEL_SUB_TYPE.PANORAMA_CAM;
            // The name is generated by the configuration manager for the new camera object.
            addPanoramaCam.Name = configMan.GetNewName(addPanoramaCam);
            
            configMan.RequestCall(REQ_TYPE.CREATE, SUB_REQ_TYPE.LIVE_PANORAMA, new List<BaseObj>() { (BaseObj)addPanoramaCam });
        }

        public ICommand DeletePanoramaCameraCommand
        {
            get { return new RelayCommand(DeletePanoramaCameraExecute); }
        }

        private void DeletePanoramaCameraExecute()
        {
            // The check rejects no selection, a non-panorama unit type and a panorama camera of
            // another sub type. All three cases show the same warning.
            if (SelectedPanoramaCamera == null || SelectedPanoramaCamera.UnitType != typeof(PanoramaCamera) || ((PanoramaCamera)SelectedPanoramaCamera.BaseUnit).ChannelSubType != CHANNEL_SUB_TYPE.PANORAMA_CAM)
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = "삭제할 파노라마 뷰 카메라를 선택하세요.";
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
            }

            else
            {
                TwoBtnMessageViewModel vm = new TwoBtnMessageViewModel();
                vm.Message = TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_DELETE");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                // Value reads the nullable dialog result. Declining returns before any delete
                // request is sent.
                if (!dialog.ShowDialog(this, vm).Value)
                {
                    return;
                }
                configMan.RequestCall(REQ_TYPE.DELETE, SUB_REQ_TYPE.LIVE_PANORAMA, new List<BaseObj>() { SelectedPanoramaCamera.BaseUnit });
            }
        }

        public ICommand AssignCommand
        {
            get { return new RelayCommand(AssignExecute); }
        }

        private void AssignExecute()
        {
            // All selected units must be cameras. A single other unit, such as a site or recorder,
            // makes the whole selection rejected.
            if (this.AssignmentSiteViewModel.SelectedUnits.Count == 0 || this.AssignmentSiteViewModel.SelectedUnits.ToList().Exists(u => u.UnitType != typeof(Camera)))
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = "할당할 카메라를 선택하세요.";
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
            }

            else
            {
                foreach (UnitModel um in this.AssignmentSiteViewModel.SelectedUnits)
                {
                    bool exist = false;
                    // A camera already on the list is skipped, so it gets no second add entry.
                    foreach (UnitModel um2 in AssignedCameras)
                    {
                        if (um.UID == um2.UID)
                        {
                            exist = true;
                            break;
                        }
                    }
                    if (exist)
                        continue;

                    UnitModel addUnit = um.Copy();

                    AssignedCameras.Add(addUnit);

                    PanoramaAssignInfo.PanoramaAssignCamInfo sPAssignInfo = new PanoramaAssignInfo.PanoramaAssignCamInfo();
                    sPAssignInfo.m_BoxCamUuid = um.UID;
                    sPAssignInfo.m_BoxCamParentUuid = um.ParentUuid;
                    // Records a pending add, and removes any pending delete for the same UID. For
                    // example, deassigning stored camera A puts A in the delete dictionary, and
                    // reassigning it removes that entry and adds an add entry instead.
                    dicAddAssignInfo.Add(sPAssignInfo.m_BoxCamUuid, sPAssignInfo);
                    dicDelAssignInfo.Remove(sPAssignInfo.m_BoxCamUuid);

                }
                RaisePropertyChanged("IsEnabledAssignBtn");
                RaisePropertyChanged("IsEnabledDeassignBtn");
                RaisePropertyChanged("IsEnabledMakeMapBtn");
                // The shown list changed, so the button states are recomputed.
                return;
            }
        }

        public ICommand DeassignCommand
        {
            get { return new RelayCommand(DeassignExecute); }
        }

        private void DeassignExecute()
        {
            // A null or empty selection only shows a warning and records nothing.
            if (SelectedAssignedCameras == null || SelectedAssignedCameras.Count == 0)
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = "할당 해제할 카메라를 선택하세요.";
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
            }

            else
            {
                List<UnitModel> tempDeassignList = new List<UnitModel>();
                foreach (UnitModel se in SelectedAssignedCameras)
                {
                    PanoramaAssignInfo.PanoramaAssignCamInfo sPAssignInfo = new PanoramaAssignInfo.PanoramaAssignCamInfo();
                    sPAssignInfo.m_BoxCamUuid = se.UID;
                    sPAssignInfo.m_BoxCamParentUuid = se.ParentUuid;
                    // Dictionary.Add throws if this UID is already pending deletion. The matching
                    // pending add, if any, is cancelled.
                    dicDelAssignInfo.Add(sPAssignInfo.m_BoxCamUuid, sPAssignInfo);
                    dicAddAssignInfo.Remove(sPAssignInfo.m_BoxCamUuid);

                    tempDeassignList.Add(se);
                }
                // Removal happens in a second pass, after every selected camera has been recorded.
                foreach (UnitModel em in tempDeassignList)
                    AssignedCameras.Remove(em);

                RaisePropertyChanged("IsEnabledAssignBtn");
                RaisePropertyChanged("IsEnabledDeassignBtn");
                RaisePropertyChanged("IsEnabledMakeMapBtn");
            }
        }

        public ICommand ApplyCommand
        {
            get { return new RelayCommand(ApplyExecute); }
        }

        private void ApplyExecute()
        {
            if (SelectedPanoramaCamera == null )
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = "업데이트할 파노라마 카메라를 선택하세요.";
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
            }
            else
            {
                // The panorama unit itself is updated first, even when no assignment changed.
                configMan.RequestCall(REQ_TYPE.UPDATE, SUB_REQ_TYPE.LIVE_PANORAMA, new List<BaseObj>() { SelectedPanoramaCamera.Unit });

                PanoramaAssignInfo assignInfo = new PanoramaAssignInfo();
                assignInfo.Uuid = SelectedPanoramaCamera.UID;
                assignInfo.ParentUuid = SelectedPanoramaCamera.ParentUuid;

                // One assignInfo object is cleared and refilled for the add request and then for
                // the delete request. Each request is sent only when its list has entries.
                assignInfo.m_lstPanoramaAssignCamInfo.Clear();
                assignInfo.m_lstPanoramaAssignCamInfo.AddRange(dicAddAssignInfo.Values.ToList());
                if (assignInfo.m_lstPanoramaAssignCamInfo.Count > 0)
                    configMan.RequestCall(REQ_TYPE.PANORAMA_VIEW_ADD, SUB_REQ_TYPE.PANORAMA_VIEW, new List<BaseObj>() { assignInfo });

                assignInfo.m_lstPanoramaAssignCamInfo.Clear();
                assignInfo.m_lstPanoramaAssignCamInfo.AddRange(dicDelAssignInfo.Values.ToList());
                if (assignInfo.m_lstPanoramaAssignCamInfo.Count > 0)
                    configMan.RequestCall(REQ_TYPE.PANORAMA_VIEW_DEL, SUB_REQ_TYPE.PANORAMA_VIEW, new List<BaseObj>() { assignInfo });

                // Always asks for the stored assignment again, using the same assignInfo object
                // last filled with the delete entries. The reply goes through
                // OnGetPanoramaAssignInfo, which refreshes the cache and the shown list.
                configMan.RequestCall(REQ_TYPE.PANORAMA_VIEW_READ, SUB_REQ_TYPE.PANORAMA_VIEW, new List<BaseObj>() { assignInfo });

                // The pending edits are cleared right after the requests are issued, without
                // waiting for a reply.
                dicAddAssignInfo.Clear();
                dicDelAssignInfo.Clear();
            }
        }

        /// <summary>
        /// Compares the shown cameras and the stored baseline as sets of UIDs, in both directions.
        /// With stored {A,B} and shown {A,C}, C is missing from the stored set and the result is
        /// true. With shown {B,A}, the result is false, because order is ignored.
        /// </summary>
        private bool CheckAssignChanged()
        {
            foreach (UnitModel assignedCam in AssignedCameras)
            {

                // The first pass finds shown cameras that are missing from the stored assignment.
                int retIndex = tempAssignInfo.m_lstPanoramaAssignCamInfo.FindIndex(a => a.m_BoxCamUuid == assignedCam.UID);

                if (retIndex == -1)
                    return true;
            }
            // The second pass finds stored cameras that are missing from the shown list.
            foreach (PanoramaAssignInfo.PanoramaAssignCamInfo tempAssignCam in tempAssignInfo.m_lstPanoramaAssignCamInfo)
            {
                bool isMissing = true;
                foreach (UnitModel createdAssignedCam in AssignedCameras)
                {
                    if (tempAssignCam.m_BoxCamUuid == createdAssignedCam.UID)
                    {
                        isMissing = false;
                        break;
                    }
                }

                if (isMissing)
                    return true;
            }
            return false;
        }

        #endregion

        #region Message from Config Mediator

        protected void OnGetUnitList(Message message)
        {
            // The same payload builds three views: panorama-camera-only units for the panorama
            // tree, all cameras for the Cameras lookup tree used by SetAssignedCameras, and a
            // filtered list for the site tree.
            List<Type> childTypes = new List<Type>() { typeof(PanoramaCamera) };
            PanoramaCameras = CMCommUtil.SortUnitListAsUnitModels((message.Payload as IEnumerable<BaseObj>), new EnhancedTreeViewItem(), childTypes, x => x.UnitType == typeof(PanoramaCamera) && ((PanoramaCamera)x.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.PANORAMA_CAM);
            childTypes = new List<Type>() { typeof(Camera) };
            Cameras = CMCommUtil.SortUnitListAsUnitModels((message.Payload as IEnumerable<BaseObj>), new EnhancedTreeViewItem(), childTypes, x => x.UnitType == typeof(Camera));
            // The site tree keeps sites, recorders and cameras, but leaves out panorama and PTZ
            // sub types, so those cannot be assigned.
            IEnumerable<BaseObj> lstUnits = (message.Payload as IEnumerable<BaseObj>).Where(e => e is Site || e is Recorder || (e is Camera && ((Camera)e).ChannelSubType != CHANNEL_SUB_TYPE.PANORAMA_CAM && ((Camera)e).ChannelSubType != CHANNEL_SUB_TYPE.PTZ));
            assignmentSiteViewModel.SetUnits(lstUnits);
            // Deregisters itself, so only the first unit list after StartService is processed
            // here.
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));

            // Asks for each panorama camera's stored assignment with one request per camera. Each
            // reply is handled separately by OnGetPanoramaAssignInfo.
            foreach (UnitModel um in panoramaCameras)
            {
                PanoramaAssignInfo sPAssignInfo = new PanoramaAssignInfo();
                sPAssignInfo.Uuid = um.UID;
                sPAssignInfo.ParentUuid = um.ParentUuid;
                configMan.RequestCall(REQ_TYPE.PANORAMA_VIEW_READ, SUB_REQ_TYPE.PANORAMA_VIEW, new List<BaseObj>() { sPAssignInfo });
            }
        }

        protected void OnGetPanoramaAssignInfo(Message message)
        {
            RequestObj reqObj = (RequestObj)message.Payload;
            // Replies with no data, or whose first item is not a PanoramaAssignInfo, are ignored.
            // Only the first item is read.
            if (reqObj.m_lstData.Count == 0 || reqObj.m_lstData[0].GetType() != typeof(PanoramaAssignInfo))
                return;
            PanoramaAssignInfo assignInfo = (PanoramaAssignInfo)reqObj.m_lstData[0];
            // Replaces an existing cache entry with the same Uuid, or appends a new one, so each
            // panorama camera has at most one entry.
            int existIndex = lstPanoramaAssignInfo.FindIndex(a => a.Uuid == assignInfo.Uuid);
            if (existIndex == -1)
                lstPanoramaAssignInfo.Add(assignInfo);
            else
                lstPanoramaAssignInfo[existIndex] = assignInfo;

            // Only a reply for the selected camera rebuilds the shown list and its baseline.
            if (SelectedPanoramaCamera != null && SelectedPanoramaCamera.UID == assignInfo.Uuid)
                SetAssignedCameras();
        }

        private void OnResponse(Message message)
        {
        }

        private void OnAddUnitList(Message message)
        {
            var addedUnits = (message.Payload as IEnumerable<BaseObj>);

            ObservableCollection<EnhancedTreeViewItem> addUnits = new ObservableCollection<EnhancedTreeViewItem>();
            List<Type> childTypes = new List<Type>() { typeof(PanoramaCamera) };
            // Selects units by type only, with no sub type check, unlike the initial panorama tree
            // in OnGetUnitList.
            addUnits = CMCommUtil.SortUnitListAsUnitModels((message.Payload as IEnumerable<BaseObj>), new EnhancedTreeViewItem(), childTypes, x => x.UnitType == typeof(PanoramaCamera));

            // BeginInvoke queues the additions on the captured dispatcher, so the collection
            // change runs there even when the message arrives on another thread.
            mainThreadDispatcher.BeginInvoke(new Action(() =>
            {
                foreach (UnitModel um in addUnits)
                {
                    PanoramaCameras.Add(um);
                }
            }));
        }

        private void OnUpdateUnitList(Message message)
        {
            // Only panorama cameras of the panorama sub type are renamed in the panorama tree.
            // Units not found there are skipped.
            IEnumerable<BaseUnit> lstSaveUnits = (message.Payload as IEnumerable<BaseObj>).Where(e => e.GetType() == typeof(PanoramaCamera) && ((PanoramaCamera)e).ChannelSubType == CHANNEL_SUB_TYPE.PANORAMA_CAM).Select(e => (BaseUnit)e);
            foreach (BaseUnit updateUnit in lstSaveUnits)
            {
                UnitModel um = CMCommUtil.FindUnitModelByUID(PanoramaCameras, updateUnit.Uuid);
                if (um != null)
                {
                    um.Name = updateUnit.Name;
                    um.UpdateTreeViewItemHeaderImageStrings();
                }
            }
            // The finished dialog appears once per message, and only when at least one such camera
            // was in the payload.
            if (lstSaveUnits.Count() > 0)
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = TranslationManager.Instance.Translate("STRING_FINISHED");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
            }

            // The site tree receives recorders and panorama cameras of any sub type from the same
            // payload.
            lstSaveUnits = (message.Payload as IEnumerable<BaseObj>).Where(e => e.GetType() == typeof(Recorder) || e.GetType() == typeof(PanoramaCamera)).Select(e => (BaseUnit)e);

            assignmentSiteViewModel.UpdateUnitList(lstSaveUnits);
        }

        private void OnDeleteUnitList(Message message)
        {
            IEnumerable<BaseObj> deletedUnits = (message.Payload as IEnumerable<BaseObj>);
            List<BaseObj> deletedUnitList = deletedUnits.ToList();
            ObservableCollection<EnhancedTreeViewItem> deletedEnhancedTree = new ObservableCollection<EnhancedTreeViewItem>();
            List<Type> childTypes = new List<Type>() { typeof(PanoramaCamera) };
            // The deleted units are turned into a tree. The filter keeps only units whose parent
            // was not deleted too, so each deleted subtree is matched by its top unit.
            deletedEnhancedTree = CMCommUtil.SortUnitListAsUnitModels(deletedUnits, new EnhancedTreeViewItem(), childTypes, x => !deletedUnitList.Exists(y => ((BaseUnit)y).Uuid == x.ParentUuid));
            foreach (UnitModel um in deletedEnhancedTree)
            {
                // The break leaves the inner loop right after the removal, so the foreach does not
                // continue over the changed collection.
                foreach (UnitModel um2 in PanoramaCameras)
                {
                    if (um.UID == um2.UID)
                    {
                        PanoramaCameras.Remove(um2);
                        break;
                    }
                }
            }
            // The selection is cleared only when no panorama cameras remain, and the setter then
            // clears the shown list and the pending edits.
            if (PanoramaCameras.Count == 0)
                SelectedPanoramaCamera = null;
        }

        private void OnChangeUseDeviceNameOption(Message message)
        {
        }

        private void OnChangeLanguage(Message message)
        {
        }

        #endregion
    }
}
