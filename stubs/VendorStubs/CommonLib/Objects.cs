// Stand-in for CommonLib's data objects: the BaseObj/BaseUnit/BaseConfig hierarchy, the request/event envelopes and the
// media-server, backup and site DTOs. Serializable (BinaryFormatter deep copy); the media-server and backup DTOs also go
// through XmlSerializer.
using System;
using System.Collections.Generic;
using CommonLib.Channels;

namespace CommonLib
{
    [Serializable]
    public class BaseObj
    {
        public Guid Uuid { get; set; }
        public Guid ParentUuid { get; set; }
    }

    [Serializable]
    public class RequestObj : BaseObj
    {
        public REQ_TYPE m_nCommand;
        public SUB_REQ_TYPE m_nSubCommand;
        public RES_CODE m_nResCode;
        public int m_nParam;
        public object[] m_nSeqID;
        public List<BaseObj> m_lstData = new List<BaseObj>();

        public RequestObj()
        {
        }

        public RequestObj(REQ_TYPE reqType) : this(reqType, SUB_REQ_TYPE.NONE)
        {
        }

        public RequestObj(REQ_TYPE reqType, SUB_REQ_TYPE subReqType)
        {
            m_nCommand = reqType;
            m_nSubCommand = subReqType;
        }
    }

    [Serializable]
    public class EventObj : BaseObj
    {
        public EVENT_TYPE m_nCommand;
        public SUB_EVENT_TYPE m_nSubCommand;
        public RES_CODE m_nResCode;
        public List<BaseObj> m_lstData = new List<BaseObj>();

        public EventObj()
        {
        }

        public EventObj(EVENT_TYPE evtType, SUB_EVENT_TYPE subEvtType)
        {
            m_nCommand = evtType;
            m_nSubCommand = subEvtType;
        }
    }

    [Serializable]
    public class BaseUnit : BaseObj
    {
        public Dictionary<string, string> m_lstTempParam = new Dictionary<string, string>();

        public string Name { get; set; }
        public string Name2 { get; set; }
        public string Description { get; set; }
        public string PeerAddress { get; set; }
        public CHANNEL_TYPE ChannelType { get; set; }
        public ENTITY_STATUS Status { get; set; }
        public ENTITY_CAPABILITY Capability { get; set; }
        public int Order { get; set; }
        public bool Disable { get; set; }
        public Guid ExtUuid { get; set; }
        public DateTime CreateTime { get; set; }

        public BaseUnit()
        {
        }

        public BaseUnit(CHANNEL_TYPE channelType) : this(Guid.Empty, Guid.Empty, channelType)
        {
        }

        public BaseUnit(Guid uuid, Guid parentUuid, CHANNEL_TYPE channelType)
        {
            Uuid = uuid;
            ParentUuid = parentUuid;
            ChannelType = channelType;
            CreateTime = DateTime.Now;
        }
    }

    [Serializable]
    public class BaseChannel : BaseUnit
    {
        public Dictionary<Guid, CommonLib.Channels.Entities.BaseEntity> m_lstEntity = new Dictionary<Guid, CommonLib.Channels.Entities.BaseEntity>();

        public CHANNEL_SUB_TYPE ChannelSubType { get; set; }

        public BaseChannel(Guid uuid, Guid parentUuid, CHANNEL_TYPE channelType) : base(uuid, parentUuid, channelType)
        {
        }

        public Guid GetEntityUuid(ENTITY_TYPE entityType)
        {
            foreach (var entity in m_lstEntity.Values)
            {
                if (entityType == ENTITY_TYPE.ET_LIVE && entity is CommonLib.Channels.Entities.LiveVideoEntity
                    || entityType == ENTITY_TYPE.ET_PLAYBACK && entity is CommonLib.Channels.Entities.PlaybackVideoEntity
                    || entityType == ENTITY_TYPE.ET_TALK && entity is CommonLib.Channels.Entities.TalkEntity)
                    return entity.Uuid;
            }
            return Guid.Empty;
        }
    }

    [Serializable]
    public class Site : BaseUnit
    {
        [Serializable]
        public class Ordering
        {
            public Guid m_nDeviceID;
            public uint m_nOrderingNumber;
        }

        public List<Ordering> m_lstOrdering = new List<Ordering>();

        public Guid SystemGuid { get; set; }
        public bool IsTopSite { get; set; }

        public Site(Guid uuid, Guid parentUuid) : base(uuid, parentUuid, CHANNEL_TYPE.SITE)
        {
        }
    }

    [Serializable]
    public class ExternalComponentServer : BaseUnit
    {
    }

    [Serializable]
    public class NetworkInfo : BaseObj
    {
        public string m_strMacAddress = "";
        public string m_strVendorName = "";
        public string m_strModelType = "";
        public string m_strModelName = "";
        public string m_strVersion = "";
        public string m_strID = "";
        public string m_strPassword = "";
        public string m_strDdnsID = "";
        public bool m_bUseDdns;
        public bool m_bUseSSL;
        public CONNECT_TYPE m_nConnectType;
        public MEDIA_PROTOCOL_TYPE m_nMedProtocolType;
        public DEVICE_PROTOCOL_TYPE m_nDevProtocolType;
        public Dictionary<ADDRESS_TYPE, string> m_lstAddress = new Dictionary<ADDRESS_TYPE, string>();
        public Dictionary<ADDRESS_TYPE, ushort> m_lstPort = new Dictionary<ADDRESS_TYPE, ushort>();
        public string[] m_arrAdditionalPassword = new string[3];

        public string GetAddress(ADDRESS_TYPE addressType)
        {
            string address;
            return m_lstAddress.TryGetValue(addressType, out address) ? address : "";
        }

        public void SetAddress(ADDRESS_TYPE addressType, string address)
        {
            m_lstAddress[addressType] = address;
        }

        public void SetAddress(ADDRESS_TYPE addressType, string address, ushort port)
        {
            m_lstAddress[addressType] = address;
            m_lstPort[addressType] = port;
        }

        public ushort GetPort(ADDRESS_TYPE addressType)
        {
            ushort port;
            return m_lstPort.TryGetValue(addressType, out port) ? port : (ushort)0;
        }

        public void SetPort(ADDRESS_TYPE addressType, ushort port)
        {
            m_lstPort[addressType] = port;
        }
    }

    [Serializable]
    public class CfgExport : BaseObj
    {
        public string m_strFilePath;
    }

    [Serializable]
    public class CfgImport : BaseObj
    {
        public string m_strFilePath;
    }

    [Serializable]
    public class SwUpgrade : BaseObj
    {
        public string m_strFilePath;
    }

    [Serializable]
    public class SSLInformation : BaseObj
    {
    }

    [Serializable]
    public class Log : BaseObj
    {
        public string m_strUser;
    }

    [Serializable]
    public class FederationEventInfo : BaseConfig
    {
        public LOG_TYPE fedevent_code;
        public LOG_TYPE fedevent_type;
        public object fedevent_status;
    }

    [Serializable]
    public class FederationSiteRequestInfo : BaseConfig
    {
        public FederationStatus m_fedStatus;
        public uint m_id;
        public string m_ip;
        public string m_requestorid;
        public string m_createdtime;
        public string m_updatedtime;
        public string m_note;
        public string m_statusColor;
    }

    [Serializable]
    public class MultiPasswordInfo : BaseObj
    {
        public List<string> AdditionalPasswordList { get; set; } = new List<string>();
    }

    [Serializable]
    public class SBStatusList : BaseObj
    {
        public string m_strListName;
        public string m_strSchedule;
        public string m_strCameraName;
        public string m_strStatus;
        public string m_strLoginStatus;
    }

    [Serializable]
    public class SBOption : BaseObj
    {
        public bool m_bIsUseAutoDelete;
        public bool m_bIsOverWrite;
        public bool m_bSecBackupPW;
        public string m_strSecBackupPW;
        public ulong m_nMinFreeSpace;
        public int m_nAutoDeleteDuration;
        public int m_nMaxBackupDevices;
        public int m_nRetryPeriod;
        public int m_nRetryNumber;
        public string m_strID;
        public string m_strPW;
        public string m_strWindowLoginPassword;
    }

    [Serializable]
    public class SBBackupList : BaseObj
    {
        // SiteToBackupViewModel assigns with ASSIGN/DEASSIGN, ScheduleBackup merges ADD_UNIT/REMOVE_UNIT; ENABLE is 1 and
        // UNABLE 2 (ConfigurationMan's comment). A stored table keeps NONE, so an edited job has its fields copied.
        // One operation under three names each (ConfigurationMan: "1 : Check / 2 : UnCheck"; ScheduleBackup merges on
        // ADD_UNIT/REMOVE_UNIT; the assignment view draws on ASSIGN/DEASSIGN).
        public enum UNIT_ASSIGN_OPERATION { NONE, ENABLE, UNABLE, ADD_UNIT = ENABLE, REMOVE_UNIT = UNABLE, ASSIGN = ENABLE, DEASSIGN = UNABLE }

        [Serializable]
        public class SBAssignTable
        {
            public UNIT_ASSIGN_OPERATION m_nOperation;
            public Guid m_nDeviceUID;
            public List<Guid> m_lstCHUID = new List<Guid>();
            public string m_strMACAddress;
        }

        public uint m_nBackupListUID;
        public List<SBAssignTable> m_lstSBAssignTable = new List<SBAssignTable>();
        public bool m_bForceConnect;
        public bool m_bAudioDetect;
        public bool m_bCont;
        public bool m_bIV;
        public bool m_bManually;
        public bool m_bMotion;
        public bool m_bSensor;
        public bool m_bVideoLoss;
        public bool m_bUse;
        public bool m_bUseDigitSignature;
        public DateTime m_dtStartTime;
        public int m_nFileBackupType;
        public Guid m_nScheduleUuID;
        public uint m_nStartDateOfWeek;
        public int m_nTimeCycle;
        public string m_strBackupDescription;
        public string m_strBackupListName;
        public string m_strBackupLocation;
        public string m_strNasID;
        public string m_strNasPW;
        public string m_strNasDriveIP;

        public ScheduleInfo ScheduleInfo { get; set; }
    }

    [Serializable]
    public class MsTimeZoneInfo
    {
        public int Bias { get; set; }
    }

    [Serializable]
    public class MsDevice : BaseObj
    {
        public MsTimeZoneInfo MsTimeZoneInfo { get; set; }
    }

    [Serializable]
    public class MsUnit : BaseObj
    {
    }

    [Serializable]
    public class MsVendor : BaseObj
    {
        public string DeviceName { get; set; }
        public int DeviceSpId { get; set; }
        public string VendorName { get; set; }
        public string Ip { get; set; } = "";
        public string Url { get; set; } = "";
        public string QuavilorDdns { get; set; } = "";
        public string IpolisDdns { get; set; } = "";
        public bool SupportSUNAPI { get; set; }
    }

    [Serializable]
    public class MsCamera : BaseObj
    {
        public string DbGuid { get; set; }
        public string DbParentGuid { get; set; }
        public string ScheduleGuid { get; set; }
        public string OID { get; set; }
        public long Disk { get; set; }
        public int ActivateIndex { get; set; }
        public int EventStatus { get; set; }
        public uint CurrentDisk { get; set; }
        public double CurrentDiskWriteBandWidth { get; set; }
        public int Bitrate { get; set; }
        public uint UnitCap { get; set; }
        public uint UnitCap2 { get; set; }
        public uint NormalRecFps { get; set; }
        public uint NormalRecFrameType { get; set; }
        public uint EventRecOn { get; set; }
        public uint EventRecFps { get; set; }
        public uint EventRecFrameType { get; set; }
        public uint AudioRecOn { get; set; }
        public uint EdgeStorageBackupOn { get; set; }
        public uint RecEncryptOn { get; set; }
        public uint RecExpHour { get; set; }
        public uint RecAutoDelDuration { get; set; }
        public uint MotionPre { get; set; }
        public uint MotionPost { get; set; }
        public uint AlarmPre { get; set; }
        public uint AlarmPost { get; set; }
        public uint VLossPre { get; set; }
        public uint IvPre { get; set; }
        public uint IvPost { get; set; }
        public uint AudioPre { get; set; }
        public uint AudioPost { get; set; }
    }

    [Serializable]
    public class DiskInfo : BaseObj
    {
        public string diskpath;
        public string diskname;
        public int diskstatus;

        public string DbParentGuid { get; set; }
        public string DiskName { get; set; }
        public uint DiskStatus { get; set; }
        public uint DiskType { get; set; }
        public uint TotalSpace { get; set; }
        public uint UsedSpace { get; set; }
        public uint FreeSpace { get; set; }
        public uint WriteBandWidth { get; set; }
        public int DisplayOption { get; set; }
    }

    [Serializable]
    public class DiskInfoList : BaseObj
    {
        public string DbParentGuid { get; set; }
        public DiskInfo[] DiskInfo { get; set; }
    }

    [Serializable]
    public class RecordInfo : BaseObj
    {
        public string DbParentGuid { get; set; }
        public int Type { get; set; }
        public uint MaxPreRec { get; set; }
        public uint UseOverwrite { get; set; }
        public uint UseRecoverRec { get; set; }
        public uint RecEncryptType { get; set; }
        public uint RecEncryptAlgorithm { get; set; }
        public string RecEncryptKey { get; set; }
    }

    [Serializable]
    public class MsArchivingCameraUid : BaseObj
    {
        public string DbCamGuid { get; set; }
    }

    [Serializable]
    public class MsArchivingTask : BaseObj
    {
        public string name;
        public string description;
        public int period;
        public int priority;
        public int archiving_type;
        public uint encrypt_enable;
        public string target_disk;
    }

    [Serializable]
    public class MsArchivingSchedule : BaseObj
    {
        public string name;
        public string description;
        public int overwrite_flag;
        public Guid uid;

        public string DbParentGuid { get; set; }
        public MsArchivingTask[] MsArchivingTask { get; set; }
        public MsArchivingCameraUid[] MsArchivingCameraUid { get; set; }
    }

    [Serializable]
    public class ObjectList : BaseObj
    {
        public string DbGuid { get; set; }
        public DiskInfo[] DiskInfo { get; set; }
        public RecordInfo[] RecordInfo { get; set; }
        public MsCamera[] MsCamera { get; set; }
        public MsSSLCfg[] MsSSLCfg { get; set; }
        public MsVendor[] MsVendor { get; set; }
        public MsArchivingSchedule[] MsArchivingSchedule { get; set; }
        public MsDevice[] MsDevice { get; set; }
    }

    [Serializable]
    public struct TileStatus
    {
        public int m_nImgWidth;
        public int m_nImgHeight;
        public bool m_bFishEyeDewarpOn;
    }

    [Serializable]
    public class IPolisInfo
    {
        public string Address { get; set; }
        public int nWebPort;
    }

    public static class CommonEnum
    {
        public enum CASEID : uint
        {
            eAPP_ON_RESPONSE_CAMERA_CHANGE_INFO = (uint)MsSubReqType.MS_CAM_CONFIG,
            eAPP_ON_RESPONSE_CAMERA_ACTIVATING = (uint)MsSubReqType.MS_CAM_CONFIG_FOR_ALL,
            eAPP_ON_RESPONSE_CAMERA_DEACTIVATING = (uint)MsSubReqType.MS_TIMELINE_RECORD_TIME,
            eAPP_ON_RESPONSE_CAMERA_CAPTURE = (uint)MsSubReqType.MS_BEFORE_USER_COMMENT,
            eAPP_ON_RESPONSE_CAMERA_RESOLUTION = (uint)MsSubReqType.MS_PRE_POST_RECORD_TIME_CONFIG,
            eAPP_ON_RESPONSE_CAMERA_CHANGE_POWER_AUDIOMUTE = (uint)MsSubReqType.MS_VIDEO_EVENT_LIST,
            eAPP_ON_RESPONSE_CAMERA_CROP = (uint)MsSubReqType.MS_REC_PROFILE_CONFIG,
            eAPP_ON_RESPONSE_MEDIASERVER_INFO = (uint)MsSubReqType.MS_OBJECT_INFO,
            eAPP_ON_RESPONSE_TIME_SYNC = 700
        }
    }

    public static class Constants
    {
        public enum CAM_FPS_COULUMN_NUM { RESOL = 2, CODEC, FPS, BITRATE_SETTING, MAX_BIT, GOP, DENOISE, MOTION }

        public enum MS_CAM_REC_COULUMN_NUM { NORMAL_MPEG = 2, NORMAL_MJPEG, NORMAL_AUDIO, EVENT_MPEG, EVENT_MJPEG, RETENSION }

        public enum MS_EVENT_REC_COULUMN_NUM
        {
            MOTION_PRE = 2, MOTION_POST, ALARM_INPUT_PRE, ALARM_INPUT_POST, VIDEO_CHANGED_PRE, VA_PRE, VA_POST, AUDIO_PRE, AUDIO_POST
        }
    }

    public static class Def
    {
        [Flags]
        public enum CAMERA_CAPABILITY : ulong { SUPPORT_MAX_FRAME = 0x1, SUPPORT_MAX_FRAME_REAL = 0x2 }

        [Flags]
        public enum PERSON_STATUS_TYPE : uint { OUT_CON_ONLINE = 0x1 }
    }

    public static class StringConst
    {
        public const string IDS_CMS_USER = "IDS_CMS_USER", IDS_CMS_USERGROUP = "IDS_CMS_USERGROUP",
            IDS_CMS_MSG_SELECT_UPDATE_UNIT2 = "IDS_CMS_MSG_SELECT_UPDATE_UNIT2", IDS_CMS_SELECT_DELETE_UNIT2 = "IDS_CMS_SELECT_DELETE_UNIT2",
            IDS_CMS_MSG_CONFIRM_DELETE = "IDS_CMS_MSG_CONFIRM_DELETE";
    }
}

namespace CommonLib.Channels
{
    [Serializable]
    public class BaseConfig : BaseObj
    {
        public string Name { get; set; } = "";
        public string Description { get; set; }
        public CONFIGURATION_TYPE ConfigType { get; set; }

        public BaseConfig()
        {
        }

        public BaseConfig(Guid uuid, Guid parentUuid, CONFIGURATION_TYPE configType)
        {
            Uuid = uuid;
            ParentUuid = parentUuid;
            ConfigType = configType;
        }
    }
}
