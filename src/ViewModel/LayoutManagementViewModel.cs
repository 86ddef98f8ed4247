/*
 * Maintains the layout tree for the configuration screen and keeps the edit view model and its
 * map-link list in step with it. Unit lists arrive as messenger messages: the GetUnitList handler
 * builds the tree under rootItem, and the add, delete and update handlers patch it later. After
 * each of these changes, linearDevices is rebuilt or extended as a UID-to-model index. The add and
 * delete commands only validate, show dialogs and send requests through configMan; in the code
 * shown, the tree itself changes only inside the message handlers. RefreshView runs after loads,
 * additions and updates to hide and colour layouts for the logged-in user group.
 */
#region namespace
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Localization = ConfigurationManager.Infrastructure.Localization;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

using CommonLib;
using CommonLib.Channels;
using CommonLib.CommandSet;
using CommonLib.License;

using Microsoft.Practices.Unity;
using System.Collections.ObjectModel;

using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;
using ConfigurationManager.Interface;
using ConfigurationManager.Infrastructure.Localization;
using System.Collections;
#endregion

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Exposes the layout tree, the current selection and the add and delete commands to the view,
    /// and forwards the selection to EditLayoutViewModel.
    /// </summary>
    public class LayoutManagementViewModel : ConfigViewModel
    {
        #region fields
        /// <summary>
        /// Services are resolved from the app container by the private constructor or injected by
        /// the public one; every handler below uses them.
        /// </summary>
        IConfigurationMan configMan;
        IMessengerService messenger;
        IDialogService dialog;
        /// <summary>
        /// Dispatcher of the thread that created this instance; OnUpdateUnitList queues its
        /// child-camera sync on it.
        /// </summary>
        System.Windows.Threading.Dispatcher mainThreadDispatcher;
        /// <summary>
        /// Index from a unit UID to every tree model carrying that UID; it is created in
        /// OnGetUnitList and rebuilt after deletes and updates.
        /// </summary>
        SortedList<Guid, List<UnitModel>> linearDevices;
        #endregion

        #region Event Delegate
        /// <summary>
        /// Callback supplied from outside; CheckModification calls it directly for layouts that are
        /// not groups.
        /// </summary>
        public delegate bool DeleCheckXScreenChanges();
        /// <summary>
        /// Must be assigned before CheckModification reaches a non-group layout, because it is
        /// invoked with no null check.
        /// </summary>
        public DeleCheckXScreenChanges CheckXScreenChanges;
        #endregion

        #region Singleton
        /// <summary>
        /// Lazily created on first access to Instance; the private constructor it uses registers no
        /// messenger handlers, so StartService must run before any messages are handled.
        /// </summary>
        private static LayoutManagementViewModel instance;
        public static LayoutManagementViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new LayoutManagementViewModel();
                return instance;
            }
        }
        
        /// <summary>
        /// Captures Dispatcher.CurrentDispatcher, which belongs to whichever thread first reads
        /// Instance; queued tree work later runs on that thread.
        /// </summary>
        private LayoutManagementViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            mainThreadDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            // The edit view model is also a singleton; SelectedUnit pushes every selection change
            // into it.
            this.EditLayoutViewModel = EditLayoutViewModel.Instance;
            // Empty root whose Children collection is what Layouts exposes; top-level models get
            // it as their Parent.
            this.rootItem = new EnhancedTreeViewItem();
        }

        #endregion
        /// <summary>
        /// Unlike the singleton path, this constructor registers only the four unit-list handlers
        /// and requests the default tree immediately. The full-screen, device-name and language
        /// handlers are not registered here.
        /// </summary>
        public LayoutManagementViewModel(IConfigurationMan configMan, IMessengerService messenger, IDialogService dialog)
        {
            this.configMan = configMan;
            this.messenger = messenger;
            this.dialog = dialog;
            mainThreadDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            this.EditLayoutViewModel = EditLayoutViewModel.Instance;
            this.rootItem = new EnhancedTreeViewItem();

            this.messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            this.messenger.Messenger.Register<Message>("AddUnitList", OnAddUnitList);
            this.messenger.Messenger.Register<Message>("DeleteUnitList", OnDeleteUnitList);
            this.messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);

            // Same request StartService sends; the handlers above are registered before it is
            // issued.
            configMan.RequestCall(REQ_TYPE.MGMT_MESSAGE, SUB_REQ_TYPE.SUB_REQ_LAYOUT_TREE_DEFAULT, new List<BaseObj>());
        }
        /// <summary>
        /// Registers every handler this class uses and then asks for the default layout tree.
        /// Because OnGetUnitList deregisters itself after one run, each StartService call
        /// re-registers it so that a fresh load can be handled.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("AddUnitList", OnAddUnitList);
            messenger.Messenger.Register<Message>("DeleteUnitList", OnDeleteUnitList);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            messenger.Messenger.Register<Message>("LayoutFullScreen", LayoutFullScreen);
            messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);

            messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);
            configMan.RequestCall(REQ_TYPE.MGMT_MESSAGE, SUB_REQ_TYPE.SUB_REQ_LAYOUT_TREE_DEFAULT, new List<BaseObj>());

            // Guarded because the field is only set through the EditLayoutViewModel property.
            if (this.editLayoutViewModel != null) this.editLayoutViewModel.RefreshLongitudeAndLatitudeLanguage();
        }

        /// <summary>
        /// Removes the registrations made for this instance, so no unit-list messages reach it
        /// until StartService runs again.
        /// </summary>
        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        /// <summary>
        /// Reports unsaved edits by comparing the selected copy with the original tree model that
        /// has the same UID. Name or description changes always count. Ownership counts only
        /// outside a group, because a child's owner is copied from its group in OnAddUnitList.
        /// Screen edits count only for non-group layouts. When there is no selection, or the UID is
        /// no longer in the tree, the result is false.
        /// </summary>
        public override bool CheckModification()
        {
            if(this.SelectedUnit == null)
                return false;

            // SelectedUnit holds a copy, so the original has to be looked up again in the live
            // tree.
            UnitModel originalUnitModel = CMCommUtil.FindUnitModelByUID(this.Layouts, this.selectedUnit.UID);
            if (null != originalUnitModel)
            {
                if (this.SelectedUnit.Name != originalUnitModel.Name ||
                    this.SelectedUnit.Description != originalUnitModel.Description)
                {
                    return true;
                }

                //check ownership
                if (this.SelectedUnit.UnitType == typeof(Layout) && originalUnitModel.UnitType == typeof(Layout))
                {
                    bool enableOwnership = true;
                    // A top-level layout's Parent is rootItem, which is not a UnitModel, so
                    // ownership stays checked for it.
                    if (this.selectedUnit.Parent is UnitModel)
                    {
                        Layout owner = (this.selectedUnit.Parent as UnitModel).Unit as Layout;
                        if (null != owner)
                        {
                            // Inside a group the owner is inherited, so differences there are not
                            // treated as user edits.
                            if (owner.m_nScreenMode == SCREEN_MODE.PANORAMA_TOP)
                                enableOwnership = false;
                        }
                    }

                    if (enableOwnership)
                    {
                        if ((this.SelectedUnit.Unit as Layout).m_nOwnerShip != (originalUnitModel.Unit as Layout).m_nOwnerShip)
                        {
                            return true;
                        }
                    }
                }

                // Group layouts (PANORAMA_TOP) skip the screen check and always leave it to the
                // earlier comparisons.
                if (this.SelectedUnit.UnitType == typeof(Layout) && (this.SelectedUnit.Unit as Layout).m_nScreenMode != CommonLib.SCREEN_MODE.PANORAMA_TOP)
                    if (this.CheckXScreenChanges())
                        return true;
            }

            return false;
        }
        #region events
        /// <summary>
        /// Drops the messenger registrations before forcing a collection and calling the base
        /// dispose.
        /// </summary>
        public override void Dispose()
        {
            messenger.Messenger.DeRegister(this);
            GC.Collect();
            base.Dispose();
        }
        #endregion
        #region interface

        /// <summary>
        /// Recursive clustering respect to LayoutGroup
        /// </summary>
        protected EnhancedTreeViewItem rootItem;
        /// <summary>
        /// Every item is cast to UnitModel throughout this class; the setter replaces the root's
        /// collection and notifies the view.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> Layouts
        {
            get { return rootItem.Children; }
            set
            {
                rootItem.Children = value;               
                RaisePropertyChanged("Layouts");
            }
        }

        /// <summary>
        /// (nullable) Copy of the selected layout tree item
        /// </summary>
        private UnitModel selectedUnit;
        /// <summary>
        /// Stores a copy of the chosen tree item, so edits made through the editor leave the tree
        /// untouched until the change comes back from the server. The copy goes to SelectedLayout
        /// and the original goes to SelectedOriginLayout; null clears both.
        /// </summary>
        public UnitModel SelectedUnit
        {
            get { return selectedUnit; }
            set
            {
                selectedUnit = (value == null) ? null : value.Copy();
                if (value != null)
                    selectedUnit.Parent = value.Parent;
                RaisePropertyChanged("SelectedUnit");
                
                this.EditLayoutViewModel.SelectedLayout = selectedUnit;
                this.EditLayoutViewModel.SelectedOriginLayout = value;
            }
        }

        private EditLayoutViewModel editLayoutViewModel;
        public EditLayoutViewModel EditLayoutViewModel
        {
            get { return this.editLayoutViewModel; }
            set
            {
                this.editLayoutViewModel = value;
                RaisePropertyChanged("EditLayoutViewModel");
            }
        }

        /// <summary>
        /// True means enable remove
        /// </summary>
        private bool isEnableDelete = true;
        public bool IsEnableDelete
        {
            get { return this.isEnableDelete; }
            set
            {
                this.isEnableDelete = value;
                RaisePropertyChanged("IsEnableDelete");
            }
        }


        private bool isUnCheckedFullScreen = true;
        /// <summary>
        /// Set only from the LayoutFullScreen message, together with ColumnIndexforFullScreen.
        /// </summary>
        public bool IsUnCheckedFullScreen
        {
            get
            {
                return this.isUnCheckedFullScreen;
            }
            set
            {
                this.isUnCheckedFullScreen = value;
                RaisePropertyChanged("IsUnCheckedFullScreen");
            }
        }

        /// <summary>
        /// Re-read from the license handler on every get; no change notification is raised for it.
        /// </summary>
        public bool HasPanoramaLicense
        {
            get
            {
                return LicenseHandler.CheckActivation(LICENSE_CAP.CAP_PANORAMA);
            }
        }

        /// <summary>
        /// 1 while not in full screen and 0 in full screen; LayoutFullScreen keeps it in step with
        /// IsUnCheckedFullScreen.
        /// </summary>
        private int columnIndexforFullScreen = 1;
        public int ColumnIndexforFullScreen
        {
            get { return columnIndexforFullScreen; }
            set
            {
                this.columnIndexforFullScreen = value;
                RaisePropertyChanged("ColumnIndexforFullScreen");
            }
        }

        /// <summary>
        /// Answers from the user-group assignment tree, so that tree must be filled before
        /// RefreshView runs.
        /// </summary>
        private bool IsUserGroupContainsLayout(Guid groupID, Guid layoutID)
        {
            return (this.EditLayoutViewModel.AssignmentUserGroupViewModel.IsUserGroupContainsLayout(groupID, layoutID));
        }

        /// <summary>
        /// Works in two passes. For non-admin users, it first removes top-level items that are
        /// neither assigned to nor owned by the login group. It then colours every remaining
        /// layout, including layouts nested anywhere below, by ownership. The admin check compares
        /// the login group UID with DEFAULT_USER_GROUP_UID.
        /// </summary>
        private void RefreshView()
        {
            bool isAdmin = (App.GetContainer().Resolve<IConfigurationMan>().GetLoginUserGroup().Uuid == DEF_VALUE.DEFAULT_USER_GROUP_UID) ? true : false;
            Guid loggedInUserGroup = App.GetContainer().Resolve<IConfigurationMan>().GetLoginUserGroup().Uuid;

            if (!isAdmin)
            {
                // Walks backwards so that RemoveAt does not shift an unvisited item into the
                // current index. Only top-level items are filtered; children of a kept group stay.
                for (int i = Layouts.Count - 1; i >= 0; i--)
                {
                    if (!this.IsUserGroupContainsLayout(loggedInUserGroup, (Layouts[i] as UnitModel).UID))
                    {
                        // Holds the layout's owner group (m_nOwnerShip), not the layout's own UID.
                        Guid layoutUID = ((Layouts[i] as UnitModel).Unit as Layout).m_nOwnerShip;
                        if (loggedInUserGroup != layoutUID) Layouts.RemoveAt(i);
                    }
                }
            }

            List<UnitModel> linearLayoutList = new List<UnitModel>();
            
            for (int i = 0; i < Layouts.Count; i++)
            {
                linearLayoutList.Add(Layouts[i] as UnitModel);
                // Descendants can include device models added as layout children, so only models
                // whose UnitType is Layout are coloured.
                List<UnitModel> allChildren = EnhancedTreeView.GetAllChild(Layouts[i] as UnitModel);
                for (int j = 0; j < allChildren.Count; j++)
                {
                    if (allChildren[j].UnitType == typeof(Layout))
                        linearLayoutList.Add(allChildren[j]);
                }
            }

            for (int i = 0; i < linearLayoutList.Count; i++)
            {
                var layoutModel = linearLayoutList[i];
                if(layoutModel == null) continue;

                var ownerID = (layoutModel.Unit as Layout).m_nOwnerShip;

                // Example: with login group G, a layout owned by G is black with normal font,
                // while one owned by H or owned by nobody is light slate gray. With the default
                // group logged in, an unowned layout is black. Gray cases leave FontStyle
                // unchanged.
                SolidColorBrush normalColor = Brushes.Black;
                SolidColorBrush importedColor = Brushes.LightSlateGray;

                if (Guid.Empty == ownerID) //Check own layout
                {
                    if (isAdmin) //admin is able to change all layouts
                    {
                        layoutModel.Foreground = normalColor;
                        layoutModel.FontStyle = FontStyles.Normal;
                    }
                    else
                    {
                        layoutModel.Foreground = importedColor;
                    }
                }
                else
                {
                    if (loggedInUserGroup == ownerID)
                    {///own
                        layoutModel.Foreground = normalColor;
                        layoutModel.FontStyle = FontStyles.Normal;
                    }
                    else
                    {
                        // Both admin branches set the same gray, so a layout owned by any other
                        // group always appears as imported.
                        if (isAdmin)
                        {///get layout from user 
                            if (this.IsUserGroupContainsLayout(loggedInUserGroup, layoutModel.UID))
                            {
                                layoutModel.Foreground = importedColor;
                            }
                            else
                            {
                                layoutModel.Foreground = importedColor;
                            }
                        }
                        else
                        {//get layout from admin
                            layoutModel.Foreground = importedColor;
                        }
                    }
                }
                
            }
        }

        #endregion

        #region private handlers
        /// <summary>
        /// Full reload: clears the selection, rebuilds the tree and index from the payload, fills
        /// the site and user-group trees, applies RefreshView, and then rebuilds MapLayouts. It
        /// deregisters itself at the end, so later GetUnitList messages are ignored until
        /// StartService registers it again.
        /// </summary>
        protected void OnGetUnitList(Message message)
        {
            SelectedUnit = null;
            linearDevices = new SortedList<Guid, List<UnitModel>>();

            Layouts = CMCommUtil.SortUnitListAsUnitModelsForLayoutTree((IEnumerable<BaseObj>)message.Payload, rootItem);
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(Layouts, ref linearDevices);

            // Deferred query, evaluated when SetUnitsForSiteTree enumerates it. Site, Recorder,
            // Sensor and Relay match by exact type, while any Camera subtype passes except
            // multifocal shadow channels.
            var units = from e in message.Payload as IEnumerable<BaseObj>
                        where (e.GetType() == typeof(Site) || e.GetType() == typeof(Recorder)
                        || (e is Camera && (e as Camera).ChannelSubType != CHANNEL_SUB_TYPE.CHANNEL_MULTIFOCAL_SHADOW)
                        || e.GetType() == typeof(Sensor) || e.GetType() == typeof(Relay))
                        select (BaseUnit)e;

            this.EditLayoutViewModel.SetUnitsForSiteTree(units);

            var objList = message.Payload as IEnumerable<BaseObj>;
            // The user-group tree is filled before RefreshView, because RefreshView asks it which
            // layouts each group contains.
            this.EditLayoutViewModel.SetUnitsForUserGroupTree(objList);
            this.RefreshView();

            // MapLayouts receives top-level MATRIX, DOME and PANORAMA layouts, each group itself,
            // and the group's children in those three modes; other modes such as SINGLE are left
            // out.
            List<EnhancedTreeViewItem> temp = new List<EnhancedTreeViewItem>();
            for (int i = 0; i < Layouts.Count; i++)
            {
                UnitModel model = Layouts[i] as UnitModel;
                if (((model.Unit as Layout).m_nScreenMode == SCREEN_MODE.MATRIX) ||
                       ((model.Unit as Layout).m_nScreenMode == SCREEN_MODE.DOME) ||
                       ((model.Unit as Layout).m_nScreenMode == SCREEN_MODE.PANORAMA))
                {
                    temp.Add(model);
                }
                else if ((model.Unit as Layout).m_nScreenMode == SCREEN_MODE.PANORAMA_TOP)
                {
                    temp.Add(model);
                    for (int j = 0; j < model.Children.Count; j++)
                    {
                        // A group's children are read as layouts; the cast result is dereferenced
                        // directly.
                        UnitModel childModel = model.Children[j] as UnitModel;
                        if (((childModel.Unit as Layout).m_nScreenMode == SCREEN_MODE.MATRIX) ||
                           ((childModel.Unit as Layout).m_nScreenMode == SCREEN_MODE.DOME) ||
                           ((childModel.Unit as Layout).m_nScreenMode == SCREEN_MODE.PANORAMA))
                        temp.Add(childModel);
                    }
                }
            }
            this.EditLayoutViewModel.MapLayouts = temp;
            // Removes only this handler, so the add, delete and update handlers stay registered.
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }

        private void OnChangeLanguage(Message message)
        {
            editLayoutViewModel.RefreshLongitudeAndLatitudeLanguage();
        }

        /// <summary>
        /// Applies newly added layouts without a full reload. Models are built from the payload
        /// with Layout as the only accepted type, indexed in linearDevices, and then attached
        /// either to the root or to a top-level group whose UID matches their ParentUuid.
        /// </summary>
        private void OnAddUnitList(Message message)
        {
            IEnumerable<BaseObj> payload = (IEnumerable<BaseObj>)message.Payload;

            List<BaseObj> payloadList = payload.ToList();
            ObservableCollection<EnhancedTreeViewItem> temp = new ObservableCollection<EnhancedTreeViewItem>();

            List<Type> activeDeviceType = new List<Type>() { typeof(Layout) };

            temp = CMCommUtil.SortUnitListAsUnitModels(payload, new EnhancedTreeViewItem(),
               activeDeviceType, (x => (x.UnitType == typeof(Layout))), null, null, true);
            // Indexed before attaching, so a model whose group is not found stays in linearDevices
            // and may still be put into MapLayouts.
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(temp, ref linearDevices);
            

            UnitModel findParent;
            //Attach to the root or to the parent layout group
            foreach (var rootModel in temp)
            {
                // DEFAULT_MGMT_UID as the parent means top level.
                if ((rootModel as UnitModel).ParentUuid == DEF_VALUE.DEFAULT_MGMT_UID)
                {
                    this.Layouts.Add(rootModel);
                    (rootModel as UnitModel).Parent = rootItem;
                }
                else
                {
                    // Groups exist only at top level, so only Layouts is searched, and only for a
                    // PANORAMA_TOP item.
                    findParent = this.Layouts.FirstOrDefault((l) => 
                        ((l as UnitModel).UID == ((rootModel as UnitModel).ParentUuid) &&
                        ((l as UnitModel).Unit as Layout).m_nScreenMode == SCREEN_MODE.PANORAMA_TOP))
                        as UnitModel;

                    if (null != findParent)
                    {
                        findParent.AddChild(rootModel);
                        (rootModel as UnitModel).Parent = findParent;
                        // The child takes its group's owner, and the change is sent back with
                        // MGMT_UPDATE so the stored layout carries the same ownership.
                        if (((rootModel as UnitModel).Unit) is Layout && (findParent.Unit) is Layout)
                            ((rootModel as UnitModel).Unit as Layout).m_nOwnerShip = (findParent.Unit as Layout).m_nOwnerShip;
                        configMan.RequestCall(REQ_TYPE.MGMT_UPDATE, SUB_REQ_TYPE.SUB_REQ_AT_NONE, new List<BaseObj>() { (rootModel as UnitModel).Unit });
                    }
                }

                // Unlike OnGetUnitList, top-level and grouped layouts are treated alike here, and
                // groups are added too; SINGLE layouts are skipped.
                if (((rootModel as UnitModel).Unit as Layout).m_nScreenMode == SCREEN_MODE.MATRIX ||
                    ((rootModel as UnitModel).Unit as Layout).m_nScreenMode == SCREEN_MODE.DOME ||
                    ((rootModel as UnitModel).Unit as Layout).m_nScreenMode == SCREEN_MODE.PANORAMA ||
                    ((rootModel as UnitModel).Unit as Layout).m_nScreenMode == SCREEN_MODE.PANORAMA_TOP)
                {
                    var maplinks = this.EditLayoutViewModel.MapLayouts;
                    maplinks.Add(rootModel as UnitModel);
                    // Assigning null before the same list instance makes the setter receive a
                    // different value each time, rather than the same reference twice.
                    this.EditLayoutViewModel.MapLayouts = null;
                    this.EditLayoutViewModel.MapLayouts = maplinks;
                }
            }

            this.RefreshView();
        }

        /// <summary>
        /// Removes deleted layouts in two phases. MapLayouts is cleaned first, while a deleted
        /// group and its children are still in the tree. The tree models are then removed, and the
        /// index is rebuilt from what remains.
        /// </summary>
        private void OnDeleteUnitList(Message message)
        {
            IEnumerable<BaseObj> payload = (IEnumerable<BaseObj>)message.Payload;
            List<BaseObj> payloadList = payload.ToList();

            ObservableCollection<EnhancedTreeViewItem> temp = new ObservableCollection<EnhancedTreeViewItem>();

            List<Type> activeDeviceType = new List<Type>() { typeof(Layout) };
        
            // These models are used only to read each deleted layout's UID and ParentUuid for the
            // tree removal below.
            temp = CMCommUtil.SortUnitListAsUnitModels(payload, new EnhancedTreeViewItem(),
               activeDeviceType, (x => (x.UnitType == typeof(Layout))), null, null, true);

            for (int i = 0; i < payloadList.Count; i++)
            {
                // Exact type match, so only Layout objects affect MapLayouts.
                if (payloadList[i].GetType() != typeof(Layout)) continue;
                var deletedUnit = payloadList[i] as Layout;
                if (deletedUnit.m_nScreenMode == SCREEN_MODE.MATRIX ||
                    deletedUnit.m_nScreenMode == SCREEN_MODE.DOME ||
                    deletedUnit.m_nScreenMode == SCREEN_MODE.PANORAMA)
                {
                    int deletedLayoutIndex = this.EditLayoutViewModel.MapLayouts.FindIndex(m => ((m as UnitModel).UID == deletedUnit.Uuid));
                    if (deletedLayoutIndex >= 0)
                    {
                        var maplinks = this.EditLayoutViewModel.MapLayouts;
                        maplinks.RemoveAt(deletedLayoutIndex);
                        this.EditLayoutViewModel.MapLayouts = null;
                        this.EditLayoutViewModel.MapLayouts = maplinks;
                        if (this.EditLayoutViewModel.SelectedMapLink != null && this.EditLayoutViewModel.SelectedMapLink.UID == deletedUnit.Uuid)
                            this.EditLayoutViewModel.SelectedMapLink = null;
                    }
                }
                else if (deletedUnit.m_nScreenMode == SCREEN_MODE.PANORAMA_TOP)
                {
                    // The group has to be found in Layouts before phase two removes it; otherwise
                    // its children could not be located.
                    var findParent = Layouts.FirstOrDefault((l) => (l as UnitModel).UID == deletedUnit.Uuid)
                        as UnitModel;
                    if (null != findParent)
                    {
                        if (findParent.Children.Count > 0) //If children already exist
                        {
                            foreach (var child in findParent.Children)
                            {
                                var childOfDeletedLayout = child as UnitModel;
                                // Each child entry is removed from MapLayouts, and a map-link
                                // selection pointing at it is cleared.
                                int deletedChildIndex = this.EditLayoutViewModel.MapLayouts.FindIndex(m => ((m as UnitModel).UID == childOfDeletedLayout.UID));
                                if (deletedChildIndex >= 0)
                                {
                                    var maplinks = this.EditLayoutViewModel.MapLayouts;
                                    maplinks.RemoveAt(deletedChildIndex);
                                    this.EditLayoutViewModel.MapLayouts = null;
                                    this.EditLayoutViewModel.MapLayouts = maplinks;
                                    if (this.EditLayoutViewModel.SelectedMapLink != null && this.EditLayoutViewModel.SelectedMapLink.UID == childOfDeletedLayout.UID)
                                        this.EditLayoutViewModel.SelectedMapLink = null;
                                }
                            }
                        }

                        //Delete the layout group itself
                        int parentIndex = this.EditLayoutViewModel.MapLayouts.FindIndex(m => ((m as UnitModel).UID == deletedUnit.Uuid));
                        if (parentIndex >= 0)
                        {
                            var maplinks = this.EditLayoutViewModel.MapLayouts;
                            maplinks.RemoveAt(parentIndex);
                            this.EditLayoutViewModel.MapLayouts = null;
                            this.EditLayoutViewModel.MapLayouts = maplinks;
                            if (this.EditLayoutViewModel.SelectedMapLink != null && this.EditLayoutViewModel.SelectedMapLink.UID == deletedUnit.Uuid)
                                this.EditLayoutViewModel.SelectedMapLink = null;
                        }
                    }
                }
            }

            EnhancedTreeViewItem parentLayoutModel;
            UnitModel findChildModel;

            foreach (var rootModel in temp)
            {
                parentLayoutModel = null;
                findChildModel = null;
                // Top-level items are removed from rootItem; others from the children of the
                // top-level group named by ParentUuid. A layout whose parent is not found is left
                // in place.
                if ((rootModel as UnitModel).ParentUuid == DEF_VALUE.DEFAULT_MGMT_UID)
                {
                    findChildModel = Layouts.FirstOrDefault(l => (l as UnitModel).UID == (rootModel as UnitModel).UID)
                        as UnitModel;
                    parentLayoutModel = rootItem;
                }
                else
                {
                    parentLayoutModel = Layouts.FirstOrDefault(l => (l as UnitModel).UID == (rootModel as UnitModel).ParentUuid)
                        as UnitModel;
                    if (null != parentLayoutModel)
                        findChildModel = parentLayoutModel.Children.FirstOrDefault(l => (l as UnitModel).UID == (rootModel as UnitModel).UID)
                            as UnitModel;
                }

                if(parentLayoutModel != null && findChildModel != null)
                    parentLayoutModel.Children.Remove(findChildModel);
            }
            // Rebuilt from scratch so that OnUpdateUnitList no longer finds removed models.
            linearDevices.Clear();
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(Layouts, ref linearDevices);

            // The selection is cleared only when the tree becomes empty; otherwise it is left as
            // it was, even if the selected layout was removed.
            if (Layouts.Count == 0)
                this.SelectedUnit = null;
        }

        /// <summary>
        /// Applies server updates: it passes the relevant units to both assignment trees, renames
        /// every tree model that shares an updated UID, and queues a child-camera sync for each
        /// non-group layout. It then reapplies RefreshView and, if any layout was in the payload,
        /// shows a finish dialog.
        /// </summary>
        private void OnUpdateUnitList(Message message)
        {
            var updatedObjects = message.Payload as IEnumerable<BaseObj>;
            // Deferred query; it is enumerated by both UpdateUnitList calls and by the loop below,
            // which is three passes over the payload.
            var units = from e in updatedObjects
                        where (e.GetType() == typeof(Layout) || e.GetType() == typeof(Recorder)
                        || e is Camera || e.GetType() == typeof(Sensor) || e.GetType() == typeof(Relay)
                        || e.GetType() == typeof(Epos))
                        select e;

            this.EditLayoutViewModel.AssignmentSiteViewModel.UpdateUnitList(units);
            this.EditLayoutViewModel.AssignmentUserGroupViewModel.UpdateUnitList(units);

            foreach (var updatedUnit in units)
            {
                if (linearDevices.ContainsKey(updatedUnit.Uuid))
                {
                    var tempList = linearDevices[updatedUnit.Uuid];
                    foreach (var findUnit in tempList)
                    {
                        if (findUnit != null)
                        {
                            // Example: with the device-name option on, a Recorder model takes
                            // Name2 and a Camera model takes its Name2. With the option off, both
                            // take Name. Layouts and other units always take Name.
                            if (App.GetUseDeviceName())
                                findUnit.Name = (updatedUnit.GetType() == typeof(Layout)) ? (updatedUnit as Layout).Name :
                                    (updatedUnit.GetType() == typeof(Recorder)) ? (updatedUnit as Recorder).Name2 :
                                    (updatedUnit is Camera) ? (updatedUnit as Camera).Name2 : (updatedUnit as BaseUnit).Name;
                            else
                                findUnit.Name = (updatedUnit.GetType() == typeof(Layout)) ? (updatedUnit as Layout).Name :
                                    (updatedUnit.GetType() == typeof(Recorder)) ? (updatedUnit as Recorder).Name :
                                    (updatedUnit is Camera) ? (updatedUnit as Camera).Name : (updatedUnit as BaseUnit).Name;

                            findUnit.UpdateTreeViewItemHeaderImageStrings();
                        } 
                    }

                    if ((updatedUnit.GetType() == typeof(Layout)) && ((updatedUnit as Layout).m_nScreenMode != SCREEN_MODE.PANORAMA_TOP))
                    {
                        // A layout UID must map to exactly one tree model. If it does not, the
                        // whole method returns at once, skipping the remaining units, RefreshView
                        // and the dialog.
                        if (tempList.Count != 1)
                            return;
                        (tempList[0].Unit as Layout).m_PanoramaInfo = (updatedUnit as Layout).m_PanoramaInfo.Copy();
                        // Each iteration's updatedUnit and tempList are captured; since C# 5 a
                        // foreach variable is fresh per iteration, so each queued action sees its
                        // own unit.
                        Action addAction = () =>
                        {
                            for (int index = 0; index < (updatedUnit as Layout).m_lstCamGUID.Length; index++)
                            {
                                var camUID = (updatedUnit as Layout).m_lstCamGUID[index];
                                // Adds a camera only if its UID is non-empty, not already a child,
                                // and known to the site tree; the site model is disabled before
                                // being attached.
                                if (camUID != Guid.Empty && !tempList[0].Children.ToList().Exists(c => (c as UnitModel).UID == camUID)
                                    && EditLayoutViewModel.AssignmentSiteViewModel.cameraSiteDictionary.ContainsKey(camUID))
                                {
                                    var deviceDatum = CMCommUtil.FindUnitModelByUID(EditLayoutViewModel.AssignmentSiteViewModel.cameraSiteDictionary[camUID].Children, camUID);
                                    if (deviceDatum != null)
                                    {
                                        deviceDatum.IsEnabled = false;
                                        tempList[0].AddChild(deviceDatum);
                                    }
                                }
                            }

                            for (int index = 0; index < (updatedUnit as Layout).m_lstMap.Count; index++)
                            {
                                for (int mapEntryIndex = 0; mapEntryIndex < (updatedUnit as Layout).m_lstMap[index].m_lstEntry.Count; mapEntryIndex++)
                                {
                                    // Cameras placed on map entries are added by the same rules as
                                    // those in m_lstCamGUID.
                                    var camUID = (updatedUnit as Layout).m_lstMap[index].m_lstEntry[mapEntryIndex].m_nEntryGUID;
                                    if (camUID != Guid.Empty && !tempList[0].Children.ToList().Exists(c => (c as UnitModel).UID == camUID))
                                    {
                                        if (EditLayoutViewModel.AssignmentSiteViewModel.cameraSiteDictionary.ContainsKey(camUID))
                                        {
                                            var deviceDatum = CMCommUtil.FindUnitModelByUID(EditLayoutViewModel.AssignmentSiteViewModel.cameraSiteDictionary[camUID].Children, camUID);
                                            if (deviceDatum != null)
                                            {
                                                deviceDatum.IsEnabled = false;
                                                tempList[0].AddChild(deviceDatum);
                                            }
                                        }
                                    }
                                }
                            }

                            // Runs backwards so DeleteChild does not skip items; a child stays
                            // only if either the camera list or some map entry still references
                            // its UID.
                            for (int childCount = tempList[0].Children.Count - 1; childCount >= 0; childCount--)
                            {
                                var child = tempList[0].Children[childCount] as UnitModel;
                                if (!(updatedUnit as Layout).m_lstCamGUID.ToList().Exists(c => c == child.UID) &&
                                    !(updatedUnit as Layout).m_lstMap.Exists(m => m.m_lstEntry.Exists(e => e.m_nEntryGUID == child.UID)))
                                {
                                    tempList[0].DeleteChild(child); //Delete camera no longer assigned to the layout
                                }
                            }
                            //Due to the modification of update, refresh again
                            linearDevices.Clear();
                            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(Layouts, ref linearDevices);
                        };

                        // BeginInvoke queues the action and returns, so the child sync runs later
                        // rather than before the code that follows.
                        this.mainThreadDispatcher.BeginInvoke(addAction);
                    }
                }
            }

            RefreshView();
            units = from e in message.Payload as IEnumerable<BaseObj>
                        where (e.GetType() == typeof(Layout))
                        select e;

            // The dialog appears only when the payload contained at least one Layout; updates to
            // other units alone do not show it.
            if (units.Count() > 0)
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();

                vm.Message = Localization.TranslationManager.Instance.Translate("STRING_FINISHED") as string;
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;

                dialog.ShowDialog(this, vm);
            }
            
        }
        #endregion

        #region Action
        #region Add
        /// <summary>
        /// Picks the parent from the selection. A selected group becomes the parent, a layout
        /// inside a group uses that group, and anything else goes to the top level. Camera layouts
        /// are refused inside groups. Only MGMT_ADD is sent; the tree grows later in OnAddUnitList.
        /// </summary>
        private void AddLayoutExecute(bool isCameraLayout)
        {
            Layout newLayout = new Layout();

            if (selectedUnit != null)
            {
                if ((selectedUnit.Unit as Layout).m_nScreenMode == SCREEN_MODE.PANORAMA_TOP)
                    newLayout.ParentUuid = selectedUnit.UID;
                else if (this.selectedUnit.ParentUuid != DEF_VALUE.DEFAULT_MGMT_UID)
                    newLayout.ParentUuid = ((UnitModel)selectedUnit.Parent).UID;
                else
                    newLayout.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
            }
            else
            {
                newLayout.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
            }

            // A camera layout (SINGLE, 1x1) may only be created at the top level.
            if (newLayout.ParentUuid != DEF_VALUE.DEFAULT_MGMT_UID)
            {
                if (isCameraLayout)
                {
                    ///If adding Camera Layout, then popup warning message
                    OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                    vm.Message = Language.GetInstance().GetText("IDS_CMS_CANNOT_ADD_CAMERA_LAYOUT_TO_LAYOUT_GROUP");
                    vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, vm);
                    return;
                }
            }

            // The name is requested before the screen mode is set; the panorama path sets the mode
            // first.
            newLayout.Name = configMan.GetNewName(newLayout);
            if (isCameraLayout)
            {
                newLayout.m_nScreenMode = CommonLib.SCREEN_MODE.SINGLE;
                newLayout.m_nPattern = LAYOUT_PATTERN.PATTERN_1X1;
            }
            else 
            {
                newLayout.m_nScreenMode = CommonLib.SCREEN_MODE.MATRIX;
                newLayout.m_nPattern = LAYOUT_PATTERN.PATTERN_2X2;
            }
            
            configMan.RequestCall(REQ_TYPE.MGMT_ADD, SUB_REQ_TYPE.SUB_REQ_AT_NONE, new List<BaseObj>() { newLayout });
        }
        #endregion
        #region Add Group
        /// <summary>
        /// A group can be added only when at least one top-level layout that is not a group already
        /// exists. Groups are always created at the top level, and no pattern is set for them.
        /// </summary>
        private void AddLayoutGroupExecute()
        {
            if (this.Layouts.Count == 0 || this.Layouts.FirstOrDefault((l) => (((l as UnitModel).Unit as Layout).m_nScreenMode != SCREEN_MODE.PANORAMA_TOP)) == null)
            {
                ///If adding Layout Group, But no normal layout exist in tree, then popup warning message
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = Language.GetInstance().GetText("IDS_CMS_CANNOT_ADD_LAYOUT_GROUP_WITHOUT_LAYOUT");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
                return;
            }

            Layout newLayout = new Layout();
            newLayout.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;

            newLayout.Name = configMan.GetNewName(newLayout);
            newLayout.m_nScreenMode = CommonLib.SCREEN_MODE.PANORAMA_TOP;

            configMan.RequestCall(REQ_TYPE.MGMT_ADD, SUB_REQ_TYPE.SUB_REQ_AT_NONE, new List<BaseObj>() { newLayout });
        }
        #endregion
        #region Add Panorama
        /// <summary>
        /// Uses the same parent choice as AddLayoutExecute but with no group restriction, and seeds
        /// a 2x2 panorama with pan 100 to 250, tilt 0 to 40, move steps 50 and 20, and both fields
        /// of view at 0.
        /// </summary>
        private void AddPanoramaExecute()
        {
            Layout newLayout = new Layout();
            if (selectedUnit != null)
            {
                if ((selectedUnit.Unit as Layout).m_nScreenMode == SCREEN_MODE.PANORAMA_TOP)
                    newLayout.ParentUuid = selectedUnit.UID;
                else if (this.selectedUnit.ParentUuid != DEF_VALUE.DEFAULT_MGMT_UID)
                    newLayout.ParentUuid = ((UnitModel)selectedUnit.Parent).UID;
                else
                    newLayout.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
            }
            else
            {
                newLayout.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
            }

            newLayout.m_nScreenMode = SCREEN_MODE.PANORAMA;
            newLayout.m_nPattern = LAYOUT_PATTERN.PATTERN_2X2;
                newLayout.m_PanoramaInfo.m_nStartPanAngle = 100;
            newLayout.m_PanoramaInfo.m_nEndPanAngle = 250;
            newLayout.m_PanoramaInfo.m_nStartTiltAngle = 0;
            newLayout.m_PanoramaInfo.m_nEndTiltAngle = 40;
            newLayout.m_PanoramaInfo.m_nPanMoveValue = 50;
            newLayout.m_PanoramaInfo.m_nTiltMoveValue = 20;
            newLayout.m_PanoramaInfo.m_fHorFov = 0.0f;
            newLayout.m_PanoramaInfo.m_fVerFov = 0.0f;

            newLayout.Name = configMan.GetNewName(newLayout);
            configMan.RequestCall(REQ_TYPE.MGMT_ADD, SUB_REQ_TYPE.SUB_REQ_AT_NONE, new List<BaseObj>() { newLayout });
        }
        #endregion
        #region Delete
        /// <summary>
        /// Deletes only a selected Layout. While any group exists at the top level, the last
        /// top-level non-group layout cannot be deleted, which matches the precondition in
        /// AddLayoutGroupExecute. Deletion then needs confirmation.
        /// </summary>
        private void DeleteExecute()
        {
            if (this.SelectedUnit == null || this.SelectedUnit.UnitType != typeof(Layout))
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = Language.GetInstance().GetText("IDS_CMS_MSG_SELECT_DELETE_LAYOUT");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
                return;
            }

            bool hasNormalLayout;
            // Example: top level {G, A} with A selected gives a count of 1, which is not above 1,
            // so the warning is shown; with {G, A, B} the count is 2 and deletion proceeds.
            // Grouped layouts and groups themselves skip this check.
            if ((selectedUnit.Unit as Layout).m_nScreenMode != SCREEN_MODE.PANORAMA_TOP &&
                this.Layouts.FirstOrDefault(l => ((l as UnitModel).UID == this.selectedUnit.UID)) != null &&
                this.Layouts.FirstOrDefault(l => ((l as UnitModel).Unit as Layout).m_nScreenMode == SCREEN_MODE.PANORAMA_TOP) != null)
                hasNormalLayout = this.Layouts.ToList().FindAll(l => ((l as UnitModel).Unit as Layout).m_nScreenMode != SCREEN_MODE.PANORAMA_TOP).Count > 1;
            else
                hasNormalLayout = true;

            if (!hasNormalLayout)
            {///If SelectedUnit is normal layout and the unit is single in the tree, then popup warning message
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = Language.GetInstance().GetText("IDS_CMS_LAYOUT_GROUP_CANNOT_BE_ALONE");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
                return;
            }

            TwoBtnMessageViewModel vm2 = new TwoBtnMessageViewModel();
            vm2.Message = Language.GetInstance().GetText("IDS_CMS_MSG_CONFIRM_DELETE");
            vm2.MessageType = IMAGE_TYPE.WARNING_ICON;

            // A false result from the two-button dialog cancels; nothing is sent.
            if (!dialog.ShowDialog(this, vm2).Value)
            {
                return;
            }

            // Sends the Unit of the selected copy; the tree and MapLayouts change only when
            // OnDeleteUnitList runs.
            configMan.RequestCall(REQ_TYPE.MGMT_DELETE, SUB_REQ_TYPE.SUB_REQ_AT_NONE, new List<BaseObj>() { this.SelectedUnit.Unit });
        }
        #endregion

        #region FineScreen Layout
        /// <summary>
        /// The payload is read as a bool; true keeps column 1, while false means full screen and
        /// moves to column 0.
        /// </summary>
        private void LayoutFullScreen(Message message)
        {
            this.IsUnCheckedFullScreen = (bool)message.Payload;
            if (!isUnCheckedFullScreen)
                this.ColumnIndexforFullScreen = 0;
            else
                this.ColumnIndexforFullScreen = 1;
        }

        #endregion
        /// <summary>
        /// Renames devices in both assignment trees, then refreshes names under each top-level
        /// layout model.
        /// </summary>
        private void OnChangeUseDeviceNameOption(Message obj)
        {
            this.EditLayoutViewModel.AssignmentSiteViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
            this.EditLayoutViewModel.AssignmentUserGroupViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();

            for (int i = 0; i < Layouts.Count; i++)
            {
                CMCommUtil.RefreshDeviceAndCameraName(Layouts[i] as UnitModel);
            }
        }

        #endregion
        #region <<Command Binding>>
        #region Add
        /// <summary>
        /// Each get returns a new RelayCommand; the bool parameter chooses a camera layout (true)
        /// or a matrix layout (false).
        /// </summary>
        public ICommand AddLayoutCommand
        {
            get
            {
                return new RelayCommand<bool>((b) => this.AddLayoutExecute(b));
            }
        }

        /// <summary>
        /// Wraps AddLayoutGroupExecute, whose checks and dialogs run on each execution.
        /// </summary>
        public ICommand AddLayoutGroupCommand
        {
            get
            {
                return new RelayCommand(() => this.AddLayoutGroupExecute());
            }
        }

        /// <summary>
        /// Wraps AddPanoramaExecute; the license is exposed separately through HasPanoramaLicense.
        /// </summary>
        public ICommand AddPanoramaLayout
        {
            get
            {
                return new RelayCommand(() => this.AddPanoramaExecute());
            }
        }
        #endregion
        #region Delete
        /// <summary>
        /// Wraps DeleteExecute, which performs its own selection check, so no CanExecute is
        /// supplied.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                return new RelayCommand(() => this.DeleteExecute());
            }
        }
        #endregion
        #endregion
    }
}
