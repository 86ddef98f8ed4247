// Stand-in for the vendor's CommonLib.Control (command/control DTOs, EventTable, AutoScanClient, the IManager delegate holder)
// and CommonLib.Control.License (KeyInfo). DTOs are plain serialisable data as the callers use them.
using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Channels;

namespace CommonLib.Control
{
    public class IManager
    {
        public delegate int DeleOnEvent(EventObj evtObj);
    }

    // Scans the local network for servers of a channel type: the management server running in-process (the server
    // stand-in) answers a scan for CHANNEL_TYPE_ADMIN with a DEVICE_IP event, as a server on this machine would.
    public class AutoScanClient
    {
        public event IManager.DeleOnEvent OnEvent;

        public void Start(CHANNEL_TYPE channelType, int nTimeout)
        {
            if (channelType != CHANNEL_TYPE.CHANNEL_TYPE_ADMIN)
                return;

            DllSystemMan.ServerStore store = DllSystemMan.ServerStore.Instance;
            EventObj evtObj = new EventObj(EVENT_TYPE.DEVICE_IP, SUB_EVENT_TYPE.NONE);
            lock (store.Lock)
            {
                NetworkInfo net = ((BaseComponent)store.Unit(DEF_VALUE.DEFAULT_MGMT_UID)).NetInfo;
                evtObj.m_lstData.Add(new DeviceIpScan { m_strIPAddress = net.GetAddress(ADDRESS_TYPE.IP), m_nPort = net.GetPort(ADDRESS_TYPE.IP), m_strMACAddress = net.m_strMacAddress });
            }
            System.Threading.ThreadPool.QueueUserWorkItem(_ => OnEvent?.Invoke(evtObj));
        }
    }

    [Serializable]
    public class BaseCommand : BaseObj
    {
    }

    [Serializable]
    public class MaskRect
    {
        public List<System.Drawing.Point> m_lstPoints = new List<System.Drawing.Point>();
        public System.Drawing.Size sizeOrg;
    }

    [Serializable]
    public class CameraMask : BaseCommand
    {
        public List<MaskRect> m_ltMask = new List<MaskRect>();
    }

    [Serializable]
    public class CameraResolution : BaseCommand
    {
        public string m_nWidth;
        public string m_nHeight;
        public uint m_nMaxFramerate;
        public uint m_nMinCBRBitrate;
        public uint m_nMaxCBRBitrate;
        public uint m_nMinVBRBitrate;
        public uint m_nMaxVBRBitrate;
    }

    [Serializable]
    public class ChangeMediagatewayInfo : BaseCommand
    {
        [Serializable]
        public class DeviceInfo
        {
            public Guid m_DeviceUuid;
        }

        public List<DeviceInfo> ltDevice = new List<DeviceInfo>();
        public Guid m_NewMediagatewayUuid;
    }

    [Serializable]
    public class CodecInfo
    {
        public List<CameraResolution> m_lstResolutionInfo = new List<CameraResolution>();
        public List<ushort> m_lstFrameRateInfo = new List<ushort>();
        public int m_nResolutionValue;
        public ushort m_nQualityCount;
        public ushort m_nCompressCount;
        public ushort m_nBitrateControlCount;
        public int m_nGOPSizeMin;
        public int m_nGOPSizeMax;
        public CODEC_TYPE m_CodecType;
        public int m_nCompressValue;
        public uint m_nBitrateValue;
        public int m_nQualityValue;
        public BITRATE_CONTROL_TYPE m_BitrateControlValue;
        public int m_nGOPSizeValue;
    }

    [Serializable]
    public class DdnsTest : BaseCommand
    {
        public string m_strDdnsID;
        public string m_strAddress;
        public uint m_nPort;
        public bool m_bStatus;
    }

    [Serializable]
    public class DeviceIpInstall : BaseCommand
    {
        public RES_CODE m_nResCode;
        public string m_strMACAddress;
    }

    [Serializable]
    public class DeviceIpScan : BaseCommand
    {
        public string m_strVendorName;
        public string m_strModelName;
        public string m_strDeviceName;
        public string m_strModelType;
        public string m_strIPAddress;
        public string m_strMACAddress;
        public string m_strSubnetMask;
        public string m_strGateway;
        public ushort m_nPort;
        public ushort m_nHttpPort;
        public DEVICE_PROTOCOL_TYPE m_nDeviceProtocolType;
        public int m_nScanWaitTime;
        public CHANNEL_TYPE m_nUnitType;
        public bool m_bIpInstall;
        public Guid m_MediaServerUuid;
        public uint m_nDeviceID;
    }

    [Serializable]
    public class EventInfo : BaseObj
    {
        public static class LOG_TYPE
        {
            public const CommonLib.LOG_TYPE LOG_DETECT_MOTION = CommonLib.LOG_TYPE.LOG_DETECT_MOTION, LOG_SENSORIN = CommonLib.LOG_TYPE.LOG_SENSORIN,
                LOG_SYSTEM_VIDEOLOSS = CommonLib.LOG_TYPE.LOG_SYSTEM_VIDEOLOSS, LOG_DETECT_VA = CommonLib.LOG_TYPE.LOG_DETECT_VA, LOG_DETECT_AUDIO = CommonLib.LOG_TYPE.LOG_DETECT_AUDIO;
        }

        public string m_strName;
        public string m_strDescription;
        public EVENT_USE_TYPE m_nUseType;
        public System.Drawing.Color m_Color;
        public UNIT_TYPE m_nUnitType;
        public bool m_bExternal;
        public bool m_bEventAction;
        public string m_strExtKey = string.Empty;
        public CommonLib.LOG_TYPE m_nLogType;
        public int m_nPriority;
    }

    // The event table: one EventInfo per event log type.
    [Serializable]
    public class EventTable : BaseObj
    {
        private List<EventInfo> m_lstEvent = new List<EventInfo>();

        public string GetDefaultEventName(CommonLib.LOG_TYPE logType)
        {
            return logType.ToString();
        }

        public string GetDefaultEventDescription(CommonLib.LOG_TYPE logType)
        {
            return logType.ToString();
        }

        public void Add(EventInfo newEvent)
        {
            m_lstEvent.RemoveAll(x => x.m_nLogType == newEvent.m_nLogType && x.m_strExtKey == newEvent.m_strExtKey);
            m_lstEvent.Add(newEvent);
        }

        public EventInfo Get(CommonLib.LOG_TYPE logType)
        {
            return m_lstEvent.Find(x => x.m_nLogType == logType);
        }

        public List<EventInfo> GetList()
        {
            return new List<EventInfo>(m_lstEvent);
        }

        public List<EventInfo> GetList(UNIT_TYPE unitType)
        {
            return m_lstEvent.FindAll(x => x.m_nUnitType == unitType);
        }

        public void Update(CommonLib.LOG_TYPE logType, EVENT_USE_TYPE useType, int nPriority, System.Drawing.Color color, string strName, string strDescription, bool bEventAction, string strExtKey)
        {
            EventInfo info = Get(logType);
            if (info == null)
                return;

            info.m_nUseType = useType;
            info.m_nPriority = nPriority;
            info.m_Color = color;
            info.m_strName = strName;
            info.m_strDescription = strDescription;
            info.m_bEventAction = bEventAction;
            info.m_strExtKey = strExtKey;
        }
    }

    [Serializable]
    public class FileManageCtrl : BaseCommand
    {
        [Serializable]
        public class FileItem
        {
            public FILE_TYPE m_nFileType;
            public int m_nIndex;
            public string m_strFilePath;
        }

        public List<FileItem> m_lstFile = new List<FileItem>();
    }

    [Serializable]
    public class LayoutTableInfo : BaseCommand
    {
        public enum OPERATION { ASSIGN, DEASSIGN, DELETE }

        [Serializable]
        public class LayoutAssignInfo
        {
            public Guid ParentNodeGuid { get; set; }
            public Guid NodeGuid { get; set; }
        }

        public OPERATION Operation { get; set; }
        public List<LayoutAssignInfo> LayoutAssignList { get; set; } = new List<LayoutAssignInfo>();
    }

    [Serializable]
    public class LogInInfo : BaseCommand
    {
        public string m_strAddress;
        public uint m_nPort;
        public string m_strID;
        public string m_strPassword;
        public int m_nSMSelectedType;
        public int m_IsSaveID;
        public bool m_bForceLogIn;
        public int m_nLockTime;
        public int m_nLogInFailCnt;
    }

    [Serializable]
    public class MapLayout : BaseCommand
    {
        public MAP_OBJECT_TYPE m_MapObjectType;
        public string m_strName;
        public Guid m_LinkedUuid;
        public MAP_SETUP_COMMAND m_MapCommand;
        public string m_strPicFilePath;
        public MAP_COORD_TYPE m_nMapCoordType;

        public Layout Obj { get; set; }
        public float Logitude { get; set; }
        public float Latitude { get; set; }
        public int SelectedMID { get; set; }
    }

    [Serializable]
    public class MediaReq : BaseCommand
    {
        public STREAM_TYPE m_nStreamType;
    }

    [Serializable]
    public class MediaServerConfig : BaseCommand
    {
        // The device form saves a recording server's system settings (web port, restart) with these: a set of MS_SYSTEM_SETTING_INFOMATION.
        public enum MSCOMMAND : uint { SYSTEM = MsReqType.REQ_SET }

        public enum MSSYSTEM : uint { SETTING_WEB_PORT = MsSubReqType.MS_SYSTEM_SETTING_INFOMATION }

        public uint m_nMsCommand;
        public uint m_nMsSubCommand;
        public string m_strXmlData;
    }

    [Serializable]
    public class PanoramaAssignInfo : BaseCommand
    {
        [Serializable]
        public class PanoramaAssignCamInfo
        {
            public Guid m_BoxCamUuid;
            public Guid m_BoxCamParentUuid;
        }

        public List<PanoramaAssignCamInfo> m_lstPanoramaAssignCamInfo = new List<PanoramaAssignCamInfo>();
    }

    [Serializable]
    public class PasswordChangeInfo : BaseCommand
    {
        public string m_strUserID;
        public string m_strOldPassword;
        public string m_strNewPassword;
    }

    [Serializable]
    public class PowerCtrl : BaseCommand
    {
    }

    [Serializable]
    public class PresetGroupCtrl : BaseCommand
    {
        public int m_nPresetDuration;
        public List<int> m_lstPresetIdx = new List<int>();
        public Guid m_CamUuid;
    }

    [Serializable]
    public class PtzCtrl : BaseCommand
    {
        [Serializable]
        public class ListItem
        {
            public uint m_nIndex;
            public string m_strName;
            public float m_fPan;
            public float m_fTilt;
            public float m_fZoom;
        }

        public List<ListItem> m_lstItem = new List<ListItem>();
        public float m_fPan;
        public float m_fTilt;
        public float m_fZoom;
        public DllSystemMan.CoreController.PTZ_ACTION m_nAction;
        public DllSystemMan.CoreController.PTZ_COMMAND m_nCommand;
        public int m_nSpeed;
    }

    [Serializable]
    public class ReqGetObject : BaseCommand
    {
        public uint Type { get; set; }
    }

    [Serializable]
    public class SiteTableInfo : BaseCommand
    {
        public enum OPERATION { UNKNOWN, ADD, DELETE, ASSIGN, CANCEL_ASSIGN }

        [Serializable]
        public class ChannelAssignInfo
        {
            public Guid ChannelNodeGuid { get; set; }
            public CHANNEL_TYPE ChannelType { get; set; }
        }

        public Guid ParentNodeGuid { get; set; }
        public OPERATION Operation { get; set; }
        public List<ChannelAssignInfo> ChannelNodeList { get; set; } = new List<ChannelAssignInfo>();
    }

    [Serializable]
    public class SmAssignInfo : BaseCommand
    {
        public string m_strAddress;
        public ushort m_nPort;
        public Guid m_nSiteGuid;
    }

    [Serializable]
    public class SystemSettingInfo : BaseCommand
    {
        public uint UseRestarting { get; set; }
        public uint RestartDurationDay { get; set; }
        public uint RestartDurationTime { get; set; }
    }

    [Serializable]
    public class VideoGetInfo
    {
        public List<CodecInfo> m_lstCodecInfo = new List<CodecInfo>();
    }

    [Serializable]
    public class VideoProfileInfo
    {
        public uint m_nProfile;
        public CODEC_TYPE m_nVideoCodec;
        public VideoGetInfo m_VideoGetInfo = new VideoGetInfo();
        public Guid m_nCamUuid;
    }

    [Serializable]
    public class VideoProfile : BaseCommand
    {
        public List<Guid> m_lstUuid = new List<Guid>();
        public List<VideoProfileInfo> m_lstProfile = new List<VideoProfileInfo>();
    }

    [Serializable]
    public class VideoSetInfo : BaseCommand
    {
        public uint m_nProfile;
        public VIDEO_CHANGE_TYPE m_ChangedType;
        public CameraResolution m_Resolution = new CameraResolution();
        public ushort m_FrameRate;
        public CODEC_TYPE m_CodecType;
        public int m_Quality;
        public BITRATE_CONTROL_TYPE m_BitrateControl;
        public uint m_Bitrate;
        public int m_GOPSize;
        public int m_nCompress;
    }
}

namespace CommonLib.Control.License
{
    [Serializable]
    public class KeyInfo
    {
        public string strSeverName;
        public string strProductName;
        public string strLicenseID;
        public bool bActivation;
    }
}
