/*
 * Keeps a tree of map models in step with an embedded map viewer, and connects that viewer to the
 * configuration service. The tree holds normal, building and floor layers, with camera, sensor and
 * relay objects beneath them. Requests raised by the viewer pass through MyRequest to the
 * configuration manager. Responses and events come back through the messenger handlers registered
 * in StartService and are forwarded to the viewer. The UpdateTree_ methods add, change or remove
 * GMapModel nodes under GMapRootUnits, while checkbox changes cascade visibility through the tree
 * and switch the viewer between normal-layer and building-layer edit modes. Unit lists from the
 * server colour each map object by whether its device is assigned, present or missing.
 * GoogleMapViewer must be set before StartService or any selection change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;


using CommonLib;
using CommonLib.Channels;

using ConfigurationManager.Interface;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;
using ConfigurationManager.View;
using CommonLib.Control;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Threading;
using CommonLib.Channels.Entities;
using DllGoogleMapViewerMan;
using DllGoogleMapViewerMan.Common;
using DllGoogleMapViewerMan.Model;
using DllGoogleMapViewerMan.Model.Layers;

namespace ConfigurationManager.ViewModel
{
    public class GMapManagementViewModel : ConfigViewModel
    {
        /// <summary>
        /// These three services are resolved from the application container when the singleton is
        /// first built through Instance, so the container must be ready before the first read of
        /// Instance.
        /// </summary>
        private IConfigurationMan configMan = App.GetContainer().Resolve<IConfigurationMan>();
        private IMessengerService messenger = App.GetContainer().Resolve<IMessengerService>();
        private IDialogService dialog = App.GetContainer().Resolve<IDialogService>();

        /// <summary>
        /// Device lookups by GUID through GetChannel decide whether a map object still has a live
        /// channel. AddGMapObject, ModifyGMapObject and HandleUpdateUnit all depend on this for
        /// status and colour.
        /// </summary>
        private DataCenter m_DataCenter = DataCenter.GetInstance();

        /// <summary>
        /// Backing field for IsEnabled. ApplyExecute returns without pushing changes or saving
        /// while this is false.
        /// </summary>
        private bool bLicenseOK = false;
        public bool IsEnabled
        {
            get
            {
                return bLicenseOK;
            }
            set
            {
                bLicenseOK = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        private Dispatcher mainThreadDispatcher;

        private GoogleMapViewerWPF googleMapViewer;
        /// <summary>
        /// Assigning a viewer also registers MyRequest as its request callback, so every request
        /// the viewer raises is passed on to configMan. The getter returns whatever was last
        /// assigned.
        /// </summary>
        public GoogleMapViewerWPF GoogleMapViewer
        {
            get
            {
                return googleMapViewer;
            }
            set
            {
                googleMapViewer = value;
                googleMapViewer.SetRequestForXScreen(new DllGoogleMapViewerMan.GoogleMapViewerWPF.Dele_Request(MyRequest));
            }
        }

        /// <summary>
        /// Starts true and is overwritten only through SelectedUnitIsNormalLayer, from the
        /// GMapSelectedUnit setter.
        /// </summary>
        private bool selectedUnitIsNormalLayer = true;

        /// <summary>
        /// The file manager that clears the working directory, builds download requests and
        /// extracts files. Its m_strGMapControlXml and m_strGoogleCapFileName name the files used
        /// after a download.
        /// </summary>
        private GoogleMapFileManagemenet m_FileNamage = new GoogleMapFileManagemenet();

        /// <summary>
        /// Forwards the viewer's command, sub-command and data list to the configuration manager
        /// unchanged. Save and download requests built in this class also go out this way.
        /// </summary>
        public void MyRequest(RequestObj reqObj)
        {
            configMan.RequestCall(reqObj.m_nCommand, reqObj.m_nSubCommand, reqObj.m_lstData);
        }

        /// <summary>
        /// Messenger entry point for "OnResponse". It unwraps the payload as a RequestObj and hands
        /// it to the overload below.
        /// </summary>
        private void OnResponse(Message message)
        {
            RequestObj ResObj = message.Payload as RequestObj;
            OnResponse(ResObj);
        }
        /// <summary>
        /// Data-command replies go to the viewer, and only if a viewer is set. Any other command is
        /// treated as a file-management reply. If its first data entry is a FileManageCtrl and the
        /// global capture index is still 0, the index of its first file is taken. For example, with
        /// the index at 0, a reply whose first file has index 7 sets it to 7, and a later reply
        /// with 9 leaves it at 7.
        /// </summary>
        private void OnResponse(RequestObj ResObj)
        {
            if(ResObj.m_nCommand == REQ_TYPE.REQ_Data)
            {
                if (googleMapViewer != null)
                    googleMapViewer.NotifyResponse(ResObj); 
            }
            else
            {
                FileManageCtrl FCobj = ResObj.m_lstData[0] as FileManageCtrl;
                if(FCobj != null)
                {
                    if(GoogleMapFileIndex.m_nGoogleCapIndex == 0)
                        GoogleMapFileIndex.m_nGoogleCapIndex = FCobj.m_lstFile[0].m_nIndex;
                }
            }
        }
        
        /// <summary>
        /// Shared by "OnLogoutResponse" and "OnForceLogoutResponse". Both release the viewer, and
        /// the call is skipped when no viewer has been assigned.
        /// </summary>
        private void OnLogoutResponse(Message message)
        {
            if (googleMapViewer != null)
                googleMapViewer.Release();
        }
        #region TREE => UNIT

        /// <summary>
        /// The top-level nodes of the layer tree. Every lookup in this class (FindGMapModel,
        /// GetAllLayer, the removal methods) starts its walk from this collection.
        /// </summary>
        private ObservableCollection<EnhancedTreeViewItem> gmapRootUnits;
        public ObservableCollection<EnhancedTreeViewItem> GMapRootUnits
        {
            get { return gmapRootUnits; }
            set
            {
                gmapRootUnits = value;
                RaisePropertyChanged("GMapRootUnits");
            }
        }

        /// <summary>
        /// Setter order matters. First, the outgoing selection's current name is sent to the viewer
        /// through ChangeObjectName, so a name edited while it was selected reaches the map. Then
        /// the new value is stored and announced. Finally the viewer is told which normal layer is
        /// current. FindParentLayer tries normal, then floor, then building, so the viewer gets an
        /// ID only when the nearest hit is a normal layer; a selection inside a building at root
        /// level, or null, sends an empty string.
        /// </summary>
        private GMapModel gmapSelectedUnit;
        public GMapModel GMapSelectedUnit
        {
            get { return gmapSelectedUnit; }
            set
            {
                if (gmapSelectedUnit != null)
                {
                    GoogleMapViewer.ChangeObjectName(gmapSelectedUnit.ID, gmapSelectedUnit.Name);
                }
                gmapSelectedUnit = value;
                RaisePropertyChanged("GMapSelectedUnit");
                if(gmapSelectedUnit != null)
                    SelectedUnitIsNormalLayer = (gmapSelectedUnit.ModelType == GMapObjectType.GMAPObjectType_NormalLayer) ? true : false;
               
                GMapModel normalLayerParent = FindParentLayer(value);
                if (normalLayerParent != null && normalLayerParent.ModelType == GMapObjectType.GMAPObjectType_NormalLayer)
                {
                    GoogleMapViewer.ChangeCurrentNormalLayer(normalLayerParent.ID);
                }
                else
                {
                    googleMapViewer.ChangeCurrentNormalLayer(string.Empty);
                }
            }
        }

        public bool SelectedUnitIsNormalLayer
        {
            get { return selectedUnitIsNormalLayer; }
            set
            {
                selectedUnitIsNormalLayer = value;
                RaisePropertyChanged("SelectedUnitIsNormalLayer");
            }
        }

        /// <summary>
        /// Multi-selection for the tree view. The checkbox handler replaces it with a fresh
        /// collection holding only the clicked model, and UpdateTree_GMapCleared empties it.
        /// </summary>
        private ObservableCollection<GMapModel> gmapSelectedUnits;
        public ObservableCollection<GMapModel> GMapSelectedUnits
        {
            get { return gmapSelectedUnits; }
            set
            {
                gmapSelectedUnits = value;
                RaisePropertyChanged("GMapSelectedUnits");
            }
        }
        /// <summary>
        /// Built in the constructor with false and this view model as its baseViewModel. Its
        /// RootUnits supply the assigned device IDs in HandleUpdateUnit and the search scope of the
        /// find dialog.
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
        /// An item with no parent whose Children are exposed as Devices. OnGetUnitList replaces
        /// those children with the sorted unit models.
        /// </summary>
        private EnhancedTreeViewItem root;

        /// <summary>
        /// Reads and writes go straight through to root.Children, so replacing Devices swaps the
        /// whole device list under root.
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

        /// <summary>
        /// Created empty in the constructor. It is only read or replaced through the property in
        /// the shown code.
        /// </summary>
        ObservableCollection<UnitModel> selectedUnits;
        public ObservableCollection<UnitModel> SelectedUnits
        {
            get { return selectedUnits; }
            set
            {
                selectedUnits = value;
                RaisePropertyChanged("SelectedUnits");
            }
        }

        /// <summary>
        /// Filled in OnGetUnitList with the unit whose Uuid equals the default user group UID, or
        /// null if the list has none.
        /// </summary>
        UserGroup adminUserGroup = default(UserGroup);

        /// <summary>
        /// Maps a unit's Uuid to every UnitModel that stands for it in Devices, since one unit can
        /// appear at more than one place. It stays null until OnGetUnitList builds it;
        /// OnUpdateUnitList uses it to rename tree nodes.
        /// </summary>
        SortedList<Guid, List<UnitModel>> linearDevices = default(SortedList<Guid, List<UnitModel>>);
        #endregion TREE

        /// <summary>
        /// 싱글톤 Instance
        /// </summary>
        private static GMapManagementViewModel instance = null;
        /// <summary>
        /// Created lazily on the first read. That first read also fixes the thread whose dispatcher
        /// the constructor captures.
        /// </summary>
        public static GMapManagementViewModel Instance
        {
            get { if (instance == null) { instance = new GMapManagementViewModel(); } return instance; }
        }
        /// <summary>
        /// Private, so Instance is the only way to build it. Besides creating the empty
        /// collections, it subscribes to the map messenger's checkbox-changed and floor-changed
        /// events, which drive visibility cascades from the map side.
        /// </summary>
        private GMapManagementViewModel()
            : base()
        {
            assignmentSiteViewModel = new AssignmentSiteViewModel(false);
            assignmentSiteViewModel.baseViewModel = this;
            selectedUnits = new ObservableCollection<UnitModel>();
            root = new EnhancedTreeViewItem();
            gmapRootUnits = new ObservableCollection<EnhancedTreeViewItem>();
            gmapSelectedUnits = new ObservableCollection<GMapModel>();
            gmapSelectedUnit = null;
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;

            GMapMessenger.Instance.eGMapLayerTreeCheckBoxStatusChanged += new EventHandler<DllGoogleMapViewerMan.EventArguments.GMapModelEventArgs>(Instance_eGMapLayerTreeCheckBoxStatusChanged);
            GMapMessenger.Instance.eGMapFloorLayerChanged += new EventHandler<DllGoogleMapViewerMan.EventArguments.GMapFloorLayerChangedEventArgs>(Instance_eGMapFloorLayerChanged);
        }

        /// <summary>
        /// Kept between calls so a repeated find reuses the same view model. StopService closes
        /// this window and disposes the view model.
        /// </summary>
        Window findDialog =  null;
        FindObjectViewModel findViewModel = null;

        /// <summary>
        /// On the first call, a FindObjectViewModel is built over the assignment tree's root units,
        /// with this view model's view as owner, and shown. Later calls close the existing window
        /// and open a new one for the same view model, so search state held in findViewModel
        /// carries over.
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

        /// <summary>
        /// Looks up the floor whose ID matches the selected floor ID, ignoring case, and marks only
        /// the first match visible. Other floors keep their current visibility.
        /// </summary>
        void Instance_eGMapFloorLayerChanged(object sender, DllGoogleMapViewerMan.EventArguments.GMapFloorLayerChangedEventArgs e)
        {
            List<GMapModel> floorLayerList = GetAllFloorLayer();
            for (int i = 0; i < floorLayerList.Count; i++)
            {
                if (floorLayerList[i].ID.ToUpper() == e.SelectedFloorLayerID.ToUpper())
                {
                    floorLayerList[i].IsVisible = true;
                    
                    break;
                }
            }
        }

        /// <summary>
        /// Applies the visibility cascade first and then selects the clicked model. Selecting it
        /// runs the GMapSelectedUnit setter, which pushes the old selection's name and the current
        /// normal layer to the viewer. GMapSelectedUnits becomes a one-item collection holding that
        /// model.
        /// </summary>
        void Instance_eGMapLayerTreeCheckBoxStatusChanged(object sender, DllGoogleMapViewerMan.EventArguments.GMapModelEventArgs e)
        {
            GMapLayerTreeCheckBoxStatusChanged(e.ParentID, e.ID, e.IsVisible);

            GMapModel model = FindGMapModel(e.ParentID, e.ID);
            if (model != null)
            {
                GMapSelectedUnit = model;
                ObservableCollection<GMapModel> selectedUnits = new ObservableCollection<GMapModel>();
                selectedUnits.Add(model);
                GMapSelectedUnits = selectedUnits;
            }
        }

        /// <summary>
        /// The model is matched on both parent ID and own ID. An unknown pair returns before the
        /// global IsLayerTreeCheckProcessing flag is touched. While the flag is set, any further
        /// call returns at once, so a cascade that is already running finishes before another can
        /// start. The flag is cleared again at the end of the method.
        /// </summary>
        public void GMapLayerTreeCheckBoxStatusChanged(string parentID, string objectID, bool isVisible)
        {
            GMapModel clickedModel = FindGMapModel(parentID, objectID);
            if (clickedModel == null)
                return;
            if (GMapConstSet.IsLayerTreeCheckProcessing)
                return;

            GMapConstSet.IsLayerTreeCheckProcessing = true;

            // Stays null for root nodes and for nodes whose parent is not a GMapModel. The floor
            // and object branches below depend on it.
            GMapModel clickedParentModel = null;
            if (clickedModel.Parent != null)
            {
                if (clickedModel.Parent is GMapModel)
                    clickedParentModel = clickedModel.Parent as GMapModel;
            }
            List<GMapModel> allBuildingModelList = GetAllBuildingLayer();
            List<GMapModel> allFloorModelList = GetAllFloorLayer();
            List<GMapModel> allNormalModelList = GetAllNormalLayer();
            // For a normal layer, its whole subtree is set first. CheckAllNormalLayerCondition
            // then turns on any normal layer with a visible direct child; after an uncheck this
            // layer has none. Only after that is the clicked layer itself given isVisible, so an
            // uncheck is not undone. The viewer goes back to normal-layer edit mode in both cases.
            if (clickedModel.ModelType == GMapObjectType.GMAPObjectType_NormalLayer)
            {
                CheckAllChildCondition(clickedModel, isVisible);
                CheckAllNormalLayerCondition();

                clickedModel.IsVisible = isVisible;
                googleMapViewer.ChangeNormalLayerEditMode();
            }
            else if (clickedModel.ModelType == GMapObjectType.GMAPObjectType_BuildingGroupLayer || clickedModel.ModelType == GMapObjectType.GMAPObjectType_BuildingLayer)
            {
                clickedModel.IsVisible = isVisible;
                if (clickedModel.Children.Count > 0)
                {
                    if (clickedModel.Children[0] is GMapModel && (clickedModel.Children[0] as GMapModel).ModelType== GMapObjectType.GMAPObjectType_FloorLayer)
                    {
                        (clickedModel.Children[0] as GMapModel).IsVisible = isVisible;
                        CheckAllChildCondition(clickedModel.Children[0] as GMapModel, isVisible);
                        googleMapViewer.ChangeBuildingLayerEditMode(clickedModel.ID, (clickedModel.Children[0] as GMapModel).ID);
                    }
                }
                CheckAllNormalLayerCondition();
                if (!isVisible)
                {
                    googleMapViewer.ChangeNormalLayerEditMode();
                }
            }
            else if (clickedModel.ModelType == GMapObjectType.GMAPObjectType_FloorLayer)
            {
                clickedModel.IsVisible = isVisible;
                CheckAllChildCondition(clickedModel, isVisible);
                if (clickedParentModel != null)
                {
                    if (clickedParentModel.ModelType == GMapObjectType.GMAPObjectType_BuildingGroupLayer || clickedParentModel.ModelType == GMapObjectType.GMAPObjectType_BuildingLayer)
                    {
                        clickedParentModel.IsVisible = isVisible;
                    }
                }
                CheckAllNormalLayerCondition();
                if (isVisible)
                    googleMapViewer.ChangeBuildingLayerEditMode(clickedModel.ID);
                else
                    googleMapViewer.ChangeNormalLayerEditMode();
            }
            else
            {
                #region SUB
                // For an object on a floor, checking forces the floor visible. Unchecking hides
                // the floor only when none of its other direct children is still visible. In every
                // path, a building or group above the floor ends up visible exactly when one of
                // its direct children is visible. For example, with cameras A visible and B hidden
                // on floor F, unchecking A hides F, and the building is hidden too unless another
                // of its floors is visible.
                if (clickedParentModel != null && clickedParentModel.ModelType == GMapObjectType.GMAPObjectType_FloorLayer)
                {
                    clickedModel.IsVisible = isVisible;
                    if (isVisible == true)
                    {
                        
                        clickedParentModel.IsVisible = true;
                        if (clickedParentModel.Parent != null)
                        {
                            if (clickedParentModel.Parent is GMapModel)
                            {
                                if ((clickedParentModel.Parent as GMapModel).ModelType == GMapObjectType.GMAPObjectType_BuildingGroupLayer || (clickedParentModel.Parent as GMapModel).ModelType == GMapObjectType.GMAPObjectType_BuildingLayer)
                                {
                                    if (IsExistCheckedChild(clickedParentModel.Parent as GMapModel))
                                        (clickedParentModel.Parent as GMapModel).IsVisible = true;
                                    else
                                        (clickedParentModel.Parent as GMapModel).IsVisible = false;
                                }
                            }
                        }
                        
                        // The normal layers are re-checked after the building update, then the
                        // viewer edits the floor that holds the checked object.
                        CheckAllNormalLayerCondition();
                        googleMapViewer.ChangeBuildingLayerEditMode(clickedParentModel.ID);
                    }
                    else
                    {
                        //check 할 Building이 있는가
                        if (IsExistCheckedChild(clickedParentModel) == false)
                        {
                            clickedParentModel.IsVisible = false;
                            if (clickedParentModel.Parent != null)
                            {
                                if (clickedParentModel.Parent is GMapModel)
                                {
                                    if ((clickedParentModel.Parent as GMapModel).ModelType == GMapObjectType.GMAPObjectType_BuildingGroupLayer || (clickedParentModel.Parent as GMapModel).ModelType == GMapObjectType.GMAPObjectType_BuildingLayer)
                                    {
                                        if (IsExistCheckedChild(clickedParentModel.Parent as GMapModel))
                                            (clickedParentModel.Parent as GMapModel).IsVisible = true;
                                        else
                                            (clickedParentModel.Parent as GMapModel).IsVisible = false;
                                    }
                                }
                            }
                            // No visible sibling is left, so the floor is hidden and the viewer
                            // goes back to normal-layer mode.
                            CheckAllNormalLayerCondition();
                            googleMapViewer.ChangeNormalLayerEditMode();
                        }
                        else
                        {
                            // Another object on this floor is still visible, so the floor stays on
                            // and the viewer keeps editing that floor.
                            clickedParentModel.IsVisible = true;
                            if (clickedParentModel.Parent != null)
                            {
                                if (clickedParentModel.Parent is GMapModel)
                                {
                                    if ((clickedParentModel.Parent as GMapModel).ModelType == GMapObjectType.GMAPObjectType_BuildingGroupLayer || (clickedParentModel.Parent as GMapModel).ModelType == GMapObjectType.GMAPObjectType_BuildingLayer)
                                    {
                                        if (IsExistCheckedChild(clickedParentModel.Parent as GMapModel))
                                            (clickedParentModel.Parent as GMapModel).IsVisible = true;
                                        else
                                            (clickedParentModel.Parent as GMapModel).IsVisible = false;
                                    }
                                }
                            }
                            CheckAllNormalLayerCondition();
                            googleMapViewer.ChangeBuildingLayerEditMode(clickedParentModel.ID);
                        }
                    }
                }
                else if (clickedParentModel != null && clickedParentModel.ModelType == GMapObjectType.GMAPObjectType_NormalLayer)
                {
                #endregion SUB
                }

            }
            GMapConstSet.IsLayerTreeCheckProcessing = false;
        }

        private void UncheckAllBuildingLayer()
        {
            List<GMapModel> allBuildingModelList = GetAllBuildingLayer();
            for (int i = 0; i < allBuildingModelList.Count; i++)
            {
                allBuildingModelList[i].IsVisible = false;
                CheckAllChildCondition(allBuildingModelList[i], false);
            }
        }
        private void UncheckAllBuildingFloorLayer()
        {
            List<GMapModel> allBuildingModelList = GetAllBuildingLayer();
            for (int i = 0; i < allBuildingModelList.Count; i++)
            {
                CheckAllChildCondition(allBuildingModelList[i], false);
            }
        }
        private void UncheckAllBuildingLayer(GMapModel parent)
        {
            List<GMapModel> allBuildingModelList = GetAllBuildingLayer(parent);
            for (int i = 0; i < allBuildingModelList.Count; i++)
            {
                allBuildingModelList[i].IsVisible = false;
                CheckAllChildCondition(allBuildingModelList[i], false);
            }
        }
        private void UncheckAllBuildingFloorLayer(GMapModel parent)
        {
            List<GMapModel> allBuildingModelList = GetAllBuildingLayer(parent);
            for (int i = 0; i < allBuildingModelList.Count; i++)
            {
                CheckAllChildCondition(allBuildingModelList[i], false);
            }
        }

        private void UncheckAllBuildingLayerExceptMe(GMapModel me)
        {
            List<GMapModel> allBuildingModelList = GetAllBuildingLayer();
            for (int i = 0; i < allBuildingModelList.Count; i++)
            {
                if (allBuildingModelList[i].ID.ToUpper() == me.ID.ToUpper())
                {
                    continue;
                }
                allBuildingModelList[i].IsVisible = false;
                CheckAllChildConditionExceptMe(allBuildingModelList[i], false, me);
            }
        }

        /// <summary>
        /// Depth-first, it gives every descendant the same visibility, but not the parent passed
        /// in. A child that is not a GMapModel is skipped together with everything below it.
        /// </summary>
        private void CheckAllChildCondition(GMapModel parent, bool isChecked)
        {
            for (int i = 0; i < parent.Children.Count; i++)
            {
                GMapModel childModel = parent.Children[i] as GMapModel;
                if (childModel == null)
                {
                    continue;
                }
                childModel.IsVisible = isChecked;
                CheckAllChildCondition(childModel, isChecked);
            }
        }

        private void CheckAllChildConditionExceptMe(GMapModel parent, bool isChecked, GMapModel me)
        {
            for (int i = 0; i < parent.Children.Count; i++)
            {
                GMapModel childModel = parent.Children[i] as GMapModel;
                if (childModel == null)
                {
                    continue;
                }
                if (childModel.ID.ToUpper() == me.ID.ToUpper())
                {
                    continue;
                }
                childModel.IsVisible = isChecked;
                CheckAllChildConditionExceptMe(childModel, isChecked, me);
            }
        }

        /// <summary>
        /// Only switches normal layers on, never off. A normal layer becomes visible when at least
        /// one direct child is visible, and layers without one keep their current state.
        /// </summary>
        private void CheckAllNormalLayerCondition()
        {
            List<GMapModel> allNormalLayerModelList = GetAllNormalLayer();
            for (int i = 0; i < allNormalLayerModelList.Count; i++)
            {
                if (IsExistCheckedChild(allNormalLayerModelList[i]))
                    allNormalLayerModelList[i].IsVisible = true;
            }
        }

        /// <summary>
        /// Looks at direct children only, so a visible grandchild does not count. Returns false for
        /// a node with no children.
        /// </summary>
        private bool IsExistCheckedChild(GMapModel parent)
        {
            for (int i = 0; i < parent.Children.Count; i++)
            {
                GMapModel childModel = parent.Children[i] as GMapModel;
                if (childModel == null)
                {
                    continue;
                }
                if (childModel.IsVisible == true)
                    return true;
            }
            return false;
        }

        private static int layerCount = 0;
        private static int cameraCount = 0;
        private static int sensorCount = 0;
        private void AddTempGMapModel()
        {
            GMapModel layer = GetTempLayer();
            layer.Children.Add(GetTempCamera(layer));
            layer.Children.Add(GetTempCamera(layer));
            layer.Children.Add(GetTempSensor(layer));
            layer.Children.Add(GetTempSensor(layer));

            GMapModel layer2 = GetTempLayer();
            layer2.Children.Add(GetTempCamera(layer2));
            layer2.Children.Add(GetTempCamera(layer2));
            layer2.Children.Add(GetTempSensor(layer2));
            layer2.Children.Add(GetTempSensor(layer2));

            GMapRootUnits.Add(layer);
            GMapRootUnits.Add(layer2);
        }

        private GMapModel GetTempLayer()
        {
            layerCount++;
            return new GMapModel(Guid.NewGuid().ToString(), GetUniqueLayerName(), true, GMapObjectType.GMAPObjectType_NormalLayer, null, ENTITY_STATUS.STATUS_CLOSED);
        }

        private GMapModel GetTempCamera(EnhancedTreeViewItem parent)
        {
            cameraCount++;
            return new GMapModel(Guid.NewGuid().ToString(), string.Format("Camera{0:D2}", cameraCount), true, GMapObjectType.GMAPObjectType_CAM, parent, ENTITY_STATUS.STATUS_OPENED);
        }

        private GMapModel GetTempSensor(EnhancedTreeViewItem parent)
        {
            sensorCount++;
            return new GMapModel(Guid.NewGuid().ToString(), string.Format("Sensor{0:D2}", sensorCount), true, GMapObjectType.GMAPObjectType_AlarmIn, parent, ENTITY_STATUS.STATUS_OPENED);
        }

        /// <summary>
        /// 유일한 레이어명 리턴
        /// </summary>
        /// <returns></returns>
        private string GetUniqueLayerName()
        {
            // Tries "Layer1", "Layer2" and so on, and returns the first name that no root node
            // uses, ignoring case. For example, roots named Layer1 and layer2 give Layer3. Each
            // root is cast to GMapModel for the name check.
            int count = 0;
            while (true)
            {
                count++;
                var newName = "Layer" + count;
                bool isDuplicate = false;
                foreach (EnhancedTreeViewItem rootUnit in gmapRootUnits)
                {
                    if (((GMapModel)rootUnit).Name.ToUpper() == newName.ToUpper())
                    {
                        isDuplicate = true;
                        break;
                    }
                }
                if (!isDuplicate)
                {
                    return newName;
                }
            }
        }

        /// <summary>
        /// Because every search counts the model itself, a layer returns itself. For a camera on a
        /// floor in a building under a normal layer, the normal-layer search wins and the normal
        /// layer is returned. The same camera in a building at root level returns its floor. Null
        /// input returns null.
        /// </summary>
        private GMapModel FindParentLayer(GMapModel model)
        {
            GMapModel parentLayer = null;
            parentLayer = FindParentNormalLayer(model);
            if (parentLayer != null)
                return parentLayer;
            parentLayer = FindParentFloorLayer(model);
            if (parentLayer != null)
                return parentLayer;
            parentLayer = FindParentBuildingLayer(model);
            if (parentLayer != null)
                return parentLayer;

            return null;
        }

        /// <summary>
        /// Walks up through Parent until it finds a normal layer. A parent that is not a GMapModel
        /// turns into null through the as cast and ends the search.
        /// </summary>
        private GMapModel FindParentNormalLayer(GMapModel model)
        {
            if (model == null)
                return null;

            if (model.ModelType == GMapObjectType.GMAPObjectType_NormalLayer)
            {
                return model;
            }

            if (model.Parent == null)
                return null;

            return FindParentNormalLayer(model.Parent as GMapModel);
        }

        /// <summary>
        /// Same upward walk as the normal-layer search, but it stops at the nearest building layer.
        /// Building group layers are passed over.
        /// </summary>
        private GMapModel FindParentBuildingLayer(GMapModel model)
        {
            if (model == null)
                return null;

            if (model.ModelType == GMapObjectType.GMAPObjectType_BuildingLayer)
            {
                return model;
            }

            if (model.Parent == null)
                return null;

            return FindParentBuildingLayer(model.Parent as GMapModel);
        }

        /// <summary>
        /// Same upward walk, stopping at the nearest floor layer.
        /// </summary>
        private GMapModel FindParentFloorLayer(GMapModel model)
        {
            if (model == null)
                return null;

            if (model.ModelType == GMapObjectType.GMAPObjectType_FloorLayer)
            {
                return model;
            }

            if (model.Parent == null)
                return null;

            return FindParentFloorLayer(model.Parent as GMapModel);
        }

        #region Map 변경사항 통보

        // GMapManager에서 GMapObjectAdded이벤트 발생시 호출됨
        public void UpdateTree_GMapObjectAdded(GMapObject addedGMapObject)
        {
            LogLib.LogManager.OutputDebugString(4, this, "Config.Man 맵오브젝트 시작 " + addedGMapObject.Name, LogLib.SUB_LOG_TYPE.SubLog_CASE_THREAD_LOCK);
            // Visibility defaults to true. Only objects that are GMapUIObject carry their own
            // IsVisible into the tree.
            bool isChecked = true;
            if (addedGMapObject is GMapUIObject)
                isChecked = (addedGMapObject as GMapUIObject).IsVisible;

            AddGMapObject(addedGMapObject.ID, addedGMapObject.Name, isChecked, addedGMapObject.ObjectType, addedGMapObject.ParentID, addedGMapObject.Description);
            LogLib.LogManager.OutputDebugString(4, this, "Config.Man 맵오브젝트 종료 " + addedGMapObject.Name, LogLib.SUB_LOG_TYPE.SubLog_CASE_THREAD_LOCK);
        }

        // GMapManager에서 GMapObjectRemoved이벤트 발생시 호출됨
        public void UpdateTree_GMapObjectRemoved(List<GMapObject> removedGMapObjectList)
        {
            RemoveGMapModel(removedGMapObjectList);
        }

        // GMapManager에서 GMapObjectVisibleChanged이벤트 발생시 호출됨
        public void UpdateTree_GMapObjectVisibleChanged(string parentID, string objectID, bool isVisible)
        {
            // Sets only the model's property. Unlike the checkbox path, nothing cascades to
            // parents or children and the viewer is not called.
            GMapModel model = FindGMapModel(parentID, objectID);
            if (model == null)
                return;
            model.IsVisible = isVisible;
        }

        /// <summary>
        /// Both IDs are compared ignoring case. A root node has an empty parent ID, so it is found
        /// only with an empty parentID. The same object ID under two different layers resolves to
        /// the one whose parent matches. Each call flattens the whole tree, root by root, and
        /// returns the first match.
        /// </summary>
        public GMapModel FindGMapModel(string parentID, string objectID)
        {
            for (int i = 0; i < GMapRootUnits.Count; i++)
            {
                List<GMapModel> allGMapModel = GetAllChild(GMapRootUnits[i] as GMapModel);
                for (int j = 0; j < allGMapModel.Count; j++)
                {
                    GMapModel model = allGMapModel[j];
                    string modelParentID = string.Empty;
                    if (model.Parent != null)
                    {
                        if (model.Parent is GMapModel)
                            modelParentID = (model.Parent as GMapModel).ID;
                    }
                    if (modelParentID.ToUpper() == parentID.ToUpper() && model.ID.ToUpper() == objectID.ToUpper())
                        return model;
                }
            }
            return null;
        }

        // GMapManager에서 GMapObjectModified이벤트 발생시 호출됨
        public void UpdateTree_GMapObjectModified(GMapObject modifiedGMapObject)
        {
            // As in the add path, visibility is taken from the object only when it is a
            // GMapUIObject, and is true otherwise.
            bool isChecked = true;
            if (modifiedGMapObject is GMapUIObject)
                isChecked = (modifiedGMapObject as GMapUIObject).IsVisible;
            ModifyGMapObject(modifiedGMapObject.ID, modifiedGMapObject.Name, isChecked, modifiedGMapObject.ObjectType, modifiedGMapObject.ParentID);
        }

        // GMapManager에서 GMapNormalLayerAdded이벤트 발생시 호출됨
        public void UpdateTree_GMapNormalLayerAdded(GMapNormalLayer addedGMapLayer)
        {
            LogLib.LogManager.OutputDebugString(4, this, "Config.Man 맵레이어 추가 시작 " + addedGMapLayer.Name, LogLib.SUB_LOG_TYPE.SubLog_CASE_THREAD_LOCK);
            // IsExistLayer checks normal, building and floor layers, so an ID already used by any
            // of them is ignored. When this is the first root, it is stored as the selection
            // through the field, which raises no PropertyChanged and makes none of the viewer
            // calls in the setter.
            if (!IsExistLayer(addedGMapLayer.ID))
            {
                GMapModel normalLayer = new GMapModel(addedGMapLayer.ID, addedGMapLayer.Name, addedGMapLayer.IsVisible, addedGMapLayer.ObjectType, null, ENTITY_STATUS.STATUS_CLOSED, addedGMapLayer.Description);
                GMapRootUnits.Add(normalLayer);
                if (GMapRootUnits.Count == 1)
                    gmapSelectedUnit = (GMapModel)GMapRootUnits[0];
            }
            LogLib.LogManager.OutputDebugString(4, this, "Config.Man 맵레이어 추가 종료 " + addedGMapLayer.Name, LogLib.SUB_LOG_TYPE.SubLog_CASE_THREAD_LOCK);
        }

        // GMapManager에서 GMapNormalLayerRemoved이벤트 발생시 호출됨
        public void UpdateTree_GMapNormalLayerRemoved(GMapNormalLayer removedGMapLayer)
        {
            // Searches every layer kind, not only normal layers. The match is removed from the
            // roots if it has no parent, otherwise from its parent's children. An unknown ID
            // changes nothing.
            GMapModel normalLayer = null;
            List<GMapModel> allLayerModel = GetAllLayer();
            for (int i = 0; i < allLayerModel.Count; i++)
            {
                if (allLayerModel[i].ID.ToUpper() == removedGMapLayer.ID.ToUpper())
                {
                    normalLayer = allLayerModel[i];
                    break;
                }
            }
            if (normalLayer != null)
            {
                if (normalLayer.Parent == null)
                {
                    GMapRootUnits.Remove(normalLayer);
                }
                else
                {
                    (normalLayer.Parent as GMapModel).Children.Remove(normalLayer);
                }
            }
        }

        // GMapManager에서 GMapBuildingLayerAdded이벤트 발생시 호출됨
        public void UpdateTree_GMapBuildingLayerAdded(GMapBuildingLayer addedGMapBuildingLayer)
        {
            // Goes through the generic add path, so it is ignored while the tree has no roots, and
            // its ParentID must name an existing layer.
            AddGMapObject(addedGMapBuildingLayer.ID, addedGMapBuildingLayer.Name, addedGMapBuildingLayer.IsVisible, addedGMapBuildingLayer.ObjectType, addedGMapBuildingLayer.ParentID, addedGMapBuildingLayer.Description);
        }

        // GMapManager에서 GMapBuildingLayerRemoved이벤트 발생시 호출됨
        public void UpdateTree_GMapBuildingLayerRemoved(GMapBuildingLayer removedGMapBuildingLayer)
        {
            // The single building layer is wrapped in a list so the list-based removal can remove
            // it. That removal also matches on the building's ParentID below root level.
            List<GMapObject> gMapObjectList = new List<GMapObject>();
            gMapObjectList.Add(removedGMapBuildingLayer);
            RemoveGMapModel(gMapObjectList);
        }

        // GMapManager에서 GMapFloorLayerAdded이벤트 발생시 호출됨
        public void UpdateTree_GMapFloorLayerAdded(GMapFloorLayer addedGMapFloorLayer)
        {
            // The parent must be a building layer, looked up by ID ignoring case. Otherwise a
            // message box is shown and nothing is added. A duplicate floor ID is ignored. The
            // selection rule is the same as for normal layers: with exactly one root, that root is
            // stored as the selection without notification.
            if (!IsExistFloor(addedGMapFloorLayer.ID))
            {
                GMapModel buildingLayer = null;
                List<GMapModel> allBuildingLayerModel = GetAllBuildingLayer();
                for (int i = 0; i < allBuildingLayerModel.Count; i++)
                {
                    if (allBuildingLayerModel[i].ID.ToUpper() == addedGMapFloorLayer.ParentID.ToUpper())
                    {
                        buildingLayer = allBuildingLayerModel[i];
                        break;
                    }
                }
                if (buildingLayer == null)
                {
                    System.Windows.MessageBox.Show("Parent Building을 찾지 못했습니다.");
                }
                else
                {
                    GMapModel floorLayer = new GMapModel(addedGMapFloorLayer.ID, addedGMapFloorLayer.Name, addedGMapFloorLayer.IsVisible, addedGMapFloorLayer.ObjectType, buildingLayer, ENTITY_STATUS.STATUS_CLOSED, addedGMapFloorLayer.Description);
                    buildingLayer.Children.Add(floorLayer);
                    if (GMapRootUnits.Count == 1)
                        gmapSelectedUnit = (GMapModel)GMapRootUnits[0];
                }
            }
        }

        // GMapManager에서 GMapFloorLayerRemoved이벤트 발생시 호출됨
        public void UpdateTree_GMapFloorLayerRemoved(GMapFloorLayer removedGMapFloorLayer)
        {
            GMapModel floorLayer = null;
            List<GMapModel> allFloorLayerModel = GetAllFloorLayer();
            for (int i = 0; i < allFloorLayerModel.Count; i++)
            {
                if (allFloorLayerModel[i].ID.ToUpper() == removedGMapFloorLayer.ID.ToUpper())
                {
                    floorLayer = allFloorLayerModel[i];
                    break;
                }
            }
            if (floorLayer != null)
            {
                if (floorLayer.Parent == null)
                {
                    GMapRootUnits.Remove(floorLayer);
                }
                else
                {
                    (floorLayer.Parent as GMapModel).Children.Remove(floorLayer);
                }
            }
        }

        // GMapManager에서 GMapLoadCompleted이벤트 발생시 호출됨
        public void UpdateTree_GMapLoadCompleted(List<GMapNormalLayer> gmapNormalLayerList, List<GMapBuildingLayer> gmapBuildingLayerList)
        {
        }

        /// <summary>
        /// Recolours and prunes the tree from the assignment tree alone. No unit list is passed, so
        /// the viewer receives the ID list.
        /// </summary>
        public void NotifyGMapLoadCompleted()
        {
            HandleUpdateUnit();
        }

        // GMapManager에서 GMapCleared이벤트 발생시 호출됨
        public void UpdateTree_GMapCleared()
        {
            // Clearing through the GMapSelectedUnit property runs its setter. The outgoing
            // selection's name is sent to the viewer and the current normal layer is reset to
            // empty.
            GMapRootUnits.Clear();
            GMapSelectedUnit = null;
            GMapSelectedUnits.Clear();
        }

        /// <summary>
        /// Covers normal, building and floor layers together, ignoring case. Device objects are
        /// never matched.
        /// </summary>
        private bool IsExistLayer(string id)
        {
            List<GMapModel> allLayer = GetAllLayer();
            for (int i = 0; i < allLayer.Count; i++)
            {
                if (allLayer[i].ID.ToUpper() == id.ToUpper())
                    return true;
            }
            return false;
        }

        private bool IsExistBuilding(string id)
        {
            List<GMapModel> allBuilding = GetAllBuildingLayer();
            for (int i = 0; i < allBuilding.Count; i++)
            {
                if (allBuilding[i].ID.ToUpper() == id.ToUpper())
                    return true;
            }
            return false;
        }

        private bool IsExistFloor(string id)
        {
            List<GMapModel> allFloor = GetAllFloorLayer();
            for (int i = 0; i < allFloor.Count; i++)
            {
                if (allFloor[i].ID.ToUpper() == id.ToUpper())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Does nothing while the tree is empty. The parent must be a normal, building or floor
        /// layer with the given ID. Device kinds need a GUID ID, and an unparsable ID returns
        /// without a message. When DataCenter holds a channel of the matching class, its status and
        /// sub-type are copied; sensor and relay names come from GetUnitTitle, while cameras keep
        /// the given name. Otherwise the model is created closed and undefined and drawn in red.
        /// </summary>
        private void AddGMapObject(string id, string name, bool isVisible, GMapObjectType gmapObjectType, string parentID, string strDescription)
        {
            if (gmapRootUnits.Count <= 0)
                return;
            GMapModel parentModel = null;
            List<GMapModel> allLayer = GetAllLayer();
            for (int x = 0; x < allLayer.Count; x++)
            {
                if (allLayer[x].ID.ToUpper() == parentID.ToUpper())
                {
                    parentModel = allLayer[x];
                    break;
                }
            }
            if (parentModel == null)
            {
                System.Windows.MessageBox.Show("Layer를 찾지 못햇습니다.");
            }
            else
            {
                if (gmapObjectType == GMapObjectType.GMAPObjectType_CAM
                 || gmapObjectType == GMapObjectType.GMAPObjectType_AlarmIn
                 || gmapObjectType == GMapObjectType.GMAPObjectType_AlarmOut)
                {
                    Guid deviceUID = Guid.Empty;
                    if (!Guid.TryParse(id, out deviceUID))
                    {
                        return;
                    }
                    BaseUnit device = m_DataCenter.GetChannel(deviceUID);
                    GMapModel deviceModel = null;
                    if (gmapObjectType == GMapObjectType.GMAPObjectType_CAM)
                    {
                        if (device != null && device is Camera)
                        {
                            Camera Camera = device as Camera;
                            deviceModel = new GMapCameraModel(id, name, isVisible, gmapObjectType, parentModel, Camera.Status, Camera.ChannelSubType, Camera.Capability, Camera.m_nPtzCap, strDescription);
                        }
                        else
                        {
                            deviceModel = new GMapCameraModel(id, name, isVisible, gmapObjectType, parentModel, ENTITY_STATUS.STATUS_CLOSED, CHANNEL_SUB_TYPE.UNDEFINED, ENTITY_CAPABILITY.CAP_NONE, PTZ_CAP_TYPE.NO_PTZ, strDescription);
                            deviceModel.Foreground = Brushes.Red;
                        }
                    }
                    else if (gmapObjectType == GMapObjectType.GMAPObjectType_AlarmIn)
                    {
                        if (device != null && device is Sensor)
                        {
                            Sensor Sensor = device as Sensor;
                            deviceModel = new GMapAlarmInModel(id, GetUnitTitle(device), isVisible, gmapObjectType, parentModel, Sensor.Status, Sensor.ChannelSubType, strDescription);
                        }
                        else
                        {
                            deviceModel = new GMapAlarmInModel(id, name, isVisible, gmapObjectType, parentModel, ENTITY_STATUS.STATUS_CLOSED, CHANNEL_SUB_TYPE.UNDEFINED, strDescription);
                            deviceModel.Foreground = Brushes.Red;
                        }
                    }
                    else if (gmapObjectType == GMapObjectType.GMAPObjectType_AlarmOut)
                    {
                        if (device != null && device is Relay)
                        {
                            Relay Relay = device as Relay;
                            deviceModel = new GMapAlarmOutModel(id, GetUnitTitle(device), isVisible, gmapObjectType, parentModel, Relay.Status, Relay.ChannelSubType, strDescription);
                        }
                        else
                        {
                            deviceModel = new GMapAlarmOutModel(id, name, isVisible, gmapObjectType, parentModel, ENTITY_STATUS.STATUS_CLOSED, CHANNEL_SUB_TYPE.UNDEFINED, strDescription);
                            deviceModel.Foreground = Brushes.Red;
                        }
                    }

                    parentModel.Children.Add(deviceModel);
                    // Runs the IsVisible setter again after the node has been attached under its
                    // parent.
                    deviceModel.IsVisible = deviceModel.IsVisible;
                    CommonLib.DebugView.Trace(1, "[tracer01] Object 추가 !! id = {0}, type = {1}", deviceModel.ID, gmapObjectType.ToString());
                }
                else
                {
                    // Building group layers are never added through this path. Other non-device
                    // kinds become plain closed GMapModel nodes under the parent layer.
                    if (gmapObjectType == GMapObjectType.GMAPObjectType_BuildingGroupLayer)
                        return;
                    GMapModel childModel = new GMapModel(id, name, isVisible, gmapObjectType, parentModel, ENTITY_STATUS.STATUS_CLOSED, strDescription);
                    if (childModel != null)
                    {
                        parentModel.Children.Add(childModel);
                        CommonLib.DebugView.Trace(1, "[tracer01] Object 추가 !! id = {0}, type = {1}", childModel.ID, gmapObjectType.ToString());
                        childModel.IsVisible = childModel.IsVisible;
                    }
                }
            }
        }

        /// <summary>
        /// Only direct children of the parent layer are searched. The name is always overwritten
        /// and visibility only when it differs. For a device with a GUID ID whose channel is gone
        /// from DataCenter, the status is forced to closed and the header images are rebuilt; a
        /// channel that still exists leaves the status as it is. An unparsable ID returns from the
        /// whole method.
        /// </summary>
        private void ModifyGMapObject(string id, string name, bool isVisible, GMapObjectType gmapObjectType, string parentID)
        {
            if (gmapRootUnits.Count <= 0)
                return;
            GMapModel parentModel = null;
            List<GMapModel> allLayer = GetAllLayer();
            for (int x = 0; x < allLayer.Count; x++)
            {
                if (allLayer[x].ID.ToUpper() == parentID.ToUpper())
                {
                    parentModel = allLayer[x];
                    break;
                }
            }
            if (parentModel == null)
            {
                System.Windows.MessageBox.Show("Layer를 찾지 못햇습니다.");
                return;
            }
            else
            {
                for (int x = 0; x < parentModel.Children.Count; x++)
                {
                    GMapModel model = parentModel.Children[x] as GMapModel;
                    if (model == null)
                        continue;
                    if (model.ID.ToUpper() == id.ToUpper())
                    {
                        model.Name = name;
                        if (model.IsVisible != isVisible)
                            model.IsVisible = isVisible;
                        if (gmapObjectType == GMapObjectType.GMAPObjectType_CAM
                         || gmapObjectType == GMapObjectType.GMAPObjectType_AlarmIn
                         || gmapObjectType == GMapObjectType.GMAPObjectType_AlarmOut)
                        {
                            Guid deviceUID = Guid.Empty;
                            if (!Guid.TryParse(id, out deviceUID))
                            {
                                return;
                            }
                            BaseUnit device = m_DataCenter.GetChannel(deviceUID);
                            if (device == null)
                            {
                                model.m_nStatus = ENTITY_STATUS.STATUS_CLOSED;
                                model.UpdateTreeViewItemHeaderImageStrings();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each object, the roots are walked from last to first so RemoveAt does not shift
        /// roots still to be visited. A root is removed on an ID match alone. Otherwise the search
        /// continues inside it, where the parent-ID check below applies.
        /// </summary>
        public void RemoveGMapModel(List<GMapObject> gmapObjectList)
        {
            for (int i = 0; i < gmapObjectList.Count; i++)
            {
                for (int x = gmapRootUnits.Count - 1; x >= 0; x--)
                {
                    GMapModel model = (GMapModel)gmapRootUnits[x];
                    if (model.ID.ToUpper() == gmapObjectList[i].ID.ToUpper())
                    {
                        gmapRootUnits.RemoveAt(x);
                        CommonLib.DebugView.Trace(4, "[tracer01] 객체 삭제 !! id = {0}, type = layer", model.ID);
                    }
                    else
                    {
                        RemoveGMapModel_Internal(gmapObjectList[i], model);
                    }
                }
            }
        }

        /// <summary>
        /// Children are walked backwards for the same index reason. A node whose ID matches is not
        /// searched further, even when the parent-ID check leaves it in place. Children that do not
        /// match are searched recursively.
        /// </summary>
        private void RemoveGMapModel_Internal(GMapObject gmapObject, GMapModel parent)
        {
            if (parent == null)
                return;

            for (int x = parent.Children.Count - 1; x >= 0; x--)
            {
                GMapModel model = (GMapModel)parent.Children[x];
                if (model.ID.ToUpper() == gmapObject.ID.ToUpper())
                {
                    if (gmapObject.ParentID.ToUpper() == parent.ID.ToUpper()) //자기 부모의 아이디와 제거할 오브젝트의 부모의 아이디가 맞는지를 체크하여 맞는 경우만 삭제
                        parent.Children.RemoveAt(x);
                    CommonLib.DebugView.Trace(4, "[tracer01] 객체 삭제 !! id = {0}, type = {1}", model.ID, model.ModelType.ToString());
                }
                else
                {
                    RemoveGMapModel_Internal(gmapObject, (GMapModel)parent.Children[x]);
                }
            }
        }

        /// <summary>
        /// The ID-only variant removes every node carrying the ID, at any depth and under any
        /// parent. No parent check is made. HandleUpdateUnit relies on this to drop unassigned
        /// devices wherever they appear.
        /// </summary>
        public void RemoveGMapModel(List<string> gmapObjectIDList)
        {
            for (int i = 0; i < gmapObjectIDList.Count; i++)
            {
                for (int x = gmapRootUnits.Count - 1; x >= 0; x--)
                {
                    GMapModel model = (GMapModel)gmapRootUnits[x];
                    if (model.ID.ToUpper() == gmapObjectIDList[i].ToUpper())
                    {
                        gmapRootUnits.RemoveAt(x);
                        CommonLib.DebugView.Trace(4, "[tracer01] 객체 삭제 !! id = {0}, type = layer", model.ID);
                    }
                    else
                    {
                        RemoveGMapModel_Internal(gmapObjectIDList[i], model);
                    }
                }
            }
        }

        /// <summary>
        /// Same backward walk as the object-based version, but a matching child is always removed
        /// and not searched further.
        /// </summary>
        private void RemoveGMapModel_Internal(string id, GMapModel parent)
        {
            if (parent == null)
                return;

            for (int x = parent.Children.Count - 1; x >= 0; x--)
            {
                GMapModel model = (GMapModel)parent.Children[x];
                if (model.ID.ToUpper() == id.ToUpper())
                {
                    parent.Children.RemoveAt(x);
                    CommonLib.DebugView.Trace(4, "[tracer01] 객체 삭제 !! id = {0}, type = {1}", model.ID, model.ModelType.ToString());
                }
                else
                {
                    RemoveGMapModel_Internal(id, (GMapModel)parent.Children[x]);
                }
            }
        }

        /// <summary>
        /// A pre-order list of the normal, building and floor layers under every root. Device nodes
        /// and building group layers are walked through but not returned. For example, root N
        /// holding building B with floor F and camera C gives N, B, F.
        /// </summary>
        private List<GMapModel> GetAllLayer()
        {
            List<GMapModel> allGMapModel = new List<GMapModel>();
            for (int x = 0; x < gmapRootUnits.Count; x++)
            {
                allGMapModel.AddRange(GetAllLayer_Internal((GMapModel)gmapRootUnits[x]));
            }
            return allGMapModel;
        }

        private List<GMapModel> GetAllLayer_Internal(GMapModel parent)
        {
            List<GMapModel> allGMapModel = new List<GMapModel>();
            if (parent == null)
                return allGMapModel;

            if (parent.ModelType == GMapObjectType.GMAPObjectType_NormalLayer
             || parent.ModelType == GMapObjectType.GMAPObjectType_BuildingLayer
             || parent.ModelType == GMapObjectType.GMAPObjectType_FloorLayer)
                allGMapModel.Add(parent);

            for (int i = 0; i < parent.Children.Count; i++)
            {
                allGMapModel.AddRange(GetAllLayer_Internal((GMapModel)parent.Children[i]));
            }
            return allGMapModel;
        }

        /// <summary>
        /// Filters the flattened layer list down to normal layers, kept in tree order.
        /// </summary>
        private List<GMapModel> GetAllNormalLayer()
        {
            List<GMapModel> normalLayerModelList = new List<GMapModel>();
            List<GMapModel> allLayerModel = GetAllLayer();
            for (int i = 0; i < allLayerModel.Count; i++)
            {
                if (allLayerModel[i].ModelType == GMapObjectType.GMAPObjectType_NormalLayer)
                    normalLayerModelList.Add(allLayerModel[i]);
            }
            return normalLayerModelList;
        }

        private List<GMapModel> GetAllNormalLayer(GMapModel parent)
        {
            List<GMapModel> normalLayerModelList = new List<GMapModel>();
            List<GMapModel> allLayerModel = GetAllLayer_Internal(parent);
            for (int i = 0; i < allLayerModel.Count; i++)
            {
                if (allLayerModel[i].ModelType == GMapObjectType.GMAPObjectType_NormalLayer)
                    normalLayerModelList.Add(allLayerModel[i]);
            }
            return normalLayerModelList;
        }

        /// <summary>
        /// Filters the flattened layer list down to building layers. Building group layers are not
        /// included.
        /// </summary>
        private List<GMapModel> GetAllBuildingLayer()
        {
            List<GMapModel> buildingLayerModelList = new List<GMapModel>();
            List<GMapModel> allLayerModel = GetAllLayer();
            for (int i = 0; i < allLayerModel.Count; i++)
            {
                if (allLayerModel[i].ModelType == GMapObjectType.GMAPObjectType_BuildingLayer)
                    buildingLayerModelList.Add(allLayerModel[i]);
            }
            return buildingLayerModelList;
        }

        private List<GMapModel> GetAllBuildingLayer(GMapModel parent)
        {
            List<GMapModel> buildingLayerModelList = new List<GMapModel>();
            List<GMapModel> allLayerModel = GetAllLayer_Internal(parent);
            for (int i = 0; i < allLayerModel.Count; i++)
            {
                if (allLayerModel[i].ModelType == GMapObjectType.GMAPObjectType_BuildingLayer)
                    buildingLayerModelList.Add(allLayerModel[i]);
            }
            return buildingLayerModelList;
        }

        /// <summary>
        /// Filters the flattened layer list down to floor layers, in tree order.
        /// </summary>
        private List<GMapModel> GetAllFloorLayer()
        {
            List<GMapModel> floorLayerModelList = new List<GMapModel>();
            List<GMapModel> allLayerModel = GetAllLayer();
            for (int i = 0; i < allLayerModel.Count; i++)
            {
                if (allLayerModel[i].ModelType == GMapObjectType.GMAPObjectType_FloorLayer)
                    floorLayerModelList.Add(allLayerModel[i]);
            }
            return floorLayerModelList;
        }

        private List<GMapModel> GetAllFloorLayer(GMapModel parent)
        {
            List<GMapModel> floorLayerModelList = new List<GMapModel>();
            List<GMapModel> allLayerModel = GetAllLayer_Internal(parent);
            for (int i = 0; i < allLayerModel.Count; i++)
            {
                if (allLayerModel[i].ModelType == GMapObjectType.GMAPObjectType_FloorLayer)
                    floorLayerModelList.Add(allLayerModel[i]);
            }
            return floorLayerModelList;
        }



        private List<string> GetAllChildID(GMapModel parent)
        {
            List<string> allGMapModelID = new List<string>();
            if (parent == null)
                return allGMapModelID;
            allGMapModelID.Add(parent.ID);

            for (int i = 0; i < parent.Children.Count; i++)
            {
                allGMapModelID.AddRange(GetAllChildID((GMapModel)parent.Children[i]));
            }
            return allGMapModelID;
        }

        /// <summary>
        /// Pre-order list of the unit's UID followed by the UIDs of all its descendants. Every
        /// child is cast to UnitModel. A null unit gives an empty list.
        /// </summary>
        private List<Guid> GetAllChildID(UnitModel parent)
        {
            List<Guid> allGMapModelID = new List<Guid>();
            if (parent == null)
                return allGMapModelID;
            allGMapModelID.Add(parent.UID);

            for (int i = 0; i < parent.Children.Count; i++)
            {
                allGMapModelID.AddRange(GetAllChildID((UnitModel)parent.Children[i]));
            }
            return allGMapModelID;
        }

        /// <summary>
        /// Pre-order list of the node itself and all its descendants. It is the flattening step
        /// behind FindGMapModel and HandleUpdateUnit.
        /// </summary>
        private List<GMapModel> GetAllChild(GMapModel parent)
        {
            List<GMapModel> allGMapModel = new List<GMapModel>();
            if (parent == null)
                return allGMapModel;
            allGMapModel.Add(parent);

            for (int i = 0; i < parent.Children.Count; i++)
            {
                allGMapModel.AddRange(GetAllChild((GMapModel)parent.Children[i]));
            }
            return allGMapModel;
        }


        /// <summary>
        /// 유니트를 받아 제목을 보여줄 문자열을 생성하여 리턴한다.
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public string GetUnitTitle(BaseUnit unit)
        {
            // NVR, DVR, video and picture channels get "name (PeerAddress)", and other kinds get
            // just their Name. When the use-device-name option is on, an NVR shows Recorder.Name2,
            // a DVR shows Camera.Name2, and video and picture channels keep Name. A null unit
            // gives an empty string.
            if (unit != null)
            {
                if (unit.ChannelType == SCH_CHANNEL_TYPE.CH_NVR || unit.ChannelType == SCH_CHANNEL_TYPE.CH_DVR || unit.ChannelType == SCH_CHANNEL_TYPE.CH_VID || unit.ChannelType == SCH_CHANNEL_TYPE.CH_PIC)
                {
                    string deviceName = string.Empty;
                    if (App.GetUseDeviceName() == false)
                    {
                        deviceName = unit.Name;
                    }
                    else
                    {
                        deviceName = (unit.ChannelType == SCH_CHANNEL_TYPE.CH_NVR ? (unit as Recorder).Name2 
                                                                                 : unit.ChannelType == SCH_CHANNEL_TYPE.CH_DVR ? (unit as Camera).Name2 
                                                                                                                               : unit.Name);
                    }
                   
                    return deviceName + " (" + unit.PeerAddress + ")";
                }
                else
                    return unit.Name;
            }
            return string.Empty;
        }
        #endregion Map 변경사항 통보

        #region Command

        /// <summary>
        /// Each read of this property, and of the other command properties, builds a new
        /// RelayCommand around the same handler.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                return new RelayCommand(DeleteExecute);
            }
        }

        /// <summary>
        /// Only asks the viewer to delete. Normal layers go through RemoveNormalLayer and
        /// everything else through RemoveAny. The tree itself is not edited here.
        /// </summary>
        private void DeleteExecute()
        {
            if (GMapSelectedUnit != null)
            {
                if (GoogleMapViewer != null)
                {
                    if (GMapSelectedUnit.ModelType == GMapObjectType.GMAPObjectType_NormalLayer)
                    {
                        googleMapViewer.RemoveNormalLayer(GMapSelectedUnit.ID);
                    }
                    else
                    {
                        googleMapViewer.RemoveAny(GMapSelectedUnit.ID);
                    }
                }
            }
        }

        public ICommand AddLayerCommand
        {
            get
            {
                return new RelayCommand(AddLayerExecute);
            }
        }

        /// <summary>
        /// Also delegates to the viewer; no tree node is created here.
        /// </summary>
        private void AddLayerExecute()
        {
            GoogleMapViewer.AddNewNormalLayer();
        }

        #endregion Command

        public ICommand ApplyCommand
        {
            get
            {
                return new RelayCommand(ApplyExecute);
            }

        }

        /// <summary>
        /// Does nothing without a licence. When something is selected, its current name,
        /// description, ID and type are sent to the viewer as a modification. The map is then saved
        /// whether or not anything was selected.
        /// </summary>
        public void ApplyExecute()
        {
            if (!bLicenseOK)
                return;
            if (GMapSelectedUnit != null)
            {
                string strName = GMapSelectedUnit.Name;
                string strDescription = GMapSelectedUnit.Description;
                GMapObjectModify modifyObj = new GMapObjectModify();
                modifyObj.m_strDescription = strDescription;
                modifyObj.m_strName = strName;
                modifyObj.m_strID = GMapSelectedUnit.ID;
                modifyObj.m_nType = gmapSelectedUnit.ModelType;
                googleMapViewer.ModifyObject(modifyObj);
            }
           
            SaveGoogleMap();
        }

        /// <summary>
        /// The viewer writes the map to the control path and returns the request to send. A null
        /// request means nothing is sent.
        /// </summary>
        public void SaveGoogleMap()
        {
            RequestObj ReqObj = GoogleMapViewer.Save(GMapConstSet.GMapControlFullPath);

            if(ReqObj != null)
            {
                MyRequest(ReqObj);
            }
        }

        /// <summary>
        /// Besides sending the request, it is passed straight to OnResponse, which routes it by its
        /// command as if it were a reply.
        /// </summary>
        public void SaveEmptyGoogleMap()
        {
            RequestObj ReqObj = GoogleMapViewer.SaveEmpty(GMapConstSet.GMapControlFullPath);

            if (ReqObj != null)
            {
                MyRequest(ReqObj);

                OnResponse(ReqObj);
            }
        }

        public ICommand ReloadCommand
        {
            get
            {
                return new RelayCommand(ReloadExecute);
            }
        }

        private void ReloadExecute()
        {
            // Only when Ctrl, Alt and Shift are all held does the reload open a local file; other
            // modifiers outside the mask are ignored. For example, Ctrl+Shift alone reloads from
            // the server.
            if ((Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift))
            {
                ReloadExecuteFromLocalFile();
            }
            else
            {
                ReloadExecuteFromServer();
            }
        }

        /// <summary>
        /// Downloads and extracts first, then loads the control XML from the data path using the
        /// name held by the file manager.
        /// </summary>
        private void ReloadExecuteFromServer()
        {
            DownloadGMapDataFromServer();
            bool bLoaded = GoogleMapViewer.Load(GMapConstSet.GMapDataPath + m_FileNamage.m_strGMapControlXml);
            if (bLoaded)
            {

            }
        }
        private void ReloadExecuteFromLocalFile()
        {
            // A Windows Forms file dialog that starts in the map data path and accepts only
            // existing files. The chosen file is loaded straight into the viewer, and a cancelled
            // dialog loads nothing.
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.InitialDirectory = GMapConstSet.GMapDataPath;
            dialog.Title = "Open GMapControl";
            dialog.CheckFileExists = true;
            dialog.CheckPathExists = true;
            dialog.DefaultExt = "xml";
            dialog.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            dialog.FilterIndex = 0;
            dialog.RestoreDirectory = true;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                GoogleMapViewer.Load(dialog.FileName);
            }
        }

        /// <summary>
        /// The working directory is cleared before anything is fetched. The download request is
        /// sent and then handed to the file manager's OnResponse. Only after that is the archive
        /// named by m_strGoogleCapFileName extracted from the map path into the data path.
        /// </summary>
        public void DownloadGMapDataFromServer()
        {
            m_FileNamage.ClearDirectory();
            RequestObj ReqObj = m_FileNamage.Get_ReqFileDownload(GMapApplicationType.GMAPFILE_SERVER);
            MyRequest(ReqObj);
            m_FileNamage.OnResponse(ReqObj);
            string strFromFileName = GMapConstSet.GMapGoogleMapPath + m_FileNamage.m_strGoogleCapFileName;
            m_FileNamage.ExtractFiles(strFromFileName, GMapConstSet.GMapDataPath);
        }


        private bool isCheckedFullScreen = false;
        /// <summary>
        /// The layout is told the inverse of the flag, and the viewer is told the flag itself. Full
        /// screen sets the minimum grid width to 0 and the column index to 1; leaving it sets 315
        /// and 2, while the field starts at 320.
        /// </summary>
        public bool IsCheckedFullScreen
        {
            get
            {
                return isCheckedFullScreen;
            }

            set
            {
                isCheckedFullScreen = value;
                messenger.LayoutFullScreen(!isCheckedFullScreen);
                if (googleMapViewer != null)
                    googleMapViewer.FullScreenChanged(isCheckedFullScreen);

                if (IsCheckedFullScreen)
                {
                    GridMinWidthforFullScreen = 0;
                    ColumnIndexforFullScreen = 1;
                }
                else
                {
                    GridMinWidthforFullScreen = 315;
                    ColumnIndexforFullScreen = 2;
                }

                RaisePropertyChanged("IsCheckedFullScreen");
            }
        }

        private int columnIndexforFullScreen = 2;
        public int ColumnIndexforFullScreen
        {
            get
            {
                return columnIndexforFullScreen;
            }

            set
            {
                columnIndexforFullScreen = value;
                RaisePropertyChanged("ColumnIndexforFullScreen");
            }
        }

        private int gridMinWidthforFullScreen = 320;
        public int GridMinWidthforFullScreen
        {
            get
            {
                return gridMinWidthforFullScreen;
            }

            set
            {
                gridMinWidthforFullScreen = value;
                RaisePropertyChanged("GridMinWidthforFullScreen");
            }
        }

        public RelayCommand EscFullScreenCommand
        {
            get
            {
                return new RelayCommand(EscFullScreenCommandExecute);
            }
        }

        /// <summary>
        /// Escape only leaves full screen; when full screen is off, nothing changes.
        /// </summary>
        public void EscFullScreenCommandExecute()
        {
            if (IsCheckedFullScreen)
                IsCheckedFullScreen = false;
        }

        /// <summary>
        /// Order matters. All message handlers are registered before the licence request, so its
        /// reply can be received. The viewer is started next, and a server reload runs last, so
        /// GoogleMapViewer must already be set.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);

            messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);

            messenger.Messenger.Register<Message>("OnResponse", OnResponse);
            
            #region 인증 Response

            messenger.Messenger.Register<Message>("OnLogoutResponse", OnLogoutResponse);
            
            messenger.Messenger.Register<Message>("OnForceLogoutResponse", OnLogoutResponse);

            messenger.Messenger.Register<Message>("OnEvent", OnEvent);
            #endregion 인증 Response

            configMan.RequestCall(REQ_TYPE.REQ_Management, SUB_REQ_TYPE.REQ_License, new List<BaseObj>());//인증

            GoogleMapViewer.StartService();

            ReloadExecuteFromServer();
        }

        /// <summary>
        /// Messenger registrations are dropped first. When no viewer was ever set, the method
        /// returns there, and the find dialog and its view model are left as they are.
        /// </summary>
        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
            if (GoogleMapViewer == null)
                return;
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
            GoogleMapViewer.StopService();
        }

        private bool modifyFlag = false;
        public bool ModifyFlag
        {
            get { return modifyFlag; }

            set
            {
                modifyFlag = value;
                RaisePropertyChanged("ModifyFlag");
            }
        }

        private bool lAyerNameModifyFlag = false;
        public bool LAyerNameModifyFlag
        {
            get { return lAyerNameModifyFlag; }

            set
            {
                lAyerNameModifyFlag = value;
                RaisePropertyChanged("LAyerNameModifyFlag");
            }
        }

        /// <summary>
        /// Reports unsaved changes when either the general flag or the layer-name flag is set. The
        /// class only reads these flags here.
        /// </summary>
        public override bool CheckModification()
        {
            if (modifyFlag || lAyerNameModifyFlag)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The viewer gets the full unit list when one is passed, otherwise the device IDs from the
        /// assignment tree. Each tree node with a GUID ID is then refreshed and coloured. Black
        /// means assigned; red means DataCenter has no channel, and the node stays; blue means the
        /// channel exists but is unassigned, and the node is collected. Collected IDs are removed
        /// everywhere in the tree at the end. Nodes whose ID is not a GUID are skipped.
        /// </summary>
        private void HandleUpdateUnit(IEnumerable<CommonLib.BaseObj> units = null)
        {
            List<Guid> deviceIDList = new List<Guid>();
            for (int i = 0; i < this.AssignmentSiteViewModel.RootUnits.Count; i++)
            {
                deviceIDList.AddRange(GetAllChildID((UnitModel)this.AssignmentSiteViewModel.RootUnits[i]));
            }
            if (units == null)
                googleMapViewer.OnUpdateUnitList(deviceIDList);
            else
                googleMapViewer.OnUpdateUnitList(units);


            List<string> NotFoundModelIDList = new List<string>();

            for (int i = 0; i < GMapRootUnits.Count; i++)
            {
                GMapModel layer = (GMapModel)GMapRootUnits[i];
                if (layer == null)
                    continue;
                List<GMapModel> gmapModelList = GetAllChild(layer);
                for (int j = 0; j < gmapModelList.Count; j++)
                {
                    GMapModel model = gmapModelList[j];
                    if (model == null)
                        continue;
                    Guid modelID = Guid.Empty;
                    if (!Guid.TryParse(model.ID, out modelID))
                        continue;
                    model.OnUpdateUnit(modelID);
                    if (deviceIDList.Contains(modelID))
                    {
                        model.Foreground = Brushes.Black;
                        continue;
                    }
                    else
                    {
                        if (m_DataCenter.GetChannel(modelID) == null)
                            model.Foreground = Brushes.Red;
                        else
                        {
                            model.Foreground = Brushes.Blue;
                            NotFoundModelIDList.Add(model.ID);
                        }
                    }
                }
            }

            RemoveGMapModel(NotFoundModelIDList);
        }


        /// <summary>
        /// EventObj가 오는 곳
        /// </summary>
        /// <param name="message"></param>
        private void OnEvent(Message message)
        {
            if (message.Payload == null)
                return;

            googleMapViewer.OnEvent((EventObj)message.Payload);

            EventObj evtObj = message.Payload as EventObj;
            if (evtObj != null)
            {
                if (evtObj.m_nCommand == EVENT_TYPE.EVT_SERVER_CONN_CHANGED && evtObj.m_nSubCommand == SUB_EVENT_TYPE.SERVER_CONN_CHANGED_Update_Group_Unit)
                {
                    googleMapViewer.OnUpdateUnitList(evtObj);
                }
            }
        }

        /// <summary>
        /// When the logged-in user's group is found in the list, it is given to the viewer. Device
        /// IDs from the assignment tree are taken before and after SetUnits so the change can be
        /// detected below. Devices is then rebuilt from the payload, with a predicate accepting
        /// recorders and another accepting cameras, sensors and relays whose UID is in
        /// cameraSiteDictionary.
        /// </summary>
        protected void OnGetUnitList(Message message)
        {
            List<BaseObj> allUnits = message.Payload as List<BaseObj>;
            if (allUnits != null)
            {
                UserGroup loginUserGroup = configMan.GetLoginUserGroup();
                if (loginUserGroup != null)
                {
                    UserGroup loginedUserGroup = allUnits.Find(b => b.Uuid == loginUserGroup.Uuid) as UserGroup;
                    googleMapViewer.SetCurrentUserGroup(loginedUserGroup);
                }
            }

            List<Guid> existDeviceIDList = assignmentSiteViewModel.GetDeviceIDList();
            assignmentSiteViewModel.SetUnits(message.Payload as IEnumerable<BaseObj>);
            List<Guid> newDeviceIDList = assignmentSiteViewModel.GetDeviceIDList();

            linearDevices = new SortedList<Guid, List<UnitModel>>();
            List<Type> deviceTypes = new List<Type>() { typeof(Recorder), typeof(Camera), typeof(Sensor), typeof(Relay) };

            Devices = CMCommUtil.SortUnitListAsUnitModels(((IEnumerable<BaseObj>)message.Payload),
                                                          root,
                                                          deviceTypes,
                                                          x1 => x1.UnitType == typeof(Recorder),
                                                          x2 => (x2.UnitType == typeof(Camera) || x2.UnitType == typeof(Sensor) || x2.UnitType == typeof(Relay)) &&
                                                                assignmentSiteViewModel.cameraSiteDictionary.ContainsKey(x2.UID),
                                                          x => x.IsEnabled = false
            );

            // Fills linearDevices from the rebuilt Devices tree, so later unit updates can find
            // every tree node for a given unit.
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(Devices, ref linearDevices);

            // A top-level device is disabled when none of its direct children is enabled.
            for (int i = 0; i < Devices.Count; i++)
            {
                UnitModel deviceModel = Devices[i] as UnitModel;
                if (!deviceModel.Children.ToList<EnhancedTreeViewItem>().Exists(c => ((UnitModel)c).IsEnabled == true))//자신 및 자식 중에
                {
                    deviceModel.IsEnabled = false;
                }
            }

            List<BaseObj> UsrGrpList = message.Payload as List<BaseObj>;
            if (UsrGrpList != null)
                adminUserGroup = UsrGrpList.Find(b => b.Uuid == DEF_VALUE.DEFAULT_USER_GROUP_UID) as UserGroup;

            // The handler removes itself after its first run, so later GetUnitList messages are
            // not handled here. Updates after that arrive through OnUpdateUnitList.
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));

            this.HandleUpdateUnit(message.Payload as IEnumerable<BaseObj>);

            // The layer tree is reloaded only when the device set actually changed, as judged by
            // IsEqualIDList.
            if (existDeviceIDList.Count > 0) //처음 레이어 로드시 RefreshLayerTree()를 호출하지 않음
            {
                if (!IsEqualIDList(existDeviceIDList, newDeviceIDList))
                    RefreshLayerTree();
            }
        }

        /// <summary>
        /// Compares counts, then checks that each old ID appears somewhere in the new list.
        /// Duplicates are not counted, so [a, a, b] and [a, b, b] are equal, while [a, b] and [a,
        /// c] are not.
        /// </summary>
        private bool IsEqualIDList(List<Guid> existDeviceIDList, List<Guid> newDeviceIDList)
        {
            if (existDeviceIDList.Count != newDeviceIDList.Count)
                return false;
            for (int i = 0; i < existDeviceIDList.Count; i++)
            {
                bool isExist = false;
                for (int j = 0; j < newDeviceIDList.Count; j++)
                {
                    if (existDeviceIDList[i] == newDeviceIDList[j])
                    {
                        isExist = true;
                        break;
                    }
                }
                if (isExist == false)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Runs ReloadExecute, so if Ctrl, Alt and Shift happen to be held at that moment, a local
        /// file is loaded instead of the server copy.
        /// </summary>
        private void RefreshLayerTree()
        {
            ReloadExecute();
        }

        //use device name -> check box
        private void OnChangeUseDeviceNameOption(Message message)
        {
            this.AssignmentSiteViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
            for (int i = 0; i < Devices.Count; i++)
            {
                CMCommUtil.RefreshDeviceAndCameraName(Devices[i]);
            }
        }

        private void OnChangeLanguage(Message message)
        {
            // 언어 부분
            googleMapViewer.SetLanguage();
        }

        private void OnUpdateUnitList(Message message)
        {
            // Sites, recorders, sensors and relays are matched by exact type, while cameras also
            // match subclasses through is.
            List<CommonLib.BaseObj> Units = (message.Payload as IEnumerable<BaseObj>).Where(e => e.GetType() == typeof(Site)
                                                                                            || e.GetType() == typeof(Recorder)
                                                                                            || e is Camera
                                                                                            || e.GetType() == typeof(Sensor)
                                                                                            || e.GetType() == typeof(Relay)
                                                                 ).Select(e => (BaseUnit)e
                                          ).ToList<BaseObj>();

            this.AssignmentSiteViewModel.UpdateUnitList(Units);
            {
                List<CommonLib.BaseObj> Settings = (message.Payload as IEnumerable<BaseObj>).Where(e => e.GetType() == typeof(SystemInfo))
                                                                                          .Select(e => (BaseConfig)e).ToList<BaseObj>();

                //온라인 또는 오프라인 처리 인식 안될 수 있으니까 리로드
                if (Settings == null) return;
                // Any SystemInfo in the payload triggers a full reload and returns. The per-unit
                // renaming and HandleUpdateUnit below are then skipped.
                if (Settings.Count != 0)
                {
                    if (Settings[0].GetType() == typeof(SystemInfo))
                    {
                        ReloadExecute();
                        return;
                    }
                }

                // Every tree node recorded for the unit in linearDevices is renamed. A recorder or
                // camera uses Name2 when the use-device-name option is on, and everything else
                // uses Name. The header images are then rebuilt. Units not in linearDevices are
                // skipped.
                for (int i = 0; i < Units.Count; i++)
                {
                    BaseUnit Unit = Units[i] as BaseUnit;
                    List<UnitModel> linearUnitModelList = new List<UnitModel>();
                    if (linearDevices.ContainsKey(Unit.Uuid))
                        linearUnitModelList = linearDevices[Unit.Uuid];
                    for (int cnt = 0; cnt < linearUnitModelList.Count; cnt++)
                    {
                        UnitModel deviceBaseModel = linearUnitModelList[cnt];
                        if (deviceBaseModel != null)
                        {
                            if (App.GetUseDeviceName())
                                deviceBaseModel.Name = Unit.GetType() == typeof(Recorder) ? (Unit as Recorder).Name2 : Unit is Camera ? (Unit as Camera).Name2 : Unit.Name;
                            else
                                deviceBaseModel.Name = Unit.Name;
                            deviceBaseModel.UpdateTreeViewItemHeaderImageStrings();
                        }
                    }

                    if (Unit.GetType() == typeof(Site))
                    {
                    }
                }

                // After renaming, the map objects are recoloured and pruned from the assignment
                // tree's device IDs.
                HandleUpdateUnit();
            }
        }
    }
}
