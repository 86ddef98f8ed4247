/*
 * A lazily created singleton view model that lets the user assign layouts to user groups, with a
 * layout tree on one side and a nested user-group tree on the other. StartService registers
 * message handlers and asks for every unit. OnGetUnitList then builds the layout tree, a flat Uuid
 * index over it and the nested tree, and runs only once per registration. Assign and Deassign
 * check the two selections and send one LayoutTableInfo modify request without touching either
 * tree. OnUpdateUnitList renames changed units and, on the captured dispatcher, applies the ASSIGN
 * and DEASSIGN entries to the user-group tree and to the layout-to-group dictionary.
 */
using Aga.Controls.Tree;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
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
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// The nested AssignmentUserGroupViewModel gets a back reference to this object through
    /// baseViewModel, set in the constructor.
    /// </summary>
    public class LayoutToUserGroupViewModel : ConfigViewModel
    {
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        /// <summary>
        /// Captured from the thread that first reads Instance. OnUpdateUnitList posts its tree
        /// edits through it.
        /// </summary>
        private Dispatcher mainThreadDispatcher;

        /// <summary>
        /// The find window and its view model are created together by FindUserGroupObjectExcute.
        /// StopService closes the window and disposes the view model.
        /// </summary>
        private FindObjectViewModel findViewModel;
        private Window findDialog;

        /// <summary>
        /// Holds the user-group tree, the selected target unit, RootUnits,
        /// LayoutUserGroupDictionary and its own linearDevices index. All of these are read and
        /// changed from this class.
        /// </summary>
        protected AssignmentUserGroupViewModel assignmentUserGroupViewModel;
        public AssignmentUserGroupViewModel AssignmentUserGroupViewModel
        {
            get { return assignmentUserGroupViewModel; }
            set { assignmentUserGroupViewModel = value; RaisePropertyChanged("AssignmentUserGroupViewModel"); }
        }

        /// <summary>
        /// An invisible parent node. Layouts reads and replaces its Children, so the layout tree's
        /// top level is rootItem.Children.
        /// </summary>
        protected EnhancedTreeViewItem rootItem;
        public ObservableCollection<EnhancedTreeViewItem> Layouts
        {
            get { return rootItem.Children; }
            set { rootItem.Children = value; RaisePropertyChanged("Layouts"); }
        }

        /// <summary>
        /// The layouts picked on the layout side. AssignExecute reads this field directly.
        /// </summary>
        private ObservableCollection<UnitModel> selectedUnits;
        public ObservableCollection<UnitModel> SelectedUnits
        {
            get { return selectedUnits; }
            set { selectedUnits = value; RaisePropertyChanged("SelectedUnits"); }
        }

        /// <summary>
        /// Maps a unit Uuid to every UnitModel showing that unit in the layout tree, so one unit
        /// can have several entries. It is rebuilt in OnGetUnitList and used to rename models and
        /// to find the unit behind a newly assigned node.
        /// </summary>
        public SortedList<Guid, List<UnitModel>> linearDevices;

        /// <summary>
        /// Source of each user group's layout table, read in SetLayoutEnableByUserGroup.
        /// </summary>
        private DataCenter m_DataCenter = DataCenter.GetInstance();

        /// <summary>
        /// Resolves its services from the App container, so the container must be ready before
        /// Instance is first read.
        /// </summary>
        private LayoutToUserGroupViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();

            assignmentUserGroupViewModel = new AssignmentUserGroupViewModel(messenger, true, true, true, true);
            selectedUnits = new ObservableCollection<UnitModel>();
            rootItem = new EnhancedTreeViewItem();

            mainThreadDispatcher = Dispatcher.CurrentDispatcher;

            assignmentUserGroupViewModel.baseViewModel = this;
        }

        #region [ singleton ]

        private static LayoutToUserGroupViewModel instance;
        /// <summary>
        /// Not locked: the first caller creates the instance, and its thread's dispatcher becomes
        /// mainThreadDispatcher.
        /// </summary>
        public static LayoutToUserGroupViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new LayoutToUserGroupViewModel();

                return instance;
            }
        }

        #endregion

        #region [ override method ]

        /// <summary>
        /// The handlers are registered before the unit-list request is issued. The request is sent
        /// with an empty argument list.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            // The payload is cast to UnitModel and used to re-filter the layouts for that node's
            // user group.
            messenger.Messenger.Register<Message>("AfterSelectedUnitFromAssignUserGroupTree", msg => SetLayoutEnableByUserGroup((UnitModel)msg.Payload));
            messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);

            configMan.RequestCall(REQ_TYPE.DO_DATA_REQUEST, SUB_REQ_TYPE.DIRECT_GET_UNIT_LIST,
                new List<BaseObj>()); //모든 유닛 정보를 가져온다.
        }

        /// <summary>
        /// Deregisters every handler this object registered. The dialog cleanup works whether or
        /// not the find window was ever opened.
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
        /// Always false: assignments go out as requests as soon as a command runs, so nothing is
        /// left to save.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }

        #endregion

        #region [ helper method ]

        /// <summary>
        /// Rebuilds both trees from the full unit list. It deregisters itself at the end, so a
        /// later GetUnitList message is ignored until StartService registers it again.
        /// </summary>
        protected void OnGetUnitList(Message message)
        {
            // Root User Group인 Default User group인지 확인
            // CheckBox 표시를 위해 조건 변수 생성
            var isDefaultUserGroup = (configMan.GetLoginUserGroup().Uuid == DEF_VALUE.DEFAULT_USER_GROUP_UID);

            assignmentUserGroupViewModel.IsVisibleLayout = true;
            // The user-group tree is rooted at a user group only when the logged-in group is not
            // the default one.
            assignmentUserGroupViewModel.RootItemIsUserGroup = isDefaultUserGroup == false;
            assignmentUserGroupViewModel.ShowfederationInfo = true;

            // Fresh collections drop the previous selection and index before the tree is rebuilt.
            SelectedUnits = new ObservableCollection<UnitModel>();
            linearDevices = new SortedList<Guid, List<UnitModel>>();
            Layouts = CMCommUtil.SortUnitListAsUnitModelsForLayoutTree(message.Payload as IEnumerable<BaseObj>, rootItem);

            // Must come after Layouts is set, because the index is built from the tree just
            // created.
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(Layouts, ref linearDevices);

            assignmentUserGroupViewModel.SetUnits(message.Payload as IEnumerable<BaseObj>);

            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }

        /// <summary>
        /// Works in two passes over the payload: a rename pass for changed units, then a pass over
        /// LayoutTableInfo entries that carry ASSIGN or DEASSIGN results.
        /// </summary>
        private void OnUpdateUnitList(Message message)
        {
            // Camera is matched with "is", so its subclasses pass too. The other types must match
            // exactly.
            var updatedUnits = from e in message.Payload as IEnumerable<BaseObj>
                               where e.GetType() == typeof(UserGroup)
                               || e.GetType() == typeof(Site)
                               || e.GetType() == typeof(Recorder)
                               || e is Camera
                               || e.GetType() == typeof(Layout)
                               || e.GetType() == typeof(Layout)
                               select e;

            assignmentUserGroupViewModel.UpdateUnitList(updatedUnits);           
            foreach (var update in updatedUnits)
            {                
                List<UnitModel> models = new List<UnitModel>();

                // A Uuid that is not in the index leaves models empty, so nothing is renamed.
                if (linearDevices.ContainsKey(((BaseUnit)update).Uuid))
                    models = linearDevices[((BaseUnit)update).Uuid];

                foreach (var um in models)
                {
                    if (um != null)
                    {
                        // A Layout always uses Name. A Recorder or Camera uses Name2 when the
                        // use-device-name option is on and Name when it is off, and any other unit
                        // uses BaseUnit.Name. For example, a Recorder with the option on takes
                        // Name2.
                        if(App.GetUseDeviceName())
                            um.Name = (update.GetType() == typeof(Layout) ? ((Layout)update).Name : (update.GetType() == typeof(Recorder) ? ((Recorder)update).Name2 : ((update is Camera) ? ((Camera)update).Name2 : ((BaseUnit)update).Name)));
                        else
                            um.Name = (update.GetType() == typeof(Layout) ? ((Layout)update).Name : (update.GetType() == typeof(Recorder) ? ((Recorder)update).Name : ((update is Camera) ? ((Camera)update).Name : ((BaseUnit)update).Name)));
                        // Refreshes the header strings so the tree shows the new name.
                        um.UpdateTreeViewItemHeaderImageStrings();
                    }
                }
            }

            var updatedLayoutTables = (from e in message.Payload as IEnumerable<BaseObj>
                                      where e.GetType() == typeof(LayoutTableInfo)
                                      select e).Cast<LayoutTableInfo>().ToList();

            foreach (var updatedUnit in updatedLayoutTables)
            {
                if(updatedUnit.Operation == LayoutTableInfo.OPERATION.ASSIGN || updatedUnit.Operation == LayoutTableInfo.OPERATION.DEASSIGN)
                {
                    // The target user group is looked up only among the top-level RootUnits by
                    // UID. An entry whose group is not there is skipped.
                    var findUnit = (UnitModel)assignmentUserGroupViewModel.RootUnits.ToList().FirstOrDefault(x => ((UnitModel)x).UID == updatedUnit.Uuid);
                    if (findUnit == null)
                        continue;
                    // Tree edits are queued on the captured dispatcher, not run on the thread that
                    // delivered the message.
                    mainThreadDispatcher.BeginInvoke((Action)(() =>
                    {
                        if (updatedUnit.Operation == LayoutTableInfo.OPERATION.ASSIGN)
                        {
                            foreach (LayoutTableInfo.LayoutAssignInfo assignInfo in updatedUnit.LayoutAssignList)
                            {
                                UnitModel parentUnit = null;

                                // DEFAULT_MGMT_UID as the parent means directly under the user
                                // group, matching what AssignExecute sends when the target is the
                                // group itself. Otherwise the parent is searched in the group's
                                // subtree.
                                if (assignInfo.ParentNodeGuid == DEF_VALUE.DEFAULT_MGMT_UID)
                                    parentUnit = findUnit;
                                else
                                    parentUnit = CMCommUtil.FindUnitModelByUID(findUnit.Children, assignInfo.ParentNodeGuid);

                                // An entry whose parent node cannot be found is skipped without a
                                // message.
                                if (parentUnit != null)
                                {
                                    // LayoutUserGroupDictionary maps a layout Uuid to every user
                                    // group it is assigned to. The list is created on the first
                                    // assignment.
                                    if (assignmentUserGroupViewModel.LayoutUserGroupDictionary.ContainsKey(assignInfo.NodeGuid) == false)
                                    {
                                        assignmentUserGroupViewModel.LayoutUserGroupDictionary[assignInfo.NodeGuid] = new List<UnitModel>();
                                    }
                                    assignmentUserGroupViewModel.LayoutUserGroupDictionary[assignInfo.NodeGuid].Add(findUnit);

                                    // The new node wraps the Unit of the first layout-tree model
                                    // indexed under that Guid. The node Guid must therefore be
                                    // present in linearDevices.
                                    UnitModel newUnitModel = new UnitModel(linearDevices[assignInfo.NodeGuid][0].Unit);
                                    newUnitModel.Parent = parentUnit;
                                    parentUnit.AddChild(newUnitModel);

                                    // Children placed under a channel-group layout are shown
                                    // emphasized.
                                    if (parentUnit.UnitType == typeof(Layout))
                                    {
                                        if (((Layout)parentUnit.Unit).m_nScreenMode == SCREEN_MODE.MODE_CHANNEL_GROUP)
                                            newUnitModel.IsEmphasized = true;
                                    }
                                }
                            }
                        }
                        else if (updatedUnit.Operation == LayoutTableInfo.OPERATION.DEASSIGN)
                        {
                            foreach (LayoutTableInfo.LayoutAssignInfo assignInfo in updatedUnit.LayoutAssignList)
                            {
                                UnitModel deassignUnit;
                                // Removes this group from the layout's group list, and drops the
                                // key once no group is left.
                                if (assignmentUserGroupViewModel.LayoutUserGroupDictionary.ContainsKey(assignInfo.NodeGuid))
                                {
                                    var userGroupList = assignmentUserGroupViewModel.LayoutUserGroupDictionary[assignInfo.NodeGuid];

                                    userGroupList.RemoveAt(userGroupList.FindIndex(u => u.UID == updatedUnit.Uuid));
                                    if (userGroupList.Count == 0)
                                        assignmentUserGroupViewModel.LayoutUserGroupDictionary.Remove(assignInfo.NodeGuid);
                                }

                                // The node is searched only inside this group's subtree. It is
                                // detached only when it has a parent.
                                deassignUnit = CMCommUtil.FindUnitModelByUID(findUnit.Children, assignInfo.NodeGuid);
                                if (deassignUnit != null)
                                    if (deassignUnit.Parent != null)
                                        ((UnitModel)deassignUnit.Parent).DeleteChild(deassignUnit);
                            }
                        }

                        // Nodes were added or removed, so the nested view model's flat index is
                        // rebuilt from RootUnits.
                        assignmentUserGroupViewModel.linearDevices.Clear();
                        CMCommUtil.GetLinearUnitModelsFromRootUnitModels(assignmentUserGroupViewModel.RootUnits, ref assignmentUserGroupViewModel.linearDevices);
                        // Reapplies the enabled states for the group that just changed.
                        SetLayoutEnableByUserGroup(findUnit);
                    }));
                }
                
            }
        }

        /// <summary>
        /// Walks up from the given node to the nearest UserGroup, which may be the node itself. If
        /// there is none, it does nothing. For a non-default login group, it then removes top-level
        /// layouts that the login group does not own and that are not assigned to the selected
        /// group; they stay gone until OnGetUnitList rebuilds Layouts. Last, it sets IsEnabled on
        /// each remaining layout.
        /// </summary>
        private void SetLayoutEnableByUserGroup(UnitModel unit)
        {
            //UserGroup 선택 시에, 해당 UserGroup에 할당된 Layout 정보를 통해서 Layout 내 UserGroup이 속해있는 장치들을 확인
            // - 일단  해당 UserGroup에 할당된 조회 시에, 에 대한 Layout 정보 표시를 위해서, UserGroup을 찾기로...
            UnitModel selectedUserGroup = unit;
            while(selectedUserGroup != null && selectedUserGroup.UnitType != typeof(UserGroup))
                selectedUserGroup = (UnitModel)selectedUserGroup.Parent;

            if (selectedUserGroup != null && selectedUserGroup.UnitType == typeof(UserGroup))
            {
                var loginUserGroupUid = configMan.GetLoginUserGroup().Uuid;
                var isDefaultUserGroup = (loginUserGroupUid == DEF_VALUE.DEFAULT_USER_GROUP_UID);
                if (!isDefaultUserGroup)
                {
                    // Iterates backwards so RemoveAt does not shift indexes that are still to be
                    // visited.
                    for (int i = Layouts.Count - 1; i >= 0; i--)
                    {
                        var layout = (Layout)((UnitModel)Layouts[i]).Unit;
                        if (loginUserGroupUid != layout.m_nOwnerShip && 
                            !assignmentUserGroupViewModel.IsUserGroupContainsLayout(selectedUserGroup.UID, layout.Uuid)) //레이아웃의 오너쉽이 사용자그룹(Admin이 아닌)이 아니고 해당 레이아웃이 해당 사용자 그룹에 속하지 않으면 삭제
                            Layouts.RemoveAt(i);
                    }
                }
                for (int i = Layouts.Count - 1; i >= 0; i--)
                {
                    var layout = (UnitModel)Layouts[i];
                    // Fetched on every iteration. When it is null, a diagnosis line is logged and
                    // that layout's IsEnabled stays as it was.
                    var layoutTable = m_DataCenter.GetLayoutList(selectedUserGroup.UID);
                    if (layoutTable == null)
                    {
                        LogManager.OutputDebugString(1, this,
                            string.Format("[SetLayoutEnableByUserGroup] [ usergroup ({0}) 's layout table returns null] : TIME({1})",
                            selectedUserGroup.UID, DateTime.Now), SUB_LOG_TYPE.DIAGNOSIS);
                        continue;
                    }
                    // A layout already in the group's table is disabled, and one not in it is
                    // enabled. The ownership check below then wins: for example, a layout not in
                    // the table but owned by another group ends up disabled.
                    if (layoutTable.List.Exists(l => l.m_Uuid == layout.UID))
                        layout.IsEnabled = false;
                    else
                        layout.IsEnabled = true;

                    //로그인한 사용자 그룹이 소유하지 않은 레이아웃은 체크하지 못한다
                    if (((Layout)layout.Unit).m_nOwnerShip != loginUserGroupUid) layout.IsEnabled = false;
                }

            }
        }

        #endregion

        #region [ command - AssignCommand ]

        /// <summary>
        /// Each read returns a new RelayCommand.
        /// </summary>
        public ICommand AssignCommand
        {
            get { return new RelayCommand(AssignExecute); }
        }

        /// <summary>
        /// The checks run in order, and the first one that fails shows a warning and returns
        /// without sending anything.
        /// </summary>
        private void AssignExecute()
        {
            Language lang = Language.GetInstance();

            // Exactly one target may be selected in the user-group tree.
            if (assignmentUserGroupViewModel.SelectedUnits.Count > 1)
            {
                dialog.ShowDialog(this, new OneBtnMessageViewModel() { Message = lang.GetText("IDS_CMS_SELECT_ONE_UNIT_TO_ASSIGN_LAYOUT"), MessageType = IMAGE_TYPE.WARNING_ICON });
                return;
            }

            if (assignmentUserGroupViewModel.SelectedUnit == null || (assignmentUserGroupViewModel.SelectedUnit.UnitType != typeof(UserGroup) && assignmentUserGroupViewModel.SelectedUnit.UnitType != typeof(Layout)))
            {
                dialog.ShowDialog(this, new OneBtnMessageViewModel() { Message = lang.GetText("IDS_CMS_SELECT_UNIT_TO_ASSIGN_LAYOUT"), MessageType = IMAGE_TYPE.WARNING_ICON });
                return;
            }
            // A channel-group layout cannot be the target of an assignment.
            if (assignmentUserGroupViewModel.SelectedUnit.UnitType == typeof(Layout) && ((Layout)assignmentUserGroupViewModel.SelectedUnit.Unit).m_nScreenMode == SCREEN_MODE.MODE_CHANNEL_GROUP)
            {
                dialog.ShowDialog(this, new OneBtnMessageViewModel() { Message = lang.GetText("IDS_CMS_CANNOT_ASSIGN_TO_LAYOUT_GROUP"), MessageType = IMAGE_TYPE.WARNING_ICON });
                return;
            }
            if (this.selectedUnits.Count == 0)
            {
                dialog.ShowDialog(this, new OneBtnMessageViewModel() { Message = lang.GetText("IDS_CMS_SELECT_LAYOUT_TO_ASSIGN"), MessageType = IMAGE_TYPE.WARNING_ICON });
                return;
            }
            if (this.selectedUnits.ToList().Exists(u => u.UnitType != typeof(Layout)))
            {
                dialog.ShowDialog(this, new OneBtnMessageViewModel() { Message = lang.GetText("IDS_CMS_CAN_ASSIGN_LAYOUT"), MessageType = IMAGE_TYPE.WARNING_ICON });
                return;
            }
            // Rejects a selected layout whose parent is a channel-group layout. Top-level layouts,
            // whose ParentUuid is DEFAULT_MGMT_UID, are exempt.
            if (this.selectedUnits.ToList().Exists(u => u.ParentUuid != DEF_VALUE.DEFAULT_MGMT_UID && u.Parent != null && ((Layout)((UnitModel)u.Parent).Unit).m_nScreenMode == SCREEN_MODE.MODE_CHANNEL_GROUP))
            {
                dialog.ShowDialog(this, new OneBtnMessageViewModel() { Message = lang.GetText("IDS_CMS_CANNOT_ASSIGN_CHILD_OF_LAYOUT_GROUP"), MessageType = IMAGE_TYPE.WARNING_ICON });
                return;
            }

            // The target passed the UserGroup-or-Layout check above, so the walk stops at its
            // owning group.
            UnitModel selectedUserGroup = assignmentUserGroupViewModel.SelectedUnit;
            while (selectedUserGroup.UnitType != typeof(UserGroup))
                selectedUserGroup = (UnitModel)selectedUserGroup.Parent;

            // Replaced by a model wrapping a copy of the group. Only its UID is used after this
            // point.
            selectedUserGroup = new UnitModel((BaseConfig)((UserGroup)selectedUserGroup.Unit).Copy());

            // 이미 할당되어 있는 Layout을 제거함
            var requestedUnits = 
                this.selectedUnits.ToList().FindAll(e => this.selectedUnits.ToList().Exists(u => u.UID == e.ParentUuid) == false);

            // Both branches give the owning group's UID, because selectedUserGroup is that group's
            // copy.
            var layoutTableInfo = new LayoutTableInfo()
                {
                    Operation = LayoutTableInfo.OPERATION.ASSIGN,
                    Uuid = assignmentUserGroupViewModel.SelectedUnit.Unit.GetType() == typeof(UserGroup) ? assignmentUserGroupViewModel.SelectedUnit.UID : selectedUserGroup.UID
                };
            foreach (var layout in requestedUnits)
            {
                // A channel-group layout not yet assigned to this group is sent with one entry for
                // itself and one for each direct child, each child parented by the layout.
                if (((Layout)layout.Unit).m_nScreenMode == SCREEN_MODE.MODE_CHANNEL_GROUP)
                {
                    bool alreadyAssigned = true;
                    if (!assignmentUserGroupViewModel.LayoutUserGroupDictionary.ContainsKey(layout.UID))
                        alreadyAssigned = false;
                    else
                    {
                        if (assignmentUserGroupViewModel.LayoutUserGroupDictionary[layout.UID].Find(u => u.UID == selectedUserGroup.UID) == null)
                            alreadyAssigned = false;
                    }
                    if (!alreadyAssigned)
                    {
                        LayoutTableInfo.LayoutAssignInfo iLayoutGroup = new LayoutTableInfo.LayoutAssignInfo();
                        // The entry is placed directly under the group when the target is the
                        // group itself, and under the target layout otherwise.
                        iLayoutGroup.ParentNodeGuid = assignmentUserGroupViewModel.SelectedUnit.Unit.GetType() == typeof(UserGroup) ? DEF_VALUE.DEFAULT_MGMT_UID : assignmentUserGroupViewModel.SelectedUnit.UID;
                        iLayoutGroup.NodeGuid = layout.UID;
                        layoutTableInfo.LayoutAssignList.Add(iLayoutGroup);

                        foreach (var childLayout in layout.Children)
                        {
                            LayoutTableInfo.LayoutAssignInfo iChildLayout = new LayoutTableInfo.LayoutAssignInfo();
                            iChildLayout.ParentNodeGuid = layout.UID;
                            iChildLayout.NodeGuid = ((UnitModel)childLayout).UID;
                            layoutTableInfo.LayoutAssignList.Add(iChildLayout);
                        }
                    }
                }
                else
                {
                    // A plain layout already assigned to this group is skipped.
                    if (assignmentUserGroupViewModel.LayoutUserGroupDictionary.ContainsKey(layout.UID)
                        && assignmentUserGroupViewModel.LayoutUserGroupDictionary[layout.UID].FindIndex(u => u.UID == selectedUserGroup.UID) != -1)
                        continue;

                    LayoutTableInfo.LayoutAssignInfo iLayout = new LayoutTableInfo.LayoutAssignInfo();
                    iLayout.ParentNodeGuid = assignmentUserGroupViewModel.SelectedUnit.Unit.GetType() == typeof(UserGroup) ? DEF_VALUE.DEFAULT_MGMT_UID : assignmentUserGroupViewModel.SelectedUnit.UID;
                    iLayout.NodeGuid = layout.UID;

                    layoutTableInfo.LayoutAssignList.Add(iLayout);
                }
            }

            // The request is sent even when every layout was skipped and LayoutAssignList is
            // empty.
            configMan.RequestCall(REQ_TYPE.TRANSACT_DATA_REQ, SUB_REQ_TYPE.MODIFY_LAYOUT_TABLE,
                new List<BaseObj>() { layoutTableInfo });
        }

        #endregion

        #region [ command - DeassignCommand ]

        public ICommand DeassignCommand
        {
            get { return new RelayCommand(DeassignExecute); }
        }

        /// <summary>
        /// Works on the selection in the user-group tree, not the layout-side selection. The local
        /// selectedUnits hides the field of the same name.
        /// </summary>
        private void DeassignExecute()
        {
            var selectedUnits = this.AssignmentUserGroupViewModel.SelectedUnits.ToList();
            if (selectedUnits.Count == 0)
            {
                dialog.ShowDialog(this, new OneBtnMessageViewModel() { Message = Language.GetInstance().GetText("IDS_CMS_SELECT_LAYOUT_TO_CANCEL_ASSIGN"), MessageType = IMAGE_TYPE.WARNING_ICON });
                return;
            }
            if (selectedUnits.Exists(u => u.UnitType != typeof(Layout)))
            {
                dialog.ShowDialog(this, new OneBtnMessageViewModel() { Message = Language.GetInstance().GetText("IDS_CMS_CAN_CANCEL_ASSIGN_LAYOUT"), MessageType = IMAGE_TYPE.WARNING_ICON });
                return;
            }
            // Children of a channel-group layout cannot be removed on their own, only together
            // with their parent.
            if (selectedUnits.Exists(u => u.Parent != null && ((UnitModel)u.Parent).UnitType == typeof(Layout) && ((Layout)((UnitModel)u.Parent).Unit).m_nScreenMode == SCREEN_MODE.MODE_CHANNEL_GROUP))
            {
                dialog.ShowDialog(this, new OneBtnMessageViewModel() { Message = Language.GetInstance().GetText("IDS_CMS_CANNOT_ASSIGN_CHILD_OF_LAYOUT_GROUP"), MessageType = IMAGE_TYPE.WARNING_ICON });
                return;
            }

            // Walks from SelectedUnit, not from the list checked above, up to its owning user
            // group.
            var selectedUserGroup = this.AssignmentUserGroupViewModel.SelectedUnit;
            while (selectedUserGroup.UnitType != typeof(UserGroup))
                selectedUserGroup = (UnitModel)selectedUserGroup.Parent;

            List<LayoutTableInfo.LayoutAssignInfo> deassignInfos = new List<LayoutTableInfo.LayoutAssignInfo>();

            // Collects entries for each selected node and its whole subtree.
            for (int i = 0; i < this.AssignmentUserGroupViewModel.SelectedUnits.Count; i++)
            {
                deassignInfos.AddRange(MakeLayoutAssignTableByParentLayoutForDeassign(this.AssignmentUserGroupViewModel.SelectedUnits[i]));
            }

            // Each selected node yields at least one entry, so a request goes out whenever the
            // checks pass.
            if (deassignInfos != null && deassignInfos.Count > 0)
            {
                LayoutTableInfo layoutTableInfo = new LayoutTableInfo()
                {
                    Operation = LayoutTableInfo.OPERATION.DEASSIGN,
                    Uuid = selectedUserGroup.UID
                };
                layoutTableInfo.LayoutAssignList.AddRange(deassignInfos);

                configMan.RequestCall(REQ_TYPE.TRANSACT_DATA_REQ, SUB_REQ_TYPE.MODIFY_LAYOUT_TABLE,
                    new List<BaseObj>() { layoutTableInfo });
                        
            }
        }

        /// <summary>
        /// Builds the entries recursively in post-order, children before their parent. The parent
        /// Guid is the parent's UID unless the parent is missing or is a UserGroup, in which case
        /// it is DEFAULT_MGMT_UID. For group G &gt; layout L &gt; child C, the result is [C under
        /// L, L under DEFAULT_MGMT_UID].
        /// </summary>
        private List<LayoutTableInfo.LayoutAssignInfo> MakeLayoutAssignTableByParentLayoutForDeassign(UnitModel parentLayout)
        {
            List<LayoutTableInfo.LayoutAssignInfo> layoutAssignInfos = new List<LayoutTableInfo.LayoutAssignInfo>();
            LayoutTableInfo.LayoutAssignInfo layoutAssignInfo = new LayoutTableInfo.LayoutAssignInfo();
            foreach (UnitModel childLayout in parentLayout.Children)
            {
                layoutAssignInfos.AddRange(MakeLayoutAssignTableByParentLayoutForDeassign(childLayout));
            }

            layoutAssignInfo.NodeGuid = parentLayout.UID;

            layoutAssignInfo.ParentNodeGuid = parentLayout.Parent != null && ((UnitModel)parentLayout.Parent).UnitType != typeof(UserGroup) ? ((UnitModel)parentLayout.Parent).UID : DEF_VALUE.DEFAULT_MGMT_UID;

            layoutAssignInfos.Add(layoutAssignInfo);

            return layoutAssignInfos;
        }

        #endregion

        #region [ message handler ]
        /// <summary>
        /// Refreshes the device and camera names in the user-group tree and in each top-level
        /// layout subtree.
        /// </summary>
        private void OnChangeUseDeviceNameOption(Message obj)
        {
            assignmentUserGroupViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
            for (int i = 0; i < Layouts.Count; i++)
            {
                CMCommUtil.RefreshDeviceAndCameraName(Layouts[i]);
            }                
        }
        #endregion

        #region [ UserGroup Find Object LoadingValue]
        /// <summary>
        /// The first call opens the find window. Each later call closes the open window, replaces
        /// the find view model and shows a new window.
        /// </summary>
        public void FindUserGroupObjectExcute()
        {
            if (findDialog == null)
            {
                findViewModel = new FindObjectViewModel(assignmentUserGroupViewModel.RootUnits, this, dialog.GetViewFromViewModel(this), "UserGroup");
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

                    findViewModel = new FindObjectViewModel(assignmentUserGroupViewModel.RootUnits, this, dialog.GetViewFromViewModel(this), "UserGroup");
                }
                findDialog = dialog.ShowWindow(this, findViewModel);
            }
        }
        #endregion
    }
}
