/*
 * Backs the layout-editing screen. Setting SelectedLayout sets its screen-mode flags, owner group
 * and PTZ camera list, and clears camera slots that are not in the site tree. Several setters
 * write straight into the selected Layout object: SelectedOwnerGroup sets its ownership and
 * SelectedPTZ sets its panorama camera. The site and user-group trees must be filled through
 * SetUnitsForSiteTree and SetUnitsForUserGroupTree before a Layout is selected, because
 * SelectedLayout iterates OwnerGroupList and filters cameras by the site tree's
 * cameraSiteDictionary. Map point coordinates pass in through OnGetGpsData and back out through
 * GetGpsDataFromViewModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Interface;
using ConfigurationManager.Infrastructure;
using Microsoft.Practices.Unity;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// One object is shared through the static Instance, but the constructor is public, so other
    /// instances can also be created.
    /// </summary>
    public class EditLayoutViewModel : ObservableObject
    {
        private Interface.IMessengerService messenger;
        /// <summary>
        /// Id of the map point whose coordinates are being edited. OnGetGpsData sets it and
        /// GetGpsDataFromViewModel hands it back unchanged.
        /// </summary>
        private Guid currentCoordinatePointID;
        Dispatcher mainThreadDispatcher;
        /// <summary>
        /// The find dialog and its view model are created by FindObjectExcute. When a new layout is
        /// selected, the dialog is closed and the view model disposed, and both are set to null.
        /// </summary>
        FindObjectViewModel findViewModel;
        System.Windows.Window findDialog;
        private IDialogService dialog;

        /// <summary>
        /// Backing field for Instance, created the first time Instance is read.
        /// </summary>
        private static EditLayoutViewModel instance;
        /// <summary>
        /// Source of the camera channel list that SelectedLayout filters into PtzList.
        /// </summary>
        private CommonLib.Channels.DataCenter m_DataCenter = CommonLib.Channels.DataCenter.GetInstance();

        private AssignmentSiteViewModel assignmentSiteViewModel;
        private AssignmentUserGroupViewModel assignmentUserGroupViewModel;

        List<EnhancedTreeViewItem> mapLayouts;
        private UnitModel selectedMapLink;
        /// <summary>
        /// True means the layout is not in full screen, which is the starting state.
        /// IsUnCheckedFullScreen passes every change on to the messenger.
        /// </summary>
        private bool isUnCheckedFullScreen = true;

        private ObservableCollection<UnitModel> ownerGroupList;
        private UnitModel selectedOwnerGroup;
        private UnitModel selectedOriginLayout;
        private UnitModel selectedLayout;

        protected bool isMapLayout;
        protected bool isPanoramaLayout;
        protected bool isNormalAndPanoramaLayout;
        protected bool isMapAndPanoramaLayout;
        protected bool isMyOwnLayout;
        protected bool isVisibleOwnerView;
        protected bool isEnableOwnerView;
        protected bool isXYCoordinatesMode;
        protected bool isCoordinatePointSelected;
        protected bool isSettingCoordinate;
        protected bool isSettingWall;
        /// <summary>
        /// Choices for the hemisphere combo boxes, in the current UI language.
        /// RefreshLongitudeAndLatitudeLanguage fills them.
        /// </summary>
        List<string> longitudes;
        List<string> latitudes;
        /// <summary>
        /// A coordinate is kept as a hemisphere flag plus separate degree, minute and second floats
        /// for each axis, matching the arguments of OnGetGpsData.
        /// </summary>
        bool isEastLongitude;
        float degreesOfLongitude;
        float minutesOfLongitude;
        float secondsOfLongitude;
        bool isNorthLatitude;
        float degreesOfLatitude;
        float minutesOfLatitude;
        float secondsOfLatitude;

        private bool isNormalLayout;
        private List<EnhancedTreeViewItem> ptzList;
        private UnitModel selectedPTZ;
        /// <summary>
        /// -1 means no PTZ camera is chosen. Any index outside PtzList is treated the same way.
        /// </summary>
        private int selectedPTZIndex = -1;
        private List<string> ptzNameList;

        /// <summary>
        /// The object is created lazily on the first read.
        /// </summary>
        public static EditLayoutViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new EditLayoutViewModel();

                return instance;
            }
        }

        public List<string> Longitudes
        {
            get { return longitudes; }
            set
            {
                longitudes = value;
                RaisePropertyChanged("Longitudes");
            }
        }

        public List<string> Latitudes
        {
            get { return latitudes; }
            set
            {
                latitudes = value;
                RaisePropertyChanged("Latitudes");
            }
        }

        /// <summary>
        /// Shows the hemisphere as translated text so a combo box bound to Longitudes can select
        /// it. The setter compares the value with the translated east text, so the west text, null
        /// or any other string all store false.
        /// </summary>
        public string IsEastLongitude //방위(동경,서경)
        {
            get { return isEastLongitude ? (string)TranslationManager.Instance.Translate("IDS_CMS_EAST_LONGITUDE") : (string)TranslationManager.Instance.Translate("IDS_CMS_WEST_LONGITUDE"); }
            set
            {
                isEastLongitude =
                    value ==
                    (string)TranslationManager.Instance.Translate("IDS_CMS_EAST_LONGITUDE")
                    ? true
                    : false;
                RaisePropertyChanged("IsEastLongitude");
            }
        }

        public float DegreesOfLongitude //경도 도
        {
            get { return degreesOfLongitude; }
            set
            {
                degreesOfLongitude = value;
                RaisePropertyChanged("DegreesOfLongitude");
            }
        }

        public float MinutesOfLongitude //경도 분
        {
            get { return minutesOfLongitude; }
            set
            {
                minutesOfLongitude = value;
                RaisePropertyChanged("MinutesOfLongitude");
            }
        }

        public float SecondsOfLongitude //경도 초
        {
            get { return secondsOfLongitude; }
            set
            {
                secondsOfLongitude = value;
                RaisePropertyChanged("SecondsOfLongitude");
            }
        }

        /// <summary>
        /// Same pattern as IsEastLongitude: only the translated north text stores true, and any
        /// other value means south.
        /// </summary>
        public string IsNorthLatitude //방위(북위,남위)
        {
            get { return isNorthLatitude ? (string)TranslationManager.Instance.Translate("IDS_CMS_NORTH_LATITUDE") : (string)TranslationManager.Instance.Translate("IDS_CMS_SOUTH_LATITUDE"); }
            set
            {
                isNorthLatitude =
                    value ==
                    (string)TranslationManager.Instance.Translate("IDS_CMS_NORTH_LATITUDE")
                    ? true
                    : false;
                RaisePropertyChanged("IsNorthLatitude");
            }
        }

        public float DegreesOfLatitude //위도 도
        {
            get { return degreesOfLatitude; }
            set
            {
                degreesOfLatitude = value;
                RaisePropertyChanged("DegreesOfLatitude");
            }
        }

        public float MinutesOfLatitude //위도 분
        {
            get { return minutesOfLatitude; }
            set
            {
                minutesOfLatitude = value;
                RaisePropertyChanged("MinutesOfLatitude");
            }
        }

        public float SecondsOfLatitude //위도 초
        {
            get { return secondsOfLatitude; }
            set
            {
                secondsOfLatitude = value;
                RaisePropertyChanged("SecondsOfLatitude");
            }
        }

        public bool IsNormalLayout //일반 Layout 상태인지 유무
        {
            get { return isNormalLayout; }
            set
            {
                isNormalLayout = value;
                RaisePropertyChanged("IsNormalLayout");
            }
        }

        public List<EnhancedTreeViewItem> PtzList
        {
            get { return ptzList; }
            set
            {
                ptzList = value;
                RaisePropertyChanged("PtzList");
            }
        }

        /// <summary>
        /// Besides storing the camera, a non-null value writes its UID into the selected layout's
        /// panorama info. This assumes a Layout is selected. Null leaves the stored panorama camera
        /// as it was.
        /// </summary>
        public UnitModel SelectedPTZ
        {
            get { return selectedPTZ; }
            set
            {
                selectedPTZ = value;
                RaisePropertyChanged("SelectedPTZ");

                if (selectedPTZ != null)
                {
                    ((Layout)selectedLayout.Unit).m_PanoramaInfo.m_nPanoramaCamGUID = selectedPTZ.UID;
                }
            }
        }

        public List<string> PtzNameList
        {
            get { return ptzNameList; }
            set
            {
                ptzNameList = value;
                RaisePropertyChanged("PtzNameList");
            }
        }

        /// <summary>
        /// Turns a combo-box index into a PTZ camera. Example: with two cameras, index 1 selects
        /// the second one, while index 2 or -1 clears SelectedPTZ. When a camera results, the
        /// messenger is asked to open its media.
        /// </summary>
        public int SelectedPTZIndex
        {
            get { return selectedPTZIndex; }
            set
            {
                selectedPTZIndex = value;

                // ptzList is the backing field of PtzList, so the bounds check and the lookup read
                // the same list.
                if(selectedPTZIndex != -1 && selectedPTZIndex < ptzList.Count)
                    SelectedPTZ = (UnitModel)PtzList[selectedPTZIndex];
                else
                {
                    SelectedPTZ = null;
                }

                RaisePropertyChanged("SelectedPTZIndex");

                if (selectedPTZ != null)
                {
                    messenger.ReqMediaOpen(selectedPTZ.UID);
                }
            }
        }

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
        /// Services come from the application container. Both assignment trees are created with
        /// federation info shown, and the site tree gets a back reference to this object through
        /// baseViewModel.
        /// </summary>
        public EditLayoutViewModel()
        {
            messenger = App.GetContainer().Resolve<IMessengerService>();
            assignmentSiteViewModel = new AssignmentSiteViewModel(false);
            assignmentSiteViewModel.ShowfederationInfo = true;
            assignmentUserGroupViewModel = new AssignmentUserGroupViewModel(messenger, false, false, false, true);
            this.AssignmentUserGroupViewModel.ShowfederationInfo = true;
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            ptzList = new List<EnhancedTreeViewItem>();
            selectedPTZIndex = -1;
            // Fills Longitudes and Latitudes so the hemisphere combo boxes have items before any
            // coordinates arrive.
            RefreshLongitudeAndLatitudeLanguage();
            assignmentSiteViewModel.baseViewModel = this;
            dialog = App.GetContainer().Resolve<IDialogService>();
        }

        /// <summary>
        /// Setting the list also rebuilds MapLinkLayouts from it, keeping only layouts owned by the
        /// logged-in user group. Null entries and entries without a Layout are skipped. A null list
        /// gives an empty MapLinkLayouts.
        /// </summary>
        public List<EnhancedTreeViewItem> MapLayouts
        {
            get { return mapLayouts; }
            set
            {                
                mapLayouts = value;
                List<EnhancedTreeViewItem> tmpmapLink = new List<EnhancedTreeViewItem>() { };
                if (mapLayouts != null)
                {
                    for (int i = 0; i < mapLayouts.Count; i++)
                    {
                        UnitModel unitModel = (UnitModel)mapLayouts[i];
                        if (unitModel == null) continue;
                        Layout layout = (Layout)unitModel.Unit;
                        if (layout == null) continue;
                        // The login group is resolved again for every entry rather than once
                        // before the loop.
                        Guid loginUserGroupUID = App.GetContainer().Resolve<IConfigurationMan>().GetLoginUserGroup().Uuid;
                        if (layout.m_nOwnerShip == loginUserGroupUID) tmpmapLink.Add(unitModel);                        
                    }
                }
                // MapLinkLayouts has no setter, so the backing field is written here and both
                // change notifications are raised by hand.
                mapLinkLayouts = tmpmapLink;
                
                RaisePropertyChanged("MapLayouts");
                RaisePropertyChanged("MapLinkLayouts");
            }
        }

        public List<EnhancedTreeViewItem> MapLinkLayouts
        {
            get { return mapLinkLayouts; }
        }

        public UnitModel SelectedMapLink
        {
            get { return selectedMapLink; }
            set
            {
                selectedMapLink = value;               
                RaisePropertyChanged("SelectedMapLink");
            }
        }

        public ObservableCollection<UnitModel> OwnerGroupList
        {
            get { return ownerGroupList; }
            set
            {
                ownerGroupList = value;
                RaisePropertyChanged("OwnerGroupList");
            }
        }

        /// <summary>
        /// A non-null group writes its UID into the selected layout's ownership. Null keeps the
        /// current owner. Either way RefreshView then recomputes the owner-related flags.
        /// </summary>
        public UnitModel SelectedOwnerGroup
        {
            get { return selectedOwnerGroup; }
            set
            {
                selectedOwnerGroup = value;
                if (selectedLayout != null)
                {
                    if (selectedOwnerGroup != null)
                            ((Layout)selectedLayout.Unit).m_nOwnerShip = selectedOwnerGroup.UID;
                    RefreshView();
                }
                RaisePropertyChanged("SelectedOwnerGroup");
            }
        }

        /// <summary>
        /// Resolved from the container on every read, so it follows the current login.
        /// </summary>
        private Guid LoginUserGroupID
        {
            get
            {
                return App.GetContainer().Resolve<IConfigurationMan>().GetLoginUserGroup().Uuid;
            }
        }

        /// <summary>
        /// True only when the login user group is DEF_VALUE.DEFAULT_USER_GROUP_UID. This decides
        /// whether the owner can be edited in RefreshView.
        /// </summary>
        private bool IsAdminGroup
        {
            get
            {
                return LoginUserGroupID == DEF_VALUE.DEFAULT_USER_GROUP_UID;
            }
        }

        private List<EnhancedTreeViewItem> mapLinkLayouts;

        /// <summary>
        /// Selecting a layout changes the Layout object itself: every camera slot whose GUID is not
        /// in the site tree's cameraSiteDictionary becomes Guid.Empty. For Layout units it then
        /// recomputes the screen-mode flags, the owner group and the PTZ list. In every case it
        /// leaves coordinate and wall setting and refreshes the owner view.
        /// </summary>
        public UnitModel SelectedLayout
        {
            get { return selectedLayout; }
            set
            {
                selectedLayout = value == null ? null : value;
                if (selectedLayout != null)
                {
                    Layout layout = (Layout)selectedLayout.Unit;
                    // The loop casts Unit to Layout before the UnitType check further down.
                    for (int i = 0; i < layout.m_lstCamGUID.Length; i++)
                    {
                        if (!this.AssignmentSiteViewModel.cameraSiteDictionary.ContainsKey(layout.m_lstCamGUID[i]))
                            layout.m_lstCamGUID[i] = Guid.Empty;
                    }
                }
                
                RaisePropertyChanged("SelectedLayout");
                if (selectedLayout != null)
                { 
                    if (selectedLayout.UnitType == typeof(Layout))
                    {
                        // Example flags: LAYOUT_PANORAMA gives IsNormalLayout, IsMapLayout and
                        // IsPanoramaLayout true with both combined flags false. LAYOUT_MAP_GRID or
                        // LAYOUT_MAP_PIP gives IsNormalLayout, IsMapLayout,
                        // IsNormalAndPanoramaLayout and IsMapAndPanoramaLayout true. LAYOUT_GROUP
                        // makes all five false.
                        IsNormalLayout = ((Layout)selectedLayout.Unit).m_nScreenMode == SCREEN_MODE.LAYOUT_GROUP ? false : true;
                        IsMapLayout = ((Layout)selectedLayout.Unit).m_nScreenMode == SCREEN_MODE.LAYOUT_MAP_GRID ||
                            ((Layout)selectedLayout.Unit).m_nScreenMode == SCREEN_MODE.LAYOUT_MAP_PIP ||
                            ((Layout)selectedLayout.Unit).m_nScreenMode == SCREEN_MODE.LAYOUT_PANORAMA
                            ? true : false;
                        IsPanoramaLayout = ((Layout)selectedLayout.Unit).m_nScreenMode == SCREEN_MODE.LAYOUT_PANORAMA ? true : false;
                        IsNormalAndPanoramaLayout = !IsNormalLayout || isPanoramaLayout ? false : true;
                        IsMapAndPanoramaLayout = !isMapLayout || isPanoramaLayout ? false : true;

                        // Cleared first so that a layout whose owner is not in the list ends with
                        // no selection. Each match goes through the setter, which writes the same
                        // UID back and calls RefreshView. If several entries match, the last one
                        // wins.
                        this.SelectedOwnerGroup = null;
                        foreach (var item in OwnerGroupList)
                        {
                            if (item.UID == ((Layout)selectedLayout.Unit).m_nOwnerShip)
                                this.SelectedOwnerGroup = item;
                        }

                        // Keeps cameras whose Capability has the PTZ_CONTROL bit, whose
                        // ChannelSubType has the FIXED_PTZ or PTZ bit, and which appear in the
                        // site tree. Names and models are built in the same order, so a combo-box
                        // index lines up with PtzList.
                        List<BaseUnit> fixedPTZList = m_DataCenter.GetChannelList(CHANNEL_TYPE.CAMERA);
                        fixedPTZList = (from item in fixedPTZList
                                        where ((long)item.Capability & (long)CONFIG_CAP_INDEX.PTZ_CONTROL) == (long)CONFIG_CAP_INDEX.PTZ_CONTROL
                                              && (((long)(item as Camera).ChannelSubType & (long)UNIT_CHANNEL_SUBTYPE.FIXED_PTZ) == (long)UNIT_CHANNEL_SUBTYPE.FIXED_PTZ
                                                  || ((long)(item as Camera).ChannelSubType & (long)UNIT_CHANNEL_SUBTYPE.PTZ) == (long)UNIT_CHANNEL_SUBTYPE.PTZ)
                                              && this.AssignmentSiteViewModel.cameraSiteDictionary.ContainsKey((item as Camera).Uuid)
                                        select item).ToList();
                        List<EnhancedTreeViewItem> newPtzList = new List<EnhancedTreeViewItem>();
                        List<string> fixedPtzNameList = new List<string>();
                        // The old list is emptied before a new list replaces it.
                        ptzList.Clear();
                        foreach (var fixedPTZ in fixedPTZList)
                        {
                            UnitModel ptz = new UnitModel(fixedPTZ);
                            newPtzList.Add(ptz);
                            fixedPtzNameList.Add(ptz.Name);
                        }

                        PtzNameList = fixedPtzNameList;
                        PtzList = newPtzList;
                        // Resets the PTZ choice to none. Since SelectedPTZ becomes null, the
                        // layout keeps its stored panorama camera and no media is opened.
                        SelectedPTZIndex = -1;
                    }

                    // A find dialog opened for the previous layout is closed, and its view model
                    // disposed, whenever a new layout is selected.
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
               
                IsSettingCoordinate = false;
                IsSettingWall = false;

                // With no layout, only the panorama flag is cleared. The other screen-mode flags
                // keep their last values.
                if (selectedLayout == null)
                    IsPanoramaLayout = false;

                RefreshView();
                // IsVisibleWallView is computed with no backing field, so its change is raised
                // here by hand.
                RaisePropertyChanged("IsVisibleWallView");
            }
        }

        /// <summary>
        /// Stored without a change notification, so bindings do not see updates.
        /// </summary>
        public UnitModel SelectedOriginLayout
        {
            get { return selectedOriginLayout; }
            set
            {
                selectedOriginLayout = value;
            }
        }

        public bool IsMapLayout
        {
            get { return isMapLayout; }
            set
            {
                isMapLayout = value;
                RaisePropertyChanged("IsMapLayout");
            }
        }

        public bool IsPanoramaLayout
        {
            get { return isPanoramaLayout; }
            set
            {
                isPanoramaLayout = value;
                RaisePropertyChanged("IsPanoramaLayout");
            }
        }

        public bool IsNormalAndPanoramaLayout
        {
            get { return isNormalAndPanoramaLayout; }
            set
            {
                isNormalAndPanoramaLayout = value;
                RaisePropertyChanged("IsNormalAndPanoramaLayout");
            }
        }

        public bool IsMapAndPanoramaLayout
        {
            get { return isMapAndPanoramaLayout; }
            set
            {
                isMapAndPanoramaLayout = value;
                RaisePropertyChanged("IsMapAndPanoramaLayout");
            }
        }

        public bool IsMyOwnLayout
        {
            get { return isMyOwnLayout; }
            set
            {
                isMyOwnLayout = value;
                RaisePropertyChanged("IsMyOwnLayout");
            }
        }

        public bool IsVisibleOwnerView
        {
            get { return isVisibleOwnerView; }
            set
            {
                isVisibleOwnerView = value;
                RaisePropertyChanged("IsVisibleOwnerView");
            }
        }

        public bool IsEnableOwnerView
        {
            get { return isEnableOwnerView; }
            set
            {
                isEnableOwnerView = value;
                RaisePropertyChanged("IsEnableOwnerView");
            }
        }

        public bool IsXYCoordinatesMode
        {
            get { return isXYCoordinatesMode; }
            set
            {
                isXYCoordinatesMode = value;
                RaisePropertyChanged("IsXYCoordinatesMode");
            }
        }

        public bool IsCoordinatePointSelected
        {
            get { return isCoordinatePointSelected; }
            set
            {
                isCoordinatePointSelected = value;
                RaisePropertyChanged("IsCoordinatePointSelected");
            }
        }

        public bool IsSettingCoordinate
        {
            get { return isSettingCoordinate; }
            set
            {
                isSettingCoordinate = value;
                RaisePropertyChanged("IsSettingCoordinate");
            }
        }

        public bool IsSettingWall
        {
            get { return isSettingWall; }
            set
            {
                isSettingWall = value;
                RaisePropertyChanged("IsSettingWall");
            }
        }

        /// <summary>
        /// True only when the MAP_WALL_VIEW license is active, a layout is selected and it is a map
        /// layout.
        /// </summary>
        public bool IsVisibleWallView
        {
            get
            {
                if (CommonLib.LicenseHandler.CheckActivation(LICENSE_CAP.MAP_WALL_VIEW) && SelectedLayout != null && IsMapLayout == true)
                    return true;
                else
                    return false;              
            }
        }

        /// <summary>
        /// Each assignment is passed to the messenger, even when the value is unchanged.
        /// </summary>
        public bool IsUnCheckedFullScreen
        {
            get { return isUnCheckedFullScreen; }
            set
            {
                isUnCheckedFullScreen = value;
                messenger.LayoutFullScreen(isUnCheckedFullScreen);
                RaisePropertyChanged("IsUnCheckedFullScreen");
            }
        }

        /// <summary>
        /// Walks up the Parent chain and checks ancestors only, not the item itself. It returns
        /// true at the first ancestor Layout in LAYOUT_GROUP mode. It returns false when it reaches
        /// a missing parent, a parent that is not a UnitModel, or a parent whose unit is not a
        /// Layout.
        /// </summary>
        bool IsExistParentLayoutGroup(UnitModel unitModel)
        {
            if (unitModel.Parent == null) return false;
            UnitModel parent = unitModel.Parent as UnitModel;
            if (parent == null) return false;
            Layout parentLayout = parent.Unit as Layout;
            if (parentLayout == null) return false;

            if (parentLayout.m_nScreenMode == SCREEN_MODE.LAYOUT_GROUP) return true;
            return IsExistParentLayoutGroup(unitModel.Parent as UnitModel);
        }

        /// <summary>
        /// Owner editing is allowed only for the admin group, and only when the layout has no
        /// layout-group ancestor. With no layout selected, editing is off.
        /// </summary>
        public void RefreshView()
        {
            if (selectedLayout != null)
            {
                if (this.IsAdminGroup)
                {
                    IsEnableOwnerView = true;
                    Layout layout = (Layout)selectedLayout.Unit;
                    if (layout.m_nScreenMode == SCREEN_MODE.LAYOUT_GROUP)
                        IsEnableOwnerView = true; //layout 그룹일때는 OwnerView 변경 가능(임시)
                    if (IsExistParentLayoutGroup(selectedLayout))
                        IsEnableOwnerView = false; //layout 그룹의 child layout은 OwnerView 변경 불가능
                }
                else
                {
                    IsEnableOwnerView = false;
                }
            }
            else
                IsEnableOwnerView = false;

            // A layout with an empty owner counts as the user's own. Otherwise it is the user's
            // own only when the owner matches the login group. Nothing here sets
            // IsVisibleOwnerView back to false.
            if (selectedLayout != null)
            {
                Layout layout = (Layout)selectedLayout.Unit;
                if (layout.m_nOwnerShip == Guid.Empty)
                    IsMyOwnLayout = true;
                else
                    IsMyOwnLayout = LoginUserGroupID == layout.m_nOwnerShip;

                IsVisibleOwnerView = true;
            }
        }

        /// <summary>
        /// Rebuilds both hemisphere lists in the current language, east and north first. Call it
        /// after a language change so the lists match the translated values the hemisphere
        /// properties return.
        /// </summary>
        public void RefreshLongitudeAndLatitudeLanguage()
        {
            Longitudes = new List<string>() { (string)TranslationManager.Instance.Translate("IDS_CMS_EAST_LONGITUDE"), (string)TranslationManager.Instance.Translate("IDS_CMS_WEST_LONGITUDE") };
            Latitudes = new List<string>() { (string)TranslationManager.Instance.Translate("IDS_CMS_NORTH_LATITUDE"), (string)TranslationManager.Instance.Translate("IDS_CMS_SOUTH_LATITUDE") };
        }

        public void SetUnitsForSiteTree(IEnumerable<BaseObj> units)
        {
            // The federation-info flag is set again before every load.
            assignmentSiteViewModel.ShowfederationInfo = true;
            assignmentSiteViewModel.SetUnits(units);
        }

        public void SetUnitsForUserGroupTree(IEnumerable<BaseObj> units)
        {
            // The owner list is rebuilt from the same units given to the user-group tree.
            assignmentUserGroupViewModel.SetUnits(units);
            MakeOwnerGroupList(units);
        }

        /// <summary>
        /// Only objects whose exact type is UserGroup and whose group type is not FEDERATION become
        /// owner choices. Subclasses fail the exact type test. When no owner is selected yet, the
        /// first group matching the current layout's owner is chosen.
        /// </summary>
        void MakeOwnerGroupList(IEnumerable<BaseObj> units)
        {
            ObservableCollection<UnitModel> ownerGroupList = new ObservableCollection<UnitModel>();
            var groups = from e in units
                         where e.GetType() == typeof(CommonLib.Channels.UserGroup) && ((CommonLib.Channels.UserGroup)e).m_userGroupType != USER_GROUP_TYPE.FEDERATION
                         select new UnitModel((BaseConfig)e);

            foreach (UnitModel group in groups)
            {
                ownerGroupList.Add(group);
            }

            // A new collection replaces the old one, so SelectedOwnerGroup may still point to an
            // item from the previous list.
            OwnerGroupList = ownerGroupList;
            if (SelectedOwnerGroup == null)
            {                
                if (SelectedLayout != null)
                {
                    Layout currentLayout = (Layout)selectedLayout.Unit;
                    for (int i = 0; i < OwnerGroupList.Count; i++)
                    {
                        if (currentLayout.m_nOwnerShip == OwnerGroupList[i].UID)
                        {
                            SelectedOwnerGroup = OwnerGroupList[i];
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Leaves full screen only when it is active, which avoids an extra messenger call when
        /// full screen is already off.
        /// </summary>
        public void EscFullScreenCommandExecute()
        {
            if (IsUnCheckedFullScreen == false)
                IsUnCheckedFullScreen = true;
        }

        public RelayCommand EscFullScreenCommand
        {
            get
            {
                // Each read of the property returns a new command object.
                return new RelayCommand(EscFullScreenCommandExecute);
            }
        }

        public RelayCommand SetCoordinateCommand
        {
            get
            {
                return new RelayCommand(SetCoordinateExecute);
            }
        }

        /// <summary>
        /// Coordinate setting and wall setting exclude each other. Entering one mode always turns
        /// the other off.
        /// </summary>
        void SetCoordinateExecute()
        {
            IsSettingCoordinate = true;
            IsSettingWall = false;
        }

        public RelayCommand SetWallCommand
        {
            get
            {
                return new RelayCommand(SetWallExecute);
            }
        }

        void SetWallExecute()
        {
            IsSettingWall = true;
            IsSettingCoordinate = false;
        }

        public RelayCommand CompleteCoordinateSettingCommand
        {
            get
            {
                return new RelayCommand(CompleteCoordinateSettingExecute);
            }
        }

        /// <summary>
        /// Completing either setting mode turns both modes off.
        /// </summary>
        void CompleteCoordinateSettingExecute()
        {
            IsSettingCoordinate = false;
            IsSettingWall = false;
        }

        public RelayCommand CompleteWallSettingCommand
        {
            get
            {
                return new RelayCommand(CompleteWallSettingExecute);
            }
        }

        void CompleteWallSettingExecute()
        {
            IsSettingWall = false;
            IsSettingCoordinate = false;
        }

        /// <summary>
        /// Takes the data of the map point that was clicked. Guid.Empty means no point is selected.
        /// Hemisphere fields are written directly because their public setters take translated
        /// text, so their change notifications are raised by hand.
        /// </summary>
        public void OnGetGpsData(Guid Id, MAP_COORD_TYPE nMapCoordType, bool bEast, float lonDo, float lonBun, float lonCho, bool bNorth, float latDon, float latBun, float latCho)
        {
            currentCoordinatePointID = Id;
            IsCoordinatePointSelected = Id != Guid.Empty;
            IsXYCoordinatesMode = (nMapCoordType == MAP_COORD_TYPE.x_y_COORD);
            isEastLongitude = bEast;
            RaisePropertyChanged("IsEastLongitude");
            DegreesOfLongitude = lonDo;
            MinutesOfLongitude = lonBun;
            SecondsOfLongitude = lonCho;
            isNorthLatitude = bNorth;
            RaisePropertyChanged("IsNorthLatitude");
            DegreesOfLatitude = latDon;
            MinutesOfLatitude = latBun;
            SecondsOfLatitude = latCho;
        }

        /// <summary>
        /// The reverse of OnGetGpsData: it copies the edited values into the caller's variables. XY
        /// mode maps to x_y_COORD and any other state to GPS_COORD.
        /// </summary>
        public void GetGpsDataFromViewModel(ref Guid Id, ref MAP_COORD_TYPE nMapCoordType, ref bool bEast, ref float lonDo, ref float lonBun, ref float lonCho, ref bool bNorth, ref float latDon, ref float latBun, ref float latCho)
        {
            Id = currentCoordinatePointID;
            nMapCoordType = isXYCoordinatesMode ? MAP_COORD_TYPE.x_y_COORD : MAP_COORD_TYPE.GPS_COORD;
            bEast = isEastLongitude;
            lonDo = degreesOfLongitude;
            lonBun = minutesOfLongitude;
            lonCho = secondsOfLongitude;
            bNorth = isNorthLatitude;
            latDon = degreesOfLatitude;
            latBun = minutesOfLatitude;
            latCho = secondsOfLatitude;
        }

        /// <summary>
        /// The first call creates the find view model and window. Later calls close the open window
        /// and show a new one for the same view model. After a layout change both are null again,
        /// so the next call starts fresh.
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
    }
}
