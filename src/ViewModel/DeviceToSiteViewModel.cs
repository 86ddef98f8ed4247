/*
 * Drives a two-pane screen for assigning devices to sites. One pane is a device tree (Devices,
 * hung under a hidden root node) of recorders and their camera, sensor, relay and EPOS channels;
 * the other is a site tree held by AssignmentSiteViewModel. A GetUnitList message builds the
 * device tree and greys out channels already placed in a site. UpdateUnitList messages rename
 * nodes and replay SiteTableInfo entries onto both trees, on the dispatcher captured at
 * construction. Assign and deassign commands only send site-table and site-ordering save requests
 * through IConfigurationMan, and recorder order edited by the move commands is saved when ordering
 * mode is switched off.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ConfigurationManager.Infrastructure;
using System.Windows.Threading;
using System.Windows;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Overrides StartService, StopService and CheckModification from ConfigViewModel. It has two
    /// constructors: a private one used only by the Instance singleton, and a public one that takes
    /// the three services directly.
    /// </summary>
    public class DeviceToSiteViewModel : ConfigViewModel
    {
        /// <summary>
        /// Services come from the Unity container in the private constructor or are passed to the
        /// public one. The messenger carries the GetUnitList, UpdateUnitList, UseDevicesName and
        /// ChangeLanguage messages handled below.
        /// </summary>
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        /// <summary>
        /// Dispatcher of the thread that constructs the view model. OnUpdateUnitList queues its
        /// tree edits here because the trees are ObservableCollections shown in WPF, which must
        /// change on the thread that owns them.
        /// </summary>
        private Dispatcher mainThreadDispatcher;

        private readonly DataCenter m_DataCenter = DataCenter.GetInstance();

        /// <summary>
        /// Both constructors set this to the same shared DataCenter as m_DataCenter; it answers
        /// FindParentChannel and GetSiteTable for this class.
        /// </summary>
        private DataCenter dataCenter;

        /// <summary>
        /// Site-side view model, created with argument true in both constructors. Its RootUnits,
        /// SelectedUnits, deviceDictionary, linearDevices and cameraSiteDictionary are read and
        /// changed throughout this class.
        /// </summary>
        protected AssignmentSiteViewModel assignmentSiteViewModel;
        public AssignmentSiteViewModel AssignmentSiteViewModel
        {
            get { return assignmentSiteViewModel; }
            set
            {
                assignmentSiteViewModel = value;
                RaisePropertyChanged("AssignmentSiteViewModel");
            }
        }

        /// <summary>
        /// Hidden root whose Children are the top-level device nodes. Devices reads and replaces
        /// that collection, so the sort commands still go through this node.
        /// </summary>
        private EnhancedTreeViewItem root;
        public ObservableCollection<EnhancedTreeViewItem> Devices
        {
            get
            {
                return root.Children;
            }
            set
            {
                root.Children = value;
                RaisePropertyChanged("Devices");
            }
        }

        private UnitModel selectedUnit;
        /// <summary>
        /// A null value is stored as null; any other value is stored as the result of Copy, and the
        /// getter returns that stored object.
        /// </summary>
        public UnitModel SelectedUnit
        {
            get
            {
                return selectedUnit;
            }
            set
            {
                // 1) 불필요한 경고창 발생으로 인한 readonly 속성 업데이트 코드를 삭제, UnitModel의 복사를 통해 HashCode를 변경 처리
                selectedUnit = value == null ? value : value.Copy();
                RaisePropertyChanged("SelectedUnit");
            }
        }

        private ObservableCollection<UnitModel> selectedUnits;
        /// <summary>
        /// Selection in the device tree, read by AssignExecute; it is separate from
        /// AssignmentSiteViewModel.SelectedUnits, which holds the site-tree selection.
        /// </summary>
        public ObservableCollection<UnitModel> SelectedUnits
        {
            get
            {
                return selectedUnits;
            }
            set
            {
                selectedUnits = value;
                RaisePropertyChanged("SelectedUnits");
            }
        }

        private bool isOrderingEditModeOn;
        /// <summary>
        /// True while recorder order is being edited. The setter updates OrderingModeText before
        /// raising its own change, so bindings see matching text. Leaving the mode saves ordering
        /// through DeviceOrderingModeExecute, not through this setter.
        /// </summary>
        public bool IsOrderingEditModeOn
        {
            get
            {
                return isOrderingEditModeOn;
            }
            set
            {
                isOrderingEditModeOn = value;
                
                var language = Language.GetInstance();

                if (IsOrderingEditModeOn)
                    OrderingModeText = language.GetText("IDS_CMS_FINISH_DEVICE_ORDERING");
                else
                    OrderingModeText = language.GetText("IDS_CMS_EDIT_DEVICE_ORDERING");

                RaisePropertyChanged("IsOrderingEditModeOn");
            }
        }

        private string orderingModeText;

        public string OrderingModeText
        {
            get { return orderingModeText; }
            set
            {
                orderingModeText = value;
                RaisePropertyChanged("OrderingModeText");
            }
        }

        /// <summary>
        /// One find window at a time, shared by FindObjectExcute and FindSiteObjectExcute;
        /// StopService closes the window and disposes its view model.
        /// </summary>
        private FindObjectViewModel findViewModel;
        private Window findDialog;

        /// <summary>
        /// Set in OnGetUnitList to the UserGroup whose Uuid is DEFAULT_USER_GROUP_UID. It is null
        /// when the payload is not a List&lt;BaseObj&gt; or holds no such group.
        /// </summary>
        private UserGroup adminUserGroup = null;

        // 장비 key로 해당 카메라들의 유니크 아이디값 연결
        private SortedList<Guid, List<UnitModel>> linearDevices;

        /// <summary>
        /// Used only by Instance. It resolves services from the container but registers no message
        /// handlers and requests nothing; StartService does both. It also sets the site view
        /// model's baseViewModel back-reference, which the public constructor does not.
        /// </summary>
        private DeviceToSiteViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            assignmentSiteViewModel = new AssignmentSiteViewModel(true);
            selectedUnits = new ObservableCollection<UnitModel>();
            root = new EnhancedTreeViewItem();
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;

            assignmentSiteViewModel.baseViewModel = this;
            dataCenter = m_DataCenter;
        }

        private static DeviceToSiteViewModel instance;
        /// <summary>
        /// Created on first access and then reused, so every caller shares the same trees,
        /// selection and find window.
        /// </summary>
        public static DeviceToSiteViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new DeviceToSiteViewModel();
                return instance;
            }
        }

        /// <summary>
        /// Handlers are registered before the table request, so a GetUnitList reply sent in
        /// response finds its handler in place. Resetting IsOrderingEditModeOn also fills
        /// OrderingModeText in the current language.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);
            messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);

            IsOrderingEditModeOn = false;
                        
            configMan.RequestCall(REQ_TYPE.SITE_CONTROL, SUB_REQ_TYPE.GET_SITE_DEVICE_TABLE, new List<BaseObj>());
        }

        /// <summary>
        /// DeRegister(this) drops the handlers this instance registered. The find window is closed
        /// and its view model disposed, so a later StartService begins without them.
        /// </summary>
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
        /// Always reports no pending changes; assignment and deassignment are sent through
        /// RequestCall as soon as their command runs.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }

        /// <summary>
        /// Unlike the private constructor, this one registers the four handlers and requests the
        /// site device table at once, so no StartService call is needed. It leaves
        /// IsOrderingEditModeOn and OrderingModeText at their defaults and does not set
        /// assignmentSiteViewModel.baseViewModel.
        /// </summary>
        public DeviceToSiteViewModel(IConfigurationMan configMan, IMessengerService messenger, IDialogService dialog)
        {
            this.configMan = configMan;
            this.messenger = messenger;
            this.dialog = dialog;
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            assignmentSiteViewModel = new AssignmentSiteViewModel(true);
            root = new EnhancedTreeViewItem();
            dataCenter = m_DataCenter;
            selectedUnits = new ObservableCollection<UnitModel>();

            this.messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            this.messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            this.messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);
            this.messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);
            configMan.RequestCall(REQ_TYPE.SITE_CONTROL, SUB_REQ_TYPE.GET_SITE_DEVICE_TABLE, new List<BaseObj>());
        }

        /// <summary>
        /// Builds both trees from the full unit list. The site side receives the list first, before
        /// the predicate below reads assignmentSiteViewModel.cameraSiteDictionary.
        /// </summary>
        protected void OnGetUnitList(Message message)
        {
            assignmentSiteViewModel.SetUnits(message.Payload as IEnumerable<BaseObj>);

            // Recreated for every unit list, then filled by GetLinearUnitModelsFromRootUnitModels
            // once the device tree is built.
            linearDevices = new SortedList<Guid, List<UnitModel>>();

            // Top-level device groups are sorted in this type order.
            List<Type> userDefinedTypeOrdering = new List<Type>()
                                                {
                                                    typeof(Recorder),
                                                    typeof(Camera),
                                                    typeof(Sensor),
                                                    typeof(Relay),
                                                    typeof(Epos)
                                                };
            // The first predicate returns true only for a non-HTTP recorder whose parent is a
            // MediaGateway, TransactionServer or ExternalComponentServer on the local system;
            // every other unit gives false. The second picks camera, sensor, relay and EPOS nodes
            // already present in cameraSiteDictionary, and the action after it sets IsEnabled
            // false. AssignExecute skips disabled channels, so such a camera cannot be sent to a
            // second site.
            Devices = CMCommUtil.SortUnitListAsUnitModels((IEnumerable<BaseObj>)message.Payload, root, userDefinedTypeOrdering,
                                                            //recorder type 필터조건
                                                            (x) =>
                                                            {
                                                                if (x.UnitType == typeof(Recorder)) 
                                                                {
                                                                    if (((Recorder)x.Unit).RecorderType != RECORDER_TYPE.HTTP_RECORDER)
                                                                    {
                                                                        //로컬시스템 검색시 보여지지 않아야 할 타입들 (미디어, tran, externalComponentServer)
                                                                        var parentUnit = configMan.GetUnitWithUID(x.ParentUuid);
                                                                        if (parentUnit is MediaGateway
                                                                            || parentUnit is TransactionServer
                                                                            || parentUnit is ExternalComponentServer)
                                                                        {
                                                                            return ((BaseComponent)parentUnit).SystemUuid == DEF_VALUE.LOCAL_SYSTEM_GUID;
                                                                        }
                                                                    }
                                                                }

                                                                return false;
                                                            },
                                                            //disabled가 되는 타입 (camera, sensor, relay, epos) => 사이트에 할당되어 있다는 표시
                                                            (x) => (x.UnitType == typeof(Camera) || 
                                                                    x.UnitType == typeof(Sensor) || 
                                                                    x.UnitType == typeof(Relay) || 
                                                                    x.UnitType == typeof(Epos)) && assignmentSiteViewModel.cameraSiteDictionary.ContainsKey(x.UID),
                                                            (x) => x.IsEnabled = false,
                                                            true);

            // 그룹형태로 장비 정렬된(레코더 본체 제외 원본) 결과에서 linear 리스트(서브노드를 최상위 리스트 하위로 배치)를 간편하게 추출하는 함수
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(Devices, ref linearDevices);

            //레코더 하위 카메라, 센서 노드 전체의 IsEnabled가 false 경우 => 레코더도 IsEnabled false
            for (int i = 0; i < Devices.Count; i++)
            {
                // A top-level node with no enabled child is disabled, and so is one with no
                // children at all. Example: a recorder whose three cameras are all in sites ends
                // up greyed.
                UnitModel u = (UnitModel)Devices[i];
                if ((from c in u.Children.ToList() where c.IsEnabled select c).ToList().Count() == 0)
                    u.IsEnabled = false;
            }

            //Admin 유져그룹 검출
            List<BaseObj> objList = message.Payload as List<BaseObj>;
            if (objList != null)
            {
                // Find returns null when no such group exists, and the cast keeps it null.
                adminUserGroup = (UserGroup)objList.Find(b => b.GetType() == typeof(UserGroup) && ((UserGroup)b).Uuid == DEF_VALUE.DEFAULT_USER_GROUP_UID);
            }

            // Asks the messenger to drop this handler for the GetUnitList key, so only the first
            // list after registration builds the tree.
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(this.OnGetUnitList));
        }

        /// <summary>
        /// Rebuilds display names after the use-device-name option changes: first on the site side,
        /// then on each top-level device node through RefreshDeviceAndCameraName.
        /// </summary>
        private void OnChangeUseDeviceNameOption(Message message)
        {
            this.AssignmentSiteViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
            for (int i = 0; i < Devices.Count; i++)
            {
                CMCommUtil.RefreshDeviceAndCameraName((UnitModel)Devices[i]);
            }
        }

        /// <summary>
        /// Handles two kinds of payload items: units that may have been renamed, and SiteTableInfo
        /// entries naming channels assigned to or removed from a site. Renames happen at once,
        /// while tree moves are queued on the dispatcher.
        /// </summary>
        private void OnUpdateUnitList(Message message)
        {
            // 등록시 트리 노드 최신화
            List<BaseObj> updateUnitList = (from e in message.Payload as IEnumerable<BaseObj>
                                    where e.GetType() == typeof(Site)
                                    || e.GetType() == typeof(Recorder)
                                    || e is Camera
                                    || e.GetType() == typeof(Sensor)
                                    || e.GetType() == typeof(Relay)
                                    || e.GetType() == typeof(Epos)
                                    select (BaseUnit)e)
                                    .ToList<BaseObj>();
            this.AssignmentSiteViewModel.UpdateUnitList(updateUnitList);

            // 사이트 할당화면의 장비 리스트 업데이트 코드 추가
            for (int ii = 0; ii < updateUnitList.Count; ++ii)
            {
                BaseUnit updatedUnit = (BaseUnit)updateUnitList[ii];
                var findUnits = new List<UnitModel>();
                // A missing key leaves an empty list, so units that are not in the device tree are
                // skipped. Every node listed under the key is renamed.
                if (linearDevices.ContainsKey(updatedUnit.Uuid))
                    findUnits = linearDevices[updatedUnit.Uuid];
                for (int findUnitIdx = 0; findUnitIdx < findUnits.Count; findUnitIdx++)
                {
                    var findUnit = findUnits[findUnitIdx];
                    // 장비명 중 자동할당 관련 이름 변경 처리 추가
                    if (findUnit != null)
                    {
                        // With the device-name option on, recorders and cameras take Name2 and
                        // other types take Name. With it off, all take Name.
                        if (App.GetUseDeviceName())
                        {
                            findUnit.Name = updatedUnit.GetType() == typeof(Recorder) ? ((Recorder)updatedUnit).Name2 : updatedUnit is Camera ? ((Camera)updatedUnit).Name2 : updatedUnit.Name;
                        }
                        else
                        {
                            findUnit.Name = updatedUnit.Name;
                        }
                        findUnit.UpdateTreeViewItemHeaderImageStrings();
                    }
                }
            }
            
            //전송받은 사이트 테이블 정보로 할당/해제 된 장비 노드 결정
            var ListOfUnit = (from e in message.Payload as IEnumerable<BaseObj>
                where e.GetType() == typeof(SiteTableInfo)
                select (BaseCommand)e)
                .ToList();
            for (int i = 0; i < ListOfUnit.Count; i++)
            {
                var updatedUnit = (SiteTableInfo)ListOfUnit[i];
                var findUnits = new List<UnitModel>();
                findUnits = new List<UnitModel>();
                // Site nodes are looked up in the site tree's own linearDevices, not in this
                // class's field.
                if (this.AssignmentSiteViewModel.linearDevices.ContainsKey(updatedUnit.ParentNodeGuid))
                    findUnits = this.AssignmentSiteViewModel.linearDevices[updatedUnit.ParentNodeGuid];
                // updatedUnit.ParentNodeGuid 정보만 가지고 사이트를 검색하는데 사이트가 여러개 중첩되어 있는 경우 하나만 나와서 결론적으로 그 아래만 커버됨
                // 단독으로 모델별 카운트가 1인 장비만 가능함 => 브로드캐스팅 정책, 또는 각각의 사이트별 전체 노드 UUID를 기억해야 한다던지... 필요에 따라 수정이 필요 함
                if (findUnits.Count != 1) return;

                var findUnit = findUnits[0];

                // 사이트를 찾으면 아래 로직 수행
                if (findUnit != null)
                {
                    // Collects every channel placed by an ASSIGN entry. After the loop, the
                    // default user group receives the same channels in one request.
                    var listOfAdminUserGroup = new SiteTableInfo();
                    listOfAdminUserGroup.Operation = SiteTableInfo.OPERATION.ASSIGN;
                    listOfAdminUserGroup.Uuid = DEF_VALUE.DEFAULT_USER_GROUP_UID; //어드민

                    // updatedUnit, findUnit and listOfAdminUserGroup are declared inside the loop
                    // body. Each queued action therefore works on its own entry, even though it
                    // runs later.
                    Action appFunc = () =>
                    {
                        for (int k = 0; k < updatedUnit.ChannelNodeList.Count; k++)
                        {
                            var unitAssignInfo = updatedUnit.ChannelNodeList[k];

                            if (updatedUnit.Operation == SiteTableInfo.OPERATION.ASSIGN)
                            {
                                UnitModel findParentUnit = null;

                                //2015-08-14 1.기본 데이터에 레코더가 없이 카메라만 존재하는 경우 문제점 => 항상 레코더가 존재하도록 변경 
                                Guid parentGuid = this.dataCenter.FindParentChannel(unitAssignInfo.ChannelNodeGuid, CHANNEL_TYPE.CHANNEltYPE_GROUP_DEVIVE).Uuid;

                                findParentUnit = (UnitModel)findUnit.Children.ToList().Find(
                                    delegate(EnhancedTreeViewItem c) { return ((UnitModel)c).UID == parentGuid; }
                                );

                                // When the site has no node for this recorder yet, one is built
                                // from the site view model's deviceDictionary entry and attached
                                // with that device's ordering number.
                                if (findParentUnit == null)
                                {
                                    Guid deviceUUID = this.dataCenter.FindParentChannel(unitAssignInfo.ChannelNodeGuid, CHANNEL_TYPE.CHANNEltYPE_GROUP_DEVIVE)
                                            .Uuid;

                                    // An ordering number of zero is replaced by one more than the
                                    // largest in deviceDictionary, with the search starting at 1.
                                    // Example: numbers 0, 2 and 5 give 6; if none exceeds 1, the
                                    // result is 2. The new value is written back to the dictionary
                                    // before it is read.
                                    int parentOrdering = this.AssignmentSiteViewModel.deviceDictionary[deviceUUID].OrderingNumber;
                                    /*DEVICE ID 계산 문제로 인한 DEVICE 상태 정보 없을 시 OrderingNumber = 0 일 경우 만들지 못하는 문제 해결*/
                                    if (parentOrdering == 0)
                                    {
                                        int newOrdering = 1;

                                        if (this.AssignmentSiteViewModel.deviceDictionary.Count() > 0)
                                        {
                                            foreach (var device in this.AssignmentSiteViewModel.deviceDictionary.Values)
                                            {
                                                if(device.OrderingNumber > newOrdering)
                                                {
                                                    newOrdering = device.OrderingNumber;
                                                }
                                            }
                                        }

                                        this.AssignmentSiteViewModel.deviceDictionary[deviceUUID].OrderingNumber = newOrdering + 1;
                                        parentOrdering = this.AssignmentSiteViewModel.deviceDictionary[deviceUUID].OrderingNumber;
                                    }

                                    findParentUnit = new UnitModel(this.AssignmentSiteViewModel.deviceDictionary[
                                        deviceUUID].Unit);
                                    findParentUnit.Parent = findUnit;
                                    findParentUnit.OrderingNumber = parentOrdering;
                                    findUnit.AddChild(findParentUnit);
                                }

                                UnitModel findAssignedUnit = null;
                                // The source is the channel under the matching top-level recorder
                                // in the device tree. It is copied into the site tree, not moved,
                                // and the original stays behind, disabled.
                                List<EnhancedTreeViewItem> targetScenarioUnits = Devices.ToList().Find(delegate(EnhancedTreeViewItem d) { return ((UnitModel)d).UID == parentGuid; }).Children.ToList();
                                findAssignedUnit = (UnitModel)targetScenarioUnits.Find(delegate(EnhancedTreeViewItem u) { return ((UnitModel)u).UID == unitAssignInfo.ChannelNodeGuid; }
                                );

                                var newUnit = new UnitModel(findAssignedUnit.Unit);
                                newUnit.Parent = findParentUnit;

                                // The new node goes before the first sibling created later, so
                                // children already in CreateTime order stay ordered. Example:
                                // siblings created at 1, 3 and 5 and a new node created at 4 give
                                // index 2, for the order 1, 3, 4, 5. If no sibling is later, the
                                // node is appended.
                                int foundIndex = findParentUnit.Children.ToList().FindIndex(
                                    delegate(EnhancedTreeViewItem c) { return ((UnitModel)c).CreateTime > findAssignedUnit.CreateTime; }
                                );
                                if (foundIndex >= 0)
                                {
                                    findParentUnit.InsertChild(foundIndex, newUnit);
                                }
                                else
                                {
                                    if (findParentUnit.Children == null)
                                        findParentUnit.Children = new ObservableCollection<EnhancedTreeViewItem>();
                                    findParentUnit.AddChild(newUnit);
                                }

                                // The source channel is greyed, and so is its recorder once no
                                // sibling stays enabled. This matches the rule applied when the
                                // list was first loaded.
                                findAssignedUnit.IsEnabled = false;
                                if (!(from c in findAssignedUnit.Parent.Children.ToList() where c.IsEnabled select c).ToList().Exists(
                                    delegate(EnhancedTreeViewItem c) { return c.IsEnabled; }
                                ))
                                {
                                    findAssignedUnit.Parent.IsEnabled = false;
                                }

                                // Channel type follows unit type: Camera to VIDEO, Sensor to
                                // SENSOR, Relay to RELAY, Epos to EPOS, anything else to NONE.
                                // AssignExecute and DeassignExecute repeat this mapping.
                                var channelAssignInfo = new SiteTableInfo.ChannelAssignInfo();
                                channelAssignInfo.ChannelNodeGuid = findAssignedUnit.UID;
                                channelAssignInfo.ChannelType = findAssignedUnit.UnitType == typeof(Camera)
                                    ? CHANNEL_TYPE.CHANNELTYPE_VIDEO
                                    : findAssignedUnit.UnitType == typeof(Sensor)
                                        ? CHANNEL_TYPE.CHANNELTYPE_SENSOR
                                        : findAssignedUnit.UnitType == typeof(Relay) ? CHANNEL_TYPE.CHANNELTYPE_RELAY
                                : findAssignedUnit.UnitType == typeof(Epos) ? CHANNEL_TYPE.CHANNELTYPE_EPOS : CHANNEL_TYPE.CHANNELTYPE_NONE;
                                listOfAdminUserGroup.ChannelNodeList.Add(channelAssignInfo);
                                continue;
                            }
                            // Reverses an assignment. The channel node leaves the site's recorder,
                            // the matching device-tree node and its recorder are enabled again,
                            // and a recorder node left without children is removed from the site.
                            if (updatedUnit.Operation == SiteTableInfo.OPERATION.CANCEL_ASSIGN)
                            {
                                UnitModel findParentUnit = null;
                                Guid parentGuid = this.dataCenter.FindParentChannel(unitAssignInfo.ChannelNodeGuid, CHANNEL_TYPE.CHANNEltYPE_GROUP_DEVIVE).Uuid;
                                findParentUnit = (UnitModel)findUnit.Children.ToList().Find(
                                    delegate(EnhancedTreeViewItem d) { return ((UnitModel)d).UID == parentGuid; }
                                );
        
                                if (findParentUnit != null)
                                {
                                    findParentUnit.DeleteChild((UnitModel)findParentUnit.Children.ToList().Find(
                                        delegate(EnhancedTreeViewItem c) { return ((UnitModel)c).UID == unitAssignInfo.ChannelNodeGuid; }
                                    ));

                                    var findUnitInDevices = (UnitModel)Devices.ToList().Find(
                                        delegate(EnhancedTreeViewItem d) { return ((UnitModel)d).UID == parentGuid; }
                                    ).Children.ToList().Find(
                                        delegate(EnhancedTreeViewItem c) { return ((UnitModel)c).UID == unitAssignInfo.ChannelNodeGuid; }
                                    );
                                    findUnitInDevices.IsEnabled = true;

                                    if (!findUnitInDevices.Parent.IsEnabled)
                                        findUnitInDevices.Parent.IsEnabled = true;

                                    if (findParentUnit.Children.Count == 0)
                                    {
                                        findUnit.DeleteChild(findParentUnit);
                                    }
                                }
                                continue;
                            }      
                        }
                        
                        // Nodes were added or removed above, so the site tree's linear lookup is
                        // rebuilt from RootUnits before the next message searches it.
                        this.AssignmentSiteViewModel.linearDevices.Clear();
                        CMCommUtil.GetLinearUnitModelsFromRootUnitModels(this.AssignmentSiteViewModel.RootUnits, ref this.AssignmentSiteViewModel.linearDevices);

                        // Only ASSIGN entries add to this list, so a message that only cancels
                        // sends no user-group request.
                        if (listOfAdminUserGroup.ChannelNodeList.Count > 0)
                        {
                            this.configMan.RequestCall(REQ_TYPE.SAVE_CONFIG, SUB_REQ_TYPE.SET_SITE_USERGROUP_CHANNEL_TABLE, new List<BaseObj> { listOfAdminUserGroup });
                        }

                    };
                    // BeginInvoke queues the action, so the handler returns before the trees
                    // change; the edits run later on the dispatcher thread.
                    this.mainThreadDispatcher.BeginInvoke(appFunc, null);
                }
            }
        }

        /// <summary>
        /// Each get builds a new RelayCommand over the matching Execute method.
        /// </summary>
        public ICommand MoveUpCommand
        {
            get
            {
                return new RelayCommand(new Action(this.MoveUpExecute));
            }
        }

        public ICommand MoveDownCommand
        {
            get
            {
                return new RelayCommand(new Action(this.MoveDownExecute));
            }
        }

        public ICommand DeviceOrderingModeCommand
        {
            get
            {
                return new RelayCommand(new Action(this.DeviceOrderingModeExecute));
            }
        }

        /// <summary>
        /// Toggles ordering mode. Entering it only changes the flag and the text. Leaving it saves
        /// the recorder order shown for every site, starting from each root of the site tree.
        /// </summary>
        public void DeviceOrderingModeExecute()
        {
            IsOrderingEditModeOn = !IsOrderingEditModeOn;

            if (!IsOrderingEditModeOn)
            {
                var siteList = new List<Site.Ordering>();

                //첫번째 depth 탐색
                for (int i = 0; i < assignmentSiteViewModel.RootUnits.Count(); i++)
                {
                    RefreshOrderingForSite(assignmentSiteViewModel.RootUnits[i]);
                }
            }
        }

        // 사이트 장비 정렬 시 정렬 값 수동으로 넣어줬던 부분 개선(필요할 때 호출 방식)
        public void RefreshOrderingForSite(EnhancedTreeViewItem rootItem)
        {
            if (((UnitModel)rootItem).UnitType != typeof(Site)) return;
            Site site = new Site(Guid.Empty, Guid.Empty);
            site = (Site)((UnitModel)rootItem).Unit.Copy();
            List<EnhancedTreeViewItem> recorders =
                    ((from a in ((UnitModel)rootItem).Children
                    where ((UnitModel)a).Unit.GetType() == typeof(Recorder)
                    select a).OrderBy(a => rootItem.Children.IndexOf(a)).ToList());

            // ToList never returns null, so a site with no recorders is still saved, with an empty
            // ordering list.
            if (recorders != null)
            {
                uint m_nOrderingNumber = 1;

                site.m_lstOrdering = new List<Site.Ordering>();
                for (int j = 0; j < recorders.Count(); j++)
                {
                    Site.Ordering ordering = new Site.Ordering();
                    ordering.m_nDeviceID = ((UnitModel)recorders[j]).UID;

                    ((UnitModel)recorders[j]).OrderingNumber = (int)m_nOrderingNumber;
                    ordering.m_nOrderingNumber = m_nOrderingNumber++;
                    site.m_lstOrdering.Add(ordering);
                }
                configMan.RequestCall(REQ_TYPE.SAVE_CONFIG, SUB_REQ_TYPE.SAVE_PM_SITE, new List<BaseObj>() { site });
            }

            if (rootItem.Children != null)
            {
                for (int j = 0; j < rootItem.Children.Count; j++)
                {
                    UnitModel child = (UnitModel)rootItem.Children[j];
                    if (child.UnitType == typeof(Site))
                    {
                        RefreshOrderingForSite(child);
                    }
                }
            }

        }

        /// <summary>
        /// Moves the selected block of siblings up by one: the sibling just above the block is
        /// moved to the block's last index. Indexes come from SelectedUnit's parent, so all
        /// selected units are expected to share it. Example: children R0, R1, R2, R3 with R2 and R3
        /// selected give Move(1, 3) and the order R0, R2, R3, R1. Nothing happens when the block
        /// starts at the first device-group child.
        /// </summary>
        public void MoveUpExecute()
        {
            var sorted = (from x in this.AssignmentSiteViewModel.SelectedUnits
                          orderby this.AssignmentSiteViewModel.SelectedUnit.Parent.Children.IndexOf(x)
                          select x).ToList();
            var firstRecorder = this.AssignmentSiteViewModel.SelectedUnit.Parent.Children.IndexOf(
                (from y in this.AssignmentSiteViewModel.SelectedUnit.Parent.Children
                 where (((UnitModel)y).BaseUnit.ChannelType == CHANNEL_TYPE.CHANNEltYPE_GROUP_DEVIVE)
                 select y).FirstOrDefault());
            var firstindex = this.AssignmentSiteViewModel.SelectedUnit.Parent.Children.IndexOf(sorted[0]);
            var lastindex = this.AssignmentSiteViewModel.SelectedUnit.Parent.Children.IndexOf(sorted[sorted.Count - 1]);
            if (firstindex == firstRecorder)
            {
                return;
            }
            this.AssignmentSiteViewModel.SelectedUnit.Parent.Children.Move(firstindex - 1, lastindex);
        }

        /// <summary>
        /// Mirror of MoveUpExecute: the sibling just below the block is moved to the block's first
        /// index. Example: children R0, R1, R2, R3 with R0 and R1 selected give Move(2, 0) and R2,
        /// R0, R1, R3. Nothing happens when the block ends at the last child. The new order stays
        /// in memory until ordering mode is left.
        /// </summary>
        public void MoveDownExecute()
        {
            var sorted = (from x in this.AssignmentSiteViewModel.SelectedUnits
                          orderby this.AssignmentSiteViewModel.SelectedUnit.Parent.Children.IndexOf(x)
                          select x).ToList();

            var lastRecorder = this.AssignmentSiteViewModel.SelectedUnit.Parent.Children.Count();
            var firstindex = this.AssignmentSiteViewModel.SelectedUnit.Parent.Children.IndexOf(sorted[0]);
            var lastindex = this.AssignmentSiteViewModel.SelectedUnit.Parent.Children.IndexOf(sorted[sorted.Count - 1]);
            if (lastindex == (lastRecorder - 1))
            {
                return;
            }
            this.AssignmentSiteViewModel.SelectedUnit.Parent.Children.Move(lastindex + 1, firstindex);
        }




        public ICommand AssignCommand
        {
            get
            {
                return new RelayCommand(new Action(this.AssignExecute));
            }
        }

        /// <summary>
        /// Sends the selected device-tree units to the single site selected in the site tree. Each
        /// failed check shows a warning and stops: more than one site-side selection, a site-side
        /// selection that is not a Site, no device-side selection, or a device unit that is not a
        /// recorder, camera, sensor, relay or EPOS. The trees themselves are not changed here.
        /// </summary>
        private void AssignExecute()
        {
            var language = Language.GetInstance();

            if (this.AssignmentSiteViewModel.SelectedUnits.Count > 1)
            {
                var secondPopupViewModel = new OneBtnMessageViewModel();
                secondPopupViewModel.Message = language.GetText("IDS_CMS_SELECT_ONE_SITE_TO_ASSIGN_DEV");
                secondPopupViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, secondPopupViewModel);

                return;
            }

            UnitModel selectedSite = this.AssignmentSiteViewModel.SelectedUnit;
            if ((selectedSite == null) || (selectedSite.UnitType != typeof(Site)))
            {
                var secondPopupViewModel = new OneBtnMessageViewModel();
                secondPopupViewModel.Message = language.GetText("IDS_CMS_SELECT_SITE_TO_ASSIGN_DEV");
                secondPopupViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, secondPopupViewModel);

                return;
            }

            if (SelectedUnits.Count == 0)
            {
                var secondPopupViewModel = new OneBtnMessageViewModel();
                secondPopupViewModel.Message = language.GetText("IDS_CMS_SELECT_DEV_IN_SITE");
                secondPopupViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, secondPopupViewModel);

                return;
            }

            if (SelectedUnits.ToList().Exists(u => u.UnitType != typeof(Recorder) && u.UnitType != typeof(Camera)
                                                    && u.UnitType != typeof(Sensor) && u.UnitType != typeof(Relay) && u.UnitType != typeof(Epos)))
            {
                var secondPopupViewModel = new OneBtnMessageViewModel();
                secondPopupViewModel.Message = language.GetText("IDS_CMS_CAN_ASSIGN_UNIT_IN_SITE");
                secondPopupViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, secondPopupViewModel);

                return;
            }

            // Entries of the default site table whose parent is the selected site; a channel
            // already listed there is not sent again.
            var siteTable = dataCenter.GetSiteTable(DEF_VALUE.DEFAULT_SITE_UID).List;

            var siteTableList = (from e in siteTable
                                 where e.m_LParentUuid == selectedSite.UID
                                 select e).ToList();

            // Copy of the selected site. Its ordering list is extended below and saved with
            // SAVE_PM_SITE.
            var parentSite = ((Site)selectedSite.BaseUnit).Copy();

            // Selected units in CreateTime order, leaving out any whose parent is also selected,
            // because the parent recorder's branch below already sends its enabled children.
            // Example: selecting recorder R and its camera C sends R only.
            var sortedUnitList_Assigned = (from e in SelectedUnits
                                 orderby e.CreateTime
                                 where !(from u in SelectedUnits.ToList()
                                        where u.UID == e.ParentUuid
                                        select u).ToList().Exists(
                                            delegate(UnitModel u)
                                            {
                                                return u.UID == e.ParentUuid;
                                            }  
                                       )
                                       
                                 select e).ToList();

            var siteTableReq = new SiteTableInfo();
            siteTableReq.Operation = SiteTableInfo.OPERATION.ASSIGN;
            siteTableReq.Uuid = DEF_VALUE.DEFAULT_SITE_UID;
            siteTableReq.ParentNodeGuid = selectedSite.UID;
            

            uint orderingNumber = 0;
            // New ordering numbers continue from the last entry of the existing list, not from its
            // largest. Example: existing numbers 1, 2, 3 give 4 to the first recorder added and 5
            // to the next.
            if (parentSite.m_lstOrdering.Count() != 0) orderingNumber = parentSite.m_lstOrdering.Last().m_nOrderingNumber;

            foreach (UnitModel unit in sortedUnitList_Assigned)
            {
                // A single channel is sent only if it is enabled and not yet in this site's table.
                // Its recorder is added to the ordering once, even when the channel itself was
                // skipped.
                if (unit.UnitType == typeof(Camera) || unit.UnitType == typeof(Sensor) || unit.UnitType == typeof(Relay) || unit.UnitType == typeof(Epos))
                {
                    if (unit.IsEnabled)
                    {
                        var siteTableTemp = siteTableList.Find(
                            delegate(SiteTable.ChannelNode d) { return d.m_Uuid == unit.UID; }
                        );

                        if (siteTableTemp == null)
                        {
                            var channelAssignInfo = new SiteTableInfo.ChannelAssignInfo();
                            channelAssignInfo.ChannelNodeGuid = unit.UID;
                            channelAssignInfo.ChannelType = unit.UnitType == typeof(Camera)
                                                                ? CHANNEL_TYPE.CHANNELTYPE_VIDEO
                                                                : unit.UnitType == typeof(Sensor)
                                                                    ? CHANNEL_TYPE.CHANNELTYPE_SENSOR
                                                                    : unit.UnitType == typeof(Relay) ? CHANNEL_TYPE.CHANNELTYPE_RELAY
                                                                : unit.UnitType == typeof(Epos) ? CHANNEL_TYPE.CHANNELTYPE_EPOS : CHANNEL_TYPE.CHANNELTYPE_NONE;
                            siteTableReq.ChannelNodeList.Add(channelAssignInfo);
                        }
                    }
                    if (!parentSite.m_lstOrdering.Exists(delegate(Site.Ordering x) { return x.m_nDeviceID == unit.ParentUuid; }))
                    {
                        var ordering = new Site.Ordering();
                        ordering.m_nDeviceID = unit.ParentUuid;
                        ordering.m_nOrderingNumber = ++orderingNumber;
                        parentSite.m_lstOrdering.Add(ordering);
                    }
                }
                else if (unit.UnitType == typeof(Recorder) && unit.Children.ToList().Exists(
                    delegate(EnhancedTreeViewItem u) { return ((UnitModel)u).IsEnabled; }))
                {
                    foreach (UnitModel ChildUnit in unit.Children.ToList().FindAll(
                                delegate(EnhancedTreeViewItem u)
                                {
                                    return ((UnitModel)u).IsEnabled;
                                }  
                           ))
                    {
                        var channelAssignInfo = new SiteTableInfo.ChannelAssignInfo();
                        channelAssignInfo.ChannelNodeGuid = ChildUnit.UID;
                        channelAssignInfo.ChannelType = ChildUnit.UnitType == typeof(Camera)
                            ? CHANNEL_TYPE.CHANNELTYPE_VIDEO
                            : ChildUnit.UnitType == typeof(Sensor)
                                ? CHANNEL_TYPE.CHANNELTYPE_SENSOR
                                : ChildUnit.UnitType == typeof(Relay) ? CHANNEL_TYPE.CHANNELTYPE_RELAY
                            : ChildUnit.UnitType == typeof(Epos) ? CHANNEL_TYPE.CHANNELTYPE_EPOS : CHANNEL_TYPE.CHANNELTYPE_NONE;
                        siteTableReq.ChannelNodeList.Add(channelAssignInfo);
                    }

                    if (!parentSite.m_lstOrdering.Exists(delegate(Site.Ordering x) { return x.m_nDeviceID == unit.UID; }))
                    {
                        var ordering = new Site.Ordering();
                        ordering.m_nDeviceID = unit.UID;
                        ordering.m_nOrderingNumber = ++orderingNumber;
                        parentSite.m_lstOrdering.Add(ordering);
                    }
                }
            }

            // The table change goes first, then the site with its updated ordering. Both requests
            // are sent even when ChannelNodeList is empty.
            configMan.RequestCall(REQ_TYPE.SAVE_CONFIG, SUB_REQ_TYPE.SAVE_PM_SITE_TABLE, new List<BaseObj> { siteTableReq });
            configMan.RequestCall(REQ_TYPE.SAVE_CONFIG, SUB_REQ_TYPE.SAVE_PM_SITE, new List<BaseObj> { parentSite });

        }

        public ICommand DeassignCommand
        {
            get
            {
                return new RelayCommand(new Action(this.DeassignExecute));
            }
        }

        /// <summary>
        /// Removes the selected site-tree channels or recorders from their site. It warns and stops
        /// when nothing is selected or when any selected item is a Site. The parent site comes from
        /// SelectedUnit alone (a recorder's parent or a channel's grandparent), so all selected
        /// units are expected to sit under that site.
        /// </summary>
        private void DeassignExecute()
        {
            if (this.AssignmentSiteViewModel.SelectedUnits.Count == 0)
            {
                var secondPopupViewModel = new OneBtnMessageViewModel();
                secondPopupViewModel.Message = Language.GetInstance().GetText("IDS_CMS_SELECT_CAM_SENSOR_ALARMOUT_TO_CANCEL_ASSIGN");
                secondPopupViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, secondPopupViewModel);
                return;
            }
            var unitsForDeassign = this.AssignmentSiteViewModel.SelectedUnits.ToList();

            if (unitsForDeassign.Exists(u => u.UnitType == typeof(Site)))
            {
                var secondPopupViewModel = new OneBtnMessageViewModel();
                secondPopupViewModel.Message = Language.GetInstance().GetText("IDS_CMS_CANNOT_SITE_TO_CANCEL_ASSIGN");
                secondPopupViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, secondPopupViewModel);

                return;
            }

            Site parentSite;

            if (this.AssignmentSiteViewModel.SelectedUnit.BaseUnit is Recorder)
                parentSite = ((Site)((UnitModel)this.AssignmentSiteViewModel.SelectedUnit.Parent).BaseUnit).Copy();
            else
                parentSite = ((Site)((UnitModel)this.AssignmentSiteViewModel.SelectedUnit.Parent.Parent).BaseUnit).Copy();

            // Same filter as in AssignExecute: a unit whose parent is also selected is covered by
            // that parent's recorder branch.
            var sortedUnitList_Assigned = (from e in unitsForDeassign
                                           orderby e.CreateTime
                                           where !(from u in unitsForDeassign.ToList()
                                                   where u.UID == e.ParentUuid
                                                   select u).ToList().Exists(
                                                       delegate(UnitModel u)
                                                       {
                                                           return u.UID == e.ParentUuid;
                                                       }
                                                  )
                                           select e).ToList();

            var siteTableReq = new SiteTableInfo();
            siteTableReq.Operation = SiteTableInfo.OPERATION.CANCEL_ASSIGN;
            siteTableReq.Uuid = DEF_VALUE.DEFAULT_SITE_UID;

            // Recorders that leave the site entirely; their ordering entries are removed below.
            var deviceIDList = new List<Guid>();
            foreach (UnitModel unit in sortedUnitList_Assigned)
            {
                if (unit.UnitType == typeof(Recorder))
                {
                    // ParentNodeGuid is overwritten for each unit, so the request carries the site
                    // of the last unit that passes these checks. Units missing the needed parent,
                    // recorders without children and an empty site Guid are skipped.
                    if (unit.Children.Count == 0) continue;
                    if (unit.Parent == null) continue;
                    siteTableReq.ParentNodeGuid = ((UnitModel)(unit.Parent)).UID;
                }
                else
                {
                    if (unit.Parent == null) continue;
                    if (unit.Parent.Parent == null) continue;
                    siteTableReq.ParentNodeGuid = ((UnitModel)(unit.Parent.Parent)).UID;
                }
                if(siteTableReq.ParentNodeGuid == Guid.Empty) continue;

                if (unit.UnitType == typeof(Recorder))
                {
                    deviceIDList.Add(unit.UID);
                    foreach (UnitModel ChildUnit in unit.Children)
                    {
                        var channelAssignInfo = new SiteTableInfo.ChannelAssignInfo();
                        channelAssignInfo.ChannelNodeGuid = ChildUnit.UID;
                        channelAssignInfo.ChannelType = ChildUnit.UnitType == typeof(Camera)
                            ? CHANNEL_TYPE.CHANNELTYPE_VIDEO
                            : ChildUnit.UnitType == typeof(Sensor)
                                ? CHANNEL_TYPE.CHANNELTYPE_SENSOR
                                : ChildUnit.UnitType == typeof(Relay) ? CHANNEL_TYPE.CHANNELTYPE_RELAY
                            : ChildUnit.UnitType == typeof(Epos) ? CHANNEL_TYPE.CHANNELTYPE_EPOS : CHANNEL_TYPE.CHANNELTYPE_NONE;
                        siteTableReq.ChannelNodeList.Add(channelAssignInfo);
                    }
                }
                else if (unit.UnitType == typeof(Camera) || unit.UnitType == typeof(Sensor) || unit.UnitType == typeof(Relay) || unit.UnitType == typeof(Epos))
                {
                    // unitslist에 선택한 recorder 성공 카운팅과 parentnode에 children성공 카운팅 두개의 카운팅이 동일하면 parentnode를 지운다.
                    UnitModel GetAllchildren = (UnitModel)assignmentSiteViewModel.SelectedUnits[0].Parent;
                    if (GetAllchildren != null)
                    {
                        if (GetAllchildren.Children.Count == assignmentSiteViewModel.SelectedUnits.Count) deviceIDList.Add(GetAllchildren.UID);
                    }
                    var channelAssignInfo = new SiteTableInfo.ChannelAssignInfo();
                    channelAssignInfo.ChannelNodeGuid = unit.UID;
                    channelAssignInfo.ChannelType = unit.UnitType == typeof(Camera)
                                                        ? CHANNEL_TYPE.CHANNELTYPE_VIDEO
                                                        : unit.UnitType == typeof(Sensor)
                                                            ? CHANNEL_TYPE.CHANNELTYPE_SENSOR
                                                            : unit.UnitType == typeof(Relay) ? CHANNEL_TYPE.CHANNELTYPE_RELAY
                            : unit.UnitType == typeof(Epos) ? CHANNEL_TYPE.CHANNELTYPE_EPOS : CHANNEL_TYPE.CHANNELTYPE_NONE;
                    siteTableReq.ChannelNodeList.Add(channelAssignInfo);
                }
            }

            // Ordering entries are first limited to devices known in deviceDictionary, then
            // stripped of emptied recorders, then renumbered 1 to n in list order. Example: A=1,
            // B=2, C=3 with B removed become A=1, C=2.
            parentSite.m_lstOrdering.RemoveAll(delegate(Site.Ordering x)
            {
                return !assignmentSiteViewModel.deviceDictionary.ContainsKey(x.m_nDeviceID);
            });
            parentSite.m_lstOrdering.RemoveAll(delegate(Site.Ordering b)
            {
                return deviceIDList.Exists(delegate(Guid c)
                {
                    return c == b.m_nDeviceID;
                });
            });

            for (int i = 0; i < parentSite.m_lstOrdering.Count(); i++)
            {
                parentSite.m_lstOrdering[i].m_nOrderingNumber = (uint)(i + 1);
            }

            // Same order as in AssignExecute: the site table first, then the site with its
            // renumbered ordering.
            configMan.RequestCall(REQ_TYPE.SAVE_CONFIG, SUB_REQ_TYPE.SAVE_PM_SITE_TABLE, new List<BaseObj> { siteTableReq });
            configMan.RequestCall(REQ_TYPE.SAVE_CONFIG, SUB_REQ_TYPE.SAVE_PM_SITE, new List<BaseObj> { parentSite });
        }

        /// <summary>
        /// Reloads the ordering button text for the new language and raises IsOrderingEditModeOn
        /// without changing its value.
        /// </summary>
        private void OnChangeLanguage(Message message)
        {
            var language = Language.GetInstance();

            if (IsOrderingEditModeOn)
                OrderingModeText = language.GetText("IDS_CMS_FINISH_DEVICE_ORDERING");
            else
                OrderingModeText = language.GetText("IDS_CMS_EDIT_DEVICE_ORDERING");

            RaisePropertyChanged("IsOrderingEditModeOn");
        }

        public ICommand OrderByUIDCommand
        {
            get
            {
                return new RelayCommand(new Action(OrderByUIDExecute));
            }
        }

        /// <summary>
        /// Sorts only the top-level device nodes by CreateTime, and children keep their order. The
        /// new collection goes through Devices, which raises the change. OrderBy is stable, so
        /// equal times keep their previous order.
        /// </summary>
        private void OrderByUIDExecute()
        {
            var orderUnitedList = from item in Devices orderby ((UnitModel)item).CreateTime select item;
            Devices = new ObservableCollection<EnhancedTreeViewItem>(orderUnitedList);
        }

        public ICommand OrderByNameCommand
        {
            get
            {
                return new RelayCommand(new Action(OrderByNameExecute));
            }
        }

        /// <summary>
        /// Same as the CreateTime sort but by Name, using the default string comparer of OrderBy,
        /// which follows the current culture.
        /// </summary>
        private void OrderByNameExecute()
        {
            var orderUnitedList = from item in Devices orderby ((UnitModel)item).Name select item;
            Devices = new ObservableCollection<EnhancedTreeViewItem>(orderUnitedList);
        }

        public ICommand FindObjectCommand
        {
            get
            {
                return new RelayCommand(new Action(FindObjectExcute));
            }
        }
        /// <summary>
        /// Opens the find window over the device tree with scope "Device". An open window is closed
        /// and its view model disposed before a new one is shown. Both find methods share these
        /// fields, so this also replaces a window opened by FindSiteObjectExcute.
        /// </summary>
        public void FindObjectExcute()
        {
            if (findDialog == null)
            {
                findViewModel = new FindObjectViewModel(Devices, this, dialog.GetViewFromViewModel(this), "Device");
                findDialog = dialog.ShowWindow(this, findViewModel);
            }
            else
            {
                findDialog.Close();
                findDialog = null;

                if (findViewModel != null)
                {
                    findViewModel.Dispose();
                    findViewModel = null;

                    findViewModel = new FindObjectViewModel(Devices, this, dialog.GetViewFromViewModel(this), "Device");
                }
                findDialog = dialog.ShowWindow(this, findViewModel);
            }

        }
        /// <summary>
        /// Site-tree counterpart of FindObjectExcute: it searches assignmentSiteViewModel.RootUnits
        /// with scope "Site" and replaces any open find window the same way.
        /// </summary>
        public void FindSiteObjectExcute()
        {
            if (findDialog == null)
            {
                findViewModel = new FindObjectViewModel(assignmentSiteViewModel.RootUnits, this, dialog.GetViewFromViewModel(this), "Site");
                findDialog = dialog.ShowWindow(this, findViewModel);
            }
            else
            {
                findDialog.Close();
                findDialog = null;

                if (findViewModel != null)
                {
                    findViewModel.Dispose();
                    findViewModel = null;

                    findViewModel = new FindObjectViewModel(assignmentSiteViewModel.RootUnits, this, dialog.GetViewFromViewModel(this), "Site");
                }
                findDialog = dialog.ShowWindow(this, findViewModel);
            }

        }
    }
}
