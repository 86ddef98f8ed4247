/*
 * Presents a selected camera unit's settings to the view as bindable properties. Most properties
 * translate between combo-box indexes and the camera's enum fields, writing straight into the
 * Camera object behind SelectedUnit. Each setter then raises change notifications. On
 * construction, RefreshDeviceConnectionInfo copies the camera's network and login details into a
 * new Recorder. It wraps that Recorder in a DeviceConnectionInfoViewModel, which the view reaches
 * through MSCameraConnectionInfoViewModel.
 */
using System;

using CommonLib;
using CommonLib.Channels;
using Microsoft.Practices.Unity;
using ConfigurationManager.Interface;
using CommonLib.Channels.Entities;

using System.Windows.Ink;

namespace ConfigurationManager.ViewModel
{
    public class CameraConnectionInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private int cameraPositionSelIdx = 0;

        protected DeviceConnectionInfoViewModel msCameraConnectionInfoViewModel;
        /// <summary>
        /// The constructor calls RefreshDeviceConnectionInfo last, so
        /// MSCameraConnectionInfoViewModel is already set when the view first binds.
        /// </summary>
        public CameraConnectionInfoViewModel(Model.UnitModel selectedUnit)
            : base(selectedUnit, null)
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            RefreshDeviceConnectionInfo();
        }

        /// <summary>
        /// Maps ChannelSubType to a fixed index from 0 to 6. Units that are not Camera, and
        /// subtypes with no case, read as 0. The getter and setter must keep the same order, or a
        /// value read and written back would change the subtype.
        /// </summary>
        public int SelIdxSubType
        {
            get
            {
                if (selectedUnit.UnitType == typeof(Camera))
                {
                    switch (((Camera)selectedUnit.BaseUnit).ChannelSubType)
                    {
                        case CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_NORMAL:
                            return 0;
                        case CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_PARKINGLOT:
                            return 1;
                        case CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_CROSSWALK:
                            return 2;
                        case CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_AVSS:
                            return 3;
                        case CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_360PANORAMA:
                            return 4;
                        case CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_IMMERVISION:
                            return 5;
                        case CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_FISHEYE:
                            return 6;

                    }
                    return 0;
                }
                return 0;
            }
            set
            {
                // Indexes outside 0 to 6 leave the subtype unchanged, but the notifications below
                // still fire. For example, value 5 stores IMMERVISION, and IsImmerVision then
                // reads true.
                if (selectedUnit.UnitType == typeof(Camera))
                {
                    if (value == 0)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_NORMAL;
                    else if (value == 1)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_PARKINGLOT;
                    else if (value == 2)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_CROSSWALK;
                    else if (value == 3)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_AVSS;
                    else if (value == 4)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_360PANORAMA;
                    else if (value == 5)
                    {
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_IMMERVISION;
                    }
                    else if (value == 6)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_FISHEYE;

                }
                RaisePropertyChanged("SelIdxSubType");

                // These flags are computed on read, so raising their names makes bound controls
                // re-query them after a subtype change.
                RaisePropertyChanged("IsNotFishEye");
                RaisePropertyChanged("IsImmerVision");
            }
        }
        /// <summary>
        /// Wall is 0, floor is 1 and ceiling is 2, and any other install type reads as 0. The cast
        /// assumes a Camera base unit and throws InvalidCastException otherwise.
        /// </summary>
        public int CameraPositionSelIdx
        {
            get
            {
                switch (((Camera)SelectedUnit.BaseUnit).m_nInstType)
                {
                    case PTZ_INSTALL_TYPE.PTZ_INSTALL_TYPE_WALL:
                        return 0;
                    case PTZ_INSTALL_TYPE.PTZ_INSTALL_TYPE_FLOOR:
                        return 1;
                    case PTZ_INSTALL_TYPE.PTZ_INSTALL_TYPE_CEILING:
                        return 2;
                    default:
                        return 0;
                }
            }
            set
            {
                cameraPositionSelIdx = value;
                // The switch reads the value just stored. Setting 7 falls to the default, stores
                // WALL, and the getter then returns 0.
                switch (cameraPositionSelIdx)
                {
                    case 0:
                        ((Camera)SelectedUnit.BaseUnit).m_nInstType = PTZ_INSTALL_TYPE.PTZ_INSTALL_TYPE_WALL;
                        break;
                    case 1:
                        ((Camera)SelectedUnit.BaseUnit).m_nInstType = PTZ_INSTALL_TYPE.PTZ_INSTALL_TYPE_FLOOR;
                        break;
                    case 2:
                        ((Camera)SelectedUnit.BaseUnit).m_nInstType = PTZ_INSTALL_TYPE.PTZ_INSTALL_TYPE_CEILING;
                        break;
                    default:
                        {
                            ((Camera)SelectedUnit.BaseUnit).m_nInstType = PTZ_INSTALL_TYPE.PTZ_INSTALL_TYPE_WALL;
                        }
                        break;
                }
                RaisePropertyChanged("CameraPositionSelIdx");
            }
        }



        /// <summary>
        /// Reads false when the CAP_PANORAMA_360 bit is set in Capability and true when it is
        /// clear. The empty setter discards writes from two-way bindings.
        /// </summary>
        public bool IsNotFishEye
        {
            get
            {
                return (SelectedUnit.BaseUnit.Capability & CommonLib.CAPABILITY.CAP_PANORAMA_360) == CommonLib.CAPABILITY.CAP_PANORAMA_360 ? false : true;
            }

            set
            { }
        }
        /// <summary>
        /// Derived from ChannelSubType, so SelIdxSubType's setter raises this name after every
        /// change.
        /// </summary>
        public bool IsImmerVision
        {
            get
            {
                return ((Camera)SelectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_TYPE_IMMERVISION;
            }
            set
            {

            }
        }
        /// <summary>
        /// The index is the numeric value of m_nLensType. In the default unchecked context, -1 is
        /// stored as 4294967295 and reads back as -1.
        /// </summary>
        public int CameraLensTypeSelIdx
        {
            get
            {
                return (int)((Camera)SelectedUnit.BaseUnit).m_nLensType;
            }
            set
            {
                ((Camera)SelectedUnit.BaseUnit).m_nLensType = (uint)value;
                RaisePropertyChanged("CameraLensTypeSelIdx");
            }
        }
        /// <summary>
        /// A configuration flag, read on every access.
        /// </summary>
        public bool IsSupportPositionID
        {
            get
            {
                return INI_VALUE.CONFIG_CAMERA_POSITION_ID;
            }
        }

        /// <summary>
        /// AreaID, BuildingID and FloorID always read as an empty string. Their setters drop the
        /// value and only raise a change notification.
        /// </summary>
        public string AreaID
        {
            get
            {
                return "";
            }
            set
            {
                RaisePropertyChanged("AreaID");
            }
        }
        public string BuildingID
        {
            get
            {
                return "";
            }
            set
            {
                RaisePropertyChanged("BuildingID");
            }
        }
        public string FloorID
        {
            get
            {
                return "";
            }
            set
            {
                RaisePropertyChanged("FloorID");
            }
        }

        /// <summary>
        /// Resolves the service on every read. It returns false when no unit matches the parent
        /// UUID, and otherwise asks the service about the parent's UUID.
        /// </summary>
        public bool IsParentMediaServer
        {
            get {
                IConfigurationMan svc = App.GetContainer().Resolve<IConfigurationMan>();
                BaseUnit parentUnit = svc.GetUnitWithUID(this.SelectedUnit.ParentUuid);
                if (parentUnit == null)
                    return false;
                return svc.IsParentMediaServer(parentUnit.Uuid); }
        }

        public bool IsConnectMSCamera
        {
            // True when the CH_STATUS_USE_MS_CONNECT_INFO bit is clear in STATUS. For example, a
            // status holding only that bit gives false.
            get { return (selectedUnit.STATUS & CHANNEL_STATUS.CH_STATUS_USE_MS_CONNECT_INFO) != CHANNEL_STATUS.CH_STATUS_USE_MS_CONNECT_INFO; }
            set { RaisePropertyChanged("IsConnectMSCamera"); }
        }

        public string ShortCut
        {
            get { return ((Camera)SelectedUnit.BaseUnit).m_strShortCut; }
            set 
            {
                ((Camera)SelectedUnit.BaseUnit).m_strShortCut = value;
                RaisePropertyChanged("ShortCut");
            }
        }

        /// <summary>
        /// RefreshDeviceConnectionInfo replaces this through the setter, so the view rebinds to the
        /// new instance.
        /// </summary>
        public DeviceConnectionInfoViewModel MSCameraConnectionInfoViewModel
        {
            get { return msCameraConnectionInfoViewModel; }
            set 
            {
                msCameraConnectionInfoViewModel = value;
                RaisePropertyChanged("MSCameraConnectionInfoViewModel");
            }
        }

        /// <summary>
        /// Builds a Recorder holding the camera's connection fields so the generic
        /// DeviceConnectionInfoViewModel can show them. Calling it again discards the previous
        /// nested view model and builds a fresh one from the camera's current values.
        /// </summary>
        public void RefreshDeviceConnectionInfo()
        {

            CommonLib.Channels.Camera camera = (CommonLib.Channels.Camera)selectedUnit.Unit;

            // The ids passed to the constructor are overwritten on the next two lines with the
            // camera's UUID and parent UUID.
            CommonLib.Channels.Recorder rec = new CommonLib.Channels.Recorder(new Guid(), new Guid(), CommonLib.Channels.RECORDER_TYPE.IP);
            rec.Uuid = camera.Uuid;
            rec.ParentUuid = camera.ParentUuid;
            rec.NetInfo.m_strVendorName = camera.NetInfo.m_strVendorName;
            rec.NetInfo.m_strModelName = camera.NetInfo.m_strModelName;
            rec.NetInfo.m_strModelType = camera.NetInfo.m_strModelType;
            rec.NetInfo.m_strMacAddress = camera.NetInfo.m_strMacAddress;
            rec.NetInfo.m_nConnectType = camera.NetInfo.m_nConnectType;

            string strIP = "";
            // TryGetValue copies an address only when the camera has that key, which avoids
            // KeyNotFoundException. A missing key leaves the Recorder's own entry untouched.
            if (camera.NetInfo.m_lstAddress.TryGetValue(CommonLib.ADDRESS_TYPE.ADDRESS_TYPE_IP, out strIP))
                rec.NetInfo.m_lstAddress[CommonLib.ADDRESS_TYPE.ADDRESS_TYPE_IP] = strIP;
            string strDDNS = "";
            if (camera.NetInfo.m_lstAddress.TryGetValue(CommonLib.ADDRESS_TYPE.ADDRESS_TYPE_DDNS, out strDDNS))
                rec.NetInfo.m_lstAddress[CommonLib.ADDRESS_TYPE.ADDRESS_TYPE_DDNS] = strDDNS;

            ushort usPort = 0;
            // Ports are copied the same way, under the IP and MEDIA keys. Each is copied only when
            // the camera's port map contains it.
            if (camera.NetInfo.m_lstPort.TryGetValue(CommonLib.ADDRESS_TYPE.ADDRESS_TYPE_IP, out usPort))
                rec.NetInfo.m_lstPort[CommonLib.ADDRESS_TYPE.ADDRESS_TYPE_IP] = usPort;
            ushort usCameraPort = 0;
            if (camera.NetInfo.m_lstPort.TryGetValue(CommonLib.ADDRESS_TYPE.ADDRESS_TYPE_MEDIA, out usCameraPort))
                rec.NetInfo.m_lstPort[CommonLib.ADDRESS_TYPE.ADDRESS_TYPE_MEDIA] = usCameraPort;
            rec.PeerAddress = camera.PeerAddress;
            rec.NetInfo.m_strDdnsID = camera.NetInfo.m_strDdnsID;

            // The login ID, password, version and status are copied as well, so the nested view
            // model has everything needed to show the connection.
            rec.NetInfo.m_strID = camera.NetInfo.m_strID;
            rec.NetInfo.m_strPassword = camera.NetInfo.m_strPassword;
            rec.NetInfo.m_strVersion = camera.NetInfo.m_strVersion;
            rec.Status = camera.Status;
            rec.NetInfo.m_nDevProtocolType = camera.NetInfo.m_nDevProtocolType;


            rec.NetInfo.m_strVersion = camera.NetInfo.m_strVersion;
            rec.NetInfo.m_nMedProtocolType = camera.NetInfo.m_nMedProtocolType;
            // Assigning through the property rather than the field raises the change notification
            // for the new instance.
            MSCameraConnectionInfoViewModel = new DeviceConnectionInfoViewModel(new Model.UnitModel(rec));
        }
        
    }
}
