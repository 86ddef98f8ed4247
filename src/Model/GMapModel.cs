using System.Windows.Media;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using DllGoogleMapViewerMan.Model;

namespace ConfigurationManager.Model
{
    public class GMapModel : EnhancedTreeViewItem
    {
        public enum GMapNodeType
        {
            NormalLayer,
            BuildingLayer,
            FloorLayer,
            Object
        }

        private string name;
        private string description;
        private bool isVisible;
        private object foreground;
        public ENTITY_STATUS m_nStatus;

        public GMapModel(string id, string name, bool isVisible, GMapObjectType type, EnhancedTreeViewItem parent, ENTITY_STATUS status)
            : this(id, name, isVisible, type, parent, status, string.Empty)
        {
        }

        public GMapModel(string id, string name, bool isVisible, GMapObjectType type, EnhancedTreeViewItem parent, ENTITY_STATUS status, string description)
        {
            ID = id;
            this.name = name;
            this.isVisible = isVisible;
            ModelType = type;
            Parent = parent;
            m_nStatus = status;
            this.description = description;
            GetTreeViewItemHeaderImageString = CMCommUtil.GetTreeHeaderImageString;
            UpdateTreeViewItemHeaderImageStrings();
        }

        public string ID { get; set; }
        public GMapObjectType ModelType { get; set; }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                RaisePropertyChanged("Description");
            }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        public Brush Foreground
        {
            get { return (Brush)foreground ?? Brushes.Black; }
            set
            {
                foreground = value;
                RaisePropertyChanged("Foreground");
            }
        }

        public void OnUpdateUnit(System.Guid uid)
        {
            BaseUnit unit = DataCenter.GetInstance().GetChannel(uid);
            if (unit == null)
                return;
            m_nStatus = unit.Status;
            Name = unit.Name;
            UpdateTreeViewItemHeaderImageStrings();
        }
    }

    public class GMapCameraModel : GMapModel
    {
        public GMapCameraModel(string id, string name, bool isVisible, GMapObjectType type, GMapModel parent, ENTITY_STATUS status, CHANNEL_SUB_TYPE subType, ENTITY_CAPABILITY capability, PTZ_CAP_TYPE ptzCap, string description)
            : base(id, name, isVisible, type, parent, status, description)
        {
            SubType = subType;
            Capability = capability;
            PtzCap = ptzCap;
        }

        public CHANNEL_SUB_TYPE SubType { get; private set; }
        public ENTITY_CAPABILITY Capability { get; private set; }
        public PTZ_CAP_TYPE PtzCap { get; private set; }
    }

    public class GMapAlarmInModel : GMapModel
    {
        public GMapAlarmInModel(string id, string name, bool isVisible, GMapObjectType type, GMapModel parent, ENTITY_STATUS status, CHANNEL_SUB_TYPE subType, string description)
            : base(id, name, isVisible, type, parent, status, description)
        {
            SubType = subType;
        }

        public CHANNEL_SUB_TYPE SubType { get; private set; }
    }

    public class GMapAlarmOutModel : GMapModel
    {
        public GMapAlarmOutModel(string id, string name, bool isVisible, GMapObjectType type, GMapModel parent, ENTITY_STATUS status, CHANNEL_SUB_TYPE subType, string description)
            : base(id, name, isVisible, type, parent, status, description)
        {
            SubType = subType;
        }

        public CHANNEL_SUB_TYPE SubType { get; private set; }
    }
}
