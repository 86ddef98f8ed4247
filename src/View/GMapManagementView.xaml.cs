/*
 * Backs the map-editing screen of the configuration tool. It wires a hosted Google map control to
 * toolbar buttons, dialogs and a layer tree held by GMapManagementViewModel. Map-side events from
 * the GMapMessenger singleton are forwarded to the view model's UpdateTree_ methods, so the tree
 * follows every add, remove, change and load on the map. Add and modify actions open a property
 * dialog first and change the map only when it returns true. Map loading is gated by a
 * request/response pair: a menu change sends a GIS server info request and sets requestStarting,
 * and only a reply that arrives while that flag is set enables the screen and loads the map.
 */
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;
using CommonLib.Channels;
using DllGoogleMapViewerMan;
using DllGoogleMapViewerMan.Common;
using DllGoogleMapViewerMan.EventArguments;
using DllGoogleMapViewerMan.Model;
using DllGoogleMapViewerMan.Model.Layers;
using LogLib;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ConfigurationManager.View
{
    /// <summary>
    /// GMapManagementView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GMapManagementView : UserControl
    {
        /// <summary>
        /// Resolved from the application container in the constructor; used to send requests for
        /// the unit list and the GIS server info.
        /// </summary>
        IConfigurationMan configMan;
        /// <summary>
        /// Messenger through which this view receives the menu-change, map-move, window-state and
        /// GIS server info messages registered in the constructor.
        /// </summary>
        IMessengerService messenger;
        /// <summary>
        /// True from the moment ReqGetGISServerInfo sends its request until OnGetGISServerInfo
        /// finishes with the reply. While it is false, GetGISServerInfo messages are ignored.
        /// </summary>
        private bool requestStarting = false;

        // The Site button shows or hides the site tree (and its Find) over the map.
        private void btnArea_Click(object sender, RoutedEventArgs e)
        {
            AssignmentSiteView.Visibility = AssignmentSiteView.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }

        public GMapManagementView()
        {
            InitializeComponent();

            // Resolved before the visibility handler below is attached, so that handler always has
            // a request manager to call.
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            // The screen's view model waits for the unit list from its start (the map's devices and the site tree).
            IsVisibleChanged += (s, e) =>
            {
                // The request goes out each time the view becomes visible (NewValue is true),
                // never on hide, so every return to this screen asks for a fresh list.
                if ((bool)e.NewValue)
                    configMan.RequestCall(CommonLib.REQ_TYPE.GET_UNIT_LIST, CommonLib.SUB_REQ_TYPE.ALL_UNIT, new List<CommonLib.BaseObj>());
            };
            messenger = App.GetContainer().Resolve<IMessengerService>();
            messenger.Messenger.Register<Message>("ChangeConfigView", (x) =>
            {
                // Only a string[] payload is acted on and anything else is ignored.
                // ChangeConfigView reads entries 0 and 1, so the array needs at least two items.
                if (x.Payload is string[])
                {
                    ChangeConfigView((string[])x.Payload);
                }
            });

            // A true payload moves the map control to the view's current screen position. A false
            // payload does nothing.
            messenger.Messenger.Register<Message>("MoveGoogleMapControl", (x) =>
            {
                try
                {
                    // The bool cast is inside the try block, so a payload of another type is
                    // logged rather than thrown.
                    if ((bool)x.Payload)
                    {
                        // Takes the screen position of the control's top-left corner and shifts it
                        // by -60 in X and -40 in Y before handing it to OnMoveEvent. For example,
                        // a control whose corner is at (200, 150) on screen sends (140, 110).
                        Point screenPostion = xGoogleMapViewerWPF.PointToScreen(new Point(0, 0));
                        xGoogleMapViewerWPF.OnMoveEvent(new System.Drawing.Point((int)screenPostion.X - 60, (int)screenPostion.Y - 40));
                    }
                }
                catch (Exception ex)
                {
                    // Failures are only logged to the debug output and never rethrown, so a failed
                    // move leaves the map where it was.
                    LogManager.OutputDebugString(
                        LogLib.ModuleLogType.CONFIGURATION_MANAGER,
                        this,
                        "[EXCEPTION] GMapManagementView.MoveGoogleMapControl() : " + ex.Message,
                        LogLib.SUB_LOG_TYPE.EXCEPTION);
                }
            });
            messenger.Messenger.Register<Message>("WindowStateChangeGoogleMapControl", (x) =>
            {
                try
                {
                    // The payload is cast to WindowState and passed to the map control. A wrong
                    // payload type or a failure in the control ends up in the catch block below.
                    xGoogleMapViewerWPF.SetWebBrowserWrapperViewWindowState((WindowState)x.Payload);
                }
                catch (Exception ex)
                {
                    LogManager.OutputDebugString(
                        LogLib.ModuleLogType.CONFIGURATION_MANAGER,
                        this,
                        "[EXCEPTION] GMapManagementView.WindowStateChangeGoogleMapControl() : " + ex.Message,
                        LogLib.SUB_LOG_TYPE.EXCEPTION);
                }
            });

            // Replies to ReqGetGISServerInfo arrive here. OnGetGISServerInfo acts on them only
            // while requestStarting is set.
            messenger.Messenger.Register<Message>("GetGISServerInfo", OnGetGISServerInfo);

            // Both settings are made in the constructor, before any map load that
            // OnGetGISServerInfo may start.
            xGoogleMapViewerWPF.GMapApplicationType = GMapApplicationType.CONFIG_MGR;
            xGoogleMapViewerWPF.StartGMapMouseOperation = GMapMouseOperation.EDIT;

            // The map library reports changes through this singleton. Most of these handlers pass
            // the event data straight to a view-model UpdateTree_ method so the layer tree stays
            // in step with the map.
            GMapMessenger.Instance.eGMapObjectAdded += new EventHandler<GMapObjectAddedEventArgs>(Instance_eGMapObjectAdded);
            GMapMessenger.Instance.eGMapObjectRemoved += new EventHandler<GMapObjectRemovedEventArgs>(Instance_eGMapObjectRemoved);
            GMapMessenger.Instance.eGMapObjectModified += new EventHandler<GMapObjectModifiedEventArgs>(Instance_eGMapObjectModified);
            GMapMessenger.Instance.eGMapObjectVisibleChanged += new EventHandler<GMapObjectVisibleChangedEventArgs>(Instance_eGMapObjectVisibleChanged);
            GMapMessenger.Instance.eGMapEditModeChanged += new EventHandler<GMapEditModeChangedEventArgs>(Instance_eGMapEditModeChanged);
            GMapMessenger.Instance.eGMapNormalLayerAdded += new EventHandler<GMapNormalLayerAddedEventArgs>(Instance_eGMapNormalLayerAdded);
            GMapMessenger.Instance.eGMapNormalLayerRemoved += new EventHandler<GMapNormalLayerRemovedEventArgs>(Instance_eGMapNormalLayerRemoved);
            GMapMessenger.Instance.eGMapBuildingLayerAdded += new EventHandler<GMapBuildingLayerAddedEventArgs>(Instance_eGMapBuildingLayerAdded);
            GMapMessenger.Instance.eGMapBuildingLayerRemoved += new EventHandler<GMapBuildingLayerRemovedEventArgs>(Instance_eGMapBuildingLayerRemoved);
            GMapMessenger.Instance.eGMapFloorLayerAdded += new EventHandler<GMapFloorLayerAddedEventArgs>(Instance_eGMapFloorLayerAdded);
            GMapMessenger.Instance.eGMapFloorLayerRemoved += new EventHandler<GMapFloorLayerRemovedEventArgs>(Instance_eGMapFloorLayerRemoved);
            GMapMessenger.Instance.eGMapLoadCompleted += new EventHandler<GMapLoadCompletedEventArgs>(Instance_eGMapLoadCompleted);
            GMapMessenger.Instance.eGMapObjectCleared += new EventHandler<EventArgs>(Instance_eGMapObjectCleared);

            // These two events are commands raised from the map side. They run the same
            // floor-modify and floor-remove code as the toolbar.
            GMapMessenger.Instance.eCommandGMapModifyFloorLayer += new EventHandler<GMapObjectEventArgs>(Instance_eCommandGMapModifyFloorLayer);
            GMapMessenger.Instance.eCommandGMapRemoveFloorLayer += new EventHandler<GMapObjectEventArgs>(Instance_eCommandGMapRemoveFloorLayer);

            GMapMessenger.Instance.eCommandModifyHomePosition += new EventHandler<EventArgs>(Instance_eCommandModifyHomePosition);
            GMapMessenger.Instance.eGMapLayerTreeCheckBoxStatusChanged += new EventHandler<GMapModelEventArgs>(Instance_eGMapLayerTreeCheckBoxStatusChanged);
            GMapMessenger.Instance.eGMapSetDistanceCompleted += new EventHandler<EventArgs>(Instance_eGMapSetDistanceCompleted);

            // Toolbar buttons are wired here in code. Each handler below either switches the map's
            // mouse operation or opens a property dialog.
            this.xButtonRemove.Click += new RoutedEventHandler(xButtonRemove_Click);
            this.xToggleButtonSelect.Checked += new RoutedEventHandler(xToggleButtonSelect_Checked);
            this.xToggleButtonSelect.Unchecked += new RoutedEventHandler(xToggleButtonSelect_Unchecked);
            this.xButtonModify.Click += new RoutedEventHandler(xButtonModify_Click);
            this.xButtonAddIcon.Click += new RoutedEventHandler(xButtonAddIcon_Click);
            this.xButtonAddLine.Click += new RoutedEventHandler(xButtonAddLine_Click);
            this.xButtonSetRoute.Click += new RoutedEventHandler(xButtonSetRoute_Click);
            this.xButtonAddBuilding.Click += new RoutedEventHandler(xButtonAddBuilding_Click);
            this.xButtonAddFloor.Click += new RoutedEventHandler(xButtonAddFloor_Click);
            this.xButtonAddRegion.Click += new RoutedEventHandler(xButtonAddRegion_Click);
            this.xButtonNormalMode.Click += new RoutedEventHandler(xButtonNormalMode_Click);
            this.xButtonAreaMode.Click += new RoutedEventHandler(xButtonAreaMode_Click);
            this.xButtonLock.Click += new RoutedEventHandler(xButtonLock_Click);
            this.xButtonUnlock.Click += new RoutedEventHandler(xButtonUnlock_Click);
            this.xButtonSetHome.Click += new RoutedEventHandler(xButtonSetHome_Click);
            this.xButtonGoHome.Click += new RoutedEventHandler(xButtonGoHome_Click);
            this.xToggleButtonDistance.Checked += new RoutedEventHandler(xToggleButtonDistance_Checked);
            this.xToggleButtonDistance.Unchecked += new RoutedEventHandler(xToggleButtonDistance_Unchecked);
            // Uses the preview event so the context menu opens on the press itself.
            this.xButtonEditObjects.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(xButtonEditObjects_PreviewMouseLeftButtonDown);

            // Runs once, on first load, to hand the map control to the view model; see
            // GMapManagementView_Loaded.
            this.Loaded += new RoutedEventHandler(GMapManagementView_Loaded);
        }

        void Instance_eGMapLayerTreeCheckBoxStatusChanged(object sender, GMapModelEventArgs e)
        {
            // Looks up the tree item by parent ID and object ID. The tree selection changes only
            // when a match is found.
            EnhancedTreeViewItem treeViewItem = (this.DataContext as GMapManagementViewModel).FindGMapModel(e.ParentID, e.ID);
            if (treeViewItem != null)
            {
                EnhancedTreeView.SelectItem(xTreeViewLayer, treeViewItem);
            }
        }

        private void xButtonEditObjects_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a left-button press opens the menu. Marking the event handled stops the button
            // from going on to process the press.
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                Button btn = sender as Button;
                ContextMenu ctxMenu = btn.ContextMenu;
                // Anchors the button's own context menu to the button, so it opens next to it.
                ctxMenu.PlacementTarget = btn;
                ctxMenu.IsOpen = true;
                e.Handled = true;
            }
        }

        private void xButtonShow_Click(object sender, RoutedEventArgs e)
        {
            xGoogleMapViewerWPF.ShowObject(String.Empty);
        }

        private void xButtonHide_Click(object sender, RoutedEventArgs e)
        {
            xGoogleMapViewerWPF.HideObject(String.Empty);
        }

        void GMapManagementView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again each time the control re-enters the visual tree. Removing the
            // handler here keeps the assignment below to the first load. The new delegate compares
            // equal to the one added, so the removal works.
            this.Loaded -= new RoutedEventHandler(GMapManagementView_Loaded);

            (this.DataContext as GMapManagementViewModel).GoogleMapViewer = this.xGoogleMapViewerWPF;
        }

        /// <summary>
        /// From here down, each map event handler forwards its event data to the matching
        /// view-model tree update.
        /// </summary>
        void Instance_eGMapObjectAdded(object sender, GMapObjectAddedEventArgs e)
        {
            (this.DataContext as GMapManagementViewModel).UpdateTree_GMapObjectAdded(e.AddedObject);
        }

        void Instance_eGMapObjectRemoved(object sender, GMapObjectRemovedEventArgs e)
        {
            (this.DataContext as GMapManagementViewModel).UpdateTree_GMapObjectRemoved(e.RemovedObjectList);
        }

        void Instance_eGMapObjectVisibleChanged(object sender, GMapObjectVisibleChangedEventArgs e)
        {
            (this.DataContext as GMapManagementViewModel).UpdateTree_GMapObjectVisibleChanged(e.ParentID, e.ObjectID, e.IsVisible);
        }

        void Instance_eGMapObjectModified(object sender, GMapObjectModifiedEventArgs e)
        {
            (this.DataContext as GMapManagementViewModel).UpdateTree_GMapObjectModified(e.ModifiedObject);
        }

        void Instance_eGMapNormalLayerAdded(object sender, GMapNormalLayerAddedEventArgs e)
        {
            (this.DataContext as GMapManagementViewModel).UpdateTree_GMapNormalLayerAdded(e.AddedLayer);
        }

        void Instance_eGMapNormalLayerRemoved(object sender, GMapNormalLayerRemovedEventArgs e)
        {
            (this.DataContext as GMapManagementViewModel).UpdateTree_GMapNormalLayerRemoved(e.RemovedLayer);
        }

        /// <summary>
        /// Any mode other than NORMAL is treated as floor-layer editing, and the two sets are
        /// mirror images. NORMAL enables add icon, line and building, distance, and set/go home,
        /// and disables add floor. Floor mode enables only add floor among these buttons.
        /// </summary>
        void Instance_eGMapEditModeChanged(object sender, GMapEditModeChangedEventArgs e)
        {
            if (e.EditMode == GMapEditMode.NORMAL)
            {
                this.xButtonAddIcon.IsEnabled = true;
                this.xButtonAddLine.IsEnabled = true;
                this.xButtonAddBuilding.IsEnabled = true;
                this.xButtonAddFloor.IsEnabled = false;
                this.xToggleButtonDistance.IsEnabled = true;
                this.xButtonSetHome.IsEnabled = true;
                this.xButtonGoHome.IsEnabled = true;
            }
            else // Floor Layer Edit Mode
            {
                this.xButtonAddIcon.IsEnabled = false;
                this.xButtonAddLine.IsEnabled = false;
                this.xButtonAddBuilding.IsEnabled = false;
                this.xButtonAddFloor.IsEnabled = true;
                this.xToggleButtonDistance.IsEnabled = false;
                this.xButtonSetHome.IsEnabled = false;
                this.xButtonGoHome.IsEnabled = false;
            }
        }

        void Instance_eGMapBuildingLayerAdded(object sender, GMapBuildingLayerAddedEventArgs e)
        {
            (this.DataContext as GMapManagementViewModel).UpdateTree_GMapBuildingLayerAdded(e.AddedBuildingLayer);
        }

        void Instance_eGMapBuildingLayerRemoved(object sender, GMapBuildingLayerRemovedEventArgs e)
        {
            (this.DataContext as GMapManagementViewModel).UpdateTree_GMapBuildingLayerRemoved(e.RemovedBuildingLayer);
        }

        void Instance_eGMapFloorLayerAdded(object sender, GMapFloorLayerAddedEventArgs e)
        {
            (this.DataContext as GMapManagementViewModel).UpdateTree_GMapFloorLayerAdded(e.AddedFloor);
        }

        void Instance_eGMapFloorLayerRemoved(object sender, GMapFloorLayerRemovedEventArgs e)
        {
            (this.DataContext as GMapManagementViewModel).UpdateTree_GMapFloorLayerRemoved(e.RemovedFloor);
        }

        /// <summary>
        /// The tree is filled from the normal and building layer lists first. The view model is
        /// notified next, and only then is MoveGoogleMapControl called with true.
        /// </summary>
        void Instance_eGMapLoadCompleted(object sender, GMapLoadCompletedEventArgs e)
        {
            (this.DataContext as GMapManagementViewModel).UpdateTree_GMapLoadCompleted(e.GMapNormalLayerList, e.GMapBuildingLayerList);

            (this.DataContext as GMapManagementViewModel).NotifyGMapLoadCompleted();

            CMCommUtil.MoveGoogleMapControl(true);
        }

        void Instance_eGMapObjectCleared(object sender, EventArgs e)
        {
            (this.DataContext as GMapManagementViewModel).UpdateTree_GMapCleared();
        }

        void xButtonIconView_Click(object sender, RoutedEventArgs e)
        {
            
        }

        void xButtonRemove_Click(object sender, RoutedEventArgs e)
        {
            // Acts on whatever objects are currently selected on the map.
            xGoogleMapViewerWPF.RemoveSelectedObjects();
        }

        void xToggleButtonSelect_Checked(object sender, RoutedEventArgs e)
        {
            // While the Select toggle is checked, the mouse selects objects.
            xGoogleMapViewerWPF.SetGMapMouseOperation(GMapMouseOperation.SELECT);
        }

        void xToggleButtonSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            // Turning Select off goes back to EDIT and clears the current selection, so no objects
            // stay selected after the toggle is released.
            xGoogleMapViewerWPF.SetGMapMouseOperation(GMapMouseOperation.EDIT);
            xGoogleMapViewerWPF.UnselectAll();
        }

        private void xButtonMapPanning_Click(object sender, RoutedEventArgs e)
        {
            xGoogleMapViewerWPF.SetGMapMouseOperation(GMapMouseOperation.EDIT);
        }

        /// <summary>
        /// Picks which dialog to open from the current edit mode. In normal mode the selected
        /// object is edited. In floor mode the floor's own properties are edited when the current
        /// floor layer itself is selected, and otherwise the selected object on that floor is
        /// edited.
        /// </summary>
        void xButtonModify_Click(object sender, RoutedEventArgs e)
        {
            if ( xGoogleMapViewerWPF.GetGMapEditMode() == GMapEditMode.NORMAL )
            {
                ModifyNormalLayerObject();
            }
            else // Floor Layer Edit Mode
            {
                if ( xGoogleMapViewerWPF.IsCurrentFloorLayerSelected() )
                    ModifyFloorLayer();
                else
                    ModifyFloorLayerObject();
            }
        }

        /// <summary>
        /// Opens the floor property dialog on the current floor layer. It does nothing when no
        /// floor layer is current.
        /// </summary>
        private void ModifyFloorLayer()
        {
            GMapFloorLayer selectedGMapFloorLayer = xGoogleMapViewerWPF.GetCurrentFloorLayer();
            if (selectedGMapFloorLayer == null) return;

            // The dialog gets the names of the current building's floors.
            List<string> floorNameList = xGoogleMapViewerWPF.GetCurrentBuildingFloorNameList();
            GMapFloorPropertyView gMapFloorPropertyView = new GMapFloorPropertyView(selectedGMapFloorLayer, floorNameList);

            if ( true == gMapFloorPropertyView.ShowDialog() )
            {
                string modifyName = gMapFloorPropertyView.GMapFloorLayer.Name;
                // The name is compared ignoring case, and the duplicate check runs only when it
                // really changed. For example, "1F" to "1f" is saved without a check, but "1F" to
                // "2F" is rejected if "2F" already exists.
                if ( modifyName.ToUpper() != selectedGMapFloorLayer.Name.ToUpper () )
                {
                    if ( true == xGoogleMapViewerWPF.IsExistFloor(modifyName) )
                    {
                        // A duplicate name shows a message and returns without calling
                        // ModifyFloor, so the floor keeps its old values.
                        MessageBox.Show("같은 이름의 층이 이미 존재합니다");
                        return;
                    }
                }
                xGoogleMapViewerWPF.ModifyFloor(gMapFloorPropertyView.GMapFloorLayer);
            }
        }

        void Instance_eCommandGMapModifyFloorLayer(object sender, GMapObjectEventArgs e)
        {
            ModifyFloorLayer();
        }

        void Instance_eCommandGMapRemoveFloorLayer(object sender, GMapObjectEventArgs e)
        {
            // Removes the floor whose ID comes with the command event.
            xGoogleMapViewerWPF.RemoveFloor(e.GMapObject.ID);
        }

        /// <summary>
        /// Objects on a floor layer go through the same edit path as normal-layer objects.
        /// </summary>
        private void ModifyFloorLayerObject()
        {
            ModifyNormalLayerObject();
        }

        private void ModifyNormalLayerObject()
        {
            List<GMapObject> selectedGMapObject = xGoogleMapViewerWPF.GetSelectedObjects();

            // An empty selection only shows the warning popup, so ModifyObject is never reached
            // with an empty list.
            if (selectedGMapObject.Count < 1)
            {
                ShowPopup("선택된 객체가 없습니다.");
            }
            else
            {
                ModifyObject(selectedGMapObject);
            }
        }

        /// <summary>
        /// Needs exactly one selected object; more than one only shows a message. The object type
        /// then chooses the dialog. An icon reuses AddIcon in edit mode, a polygon and a building
        /// each get their own dialog, and any other GMapUIObject gets a position dialog. Objects
        /// matching none of these are left unchanged.
        /// </summary>
        private void ModifyObject(List<GMapObject> selectedGMapObject)
        {
            if (selectedGMapObject.Count > 1)
            {
                MessageBox.Show("Select one object");
            }
            else
            {
                GMapObject gMapObject = selectedGMapObject[0];
                if (GMapObjectType.ICON == gMapObject.ObjectType)
                {
                    AddIcon(gMapObject as GMapIcon);
                }
                else if (GMapObjectType.POLYGON == gMapObject.ObjectType)
                {
                    // The existing polygon names go to the dialog with the polygon being edited.
                    List<string> polygonNameList = xGoogleMapViewerWPF.GetExistPolygonNameList();
                    GMapPolygonPropertyView gMapPolygonView = new GMapPolygonPropertyView(gMapObject as GMapPolygon, polygonNameList);
                    if (true == gMapPolygonView.ShowDialog())
                    {
                        xGoogleMapViewerWPF.ModifyPolygon(gMapPolygonView.GMapPolygon);
                        xGoogleMapViewerWPF.RestoreLastMouseSelectionMode();
                    }
                }
                else if (GMapObjectType.BUILDING == gMapObject.ObjectType)
                {
                    GMapBuildingPropertyView gMapBuildingView = new GMapBuildingPropertyView(gMapObject as GMapBuilding);
                    // The building dialog is also used for adding, so its title is set here to
                    // mark this as a modify.
                    gMapBuildingView.xTextBlockTitle.Text = "Modify Area";
                    if (true == gMapBuildingView.ShowDialog())
                    {
                        xGoogleMapViewerWPF.ModifyBuilding(gMapBuildingView.GMapBuilding);
                        xGoogleMapViewerWPF.RestoreLastMouseSelectionMode();
                    }
                }
                else
                {
                    if (gMapObject is GMapUIObject)
                    {
                        GMapUIObject uiObject = gMapObject as GMapUIObject;
                        // Converts the object's top-left rectangle to its center before converting
                        // to latitude/longitude. For example, ObjectX 100 with width 40 gives a
                        // center X of 120.
                        double objectCenterX = uiObject.ObjectX + uiObject.ObjectWidth / 2;
                        double objectCenterY = uiObject.ObjectY + uiObject.ObjectHeight / 2;
                        PointLatLng latLng = xGoogleMapViewerWPF.FromLocalToLatLng(new Point(objectCenterX, objectCenterY));
                        GMapPositionPropertyView gMapPositionPropertyView = new GMapPositionPropertyView(uiObject, latLng);
                        if (true == gMapPositionPropertyView.ShowDialog())
                        {
                            // Converts the dialog's new center back to local coordinates and
                            // subtracts half the size to get the top-left corner again. For
                            // example, a center at (300, 200) with width 40 and height 20 gives
                            // ObjectX 280 and ObjectY 190.
                            Point newPosition = xGoogleMapViewerWPF.FromLatLngToLocal(gMapPositionPropertyView.NewCenterLatLng);
                            gMapPositionPropertyView.GMapObject.ObjectX = newPosition.X - gMapPositionPropertyView.GMapObject.ObjectWidth / 2;
                            gMapPositionPropertyView.GMapObject.ObjectY = newPosition.Y - gMapPositionPropertyView.GMapObject.ObjectHeight / 2;
                            // Writes back only the object's rectangle, then returns the mouse to
                            // its previous selection mode.
                            xGoogleMapViewerWPF.ModifyObjectRect(gMapPositionPropertyView.GMapObject);
                            xGoogleMapViewerWPF.RestoreLastMouseSelectionMode();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Serves both adding and editing. A null argument builds a new icon at the map center,
        /// with a new GUID as its ID and default settings, and adds it after the dialog. A non-null
        /// icon is edited in place. Either way the map changes only if the dialog returns true.
        /// </summary>
        private void AddIcon(GMapIcon selectedObject)
        {
            GMapIconPropertyView gMapIconView = null;
            // The existing icon names go to the dialog in both the add and the edit case.
            List<string> iconNameList = xGoogleMapViewerWPF.GetExistIconNameList();

            if ( null == selectedObject )
            {
                PointLatLng center = xGoogleMapViewerWPF.GetMapCenterPosition();
                GMapIcon gMapIcon = new GMapIcon(Guid.NewGuid().ToString()
                    , "Icon"
                    , center
                    , String.Empty
                    , 12
                    , Brushes.Black.ToString()
                    , true
                    , GMapTextPosition.BOTTOM_CENTER
                    , String.Empty
                    , ""
                    , true
                    , false
                    , true
                    , 36
                    , 36
                    , 20
                    , 30
                    , 36
                    , 36
                    , ""
                    );
                gMapIconView = new GMapIconPropertyView(gMapIcon, iconNameList);
            }
            else // 수정창으로 활용
            {
                gMapIconView = new GMapIconPropertyView(selectedObject, iconNameList);
            }

            if (true == gMapIconView.ShowDialog())
            {
                // The four parts are taken from the image path chosen in the dialog.
                string sourcePath = Path.GetDirectoryName(gMapIconView.FilePath);
                string extension = Path.GetExtension(gMapIconView.FilePath);
                string sourceFileWithOutExtension = Path.GetFileNameWithoutExtension(gMapIconView.FilePath);
                string fileNameExtoOnly = Path.GetFileName(gMapIconView.FilePath);

                // The directory plus a trailing backslash is compared, ignoring case, with
                // GMapConstSet.GMapImagePath, so it matches only when that path is stored with a
                // trailing backslash. An image from any other folder is copied into the image
                // folder.
                if ( (sourcePath + "\\").ToUpper() != GMapConstSet.GMapImagePath.ToUpper())
                {
                    // FileInfo.CopyTo without an overwrite flag throws if the target already
                    // exists, so the copy goes to the unique path GetUniqueImageFilePath returns
                    // for the name and extension.
                    string targetDestPath = GMapConstSet.GetUniqueImageFilePath(sourceFileWithOutExtension, extension);

                    FileInfo file = new FileInfo(gMapIconView.FilePath);
                    file.CopyTo(targetDestPath);

                    // After a copy the icon refers to the copied file's name, which can differ
                    // from the source name. An image already in the image folder keeps its own
                    // name.
                    fileNameExtoOnly = Path.GetFileName(targetDestPath);
                }

                // Only the file name is stored, without its directory.
                gMapIconView.GMapIcon.FileNameExtOnly = fileNameExtoOnly; // 이미지경로

                // Places the icon so its center sits on CenterLatLng. For example, a local center
                // of (500, 300) with a 40 by 40 icon gives ObjectX 480 and ObjectY 280.
                Point centerLocalPoint = xGoogleMapViewerWPF.FromLatLngToLocal(gMapIconView.GMapIcon.CenterLatLng);
                gMapIconView.GMapIcon.ObjectX = centerLocalPoint.X - gMapIconView.GMapIcon.ObjectWidth / 2;
                gMapIconView.GMapIcon.ObjectY = centerLocalPoint.Y - gMapIconView.GMapIcon.ObjectHeight / 2;

                // The argument, not the dialog, decides add or modify: a null argument adds a new
                // icon, anything else modifies.
                if (null != selectedObject)
                    xGoogleMapViewerWPF.ModifyIcon(gMapIconView.GMapIcon);
                else // 새로생성
                    xGoogleMapViewerWPF.AddIcon(gMapIconView.GMapIcon);

                xGoogleMapViewerWPF.RestoreLastMouseSelectionMode();
            }
        }

        private void xButtonNotice_Click(object sender, RoutedEventArgs e)
        {
            GMapNoticePropertyView gMapNoticeView = new GMapNoticePropertyView();
            if (true == gMapNoticeView.ShowDialog())
            {
                // The dialog's text, color and size are applied together, and only when the dialog
                // returns true.
                xGoogleMapViewerWPF.SetNotice(gMapNoticeView.Text, gMapNoticeView.TextColor, gMapNoticeView.TextSize);
                xGoogleMapViewerWPF.RestoreLastMouseSelectionMode();
            }
        }
        
        private void xButtonAddCamera_Click(object sender, RoutedEventArgs e)
        {
            // Puts the mouse into CAMERA mode; no dialog is shown.
            xGoogleMapViewerWPF.SetGMapMouseOperation(GMapMouseOperation.CAMERA);
        }

        

        private void xButtonAddMovie_Click(object sender, RoutedEventArgs e)
        {
            // Puts the mouse into MOVIE mode; no dialog is shown.
            xGoogleMapViewerWPF.SetGMapMouseOperation(GMapMouseOperation.MOVIE);
        }

        private void xButtonAddIcon_Click(object sender, RoutedEventArgs e)
        {
            AddIcon(null);
        }

        private void xButtonAddLine_Click(object sender, RoutedEventArgs e)
        {
            // A null polygon means the dialog starts a new one. The existing names go with it.
            List<string> polygonNameList = xGoogleMapViewerWPF.GetExistPolygonNameList();
            GMapPolygonPropertyView gMapPolygonView = new GMapPolygonPropertyView(null, polygonNameList);
            if (true == gMapPolygonView.ShowDialog())
            {
                // The POLYGON mouse mode is set before the polygon from the dialog is handed to
                // the map.
                xGoogleMapViewerWPF.SetGMapMouseOperation(GMapMouseOperation.POLYGON);
                xGoogleMapViewerWPF.AddPolygon(gMapPolygonView.GMapPolygon);
            }
        }

        private void xButtonSetRoute_Click(object sender, RoutedEventArgs e)
        {
            // Builds a default green route with the default line thickness, no points and 0.7 as
            // its sixth argument, and passes it to the dialog for editing.
            GMapFavoriteRoute route = new GMapFavoriteRoute(Guid.NewGuid().ToString(), "Route",
                Brushes.Green.ToString(),
                GMapConstSet.RouteDefaultLineThicknessMiter,
                (List<PointLatLng>)null,
                0.7,
                (string)null
            );
            
            GMapRoutePropertyView gMapRouteView = new GMapRoutePropertyView(route);
            if ( true == gMapRouteView.ShowDialog() )
            {
                // The ROUTE mouse mode is set before the edited route is handed to the map, and
                // only if the dialog returns true.
                xGoogleMapViewerWPF.SetGMapMouseOperation(GMapMouseOperation.ROUTE);
                xGoogleMapViewerWPF.SetRoute(gMapRouteView.GMapFavoriteRoute);
            }
        }

        private void xButtonAddBuilding_Click(object sender, RoutedEventArgs e)
        {
            GMapBuildingPropertyView gMapBuildingView = new GMapBuildingPropertyView(null);
            // The name box is prefilled with a unique building name from the map, so the default
            // name never clashes.
            gMapBuildingView.xTextBoxName.Text = xGoogleMapViewerWPF.GetUniqueBuildingName();
            gMapBuildingView.xTextBlockTitle.Text = "Add Area";
            if ( true == gMapBuildingView.ShowDialog() )
            {
                // The name is checked after the dialog closes, because the user may have changed
                // it to an existing name. A clash shows a message and adds nothing.
                if (true == xGoogleMapViewerWPF.IsExistBuilding(gMapBuildingView.GMapBuilding.Name))
                {
                    MessageBox.Show("같은 이름의 빌딩이 이미 존재합니다");
                    return;
                }

                // The building is added only if switching to normal-layer edit mode succeeds.
                // Otherwise the dialog result is dropped.
                if (true == xGoogleMapViewerWPF.ChangeNormalLayerEditMode())
                {
                    xGoogleMapViewerWPF.AddBuilding(gMapBuildingView.GMapBuilding);
                    xGoogleMapViewerWPF.RestoreLastMouseSelectionMode();
                }
            }
        }

        private void xButtonNormalMode_Click(object sender, RoutedEventArgs e)
        {
            // Switches the map to normal-layer editing. The result is not checked here.
            xGoogleMapViewerWPF.ChangeNormalLayerEditMode();
        }

        private void xButtonAreaMode_Click(object sender, RoutedEventArgs e)
        {
            // Switches the map to building-layer editing.
            xGoogleMapViewerWPF.ChangeBuildingLayerEditMode("");
        }

        private void xButtonLock_Click(object sender, RoutedEventArgs e)
        {
            // Lock and Unlock act on the current map selection.
            xGoogleMapViewerWPF.LockSelectedObjects();
        }

        private void xButtonUnlock_Click(object sender, RoutedEventArgs e)
        {
            xGoogleMapViewerWPF.UnlockSelectedObjects();
        }

        private void xButtonSetHome_Click(object sender, RoutedEventArgs e)
        {
            // The Set Home button and the modify-home command from the map share SetHome and
            // differ only in the dialog title.
            SetHome("Add Home Position");
        }

        void Instance_eCommandModifyHomePosition(object sender, EventArgs e)
        {
            SetHome("Modify Home Position");
        }

        /// <summary>
        /// Offers the map's current center and zoom level as the default home. Whatever the dialog
        /// returns becomes the home, and only if it returns true.
        /// </summary>
        private void SetHome(string viewTitle = "Add Home Position")
        {
            PointLatLng latLng = xGoogleMapViewerWPF.GetMapCenterPosition();
            int zoomLevel = xGoogleMapViewerWPF.GetMapCurrentZoomLevel();
            GMapHome gMapHome = new GMapHome(latLng, zoomLevel);
            GMapHomePropertyView gMapHomeView = new GMapHomePropertyView(gMapHome);
            gMapHomeView.xTextBlockTitle.Text = viewTitle;
            if (true == gMapHomeView.ShowDialog())
            {
                xGoogleMapViewerWPF.SetHome(gMapHomeView.GMapHome.CenterLatLng, gMapHomeView.GMapHome.ZoomLevel);
            }
        }

        private void xButtonGoHome_Click(object sender, RoutedEventArgs e)
        {
            xGoogleMapViewerWPF.GoHome();
        }

        void xToggleButtonDistance_Checked(object sender, RoutedEventArgs e)
        {
            // Checking the toggle sets DISTANCE mode and starts a new distance object with an
            // opaque red (ARGB "#FFFF0000") line and no points.
            xGoogleMapViewerWPF.SetGMapMouseOperation(GMapMouseOperation.DISTANCE);
            GMapDistance gMapDistance = new GMapDistance(Guid.NewGuid().ToString(), "Distance", "#FFFF0000", 2, (List<PointLatLng>)null, 0.7, (string)null);
            xGoogleMapViewerWPF.SetDistance(gMapDistance);
        }

        void xToggleButtonDistance_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking removes the distance from the map.
            xGoogleMapViewerWPF.ClearDistance();
        }

        void Instance_eGMapSetDistanceCompleted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Adding a floor needs a selected building. Without one, a message is shown and nothing
        /// else happens.
        /// </summary>
        private void xButtonAddFloor_Click(object sender, RoutedEventArgs e)
        {
            if (false == xGoogleMapViewerWPF.IsExistSelectedBuilding())
            {
                MessageBox.Show("빌딩이 선택되지 않았습니다");
                return;
            }

            string floorName = xGoogleMapViewerWPF.GetUniqueFloorName();
            List<string> floorNameList = xGoogleMapViewerWPF.GetCurrentBuildingFloorNameList();
            // A null floor means the dialog starts a new one. The current building's floor names
            // go with it.
            GMapFloorPropertyView gMapFloorPropertyView = new GMapFloorPropertyView(null, floorNameList);
            if (true == gMapFloorPropertyView.ShowDialog())
            {
                string newName = gMapFloorPropertyView.GMapFloorLayer.Name;
                // The chosen name is checked against existing floors after the dialog closes. A
                // clash shows a message and adds nothing.
                if (true == xGoogleMapViewerWPF.IsExistFloor(newName))
                {
                    MessageBox.Show("같은 이름의 층이 이미 존재합니다");
                    return;
                }
                xGoogleMapViewerWPF.AddFloor(gMapFloorPropertyView.GMapFloorLayer);
            }
        }

        private void xButtonRemoveFloor_Click(object sender, RoutedEventArgs e)
        {
            // Removes the current floor layer by ID. It does nothing when no floor layer is
            // current.
            GMapFloorLayer selectedGMapFloorLayer = xGoogleMapViewerWPF.GetCurrentFloorLayer();
            if (selectedGMapFloorLayer == null) return;
            xGoogleMapViewerWPF.RemoveFloor(selectedGMapFloorLayer.ID);
        }

        private void xButtonAddRegion_Click(object sender, RoutedEventArgs e)
        {
            // Every region added here uses the same fixed ID and name and starts with an empty
            // point list.
            GMapFavoriteRegion gMapFavoriteRegion = new GMapFavoriteRegion("FavoriteRegion_ID", "FavoriteRegion", 4, new List<PointLatLng>());
            xGoogleMapViewerWPF.AddRegion(gMapFavoriteRegion);
        }

        private void xButtonAddFloorImage_Click(object sender, RoutedEventArgs e)
        {
            // A floor image needs both a selected building and a selected floor, checked in that
            // order. Each missing one shows its own message.
            if (false == xGoogleMapViewerWPF.IsExistSelectedBuilding())
            {
                MessageBox.Show("빌딩이 선택되지 않았습니다");
                return;
            }

            if (false == xGoogleMapViewerWPF.IsExistSelectedFloor())
            {
                MessageBox.Show("층이 선택되지 않았습니다");
                return;
            }
            
            // After the checks, a floor image goes through the same new-icon path as the Add Icon
            // button.
            AddIcon(null);
        }

        private void xButtonRemoveFloorImage_Click(object sender, RoutedEventArgs e)
        {
            // Removal, lock and unlock of floor images act on the current selection or floor
            // through the map control.
            xGoogleMapViewerWPF.RemoveSelectedObjects();
        }

        private void xButtonLockFloorImage_Click(object sender, RoutedEventArgs e)
        {
            xGoogleMapViewerWPF.LockFloorImage();
        }

        private void xButtonUnlockFloorImage_Click(object sender, RoutedEventArgs e)
        {
            xGoogleMapViewerWPF.UnlockFloorImage();
        }

        /// <summary>
        /// Both entries are compared to "GMap Layer Setup" ignoring case. Entry 0 matching releases
        /// the map control, and entry 1 matching requests GIS server info, which in turn can load
        /// the map. If both match, the release always comes before the new request.
        /// </summary>
        private void ChangeConfigView(string[] selectedMenu)
        {
            if (selectedMenu[0].ToUpper() == "GMap Layer Setup".ToUpper())
            {
                if (null != xGoogleMapViewerWPF)
                    xGoogleMapViewerWPF.Release();
            }

            if (selectedMenu[1].ToUpper() == "GMap Layer Setup".ToUpper())
            {
                ReqGetGISServerInfo();
            }
        }

        private void ReqGetGISServerInfo()
        {
            // The flag is set before the request is sent, so OnGetGISServerInfo accepts the reply
            // whenever it arrives.
            requestStarting = true;
            GISServerInfo reqGISServerInfo = new GISServerInfo(Guid.Empty, Guid.Empty, GISServerInfo.GIS_TYPE.GOOGLE);
            configMan.RequestCall(CommonLib.REQ_TYPE.CONFIG_MGR, CommonLib.SUB_REQ_TYPE.GET_GIS_SERVER_INFO, new List<CommonLib.BaseObj> { reqGISServerInfo });
        }

        /// <summary>
        /// Acts only while requestStarting is set and clears it on every path it takes. A null
        /// license disables the screen through the view model and stops there. Otherwise the screen
        /// is enabled and the license key is stored in GMapConstSet before any load.
        /// </summary>
        protected void OnGetGISServerInfo(Message message)
        {
            if (requestStarting)
            {
                GISServerInfo gisServerInfo = (GISServerInfo)message.Payload;
                if (gisServerInfo.m_strLicense == null)
                {
                    (this.DataContext as GMapManagementViewModel).IsEnabled = false;
                    requestStarting = false;
                    return;
                }

                (this.DataContext as GMapManagementViewModel).IsEnabled = true;
                // Stored before EnableLoadGMapContainer and LoadGMapContainer are called.
                GMapConstSet.LicenseKey = gisServerInfo.m_strLicense;

                // Data is downloaded from the server before the container is loaded. When
                // GoogleMapFileIndex.m_nGoogleCapIndex is 0 after the load, the view model saves
                // an empty map.
                if (xGoogleMapViewerWPF.EnableLoadGMapContainer())
                {
                    (this.DataContext as GMapManagementViewModel).DownloadGMapDataFromServer();
                    xGoogleMapViewerWPF.LoadGMapContainer();

                    if (0 == GoogleMapFileIndex.m_nGoogleCapIndex)
                    {
                        (this.DataContext as GMapManagementViewModel).SaveEmptyGoogleMap();
                    }
                }

                // Clearing the flag means later GetGISServerInfo messages are ignored until the
                // next ReqGetGISServerInfo.
                requestStarting = false;
            }
        }

        /// <summary>
        /// WPF raises the double click on the clicked tree item and on its ancestor items too. The
        /// IsSelected check keeps only the selected one, and marking the event handled stops the
        /// rest.
        /// </summary>
        private void OnTreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs args)
        {
            TreeViewItem treeViewItem = args.Source as TreeViewItem;
            if (treeViewItem != null)
            {
                if (treeViewItem.IsSelected)
                {
                    // The item's header is its GMapModel. Setting IsVisible first makes the object
                    // visible before the map moves to its ID.
                    GMapModel gMapModel = (GMapModel)treeViewItem.Header;
                    if (gMapModel != null)
                    {
                        gMapModel.IsVisible = true;
                        xGoogleMapViewerWPF.MoveTo(gMapModel.ID);
                    }

                    args.Handled = true;
                }
            }
        }

        /// <summary>
        /// Shows a modal warning with one button, centered on the screen. Nothing after it runs
        /// until the popup is closed.
        /// </summary>
        private void ShowPopup(string strMsg)
        {
            OneBtnMessageView view = new OneBtnMessageView();
            OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
            
            viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
            viewModel.Message = strMsg;

            view.DataContext = viewModel;
            view.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            view.ShowDialog();
        }
    }
}
