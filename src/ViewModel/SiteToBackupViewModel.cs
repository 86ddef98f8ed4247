/*
 * Shows a tree of recorders and their cameras beside the scheduled site backups, and turns the
 * user's selections into assign and deassign commands sent through the configuration manager.
 * StartService registers the messenger handlers and then requests the backup schedules and the
 * unit list. OnGetUnitList builds the device tree once and greys out cameras already held by a
 * backup. OnUpdateBackupScheduleList replays incoming assign/deassign operations on the dispatcher
 * captured at construction, keeping the backup tree, the enabled flags and the camera/device
 * dictionaries of AssignmentBackupViewModel in step. AssignExecute and DeassignExecute only build
 * copied SBBackupList objects carrying operation tables and send them as COMMAND requests; they
 * leave both trees untouched.
 */
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using LogLib;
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
    /// Reached through the lazy Instance singleton, or built directly with injected services
    /// through the public constructor. The two paths register different handlers (see both
    /// constructors).
    /// </summary>
    public class SiteToBackupViewModel : ConfigViewModel
    {
        #region Service

        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        /// <summary>
        /// Captured on the thread that constructs the instance. Tree edits from
        /// OnUpdateBackupScheduleList are queued to it, so collections bound to the view are
        /// changed on that thread.
        /// </summary>
        private Dispatcher mainThreadDispatcher;
        /// <summary>
        /// Hidden holder node. Devices reads and writes its Children, so the tree shown is always
        /// root.Children.
        /// </summary>
        private EnhancedTreeViewItem root;

        /// <summary>
        /// Setting Devices replaces root.Children and raises the change notification, so the view
        /// rebinds to the new collection.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> Devices
        {
            get { return root.Children; }
            set
            {
                root.Children = value;
                RaisePropertyChanged("Devices");
            }
        }

        private ObservableCollection<UnitModel> selectedUnits;
        public ObservableCollection<UnitModel> SelectedUnits
        {
            get
            {
                return selectedUnits;
            }
            set
            {
                selectedUnits = value;
                this.RaisePropertyChanged("SelectedUnits");
            }
        }

        private AssignmentBackupViewModel assignmentBackupViewModel;
        public AssignmentBackupViewModel AssignmentBackupViewModel
        {
            get
            {
                return assignmentBackupViewModel;
            }
            set
            {
                assignmentBackupViewModel = value;
                this.RaisePropertyChanged("AssignmentBackupViewModel");

            }
        }

        /// <summary>
        /// Resolves its services from the application container. It registers no handlers and
        /// requests no data; that waits until StartService.
        /// </summary>
        private SiteToBackupViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            assignmentBackupViewModel = new AssignmentBackupViewModel(true);

            selectedUnits = new ObservableCollection<UnitModel>();
            root = new EnhancedTreeViewItem();
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Maps a unit UID to every UnitModel for that unit in the device tree. It is rebuilt in
        /// OnGetUnitList and read by OnUpdateUnitList to rename models, and it is null until
        /// OnGetUnitList has run.
        /// </summary>
        public SortedList<Guid, List<UnitModel>> linearDevices;

        #endregion

        #region Singleton

        static SiteToBackupViewModel instance;
        /// <summary>
        /// Created on first access, with no locking. The thread of that first access supplies
        /// mainThreadDispatcher.
        /// </summary>
        public static SiteToBackupViewModel Instance
        {
            get
            {
                if (null == instance)
                    instance = new SiteToBackupViewModel();
                return instance;
            }
        }

        #endregion

        #region StartService & StopService

        /// <summary>
        /// The handlers are registered before the two GET_CONFIG requests are issued, so a message
        /// that arrives during or right after the requests already finds its handler. SelectedUnits
        /// is reset on every start.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetBackupScheduleList", OnGetBackupScheduleList);
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("UpdateBackupScheduleList", OnUpdateBackupScheduleList);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);

            SelectedUnits = new ObservableCollection<UnitModel>();

            configMan.RequestCall(REQ_TYPE.GET_CONFIG, SUB_REQ_TYPE.BACKUP_SCHEDULE, new List<BaseObj> { });
            configMan.RequestCall(REQ_TYPE.GET_CONFIG, SUB_REQ_TYPE.UNIT, new List<BaseObj> { });
        }

        /// <summary>
        /// Removes every registration held by this instance. A later StartService registers again
        /// and requests both lists again.
        /// </summary>
        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        /// <summary>
        /// Always false, because nothing here is held as a pending local edit; each assign or
        /// deassign is sent as a command at once.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }

        #endregion


        /// <summary>
        /// Unlike the private constructor, this one registers only the GetUnitList handler and
        /// requests the unit list at once. Backup-schedule and unit-update messages are handled
        /// only after StartService.
        /// </summary>
        public SiteToBackupViewModel(IConfigurationMan configMan, IMessengerService messenger, IDialogService dialog)
        {
            this.configMan = configMan;
            this.messenger = messenger;
            this.dialog = dialog;
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            selectedUnits = new ObservableCollection<UnitModel>();
            root = new EnhancedTreeViewItem();

            assignmentBackupViewModel = new AssignmentBackupViewModel(true);
            this.messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);

            configMan.RequestCall(REQ_TYPE.GET_CONFIG, SUB_REQ_TYPE.UNIT, new List<BaseObj> { });
        }

        /// <summary>
        /// Runs once: it builds the device tree from the payload, fills linearDevices, disables
        /// devices left without an enabled camera, seeds the assignment view model and then
        /// unregisters itself.
        /// </summary>
        protected void OnGetUnitList(Message message)
        {
            // Keeps every Camera, subclasses included. Recorders are kept only when their exact
            // type is Recorder and they are not RECORDER_FISHEYE.
            IEnumerable<BaseObj> devicesAndCameras = ((IEnumerable<BaseObj>)message.Payload).Where(e => (e is Camera) || (e.GetType() == typeof(Recorder) && ((Recorder)e).RecorderType != CommonLib.Channels.RECORDER_TYPE.RECORDER_FISHEYE));
            // The flag stays true only around the sorting and linear-list calls below and is reset
            // to false before the method returns.
            CMCommUtil.IsFederationRequiredForDevices = true;

            List<Type> paramList = new List<Type> { typeof(Recorder), typeof(Camera) };

            /* // 아래 &&메서드의 순서가 중요함.
             * 1. linearDevice List를 업데이트하고,
             * 2. Camera backupDictionary로 IsEnable = false 설정
             * 3. 카메라가 없는 레코더 IsEnalbe = false 설정
             */
            linearDevices = new SortedList<Guid, List<UnitModel>>();
            // Recorders receive children. A camera whose UID is already a key of
            // cameraBackupDictionary matches the second lambda, and the third lambda sets
            // IsEnabled to false. The result replaces Devices and so root.Children.
            Devices = CMCommUtil.SortUnitListAsUnitModels(devicesAndCameras, root, paramList,
                x => x.UnitType == typeof(Recorder), // functionChildrenCondition
                x => x.UnitType == typeof(Camera) && assignmentBackupViewModel.cameraBackupDictionary.ContainsKey(x.UID), // visibilityCondition
                x => x.IsEnabled = false, // isEnableHAndler
                true // considerLinearDevice
            );
            // Runs after Devices is set, so linearDevices indexes the models that are actually
            // shown.
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(Devices, ref linearDevices);

            // A top-level device whose cameras are all disabled is disabled as well. For example,
            // a recorder with three cameras that are all in backups becomes disabled. A recorder
            // with no children is also disabled, since Exists on an empty list is false.
            for (int i = 0; i < Devices.Count; i++)
            {
                var dev = (UnitModel)Devices[i];
                if (!dev.Children.ToList().Exists(c => ((UnitModel)c).IsEnabled))
                    dev.IsEnabled = false;
            }

            // Receives the unfiltered payload, so fisheye recorders and other object types are
            // passed on here as well.
            assignmentBackupViewModel.SetUnitAssignedToBackup(message.Payload as IEnumerable<BaseObj>);

            CMCommUtil.IsFederationRequiredForDevices = false;
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList)); // 딱 한번만 읽어야 한다.(검색탭 때문에 그냥 지웠음.)
        }

        /// <summary>
        /// A payload that is not a sequence of SBBackupList yields null and is ignored.
        /// </summary>
        protected void OnGetBackupScheduleList(Message message)
        {
            IEnumerable<SBBackupList> regionBackupList = message.Payload as IEnumerable<SBBackupList>;
            if (regionBackupList != null)
                AssignmentBackupViewModel.SetScheduleBackupList(regionBackupList);
        }

        /// <summary>
        /// Uses a direct cast, so the payload must be a List&lt;SBBackupList&gt;. Each entry is
        /// matched to a root BackupModel by comparing its UuID, as uint, with m_nBackupListUID; an
        /// entry with no matching backup is skipped.
        /// </summary>
        private void OnUpdateBackupScheduleList(Message message)
        {
            List<SBBackupList> backupList = (List<SBBackupList>)message.Payload;

            foreach (var item in backupList)
            {
                BackupModel findBackup = null;
                Action updateBackupScheduleAction = null;

                LogManager.OutputDebugString("QX QX QX Scheuld Backup  [SiteToBackup]    from OnUpdateBackupScheduleList() with List<SBBackupList> backupList  : " + item.m_lstSBAssignTable.Count.ToString());

                findBackup = AssignmentBackupViewModel.RootUnits.ToList()
                    .Find(b => (uint)b.UuID == item.m_nBackupListUID);

                if (findBackup != null)
                {
                    // The closure captures this iteration's item and findBackup. These are
                    // declared inside the loop, so each queued action works on its own backup.
                    if (null == updateBackupScheduleAction)
                        updateBackupScheduleAction = () =>
                        {
                            for (int i = 0; i < item.m_lstSBAssignTable.Count; i++)
                            {
                                BackupModel exDevice;
                                BackupModel existDevice;
                                UnitModel findDevice;
                                var unitAssignInfo = item.m_lstSBAssignTable[i];

                                #region 할당 Record & Camera 가 있을 떄 해야하는 일
                                // ASSIGN: the device node under the backup is reused or created,
                                // and each listed camera is inserted, greyed out in the device
                                // tree and recorded against this backup.
                                if (unitAssignInfo.m_nOperation == SBBackupList.UNIT_ASSIGN_OPERATION.ASSIGN)
                                {
                                    existDevice = findBackup.Children.ToList().Select(e => (BackupModel)e)
                                                             .ToList().Find(b => b.Unit.Uuid == unitAssignInfo.m_nDeviceUID);

                                    // The recorder is looked up in the device tree. If it is not
                                    // there, the whole table entry is skipped, so no device node
                                    // is created for it.
                                    findDevice = CMCommUtil.FindUnitModelByUID(Devices, unitAssignInfo.m_nDeviceUID);
                                    if (findDevice == null)
                                        continue;
                                    // A new device node is recorded in deviceBackupDictionary
                                    // under the device UID, so the dictionary lists every backup
                                    // holding that device.
                                    if (existDevice == null)
                                    {
                                        existDevice = new BackupModel(findDevice.Unit);
                                        existDevice.Parent = findBackup;
                                        findBackup.AddChild(existDevice);
                                        if (!assignmentBackupViewModel.deviceBackupDictionary.ContainsKey((Guid)existDevice.UuID))
                                            assignmentBackupViewModel.deviceBackupDictionary[(Guid)existDevice.UuID] = new List<BackupModel>();
                                        assignmentBackupViewModel.deviceBackupDictionary[(Guid)existDevice.UuID].Add(findBackup);
                                    }

                                    foreach (var assignedCamUID in unitAssignInfo.m_lstCHUID)
                                    {
                                        UnitModel assignedCamera = (UnitModel)findDevice.Children.ToList().Find(u => ((UnitModel)u).UID == assignedCamUID);
                                        BackupModel assigningCam = new BackupModel(assignedCamera.Unit);
                                        assigningCam.Parent = existDevice;

                                        // Keeps the cameras ordered by CreateTime. With existing
                                        // children at times 10 and 30, a camera at 20 gets index 1
                                        // and is inserted before 30. A camera at 40 finds no later
                                        // child, gets -1 and is appended.
                                        int insertPos = existDevice.Children.ToList().FindIndex(
                                        c => ((BackupModel)c).Unit.CreateTime > assigningCam.Unit.CreateTime    // 클릭된 카메라보다 크냐?
                                            );
                                        if (insertPos >= 0)
                                            existDevice.Children.Insert(insertPos, assigningCam);
                                        else
                                            existDevice.AddChild(assigningCam);

                                        // Greys out the camera so it cannot be assigned again. Its
                                        // recorder is greyed out once none of its cameras are
                                        // enabled, matching the rule applied in OnGetUnitList.
                                        assignedCamera.IsEnabled = false;
                                        if (!assignedCamera.Parent.Children.ToList().Exists(c => ((UnitModel)c).IsEnabled))
                                            assignedCamera.Parent.IsEnabled = false;

                                        if (!assignmentBackupViewModel.cameraBackupDictionary.ContainsKey(assignedCamUID))
                                            assignmentBackupViewModel.cameraBackupDictionary[assignedCamUID] = new List<BackupModel>();
                                        assignmentBackupViewModel.cameraBackupDictionary[assignedCamUID].Add(findBackup);
                                    }
                                }
                                #endregion

                                #region 할당해제 Record & Camera 가 있을 떄 해야하는 일
                                else if (unitAssignInfo.m_nOperation == SBBackupList.UNIT_ASSIGN_OPERATION.DEASSIGN)
                                {
                                    exDevice = findBackup.Children.ToList().Select(e => (BackupModel)e)
                                                             .ToList().Find(b => b.Unit.Uuid == unitAssignInfo.m_nDeviceUID);

                                    if (null != exDevice)
                                    {
                                        foreach (var deassigningCamUID in unitAssignInfo.m_lstCHUID)
                                        {
                                            exDevice.DeleteChild(exDevice.Children.ToList().Select(e => (BackupModel)e).ToList().Find(c => c.Unit.Uuid == deassigningCamUID));

                                            // Searches only the top level of Devices, whereas the
                                            // ASSIGN path uses CMCommUtil.FindUnitModelByUID.
                                            var deviceSearchResult = (UnitModel)Devices.ToList().Find(d => ((UnitModel)d).UID == (Guid)exDevice.UuID);
                                            if (deviceSearchResult != null)
                                            {
                                                var redeemedCamera = 
                                                    deviceSearchResult.Children.ToList().Find(u => ((UnitModel)u).UID == deassigningCamUID);
                                                if (redeemedCamera != null)
                                                {
                                                    ((UnitModel)redeemedCamera).IsEnabled = true;
                                                    // Re-enabling one camera is enough to make its
                                                    // recorder selectable again.
                                                    if (!deviceSearchResult.IsEnabled)
                                                    {
                                                        deviceSearchResult.IsEnabled = true;
                                                    }
                                                }
                                            }

                                            // Removes this backup from the camera's list and drops
                                            // the key once the list is empty. That keeps
                                            // ContainsKey accurate for the visibility test in
                                            // OnGetUnitList.
                                            if (assignmentBackupViewModel.cameraBackupDictionary.ContainsKey(deassigningCamUID))
                                            {
                                                assignmentBackupViewModel.cameraBackupDictionary[deassigningCamUID].Remove(findBackup);
                                                if (assignmentBackupViewModel.cameraBackupDictionary[deassigningCamUID].Count == 0)
                                                    assignmentBackupViewModel.cameraBackupDictionary.Remove(deassigningCamUID);
                                            }

                                        }
                                        // A device node left with no cameras is removed from the
                                        // backup, and its deviceBackupDictionary entry is trimmed
                                        // in the same way as the camera entries.
                                        if (exDevice.Children.Count == 0)
                                        {
                                            findBackup.DeleteChild(exDevice);
                                            if (assignmentBackupViewModel.deviceBackupDictionary.ContainsKey((Guid)exDevice.UuID))
                                            {
                                                assignmentBackupViewModel.deviceBackupDictionary[(Guid)exDevice.UuID].Remove(findBackup);
                                                if (assignmentBackupViewModel.deviceBackupDictionary[(Guid)exDevice.UuID].Count == 0)
                                                    assignmentBackupViewModel.deviceBackupDictionary.Remove((Guid)exDevice.UuID);
                                            }
                                        }
                                    }
                                }
                                #endregion
                            }
                        };

                    // BeginInvoke is asynchronous, so this handler returns before the edits run.
                    // The queued actions then run in order on the captured dispatcher.
                    mainThreadDispatcher.BeginInvoke(updateBackupScheduleAction);
                }
            }
        }

        /// <summary>
        /// Keeps exact Recorder types, fisheye included, and every Camera. The assignment view
        /// model is updated first, then each device-tree model sharing the unit's UID is renamed.
        /// </summary>
        private void OnUpdateUnitList(Message message)
        {
            // The query is lazy, so it is evaluated once by UpdateUnitList and again by the
            // foreach below.
            IEnumerable<BaseUnit> unitCandidates = (message.Payload as IEnumerable<BaseObj>)
                                                                        .Where(e => ((e.GetType() == typeof(Recorder) ||
                                                                                        e is Camera)))
                                                                        .Select(e => (BaseUnit)e);
            AssignmentBackupViewModel.UpdateUnitList(unitCandidates);

            foreach (BaseUnit unit in unitCandidates)
            {
                List<UnitModel> unitModelCandidates = new List<UnitModel>();

                // A unit missing from linearDevices leaves an empty list, so nothing is renamed
                // for it.
                if (linearDevices.ContainsKey(unit.Uuid))
                    unitModelCandidates = linearDevices[unit.Uuid];

                foreach (UnitModel um in unitModelCandidates)
                {
                    if (um != null)
                    {
                        // With the device-name option on, recorders and cameras show Name2 and any
                        // other unit shows Name. With the option off, every unit shows Name.
                        if (App.GetUseDeviceName())
                            um.Name = (unit.GetType() == typeof(Recorder) ? ((Recorder)unit).Name2 : unit is Camera ? ((Camera)unit).Name2 : unit.Name);
                        else
                            um.Name = unit.Name;
                        um.UpdateTreeViewItemHeaderImageStrings();
                    }
                }
            }
        }

        #region Command
        /// <summary>
        /// Each get returns a new RelayCommand with no can-execute check. Validation happens inside
        /// AssignExecute.
        /// </summary>
        public ICommand AssignCommand
        {
            get
            {
                return new RelayCommand(AssignExecute);
            }
        }

        /// <summary>
        /// Checks run in this order: exactly one backup is selected and it carries a Backup, at
        /// least one device-tree unit is selected, and every selected unit is a Recorder or Camera.
        /// Each failure shows one warning dialog and stops.
        /// </summary>
        private void AssignExecute()
        {
            Language language = Language.GetInstance();
            var storedSiteBackupsSelection = assignmentBackupViewModel.SelectedUnits;
            BackupModel editingSiteBackup;

            if (storedSiteBackupsSelection == null || storedSiteBackupsSelection.Count == 0 || storedSiteBackupsSelection[0].Backup == null)
            {
                var message = new OneBtnMessageViewModel();
                message.Message = language.GetText("IDS_CMS_SELECT_BACKUP_TO_ASSIGN_DEV");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
                return;
            }
            else if (storedSiteBackupsSelection.Count > 1)
            {
                var message = new OneBtnMessageViewModel();
                message.Message = language.GetText("IDS_CMS_SELECT_ONE_BACKUP_TO_ASSIGN_DEV");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
                return;
            }
            else if (SelectedUnits.Count == 0)
            {
                var message = new OneBtnMessageViewModel();
                message.Message = language.GetText("IDS_CMS_SELECT_DEV_IN_BACKUP");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
                return;
            }
            if (SelectedUnits.ToList().Exists(u => u.UnitType != typeof(Recorder) && u.UnitType != typeof(Camera)))
            {
                var message = new OneBtnMessageViewModel();
                message.Message = language.GetText("IDS_CMS_CAN_ASSIGN_DEVCAM");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
                return;
            }

            // 우선 편집될 엔티티부터 복사한다.
            editingSiteBackup = storedSiteBackupsSelection[0].Copy();
            if (editingSiteBackup == null)
                return;

            // 그리고 하나의 오퍼레이션만 생성해 편집될 엔티티에 주입한다.
            editingSiteBackup.Backup.m_lstSBAssignTable = new List<SBBackupList.SBAssignTable>();   // 오퍼레이션 주입을 위해 새 형태의 SBAssigntbl List 생성
            // Drops units whose parent is also selected. If recorder R and its cameras C1 and C2
            // are all selected, only R remains, and the recorder branch below then adds R's
            // enabled cameras. C1 and C2 are therefore included once, and only if they are
            // enabled.
            var topmostSelectedUnits = SelectedUnits.Where(e => !SelectedUnits.ToList().Exists(u => u.UID == e.ParentUuid)).ToList();  // 일단 부모가 같이 선택되지 않은 유닛만 추출

            #region 위 Ulist에서 Operation 형태로 수정
            foreach (var unit in topmostSelectedUnits)
            {
                // A camera selected without its recorder joins the ASSIGN table of its parent
                // recorder, which is created on first use with the recorder's MAC address. Its UID
                // is added whatever its IsEnabled value.
                if (unit.UnitType == typeof(Camera))
                {
                    var storedSBAssignTbl = editingSiteBackup.Backup.m_lstSBAssignTable.Find(d => d.m_nDeviceUID == unit.ParentUuid);
                    if (null == storedSBAssignTbl)
                    {
                        storedSBAssignTbl = new SBBackupList.SBAssignTable();
                        storedSBAssignTbl.m_nDeviceUID = unit.ParentUuid;
                        storedSBAssignTbl.m_strMACAddress = ((Recorder)((UnitModel)unit.Parent).Unit).NetInfo.m_strMacAddress;
                        storedSBAssignTbl.m_nOperation = SBBackupList.UNIT_ASSIGN_OPERATION.ASSIGN;
                        editingSiteBackup.Backup.m_lstSBAssignTable.Add(storedSBAssignTbl);
                    }
                    storedSBAssignTbl.m_lstCHUID.Add(unit.UID);
                }
                // Recorder 경우
                else if (unit.UnitType == typeof(Recorder)) // 자식 카메라 중에 기존 선택되지 않은 놈은 개별적으로 assign tbl에 추가해줘야 한다.
                {
                    // Only enabled cameras are added, so cameras already held by a backup are left
                    // out. A recorder with no enabled camera produces no table.
                    if (unit.Children.ToList().Exists(u => ((UnitModel)u).IsEnabled))
                    {
                        var storedSBAssignTbl = new SBBackupList.SBAssignTable();
                        storedSBAssignTbl.m_nDeviceUID = unit.UID;  // 사실 runtm에 여기서 unit은 recorder
                        storedSBAssignTbl.m_strMACAddress = ((Recorder)unit.Unit).NetInfo.m_strMacAddress;
                        storedSBAssignTbl.m_nOperation = SBBackupList.UNIT_ASSIGN_OPERATION.ASSIGN;
                        foreach (UnitModel selectedCamera in unit.Children.ToList().FindAll(u => ((UnitModel)u).IsEnabled))
                        {
                            storedSBAssignTbl.m_lstCHUID.Add(selectedCamera.UID);
                        }
                        editingSiteBackup.Backup.m_lstSBAssignTable.Add(storedSBAssignTbl);
                    }
                }
            }
            #endregion

            LogLib.LogManager.OutputDebugString("QX QX QX Schedule Backup  [SiteToBackup]    entering AssignExecute() with m_lstSBAssignTable " + editingSiteBackup.Backup.m_lstSBAssignTable.Count.ToString());
            // When every selected recorder had only disabled cameras, the table stays empty and no
            // request is sent, without any message to the user.
            if (editingSiteBackup.Backup.m_lstSBAssignTable.Count != 0)
                configMan.RequestCall(
                            REQ_TYPE.COMMAND,
                            SUB_REQ_TYPE.BACKUP_SCHEDULE,
                            new List<BaseObj> { editingSiteBackup.Backup }
                            );
        }

        /// <summary>
        /// As with AssignCommand, a new command is returned on every get.
        /// </summary>
        public ICommand DeassignCommand
        {
            get
            {
                return new RelayCommand(DeassignExecute);
            }
        }

        /// <summary>
        /// Works on the selection in the backup tree. It collects at most one copied SBBackupList
        /// per backup UID, each holding DEASSIGN tables, and sends them all in one COMMAND request.
        /// </summary>
        private void DeassignExecute()
        {
            var unitsForDeassign = assignmentBackupViewModel.SelectedUnits.ToList();

            if (unitsForDeassign.Count == 0)
            {
                var message = new OneBtnMessageViewModel();
                message.Message = Language.GetInstance().GetText("IDS_CMS_SELECT_DEVCAM_TO_CANCEL_ASSIGN");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
                return;
            }
            // A selected node without a Unit rejects the whole selection, before any operation is
            // built.
            if (unitsForDeassign.Exists(u => u.Unit == null))
            {
                var message = new OneBtnMessageViewModel();
                message.Message = Language.GetInstance().GetText("IDS_CMS_CANNOT_BACKUP_TO_CANCEL_ASSIGN");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
                return;
            }

            // 우선 편집될 엔티티부터 만들고
            List<BaseObj> editingSiteBackups = new List<BaseObj>();
            // Drops nodes whose parent node is also selected, so a selected recorder covers its
            // selected cameras.
            var topmostUnitsToDeassign = unitsForDeassign.Where(e => !unitsForDeassign.ToList()  // 선택된 유닛 중에
                                                                                    .Exists(u => (Guid)u.UuID == e.Unit.ParentUuid)).ToList();// 부모가 같이 선택되지 않은 유닛만 추출

            // 편집될 엔티티에 하나의 오퍼레이션만 주입
            foreach (var deassigningUnit in topmostUnitsToDeassign)
            {
                SBBackupList targetBackup = null;

                #region 할당해제 대상의 backupListUID 확인
                // The owning backup is the recorder node's parent, or the camera node's
                // grandparent. Its Backup is copied, so the stored model is never edited.
                if (deassigningUnit.Unit.GetType() == typeof(Recorder))
                {
                    if (deassigningUnit.Children.Count == 0)
                    {
                        // 레코더와 카메라가 선택되었을 때 레코더가 선택 해제가 필요 없다.
                        continue;
                    }
                    targetBackup = ((BackupModel)deassigningUnit.Parent).Backup.Copy();
                }
                else
                {
                    targetBackup = ((BackupModel)deassigningUnit.Parent.Parent).Backup.Copy();
                }

                if (targetBackup == null)
                    continue;
                #endregion

                #region 재검색해 불러옴. (사용 이유: 영역으로 같이하는 할당해제가 리젼별로 할당해제처럼 먹혀서 대표만 불러옴. 분기시킬 이유임)
                // A later unit of a backup already collected reuses that copy. For the first unit,
                // the copy gets an empty table and its own ScheduleInfo copy.
                SBBackupList findRegion = (SBBackupList)editingSiteBackups.Find(b =>
                                                ((SBBackupList)b).m_nBackupListUID == targetBackup.m_nBackupListUID);
                if (findRegion == null)
                {
                    targetBackup.m_lstSBAssignTable = new List<SBBackupList.SBAssignTable>();
                    if (targetBackup.ScheduleInfo != null)
                        targetBackup.ScheduleInfo = (ScheduleInfo)targetBackup.ScheduleInfo.Copy<BaseConfig>();
                }
                else
                    targetBackup = findRegion;
                #endregion

                #region 해당 Operation을 주입

                // A recorder deassigns every camera currently under its node in the backup tree,
                // not only the selected ones.
                if (deassigningUnit.Unit.GetType() == typeof(Recorder))
                {
                    var storedSBAssignTbl = new SBBackupList.SBAssignTable();
                    storedSBAssignTbl.m_nDeviceUID = (Guid)deassigningUnit.UuID;    // 사실 runtm에 여기서 unit은 recorder
                    storedSBAssignTbl.m_nOperation = SBBackupList.UNIT_ASSIGN_OPERATION.DEASSIGN;
                    storedSBAssignTbl.m_strMACAddress = ((Recorder)deassigningUnit.Unit).NetInfo.m_strMacAddress;
                    foreach (BackupModel selectedCamera in deassigningUnit.Children)
                    {
                        storedSBAssignTbl.m_lstCHUID.Add((Guid)selectedCamera.UuID);
                    }
                    targetBackup.m_lstSBAssignTable.Add(storedSBAssignTbl);
                }
                else
                {
                    // Cameras under the same recorder share one DEASSIGN table, keyed by the
                    // parent recorder UID.
                    var storedSBAssignTbl = targetBackup.m_lstSBAssignTable.Find(d => d.m_nDeviceUID == deassigningUnit.Unit.ParentUuid);
                    if (null == storedSBAssignTbl)
                    {
                        storedSBAssignTbl = new SBBackupList.SBAssignTable();
                        storedSBAssignTbl.m_nDeviceUID = deassigningUnit.Unit.ParentUuid;
                        storedSBAssignTbl.m_strMACAddress = ((Recorder)((BackupModel)deassigningUnit.Parent).Unit).NetInfo.m_strMacAddress;
                        storedSBAssignTbl.m_nOperation = SBBackupList.UNIT_ASSIGN_OPERATION.DEASSIGN;
                        targetBackup.m_lstSBAssignTable.Add(storedSBAssignTbl);
                    }
                    storedSBAssignTbl.m_lstCHUID.Add((Guid)deassigningUnit.UuID);
                }
                #endregion

                // Only a new copy is appended. A reused copy is already in the list and was
                // changed in place.
                if (findRegion == null)
                    editingSiteBackups.Add(targetBackup);
            }

            // Sent even when every unit was skipped, in which case the list is empty.
            configMan.RequestCall(
                                REQ_TYPE.COMMAND,
                                SUB_REQ_TYPE.BACKUP_SCHEDULE,
                                editingSiteBackups
                                );
        }

        #endregion

        /// <summary>
        /// Refreshes names in the backup tree first, then walks each top-level device so its
        /// cameras are refreshed too.
        /// </summary>
        private void OnChangeUseDeviceNameOption(Message message)
        {
            AssignmentBackupViewModel.RefreshDeviceAndCameraNames();
            for (int i = 0; i < Devices.Count; i++)
            {
                CMCommUtil.RefreshDeviceAndCameraName((UnitModel)Devices[i]);
            }
        }

    }
}
