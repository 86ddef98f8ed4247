// Stands in for the vendor's CommonLib.Channels configuration types (users, groups, layouts, schedules, e-mail,
// event actions, federation, LDAP, GIS, system options, site and layout tables): serialisable data objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonLib.Channels
{
    public enum CONFIGURATION_TYPE
    {
        NONE, CONFIG_USER_ACCOUNT, CONFIG_USER_GROUP, CONFIG_LAYOUT, CONFIG_SCHEDULE, CONFIG_RECORD_SCHEDULE, CONFIG_SYSTEM, CONFIG_EMAIL,
        CONFIG_EVENT_ACTION, CONFIG_CLIENT, CONFIG_LDAP, CONFIG_GIS, CONFIG_SSL, CONFIG_SITE_TABLE, CONFIG_LAYOUT_TABLE,
        // AssignmentUserGroupViewModel reads the systems (this one and the federated ones) under CONFIG_USER.
        FEDERATION_SITE_INFO, TYPE_FEDERATION_SITE = FEDERATION_SITE_INFO, CONFIG_USER = FEDERATION_SITE_INFO
    }

    [Serializable]
    public class User : BaseConfig
    {
        [Serializable]
        public class ServerInfo
        {
            public string m_strServerIp;
            public int m_nServerPort;
            public string m_strId;
            public string m_strPassword;
        }

        public string m_strUserName;
        public string m_strPassword;
        public string m_strPhone;
        public string m_strEmail = "";
        public string m_strAddress;
        public USER_TYPE m_userType;
        public USER_CAP m_nPermission;
        public bool m_bEncryption;
        public List<ServerInfo> m_lstServerInfo = new List<ServerInfo>();

        public User(Guid uuid, Guid parentUuid) : base(uuid, parentUuid, CONFIGURATION_TYPE.CONFIG_USER_ACCOUNT)
        {
        }
    }

    [Serializable]
    public class UserGroup : BaseConfig
    {
        public USER_CAP m_nPermission;
        public USER_GROUP_TYPE m_userGroupType;

        public UserGroup(Guid uuid, Guid parentUuid) : base(uuid, parentUuid, CONFIGURATION_TYPE.CONFIG_USER_GROUP)
        {
        }
    }

    [Serializable]
    public class PanoramaInfo
    {
        public bool m_bPanoramaLayout;
        public Guid m_nPanoramaCamGUID;
        public int m_nStartPanAngle;
        public int m_nEndPanAngle;
        public int m_nStartTiltAngle;
        public int m_nEndTiltAngle;
        public int m_nPanMoveValue;
        public int m_nTiltMoveValue;
        public float m_fHorFov;
        public float m_fVerFov;
    }

    [Serializable]
    public class Layout : BaseConfig
    {
        public const int MAX_TILE = 64;

        [Serializable]
        public class Map
        {
            [Serializable]
            public class MapEntry
            {
                public MAP_OBJECT_TYPE m_nEntryType;
                public Guid m_nEntryGUID;
                public float m_fLongitude, m_fLatitude;
            }

            public List<MapEntry> m_lstEntry = new List<MapEntry>();
        }

        public SCREEN_MODE m_nScreenMode;
        public LAYOUT_PATTERN m_nPattern;
        public int m_nLayoutType;
        public string m_nScreenID;
        public bool m_bDeleteMap;
        public Guid m_nOwnerShip;
        public PanoramaInfo m_PanoramaInfo = new PanoramaInfo();
        public Guid[] m_lstCamGUID = new Guid[MAX_TILE];
        public ushort[] m_lstProfileID = new ushort[MAX_TILE];
        public List<Map> m_lstMap = new List<Map>();

        public Layout() : this(Guid.Empty, Guid.Empty)
        {
        }

        public Layout(Guid uuid, Guid parentUuid) : base(uuid, parentUuid, CONFIGURATION_TYPE.CONFIG_LAYOUT)
        {
        }
    }

    [Serializable]
    public class ScheduleInfo : BaseConfig
    {
        public enum TIME_CYCLE
        {
            // ScheduleModel shows a DAY schedule as the daily one and a NIGHT schedule as the holiday one.
            UNKNOWN, ALWAYS, DAILY, DAY = DAILY, WEEKLY, WEEKDAYS, MANUAL, TEMPORARY, ALLOFF, CUSTOM, ONCE, HOLIDAY, NIGHT = HOLIDAY, TS_EVENT, UNCERTAIN
        }

        [Serializable]
        public class DailySchedule
        {
            [Serializable]
            public class DailyScheduleItem
            {
                public DateTime StartTime { get; set; }
                public DateTime EndTime { get; set; }
            }

            public List<DailyScheduleItem> m_lstSchedule = new List<DailyScheduleItem>();
        }

        public TIME_CYCLE m_nTimeCycle;
        public bool m_bUseHolidaySchedule;
        public List<DailySchedule> m_lstSchedule = new List<DailySchedule>();
        public List<DateTime> m_lstScheduleDay = new List<DateTime>();

        public ScheduleInfo() : base(Guid.Empty, Guid.Empty, CONFIGURATION_TYPE.CONFIG_SCHEDULE)
        {
        }
    }

    [Serializable]
    public class RecordSchedule : BaseConfig
    {
        public Guid[] m_nRecordScheduleGuidArray = new Guid[6];

        public RecordSchedule() : base(Guid.Empty, Guid.Empty, CONFIGURATION_TYPE.CONFIG_RECORD_SCHEDULE)
        {
        }
    }

    [Serializable]
    public class SystemInfo : BaseConfig
    {
        public bool m_bViewCamName2;
        public LANGUAGE_TYPE m_nLanguage = LANGUAGE_TYPE.en_US;

        public SystemInfo() : base(Guid.Empty, Guid.Empty, CONFIGURATION_TYPE.CONFIG_SYSTEM)
        {
        }
    }

    [Serializable]
    public class ClientConfig : BaseConfig
    {
        public bool m_bLoginLock;
        public int m_nLogInLockTime;
        public bool m_bKeepDeviceEvent;

        public ClientConfig() : base(Guid.Empty, Guid.Empty, CONFIGURATION_TYPE.CONFIG_CLIENT)
        {
        }
    }

    [Serializable]
    public class Email : BaseConfig
    {
        [Serializable]
        public class Receiver
        {
            public bool m_bCC;
            public string m_strAddress;
            public Guid m_nUserGuID;
        }

        public string m_strSubject;
        public string m_strSenderName;
        public string m_strSenderAddr;
        public string m_strSenderServer;
        public int m_nSMTPPort;
        public bool m_bUseSSL;
        public int m_nUseAuthentication;
        public int m_nSendInterval;
        public string m_strSenderID;
        public string m_strSenderPwd;
        public List<Receiver> m_lstReceiver = new List<Receiver>();

        public Email() : base(Guid.Empty, Guid.Empty, CONFIGURATION_TYPE.CONFIG_EMAIL)
        {
        }
    }

    [Serializable]
    public class EventActionTable : BaseConfig
    {
        [Serializable]
        public class BaseEvent
        {
            public Guid m_Uuid;
        }

        [Serializable]
        public class BaseAction
        {
            public Guid m_Uuid;
        }

        public bool m_bEnable;
        public Guid m_nScheduleGuid;
        public int m_nLevel;
        public DateTime m_nReturnTime;
        public bool m_bEmail;
        public bool m_bSound;
        public bool m_bPopupMsg;
        public string m_strBroadcastPath;
        public string m_strBroadcastFileName;
        public int m_nBroadcastFileIndex;
        public int m_nCompositeEventType;
        public DateTime m_nCompositeEventDurationTime;
        public List<BaseEvent> m_lstEvent = new List<BaseEvent>();
        public List<BaseAction> m_lstAction = new List<BaseAction>();

        public EventActionTable() : base(Guid.Empty, Guid.Empty, CONFIGURATION_TYPE.CONFIG_EVENT_ACTION)
        {
        }
    }

    [Serializable]
    public class FederationSyncObj
    {
        public bool isEnabled;
        public string jobName;
        public int jobID;
        public Guid siteGUID;
        public long timeInterval;
        public string lastSync;
        public int status;
    }

    [Serializable]
    public class FederationSiteInfo : BaseConfig
    {
        public string m_strServerIP;
        public uint m_nPortNum;
        public string m_strUsername;
        public string m_strPassword;
        public string m_strReqID;
        public int m_nErrorCode;
        public FederationStatus m_fedStatus;
        public FederationSyncObj syncObj = new FederationSyncObj();

        public FederationSiteInfo(Guid uuid, Guid parentUuid) : base(uuid, parentUuid, CONFIGURATION_TYPE.FEDERATION_SITE_INFO)
        {
        }
    }

    [Serializable]
    public class LDAPServerInfo : BaseConfig
    {
        public string m_strLDAPurl = "";
        public uint m_nPort;
        public string m_strID = "";
        public string m_strPassword = "";
        public List<string> ltUserAttribute = new List<string>();
        public bool bAutsync;
        public uint nSyncHour;
        public uint nSyncMin;
        public string m_strLastUpdateInformation;
        public string m_strSyncStatus;

        public LDAPServerInfo() : base(Guid.Empty, Guid.Empty, CONFIGURATION_TYPE.CONFIG_LDAP)
        {
        }
    }

    [Serializable]
    public class GISServerInfo : BaseConfig
    {
        public enum GIS_TYPE
        {
            GOOGLE
        }

        public GIS_TYPE m_nGisType;
        public string m_strLicense;

        public GISServerInfo() : this(Guid.Empty, Guid.Empty, GIS_TYPE.GOOGLE)
        {
        }

        public GISServerInfo(Guid uuid, Guid parentUuid, GIS_TYPE gisType) : base(uuid, parentUuid, CONFIGURATION_TYPE.CONFIG_GIS)
        {
            m_nGisType = gisType;
        }
    }

    [Serializable]
    public class MsSSLCfg : BaseConfig
    {
        public uint UseSSL { get; set; }

        public MsSSLCfg() : base(Guid.Empty, Guid.Empty, CONFIGURATION_TYPE.CONFIG_SSL)
        {
        }
    }

    [Serializable]
    public class License : BaseObj
    {
    }

    // The sites, devices and channels a user group (Uuid = its id) or the whole system (Uuid = DEF_VALUE.DEFAULT_SITE_UID)
    // holds: a flat List of nodes that also form a tree through m_lstChild.
    [Serializable]
    public class SiteTable : BaseConfig
    {
        [Serializable]
        public class ChannelNode
        {
            public Guid m_Uuid;
            public Guid m_LParentUuid;
            public CHANNEL_TYPE m_nChannelType;
            public List<ChannelNode> m_lstChild = new List<ChannelNode>();

            public ChannelNode(Guid uuid, Guid parentUuid, CHANNEL_TYPE channelType)
            {
                m_Uuid = uuid;
                m_LParentUuid = parentUuid;
                m_nChannelType = channelType;
            }
        }

        public SiteTable(Guid uuid) : base(uuid, Guid.Empty, CONFIGURATION_TYPE.CONFIG_SITE_TABLE)
        {
        }

        public List<ChannelNode> List { get; set; } = new List<ChannelNode>();

        public ChannelNode GetNode(Guid guid)
        {
            return List.FirstOrDefault(n => n.m_Uuid == guid);
        }

        public ChannelNode AddNode(Guid uuid, Guid parentUuid, CHANNEL_TYPE channelType)
        {
            ChannelNode node = GetNode(uuid);
            if (node == null)
            {
                node = new ChannelNode(uuid, parentUuid, channelType);
                List.Add(node);
            }
            else
            {
                GetNode(node.m_LParentUuid)?.m_lstChild.Remove(node);
                node.m_LParentUuid = parentUuid;
                node.m_nChannelType = channelType;
            }
            GetNode(parentUuid)?.m_lstChild.Add(node);
            return node;
        }

        public void RemoveNode(Guid uuid)
        {
            ChannelNode node = GetNode(uuid);
            if (node == null)
            {
                return;
            }
            foreach (ChannelNode child in node.m_lstChild.ToList())
            {
                RemoveNode(child.m_Uuid);
            }
            List.Remove(node);
            GetNode(node.m_LParentUuid)?.m_lstChild.Remove(node);
        }
    }

    // The layouts a user group (Uuid = its id) may use.
    [Serializable]
    public class LayoutTable : BaseConfig
    {
        [Serializable]
        public class LayoutNode
        {
            public Guid m_Uuid;
            public Guid m_parentUuid;
        }

        public LayoutTable(Guid uuid) : base(uuid, Guid.Empty, CONFIGURATION_TYPE.CONFIG_LAYOUT_TABLE)
        {
        }

        public List<LayoutNode> List { get; set; } = new List<LayoutNode>();
    }
}
