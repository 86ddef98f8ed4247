/*
 * Builds and maintains the site tree shown in an assignment view. SetUnits turns a flat list of
 * sites, recorders and channels into UnitModel trees: each channel goes under a per-site copy of
 * its recorder, and each site goes under its parent site. The shape comes from the data center's
 * site table and, when federation display is on, from federation-site configuration entries for
 * the sites of other systems. Each build refills shared lookup tables (channel to site, recorder
 * by ID, site to channels) and the flattened linearDevices index, so later calls such as
 * UpdateUnitList depend on SetUnits having run first. Sorting, renaming and search requests then
 * work on the built tree, and selection changes are forwarded to the messenger.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using ConfigurationManager.Model;
using System.Collections.ObjectModel;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using LogLib;
using ConfigurationManager.ViewModel;
using CommonLib.Channels;
using CommonLib;
using System.Linq;
using ChannelNode = CommonLib.Channels.SiteTable.ChannelNode;

namespace ConfigurationManager.ViewModel {
    /// <summary>
    /// Exposes RootUnits, the selection and the sort and find commands for binding; the tree is
    /// rebuilt only through SetUnits, which replaces RootUnits and raises its change notification.
    /// </summary>
    public class AssignmentSiteViewModel : ObservableObject {
        /// <summary>
        /// Optional; when set, it is told of every non-null selection through
        /// AfterSelectedUnitFromAssignSiteTree.
        /// </summary>
        protected IMessengerService messenger;
        /// <summary>
        /// Process-wide data center instance that supplies the site table and the federation-site
        /// configuration list read during each build.
        /// </summary>
        CommonLib.Channels.DataCenter m_DataCenter = CommonLib.Channels.DataCenter.GetInstance();
        private ObservableCollection<EnhancedTreeViewItem> rootUnits;
        /// <summary>
        /// Top-level nodes of the tree. The local-only builder puts the default site here; the
        /// federation builder puts either the local federation node or the default site here.
        /// Assigning raises a change notification.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> RootUnits {
            get { return rootUnits; }
            set { rootUnits = value; RaisePropertyChanged("RootUnits"); }
        }

        /// <summary>
        /// ViewModel's base model.
        /// </summary>
        public ObservableObject baseViewModel;

        private UnitModel selectedUnit;
        public UnitModel SelectedUnit {
            get { return selectedUnit; }
            // SelectedUnitIsDevice is raised as well because it is computed from the selection;
            // the messenger is called only for a non-null selection, so clearing the selection is
            // not forwarded.
            set {
                selectedUnit = value;
                RaisePropertyChanged("SelectedUnit");
                RaisePropertyChanged("SelectedUnitIsDevice");
                if (messenger != null && selectedUnit != null)
                    messenger.AfterSelectedUnitFromAssignSiteTree(selectedUnit);
            }
        }

        private ObservableCollection<UnitModel> selectedUnits;
        public ObservableCollection<UnitModel> SelectedUnits {
            get { return selectedUnits; }
            set { selectedUnits = value; RaisePropertyChanged("SelectedUnits"); }
        }

        /// <summary>
        /// Set from the constructor argument; this class only stores and publishes it.
        /// </summary>
        private bool isMultiSelectTree;
        public bool IsMultiSelectTree {
            get { return isMultiSelectTree; }
            set { isMultiSelectTree = value; RaisePropertyChanged("IsMultiSelectTree"); }
        }

        /// <summary>
        /// Chooses which builder SetUnits uses. The setter raises no change notification, and the
        /// value only takes effect on the next SetUnits call.
        /// </summary>
        private bool showFederationInfo = false;
        public bool ShowfederationInfo {
            get { return showFederationInfo; }
            set { showFederationInfo = value; }
        }

        // 1) SelectedUnit이 Device이면 TRUE
        private bool selectedUnitIsDevice;
        /// <summary>
        /// The getter always derives the answer from SelectedUnit.BaseUnit.ChannelType, so it is
        /// false when nothing is selected. The setter ignores the assigned value, stores the
        /// derived one and raises a notification.
        /// </summary>
        public bool SelectedUnitIsDevice {
            get
            {
                if (SelectedUnit == null)
                    return false;
                else
                    return SelectedUnit.BaseUnit.ChannelType == CommonLib.CHANNEL_TYPE.CHANNEL_TYPE_DEVICE;
            }
            set
            {
                if (SelectedUnit == null)
                    return;
                selectedUnitIsDevice = SelectedUnit.BaseUnit.ChannelType == CommonLib.CHANNEL_TYPE.CHANNEL_TYPE_DEVICE;
                RaisePropertyChanged("SelectedUnitIsDevice");
            }
        }

        /// <summary>
        /// Filled by SetUnits from the finished tree through
        /// CMCommUtil.GetLinearUnitModelsFromRootUnitModels. UpdateUnitList looks up updated units
        /// here by Uuid to find the models that show them. It is null until SetUnits runs.
        /// </summary>
        public SortedList<Guid, List<UnitModel>> linearDevices;
        /// <summary>
        /// Maps a channel's Uuid to the site model it belongs to and is refilled from the site
        /// table on each build. In the federation build a value can be null when the channel's
        /// parent site was not among the given units.
        /// </summary>
        public SortedList<Guid, UnitModel> cameraSiteDictionary;
        /// <summary>
        /// Recorder models by UID, refilled on each build. Channels read their recorder's BaseUnit
        /// from here to create per-site device nodes, and UpdateUnitList sets ordering numbers on
        /// these models.
        /// </summary>
        public SortedList<Guid, UnitModel> deviceDictionary;
        /// <summary>
        /// Used only by the local-only build: maps each site node's Uuid to that node's direct
        /// non-site children in the site table.
        /// </summary>
        public Dictionary<Guid, List<ChannelNode>> siteTableChannelsDictionary;

        /// <summary>
        /// Creates the lookup tables up front so that every build can Clear them; linearDevices and
        /// RootUnits stay null until SetUnits. The SelectedUnitIsDevice assignment returns at once
        /// because nothing is selected yet.
        /// </summary>
        public AssignmentSiteViewModel(bool isMultiSelectTree = false) {
            cameraSiteDictionary = new SortedList<Guid, UnitModel>();
            deviceDictionary = new SortedList<Guid, UnitModel>();
            selectedUnits = new ObservableCollection<UnitModel>();
            siteTableChannelsDictionary = new Dictionary<Guid, List<ChannelNode>>();
            this.isMultiSelectTree = isMultiSelectTree;
            SelectedUnitIsDevice = false;
        }

        /// <summary>
        /// Chains to the other constructor first, then stores the messenger that receives selection
        /// changes.
        /// </summary>
        public AssignmentSiteViewModel(IMessengerService messenger, bool isMultiSelectTree = false)
            : this(isMultiSelectTree) {
            this.messenger = messenger;
        }

        /// <summary>
        /// Default filter of the six types the tree shows. Devices are matched against it by exact
        /// runtime type, so a subclass of any listed type is excluded unless it is listed itself;
        /// sites are taken with 'is' regardless of the filter.
        /// </summary>
        public void SetUnits( IEnumerable<BaseObj> units ) {
            List<Type> typeFilter = new List<Type>();
            typeFilter.Add(typeof(CommonLib.Site));
            typeFilter.Add(typeof(CommonLib.Channels.Recorder));
            typeFilter.Add(typeof(CommonLib.Channels.Camera));
            typeFilter.Add(typeof(CommonLib.Channels.Sensor));
            typeFilter.Add(typeof(CommonLib.Channels.Relay));
            typeFilter.Add(typeof(CommonLib.Channels.Epos));

            SetUnits(units, typeFilter);
        }

        /// <summary>
        /// Resets linearDevices, builds with the builder chosen by ShowfederationInfo and publishes
        /// the result through RootUnits. Only then does it flatten the tree, so linearDevices
        /// reflects the tree just assigned.
        /// </summary>
        public void SetUnits( IEnumerable<CommonLib.BaseObj> units , List<Type> typeFilter) {
            linearDevices = new SortedList<Guid, List<UnitModel>>();

            if (ShowfederationInfo)
                RootUnits = SortUnitListAsUnitModel_With_Federation(units, typeFilter);
            else
                RootUnits = SortUnitListAsUnitModel(units, typeFilter);

            // Passed by ref so the helper fills the SortedList created at the top of this method.
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(RootUnits, ref linearDevices);
        }

        /// <summary>
        /// Returns the UIDs of the Recorder nodes in the current tree in depth-first order, or an
        /// empty list before any build. Nothing is de-duplicated, so a recorder that appears under
        /// two sites is listed twice.
        /// </summary>
        public List<Guid> GetDeviceIDList() {
            List<Guid> uuidList = new List<Guid>();
            if (rootUnits == null)
                return uuidList;

            for (int i = 0; i < rootUnits.Count; i++) {
                uuidList.AddRange(GetDeviceIDList_Internal(rootUnits[i]));
            }

            return uuidList;
        }
        /// <summary>
        /// Adds the node before its children. Every node is cast to UnitModel, so the tree is
        /// expected to hold only UnitModel items.
        /// </summary>
        private List<Guid> GetDeviceIDList_Internal(EnhancedTreeViewItem treeItem) {

            List<Guid> uuidList = new List<Guid>();

            if( ((treeItem as UnitModel).BaseUnit as CommonLib.Channels.Recorder) != null )
                uuidList.Add((treeItem as UnitModel).UID);

            for (int i = 0; i < treeItem.Children.Count; i++)
                uuidList.AddRange(GetDeviceIDList_Internal(treeItem.Children[i]));

            return uuidList;
        }


        /// <summary>
        /// Builds the tree with federation-site nodes and returns its roots. Units are processed in
        /// a fixed order: sites by name, then filtered devices by rank, then federation entries by
        /// Uuid. Channels look up their recorder in deviceDictionary, which therefore must already
        /// hold it. Sites are not attached directly; each is parked in forest under its parent's
        /// UID, and the linking pass at the end hangs those lists onto the matching models.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> SortUnitListAsUnitModel_With_Federation(IEnumerable<CommonLib.BaseObj> units , List<Type> typeFilter) {
            ObservableCollection<EnhancedTreeViewItem> tempRootUnits = new ObservableCollection<EnhancedTreeViewItem>();

            var sites = from e in units.Where(e => e is CommonLib.Site).OrderBy(e => ((CommonLib.BaseUnit)e).Name)
                        select new UnitModel(e, new ObservableCollection<EnhancedTreeViewItem>());

            // OrderBy is stable, so units of equal rank keep their input order. The ranking makes
            // every Recorder (2) come before any Camera (3), Sensor (4), Relay (5) or Epos (6) in
            // the main loop.
            var devices = from e in units.Where(e => typeFilter.Exists(t => t == e.GetType()) && !(e is CommonLib.Site))
                                        .OrderBy(e => (e.GetType() == typeof(CommonLib.Channels.Recorder)) ? 2 :
                                                        ((e is CommonLib.Channels.Camera) ? 3 :
                                                        ((e.GetType() == typeof(CommonLib.Channels.Sensor)) ? 4 :
                                                        ((e.GetType() == typeof(CommonLib.Channels.Relay)) ? 5 :
                                                         ((e.GetType() == typeof(CommonLib.Channels.Epos)) ? 6 : 7)))))
                          select new UnitModel(e, new ObservableCollection<EnhancedTreeViewItem>());

            List<UnitModel> allUnitsIncludingSitesAndDevices = sites.ToList();
            allUnitsIncludingSitesAndDevices.AddRange(devices.ToList());

            // Pending child lists keyed by the UID of the parent that should own them. An entry
            // whose parent never appears among the linked models is not attached, and its items
            // stay out of the tree.
            Dictionary<Guid, ObservableCollection<EnhancedTreeViewItem>> forest = new Dictionary<Guid, ObservableCollection<EnhancedTreeViewItem>>();

            cameraSiteDictionary.Clear();
            deviceDictionary.Clear();

            #region federation site info
            // Federation-site configs become extra UnitModels appended after sites and devices.
            // Remote sites look them up by UID as their federation parents, and the linking pass
            // gives them children.
            List<CommonLib.Channels.BaseConfig> ConfigBaseInfoList = m_DataCenter.GetConfigList(CommonLib.Channels.CONFIGURATION_TYPE.TYPE_FEDERATION_SITE);
            var federationInfos = from Info in ConfigBaseInfoList.OrderBy(e => e.Uuid)
                                   select new UnitModel(Info);

            List<UnitModel> federationInfoList = federationInfos.ToList();

            allUnitsIncludingSitesAndDevices.AddRange(federationInfoList);
            #endregion

            #region site table channel list
            // 사이트 테이블로부터 디바이스와 카메라 쌍을 가져오자.
            {
                SiteTable siteTable = m_DataCenter.GetSiteTable(DEF_VALUE.DEFAULT_SITE_UID);
                ChannelNode siteItem = siteTable.GetNode(DEF_VALUE.DEFAULT_SITE_UID);
                List<ChannelNode> channelList = new List<ChannelNode>();

                // For every site node in the table, each node returned by
                // CMCommUtil.GetAllChildrenFromASite that is not a site is collected. The whole
                // collection is then mapped below.
                foreach (var site in siteTable.List.Where(a => a.m_nChannelType == CommonLib.CHANNEL_TYPE.CHANNEL_TYPE_SITE))
                    channelList.AddRange(CMCommUtil.GetAllChildrenFromASite(site).Where(x => x.m_nChannelType != CommonLib.CHANNEL_TYPE.CHANNEL_TYPE_SITE).ToList());

                List<UnitModel> siteList = allUnitsIncludingSitesAndDevices.Where(x => x.UnitType == typeof(CommonLib.Site)).ToList();
                // Each collected channel maps to the site model whose UID is its m_LParentUuid.
                // FirstOrDefault yields null when that site was not passed in, and the channel
                // branch later logs that case. A later node with the same Uuid overwrites an
                // earlier mapping.
                foreach (var child in channelList)
                    cameraSiteDictionary[child.m_Uuid] = siteList.FirstOrDefault(a => a.UID == child.m_LParentUuid);
            }
            #endregion

            #region construct the entire trees
            for (int i = 0; i < allUnitsIncludingSitesAndDevices.Count; i++) {
                //# Site Founding Criterion.
                //  1.1) Major)) <Site>.uuid == CommonLib.DEF_VALUE.DEFAULT_SITE_GUID 
                //  1.2) <Site> hasFederatedSite == TRUE
                //  1.3) <Site> Admin could search any Sites, but could not into the others.

                //# Device Founding Criterion.
                // 2.1 <Site> HasDevice == FALSE, <Device>mapped by <Site>.OrderingList
                // 2.2 <Site> HasDevice == TRUE,  <Device>ORG
                var unitModel = allUnitsIncludingSitesAndDevices[i];

                if (unitModel.UnitType == typeof(CommonLib.Site))
                {
                    // The default site goes under the local system's federation node when a
                    // federation entry with LOCAL_SYSTEM_GUID exists, and that node becomes the
                    // root. Otherwise the default site itself becomes the root.
                    if (unitModel.UID == CommonLib.DEF_VALUE.DEFAULT_SITE_UID)
                    {
                        // 로컬 시스템의 federation 정보가 있으면 Default Site는 그 아래에, 없으면 Root에 들어감.
                        UnitModel localFederationInfo = federationInfoList.FirstOrDefault(x => x.UID == CommonLib.DEF_VALUE.LOCAL_SYSTEM_GUID);
                        CommonLib.Channels.BaseConfig localFederationSite = (localFederationInfo == null) ? null : (CommonLib.Channels.BaseConfig)localFederationInfo.Unit;

                        if (localFederationSite != null)
                        {
                            List<UnitModel> localConfigBaseInfoUnitModelList = allUnitsIncludingSitesAndDevices.Where(s => s.Unit.GetType() == typeof(CommonLib.Channels.FederationSiteInfo)).ToList();

                            // First requires a FederationSiteInfo model carrying the local entry's
                            // Uuid among the collected units and throws InvalidOperationException
                            // otherwise.
                            var localConfigBaseUnit = localConfigBaseInfoUnitModelList.First(s => s.UID == localFederationSite.Uuid);

                            tempRootUnits.Add(localConfigBaseUnit);

                            if (forest.ContainsKey(localConfigBaseUnit.UID) == false)
                            {
                                forest[localConfigBaseUnit.UID] = new ObservableCollection<EnhancedTreeViewItem>();
                            }

                            forest[localConfigBaseUnit.UID].Add(unitModel);
                        }
                        else
                        {
                            tempRootUnits.Add(unitModel);
                        }
                    }
                    else
                    {
                        #region site info
                        // A site whose SystemGuid is not the local system's belongs to a federated
                        // system. Its federation entry, matched by SystemGuid, is filed once under
                        // that entry's ParentUuid. The site itself goes under the federation node
                        // or under its own parent, as decided below.
                        if (((CommonLib.Site)unitModel.Unit).SystemGuid != CommonLib.DEF_VALUE.LOCAL_SYSTEM_GUID)
                        {
                            //Federation Site
                            CommonLib.Channels.BaseConfig federationSite = (CommonLib.Channels.BaseConfig)federationInfoList.FirstOrDefault(x => x.UID == ((CommonLib.Site)unitModel.Unit).SystemGuid).Unit;

                            var ConfigBaseInfo = from infoUnit in allUnitsIncludingSitesAndDevices
                                                   where infoUnit.Unit.GetType() == (typeof(CommonLib.Channels.FederationSiteInfo))
                                                   select infoUnit;


                            List<UnitModel> ConfigBaseInfoUnitModelList = ConfigBaseInfo.ToList();

                            var ConfigBaseUnit = ConfigBaseInfoUnitModelList.First(s => s.UID == federationSite.Uuid);

                            if (forest.ContainsKey(ConfigBaseUnit.ParentUuid) == false)
                            {
                                forest[ConfigBaseUnit.ParentUuid] = new ObservableCollection<EnhancedTreeViewItem>();
                            }

                            // Several sites of the same remote system reach this point; the UID
                            // check keeps that system's federation node from being added twice to
                            // the same parent list.
                            bool isAlreadyAdded = false;
                            foreach (EnhancedTreeViewItem sibling in forest[ConfigBaseUnit.ParentUuid])
                            {
                                UnitModel siblingUnit = sibling as UnitModel;
                                if (siblingUnit.UID == ConfigBaseUnit.UID)
                                {
                                    isAlreadyAdded = true;
                                    break;
                                }
                            }

                            if (!isAlreadyAdded)
                                forest[ConfigBaseUnit.ParentUuid].Add(ConfigBaseUnit);

                            // Example: a remote site whose ParentUuid is DEFAULT_SITE_UID, or one
                            // marked IsTopSite, lands in forest[federation node UID]. A remote
                            // site whose parent is another remote site lands in forest[that site's
                            // UID].
                            if (((CommonLib.Site)unitModel.Unit).ParentUuid == CommonLib.DEF_VALUE.DEFAULT_SITE_UID || ((CommonLib.Site)unitModel.Unit).IsTopSite)
                            {
                                if (forest.ContainsKey(ConfigBaseUnit.UID) == false)
                                {
                                    forest[ConfigBaseUnit.UID] = new ObservableCollection<EnhancedTreeViewItem>();
                                }

                                forest[ConfigBaseUnit.UID].Add(unitModel);
                            }
                            else
                            {
                                if (forest.ContainsKey(unitModel.ParentUuid) == false)
                                {
                                    forest[unitModel.ParentUuid] = new ObservableCollection<EnhancedTreeViewItem>();
                                }

                                forest[unitModel.ParentUuid].Add(unitModel);
                            }
                        }
                        #endregion
                        #region federation info
                        else
                        {
                            // Sibling Site
                            if (forest.ContainsKey(unitModel.ParentUuid) == false)
                            {
                                forest[unitModel.ParentUuid] = new ObservableCollection<EnhancedTreeViewItem>();
                            }

                            // Local sites other than the default one are filed under their own
                            // parent site's UID.
                            forest[unitModel.ParentUuid].Add(unitModel);
                        }
                        #endregion
                    }
                }
                else if (unitModel.UnitType == typeof(CommonLib.Channels.Recorder))
                {
                    // Recorders are only indexed here and are never placed in the tree themselves.
                    // A recorder appears only as a per-site copy made when one of its channels is
                    // placed, so a recorder with no mapped channel does not appear.
                    deviceDictionary[unitModel.UID] = unitModel;
                }

                // 2.2 <Site> HasDevice == TRUE,  <Device>ORG LOGIC BEGIN
                else if (unitModel.UnitType == typeof(CommonLib.Channels.Camera) ||
                         unitModel.UnitType == typeof(CommonLib.Channels.Sensor) ||
                         unitModel.UnitType == typeof(CommonLib.Channels.Relay) ||
                         unitModel.UnitType == typeof(CommonLib.Channels.Epos))
                {
                    // Channels missing from cameraSiteDictionary are skipped without a log entry;
                    // channels mapped to a null site are logged as errors and also left out.
                    if (cameraSiteDictionary.ContainsKey(unitModel.UID) == true)
                    {
                        UnitModel parentSite = cameraSiteDictionary[unitModel.UID];

                        // 2.1 <Site> HasDevice == FALSE, <Device>mapped by <Site>.OrderingList  LOGIC BEGIN
                        if (parentSite == null)
                        {
                            LogLib.LogManager.OutputDebugString(1, this, string.Format(
                                                                            "[SortUnitListAsUnitModel_WithFederation] [could not find Channel{0} 's parent Site ] : TIME({1})",
                                                                            unitModel.UID, DateTime.Now
                                                                            ), SUB_LOG_TYPE.SUB_LOG_TYPE_ERROR);
                        }
                        else
                        {
                            // The device node is looked up among the site's pending children by
                            // the channel's ParentUuid, so each site gets its own node per
                            // recorder. The node is created on first use from deviceDictionary's
                            // BaseUnit, and indexing throws if the parent recorder was not among
                            // the units.
                            if (forest.ContainsKey(parentSite.UID) == false)
                            {
                                forest[parentSite.UID] = new ObservableCollection<EnhancedTreeViewItem>();
                            }

                            //Devices have created already to Forest..then..
                            UnitModel device = (UnitModel)forest[parentSite.UID].ToList().Find(d => ((UnitModel)d).UID == unitModel.ParentUuid);

                            // Create. 
                            if (device == null)
                            {
                                // 만일 cameraSiteDictionary와 site.ordering 이 mapping 되지 않았을 시 default 값을 주자. ( 1/2 )
                                device = new UnitModel(deviceDictionary[unitModel.ParentUuid].BaseUnit);

                                // The new device node is filed under the site, and its Parent is
                                // set to the site model directly because the linking pass only
                                // sets Parent for site and federation lists.
                                forest[parentSite.UID].Add(device);
                                device.Parent = parentSite;
                            }

                            CommonLib.Site.Ordering deviceOrdering = new CommonLib.Site.Ordering();
                            // OrderingNumber comes from the site's first m_lstOrdering entry for
                            // this device; without an entry the value stays as the model set it.
                            deviceOrdering = ((CommonLib.Site)parentSite.Unit).m_lstOrdering.FirstOrDefault(a => a.m_nDeviceID == device.UID);
                            if ( deviceOrdering != null )
                                device.OrderingNumber = (int)deviceOrdering.m_nOrderingNumber;

                            // sort the cameras belong to a site by created
                            int newIndex = device.Children.IndexOf(device.Children.FirstOrDefault(b => ((UnitModel)b).CreateTime > unitModel.CreateTime));
                            // Channels are kept in ascending CreateTime order: a new channel goes
                            // before the first child created strictly later, or at the end.
                            // Example: with children created at 10, 20 and 30, a new channel at 20
                            // is inserted at index 2, giving 10, 20, 20, 30.
                            if (newIndex == -1)
                                device.Children.Add(unitModel);
                            else
                                device.Children.Insert(newIndex, unitModel);

                            unitModel.Parent = device;
                        }
                    }
                }
                // 2.1 <Site> HasDevice == FALSE, <Device>mapped by <Site>.OrderingList  LOGIC END
            }

            

            #endregion construct the entire trees

            #region linking between site model and site model
            // Linking pass: each site or federation model takes its pending list from forest as
            // Children, sets Parent on every child and removes the entry, so a list is attached
            // only once. Models with no entry get an empty collection.
            for (int i = 0; i < allUnitsIncludingSitesAndDevices.Count; i++) {
                var unitModel = allUnitsIncludingSitesAndDevices[i];

                if (unitModel.UnitType == typeof(CommonLib.Site) ||
                    unitModel.UnitType == typeof(CommonLib.Channels.FederationSiteInfo)) {
                    if (forest.ContainsKey(unitModel.UID)) {
                        unitModel.Children = forest[unitModel.UID];
                        foreach (UnitModel child in unitModel.Children) {
                            child.Parent = unitModel;
                        }
                        forest.Remove(unitModel.UID);
                    } else {
                        unitModel.Children = new ObservableCollection<EnhancedTreeViewItem>();
                    }
                }
            }

            // Only the children of the first root are sorted with order type 1. Indexing [0]
            // assumes at least one root exists, which needs the default site among the units.
            for (int i = 0; i < tempRootUnits[0].Children.Count; i++) {
                SortEnhancedTree(((UnitModel)tempRootUnits[0].Children[i]), 1);
            }

            return tempRootUnits;
            #endregion
        }

        /// <summary>
        /// Builds the local-only tree. Only sites whose SystemGuid is the local system's are
        /// placed, and channels are mapped to sites through the site table's direct children. Unit
        /// order matters as in the federation builder, and here also because cameraSiteDictionary
        /// is filled while sites are processed, before any device.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> SortUnitListAsUnitModel( IEnumerable<CommonLib.BaseObj> units , List<Type> typeFilter) {
            ObservableCollection<EnhancedTreeViewItem> tempRootUnits = new ObservableCollection<EnhancedTreeViewItem>();

            var sites = from e in units.Where(e => e is CommonLib.Site).OrderBy(e => ((CommonLib.BaseUnit)e).Name)
                        select new UnitModel(e, new ObservableCollection<EnhancedTreeViewItem>());

            var devices = from e in units.Where(e => typeFilter.Exists(t => t == e.GetType()) && !(e is CommonLib.Site))
                                        .OrderBy(e => (e.GetType() == typeof(CommonLib.Channels.Recorder)) ? 2 :
                                                        ((e is CommonLib.Channels.Camera) ? 3 :
                                                        ((e.GetType() == typeof(CommonLib.Channels.Sensor)) ? 4 :
                                                        ((e.GetType() == typeof(CommonLib.Channels.Relay)) ? 5 :
                                                         ((e.GetType() == typeof(CommonLib.Channels.Epos)) ? 6 : 7)))))
                          select new UnitModel(e, new ObservableCollection<EnhancedTreeViewItem>());

            List<UnitModel> total = sites.ToList();
            total.AddRange(devices.ToList());

            Dictionary<Guid, ObservableCollection<EnhancedTreeViewItem>> forest = new Dictionary<Guid, ObservableCollection<EnhancedTreeViewItem>>();


            cameraSiteDictionary.Clear();
            deviceDictionary.Clear();
            // Unlike the federation builder, this one also rebuilds siteTableChannelsDictionary.
            siteTableChannelsDictionary.Clear();

            // 사이트 테이블로부터 디바이스와 카메라 쌍을 가져오자.
            {
                SiteTable siteTable = m_DataCenter.GetSiteTable(DEF_VALUE.DEFAULT_SITE_UID);
                ChannelNode siteItem = siteTable.GetNode(DEF_VALUE.DEFAULT_SITE_UID);
                List<ChannelNode> channelList = CMCommUtil.GetAllChildrenFromASite(siteItem);
                channelList = siteTable.List.Where(x => x.m_nChannelType == CommonLib.CHANNEL_TYPE.CHANNEL_TYPE_SITE).ToList();

                // Each site node's direct non-site children are recorded once per site Uuid; if a
                // Uuid repeats, the first occurrence wins.
                foreach (var node in channelList)
                {
                    List<ChannelNode> subnodeList = node.m_lstChild.Where(x => x.m_nChannelType != CommonLib.CHANNEL_TYPE.CHANNEL_TYPE_SITE).ToList();
                    if (subnodeList != null)
                        if (siteTableChannelsDictionary.ContainsKey(node.m_Uuid) == false)
                            siteTableChannelsDictionary[node.m_Uuid] = subnodeList;
                }
            }
            
            

            #region construct the entire trees
            for (int i = 0; i < total.Count; i++) {
                //# Site Founding Criterion.
                //  1.1) Major)) <Site>.uuid == CommonLib.DEF_VALUE.DEFAULT_SITE_GUID 
                //  1.2) <Site> hasFederatedSite == TRUE
                //  1.3) <Site> Admin could search any Sites, but could not into the others.

                //# Device Founding Criterion.
                // 2.1 <Site> HasDevice == FALSE, <Device>mapped by <Site>.OrderingList
                // 2.2 <Site> HasDevice == TRUE,  <Device>ORG
                var unitModel = total[i];

                // Sites from other systems fail this test and match no other branch, so they are
                // left out of this tree entirely.
                if (unitModel.UnitType == typeof(CommonLib.Site) &&
                    ((CommonLib.Site)unitModel.BaseUnit).SystemGuid == DEF_VALUE.LOCAL_SYSTEM_GUID) {//#fed : 최하단 로컬사이트만!!

                    // The indexer throws KeyNotFoundException when the site has no node in the
                    // site table, so every local site passed in needs one.
                    var siteChannels = siteTableChannelsDictionary[unitModel.UID];
                    if (siteChannels == null)
                        continue;

                    // Every channel of the site is mapped to this model. Because sites precede all
                    // devices in total, the mapping is complete before any channel is placed.
                    foreach (var child in siteChannels)
                        cameraSiteDictionary[child.m_Uuid] = unitModel;

                    if (unitModel.UID == CommonLib.DEF_VALUE.DEFAULT_SITE_UID) {
                        // Default Site의 경우에는 Root에 들어감.
                        tempRootUnits.Add(unitModel);
                    } else {
                        // Site
                        if (forest.ContainsKey(unitModel.ParentUuid) == false) {
                            forest[unitModel.ParentUuid] = new ObservableCollection<EnhancedTreeViewItem>();
                        }

                        forest[unitModel.ParentUuid].Add(unitModel);
                    }
                } else if (unitModel.UnitType == typeof(CommonLib.Channels.Recorder)) {
                    deviceDictionary[unitModel.UID] = unitModel;
                } 

                // 2.2 <Site> HasDevice == TRUE,  <Device>ORG LOGIC BEGIN
                else if (unitModel.UnitType == typeof(CommonLib.Channels.Camera) ||
                         unitModel.UnitType == typeof(CommonLib.Channels.Sensor) ||
                         unitModel.UnitType == typeof(CommonLib.Channels.Relay) ||
                         unitModel.UnitType == typeof(CommonLib.Channels.Epos)) {
                    if (cameraSiteDictionary.ContainsKey(unitModel.UID)) {
                        UnitModel parentSite = cameraSiteDictionary[unitModel.UID];

                        // 2.1 <Site> HasDevice == FALSE, <Device>mapped by <Site>.OrderingList  LOGIC BEGIN
                        if (parentSite == null) {
                            LogLib.LogManager.OutputDebugString( 1, this, string.Format (
                                                                            "[SortUnitListAsUnitModel_WithFederation] [could not find Channel{0} 's parent Site ] : TIME({1})" , 
                                                                            unitModel.UID , DateTime.Now
                                                                            ), SUB_LOG_TYPE.SUB_LOG_TYPE_ERROR );
                        } else {
                            if (forest.ContainsKey(parentSite.UID) == false) {
                                forest[parentSite.UID] = new ObservableCollection<EnhancedTreeViewItem>();
                            }

                            //Devices have created already to Forest..then..
                            UnitModel device = (UnitModel)forest[parentSite.UID].ToList().Find(d => ((UnitModel)d).UID == unitModel.ParentUuid);
                      
                            // Create. 
                            if (device == null) {
                                // Unlike the federation builder, the per-site device node is
                                // created here with an explicit empty child collection.
                                device = new UnitModel(deviceDictionary[unitModel.ParentUuid].BaseUnit, new ObservableCollection<EnhancedTreeViewItem>());

                                forest[parentSite.UID].Add(device);
                                device.Parent = parentSite;
                            }

                            CommonLib.Site.Ordering deviceOrdering = new CommonLib.Site.Ordering();
                            deviceOrdering = ((CommonLib.Site)parentSite.Unit).m_lstOrdering.FirstOrDefault(a => a.m_nDeviceID == device.UID);
                            if ( deviceOrdering != null )
                                device.OrderingNumber = (int)deviceOrdering.m_nOrderingNumber;

                            // sort the cameras belong to a site by created
                            int newIndex = device.Children.IndexOf(device.Children.FirstOrDefault(b => ((UnitModel)b).CreateTime > unitModel.CreateTime));
                            if (newIndex == -1)
                                device.Children.Add(unitModel);
                            else
                                device.Children.Insert(newIndex, unitModel);

                            unitModel.Parent = device;
                            // After each insertion the device's children are replaced by a new
                            // collection sorted by CreateTime. OrderBy is stable, so channels with
                            // equal times keep their insertion order.
                            device.Children = new ObservableCollection<EnhancedTreeViewItem>(device.Children.OrderBy(x => ((UnitModel)x).CreateTime));
                        }
                    }
                }
                // 2.1 <Site> HasDevice == FALSE, <Device>mapped by <Site>.OrderingList  LOGIC END
            }
            #endregion construct the entire trees

            #region linking between site model and site model
            // Only sites are linked here, since this tree has no federation nodes.
            for (int i = 0; i < total.Count; i++) {
                var unitModel = total[i];
                if (unitModel.UnitType == typeof(CommonLib.Site)) {
                    if (forest.ContainsKey(unitModel.UID)) {
                        unitModel.Children = forest[unitModel.UID];
                        foreach (UnitModel child in unitModel.Children) {
                            child.Parent = unitModel;
                        }
                        forest.Remove(unitModel.UID);
                    } else {
                        unitModel.Children = new ObservableCollection<EnhancedTreeViewItem>();
                    }
                }
            }

            // Every root is sorted with order type 1, which recurses into nested sites.
            for (int i = 0; i < tempRootUnits.Count; i++) {
                SortEnhancedTree(((UnitModel)tempRootUnits[i]), 1);
            }

            return tempRootUnits;
            #endregion
        }

        /// <summary>
        /// Reorders a single level. Site children and federation-site configs stay on top in their
        /// current order, followed by device-type children in ascending OrderingNumber, with ties
        /// keeping their order. Children matching neither filter, such as channels, are not carried
        /// into the new collection.
        /// </summary>
        public void DisplayOrderingTree(EnhancedTreeViewItem rootItem) {
            ObservableCollection<EnhancedTreeViewItem> tempNodes = new ObservableCollection<EnhancedTreeViewItem>(
                (
                rootItem.Children.Where(x => ((CommonLib.BaseUnit)((UnitModel)x).Unit).ChannelType == CommonLib.CHANNEL_TYPE.CHANNEL_TYPE_SITE ||
                                             (((UnitModel)x).Unit is CommonLib.Channels.BaseConfig && ((CommonLib.Channels.BaseConfig)((UnitModel)x).Unit).ConfigType == CommonLib.Channels.CONFIGURATION_TYPE.TYPE_FEDERATION_SITE)))
                .Concat
                (
                rootItem.Children.Where(x => ((CommonLib.BaseUnit)((UnitModel)x).Unit).ChannelType == CommonLib.CHANNEL_TYPE.CHANNEL_TYPE_DEVICE)
                .OrderBy(x => ((UnitModel)x).OrderingNumber)
                )
            );

            rootItem.Children = tempNodes;
        }

        /// <summary>
        /// Refreshes names and ordering numbers after units change; linearDevices must already be
        /// filled by SetUnits. For a Site, each ordering entry whose device is in deviceDictionary
        /// sets that model's OrderingNumber. These are the recorder models indexed during the
        /// build, which are separate objects from the per-site device nodes in the tree.
        /// </summary>
        public void UpdateUnitList( IEnumerable<CommonLib.BaseObj> updatedUnits ) {
            // Update units listed in lineardevices
            List<UnitModel> children;
            foreach ( var unit in updatedUnits ) {
                // Site 속성변경에 따른 ordering number 반영
                if ( linearDevices.ContainsKey( unit.Uuid ) )
                    children = linearDevices[unit.Uuid];
                else
                    children = new List<UnitModel>();
                if ( unit is CommonLib.Site ) {
                    CommonLib.Site tempSite = (CommonLib.Site)unit;
                    foreach (CommonLib.Site.Ordering ordering in tempSite.m_lstOrdering)
                    {
                        {
                            if (!deviceDictionary.ContainsKey(ordering.m_nDeviceID))
                            {
                                continue;
                            }
                            var device = deviceDictionary[ordering.m_nDeviceID];
                            // FirstOrDefault picks the first entry for the device, so if a site
                            // lists a device twice, the first ordering number is applied both
                            // times.
                            device.OrderingNumber = (int)tempSite.m_lstOrdering.FirstOrDefault(a => a.m_nDeviceID == device.UID).m_nOrderingNumber;
                        }
                    }
                }

                // Every model showing this unit is renamed. Layouts always use Name; Recorders and
                // Cameras use Name2 when App.GetUseDeviceName() is on and Name otherwise; other
                // units use BaseUnit.Name. The header image strings are then refreshed for each
                // renamed model.
                foreach (var child in children) {
                    if (child != null) {
                        // 1. 기본적으로 기기이름 사용 옵션이 켜져있으면 장치이름으로 사용한다.
                        // 2. 장치 카메라 이름을 업데이트하는 역할을 한다.
                        if( App.GetUseDeviceName() )
                            child.Name = 
                                ( unit.GetType() == typeof( CommonLib.Channels.Layout ) ) ? ( (CommonLib.Channels.Layout)unit ).Name :
                                    ( ( unit.GetType() == typeof( CommonLib.Channels.Recorder ) ) ? ( (CommonLib.Channels.Recorder)unit ).Name2 :
                                        ( ( unit is CommonLib.Channels.Camera ) ? ( (CommonLib.Channels.Camera)unit ).Name2 :
                                                ( (CommonLib.BaseUnit)unit ).Name
                                        )
                                    );
                        else
                            child.Name =
                                ( unit.GetType() == typeof( CommonLib.Channels.Layout ) ) ? ( (CommonLib.Channels.Layout)unit ).Name :
                                    ( ( unit.GetType() == typeof( CommonLib.Channels.Recorder ) ) ? ( (CommonLib.Channels.Recorder)unit ).Name :
                                        ( ( unit is CommonLib.Channels.Camera ) ? ( (CommonLib.Channels.Camera)unit ).Name :
                                                ( (CommonLib.BaseUnit)unit ).Name
                                        )
                                    );

                        child.UpdateTreeViewItemHeaderImageStrings();
                    }
                }
            }
        }

        /// <summary>
        /// Re-applies the use-device-name option to every root subtree through
        /// CMCommUtil.RefreshDeviceAndCameraName.
        /// </summary>
        public void UpdateDeviceAndCameraNameByUseDeviceNameOption()
        {
            for (int i = 0; i < RootUnits.Count; i++) { // only one root Item
                CMCommUtil.RefreshDeviceAndCameraName(RootUnits[i]);
            }
        }

        /// <summary>
        /// Sorts the first root's subtree with order type 1, putting devices in OrderingNumber then
        /// CreateTime order.
        /// </summary>
        public void OrderByUIDExecute() {
            SortEnhancedTree(RootUnits[0], 1);
        }

        /// <summary>
        /// Sorts the first root's subtree with order type 0, putting devices in Name order.
        /// </summary>
        public void OrderByNameExecute() {
            SortEnhancedTree(RootUnits[0], 0);
        }

        /// <summary>
        /// Rebuilds the children of a site or federation node and then recurses; any other node, or
        /// one with null Children, is left unchanged. Type 0 orders devices by Name, type 1 by
        /// OrderingNumber then CreateTime, and type 2 sorts sites, federation nodes and devices as
        /// described below; other values change nothing but still recurse. Every type keeps only
        /// sites, federation nodes and device-type Recorder units, so other children at this level
        /// are dropped.
        /// </summary>
        public void SortEnhancedTree( EnhancedTreeViewItem rootItem ,int orderType) 
        {
            if (((UnitModel)rootItem).Unit is CommonLib.Site == false &&
                ((UnitModel)rootItem).Unit is CommonLib.Channels.FederationSiteInfo == false)
                return;

            if (rootItem.Children == null)
                return;

            if (orderType == 0) {
                // Types 0 and 1 keep child sites and federation nodes of exact type in their
                // current order ahead of the devices.
                ObservableCollection<EnhancedTreeViewItem> tempNodes = new ObservableCollection<EnhancedTreeViewItem>(
                    (
                   rootItem.Children.Where(x => ((UnitModel)x).Unit.GetType() == typeof(CommonLib.Site) || ((UnitModel)x).Unit.GetType() == typeof(CommonLib.Channels.FederationSiteInfo))
                    .Concat
                    (
                   rootItem.Children.Where(x => ((UnitModel)x).Unit is CommonLib.Channels.Recorder && ((CommonLib.BaseUnit)((UnitModel)x).Unit).ChannelType == CommonLib.CHANNEL_TYPE.CHANNEL_TYPE_DEVICE).OrderBy(x => ((UnitModel)x).Name))
                    )
                );

                rootItem.Children = tempNodes;
            } else if (orderType == 1) {
                // Example for type 1: devices with (OrderingNumber, CreateTime) of (2, t5), (1,
                // t9) and (2, t3) come out as (1, t9), (2, t3), (2, t5).
                ObservableCollection<EnhancedTreeViewItem> tempNodes = new ObservableCollection<EnhancedTreeViewItem>(
                   (
                   rootItem.Children.Where(x => ((UnitModel)x).Unit.GetType() == typeof(CommonLib.Site) || ((UnitModel)x).Unit.GetType() == typeof(CommonLib.Channels.FederationSiteInfo))
                    .Concat
                    (
                   rootItem.Children.Where(x => ((UnitModel)x).Unit is CommonLib.Channels.Recorder && ((CommonLib.BaseUnit)((UnitModel)x).Unit).ChannelType == CommonLib.CHANNEL_TYPE.CHANNEL_TYPE_DEVICE).OrderBy(x => ((UnitModel)x).OrderingNumber).ThenBy(y => ((UnitModel)y).CreateTime))
                   )
                );

                rootItem.Children = tempNodes;
            } else if (orderType == 2) {
                // Type 2 matches sites with 'is' rather than by exact type, sorts them and the
                // federation nodes by Name and puts devices in CreateTime order.
                ObservableCollection<EnhancedTreeViewItem> tempNodes = new ObservableCollection<EnhancedTreeViewItem>(
                    (
                       (
                       rootItem.Children.Where(x => ((UnitModel)x).Unit is CommonLib.Site).OrderBy(y => ((UnitModel)y).Name)
                       .Concat
                       (
                       rootItem.Children.Where(x => ((UnitModel)x).Unit is CommonLib.Channels.FederationSiteInfo).OrderBy(y => ((UnitModel)y).Name)
                       )
                        )
                       .Concat
                       (
                       rootItem.Children.Where(x => ((UnitModel)x).Unit is CommonLib.Channels.Recorder && ((CommonLib.BaseUnit)((UnitModel)x).Unit).ChannelType == CommonLib.CHANNEL_TYPE.CHANNEL_TYPE_DEVICE).OrderBy(x => ((UnitModel)x).CreateTime))
                    )
                );

                rootItem.Children = tempNodes;
            }


            // Recursion descends only into child sites and federation nodes of exact type, so
            // channel order under device nodes is never changed here.
            for (int i = 0; i < rootItem.Children.Count; i++) {
                EnhancedTreeViewItem item = rootItem.Children[i];
                if (((UnitModel)item).Unit.GetType() == typeof(CommonLib.Site) || ((UnitModel)item).Unit.GetType() == typeof(CommonLib.Channels.FederationSiteInfo)) {
                    SortEnhancedTree(item, orderType);
                }
            }
        }


        /// <summary>
        /// Dispatches to the owning view model's search by exact runtime type. baseViewModel must
        /// be set, and any type not listed does nothing.
        /// </summary>
        public void FindObjectExecute() {
            // 선택트리마다 동작이 다름.
            if (baseViewModel.GetType() == typeof(DeviceToSiteViewModel)) {
                ((DeviceToSiteViewModel)baseViewModel).FindSiteObjectExcute();
            } else if (baseViewModel.GetType() == typeof(SiteToUserGroupViewModel)) {
                ((SiteToUserGroupViewModel)baseViewModel).FindSiteObjectExcute();
            } else if (baseViewModel.GetType() == typeof(PresetViewModel)) {
                ((PresetViewModel)baseViewModel).FindObjectExcute();
            } else if (baseViewModel.GetType() == typeof(EditLayoutViewModel)) {
                ((EditLayoutViewModel)baseViewModel).FindObjectExcute();
            } else if (baseViewModel.GetType() == typeof(LivePanoramaManagementViewModel)) {
                ((LivePanoramaManagementViewModel)baseViewModel).FindObjectExcute();
            } else if (baseViewModel.GetType() == typeof(GMapManagementViewModel)) {
                ((GMapManagementViewModel)baseViewModel).FindObjectExcute();
            }
        }

        /// <summary>
        /// Each read creates a new RelayCommand that wraps the matching Execute method.
        /// </summary>
        public ICommand OrderByUIDCommand {
            get { return new RelayCommand(OrderByUIDExecute); }
        }

        public ICommand OrderByNameCommand {
            get { return new RelayCommand(OrderByNameExecute); }
        }

        public ICommand FindObjectCommand {
            get { return new RelayCommand(FindObjectExecute); }
        }
    }
}
