// Stands in for DllGoogleMapViewerMan.Common/.Util/.EventArguments (the vendor's Google-map control library):
// enums, paths, the messenger the control raises its events through, and coordinate helpers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using DllGoogleMapViewerMan.Common;
using DllGoogleMapViewerMan.EventArguments;
using DllGoogleMapViewerMan.Model;
using DllGoogleMapViewerMan.Model.Layers;

namespace DllGoogleMapViewerMan.Common
{
    public enum GMapApplicationType { CONFIG_MGR, GMAPFILE_SERVER }

    public enum GMapMouseOperation { EDIT, SELECT, CAMERA, MOVIE, POLYGON, ROUTE, DISTANCE }

    public enum GMapEditMode { NORMAL, FLOOR }

    public enum GMapTextPosition { Left, Top, Right, Bottom, Center, BOTTOM_CENTER }

    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; set; }

        public double Lng { get; set; }
    }

    public static class GMapConstSet
    {
        private static readonly string Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GMap");

        public static string GMapImagePath { get { return Dir("Image"); } }

        public static string GMapDataPath { get { return Dir("Data"); } }

        public static string GMapGoogleMapPath { get { return Dir("GoogleMap"); } }

        public static string GMapControlFullPath { get { return GMapGoogleMapPath + "GMapControl.xml"; } }

        public static bool IsLayerTreeCheckProcessing { get; set; }

        public static string LicenseKey { get; set; }

        public static bool UseDeviceName { get; set; }

        public const int RouteDefaultLineThicknessMiter = 5;

        public static string GetUniqueImageFilePath(string nameNoExt, string ext)
        {
            string dir = GMapImagePath;
            string path = dir + nameNoExt + ext;
            for (int i = 1; File.Exists(path); i++)
            {
                path = dir + nameNoExt + "_" + i + ext;
            }
            return path;
        }

        private static string Dir(string name)
        {
            string dir = Path.Combine(Root, name);
            Directory.CreateDirectory(dir);
            return dir + Path.DirectorySeparatorChar;
        }
    }

    // The events are public delegate fields so that the map control can raise them.
    public class GMapMessenger
    {
        public static GMapMessenger Instance { get; } = new GMapMessenger();

        public EventHandler<GMapObjectAddedEventArgs> eGMapObjectAdded;
        public EventHandler<GMapObjectRemovedEventArgs> eGMapObjectRemoved;
        public EventHandler<GMapObjectModifiedEventArgs> eGMapObjectModified;
        public EventHandler<GMapObjectVisibleChangedEventArgs> eGMapObjectVisibleChanged;
        public EventHandler<GMapEditModeChangedEventArgs> eGMapEditModeChanged;
        public EventHandler<GMapNormalLayerAddedEventArgs> eGMapNormalLayerAdded;
        public EventHandler<GMapNormalLayerRemovedEventArgs> eGMapNormalLayerRemoved;
        public EventHandler<GMapBuildingLayerAddedEventArgs> eGMapBuildingLayerAdded;
        public EventHandler<GMapBuildingLayerRemovedEventArgs> eGMapBuildingLayerRemoved;
        public EventHandler<GMapFloorLayerAddedEventArgs> eGMapFloorLayerAdded;
        public EventHandler<GMapFloorLayerRemovedEventArgs> eGMapFloorLayerRemoved;
        public EventHandler<GMapLoadCompletedEventArgs> eGMapLoadCompleted;
        public EventHandler<EventArgs> eGMapObjectCleared;
        public EventHandler<GMapObjectEventArgs> eCommandGMapModifyFloorLayer;
        public EventHandler<GMapObjectEventArgs> eCommandGMapRemoveFloorLayer;
        public EventHandler<EventArgs> eCommandModifyHomePosition;
        public EventHandler<GMapModelEventArgs> eGMapLayerTreeCheckBoxStatusChanged;
        public EventHandler<EventArgs> eGMapSetDistanceCompleted;
        public EventHandler<GMapFloorLayerChangedEventArgs> eGMapFloorLayerChanged;
    }
}

namespace DllGoogleMapViewerMan.EventArguments
{
    public class GMapObjectAddedEventArgs : EventArgs { public GMapObject AddedObject { get; set; } }
    public class GMapObjectRemovedEventArgs : EventArgs { public List<GMapObject> RemovedObjectList { get; set; } }
    public class GMapObjectModifiedEventArgs : EventArgs { public GMapObject ModifiedObject { get; set; } }
    public class GMapObjectVisibleChangedEventArgs : EventArgs { public string ParentID { get; set; } public string ObjectID { get; set; } public bool IsVisible { get; set; } }
    public class GMapEditModeChangedEventArgs : EventArgs { public GMapEditMode EditMode { get; set; } }
    public class GMapNormalLayerAddedEventArgs : EventArgs { public GMapNormalLayer AddedLayer { get; set; } }
    public class GMapNormalLayerRemovedEventArgs : EventArgs { public GMapNormalLayer RemovedLayer { get; set; } }
    public class GMapBuildingLayerAddedEventArgs : EventArgs { public GMapBuildingLayer AddedBuildingLayer { get; set; } }
    public class GMapBuildingLayerRemovedEventArgs : EventArgs { public GMapBuildingLayer RemovedBuildingLayer { get; set; } }
    public class GMapFloorLayerAddedEventArgs : EventArgs { public GMapFloorLayer AddedFloor { get; set; } }
    public class GMapFloorLayerRemovedEventArgs : EventArgs { public GMapFloorLayer RemovedFloor { get; set; } }
    public class GMapLoadCompletedEventArgs : EventArgs { public List<GMapNormalLayer> GMapNormalLayerList { get; set; } public List<GMapBuildingLayer> GMapBuildingLayerList { get; set; } }
    public class GMapObjectEventArgs : EventArgs { public GMapObject GMapObject { get; set; } }
    public class GMapModelEventArgs : EventArgs { public string ParentID { get; set; } public string ID { get; set; } public bool IsVisible { get; set; } }
    public class GMapFloorLayerChangedEventArgs : EventArgs { public string SelectedFloorLayerID { get; set; } }
}

namespace DllGoogleMapViewerMan.Util
{
    public enum PointType { Lat, Lng, Latitude = Lat, Longitude = Lng, LATITUDE = Lat, LONGITUDE = Lng }

    public class DmsPoint
    {
        public PointType Type { get; set; }

        public int Degrees { get; set; }

        public int Minutes { get; set; }

        public double Seconds { get; set; }
    }

    public class DmsLocation
    {
        public DmsPoint Latitude { get; set; } = new DmsPoint { Type = PointType.Lat };

        public DmsPoint Longitude { get; set; } = new DmsPoint { Type = PointType.Lng };
    }

    public class DecimalLocation
    {
        public decimal Latitude { get; set; }

        public decimal Longitude { get; set; }
    }

    public static class GMapDMSDDDConverter
    {
        public static DecimalLocation Convert(DmsLocation dms)
        {
            return new DecimalLocation { Latitude = ToDecimal(dms.Latitude), Longitude = ToDecimal(dms.Longitude) };
        }

        public static DmsLocation Convert(DecimalLocation dec)
        {
            return new DmsLocation { Latitude = ToDms(dec.Latitude, PointType.Lat), Longitude = ToDms(dec.Longitude, PointType.Lng) };
        }

        private static decimal ToDecimal(DmsPoint p)
        {
            return Math.Abs(p.Degrees) + p.Minutes / 60m + (decimal)p.Seconds / 3600m;
        }

        private static DmsPoint ToDms(decimal value, PointType type)
        {
            decimal abs = Math.Abs(value);
            int degrees = (int)abs;
            decimal minutes = (abs - degrees) * 60;
            return new DmsPoint
            {
                Type = type,
                Degrees = value < 0 ? -degrees : degrees,
                Minutes = (int)minutes,
                Seconds = Math.Round((double)((minutes - (int)minutes) * 60), 4)
            };
        }
    }

    public static class GMapImageUtil
    {
        public static Size GetImageSize(string path)
        {
            if (!File.Exists(path))
            {
                return new Size(0, 0);
            }
            using (var stream = File.OpenRead(path))
            {
                var frame = BitmapFrame.Create(stream, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
                return new Size(frame.PixelWidth, frame.PixelHeight);
            }
        }
    }
}
