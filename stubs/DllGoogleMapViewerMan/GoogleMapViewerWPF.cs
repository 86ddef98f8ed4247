// Stands in for DllGoogleMapViewerMan.GoogleMapViewerWPF (the vendor's Google-map control, a hosted web browser):
// it keeps the layers and objects it is given, lists them for selection, raises GMapMessenger's events, saves and
// loads them as XML. It draws no map tiles; lat/lng <-> local points use the Web-Mercator projection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using CommonLib;
using CommonLib.Channels;
using DllGoogleMapViewerMan.Common;
using DllGoogleMapViewerMan.EventArguments;
using DllGoogleMapViewerMan.Model;
using DllGoogleMapViewerMan.Model.Layers;

namespace DllGoogleMapViewerMan
{
    public class GMapContainer
    {
        public List<GMapNormalLayer> NormalLayers { get; set; } = new List<GMapNormalLayer>();

        public List<GMapBuildingLayer> BuildingLayers { get; set; } = new List<GMapBuildingLayer>();

        public GMapHome Home { get; set; } = new GMapHome(new PointLatLng(), 2);

        public GMapFavoriteRoute Route { get; set; }

        public List<GMapFavoriteRegion> Regions { get; set; } = new List<GMapFavoriteRegion>();

        public string NoticeText { get; set; }

        public string NoticeColor { get; set; }

        public double NoticeSize { get; set; }
    }

    public class GoogleMapViewerWPF : UserControl
    {
        public delegate void Dele_Request(RequestObj reqObj);

        #region -- Field --
        private GMapContainer m_Map = new GMapContainer();
        private readonly ListBox m_List = new ListBox { SelectionMode = SelectionMode.Extended, DisplayMemberPath = "Name" };
        private List<GMapObject> m_lstSelected = new List<GMapObject>();
        private GMapEditMode m_EditMode = GMapEditMode.NORMAL;
        private string m_strCurLayerID = string.Empty;
        private GMapBuildingLayer m_CurBuilding;
        private GMapFloorLayer m_CurFloor;
        private PointLatLng m_Center;
        private int m_nZoom = 2;
        private bool m_bContainerLoaded, m_bRefreshing;
        #endregion

        public GoogleMapViewerWPF()
        {
            Content = m_List;
            m_List.SelectionChanged += (s, e) => OnListSelectionChanged();
        }

        #region -- Property --
        public GMapApplicationType GMapApplicationType { get; set; }

        public GMapMouseOperation StartGMapMouseOperation { get; set; }

        private static GMapMessenger Msg
        {
            get { return GMapMessenger.Instance; }
        }
        #endregion

        public void SetRequestForXScreen(Dele_Request request)
        {
        }

        // The control sends no requests of its own, so no answer is awaited.
        public void NotifyResponse(RequestObj resObj)
        {
        }

        public void StartService()
        {
        }

        public void StopService()
        {
            UnselectAll();
        }

        public void SetCurrentUserGroup(UserGroup userGroup)
        {
        }

        public void SetLanguage()
        {
        }

        public void OnEvent(EventObj evt)
        {
        }

        public void OnUpdateUnitList(EventObj evt)
        {
        }

        public void OnMoveEvent(System.Drawing.Point screenPoint)
        {
        }

        public void SetWebBrowserWrapperViewWindowState(WindowState state)
        {
        }

        public void FullScreenChanged(bool isFullScreen)
        {
        }

        // Device objects whose unit is gone stay on the map; the caller marks them in its tree.
        public void OnUpdateUnitList(List<Guid> deviceIDs)
        {
        }

        public void OnUpdateUnitList(IEnumerable<BaseObj> units)
        {
            var devices = AllObjects().Where(IsDevice).ToList();
            foreach (var unit in units.OfType<BaseUnit>())
            {
                foreach (var o in devices.Where(o => o.ID.Equals(unit.Uuid.ToString(), StringComparison.OrdinalIgnoreCase)))
                {
                    if (o.Name != unit.Name)
                    {
                        o.Name = unit.Name;
                        RaiseModified(o);
                    }
                }
            }
        }

        #region Mode and mouse
        public void SetGMapMouseOperation(GMapMouseOperation op)
        {
        }

        public void RestoreLastMouseSelectionMode()
        {
        }

        public GMapEditMode GetGMapEditMode()
        {
            return m_EditMode;
        }

        public bool ChangeNormalLayerEditMode()
        {
            SetNormalMode();
            RefreshList();
            return true;
        }

        private void SetNormalMode()
        {
            m_EditMode = GMapEditMode.NORMAL;
            m_CurFloor = null;
            Msg.eGMapEditModeChanged?.Invoke(this, new GMapEditModeChangedEventArgs { EditMode = m_EditMode });
        }

        public bool ChangeBuildingLayerEditMode(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                var selected = m_lstSelected.OfType<GMapBuilding>().FirstOrDefault();
                id = selected != null ? selected.ID : m_CurBuilding?.ID;
            }
            var building = m_Map.BuildingLayers.FirstOrDefault(b => Same(b.ID, id));
            if (building != null)
            {
                return ChangeBuildingLayerEditMode(building.ID, building.Floors.Count > 0 ? building.Floors[0].ID : null);
            }
            var floor = m_Map.BuildingLayers.SelectMany(b => b.Floors).FirstOrDefault(f => Same(f.ID, id));
            return floor != null && ChangeBuildingLayerEditMode(floor.ParentID, floor.ID);
        }

        public bool ChangeBuildingLayerEditMode(string buildingId, string floorId)
        {
            var building = m_Map.BuildingLayers.FirstOrDefault(b => Same(b.ID, buildingId));
            if (building == null)
            {
                return false;
            }
            m_CurBuilding = building;
            m_CurFloor = building.Floors.FirstOrDefault(f => Same(f.ID, floorId));
            m_EditMode = GMapEditMode.FLOOR;
            Msg.eGMapEditModeChanged?.Invoke(this, new GMapEditModeChangedEventArgs { EditMode = m_EditMode });
            if (m_CurFloor != null)
            {
                Msg.eGMapFloorLayerChanged?.Invoke(this, new GMapFloorLayerChangedEventArgs { SelectedFloorLayerID = m_CurFloor.ID });
            }
            RefreshList();
            return true;
        }

        public void ChangeCurrentNormalLayer(string id)
        {
            m_strCurLayerID = id ?? string.Empty;
        }
        #endregion

        #region Layers
        public void AddNewNormalLayer()
        {
            string name = UniqueName("Layer", m_Map.NormalLayers.Select(l => l.Name));
            var layer = new GMapNormalLayer { ID = Guid.NewGuid().ToString(), Name = name };
            m_Map.NormalLayers.Add(layer);
            Msg.eGMapNormalLayerAdded?.Invoke(this, new GMapNormalLayerAddedEventArgs { AddedLayer = layer });
        }

        public void RemoveNormalLayer(string id)
        {
            var layer = m_Map.NormalLayers.FirstOrDefault(l => Same(l.ID, id));
            if (layer == null)
            {
                return;
            }
            foreach (var building in m_Map.BuildingLayers.Where(b => Same(b.ParentID, id)).ToList())
            {
                RemoveBuildingLayer(building);
            }
            m_Map.NormalLayers.Remove(layer);
            m_lstSelected.RemoveAll(o => layer.Objects.Contains(o));
            Msg.eGMapNormalLayerRemoved?.Invoke(this, new GMapNormalLayerRemovedEventArgs { RemovedLayer = layer });
            RefreshList();
        }

        public string GetUniqueBuildingName()
        {
            return UniqueName("Area", m_Map.BuildingLayers.Select(b => b.Name));
        }

        public bool IsExistBuilding(string name)
        {
            return m_Map.BuildingLayers.Any(b => Same(b.Name, name));
        }

        public void AddBuilding(GMapBuilding building)
        {
            var parent = CurrentNormalLayer(true);
            building.ParentID = parent.ID;
            var layer = new GMapBuildingLayer { ID = building.ID ?? Guid.NewGuid().ToString(), Name = building.Name, ParentID = parent.ID, Building = building };
            building.ID = layer.ID;
            m_Map.BuildingLayers.Add(layer);
            Msg.eGMapBuildingLayerAdded?.Invoke(this, new GMapBuildingLayerAddedEventArgs { AddedBuildingLayer = layer });
            RefreshList();
        }

        public void ModifyBuilding(GMapBuilding building)
        {
            var layer = m_Map.BuildingLayers.FirstOrDefault(b => Same(b.ID, building.ID));
            if (layer != null)
            {
                ReplaceSelected(layer.Building, building);
                layer.Building = building;
                layer.Name = building.Name;
                RaiseModified(layer);
                RefreshList();
            }
        }

        public bool IsExistSelectedBuilding()
        {
            return m_CurBuilding != null && m_Map.BuildingLayers.Contains(m_CurBuilding);
        }

        public bool IsExistSelectedFloor()
        {
            return IsExistSelectedBuilding() && m_CurFloor != null;
        }

        public string GetUniqueFloorName()
        {
            return UniqueName("Floor", GetCurrentBuildingFloorNameList());
        }

        public List<string> GetCurrentBuildingFloorNameList()
        {
            return m_CurBuilding == null ? new List<string>() : m_CurBuilding.Floors.Select(f => f.Name).ToList();
        }

        public bool IsExistFloor(string name)
        {
            return GetCurrentBuildingFloorNameList().Any(n => Same(n, name));
        }

        public bool IsCurrentFloorLayerSelected()
        {
            return m_EditMode == GMapEditMode.FLOOR && m_CurFloor != null && m_lstSelected.Count == 0;
        }

        public GMapFloorLayer GetCurrentFloorLayer()
        {
            return m_CurFloor;
        }

        public void AddFloor(GMapFloorLayer floor)
        {
            if (m_CurBuilding == null)
            {
                return;
            }
            floor.ParentID = m_CurBuilding.ID;
            m_CurBuilding.Floors.Add(floor);
            Msg.eGMapFloorLayerAdded?.Invoke(this, new GMapFloorLayerAddedEventArgs { AddedFloor = floor });
            ChangeBuildingLayerEditMode(m_CurBuilding.ID, floor.ID);
        }

        public void ModifyFloor(GMapFloorLayer floor)
        {
            foreach (var building in m_Map.BuildingLayers)
            {
                int i = building.Floors.FindIndex(f => Same(f.ID, floor.ID));
                if (i >= 0)
                {
                    floor.Objects = building.Floors[i].Objects;
                    if (m_CurFloor == building.Floors[i])
                    {
                        m_CurFloor = floor;
                    }
                    building.Floors[i] = floor;
                    RaiseModified(floor);
                }
            }
        }

        public void RemoveFloor(string id)
        {
            foreach (var building in m_Map.BuildingLayers)
            {
                var floor = building.Floors.FirstOrDefault(f => Same(f.ID, id));
                if (floor != null)
                {
                    building.Floors.Remove(floor);
                    m_lstSelected.RemoveAll(o => floor.Objects.Contains(o));
                    if (m_CurFloor == floor)
                    {
                        m_CurFloor = building.Floors.FirstOrDefault();
                    }
                    Msg.eGMapFloorLayerRemoved?.Invoke(this, new GMapFloorLayerRemovedEventArgs { RemovedFloor = floor });
                    RefreshList();
                    return;
                }
            }
        }

        public void LockFloorImage()
        {
            if (m_CurFloor != null)
            {
                m_CurFloor.IsLocked = true;
            }
        }

        public void UnlockFloorImage()
        {
            if (m_CurFloor != null)
            {
                m_CurFloor.IsLocked = false;
            }
        }
        #endregion

        #region Objects
        public List<GMapObject> GetSelectedObjects()
        {
            return new List<GMapObject>(m_lstSelected);
        }

        public void UnselectAll()
        {
            m_List.UnselectAll();
            m_lstSelected.Clear();
        }

        public List<string> GetExistIconNameList()
        {
            return AllObjects().OfType<GMapIcon>().Select(o => o.Name).ToList();
        }

        public List<string> GetExistPolygonNameList()
        {
            return AllObjects().OfType<GMapPolygon>().Select(o => o.Name).ToList();
        }

        public void AddIcon(GMapIcon icon)
        {
            AddObject(icon);
        }

        public void ModifyIcon(GMapIcon icon)
        {
            ReplaceObject(icon);
        }

        public void AddPolygon(GMapPolygon polygon)
        {
            AddObject(polygon);
        }

        public void ModifyPolygon(GMapPolygon polygon)
        {
            ReplaceObject(polygon);
        }

        public void ModifyObjectRect(GMapUIObject obj)
        {
            ReplaceObject(obj);
        }

        public void ModifyObject(GMapObjectModify modify)
        {
            var obj = FindAny(modify.m_strID);
            if (obj != null)
            {
                obj.Name = modify.m_strName;
                obj.Description = modify.m_strDescription;
                RaiseModified(obj);
                RefreshList();
            }
        }

        public void ChangeObjectName(string id, string name)
        {
            var obj = FindAny(id);
            if (obj != null && obj.Name != name)
            {
                obj.Name = name;
                RaiseModified(obj);
                RefreshList();
            }
        }

        public void RemoveSelectedObjects()
        {
            RemoveObjects(m_lstSelected.ToList());
        }

        public void RemoveAny(string id)
        {
            var building = m_Map.BuildingLayers.FirstOrDefault(b => Same(b.ID, id));
            if (building != null)
            {
                RemoveBuildingLayer(building);
                RefreshList();
            }
            else if (m_Map.BuildingLayers.Any(b => b.Floors.Any(f => Same(f.ID, id))))
            {
                RemoveFloor(id);
            }
            else
            {
                RemoveObjects(AllObjects().Where(o => Same(o.ID, id)).ToList());
            }
        }

        public void ShowObject(string id)
        {
            SetVisible(id, true);
        }

        public void HideObject(string id)
        {
            SetVisible(id, false);
        }

        public void LockSelectedObjects()
        {
            SetLocked(true);
        }

        public void UnlockSelectedObjects()
        {
            SetLocked(false);
        }

        public void MoveTo(string id)
        {
            var icon = AllObjects().OfType<GMapIcon>().FirstOrDefault(o => Same(o.ID, id));
            if (icon != null)
            {
                m_Center = icon.CenterLatLng;
            }
            var item = m_List.Items.OfType<GMapObject>().FirstOrDefault(o => Same(o.ID, id));
            if (item != null)
            {
                m_List.SelectedItem = item;
            }
        }

        public void SetNotice(string text, SolidColorBrush color, double size)
        {
            m_Map.NoticeText = text;
            m_Map.NoticeColor = color?.ToString();
            m_Map.NoticeSize = size;
        }

        public void SetRoute(GMapFavoriteRoute route)
        {
            m_Map.Route = route;
        }

        public void AddRegion(GMapFavoriteRegion region)
        {
            m_Map.Regions.RemoveAll(r => Same(r.ID, region.ID));
            m_Map.Regions.Add(region);
        }

        public void SetDistance(GMapDistance distance)
        {
        }

        public void ClearDistance()
        {
        }
        #endregion

        #region Position
        public PointLatLng GetMapCenterPosition()
        {
            return m_Center;
        }

        public int GetMapCurrentZoomLevel()
        {
            return m_nZoom;
        }

        public void SetHome(PointLatLng center, int zoom)
        {
            m_Map.Home = new GMapHome(center, zoom);
        }

        public void GoHome()
        {
            m_Center = m_Map.Home.CenterLatLng;
            m_nZoom = m_Map.Home.ZoomLevel;
        }

        public Point FromLatLngToLocal(PointLatLng latLng)
        {
            Point p = ToWorld(latLng), c = ToWorld(m_Center);
            return new Point(p.X - c.X + ActualWidth / 2, p.Y - c.Y + ActualHeight / 2);
        }

        public PointLatLng FromLocalToLatLng(Point local)
        {
            Point c = ToWorld(m_Center);
            double size = 256 * Math.Pow(2, m_nZoom);
            double x = (local.X - ActualWidth / 2 + c.X) / size - 0.5;
            double y = 0.5 - (local.Y - ActualHeight / 2 + c.Y) / size;
            return new PointLatLng(90 - 360 * Math.Atan(Math.Exp(-y * 2 * Math.PI)) / Math.PI, 360 * x);
        }

        private Point ToWorld(PointLatLng latLng)
        {
            double size = 256 * Math.Pow(2, m_nZoom);
            double sin = Math.Sin(Math.Max(-85.05112878, Math.Min(85.05112878, latLng.Lat)) * Math.PI / 180);
            return new Point((latLng.Lng + 180) / 360 * size, (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * size);
        }
        #endregion

        #region Save and load
        public bool EnableLoadGMapContainer()
        {
            return !m_bContainerLoaded;
        }

        public void LoadGMapContainer()
        {
            m_bContainerLoaded = true;
        }

        public void Release()
        {
            Clear();
            m_bContainerLoaded = false;
        }

        public RequestObj Save(string path)
        {
            return Write(path, m_Map);
        }

        public RequestObj SaveEmpty(string path)
        {
            return Write(path, new GMapContainer());
        }

        public bool Load(string xmlPath)
        {
            if (!File.Exists(xmlPath))
            {
                return false;
            }
            GMapContainer map;
            try
            {
                using (var stream = File.OpenRead(xmlPath))
                {
                    map = (GMapContainer)new XmlSerializer(typeof(GMapContainer)).Deserialize(stream);
                }
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            Clear();
            m_Map = map;
            GoHome();
            foreach (var layer in m_Map.NormalLayers)
            {
                Msg.eGMapNormalLayerAdded?.Invoke(this, new GMapNormalLayerAddedEventArgs { AddedLayer = layer });
                layer.Objects.ForEach(o => Msg.eGMapObjectAdded?.Invoke(this, new GMapObjectAddedEventArgs { AddedObject = o }));
            }
            foreach (var building in m_Map.BuildingLayers)
            {
                Msg.eGMapBuildingLayerAdded?.Invoke(this, new GMapBuildingLayerAddedEventArgs { AddedBuildingLayer = building });
                foreach (var floor in building.Floors)
                {
                    Msg.eGMapFloorLayerAdded?.Invoke(this, new GMapFloorLayerAddedEventArgs { AddedFloor = floor });
                    floor.Objects.ForEach(o => Msg.eGMapObjectAdded?.Invoke(this, new GMapObjectAddedEventArgs { AddedObject = o }));
                }
            }
            Msg.eGMapLoadCompleted?.Invoke(this, new GMapLoadCompletedEventArgs { GMapNormalLayerList = m_Map.NormalLayers, GMapBuildingLayerList = m_Map.BuildingLayers });
            RefreshList();
            return true;
        }

        // Writes the map file and returns the upload request that hands it to the management server.
        private static RequestObj Write(string path, GMapContainer map)
        {
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(GMapContainer)).Serialize(stream, map);
            }
            return GoogleMapFileManagemenet.CreateRequest(SUB_REQ_TYPE.NONE, path);
        }

        private void Clear()
        {
            m_Map = new GMapContainer();
            m_lstSelected.Clear();
            m_CurBuilding = null;
            m_CurFloor = null;
            m_EditMode = GMapEditMode.NORMAL;
            Msg.eGMapObjectCleared?.Invoke(this, EventArgs.Empty);
            RefreshList();
        }
        #endregion

        #region Helpers
        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsDevice(GMapObject o)
        {
            return o.ObjectType == GMapObjectType.GMAPObjectType_CAM || o.ObjectType == GMapObjectType.GMAPObjectType_AlarmIn || o.ObjectType == GMapObjectType.GMAPObjectType_AlarmOut;
        }

        private static string UniqueName(string prefix, IEnumerable<string> names)
        {
            var used = new HashSet<string>(names, StringComparer.OrdinalIgnoreCase);
            int i = 1;
            while (used.Contains(prefix + i))
            {
                i++;
            }
            return prefix + i;
        }

        private IEnumerable<List<GMapObject>> Containers()
        {
            return m_Map.NormalLayers.Select(l => l.Objects).Concat(m_Map.BuildingLayers.SelectMany(b => b.Floors).Select(f => f.Objects));
        }

        private IEnumerable<GMapObject> AllObjects()
        {
            return Containers().SelectMany(c => c).ToList();
        }

        private GMapObject FindAny(string id)
        {
            return AllObjects().Concat(m_Map.NormalLayers).Concat(m_Map.BuildingLayers).Concat(m_Map.BuildingLayers.SelectMany(b => b.Floors))
                .FirstOrDefault(o => Same(o.ID, id));
        }

        private GMapNormalLayer CurrentNormalLayer(bool create)
        {
            var layer = m_Map.NormalLayers.FirstOrDefault(l => Same(l.ID, m_strCurLayerID)) ?? m_Map.NormalLayers.FirstOrDefault();
            if (layer == null && create)
            {
                AddNewNormalLayer();
                layer = m_Map.NormalLayers[0];
            }
            return layer;
        }

        private void AddObject(GMapObject obj)
        {
            if (m_EditMode == GMapEditMode.FLOOR && m_CurFloor != null)
            {
                obj.ParentID = m_CurFloor.ID;
                m_CurFloor.Objects.Add(obj);
            }
            else
            {
                var layer = CurrentNormalLayer(true);
                obj.ParentID = layer.ID;
                layer.Objects.Add(obj);
            }
            Msg.eGMapObjectAdded?.Invoke(this, new GMapObjectAddedEventArgs { AddedObject = obj });
            RefreshList();
        }

        private void ReplaceObject(GMapObject obj)
        {
            foreach (var list in Containers())
            {
                int i = list.FindIndex(o => Same(o.ID, obj.ID));
                if (i >= 0)
                {
                    ReplaceSelected(list[i], obj);
                    list[i] = obj;
                    RaiseModified(obj);
                    RefreshList();
                    return;
                }
            }
        }

        private void ReplaceSelected(GMapObject oldObj, GMapObject newObj)
        {
            int i = m_lstSelected.IndexOf(oldObj);
            if (i >= 0)
            {
                m_lstSelected[i] = newObj;
            }
        }

        private void RemoveObjects(List<GMapObject> objects)
        {
            if (objects.Count == 0)
            {
                return;
            }
            foreach (var building in objects.OfType<GMapBuilding>().ToList())
            {
                var layer = m_Map.BuildingLayers.FirstOrDefault(b => b.Building == building);
                if (layer != null)
                {
                    RemoveBuildingLayer(layer);
                }
                objects.Remove(building);
            }
            foreach (var list in Containers())
            {
                list.RemoveAll(objects.Contains);
            }
            m_lstSelected.RemoveAll(objects.Contains);
            Msg.eGMapObjectRemoved?.Invoke(this, new GMapObjectRemovedEventArgs { RemovedObjectList = objects });
            RefreshList();
        }

        private void RemoveBuildingLayer(GMapBuildingLayer layer)
        {
            m_Map.BuildingLayers.Remove(layer);
            m_lstSelected.Remove(layer.Building);
            if (m_CurBuilding == layer)
            {
                m_CurBuilding = null;
                SetNormalMode();
            }
            Msg.eGMapBuildingLayerRemoved?.Invoke(this, new GMapBuildingLayerRemovedEventArgs { RemovedBuildingLayer = layer });
        }

        private void SetVisible(string id, bool visible)
        {
            var targets = string.IsNullOrEmpty(id) ? m_lstSelected : AllObjects().Where(o => Same(o.ID, id));
            foreach (var o in targets.OfType<GMapUIObject>().Where(o => o.IsVisible != visible))
            {
                o.IsVisible = visible;
                Msg.eGMapObjectVisibleChanged?.Invoke(this, new GMapObjectVisibleChangedEventArgs { ParentID = o.ParentID, ObjectID = o.ID, IsVisible = visible });
            }
        }

        private void SetLocked(bool locked)
        {
            foreach (var o in m_lstSelected.OfType<GMapUIObject>())
            {
                o.IsLocked = locked;
                RaiseModified(o);
            }
        }

        private void RaiseModified(GMapObject obj)
        {
            Msg.eGMapObjectModified?.Invoke(this, new GMapObjectModifiedEventArgs { ModifiedObject = obj });
        }

        // The list shows what the map would show: the current layer's objects and buildings, or the current floor's objects.
        private void RefreshList()
        {
            var items = new List<GMapObject>();
            if (m_EditMode == GMapEditMode.FLOOR && m_CurFloor != null)
            {
                items.AddRange(m_CurFloor.Objects);
            }
            else
            {
                foreach (var layer in m_Map.NormalLayers)
                {
                    items.AddRange(layer.Objects);
                    items.AddRange(m_Map.BuildingLayers.Where(b => Same(b.ParentID, layer.ID) && b.Building != null).Select(b => b.Building));
                }
            }
            var keep = m_lstSelected.Where(items.Contains).ToList();
            m_bRefreshing = true;
            m_List.ItemsSource = items;
            keep.ForEach(o => m_List.SelectedItems.Add(o));
            m_bRefreshing = false;
            m_lstSelected = keep;
        }

        private void OnListSelectionChanged()
        {
            if (m_bRefreshing)
            {
                return;
            }
            m_lstSelected = m_List.SelectedItems.OfType<GMapObject>().ToList();
            var building = m_lstSelected.OfType<GMapBuilding>().FirstOrDefault();
            if (building != null)
            {
                m_CurBuilding = m_Map.BuildingLayers.FirstOrDefault(b => b.Building == building);
            }
            if (m_lstSelected.Count == 1)
            {
                var o = m_lstSelected[0];
                Msg.eGMapLayerTreeCheckBoxStatusChanged?.Invoke(this, new GMapModelEventArgs { ParentID = o.ParentID, ID = o.ID, IsVisible = !(o is GMapUIObject) || ((GMapUIObject)o).IsVisible });
            }
        }
        #endregion
    }
}
