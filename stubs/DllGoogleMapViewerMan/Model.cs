// Stands in for DllGoogleMapViewerMan.Model and .Model.Layers: the map objects and layers the control keeps
// (plain data; they are written to and read from the control's XML file with XmlSerializer).
using System.Collections.Generic;
using System.Xml.Serialization;
using DllGoogleMapViewerMan.Common;
using DllGoogleMapViewerMan.Model.Layers;

namespace DllGoogleMapViewerMan.Model
{
    public enum GMapObjectType
    {
        GMAPObjectType_NormalLayer,
        GMAPObjectType_BuildingGroupLayer,
        GMAPObjectType_BuildingLayer,
        GMAPObjectType_FloorLayer,
        GMAPObjectType_CAM,
        GMAPObjectType_AlarmIn,
        GMAPObjectType_AlarmOut,
        ICON,
        POLYGON,
        BUILDING,
        ROUTE,
        REGION,
        FloorLayer = GMAPObjectType_FloorLayer
    }

    [XmlInclude(typeof(GMapIcon)), XmlInclude(typeof(GMapPolygon)), XmlInclude(typeof(GMapBuilding)), XmlInclude(typeof(GMapFavoriteRoute)),
     XmlInclude(typeof(GMapFavoriteRegion)), XmlInclude(typeof(GMapFloorLayer))]
    public class GMapObject
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public string ParentID { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public GMapObjectType ObjectType { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class GMapUIObject : GMapObject
    {
        public bool IsVisible { get; set; } = true;

        public bool IsLocked { get; set; }

        public double ObjectX { get; set; }

        public double ObjectY { get; set; }

        public double ObjectWidth { get; set; }

        public double ObjectHeight { get; set; }

        public double PinnedWidth { get; set; }

        public double PinnedHeight { get; set; }
    }

    public class GMapIcon : GMapUIObject
    {
        public GMapIcon()
        {
            ObjectType = GMapObjectType.ICON;
        }

        public GMapIcon(string id, string name, PointLatLng center, string fileNameExtOnly, double textSize, string textColor, bool isVisibleText,
            GMapTextPosition textAlign, string text, string description, bool isVisible, bool isLocked, bool isVisibleIcon,
            double width, double height, double minWidth, double minHeight, double pinnedWidth, double pinnedHeight, string parentID) : this()
        {
            ID = id;
            Name = name;
            CenterLatLng = center;
            FileNameExtOnly = fileNameExtOnly;
            TextSize = textSize;
            TextColor = textColor;
            IsVisibleText = isVisibleText;
            TextAlign = textAlign;
            Text = text;
            Description = description;
            IsVisible = isVisible;
            IsLocked = isLocked;
            IsVisibleIcon = isVisibleIcon;
            ObjectWidth = width;
            ObjectHeight = height;
            MinWidth = minWidth;
            MinHeight = minHeight;
            PinnedWidth = pinnedWidth;
            PinnedHeight = pinnedHeight;
            ParentID = parentID;
        }

        public PointLatLng CenterLatLng { get; set; }

        public string FileNameExtOnly { get; set; }

        public string Text { get; set; }

        public string TextColor { get; set; }

        public double TextSize { get; set; }

        public bool IsVisibleText { get; set; }

        public bool IsVisibleIcon { get; set; }

        public GMapTextPosition TextAlign { get; set; }

        public double MinWidth { get; set; }

        public double MinHeight { get; set; }
    }

    public class GMapLine : GMapUIObject
    {
        public string LineColor { get; set; }

        public int LineThicknessMiter { get; set; }

        public List<PointLatLng> Points { get; set; } = new List<PointLatLng>();

        public double Opacity { get; set; } = 1;

        public string FillColor { get; set; }
    }

    public class GMapPolygon : GMapLine
    {
        public GMapPolygon()
        {
            ObjectType = GMapObjectType.POLYGON;
        }

        public GMapPolygon(string id, string name, string lineColor, int thickness, List<PointLatLng> points, string fillColor, bool isVisible) : this()
        {
            ID = id;
            Name = name;
            LineColor = lineColor;
            LineThicknessMiter = thickness;
            Points = points ?? new List<PointLatLng>();
            FillColor = fillColor;
            IsVisible = isVisible;
        }
    }

    public class GMapFavoriteRoute : GMapLine
    {
        public GMapFavoriteRoute()
        {
            ObjectType = GMapObjectType.ROUTE;
        }

        public GMapFavoriteRoute(string id, string name, string lineColor, int thickness, List<PointLatLng> points, double opacity, string fillColor) : this()
        {
            ID = id;
            Name = name;
            LineColor = lineColor;
            LineThicknessMiter = thickness;
            Points = points ?? new List<PointLatLng>();
            Opacity = opacity;
            FillColor = fillColor;
        }
    }

    public class GMapDistance : GMapFavoriteRoute
    {
        public GMapDistance(string id, string name, string lineColor, int thickness, List<PointLatLng> points, double opacity, string fillColor)
            : base(id, name, lineColor, thickness, points, opacity, fillColor)
        {
        }
    }

    public class GMapFavoriteRegion : GMapLine
    {
        public GMapFavoriteRegion()
        {
            ObjectType = GMapObjectType.REGION;
        }

        public GMapFavoriteRegion(string id, string name, int thickness, List<PointLatLng> points) : this()
        {
            ID = id;
            Name = name;
            LineThicknessMiter = thickness;
            Points = points ?? new List<PointLatLng>();
        }
    }

    public class GMapBuilding : GMapLine
    {
        public GMapBuilding()
        {
            ObjectType = GMapObjectType.BUILDING;
        }
    }

    public class GMapObjectModify
    {
        public string m_strID;
        public string m_strName;
        public string m_strDescription;
        public GMapObjectType m_nType;
    }
}

namespace DllGoogleMapViewerMan.Model.Layers
{
    public class GMapNormalLayer : GMapObject
    {
        public GMapNormalLayer()
        {
            ObjectType = GMapObjectType.GMAPObjectType_NormalLayer;
        }

        public bool IsVisible { get; set; } = true;

        public List<GMapObject> Objects { get; set; } = new List<GMapObject>();
    }

    public class GMapBuildingLayer : GMapObject
    {
        public GMapBuildingLayer()
        {
            ObjectType = GMapObjectType.GMAPObjectType_BuildingLayer;
        }

        public bool IsVisible { get; set; } = true;

        public GMapBuilding Building { get; set; }

        public List<GMapFloorLayer> Floors { get; set; } = new List<GMapFloorLayer>();
    }

    public class GMapFloorLayer : GMapObject
    {
        public GMapFloorLayer()
        {
            ObjectType = GMapObjectType.GMAPObjectType_FloorLayer;
        }

        public GMapFloorLayer(string id, string name, PointLatLng leftTop, PointLatLng rightBottom, string backImageFileNameExtOnly, string parentID,
            double backImageRotateAngle, GMapObjectType type, string description, bool isVisible)
        {
            ID = id;
            Name = name;
            LeftTop = leftTop;
            RightBottom = rightBottom;
            BackImageFileNameExtOnly = backImageFileNameExtOnly;
            ParentID = parentID;
            BackImageRotateAngle = backImageRotateAngle;
            ObjectType = type;
            Description = description;
            IsVisible = isVisible;
        }

        public bool IsVisible { get; set; } = true;

        public bool IsLocked { get; set; }

        public PointLatLng LeftTop { get; set; }

        public PointLatLng RightBottom { get; set; }

        public string BackImageFileNameExtOnly { get; set; }

        public double BackImageRotateAngle { get; set; }

        public List<GMapObject> Objects { get; set; } = new List<GMapObject>();
    }

    public class GMapHome
    {
        public GMapHome()
        {
        }

        public GMapHome(PointLatLng center, int zoomLevel)
        {
            CenterLatLng = center;
            ZoomLevel = zoomLevel;
        }

        public PointLatLng CenterLatLng { get; set; }

        public int ZoomLevel { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
