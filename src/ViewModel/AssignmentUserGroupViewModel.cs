/*
 * Builds and maintains a tree of user groups for an assignment screen, with sites, recorders,
 * devices and layouts nested under each group, and notifies a messenger whenever the selected node
 * changes. SetUnits picks one of two builders: one that inserts system nodes for federated sites,
 * and one that does not. The result becomes RootUnits, and SetUnits then flattens it into
 * linearDevices so that UpdateUnitList can rename nodes by UUID. Each builder walks its units in a
 * fixed type order and shares four lookup dictionaries between steps. The first step builds
 * placeholder nodes from the data center's site and layout tables, and later steps swap in the
 * real units. The three sort methods and the find method act on a tree that has already been
 * built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ConfigurationManager.Infrastructure;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Unity;


namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Holds the user-group tree shown for assignment, the lookup dictionaries built with it, and
    /// the sort and find commands bound by the view.
    /// </summary>
    public class AssignmentUserGroupViewModel : ObservableObject
    {
        #region Properties

        /// <summary>
        /// Receives AfterSelectedUnitFromAssignUserGroupTree on every assignment to SelectedUnit,
        /// including the automatic selection made by the RootUnits setter.
        /// </summary>
        readonly ConfigurationManager.Interface.IMessengerService messenger;
        /// <summary>
        /// Resolved from the application container in the constructor, not passed in by the caller.
        /// </summary>
        ConfigurationManager.Interface.IDialogService dialog;
        
        /// <summary>
        /// Read only while a tree is being built: when false, Layout units are skipped and no
        /// layout children are attached to user groups. Changing it has no effect on a tree that
        /// already exists until SetUnits runs again.
        /// </summary>
        public bool IsVisibleLayout { get; set; }
        /// <summary>
        /// When true, layouts whose m_nOwnerShip differs from the logged-in user group's Uuid get
        /// IsEnabled = false during the build. Layouts whose configuration cannot be found stay
        /// enabled.
        /// </summary>
        public bool IsDisableLayoutNoOwnerShip { get; set; }
        /// <summary>
        /// FindObjectExcute forwards to this object according to its exact runtime type, so it must
        /// be set before the find command runs.
        /// </summary>
        public ConfigViewModel baseViewModel;
        /// <summary>
        /// When true, the builders drop every user group except the one the logged-in user belongs
        /// to, so at most that group becomes a root.
        /// </summary>
        public bool RootItemIsUserGroup { get; set; }
        Window findDialog;
        public Window FindDialog
        {
            get
            {
                return findDialog;
            }
            set
            {
                findDialog = value;
            }
        }
        FindObjectViewModel findViewModel;
        ObservableCollection<EnhancedTreeViewItem> rootUnits;
        ConfigurationManager.Model.UnitModel selectedUnit;
        /// <summary>
        /// Starts as an empty collection, so bindings see a non-null list before anything is
        /// selected.
        /// </summary>
        ObservableCollection<ConfigurationManager.Model.UnitModel> selectedUnits = new ObservableCollection<ConfigurationManager.Model.UnitModel>();

        /// <summary>
        /// Maps a device UID to every site node that holds that device under one of its recorder
        /// nodes. It is filled in the Site step and read in the device step of each build, and
        /// cleared at the start of each build.
        /// </summary>
        protected Dictionary<System.Guid, List<ConfigurationManager.Model.UnitModel>> 
                cameraSiteDictionary = new Dictionary<Guid, List<Model.UnitModel>>();
        /// <summary>
        /// Maps a site UID to every user-group node whose site table contains that site. It is
        /// filled while user groups are processed and read when the real Site unit arrives later in
        /// the same build.
        /// </summary>
        protected Dictionary<System.Guid, List<ConfigurationManager.Model.UnitModel>>
                siteUserGroupDictionary = new Dictionary<Guid, List<Model.UnitModel>>();
        /// <summary>
        /// Maps a layout UID to every user-group node whose layout table lists it. It is filled
        /// while user groups are processed, read in the Layout step and by
        /// IsUserGroupContainsLayout, and is kept even when layouts are hidden.
        /// </summary>
        protected Dictionary<System.Guid, List<ConfigurationManager.Model.UnitModel>>
                layoutUserGroupDictionary = new Dictionary<Guid, List<Model.UnitModel>>();
        /// <summary>
        /// Maps a recorder UID to its model. Recorders are ordered first in each build, so this map
        /// is full before any device is wrapped under a recorder node.
        /// </summary>
        protected Dictionary<System.Guid, ConfigurationManager.Model.UnitModel>
                deviceDictionary = new Dictionary<Guid, Model.UnitModel>();

        /// <summary>
        /// Rebuilt by each SetUnits call from the finished tree and read by UpdateUnitList by unit
        /// UUID. It stays null until SetUnits has run once.
        /// </summary>
        public SortedList<Guid, List<ConfigurationManager.Model.UnitModel>>
                linearDevices;

        /// <summary>
        /// Shared data-center instance that supplies site tables, layout tables, channels, user
        /// configurations and device parent UUIDs to both builders.
        /// </summary>
        private CommonLib.Channels.DataCenter m_DataCenter = CommonLib.Channels.DataCenter.GetInstance();
        /// <summary>
        /// Chooses the federation-aware builder in SetUnits. Nothing else reads it.
        /// </summary>
        private bool showFederationInfo = false;

        /// <summary>
        /// 뷰모델을 초기화합니다.
        /// </summary>
        /// <param name="messenger">메신저</param>
        /// <param name="isMultiSelectTree"><b>true</b>면 다중 선택이 가능한 트리,
        /// <b>false</b>면 단일 선택이 가능한 트리.</param>
        public AssignmentUserGroupViewModel(
            ConfigurationManager.Interface.IMessengerService messenger,
            bool isMultiSelectTree = false,
            bool isVisibleLayout = true,
            bool isDisableLayoutNoOwnerShip = false,
            bool rootItemIsUserGroup = false)
        {
            // Assigned to the field rather than the property, so no change notification is raised
            // during construction.
            this.isMultiSelectTree = isMultiSelectTree;
            this.messenger = messenger;
            IsVisibleLayout = isVisibleLayout;
            IsDisableLayoutNoOwnerShip = isDisableLayoutNoOwnerShip;
            RootItemIsUserGroup = rootItemIsUserGroup;
            // Unity's Resolve throws if no IDialogService is registered, so construction depends
            // on the container having been set up first.
            dialog = App.GetContainer().Resolve<ConfigurationManager.Interface.IDialogService>();
        }
       
        public ObservableCollection<EnhancedTreeViewItem> RootUnits
        {
            get
            {
                return rootUnits;
            }
            set
            {
                rootUnits = value;

                // When nothing is selected yet, the first root becomes selected, which also sends
                // the messenger notification. With SelectedUnit null, a null collection would
                // throw here on Count.
                if (SelectedUnit == null && rootUnits.Count > 0)
                {
                    // Casts the root to UnitModel. The builders only put UnitModel instances into
                    // the roots.
                    SelectedUnit = (ConfigurationManager.Model.UnitModel)rootUnits[0];
                }

                // Raised after the auto-selection, so listeners see SelectedUnit change before
                // RootUnits.
                RaisePropertyChanged("RootUnits");
            }
        }
        public ConfigurationManager.Model.UnitModel SelectedUnit
        {
            get
            {
                return selectedUnit;
            }
            set
            {
                // Every assignment raises the change and notifies the messenger, even when the
                // value is the same as before or null.
                selectedUnit = value;
                RaisePropertyChanged("SelectedUnit");

                //-----------------------
                // 메시지 발송
                //-----------------------
                messenger.AfterSelectedUnitFromAssignUserGroupTree(selectedUnit);
            }
        }
        public ObservableCollection<ConfigurationManager.Model.UnitModel> SelectedUnits
        {
            get
            {
                return selectedUnits;
            }
            set
            {

                // Replaces the collection instance itself. Anything holding the old collection
                // does not see later changes.
                selectedUnits = value;
                RaisePropertyChanged("SelectedUnits");
            }
        }

        public Dictionary<Guid, List<Model.UnitModel>> CameraSiteDictionary
        {
            get
            {
                return cameraSiteDictionary;
            }

            set
            {
                // The builders clear and refill whatever instance the field holds when they run,
                // so a dictionary assigned here is the one that gets cleared on the next build.
                cameraSiteDictionary = value;
                RaisePropertyChanged("CameraSiteDictionary");
            }
        }


        public Dictionary<Guid, List<Model.UnitModel>> SiteUserGroupDictionary
        {
            get
            {
                return siteUserGroupDictionary;
            }

            set
            {
                // Same rule as CameraSiteDictionary: assigning here replaces the instance that the
                // next build clears and refills.
                siteUserGroupDictionary = value;
                RaisePropertyChanged("SiteUserGroupDictionary");
            }
        }

        /// <summary>
        /// Plain accessors with no change notification. It only matters on the next SetUnits call.
        /// </summary>
        public bool ShowfederationInfo
        {
            get { return showFederationInfo; }
            set { showFederationInfo = value; }
        }
        public Dictionary<Guid, List<Model.UnitModel>> LayoutUserGroupDictionary
        {
            get
            {
                return layoutUserGroupDictionary;
            }

            set
            {
                // Assigning replaces the map that IsUserGroupContainsLayout reads until the next
                // build clears it.
                layoutUserGroupDictionary = value;
                RaisePropertyChanged("LayoutUserGroupDictionary");
            }
        }

        public Dictionary<Guid, ConfigurationManager.Model.UnitModel> DeviceDictionary
        {
            get
            {
                return deviceDictionary;
            }

            set
            {
                // Assigning replaces the recorder map. Builds clear it before refilling, so values
                // set here do not survive a rebuild.
                deviceDictionary = value;
                RaisePropertyChanged("DeviceDictionary");
            }
        }

        /// <summary>
        /// Stored only for binding. Nothing in this class reads it to change how the tree is built.
        /// </summary>
        private bool isMultiSelectTree;
        /// <summary>
        /// 다중 선택이 가능한 트리여부를 설정/반환합니다.
        /// <b>true</b>면 다중 선택이 가능한 트리, <b>false</b>면 단일 선택이 가능한 트리.
        /// </summary>
        public bool IsMultiSelectTree
        {
            get
            {
                return isMultiSelectTree;
            }
            set
            {
                // Assigning after construction raises IsMultiSelectTree, unlike the direct field
                // write in the constructor.
                isMultiSelectTree = value;
                RaisePropertyChanged("IsMultiSelectTree");
            }
        }
        #endregion
        #region Function
        /// <summary>
        /// Answers from layoutUserGroupDictionary, so the result reflects the last build. It
        /// returns false for any layout not seen in a user group's layout table, and false before
        /// any build has run.
        /// </summary>
        public bool IsUserGroupContainsLayout(Guid groupID, Guid layoutID)
        {
            if (LayoutUserGroupDictionary.ContainsKey(layoutID))//레이아웃이 있으면.
            {
                foreach (Model.UnitModel x in LayoutUserGroupDictionary[layoutID])
                {
                    // Compares by UID, so a group listed twice for the same layout still answers
                    // true on the first match.
                    if (x.UID == groupID)
                        return true;
                }
            }
            return false;
        }

        public void SetUnits(IEnumerable<CommonLib.BaseObj> units)
        {
            // A fresh map each call, so entries from the previous tree never survive a rebuild.
            linearDevices = new SortedList<Guid, List<Model.UnitModel>>();
            // Assigning RootUnits goes through its setter, which may select the first root and
            // notify the messenger before the flattening below runs.
            if (this.ShowfederationInfo) RootUnits = SortUnitListAsUnitModel_With_Federation(units);
            else RootUnits = SortUnitListAsUnitModel(units);

            // Must run after RootUnits is set because it walks the new roots. UpdateUnitList
            // depends on the map it fills.
            ConfigurationManager.Infrastructure.CMCommUtil.GetLinearUnitModelsFromRootUnitModels(RootUnits, ref linearDevices);
        }

        /// <summary>
        /// Builds the federation-aware tree. Under each user group it places a node for the system
        /// that owns each top site (the local system for the default site), then sites, then
        /// recorder nodes, devices and layouts. Roots are sorted by name and then by
        /// SortEnhancedTree with order type 2.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> SortUnitListAsUnitModel_With_Federation(IEnumerable<CommonLib.BaseObj> units)
        {
            ObservableCollection<EnhancedTreeViewItem> result = new ObservableCollection<EnhancedTreeViewItem>();

            // Keeps Site, Recorder, Camera, Sensor, Relay, Epos, Layout, FederationSiteInfo and
            // non-admin UserGroup units, and drops admin user groups and every other type. It
            // orders them Recorder, UserGroup, Site, devices, Layout, then the rest. LINQ orderby
            // is stable, so input order is kept within each rank. For example, [Layout L, Camera
            // C, Recorder R, UserGroup G] becomes R, G, C, L. This order matters: each step below
            // reads maps that an earlier step filled.
            IEnumerable<ConfigurationManager.Model.UnitModel> sortedUnitModels = from e in units
                                    orderby
                                    e.GetType() == typeof(CommonLib.Channels.Recorder) ? 0
                                    : e.GetType() == typeof(CommonLib.Channels.UserGroup) ? 1
                                    : e.GetType() == typeof(CommonLib.Site) ? 2
                                    : (e.GetType() == typeof(CommonLib.Channels.Camera) ||
                                    e.GetType() == typeof(CommonLib.Channels.Sensor) ||
                                    e.GetType() == typeof(CommonLib.Channels.Relay) ||
                                    e.GetType() == typeof(CommonLib.Channels.Epos)) ? 3
                                    : e.GetType() == typeof(CommonLib.Channels.Layout) ? 4
                                    : 5
                                    where !((e.GetType() != typeof(CommonLib.Channels.UserGroup) || (e as CommonLib.Channels.UserGroup).m_userGroupType == CommonLib.USER_GROUP_TYPE.USERGROUP_ADMIN) &&
                                    !(e.GetType() == typeof(CommonLib.Site) ||
                                    e.GetType() == typeof(CommonLib.Channels.Recorder) ||
                                    e.GetType() == typeof(CommonLib.Channels.Camera) ||
                                    e.GetType() == typeof(CommonLib.Channels.Sensor) ||
                                    e.GetType() == typeof(CommonLib.Channels.Relay) ||
                                    e.GetType() == typeof(CommonLib.Channels.Epos) ||
                                    e.GetType() == typeof(CommonLib.Channels.Layout))) || e.GetType() == typeof(CommonLib.Channels.FederationSiteInfo)
                                    // Type에 따라 asc 정렬해 totalList로 copy
                                    select new ConfigurationManager.Model.UnitModel(e);
            // ListUnit을 Class별 정렬한 List로 복사 (unit 순서 유지)
            List<ConfigurationManager.Model.UnitModel> totalList = sortedUnitModels.ToList();

            // Caches each device UUID's parent UUID from the data center, so a device that appears
            // under several sites or groups is looked up only once per build.
            Dictionary<Guid, Guid> cameraToRcDict = new Dictionary<Guid, Guid>();

            // Clearing here keeps entries from a previous build from pointing at nodes that are no
            // longer in the tree.
            cameraSiteDictionary.Clear();
            siteUserGroupDictionary.Clear();
            layoutUserGroupDictionary.Clear();
            deviceDictionary.Clear();


            //UserGroup Data Add in total List
            var sortExpr = from e in m_DataCenter.GetConfigList(CommonLib.Channels.CONFIGURATION_TYPE.CONFIG_USER) orderby e.Uuid select e;
            // User configurations from the data center, ordered by Uuid and wrapped as models.
            var userConfigModels = from e in sortExpr select new Model.UnitModel(e);

            // Kept as a separate list because the Default-site and top-site branches search it by
            // UID to create system nodes.
            List<ConfigurationManager.Model.UnitModel> userList = userConfigModels.ToList();
            // These are appended after the type-ordered units, so the loop processes them last.
            totalList.AddRange(userList);


            // 트리 생성
            for (int i = 0; i < totalList.Count; i++)
            {
                try
                {
                    Model.UnitModel unitModel = totalList[i];
                    // Skipping layouts here means the Layout step never fills real layout units
                    // into a tree that has no layout nodes.
                    if (!IsVisibleLayout)
                    {
                        if(unitModel.UnitType==typeof(CommonLib.Channels.Layout))
                        {
                            continue;
                        }
                    }
                    if (unitModel.UnitType == typeof(CommonLib.Channels.UserGroup))
                    {
                        if (RootItemIsUserGroup)
                        {
                            // Resolved for every user group, so a group is kept only when its UID
                            // equals the logged-in user group's Uuid.
                            Guid loginUserGroupGuid = App.GetContainer().Resolve<ConfigurationManager.Interface.IConfigurationMan>().GetLoginUserGroup().Uuid;
                            if (loginUserGroupGuid != unitModel.UID)
                                continue;
                        }

                        #region Site
                        // Get Site Table After Login
                        CommonLib.Channels.SiteTable siteTable = m_DataCenter.GetSiteTable(unitModel.UID) as CommonLib.Channels.SiteTable;
                        // A group with no site table is still added as a root, but with no site or
                        // layout children.
                        if (siteTable == null)
                        {
                            result.Add(unitModel);
                            continue;
                        }
                        // The default site is the root of every group's site table. If this lookup
                        // returns null, no sites are built, but layouts are still processed.
                        CommonLib.Channels.SiteTable.ChannelNode rootChannel = siteTable.GetNode(CommonLib.DEF_VALUE.DEFAULT_SITE_UID);
                        if (rootChannel != null)
                        {
                            // List Channel은 쿼리회수를 줄이기 위해 PreOrder(RootUUID, User, Site, layout, Device의 Leaf노드)로 정렬
                            List<CommonLib.Channels.SiteTable.ChannelNode> channelList = CMCommUtil.GetAllChildrenFromASite(rootChannel);
                            // The root is put first only when it has descendants. A root with no
                            // children leaves channelList empty, so no site node is created for
                            // the group.
                            if (channelList.Count != 0) channelList.Insert(0, rootChannel);

                            List<Model.UnitModel> siteList = new List<Model.UnitModel>();
                            Dictionary<Guid, List<Model.UnitModel>> cameraDict = new Dictionary<Guid, List<Model.UnitModel>>();
                            foreach (CommonLib.Channels.SiteTable.ChannelNode channel in channelList)
                            {
                                // Only site nodes build tree entries here. Devices are reached as
                                // the non-site children of each site in the step below.
                                if (channel.m_nChannelType != CommonLib.CHANNEL_TYPE.SITE) continue;
                                
                                CommonLib.BaseUnit unit = m_DataCenter.GetChannel(channel.m_Uuid);
                                // Sites the data center does not know about are skipped, and so
                                // are their devices.
                                if (unit == null)
                                {
                                    continue;
                                }
                                // Skips an empty-UUID site whose parent is the default user group.
                                if (channel.m_Uuid == Guid.Empty && channel.m_LParentUuid == CommonLib.DEF_VALUE.DEFAULT_USER_GROUP_UID)
                                {
                                    continue;
                                }
                                // Records that this group holds the site, so the Site step can
                                // later swap the real Site into this group's placeholder.
                                if (!siteUserGroupDictionary.ContainsKey(channel.m_Uuid))
                                {
                                    siteUserGroupDictionary[channel.m_Uuid] = new List<Model.UnitModel>();
                                }
                                siteUserGroupDictionary[channel.m_Uuid].Add(unitModel);

                                // Placeholder site built from the table's UUID and parent only.
                                // The real Site unit replaces it in the Site step.
                                CommonLib.Site tempSite = new CommonLib.Site(channel.m_Uuid, channel.m_LParentUuid);
                                Model.UnitModel child = new Model.UnitModel(tempSite);
                                siteList.Add(child);
                                CommonLib.Site getSite = m_DataCenter.GetChannel(channel.m_Uuid) as CommonLib.Site;

                                #region Tree 구성
                                // The default site resets the group's children, so it must be the
                                // first site handled. The pre-order list with the root inserted
                                // first ensures this.
                                if (channel.m_Uuid == CommonLib.DEF_VALUE.DEFAULT_SITE_UID)//Default 사이트이면,
                                {
                                    unitModel.Children = new ObservableCollection<EnhancedTreeViewItem>();
                                    // If userList has no entry with this UID, FirstOrDefault
                                    // returns null and .Unit throws. The catch below then logs it,
                                    // and this group is not added to the result.
                                    Model.UnitModel parent = new Model.UnitModel(userList.FirstOrDefault(x => x.UID == CommonLib.DEF_VALUE.LOCAL_SYSTEM_GUID).Unit);
                                    unitModel.Children.Add(parent);//Admin에 LocalSystem추가.
                                    child.Parent = parent;
                                    // Links are set both ways: group → system node → default site,
                                    // with the Parent pointers running back up.
                                    parent.Parent = unitModel;//Admin -> LocalSystem
                                    parent.Children.Add(child);//Local System -> Default Site
                                }
                                else
                                {
                                    // Sites owned by another system get their own system node only
                                    // when they are top sites. Others hang under their table
                                    // parent.
                                    if (getSite.SystemGuid != CommonLib.DEF_VALUE.LOCAL_SYSTEM_GUID)
                                    {
                                        if(getSite.IsTopSite)
                                        {
                                            // Children are replaced only when they are null or
                                            // empty, so system nodes added earlier for this group
                                            // are kept.
                                            if (unitModel.Children == null || unitModel.Children.Count == 0) unitModel.Children = new ObservableCollection<EnhancedTreeViewItem>();

                                            Model.UnitModel parent = new Model.UnitModel(userList.FirstOrDefault(x => x.UID == getSite.SystemGuid).Unit);

                                            // Searches the group's subtree for the node whose UID
                                            // equals the new system node's ParentUuid. A null
                                            // result throws on the Add below, and the catch then
                                            // drops the group.
                                            Model.UnitModel parentParent = ConfigurationManager.Infrastructure.CMCommUtil.FindUnitModelByUID(unitModel.Children, parent.ParentUuid);

                                            child.Parent = parent;
                                            // Parent is set to the group's first
                                            // FederationSiteInfo child, which need not be the node
                                            // returned by FindUnitModelByUID that receives it.
                                            parent.Parent = unitModel.Children.ToList().FirstOrDefault(y => ((Model.UnitModel)y).Unit is CommonLib.Channels.FederationSiteInfo);//Admin -> Federation -> LocalSystem
                                            parent.Children.Add(child);//Local System -> Default Site
                                            parentParent.Children.Add(parent);
                                        }
                                        else
                                        {
                                            // A non-top remote site is attached only when its
                                            // table node has children. A childless one stays in
                                            // siteList but is not placed in the tree.
                                            if (channel.m_lstChild.Count != 0)//Admin -> Local System -> Channel
                                            {
                                                Model.UnitModel par = ConfigurationManager.Infrastructure.CMCommUtil.FindUnitModelByUID(unitModel.Children, channel.m_LParentUuid);
                                                par.Children.Add(child);
                                                child.Parent = par;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Local-system sites follow the same rule: attached under
                                        // their table parent only when they have child nodes.
                                        if (channel.m_lstChild.Count != 0)//Admin -> Local System -> Channel
                                        {
                                            Model.UnitModel par = ConfigurationManager.Infrastructure.CMCommUtil.FindUnitModelByUID(unitModel.Children, channel.m_LParentUuid);
                                            par.Children.Add(child);
                                            child.Parent = par;
                                        }
                                    }
                                }
                                #endregion

                                // Non-site children ordered cameras first, then sensors, then
                                // everything else, so each recorder node lists its devices in that
                                // order.
                                List<CommonLib.Channels.SiteTable.ChannelNode> devices =
                                    (from dev in channel.m_lstChild.ToList()
                                     where dev.m_nChannelType != CommonLib.CHANNEL_TYPE.SITE
                                     orderby (dev.m_nChannelType == CommonLib.CHANNEL_TYPE.CAMERA ? 1 :
                                     dev.m_nChannelType == CommonLib.CHANNEL_TYPE.SENSOR ? 2 : 3)
                                     select dev).ToList();
                                bool existCam = false;
                                foreach (CommonLib.Channels.SiteTable.ChannelNode cam in devices)
                                {
                                    CommonLib.BaseObj camera = null;
                                    // Placeholder devices carry only UUID and parent. Any type
                                    // other than camera or sensor becomes a Relay placeholder.
                                    if (cam.m_nChannelType == CommonLib.CHANNEL_TYPE.CAMERA)
                                    {
                                        camera = new CommonLib.Channels.Camera(cam.m_Uuid, cam.m_LParentUuid);
                                    }
                                    else if (cam.m_nChannelType == CommonLib.CHANNEL_TYPE.SENSOR)
                                    {
                                        camera = new CommonLib.Channels.Sensor(cam.m_Uuid, cam.m_LParentUuid);
                                    }
                                    else
                                    {
                                        camera = new CommonLib.Channels.Relay(cam.m_Uuid, cam.m_LParentUuid);
                                    }
                                    // Creates the site's device list on the first device only, so
                                    // later devices of the same site append to it.
                                    if (!existCam)//Device가 있으면.
                                    {
                                        cameraDict[child.UID] = new List<Model.UnitModel>();
                                        existCam = true;
                                    }
                                    cameraDict[child.UID].Add(new Model.UnitModel(camera));
                                    // Fills the parent-UUID cache once per device. The wrapping
                                    // step below relies on every listed device having an entry.
                                    if (!cameraToRcDict.ContainsKey(camera.Uuid))
                                    {
                                        cameraToRcDict[camera.Uuid] = m_DataCenter.GetParentUuid(camera.Uuid);
                                    }
                                }
                            }
                            // Groups each site's devices under one recorder node per recorder.
                            // Example: cameras C1 and C2 with the same recorder R give a single
                            // node R holding C1 then C2 under the site.
                            foreach (Model.UnitModel site in siteList)//Wrap Camera
                            {
                                if (cameraDict.ContainsKey(site.UID))
                                {
                                    foreach (Model.UnitModel camera in cameraDict[site.UID])
                                    {
                                        #region Tree
                                        // The device's parent UUID from the data center is taken
                                        // as its recorder's UID.
                                        Guid recorderGuid = cameraToRcDict[camera.UID];
                                        Model.UnitModel parent;
                                        // A recorder missing from deviceDictionary becomes a
                                        // BaseUnit placeholder with channel type RECORDER and an
                                        // empty parent.
                                        if (!deviceDictionary.ContainsKey(recorderGuid))
                                        {
                                            CommonLib.BaseObj baseObj = new CommonLib.BaseUnit(recorderGuid, Guid.Empty, CommonLib.CHANNEL_TYPE.RECORDER);
                                            parent = new Model.UnitModel(baseObj);
                                        }
                                        else
                                            parent = new Model.UnitModel(ConfigurationManager.Infrastructure.ObjectExtensions.Copy(deviceDictionary[recorderGuid].Unit)); ;
                                        parent.Parent = site;
                                        // When the site already has a node with this recorder's
                                        // UID, the device joins that node and the newly built
                                        // parent is left unused.
                                        if ((site.Children.ToList().Exists(x => ((Model.UnitModel)x).UID == parent.UID)))
                                            site.Children.ToList().Find(y => ((Model.UnitModel)y).UID == parent.UID).Children.Add(camera);
                                        else
                                        {
                                            site.Children.Add(parent);
                                            parent.Children.Add(camera);
                                        }
                                        camera.Parent = parent;
                                        #endregion
                                    }
                                }
                            }
                        }
                        #endregion

                        #region Layout 
                        // Make Layout List of User Group
                        List<CommonLib.BaseObj> lstTempLayout = new List<CommonLib.BaseObj>();
                        // A group with no layout table is added as a root without layout children.
                        CommonLib.Channels.LayoutTable layoutList = m_DataCenter.GetLayoutList(unitModel.UID);
                        if (layoutList == null)
                        {
                            result.Add(unitModel);
                            continue;
                        }

                        // Layouts are recorded in the map even when IsVisibleLayout is false, so
                        // IsUserGroupContainsLayout still works with hidden layouts.
                        foreach (CommonLib.Channels.LayoutTable.LayoutNode layout in layoutList.List)
                        {
                            if (!layoutUserGroupDictionary.ContainsKey(layout.m_Uuid))
                            {
                                layoutUserGroupDictionary[layout.m_Uuid] = new List<ConfigurationManager.Model.UnitModel>();
                            }
                            layoutUserGroupDictionary[layout.m_Uuid].Add(unitModel);

                            // Placeholder layout carrying only UUID and parent UUID. The Layout
                            // step later fills in the real unit.
                            CommonLib.Channels.Layout layout_child = new CommonLib.Channels.Layout(layout.m_Uuid, layout.m_parentUuid);
                            lstTempLayout.Add(layout_child);
                        }

                        if (IsVisibleLayout)
                        {
                            // The predicate passes layouts whose parent is not in this group's own
                            // layout list, which are the top-level ones. The returned collection
                            // is iterated as the layouts to attach.
                            ObservableCollection<EnhancedTreeViewItem> layoutModels = ConfigurationManager.Infrastructure.CMCommUtil.SortUnitListAsUnitModels
                                (lstTempLayout, new EnhancedTreeViewItem(),
                                new List<System.Type>(){typeof(CommonLib.Channels.Layout)},
                                x => !lstTempLayout.Exists(y => (y as CommonLib.Channels.BaseConfig).Uuid
                                == x.ParentUuid),
                                null,
                                null,
                                true);
                            // Each returned layout model is attached directly under the group,
                            // with Parent pointing back to it.
                            foreach (Model.UnitModel layout in layoutModels)
                            {
                                unitModel.Children.Add(layout);
                                layout.Parent = unitModel;
                                if (IsDisableLayoutNoOwnerShip)
                                {
                                    // Resolved again for each layout. A layout whose configuration
                                    // cannot be found stays enabled.
                                    Guid loginUserGroupGuid = App.GetContainer().Resolve<ConfigurationManager.Interface.IConfigurationMan>().GetLoginUserGroup().Uuid;
                                    CommonLib.Channels.Layout tempLayout = (CommonLib.Channels.Layout)App.GetContainer().Resolve<ConfigurationManager.Interface.IConfigurationMan>().GetConfigWithUID(layout.UID);
                                    if (tempLayout != null && loginUserGroupGuid != tempLayout.m_nOwnerShip)//if owner is different
                                        layout.IsEnabled = false;
                                }
                            }
                        }
                        // A group reaches the result only if processing got this far without an
                        // exception.
                        result.Add(unitModel);
                        #endregion
                    }
                    else if (unitModel.UnitType == typeof(CommonLib.Site))
                    {
                        #region Site
                        //Site 사용자 그룹에 따로 Dictionary 저장된 것이 있다면, SiteModel에 Site 설정.
                        if (siteUserGroupDictionary.ContainsKey(unitModel.UID))
                        {
                            // For each group that holds this site, the real Site replaces the
                            // placeholder in that group's subtree. Groups where the node was never
                            // placed in the tree are skipped.
                            foreach (Model.UnitModel userGroup in siteUserGroupDictionary[unitModel.UID])
                            {
                                Model.UnitModel searchItem = ConfigurationManager.Infrastructure.CMCommUtil.FindUnitModelByUID(
                                    userGroup.Children, unitModel.UID);
                                if (searchItem == null)
                                    continue;
                                searchItem.Unit = unitModel.Unit;
                                //Site -> children(recorder) 의 orderingNumber를 설정한다.
                                foreach (var deviceItem in searchItem.Children)
                                {
                                    Model.UnitModel tempDevice = (Model.UnitModel)deviceItem;
                                    // Checks the channel type, so both real recorders and RECORDER
                                    // placeholders are treated here.
                                    if (tempDevice.BaseUnit.ChannelType == CommonLib.CHANNEL_TYPE.RECORDER)
                                    {
                                        if (((CommonLib.Site)searchItem.Unit).m_lstOrdering.Exists(x => x.m_nDeviceID == tempDevice.UID))
                                        {
                                            // OrderingNumber comes from the site's m_lstOrdering
                                            // entry for this device UID. Recorders without an
                                            // entry keep their current value.
                                            tempDevice.OrderingNumber = (int)((CommonLib.Site)searchItem.Unit).m_lstOrdering.FirstOrDefault(x => x.m_nDeviceID == tempDevice.UID).m_nOrderingNumber;
                                        }
                                        foreach (Model.UnitModel camera in tempDevice.Children)
                                        {
                                            if (!cameraSiteDictionary.ContainsKey(camera.UID))
                                            {
                                                cameraSiteDictionary[camera.UID] = new List<ConfigurationManager.Model.UnitModel>();
                                            }
                                            // Registers the site node for every device under the
                                            // recorder, so the device step can find each copy of
                                            // the device in every group.
                                            cameraSiteDictionary[camera.UID].Add(searchItem);//Key : CameraUUid, Value:Site모델.
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                    else if (unitModel.UnitType == typeof(CommonLib.Channels.Recorder))
                    {
                        // Recorders sort first, so this map is complete before any user group
                        // wraps its devices.
                        deviceDictionary[unitModel.UID] = unitModel;
                    }
                    else if (unitModel.UnitType == typeof(CommonLib.Channels.Camera) ||
                        unitModel.UnitType == typeof(CommonLib.Channels.Sensor) ||
                        unitModel.UnitType == typeof(CommonLib.Channels.Relay) ||
                        unitModel.UnitType == typeof(CommonLib.Channels.Epos))
                    {
                        #region Camera
                        if (cameraSiteDictionary.ContainsKey(unitModel.UID))
                        {
                            foreach (Model.UnitModel site in cameraSiteDictionary[unitModel.UID])
                            {
                                // Finds the recorder node by the device's ParentUuid, then the
                                // device under it. If either is missing, Find returns null and the
                                // dereference throws, and the catch skips the remaining sites for
                                // this device.
                                Model.UnitModel tempCameraUnitModel = (Model.UnitModel)site.Children.ToList().Find(c => ((Model.UnitModel)c).UID == unitModel.ParentUuid)
                                    .Children.ToList().Find(c => ((Model.UnitModel)c).UID == unitModel.UID);
                                tempCameraUnitModel.Unit = unitModel.Unit;
                                // The header images are refreshed because the real unit may differ
                                // from the placeholder the node was built with.
                                tempCameraUnitModel.UpdateTreeViewItemHeaderImageStrings();
                            }
                        }
                        #endregion
                    }
                    else if (unitModel.UnitType == typeof(CommonLib.Channels.Layout))
                    {
                        #region Layout
                        if (layoutUserGroupDictionary.ContainsKey(unitModel.UID))
                        {
                            foreach (Model.UnitModel usergroup in layoutUserGroupDictionary[unitModel.UID])
                            {
                                // Looks first among the group's direct children, where top-level
                                // layouts were attached.
                                Model.UnitModel layoutModel = usergroup.Children.ToList().Find(c => ((Model.UnitModel)c).UID == unitModel.UID) as Model.UnitModel;
                                if (layoutModel != null)
                                {
                                    layoutModel.Unit = unitModel.Unit;
                                    layoutModel.UpdateTreeViewItemHeaderImageStrings();
                                    // In focus mode every direct child of the layout node is
                                    // marked emphasized.
                                    if (((CommonLib.Channels.Layout)unitModel.Unit).m_nScreenMode == CommonLib.SCREEN_MODE.SCREEN_MODE_FOCUS_ON)
                                    {
                                        foreach (EnhancedTreeViewItem viewItem in layoutModel.Children)
                                        {
                                            Model.UnitModel item = (Model.UnitModel)viewItem;
                                            item.IsEmphasized = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // A layout that is not a direct child is searched for under
                                    // the group's top-level layouts.
                                    List<EnhancedTreeViewItem> layoutInSite = usergroup.Children.ToList().FindAll(c => (c as Model.UnitModel).UnitType == typeof(CommonLib.Channels.Layout));
                                    foreach (Model.UnitModel layoutGroup in layoutInSite)
                                    {
                                        Model.UnitModel tempLayoutUnitModel = CMCommUtil.FindUnitModelByUID(layoutGroup.Children, unitModel.UID);
                                        if (tempLayoutUnitModel != null)
                                        {
                                            // Nested matches receive the unit passed through
                                            // ObjectExtensions.Copy, while direct children receive
                                            // the unit itself.
                                            tempLayoutUnitModel.Unit = ConfigurationManager.Infrastructure.ObjectExtensions.Copy(unitModel.Unit);
                                            tempLayoutUnitModel.UpdateTreeViewItemHeaderImageStrings();
                                            if (((CommonLib.Channels.Layout)unitModel.Unit).m_nScreenMode == CommonLib.SCREEN_MODE.SCREEN_MODE_FOCUS_ON)
                                            {
                                                foreach (EnhancedTreeViewItem viewItem in tempLayoutUnitModel.Children)
                                                {
                                                    Model.UnitModel item = (Model.UnitModel)viewItem;
                                                    item.IsEmphasized = true;
                                                }
                                            }
                                            // Stops at the first top-level layout that contains
                                            // the match, so one copy is updated per group.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }
                catch (Exception e)
                {
                    // Failures are logged per unit and the loop moves on. A group that fails
                    // partway is left out of the result, and its already-built nodes stay
                    // orphaned.
                    LogLib.LogManager.OutputDebugString(LogLib.LOG_TYPE.ERROR, this, string.Format("[Exception] AssignmentUserGroupViewModel - SortUnitListAsUnitModel\n\r{0}\n\r{1}\r\n{2}", e.Message, e.StackTrace, e.Source));
                }
            }

            //최상위 UserGroup을 Name 순으로 재정렬
            result = new ObservableCollection<EnhancedTreeViewItem>(from x in result orderby ((Model.UnitModel)x).Name select x);
            // Roots are ordered by Name first, then each root's subtree is ordered with type 2:
            // containers by name, recorders by ordering number and creation time, and layouts by
            // name.
            foreach (var rootItem in result)
                SortEnhancedTree(rootItem, 2);

            // The caller is SetUnits, which assigns this to RootUnits.
            return result;
        }
        /// <summary>
        /// Non-federation builder. It uses the same type filter, the same step order and the same
        /// shared maps as the federation builder, but sites hang directly under their group, no
        /// user configurations are appended, and the result is returned in insertion order without
        /// sorting.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> SortUnitListAsUnitModel(IEnumerable<CommonLib.BaseObj> units)
        {
            ObservableCollection<EnhancedTreeViewItem> result = new ObservableCollection<EnhancedTreeViewItem>();

            // 모델 Class별 정렬
            IEnumerable<ConfigurationManager.Model.UnitModel> sortedUnitModels = from e in units
                                    orderby
                                    e.GetType() == typeof(CommonLib.Channels.Recorder) ? 0
                                    : e.GetType() == typeof(CommonLib.Channels.UserGroup) ? 1
                                    : e.GetType() == typeof(CommonLib.Site) ? 2
                                    : e is CommonLib.Channels.Camera ? 3
                                    : e.GetType() == typeof(CommonLib.Channels.Sensor) ? 4
                                    : e.GetType() == typeof(CommonLib.Channels.Relay) ? 5
                                    : e.GetType() == typeof(CommonLib.Channels.Epos) ? 6
                                    : e.GetType() == typeof(CommonLib.Channels.Layout) ? 7
                                    : 8
                                    where !((e.GetType() != typeof(CommonLib.Channels.UserGroup) || (e as CommonLib.Channels.UserGroup).m_userGroupType == CommonLib.USER_GROUP_TYPE.USERGROUP_ADMIN) &&
                                    !(e.GetType() == typeof(CommonLib.Site) ||
                                    e.GetType() == typeof(CommonLib.Channels.Recorder) ||
                                    e is CommonLib.Channels.Camera ||
                                    e.GetType() == typeof(CommonLib.Channels.Sensor) ||
                                    e.GetType() == typeof(CommonLib.Channels.Relay) ||
                                    e.GetType() == typeof(CommonLib.Channels.Epos) ||
                                    e.GetType() == typeof(CommonLib.Channels.Layout))) || e.GetType() == typeof(CommonLib.Channels.FederationSiteInfo)
                                    // Type에 따라 asc 정렬해 totalList로 copy
                                    select new ConfigurationManager.Model.UnitModel(e);
            // ListUnit을 Class별 정렬한 List로 복사 (unit 순서 유지)
            List<ConfigurationManager.Model.UnitModel> totalList = sortedUnitModels.ToList();

            // Cleared before the loop, as in the federation builder, so lookups only see nodes
            // from this build.
            cameraSiteDictionary.Clear();
            siteUserGroupDictionary.Clear();
            layoutUserGroupDictionary.Clear();
            deviceDictionary.Clear();

            // Camera-RC uuid dictionary
            Dictionary<Guid, Guid> cameraToRcDict = new Dictionary<Guid, Guid>();

            // 트리 생성
            for (int i = 0; i < totalList.Count; i++)
            {
                try
                {
                    Model.UnitModel unitModel = totalList[i];
                    if (!IsVisibleLayout)
                    {
                        if (unitModel.UnitType == typeof(CommonLib.Channels.Layout))
                        {
                            continue;
                        }
                    }
                    // Same group handling as the federation builder, up to how sites are placed in
                    // the tree.
                    if (unitModel.UnitType == typeof(CommonLib.Channels.UserGroup))
                    {
                        if (RootItemIsUserGroup)
                        {
                            Guid loginUserGroupGuid = App.GetContainer().Resolve<ConfigurationManager.Interface.IConfigurationMan>().GetLoginUserGroup().Uuid;
                            if (loginUserGroupGuid != unitModel.UID)
                                continue;
                        }

                        #region Site
                        // Get Site Table After Login
                        CommonLib.Channels.SiteTable siteTable = m_DataCenter.GetSiteTable(unitModel.UID) as CommonLib.Channels.SiteTable;
                        // Without a site table the group is added as a bare root.
                        if (siteTable == null)
                        {
                            result.Add(unitModel);
                            continue;
                        }
                        CommonLib.Channels.SiteTable.ChannelNode rootChannel = siteTable.GetNode(CommonLib.DEF_VALUE.DEFAULT_SITE_UID);
                        if (rootChannel != null)
                        {
                            // List Channel은 쿼리회수를 줄이기 위해 PreOrder(RootUUID, User, Site, layout, Device의 Leaf노드)로 정렬
                            List<CommonLib.Channels.SiteTable.ChannelNode> channelList = CMCommUtil.GetAllChildrenFromASite(rootChannel);
                            // The root is inserted only when it has descendants, so a group whose
                            // default site has no children gets no site nodes.
                            if (channelList.Count != 0) channelList.Insert(0, rootChannel);

                            // Site List (Child list add) => Federation Site List 
                            List<Model.UnitModel> siteList = new List<Model.UnitModel>();
                            Dictionary<Guid, List<Model.UnitModel>> cameraDict = new Dictionary<Guid, List<Model.UnitModel>>();
                            foreach (CommonLib.Channels.SiteTable.ChannelNode channel in channelList)
                            {
                                if (channel.m_nChannelType != CommonLib.CHANNEL_TYPE.SITE) continue;

                                CommonLib.BaseUnit siteUnit = m_DataCenter.GetChannel(channel.m_Uuid);
                                if (siteUnit == null)
                                {
                                    continue;
                                }
                                if (channel.m_Uuid == Guid.Empty && channel.m_LParentUuid == CommonLib.DEF_VALUE.DEFAULT_USER_GROUP_UID)
                                {
                                    continue;
                                }
                                if (!siteUserGroupDictionary.ContainsKey(channel.m_Uuid))
                                {
                                    siteUserGroupDictionary[channel.m_Uuid] = new List<Model.UnitModel>();
                                }
                                siteUserGroupDictionary[channel.m_Uuid].Add(unitModel);

                                CommonLib.Site tempSite = new CommonLib.Site(channel.m_Uuid, channel.m_LParentUuid);
                                Model.UnitModel site = new Model.UnitModel(tempSite);
                                siteList.Add(site);

                                #region Tree 구성
                                //2012.09.04 federation 처리하지 않음
                                if (channel.m_Uuid == CommonLib.DEF_VALUE.DEFAULT_SITE_UID)//Default 사이트이면,
                                {
                                    // The default site comes first in the list, so resetting the
                                    // group's children here does not lose sites attached later.
                                    unitModel.Children = new ObservableCollection<EnhancedTreeViewItem>();
                                    unitModel.Children.Add(site);
                                    site.Parent = unitModel;
                                }
                                else
                                {
                                    // Parents precede children in the pre-order list, so the
                                    // parent site is normally already in the tree. A null result
                                    // throws, and the group is then dropped by the catch.
                                    Model.UnitModel par = CMCommUtil.FindUnitModelByUID(unitModel.Children, channel.m_LParentUuid);
                                    par.Children.Add(site);
                                    site.Parent = par;
                                }
                                #endregion

                                List<CommonLib.Channels.SiteTable.ChannelNode> devices =
                                    (from dev in channel.m_lstChild.ToList()
                                     where dev.m_nChannelType != CommonLib.CHANNEL_TYPE.SITE
                                     orderby (dev.m_nChannelType == CommonLib.CHANNEL_TYPE.CAMERA ? 1 :
                                     dev.m_nChannelType == CommonLib.CHANNEL_TYPE.SENSOR ? 2 : 3)
                                     select dev).ToList();

                                // Devices of each site are collected exactly as in the federation
                                // builder: cameras, sensors, then Relay placeholders.
                                bool existCam = false;
                                foreach (CommonLib.Channels.SiteTable.ChannelNode cam in devices)
                                {
                                    CommonLib.BaseObj camera = null;
                                    if (cam.m_nChannelType == CommonLib.CHANNEL_TYPE.CAMERA)
                                    {
                                        camera = new CommonLib.Channels.Camera(cam.m_Uuid, cam.m_LParentUuid);
                                    }
                                    else if (cam.m_nChannelType == CommonLib.CHANNEL_TYPE.SENSOR)
                                    {
                                        camera = new CommonLib.Channels.Sensor(cam.m_Uuid, cam.m_LParentUuid);
                                    }
                                    else
                                    {
                                        camera = new CommonLib.Channels.Relay(cam.m_Uuid, cam.m_LParentUuid);
                                    }
                                    if (!existCam)//Device가 있으면.
                                    {
                                        cameraDict[site.UID] = new List<Model.UnitModel>();
                                        existCam = true;
                                    }
                                    cameraDict[site.UID].Add(new Model.UnitModel(camera));
                                    if (!cameraToRcDict.ContainsKey(camera.Uuid))
                                    {
                                        cameraToRcDict[camera.Uuid] = m_DataCenter.GetParentUuid(camera.Uuid);
                                    }
                                }
                            }
                            foreach (Model.UnitModel site in siteList)//Wrap Camera
                            {
                                if (cameraDict.ContainsKey(site.UID))
                                {
                                    foreach (Model.UnitModel camera in cameraDict[site.UID])
                                    {
                                        #region Tree
                                        // Every device added above has a cache entry, so this
                                        // lookup relies on the loop that filled cameraToRcDict.
                                        Guid recorderGuid = cameraToRcDict[camera.UID];
                                        Model.UnitModel parent;
                                        if (!deviceDictionary.ContainsKey(recorderGuid))
                                        {
                                            CommonLib.BaseObj baseObj = new CommonLib.BaseUnit(recorderGuid, Guid.Empty, CommonLib.CHANNEL_TYPE.RECORDER);
                                            parent = new Model.UnitModel(baseObj);
                                        }
                                        else
                                            parent = new Model.UnitModel(ConfigurationManager.Infrastructure.ObjectExtensions.Copy(deviceDictionary[recorderGuid].Unit)); ;
                                        parent.Parent = site;
                                        // An existing recorder node under the site is reused, so
                                        // each recorder appears once per site.
                                        if ((site.Children.ToList().Exists(x => ((Model.UnitModel)x).UID == parent.UID)))
                                            site.Children.ToList().Find(y => ((Model.UnitModel)y).UID == parent.UID).Children.Add(camera);
                                        else
                                        {
                                            site.Children.Add(parent);
                                            parent.Children.Add(camera);
                                        }
                                        camera.Parent = parent;
                                        #endregion
                                    }
                                }
                            }
                        }
                        #endregion

                        #region Layout 
                        // Make Layout List of User Group
                        List<CommonLib.BaseObj> lstTempLayout = new List<CommonLib.BaseObj>();
                        // Layout handling matches the federation builder: the map is always
                        // filled, and nodes are attached only when layouts are visible.
                        CommonLib.Channels.LayoutTable layoutList = m_DataCenter.GetLayoutList(unitModel.UID);
                        if (layoutList == null)
                        {
                            result.Add(unitModel);
                            continue;
                        }

                        foreach (CommonLib.Channels.LayoutTable.LayoutNode layout in layoutList.List)
                        {
                            if (!layoutUserGroupDictionary.ContainsKey(layout.m_Uuid))
                            {
                                layoutUserGroupDictionary[layout.m_Uuid] = new List<ConfigurationManager.Model.UnitModel>();
                            }
                            layoutUserGroupDictionary[layout.m_Uuid].Add(unitModel);

                            CommonLib.Channels.Layout layout_child = new CommonLib.Channels.Layout(layout.m_Uuid, layout.m_parentUuid);
                            lstTempLayout.Add(layout_child);
                        }

                        if (IsVisibleLayout)
                        {
                            // Load Layout
                            ObservableCollection<EnhancedTreeViewItem> layoutModels = ConfigurationManager.Infrastructure.CMCommUtil.SortUnitListAsUnitModels
                                (lstTempLayout, new EnhancedTreeViewItem(),//that channel.
                                new List<System.Type>() { typeof(CommonLib.Channels.Layout) },//Unit Type
                                x => !lstTempLayout.Exists(y => (y as CommonLib.Channels.BaseConfig).Uuid
                                == x.ParentUuid),//Recurs
                                null,//BaseObjs
                                null,//Dic
                                true);//show empty parent

                            foreach (Model.UnitModel layout in layoutModels)
                            {
                                unitModel.Children.Add(layout);
                                layout.Parent = unitModel;
                                if (IsDisableLayoutNoOwnerShip)
                                {
                                    Guid loginUserGroupGuid = App.GetContainer().Resolve<ConfigurationManager.Interface.IConfigurationMan>().GetLoginUserGroup().Uuid;
                                    CommonLib.Channels.Layout tempLayout = (CommonLib.Channels.Layout)App.GetContainer().Resolve<ConfigurationManager.Interface.IConfigurationMan>().GetConfigWithUID(layout.UID);
                                    // Both conditions must hold to disable a layout: its
                                    // configuration exists and its owner differs from the login
                                    // group.
                                    if (tempLayout != null)
                                        if (loginUserGroupGuid != tempLayout.m_nOwnerShip)//if owner is different
                                            layout.IsEnabled = false;
                                }
                            }
                        }
                        // The group is added last, so a failure anywhere above keeps it out of the
                        // result.
                        result.Add(unitModel);
                        #endregion
                    }
                    else if (unitModel.UnitType == typeof(CommonLib.Site))
                    {
                        #region Site
                        //Site 사용자 그룹에 따로 Dictionary 저장된 것이 있다면, SiteModel에 Site 설정.
                        if (siteUserGroupDictionary.ContainsKey(unitModel.UID))
                        {
                            foreach (Model.UnitModel userGroup in siteUserGroupDictionary[unitModel.UID])
                            {
                                Model.UnitModel searchItem = ConfigurationManager.Infrastructure.CMCommUtil.FindUnitModelByUID(
                                    userGroup.Children, unitModel.UID);
                                if (searchItem == null)
                                    continue;
                                searchItem.Unit = unitModel.Unit;
                                //Site -> children(recorder) 의 orderingNumber를 설정한다.
                                foreach (var deviceItem in searchItem.Children)
                                {
                                    Model.UnitModel tempDevice = (Model.UnitModel)deviceItem;
                                    // Unlike the federation builder, this checks UnitType against
                                    // Recorder rather than the channel type, so a child counts
                                    // only if UnitType reports Recorder.
                                    if (tempDevice.UnitType == typeof(CommonLib.Channels.Recorder))
                                    {
                                        if (((CommonLib.Site)searchItem.Unit).m_lstOrdering.Exists(x => x.m_nDeviceID == tempDevice.UID))
                                        {
                                            tempDevice.OrderingNumber = (int)((CommonLib.Site)searchItem.Unit).m_lstOrdering.FirstOrDefault(x => x.m_nDeviceID == tempDevice.UID).m_nOrderingNumber;
                                        }
                                        foreach (Model.UnitModel camera in tempDevice.Children)
                                        {
                                            if (!cameraSiteDictionary.ContainsKey(camera.UID))
                                            {
                                                cameraSiteDictionary[camera.UID] = new List<ConfigurationManager.Model.UnitModel>();
                                            }
                                            cameraSiteDictionary[camera.UID].Add(searchItem);//Key : CameraUUid, Value:Site모델.
                                        }
                                    }
                                }
                            }
                        }

                        #endregion
                    }
                    else if (unitModel.UnitType == typeof(CommonLib.Channels.Recorder))
                    {
                        // Filled before any group is processed, because of the type order in the
                        // query above.
                        deviceDictionary[unitModel.UID] = unitModel;
                    }
                    else if (unitModel.UnitType == typeof(CommonLib.Channels.Camera) ||
                        unitModel.UnitType == typeof(CommonLib.Channels.Sensor) ||
                        unitModel.UnitType == typeof(CommonLib.Channels.Relay) ||
                        unitModel.UnitType == typeof(CommonLib.Channels.Epos))
                    {
                        #region Camera
                        if (cameraSiteDictionary.ContainsKey(unitModel.UID))
                        {
                            foreach (Model.UnitModel site in cameraSiteDictionary[unitModel.UID])
                            {
                                // Same two-step lookup as the federation builder: the recorder by
                                // ParentUuid, then the device by UID.
                                Model.UnitModel tempCameraUnitModel = (Model.UnitModel)site.Children.ToList().Find(c => ((Model.UnitModel)c).UID == unitModel.ParentUuid)
                                    .Children.ToList().Find(c => ((Model.UnitModel)c).UID == unitModel.UID);
                                tempCameraUnitModel.Unit = unitModel.Unit;
                                tempCameraUnitModel.UpdateTreeViewItemHeaderImageStrings();
                            }
                        }
                        #endregion
                    }
                    else if (unitModel.UnitType == typeof(CommonLib.Channels.Layout))
                    {
                        #region Layout
                        if (layoutUserGroupDictionary.ContainsKey(unitModel.UID))
                        {
                            foreach (Model.UnitModel usergroup in layoutUserGroupDictionary[unitModel.UID])
                            {
                                // Direct children are tried first, then nested layouts, with the
                                // same focus-mode emphasis as the federation builder.
                                Model.UnitModel layoutModel = usergroup.Children.ToList().Find(c => ((Model.UnitModel)c).UID == unitModel.UID) as Model.UnitModel;
                                if (layoutModel != null)
                                {
                                    layoutModel.Unit = unitModel.Unit;
                                    layoutModel.UpdateTreeViewItemHeaderImageStrings();
                                    if (((CommonLib.Channels.Layout)unitModel.Unit).m_nScreenMode == CommonLib.SCREEN_MODE.SCREEN_MODE_FOCUS_ON)
                                    {
                                        foreach (EnhancedTreeViewItem viewItem in layoutModel.Children)
                                        {
                                            Model.UnitModel item = (Model.UnitModel)viewItem;
                                            item.IsEmphasized = true;
                                        }
                                    }
                                }
                                else
                                {
                                    //layout under site
                                    List<EnhancedTreeViewItem> layoutInSite = usergroup.Children.ToList().FindAll(c => (c as Model.UnitModel).UnitType == typeof(CommonLib.Channels.Layout));
                                    foreach (Model.UnitModel layoutGroup in layoutInSite)
                                    {
                                        // Searches within each top-level layout's subtree and
                                        // stops at the first hit.
                                        Model.UnitModel tempLayoutUnitModel = CMCommUtil.FindUnitModelByUID(layoutGroup.Children, unitModel.UID);
                                        if (tempLayoutUnitModel != null)
                                        {
                                            tempLayoutUnitModel.Unit = ConfigurationManager.Infrastructure.ObjectExtensions.Copy(unitModel.Unit);
                                            tempLayoutUnitModel.UpdateTreeViewItemHeaderImageStrings();
                                            if (((CommonLib.Channels.Layout)unitModel.Unit).m_nScreenMode == CommonLib.SCREEN_MODE.SCREEN_MODE_FOCUS_ON)
                                            {
                                                foreach (EnhancedTreeViewItem viewItem in tempLayoutUnitModel.Children)
                                                {
                                                    Model.UnitModel item = (Model.UnitModel)viewItem;
                                                    item.IsEmphasized = true;
                                                }
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }
                catch (Exception e)
                {
                    // The log text names SortUnitListAsUnitModel for both builders.
                    LogLib.LogManager.OutputDebugString(LogLib.LOG_TYPE.ERROR, this, string.Format("[Exception] AssignmentUserGroupViewModel - SortUnitListAsUnitModel\n\r{0}\n\r{1}\r\n{2}", e.Message, e.StackTrace, e.Source));
                }
            }

            // Returned in the order groups were added, with no name sort and no SortEnhancedTree
            // pass.
            return result;
        }
        /// <summary>
        /// Renames every node registered under each updated unit's UUID in linearDevices. SetUnits
        /// must have run first, because linearDevices is null until then. Units with no entry are
        /// ignored.
        /// </summary>
        public void UpdateUnitList(IEnumerable<CommonLib.BaseObj> updatedUnits)
        {
            List<Model.UnitModel> lstUnits;
            foreach (CommonLib.BaseObj bo in updatedUnits)
            {
                lstUnits = new List<Model.UnitModel>();
                // A fresh empty list stands in when the UUID is unknown, so the inner loop simply
                // does nothing.
                if (linearDevices.ContainsKey(bo.Uuid))
                    lstUnits = linearDevices[bo.Uuid];
                foreach (Model.UnitModel unit in lstUnits)
                {
                    if (unit != null)
                    {
                        // App.GetUseDeviceName chooses Name2 over Name for recorders and for
                        // cameras, including Camera subclasses, because that test uses is. Layouts
                        // always use Name.
                        if (App.GetUseDeviceName())
                        {
                            // Any other type is cast to BaseUnit, so an updated object that is
                            // neither a Layout nor a BaseUnit throws here.
                            unit.Name = bo.GetType() == typeof(CommonLib.Channels.Layout) ? (bo as CommonLib.Channels.Layout).Name :
                               bo.GetType() == typeof(CommonLib.Channels.Recorder) ? (bo as CommonLib.Channels.Recorder).Name2 :
                               (bo is CommonLib.Channels.Camera) ? (bo as CommonLib.Channels.Camera).Name2 : ((CommonLib.BaseUnit)bo).Name;
                        }
                        else
                        {
                            unit.Name = bo.GetType() == typeof(CommonLib.Channels.Layout) ? (bo as CommonLib.Channels.Layout).Name :
                               bo.GetType() == typeof(CommonLib.Channels.Recorder) ? (bo as CommonLib.Channels.Recorder).Name :
                               (bo is CommonLib.Channels.Camera) ? (bo as CommonLib.Channels.Camera).Name : ((CommonLib.BaseUnit)bo).Name;
                        }
                        // Header images are refreshed after every rename.
                        unit.UpdateTreeViewItemHeaderImageStrings();
                    }
                }
            }
        }
        /// <summary>
        /// Applies RefreshDeviceAndCameraName to each root in turn. RootUnits must be non-null.
        /// </summary>
        public void UpdateDeviceAndCameraNameByUseDeviceNameOption()
        {
            for (int i = 0; i < RootUnits.Count; i++)
            {
                ConfigurationManager.Infrastructure.CMCommUtil.RefreshDeviceAndCameraName(RootUnits[i]);
            }
        }
        #endregion
        #region Command
        /// <summary>
        /// Forwards to the find method of the owner view model according to its exact type. Any
        /// other type does nothing, and a null baseViewModel throws.
        /// </summary>
        public void FindObjectExcute()
        {
            if (baseViewModel.GetType() == typeof(DeviceToSiteViewModel))
            {
                ((DeviceToSiteViewModel)baseViewModel).FindObjectExcute();
            }
            else if (baseViewModel.GetType() == typeof(SiteToUserGroupViewModel))
            {
                ((SiteToUserGroupViewModel)baseViewModel).FindUserGroupObjectExcute();
            }
            else if (baseViewModel.GetType() == typeof(LayoutToUserGroupViewModel))
            {
                ((LayoutToUserGroupViewModel)baseViewModel).FindUserGroupObjectExcute();
            }
        }
        /// <summary>
        /// Sorts every root with order type 1: containers by name, recorders by ordering number
        /// then creation time, and layouts by name.
        /// </summary>
        public void OrderByUIDExecute()
        {
            for (int root = 0; root < RootUnits.Count(); root++)
                SortEnhancedTree(RootUnits[root], 1);
        }

        /// <summary>
        /// Sorts every root with order type 0: containers by name, then recorders and layouts
        /// together by name.
        /// </summary>
        public void OrderByNameExecute()
        {
            for (int root = 0; root < RootUnits.Count(); root++)
                SortEnhancedTree(RootUnits[root], 0);
        }

        /// <summary>
        /// Rebuilds the children of Site, FederationSiteInfo and UserGroup nodes in the given order
        /// and recurses into container children. Any other orderType leaves the children unchanged
        /// but still recurses.
        /// </summary>
        private void SortEnhancedTree(EnhancedTreeViewItem rootItem, int orderType)
        {
            // Nodes of any other unit type, layouts included, are left untouched, so the recursive
            // call on a Layout child returns at once.
            if (!(((Model.UnitModel)rootItem).Unit is CommonLib.Site) && 
                !(((Model.UnitModel)rootItem).Unit is CommonLib.Channels.FederationSiteInfo) &&
                !(((Model.UnitModel)rootItem).Unit is CommonLib.Channels.UserGroup))
            {
            }
            else
            {
                // Leaf containers with null children are skipped.
                if (rootItem.Children != null)
                {
                    ObservableCollection<EnhancedTreeViewItem> temp;

                    //이름 순
                    if (orderType == 0)
                    {
                        // Only containers, Recorder units and Layout units are kept. Children of
                        // any other type, such as BaseUnit recorder placeholders, are left out of
                        // the new collection.
                        temp = new ObservableCollection<EnhancedTreeViewItem>(
                            (from x in rootItem.Children where ((Model.UnitModel)x).Unit is CommonLib.Channels.UserGroup || ((Model.UnitModel)x).Unit is CommonLib.Site || ((Model.UnitModel)x).Unit is CommonLib.Channels.FederationSiteInfo orderby ((Model.UnitModel)x).Name select x).Concat
                            (from x in rootItem.Children where ((Model.UnitModel)x).Unit is CommonLib.Channels.Recorder || ((Model.UnitModel)x).Unit is CommonLib.Channels.Layout orderby ((Model.UnitModel)x).Name select x)
                            );
                        rootItem.Children = temp;
                    } // 관리자 리스트 순
                    else if (orderType == 1)
                    {
                        // Recorders must also have channel type RECORDER to be kept. Equal
                        // ordering numbers fall back to CreateTime, so with ordering 1, 1 and 0
                        // the 0 comes first, then the two 1s by creation time.
                        temp = new ObservableCollection<EnhancedTreeViewItem>(
                            (from x in rootItem.Children where ((Model.UnitModel)x).Unit is CommonLib.Channels.UserGroup || ((Model.UnitModel)x).Unit is CommonLib.Site || ((Model.UnitModel)x).Unit is CommonLib.Channels.FederationSiteInfo orderby ((Model.UnitModel)x).Name select x).Concat
                            (from x in rootItem.Children where ((Model.UnitModel)x).Unit is CommonLib.Channels.Recorder && ((CommonLib.BaseUnit)((Model.UnitModel)x).Unit).ChannelType == CommonLib.CHANNEL_TYPE.RECORDER orderby ((Model.UnitModel)x).OrderingNumber, ((Model.UnitModel)x).CreateTime select x).Concat
                            (from x in rootItem.Children where ((Model.UnitModel)x).Unit is CommonLib.Channels.Layout orderby ((Model.UnitModel)x).Name select x)
                            );  
                        rootItem.Children = temp;
                    } //DB Created 순
                    else if (orderType == 2)
                    {
                        //최상위 Site 정렬.
                        temp = new ObservableCollection<EnhancedTreeViewItem>(
                            (from x in rootItem.Children where ((Model.UnitModel)x).Unit is CommonLib.Channels.UserGroup || ((Model.UnitModel)x).Unit is CommonLib.Site || ((Model.UnitModel)x).Unit is CommonLib.Channels.FederationSiteInfo orderby ((Model.UnitModel)x).Name select x).Concat
                            (from x in rootItem.Children where ((Model.UnitModel)x).Unit is CommonLib.Channels.Recorder && ((CommonLib.BaseUnit)((Model.UnitModel)x).Unit).ChannelType == CommonLib.CHANNEL_TYPE.RECORDER orderby ((Model.UnitModel)x).OrderingNumber, ((Model.UnitModel)x).CreateTime select x).Concat
                            (from x in rootItem.Children where ((Model.UnitModel)x).Unit is CommonLib.Channels.Layout orderby ((Model.UnitModel)x).Name select x)
                            );
                        // Type 2 also orders the direct children of recorders by CreateTime and of
                        // layouts by Name, because the recursion below never enters those nodes.
                        foreach (Model.UnitModel x in temp)
                        {
                            //하위 Site 정렬
                            if (x.Unit is CommonLib.Channels.Recorder)
                            {
                                // A device list is one level deep under a recorder, so this
                                // reorders it completely.
                                x.Children = new ObservableCollection<EnhancedTreeViewItem>(from z in x.Children orderby ((Model.UnitModel)z).CreateTime select z);
                            }
                                //하위 Layout 정렬
                            else if (x.Unit is CommonLib.Channels.Layout)
                            {
                                x.Children = new ObservableCollection<EnhancedTreeViewItem>(
                                    from z in x.Children orderby ((Model.UnitModel)z).Name select z
                                    );
                            }
                        }
                        // Assigned after the inner lists are rebuilt, so the new collection is
                        // already in its final order when the node receives it.
                        rootItem.Children = temp;
                        
                    }

                    // Recurses through the newly assigned children, so nested sites and groups are
                    // ordered the same way.
                    for (int x = 0; x < rootItem.Children.Count; x++)
                    {
                        EnhancedTreeViewItem unitModel = rootItem.Children[x];
                        if (((Model.UnitModel)unitModel).Unit is CommonLib.Channels.UserGroup || ((Model.UnitModel)unitModel).Unit is CommonLib.Site || ((Model.UnitModel)unitModel).Unit is CommonLib.Channels.FederationSiteInfo || ((Model.UnitModel)unitModel).Unit is CommonLib.Channels.Layout)
                        {
                            SortEnhancedTree(unitModel, orderType);
                        }
                    }
                }
            }
        }

        #endregion
        #region 선언 & 초기화

        /// <summary>
        /// Each read builds a new RelayCommand around OrderByUIDExecute. The command holds no
        /// state, so this is harmless.
        /// </summary>
        public ICommand OrderByUIDCommand
        {
            get
            {
                return new RelayCommand(OrderByUIDExecute);
            }
        }
        /// <summary>
        /// Builds a new RelayCommand on every read, bound to the name ordering (type 0).
        /// </summary>
        public ICommand OrderByNameCommand
        {
            get
            {
                return new RelayCommand(OrderByNameExecute);
            }
        }
        /// <summary>
        /// Builds a new RelayCommand on every read. The command fails if baseViewModel is not set.
        /// </summary>
        public ICommand FindObjectCommand
        {
            get
            {
                return new RelayCommand(FindObjectExcute);
            }
        }
        
        #endregion
    }
}
