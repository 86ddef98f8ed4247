/*
 * Backs a screen that assigns channels (cameras, sensors, relays and Epos units) from a site tree
 * to user groups. Two tree view models, one for the site side and one for the user-group side, are
 * filled from the same unit list, which arrives through the messenger after the site channel table
 * is requested from configMan. The assign and deassign commands each build one SiteTableInfo,
 * marked ADD or DELETE, and send it to configMan. The UpdateUnitList messages that follow patch
 * the user-group tree in place, through delegates queued on the dispatcher captured at
 * construction. Lens cameras found in the first unit list also trigger per-camera requests whose
 * replies collect in PanoramaCameras.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using System.Collections.ObjectModel;

using Microsoft.Practices.Unity;

using LogLib;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.Message;
using CommonLib.Security;
using ConfigurationManager.Interface;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;
using System.Windows.Threading;
using CommonLib.Util;
using Xceed.Wpf.Toolkit;
using CommonLib.View;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Reached either through the Instance singleton, which uses the private constructor, or
    /// through the public constructor with injected services; the two paths register different
    /// message handlers.
    /// </summary>
    public class SiteToUserGroupViewModel : ConfigViewModel
    {
        #region Private Member Variable

        /// <summary>
        /// Either resolved from the App container or injected; used for every request this view
        /// model sends.
        /// </summary>
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;

        /// <summary>
        /// Captured on the constructing thread; the UpdateUnitList delegates are queued on it so
        /// the trees are changed on that thread.
        /// </summary>
        private System.Windows.Threading.Dispatcher mainThreadDispatcher;

        /// <summary>
        /// Holds the single find window shared by the user-group and site find commands, so opening
        /// one closes the other.
        /// </summary>
        private FindObjectViewModel findViewModel = null;
        private System.Windows.Window findDialog = null;

        /// <summary>
        /// The source tree; its cameraSiteDictionary maps a channel guid to the site node that
        /// holds it.
        /// </summary>
        protected AssignmentSiteViewModel assignmentSiteViewModel;
        /// <summary>
        /// The target tree of user groups; its dictionaries and linearDevices are kept in step by
        /// OnUpdateUnitList.
        /// </summary>
        protected AssignmentUserGroupViewModel assignmentUserGroupViewModel;

        //DataCenter instance
        private DataCenter m_DataCenter = DataCenter.GetInstance();

        //렌즈 카메라별 할당 정보 목록
        private List<PanoramaAssignInfo> panoramaCameras;

        /// <summary>
        /// Plain backing field; setting it raises no property change.
        /// </summary>
        private bool showFederationInfo = false;

        #endregion

        #region Public Properties

        public AssignmentSiteViewModel AssignmentSiteViewModel
        {
            get { return assignmentSiteViewModel; }
            set
            {
                assignmentSiteViewModel = value;
                RaisePropertyChanged("AssignmentSiteViewModel");
            }
        }

        public AssignmentUserGroupViewModel AssignmentUserGroupViewModel
        {
            get { return assignmentUserGroupViewModel; }
            set
            {
                assignmentUserGroupViewModel = value;
                RaisePropertyChanged("AssignmentUserGroupViewModel");
            }
        }


        /// <summary>
        /// Its setter raises no change notification, unlike the two tree properties above.
        /// </summary>
        public bool ShowfederationInfo
        {
            get { return showFederationInfo; }
            set { showFederationInfo = value; }
        }

        public List<PanoramaAssignInfo> PanoramaCameras
        {
            get { return panoramaCameras; }
            set { panoramaCameras = value; }
        }

        #endregion


        /// <summary>
        /// Resolves its services from the App container and builds both trees, but registers no
        /// message handlers; StartService does that.
        /// </summary>
        private SiteToUserGroupViewModel()
        {
            this.configMan = App.GetContainer().Resolve<IConfigurationMan>();
            this.messenger = App.GetContainer().Resolve<IMessengerService>();
            this.dialog = App.GetContainer().Resolve<IDialogService>();

            assignmentSiteViewModel = new AssignmentSiteViewModel(true);
            assignmentUserGroupViewModel = new AssignmentUserGroupViewModel(this.messenger, true, true, false, false);
            mainThreadDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            // Gives both trees a back-reference to this view model.
            assignmentSiteViewModel.baseViewModel = this;
            assignmentUserGroupViewModel.baseViewModel = this;
        }

        private static SiteToUserGroupViewModel instance = null;
        /// <summary>
        /// Created by the private constructor on the first read; every later read returns that same
        /// object.
        /// </summary>
        public static SiteToUserGroupViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SiteToUserGroupViewModel();
                }
                return instance;
            }
        }


        #region Utility Methods



        /// <summary>
        /// Passes the answer straight through from the shared DataCenter.
        /// </summary>
        public bool IsFederationConfigured()
        {
            return m_DataCenter.IsFederated();
        }

        #endregion



        /// <summary>
        /// Handlers are registered before the table request is sent, so the reply can reach
        /// OnGetUnitList.
        /// </summary>
        public override void StartService()
        {
            this.messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            this.messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            this.messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);

            // Only this start path listens for panorama replies; the public constructor does not
            // register this handler.
            this.messenger.Messenger.Register<Message>("GetPanoramaAssignInfo", this.OnGetPanoramaAssignInfo);

            
            // Reset on each start, so replies from an earlier session are dropped.
            this.panoramaCameras = new List<PanoramaAssignInfo>();

            //사이트 채널 테이블 요청, 응답은 OnGetUnitList로 전달됨
            this.configMan.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.GET_SITECHANNEL_TABLE, new List<BaseObj>());

        }

        

        /// <summary>
        /// DeRegister(this) removes every handler this instance registered, including ones from the
        /// constructor.
        /// </summary>
        public override void StopService()
        {
            this.messenger.Messenger.DeRegister(this);
            // Closes any open find window and disposes its view model, so nothing outlives the
            // stopped service.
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
        /// Always false: assignment changes are sent to configMan as soon as a command runs, so
        /// nothing is left unsaved.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }


        #region CTOR

        /// <summary>
        /// Registers only the unit-list handlers and requests the site channel table at once, so
        /// OnGetUnitList may run before the caller does anything else.
        /// </summary>
        public SiteToUserGroupViewModel(IConfigurationMan configMan, IMessengerService messenger, IDialogService dialog)
        {
            this.configMan = configMan;
            this.messenger = messenger;
            this.dialog = dialog;

            this.mainThreadDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            this.assignmentSiteViewModel = new AssignmentSiteViewModel(true);

            this.assignmentUserGroupViewModel = new AssignmentUserGroupViewModel(messenger, true, true, false, false);         
            this.panoramaCameras = new List<PanoramaAssignInfo>();


            assignmentSiteViewModel.baseViewModel = this;
            assignmentUserGroupViewModel.baseViewModel = this;

            this.messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            this.messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            this.configMan.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.GET_SITECHANNEL_TABLE, new List<BaseObj>());
        }

        #endregion

        #region Member Method

        /// <summary>
        /// 유닛 목록을 받아 트리를 구성하고 렌즈 카메라들의 할당 정보를 요청한다
        /// </summary>
        protected void OnGetUnitList(Message message)
        {
            //카메라 렌즈특성 확인하기 위한 리스트
            List<Type> findTypes = new List<Type>();
            // Camera is the only type searched for; the predicate keeps just panorama lens
            // cameras, and these are the items the loop below requests info for.
            findTypes.Add(typeof(Camera));
            ObservableCollection<EnhancedTreeViewItem> cameraModels = CMCommUtil.SortUnitListAsUnitModels((IEnumerable<BaseObj>)message.Payload, new EnhancedTreeViewItem(), findTypes, x => x.UnitType == typeof(Camera) && ((Camera)x.Unit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_PANORAMA_LENS_DEVICE);

            // Both trees receive the same payload, so their nodes describe the same units.
            this.assignmentSiteViewModel.ShowfederationInfo = true;
            this.assignmentUserGroupViewModel.ShowfederationInfo = true;
            assignmentSiteViewModel.SetUnits(message.Payload as IEnumerable<BaseObj>);
            assignmentUserGroupViewModel.SetUnits(message.Payload as IEnumerable<BaseObj>);
           
            //렌즈 카메라들의 할당 정보 요청
            foreach (UnitModel cameraModel in cameraModels)
            {
                // Only Uuid is set; one request is sent per lens camera, and each reply arrives
                // separately in OnGetPanoramaAssignInfo.
                PanoramaAssignInfo assignInfo = new PanoramaAssignInfo();
                assignInfo.Uuid = cameraModel.UID;
                this.configMan.RequestCall(REQ_TYPE.REQ_GET_PANORAMA_ASSIGN_INFO, SUB_REQ_TYPE.GET, new List<BaseObj>() { assignInfo });
                
            }

            // After the first list is handled, later GetUnitList messages are ignored; changes
            // then come only through UpdateUnitList.
            this.messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }

        /// <summary>
        /// 렌즈 카메라 할당 정보 응답을 받아 목록에 추가한다
        /// </summary>        
        protected void OnGetPanoramaAssignInfo(Message message)
        {           
            // Only the first element of m_lstData is read; an empty list or another type ends the
            // handler with no change.
            RequestObj requestObj = (RequestObj)message.Payload;
            if (requestObj.m_lstData.Count == 0 || requestObj.m_lstData[0].GetType() != typeof(PanoramaAssignInfo))
                return;

            PanoramaAssignInfo panoramaAssignInfo = (PanoramaAssignInfo)requestObj.m_lstData[0];
            // Appended without a duplicate check, so two replies for the same camera give two
            // entries.
            this.PanoramaCameras.Add(panoramaAssignInfo);

        }      

        //채널 갱신(추가 삭제) 메시지가 있으면 이 메서드 실행됨, 해당 UserGroup만 갱신함
        private void OnUpdateUnitList(Message message)
        {
            // Keeps only unit types the trees show; Camera is matched with "is", so subclasses
            // pass, while the other types must match exactly.
            IEnumerable<BaseObj> modifiedChannels = (message.Payload as IEnumerable<BaseObj>)
                    .Where(e => e.GetType() == typeof(UserGroup)
                        || e.GetType() == typeof(Site)
                        || e.GetType() == typeof(Recorder)
                        || e is Camera
                        || e.GetType() == typeof(Sensor)
                        || e.GetType() == typeof(Relay)
                        || e.GetType() == typeof(Epos)
                        || e.GetType() == typeof(Layout)
                        ).Select(e=>e);            

            // Both trees apply the same filtered changes before the assignment records are
            // processed.
            AssignmentSiteViewModel.UpdateUnitList(modifiedChannels);
            AssignmentUserGroupViewModel.UpdateUnitList(modifiedChannels);

            //유저그룹 할당 변경 정보인 SiteTableInfo
            modifiedChannels = (message.Payload as IEnumerable<BaseObj>).Where(e => e.GetType() == typeof(SiteTableInfo)).Select(e => e).ToList();

            // Each SiteTableInfo names one user group by Uuid, an operation, and the channels it
            // covers.
            foreach (SiteTableInfo updatedUnit in modifiedChannels)
            {
                // Declared inside the loop, so each delegate keeps the updatedUnit of its own
                // iteration even though it runs later.
                Action DisplayUpdateSiteAssignInfo = null;
                Action DisplayUpdateUserGroupAssignInfo = null;

                if (updatedUnit.Operation == SiteTableInfo.OPERATION.ADD)
                {
                    if (DisplayUpdateSiteAssignInfo == null)
                        DisplayUpdateSiteAssignInfo = delegate
                        {
                            foreach (SiteTableInfo.ChannelAssignInfo channelNode in updatedUnit.ChannelNodeList)
                            {
                                // Finds the site that owns the channel in the site tree; a guid
                                // missing from the dictionary makes the indexer throw.
                                UnitModel assignedSite = AssignmentSiteViewModel.cameraSiteDictionary[channelNode.ChannelNodeGuid];
                                // Gives the chain from the top of the site tree down to the owning
                                // site, which is mirrored under the user group below.
                                List<UnitModel> ancestors = FindAncestors(assignedSite);
                                // The walk starts at the user-group node named by
                                // updatedUnit.Uuid; "site" is replaced by each mirrored level as
                                // the loop goes down.
                                UnitModel site = CMCommUtil.FindUnitModelByUID(AssignmentUserGroupViewModel.RootUnits, updatedUnit.Uuid);

                                // For each ancestor, a copy with the same UID is looked for under
                                // the current node and created if it is missing, so repeated
                                // assignments reuse existing branches.
                                for (int i = 0; i < ancestors.Count; i++)
                                {
                                    UnitModel ancestor = ancestors[i];
                                    UnitModel child = (UnitModel)site.Children.ToList().Find(c => ((UnitModel)c).UID == ancestor.UID);
                                    if (child == null)
                                    {
                                        child = new UnitModel(ancestor.Unit);
                                        child.Parent = site;
                                        site.AddChild(child);
                                        //개체추가되면 다시 정렬(연동 사이트, 사이트, 레코더는 생성 시간 순, 그 뒤에 레이아웃은 이름 순)
                                        site.Children = new ObservableCollection<EnhancedTreeViewItem>(site.Children.Where(a => ((UnitModel)a).Unit is FederationSiteInfo).Concat(site.Children.Where(a => ((UnitModel)a).Unit is Site).OrderBy(b => ((UnitModel)b).Name)).Concat(site.Children.Where(c => ((UnitModel)c).Unit is Recorder)).OrderBy(d => ((UnitModel)d).CreateTime).Concat(site.Children.Where(a => ((UnitModel)a).Unit is Layout).OrderBy(b => ((UnitModel)b).Name)));

                                        // Records each new site copy against the user-group-side
                                        // node it was added under; one site can appear under
                                        // several user groups.
                                        if (!AssignmentUserGroupViewModel.SiteUserGroupDictionary.ContainsKey(child.UID))
                                        {
                                            AssignmentUserGroupViewModel.SiteUserGroupDictionary[child.UID] = new List<UnitModel>();
                                        }
                                        AssignmentUserGroupViewModel.SiteUserGroupDictionary[child.UID].Add(site);
                                    }
                                    
                                    // The last ancestor is the owning site itself; only there are
                                    // the device and channel nodes added.
                                    if (i == ancestors.Count - 1)
                                    {
                                        // In the site tree, the device is the child of the owning
                                        // site whose own children include the channel.
                                        UnitModel deviceOnSiteTree = (UnitModel)assignedSite.Children.ToList().Find(c => c.Children.ToList().Exists(n => ((UnitModel)n).UID == channelNode.ChannelNodeGuid));

                                        if (deviceOnSiteTree == null)
                                        {
                                            // Without a device in the site tree the channel cannot
                                            // be placed, so it is logged and skipped.
                                            LogManager.OutputDebugString(1, this, string.Format("[OnUpdateUnitList-ADD] ['deviceOnSiteTree' is null from finding channelNode.ChannelNodeGuid [{0}]  ] : TIME({1})", channelNode.ChannelNodeGuid, DateTime.Now), SUB_LOG_TYPE.LOG_ON_CONFIGURATIONMANAGER);
                                            continue;
                                        }
                                        // The new node wraps the same unit as the site-tree
                                        // channel, but it is a separate model with its own parent.
                                        UnitModel newChild = new UnitModel(((UnitModel)deviceOnSiteTree.Children.ToList().Find(c => ((UnitModel)c).UID == channelNode.ChannelNodeGuid)).Unit);

                                        //레코더 갱신
                                        UnitModel device = (UnitModel)child.Children.ToList().Find(d => ((UnitModel)d).UID == newChild.ParentUuid);

                                        // If the device is not yet under the site copy, it is
                                        // built from DeviceDictionary, and its OrderingNumber
                                        // comes from the site's m_lstOrdering entry when there is
                                        // one.
                                        if (device == null)
                                        {
                                            device = new UnitModel(AssignmentUserGroupViewModel.DeviceDictionary[newChild.ParentUuid].Unit);
                                            device.Parent = child;
                                            if (((Site)ancestor.Unit).m_lstOrdering.Exists(x => x.m_nDeviceID == device.UID))
                                            {
                                                device.OrderingNumber = (int)((Site)ancestor.Unit).m_lstOrdering.FirstOrDefault(x => x.m_nDeviceID == device.UID).m_nOrderingNumber;
                                            }

                                            // Inserts before the first sibling with a larger
                                            // OrderingNumber: siblings 1,3,5 and a new 4 give
                                            // index 2 and 1,3,4,5; when none is larger, it is
                                            // appended.
                                            int index = child.Children.ToList().FindIndex(c => ((UnitModel)c).OrderingNumber > device.OrderingNumber);
                                            if (index >= 0)
                                                child.InsertChild(index, device);
                                            else
                                                child.AddChild(device);
                                        }

                                        newChild.Parent = device;

                                        // Channels under a device are kept in CreateTime order in
                                        // the same way, using the first later sibling as the
                                        // insert point.
                                        int j = device.Children.ToList().FindIndex(c => ((UnitModel)c).CreateTime > newChild.CreateTime);
                                        if (j >= 0)
                                            device.InsertChild(j, newChild);
                                        else
                                            device.AddChild(newChild);

                                        // Maps the channel UID to every site copy that holds it;
                                        // CheckAlreadyAssignedCamOrNot and the DELETE path depend
                                        // on this list.
                                        if (!AssignmentUserGroupViewModel.CameraSiteDictionary.ContainsKey(newChild.UID))
                                        {
                                            AssignmentUserGroupViewModel.CameraSiteDictionary[newChild.UID] = new List<UnitModel>();
                                        }
                                        AssignmentUserGroupViewModel.CameraSiteDictionary[newChild.UID].Add(child);

                                    }
                                    else
                                    {
                                        // Steps down one level, so the next ancestor is looked for
                                        // under this copy.
                                        site = child;
                                    }
                                }
                            }
                            // The flat list is rebuilt from RootUnits after the tree changes, so
                            // it matches the new nodes.
                            AssignmentUserGroupViewModel.linearDevices.Clear();
                            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(AssignmentUserGroupViewModel.RootUnits, ref AssignmentUserGroupViewModel.linearDevices);

                        };

                    // BeginInvoke only queues the delegate, so this handler returns before the
                    // tree is changed.
                    mainThreadDispatcher.BeginInvoke(DisplayUpdateSiteAssignInfo);
                }
                else if (updatedUnit.Operation == SiteTableInfo.OPERATION.DELETE)
                {
                    if (DisplayUpdateUserGroupAssignInfo == null)
                        DisplayUpdateUserGroupAssignInfo = delegate
                        {
                            // The user-group node whose assignment is being removed.
                            UnitModel site = CMCommUtil.FindUnitModelByUID(AssignmentUserGroupViewModel.RootUnits, updatedUnit.Uuid);

                            List<EnhancedTreeViewItem> childs = new List<EnhancedTreeViewItem>();
                            UnitModel branch = null;

                            foreach (SiteTableInfo.ChannelAssignInfo channelNode in updatedUnit.ChannelNodeList)
                            {

                                // Channels not found, or lacking two levels above them, are
                                // skipped.
                                UnitModel currentChannel = CMCommUtil.FindUnitModelByUID(site.Children, channelNode.ChannelNodeGuid);

                                if (currentChannel == null || currentChannel.Parent == null || currentChannel.Parent.Parent == null)
                                    continue;

                                // Under the ADD layout of site copy, then device, then channel,
                                // the grandparent is the site copy, which is what
                                // CameraSiteDictionary lists for the channel.
                                UnitModel device = (UnitModel)currentChannel.Parent.Parent;

                                // The same device UID can appear under several site copies, so
                                // every match is gathered and the one that holds this channel is
                                // kept.
                                childs = CMCommUtil.FindAllUnitModelsByUID(site.Children, ((UnitModel)currentChannel.Parent).UID).ToList();

                                branch = (UnitModel)childs.FirstOrDefault(x => ((UnitModel)x).Children.ToList().Exists(y => ((UnitModel)y).UID == currentChannel.UID));

                                
                                UnitModel unitModel = (UnitModel)branch.Children.ToList().Find(u => ((UnitModel)u).UID == channelNode.ChannelNodeGuid);

                                if (unitModel != null)
                                {
                                    // The site copy is taken off the channel's list, and the entry
                                    // is dropped once no copy is left.
                                    if (AssignmentUserGroupViewModel.CameraSiteDictionary.ContainsKey(unitModel.UID))
                                    {
                                        AssignmentUserGroupViewModel.CameraSiteDictionary[unitModel.UID].Remove(device);

                                        if (AssignmentUserGroupViewModel.CameraSiteDictionary[unitModel.UID].Count == 0)
                                            AssignmentUserGroupViewModel.CameraSiteDictionary.Remove(unitModel.UID);
                                    }

                                    // A device left with no channels is removed from its site
                                    // copy.
                                    branch.DeleteChild(unitModel);

                                    if (branch.Children.Count == 0)
                                        device.DeleteChild(branch);
                                }
                            }

                            // Prunes site branches emptied by the removals; the returned value is
                            // ignored, so the user-group node itself stays.
                            RemoveSitesWhichHaveNoChild(site);
                            AssignmentUserGroupViewModel.linearDevices.Clear();
                            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(AssignmentUserGroupViewModel.RootUnits, ref AssignmentUserGroupViewModel.linearDevices);
                        };

                    // Queued like the ADD delegate; the tree changes after this handler returns.
                    mainThreadDispatcher.BeginInvoke(DisplayUpdateUserGroupAssignInfo);
                }
            }
        }

        #endregion



        #region RelayCommand Methods

        /// <summary>
        /// The checks run in order and stop at the first failure: one user group, a user group
        /// selected, at least one source unit, and only allowed unit types.
        /// </summary>
        private void AssignExecute()
        {
            Language language = Language.GetInstance();
            UnitModel selectedUserGroup = AssignmentUserGroupViewModel.SelectedUnit;

            //유저그룹 하나만 선택
            if (AssignmentUserGroupViewModel.SelectedUnits.Count > 1)
            {
                OneBtnMessageViewModel messageView = new OneBtnMessageViewModel();
                messageView.Message = language.GetText("IDS_CMS_SELECT_ONE_USERGROUP_TO_ASSIGN_CAM");
                messageView.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, messageView);
            }
            else if (selectedUserGroup == null || selectedUserGroup.UnitType != typeof(UserGroup))
            {
                OneBtnMessageViewModel messageView = new OneBtnMessageViewModel();
                messageView.Message = language.GetText("IDS_CMS_SELECT_USERGROUP_TO_ASSIGN_CAM");
                messageView.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, messageView);
            }
            else if (this.AssignmentSiteViewModel.SelectedUnits.Count == 0)
            {
                OneBtnMessageViewModel messageView = new OneBtnMessageViewModel();
                messageView.Message = language.GetText("IDS_CMS_SELECT_UNIT_TO_ASSIGN_IN_USERGROUP");
                messageView.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, messageView);
            }
            else if (AssignmentSiteViewModel.SelectedUnits.ToList().Exists(u => u.UnitType != typeof(Site) && u.UnitType != typeof(Recorder) && u.UnitType != typeof(Camera) && u.UnitType != typeof(Sensor) && u.UnitType != typeof(Relay) && u.UnitType != typeof(Epos)))
            {
                OneBtnMessageViewModel messageView = new OneBtnMessageViewModel();
                messageView.Message = language.GetText("IDS_CMS_CAN_ASSIGN_UNIT_IN_USERGROUP");
                messageView.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, messageView);
            }
            else
            {
                // Sites get key 1 and everything else 2; OrderBy is stable, so the original order
                // holds within each group.
                List<UnitModel> selectedChannels = AssignmentSiteViewModel.SelectedUnits.OrderBy(e => e.UnitType == typeof(Site) ? 1 : 2).ToList();

                // One request describes every channel to add to the selected user group.
                SiteTableInfo updateSiteTable = new SiteTableInfo();
                updateSiteTable.Uuid = this.AssignmentUserGroupViewModel.SelectedUnit.UID;
                updateSiteTable.Operation = SiteTableInfo.OPERATION.ADD;

                foreach (UnitModel channel in selectedChannels)
                {
                    if (channel.UnitType == typeof(Site))
                    {
                        // The default site's table holds the whole site hierarchy, so any selected
                        // site's node can be found in it.
                        SiteTable siteTable = m_DataCenter.GetSiteTable(DEF_VALUE.DEFAULT_SITE_UID);

                        SiteTable.ChannelNode siteNode = siteTable.GetNode(channel.UID);
                        List<SiteTable.ChannelNode> cameraNodes = null;

                        // For a top site, only children of its own system are gathered; otherwise
                        // every descendant is gathered. Site nodes are removed either way, leaving
                        // only channels.
                        if (((Site)channel.Unit).IsTopSite)
                        {
                            cameraNodes = GetAllOnlyLocalChildrenFromASite(siteNode, ((Site)channel.Unit).SystemGuid).Where(x => x.m_nChannelType != CHANNEL_TYPE.SITE).ToList();
                        }
                        else
                        {
                            cameraNodes = CMCommUtil.GetAllChildrenFromASite(siteNode).Where(x => x.m_nChannelType != CHANNEL_TYPE.SITE).ToList();
                        }
                        for (int i = 0; i < cameraNodes.Count; i++)
                        {
                            // Channels already under the selected user group are left out, so
                            // re-assigning them sends nothing for them.
                            if (!CheckAlreadyAssignedCamOrNot(cameraNodes[i].m_Uuid))
                            {
                                SiteTableInfo.ChannelAssignInfo channelNode = new SiteTableInfo.ChannelAssignInfo();
                                channelNode.ChannelNodeGuid = cameraNodes[i].m_Uuid;
                                // Camera, sensor, relay and UCE keep their type; every other
                                // channel type is sent as NONE.
                                channelNode.ChannelType = cameraNodes[i].m_nChannelType == CHANNEL_TYPE.CAMERA ? CHANNEL_TYPE.CAMERA : cameraNodes[i].m_nChannelType == CHANNEL_TYPE.SENSOR ? CHANNEL_TYPE.SENSOR : cameraNodes[i].m_nChannelType == CHANNEL_TYPE.RELAY ? CHANNEL_TYPE.RELAY : cameraNodes[i].m_nChannelType == CHANNEL_TYPE.UCE ? CHANNEL_TYPE.UCE : cameraNodes[i].m_nChannelType == CHANNEL_TYPE.NONE ? CHANNEL_TYPE.NONE : CHANNEL_TYPE.NONE;

                                updateSiteTable.ChannelNodeList.Add(channelNode);
                            }
                        }

                    }
                    else if (channel.UnitType == typeof(Recorder))
                    {
                        // A recorder stands for its direct children only.
                        foreach (UnitModel childChannel in channel.Children)
                        {
                            if (!CheckAlreadyAssignedCamOrNot(childChannel.UID))
                            {
                                SiteTableInfo.ChannelAssignInfo channelNode = new SiteTableInfo.ChannelAssignInfo();
                                channelNode.ChannelNodeGuid = childChannel.UID;
                                // Epos units are sent with the UCE channel type.
                                channelNode.ChannelType = childChannel.UnitType == typeof(Camera) ? CHANNEL_TYPE.CAMERA : childChannel.UnitType == typeof(Sensor) ? CHANNEL_TYPE.SENSOR : childChannel.UnitType == typeof(Relay) ? CHANNEL_TYPE.RELAY : childChannel.UnitType == typeof(Epos) ? CHANNEL_TYPE.UCE : CHANNEL_TYPE.NONE;

                                updateSiteTable.ChannelNodeList.Add(channelNode);
                            }
                        }
                    }
                    else if (channel.UnitType == typeof(Camera) || channel.UnitType == typeof(Sensor) || channel.UnitType == typeof(Relay) || channel.UnitType == typeof(Epos))
                    {
                        if (!CheckAlreadyAssignedCamOrNot(channel.UID))
                        {
                            SiteTableInfo.ChannelAssignInfo channelNode = new SiteTableInfo.ChannelAssignInfo();
                            channelNode.ChannelNodeGuid = channel.UID;
                            channelNode.ChannelType = channel.UnitType == typeof(Camera) ? CHANNEL_TYPE.CAMERA : channel.UnitType == typeof(Sensor) ? CHANNEL_TYPE.SENSOR : channel.UnitType == typeof(Relay) ? CHANNEL_TYPE.RELAY : channel.UnitType == typeof(Epos) ? CHANNEL_TYPE.UCE : CHANNEL_TYPE.NONE;

                            updateSiteTable.ChannelNodeList.Add(channelNode);
                        }
                    }
                }

                // If every selected channel is already assigned, no request is sent.
                if (updateSiteTable.ChannelNodeList.Count != 0)
                    this.configMan.RequestCall(REQ_TYPE.SET, SUB_REQ_TYPE.ADD_CHANNEL_TO_SITE, new List<BaseObj>() { updateSiteTable });
            }
        }

        /// <summary>
        /// The checks need a non-empty selection with no user group or layout nodes; every selected
        /// unit must belong to a single user group.
        /// </summary>
        private void DeassignExecute()
        {
            List<UnitModel> selectedChannels = this.AssignmentUserGroupViewModel.SelectedUnits.ToList();

            if (selectedChannels.Count == 0)
            {
                OneBtnMessageViewModel messageView = new OneBtnMessageViewModel();
                messageView.Message = Language.GetInstance().GetText("IDS_CMS_SELECT_SITE_DEV_CAM_SENSOR_ALARMOUT_TO_CANCEL_ASSIGN");
                messageView.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, messageView);
            }
            else if (selectedChannels.Exists(u => u.UnitType == typeof(UserGroup) || u.UnitType == typeof(Layout)))
            {
                OneBtnMessageViewModel messageView = new OneBtnMessageViewModel();
                messageView.Message = Language.GetInstance().GetText("IDS_CMS_CANNOT_USERGROUP_LAYOUT_TO_CANCEL_ASSIGN");
                messageView.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, messageView);
            }
            else
            {
                // Sites first, as in AssignExecute.
                List<UnitModel> sortedSelectedUnits = selectedChannels.OrderBy(e => e.UnitType == typeof(Site) ? 1 : 2).ToList();

                UnitModel updateUnitModel = null;
                foreach (UnitModel sortedUnit in sortedSelectedUnits)
                {
                    UnitModel localUnitModel = sortedUnit;
                    // Walks up to the enclosing user group; a unit without one ends as null and is
                    // not counted in the one-group check.
                    while (localUnitModel.UnitType != typeof(UserGroup))
                    {
                        localUnitModel = (UnitModel)localUnitModel.Parent;
                        if (localUnitModel == null)
                            break;
                    }

                    //할당해제하려는 자원이 서로 다른 유저 그룹에 속하면 경고메시지 출력
                    if (localUnitModel != null)
                    {
                        // The first user group found becomes the target; any other UID stops the
                        // command with a warning.
                        if (updateUnitModel == null)
                            updateUnitModel = localUnitModel;
                        else if (updateUnitModel.UID != localUnitModel.UID)
                        {
                            OneBtnMessageViewModel messageView = new OneBtnMessageViewModel();
                            messageView.Message = Language.GetInstance().GetText("IDS_CMS_CAN_CANCEL_ASSIGN_IN_ONE_USERGROUP");
                            messageView.MessageType = IMAGE_TYPE.WARNING_ICON;
                            this.dialog.ShowDialog(this, messageView);
                            return;
                        }
                    }
                }

                // The DELETE request names the user group found above.
                SiteTableInfo updateSiteTable = new SiteTableInfo();
                updateSiteTable.Uuid = updateUnitModel.UID;
                updateSiteTable.Operation = SiteTableInfo.OPERATION.DELETE;


                //할당 해제할 채널들을 SiteTableInfo에 담음
                foreach (UnitModel channel in sortedSelectedUnits)
                {
                    if (channel.UnitType == typeof(Site))
                    {
                        // Uses the user group's own site table, not the default one, so only nodes
                        // assigned to it are found.
                        SiteTable siteTable = m_DataCenter.GetSiteTable(updateUnitModel.UID);

                        SiteTable.ChannelNode channelNode = siteTable.GetNode(channel.UID);
                        List<SiteTable.ChannelNode> cameraNodes = new List<SiteTable.ChannelNode>();

                        if (((Site)channel.Unit).IsTopSite)
                        {
                            cameraNodes = GetAllOnlyLocalChildrenFromASite(channelNode, ((Site)channel.Unit).SystemGuid).Where(x => x.m_nChannelType != CHANNEL_TYPE.SITE).ToList();
                        }
                        else
                        {
                            cameraNodes = CMCommUtil.GetAllChildrenFromASite(channelNode).Where(x => x.m_nChannelType != CHANNEL_TYPE.SITE).ToList();
                        }
                        cameraNodes = cameraNodes.Where(x => x.m_nChannelType != CHANNEL_TYPE.SITE).ToList();

                        foreach (SiteTable.ChannelNode channelN in cameraNodes)
                        {
                            SiteTableInfo.ChannelAssignInfo childChannelNode = new SiteTableInfo.ChannelAssignInfo();
                            childChannelNode.ChannelNodeGuid = channelN.m_Uuid;
                            childChannelNode.ChannelType = channelN.m_nChannelType == CHANNEL_TYPE.CAMERA ? CHANNEL_TYPE.CAMERA : channelN.m_nChannelType == CHANNEL_TYPE.SENSOR ? CHANNEL_TYPE.SENSOR : channelN.m_nChannelType == CHANNEL_TYPE.RELAY ? CHANNEL_TYPE.RELAY : channelN.m_nChannelType == CHANNEL_TYPE.UCE ? CHANNEL_TYPE.UCE : channelN.m_nChannelType == CHANNEL_TYPE.NONE ? CHANNEL_TYPE.NONE : CHANNEL_TYPE.NONE;

                            updateSiteTable.ChannelNodeList.Add(childChannelNode);
                        }
                    }
                    else if (channel.UnitType == typeof(Recorder))
                    {
                        // As in AssignExecute, a recorder stands for its direct children.
                        foreach (UnitModel childChannel in channel.Children)
                        {
                            SiteTableInfo.ChannelAssignInfo childChannelNode = new SiteTableInfo.ChannelAssignInfo();
                            childChannelNode.ChannelNodeGuid = childChannel.UID;
                            childChannelNode.ChannelType = childChannel.UnitType == typeof(Camera) ? CHANNEL_TYPE.CAMERA : childChannel.UnitType == typeof(Sensor) ? CHANNEL_TYPE.SENSOR : childChannel.UnitType == typeof(Relay) ? CHANNEL_TYPE.RELAY : childChannel.UnitType == typeof(Epos) ? CHANNEL_TYPE.UCE : CHANNEL_TYPE.NONE;

                            updateSiteTable.ChannelNodeList.Add(childChannelNode);
                        }
                    }
                    else if (channel.UnitType == typeof(Camera) || channel.UnitType == typeof(Sensor) || channel.UnitType == typeof(Relay) || channel.UnitType == typeof(Epos))
                    {
                        SiteTableInfo.ChannelAssignInfo childChannelNode = new SiteTableInfo.ChannelAssignInfo();
                        childChannelNode.ChannelNodeGuid = channel.UID;
                        childChannelNode.ChannelType = channel.UnitType == typeof(Camera) ? CHANNEL_TYPE.CAMERA : channel.UnitType == typeof(Sensor) ? CHANNEL_TYPE.SENSOR : channel.UnitType == typeof(Relay) ? CHANNEL_TYPE.RELAY : channel.UnitType == typeof(Epos) ? CHANNEL_TYPE.UCE : CHANNEL_TYPE.NONE;

                        updateSiteTable.ChannelNodeList.Add(childChannelNode);
                    }
                }

                // DELETE is sent with the same sub-request type as ADD; the Operation field set
                // above tells them apart.
                this.configMan.RequestCall(REQ_TYPE.SET, SUB_REQ_TYPE.ADD_CHANNEL_TO_SITE, new List<BaseObj>() { updateSiteTable });
            }
        }

        /// <summary>
        /// 다른 시스템에 속한 하위 사이트를 제외한 모든 하위 노드를 얻음 (사이트 노드가 앞에 옴)
        /// </summary>
        public List<SiteTable.ChannelNode> GetAllOnlyLocalChildrenFromASite(SiteTable.ChannelNode channelNode, Guid systemGuid)
        {
            List<SiteTable.ChannelNode> childNodes = new List<SiteTable.ChannelNode>();

            List<SiteTable.ChannelNode> currentNode = new List<SiteTable.ChannelNode>();
            List<SiteTable.ChannelNode> exceptionNode = new List<SiteTable.ChannelNode>();
            // ToList gives a separate list, so removing excluded nodes below leaves
            // channelNode.m_lstChild unchanged.
            currentNode = channelNode.m_lstChild.ToList().Copy();

            foreach (SiteTable.ChannelNode _node in currentNode)
            {
                BaseUnit node = m_DataCenter.GetChannel(_node.m_Uuid);
                if (!(node is Site))
                    continue;

                if (((Site)node).SystemGuid != systemGuid)
                    exceptionNode.Add(_node);
            }

            foreach (SiteTable.ChannelNode exceptionNodeData in exceptionNode)
            {
                currentNode.Remove(exceptionNodeData);
            }

            // Each pass adds one level and then gathers the next level's children; the loop ends
            // when a level has no nodes.
            while (currentNode.Count != 0)
            {
                childNodes.AddRange(currentNode);

                List<SiteTable.ChannelNode> tempNode = new List<SiteTable.ChannelNode>();

                for (int i = 0; i < currentNode.Count(); i++)
                {
                    tempNode.AddRange(currentNode[i].m_lstChild);
                }
                currentNode = new List<SiteTable.ChannelNode>();
                currentNode.AddRange(tempNode);
            }
            // Sites move to the front; because OrderBy is stable, each group keeps its
            // breadth-first order. For example, a level of camera C1 and site S with child camera
            // C2 gives S, C1, C2.
            return childNodes.OrderBy(x => x.m_nChannelType == CHANNEL_TYPE.SITE ? 1 : 2).ToList();
        }

        /// <summary>
        /// Post-order: children are pruned first, then this node is returned to its parent for
        /// removal if it has no children and is not a channel. Layouts return null at once, so they
        /// and their subtrees are never pruned.
        /// </summary>
        private UnitModel RemoveSitesWhichHaveNoChild(UnitModel root)
        {
            if (root.UnitType == typeof(Layout))
                return null;

            List<UnitModel> removedChilds = new List<UnitModel>();
            UnitModel removed;
            if (root.Children.Count > 0)
            {
                // Removals are collected and applied after the loop, since deleting from Children
                // while enumerating it would change the collection mid-loop.
                foreach (UnitModel child in root.Children)
                {
                    removed = RemoveSitesWhichHaveNoChild(child);
                    if (removed != null)
                        removedChilds.Add(removed);
                }
            }

            // For example, site A holding only an empty device D: D is returned and deleted, A is
            // left empty and is returned to its own parent.
            for (int i = 0; i < removedChilds.Count; i++)
            {
                removed = removedChilds[i];
                root.DeleteChild(removed);
            }

            // Channel types are kept even without children; any other empty node is handed up for
            // deletion.
            if (root.Children.Count == 0)
            {
                if (root.UnitType != typeof(Camera) && root.UnitType != typeof(Sensor) && root.UnitType != typeof(Relay) && root.UnitType != typeof(Epos))
                {
                    return root;
                }
            }
            return null;
        }

        /// <summary>
        /// 최상위부터 주어진 유닛까지의 조상 UnitModel 목록을 반환함
        /// </summary>
        private List<UnitModel> FindAncestors(UnitModel unit)
        {
            // Recursion climbs to the top and the list is built on the way back, so it runs
            // top-down. At the default site the climb stops and that site's parent is added
            // instead: root R, default site S0, S1, S2 gives R, S0, S1, S2.
            List<UnitModel> ancestors = new List<UnitModel>();
                                    
            if (unit.Parent != null && unit.UID != DEF_VALUE.DEFAULT_SITE_UID)
            {
                ancestors.AddRange(FindAncestors((UnitModel)unit.Parent));
            }

            if (unit.UID == DEF_VALUE.DEFAULT_SITE_UID)
                ancestors.Add((UnitModel)unit.Parent);

            ancestors.Add(unit);
        
            return ancestors;
        }
    

        /// <summary>
        /// Both trees rename their device and camera nodes when the device-name option changes.
        /// </summary>
        private void OnChangeUseDeviceNameOption(Message obj)
        {
            this.AssignmentUserGroupViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
            this.AssignmentSiteViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
        }


        /// <summary>
        /// 이미 카메라가 선택된 UserGroup에 할당되어 있는지 확인
        /// </summary>
        private bool CheckAlreadyAssignedCamOrNot(Guid camUid)
        {
            // True if any site copy that holds the channel lies under the selected user group.
            // SelectedUnit is read here, and AssignExecute has already checked that it is a user
            // group.
            bool isAlreadyAssigned = false;

            if (this.assignmentUserGroupViewModel.CameraSiteDictionary.ContainsKey(camUid))
            {
                foreach (UnitModel um in this.AssignmentUserGroupViewModel.CameraSiteDictionary[camUid])
                {
                    UnitModel currentModel = um;
                    // Search parent Usergroup.
                    while (currentModel.UnitType != typeof(UserGroup))
                    {
                        currentModel = (UnitModel)currentModel.Parent;
                        if (currentModel == null)
                            break;
                    }

                    if (currentModel != null && currentModel.UID == this.AssignmentUserGroupViewModel.SelectedUnit.UID)
                        isAlreadyAssigned = true;
                }
            }
            


            return isAlreadyAssigned;
        }

        #endregion

        #region RelayCommands

        /// <summary>
        /// A new RelayCommand is built on each read; both commands can always run and do their own
        /// checks.
        /// </summary>
        public ICommand AssignCommand
        {
            get { return new RelayCommand(AssignExecute); }
        }

        public ICommand DeassignCommand
        {
            get { return new RelayCommand(DeassignExecute); }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Opens the find window over the user-group tree; if a window is already open, it is
        /// closed and replaced with a fresh view model.
        /// </summary>
        public void FindUserGroupObjectExcute()
        {
            if (this.findDialog == null)
            {
                findViewModel = new FindObjectViewModel(this.assignmentUserGroupViewModel.RootUnits, this, dialog.GetViewFromViewModel(this), "UserGroup");
                findDialog = this.dialog.ShowWindow(this, findViewModel);
            }
            else
            {
                findDialog.Close();
                findDialog = null;

                if (findViewModel != null)
                {
                    findViewModel.Dispose();
                    findViewModel = null;
                    findViewModel = new FindObjectViewModel(this.assignmentUserGroupViewModel.RootUnits, this, dialog.GetViewFromViewModel(this), "UserGroup");
                }
                findDialog = this.dialog.ShowWindow(this, findViewModel);
            }

        }

        /// <summary>
        /// Same as the user-group search but over the site tree; it shares findDialog and
        /// findViewModel, so only one find window exists at a time.
        /// </summary>
        public void FindSiteObjectExcute()
        {
            if (this.findDialog == null)
            {
                findViewModel = new FindObjectViewModel(this.assignmentSiteViewModel.RootUnits, this, dialog.GetViewFromViewModel(this), "Site");
                findDialog = this.dialog.ShowWindow(this, findViewModel);
            }
            else
            {
                findDialog.Close();
                findDialog = null;

                if (findViewModel != null)
                {
                    findViewModel.Dispose();
                    findViewModel = null;
                    findViewModel = new FindObjectViewModel(this.assignmentSiteViewModel.RootUnits, this, dialog.GetViewFromViewModel(this), "Site");
                }
                findDialog = this.dialog.ShowWindow(this, findViewModel);
            }
        }
    
        #endregion
    }
}
