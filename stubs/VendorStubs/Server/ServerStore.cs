// Stands in for the management server's database (and the recording servers' object lists behind it): one in-memory
// store of the configuration, starting as a fresh system, mirrored into DataCenter, plus the stand-in network read from
// network.xml next to this assembly (the devices a scan finds and a registration may connect to).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using DllSystemMan.CoreController;

namespace DllSystemMan
{
    public class NetDevice
    {
        public string Kind, Address, Vendor, Model, Mac, ID, Password, Protocol;
        public ushort Port, HttpPort;
        public int Cameras, Sensors, Relays;
        // The PTZ kind of its cameras (PTZ, EPTZ, MULTISENSOR_PTZ); UNDEFINED for fixed ones.
        public CHANNEL_SUB_TYPE Ptz;

        public bool IsRecordingServer
        {
            get { return Kind == "MEDIA_SERVER"; }
        }

        // Passwords reach the server plain or as StrongPW hex.
        public bool PasswordMatches(string strPassword)
        {
            return strPassword == Password || strPassword == BitConverter.ToString(new StrongPW().EncryptPW(Password));
        }
    }

    // What a camera keeps of its picture: the image settings, the focus, where it points (pan, tilt and zoom) and its home position.
    public class CameraImage
    {
        public ImageCamera Settings = new ImageCamera
        {
            m_ImageCameraBacklight = new ImageCameraBacklight(), m_ImageCameraDayNight = new ImageCameraDayNight(), m_ImageCameraExposure = new ImageCameraExposure()
        };
        public int Focus;
        public PtzCtrl.ListItem Position = new PtzCtrl.ListItem(), Home = new PtzCtrl.ListItem();
    }

    public class ServerStore
    {
        public const string ADMIN_ID = "admin", ADMIN_PASSWORD = "Config#2468";
        public static readonly Guid ALWAYS_SCHEDULE_UID = new Guid("00000000-0000-0000-0000-000000000010");
        public static readonly Guid ADMIN_USER_UID = new Guid("00000000-0000-0000-0000-000000000011");
        public static readonly Guid HOLIDAY_SCHEDULE_UID = new Guid("00000000-0000-0000-0000-000000000012");
        public static readonly Guid SYSTEM_INFO_UID = new Guid("00000000-0000-0000-0000-001234567890");

        #region -- Field --
        private static readonly ServerStore m_Instance = new ServerStore();
        private readonly DataCenter m_DataCenter = DataCenter.GetInstance();
        private readonly Dictionary<Guid, BaseUnit> m_lstUnit = new Dictionary<Guid, BaseUnit>();
        private readonly Dictionary<Guid, BaseConfig> m_lstConfig = new Dictionary<Guid, BaseConfig>();
        private readonly Dictionary<Guid, ObjectList> m_lstMsObj = new Dictionary<Guid, ObjectList>();
        private readonly Dictionary<Guid, SystemSettingInfo> m_lstMsSetting = new Dictionary<Guid, SystemSettingInfo>();
        private readonly Dictionary<Guid, PanoramaAssignInfo> m_lstPanorama = new Dictionary<Guid, PanoramaAssignInfo>();
        private readonly Dictionary<Guid, List<PtzCtrl.ListItem>> m_lstPreset = new Dictionary<Guid, List<PtzCtrl.ListItem>>();
        private readonly Dictionary<Guid, PresetGroupCtrl> m_lstPresetGroup = new Dictionary<Guid, PresetGroupCtrl>();
        private readonly Dictionary<Guid, List<VideoProfileInfo>> m_lstVideoProfile = new Dictionary<Guid, List<VideoProfileInfo>>();
        private readonly Dictionary<Guid, CameraImage> m_lstImage = new Dictionary<Guid, CameraImage>();
        private readonly Dictionary<string, int> m_lstLoginFail = new Dictionary<string, int>();
        private readonly Dictionary<string, DateTime> m_lstLoginLock = new Dictionary<string, DateTime>();
        #endregion

        private ServerStore()
        {
            Network = LoadNetwork();
            Put(new Site(DEF_VALUE.DEFAULT_SITE_UID, Guid.Empty) { Name = "Site", IsTopSite = true, SystemGuid = DEF_VALUE.LOCAL_SYSTEM_GUID });
            // This system, the root of the federation tree (federated sites hang under it).
            Put(new FederationSiteInfo(DEF_VALUE.LOCAL_SYSTEM_GUID, Guid.Empty) { Name = "Local System", m_fedStatus = FederationStatus.Approved });
            ManagementServer mgmt = new ManagementServer(DEF_VALUE.DEFAULT_MGMT_UID, Guid.Empty)
            {
                Name = "Management Server", Status = ENTITY_STATUS.CONNECTED, m_nLogExpireDay = 30, m_nLogInFailCnt = 5
            };
            mgmt.NetInfo.SetAddress(ADDRESS_TYPE.IP, "127.0.0.1", 9000);
            Put(mgmt);
            Put(new UserGroup(DEF_VALUE.DEFAULT_USER_GROUP_UID, Guid.Empty)
            {
                Name = "Administrators", m_userGroupType = USER_GROUP_TYPE.USERGROUP_ADMIN,
                m_nPermission = (USER_CAP)Enum.GetValues(typeof(USER_CAP)).Cast<long>().Sum()
            });
            Put(new User(ADMIN_USER_UID, DEF_VALUE.DEFAULT_USER_GROUP_UID) { Name = ADMIN_ID, m_strUserName = "Administrator", m_strPassword = ADMIN_PASSWORD });
            Put(new ScheduleInfo
            {
                Uuid = ALWAYS_SCHEDULE_UID, Name = "Always", m_nTimeCycle = ScheduleInfo.TIME_CYCLE.ALWAYS, m_lstSchedule = { new ScheduleInfo.DailySchedule
                {
                    m_lstSchedule = { new ScheduleInfo.DailySchedule.DailyScheduleItem { StartTime = new DateTime(1, 1, 1, 0, 0, 0), EndTime = new DateTime(1, 1, 1, 23, 59, 0) } }
                } }
            });
            Put(new ScheduleInfo { Uuid = HOLIDAY_SCHEDULE_UID, Name = "Holiday", m_nTimeCycle = ScheduleInfo.TIME_CYCLE.HOLIDAY, m_lstSchedule = { new ScheduleInfo.DailySchedule() } });
            Put(new SystemInfo { Uuid = SYSTEM_INFO_UID, Name = "System" });
            Put(new ClientConfig { Uuid = Guid.NewGuid(), Name = "Client", m_bLoginLock = true, m_nLogInLockTime = 300 });
            LOG_TYPE[] events = { LOG_TYPE.EVT_LOG_SMART_STT_MOTION, LOG_TYPE.EVT_LOG_SMART_STT_TAMPERING, LOG_TYPE.EVT_LOG_IVS_STT_INTRUSION,
                LOG_TYPE.EVT_LOG_IVS_STT_LINE_CROSSING, LOG_TYPE.EVT_LOG_IVS_STT_FACE, LOG_TYPE.EVT_LOG_VAS_STT_AUDIO_DETECTION,
                LOG_TYPE.EVT_LOG_VAS_START_LIST, LOG_TYPE.EVT_LOG_SERVER_START_LIST, LOG_TYPE.EVT_LOG_LPR_START_LIST };
            foreach (LOG_TYPE logType in events)
            {
                FederationEvents.Add(new FederationEventInfo { Uuid = Guid.NewGuid(), fedevent_code = logType, fedevent_type = logType, fedevent_status = true });
                m_DataCenter.EvtTable.Add(new EventInfo
                {
                    // a start list heads the events of its own unit type (EventRegistrationViewModel applies its row to them)
                    m_nLogType = logType, m_strName = m_DataCenter.EvtTable.GetDefaultEventName(logType),
                    m_nUnitType = logType == LOG_TYPE.EVT_LOG_SERVER_START_LIST ? UNIT_TYPE.UT_STREAMER : logType == LOG_TYPE.EVT_LOG_LPR_START_LIST ? UNIT_TYPE.UT_ANALYSIS : UNIT_TYPE.UT_CAMERA,
                    m_strDescription = m_DataCenter.EvtTable.GetDefaultEventDescription(logType), m_nUseType = EVENT_USE_TYPE.EUT_RECORDING,
                    m_Color = System.Drawing.Color.Orange, m_bEventAction = true
                });
            }
        }

        #region -- Property --
        public static ServerStore Instance
        {
            get { return m_Instance; }
        }

        public object Lock
        {
            get { return this; }
        }

        public List<NetDevice> Network { get; private set; }

        // Whether the network's other management servers have asked to federate with this one yet.
        public bool RemoteSitesAsked { get; set; }

        // The events this system passes on to a federation: those of its event table, all enabled.
        public List<FederationEventInfo> FederationEvents { get; } = new List<FederationEventInfo>();

        // The map file the map screen saved last (GoogleMapViewerWPF.Save), with its index (0: none yet).
        public byte[] MapFile { get; set; }

        public int MapIndex { get; set; }
        #endregion

        public static T Copy<T>(T obj)
        {
            if (obj == null)
                return obj;

            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, obj);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        public IEnumerable<BaseObj> All()
        {
            return m_lstUnit.Values.Cast<BaseObj>().Concat(m_lstConfig.Values);
        }

        public BaseUnit Unit(Guid uuid)
        {
            m_lstUnit.TryGetValue(uuid, out BaseUnit unit);
            return unit;
        }

        public BaseConfig Config(Guid uuid)
        {
            m_lstConfig.TryGetValue(uuid, out BaseConfig config);
            return config;
        }

        public BaseObj Find(BaseObj obj)
        {
            return obj is BaseUnit ? Unit(obj.Uuid) : obj is BaseConfig ? Config(obj.Uuid) : null;
        }

        public List<T> Configs<T>() where T : BaseConfig
        {
            return m_lstConfig.Values.OfType<T>().ToList();
        }

        public List<BaseUnit> Children(Guid uuid)
        {
            return m_lstUnit.Values.Where(u => u.ParentUuid == uuid && u.Uuid != uuid).ToList();
        }

        public User FindUser(string strID)
        {
            return m_lstConfig.Values.OfType<User>().FirstOrDefault(u => u.Name == strID);
        }

        public GISServerInfo FindGis(GISServerInfo.GIS_TYPE gisType)
        {
            return m_lstConfig.Values.OfType<GISServerInfo>().FirstOrDefault(g => g.m_nGisType == gisType);
        }

        // Counts an ID's failed log-ins in a row; at the management server's allowed number the log-in lock (if in use) locks
        // the ID for the client settings' lock time, in seconds as LogInViewModel shows it. nLockTime: the seconds left of a
        // lock; while it lasts nothing is counted, after it the count starts again.
        public int LoginFailed(string strID, bool bFailed, out int nLockTime)
        {
            strID = strID ?? "";
            m_lstLoginFail.TryGetValue(strID, out int nCnt);
            m_lstLoginLock.TryGetValue(strID, out DateTime until);
            nLockTime = (int)Math.Ceiling(Math.Max(0, (until - DateTime.Now).TotalSeconds));
            if (nLockTime > 0)
                return nCnt;
            if (m_lstLoginLock.Remove(strID))
                nCnt = 0;

            m_lstLoginFail[strID] = nCnt = bFailed ? nCnt + 1 : 0;
            ClientConfig client = Configs<ClientConfig>().First();
            if (bFailed && client.m_bLoginLock && nCnt >= ((ManagementServer)Unit(DEF_VALUE.DEFAULT_MGMT_UID)).m_nLogInFailCnt)
                m_lstLoginLock[strID] = DateTime.Now.AddSeconds(nLockTime = client.m_nLogInLockTime);
            return nCnt;
        }

        // Stores the object and mirrors a copy into DataCenter (with a site's node, a group's tables).
        public void Put(BaseObj obj)
        {
            if (obj is BaseUnit unit)
            {
                m_lstUnit[unit.Uuid] = unit;
                m_DataCenter.AddUnit(Copy(unit));
                if (unit is Site)
                    EditSiteTable(DEF_VALUE.DEFAULT_SITE_UID, t => t.AddNode(unit.Uuid, unit.ParentUuid, CHANNEL_TYPE.SITE));
            }
            else if (obj is BaseConfig config)
            {
                m_lstConfig[config.Uuid] = config;
                m_DataCenter.AddConfig(Copy(config));
                if (config is UserGroup && m_DataCenter.GetLayoutList(config.Uuid) == null)
                {
                    EditSiteTable(config.Uuid, t => t.AddNode(DEF_VALUE.DEFAULT_SITE_UID, Guid.Empty, CHANNEL_TYPE.SITE));
                    EditLayoutTable(config.Uuid, t => { });
                }
            }
        }

        public void Remove(BaseObj obj)
        {
            if (obj is BaseUnit unit)
            {
                m_lstUnit.Remove(unit.Uuid);
                m_lstMsObj.Remove(unit.Uuid);
                m_lstPanorama.Remove(unit.Uuid);
                m_lstPreset.Remove(unit.Uuid);
                m_lstPresetGroup.Remove(unit.Uuid);
                m_lstVideoProfile.Remove(unit.Uuid);
                m_lstImage.Remove(unit.Uuid);
                if (unit is Camera && MsObj(unit.ParentUuid) is ObjectList msObj)
                    msObj.MsCamera = msObj.MsCamera.Where(c => c.DbGuid != unit.Uuid.ToString()).ToArray();
                m_DataCenter.RemoveUnit(unit.Uuid);
                foreach (SiteTable table in m_DataCenter.GetAllSiteTables().Where(t => t.GetNode(unit.Uuid) != null))
                    EditSiteTable(table.Uuid, t => t.RemoveNode(unit.Uuid));
            }
            else if (obj is BaseConfig config)
            {
                m_lstConfig.Remove(config.Uuid);
                m_DataCenter.RemoveConfig(config.Uuid);
                if (config is UserGroup)
                {
                    m_DataCenter.RemoveSiteTable(config.Uuid);
                    m_DataCenter.RemoveLayoutTable(config.Uuid);
                }
                else if (config is Layout)
                {
                    Predicate<LayoutTable.LayoutNode> hit = n => n.m_Uuid == config.Uuid || n.m_parentUuid == config.Uuid;
                    foreach (LayoutTable table in m_DataCenter.GetAllLayoutList().Where(t => t.List.Exists(hit)))
                        EditLayoutTable(table.Uuid, t => t.List.RemoveAll(hit));
                }
            }
        }

        // Site and layout tables change on a copy that then replaces DataCenter's, as the console may be reading it.
        public void EditSiteTable(Guid uuid, Action<SiteTable> edit)
        {
            SiteTable table = Copy(m_DataCenter.GetSiteTable(uuid)) ?? new SiteTable(uuid);
            edit(table);
            m_DataCenter.SetSiteTable(table);
        }

        public void EditLayoutTable(Guid uuid, Action<LayoutTable> edit)
        {
            LayoutTable table = Copy(m_DataCenter.GetLayoutList(uuid)) ?? new LayoutTable(uuid);
            edit(table);
            m_DataCenter.SetLayoutTable(table);
        }

        // A camera's presets, as the device keeps them.
        public List<PtzCtrl.ListItem> Presets(Guid uuid)
        {
            if (!m_lstPreset.TryGetValue(uuid, out List<PtzCtrl.ListItem> lstPreset))
                m_lstPreset[uuid] = lstPreset = new List<PtzCtrl.ListItem>();
            return lstPreset;
        }

        public PresetGroupCtrl PresetGroup(Guid uuid)
        {
            if (!m_lstPresetGroup.TryGetValue(uuid, out PresetGroupCtrl group))
                m_lstPresetGroup[uuid] = group = new PresetGroupCtrl { Uuid = uuid, m_CamUuid = uuid, m_nPresetDuration = 5 };
            return group;
        }

        // A camera's stream profiles (one per profile id it has), each with the H.264 settings the device offers.
        public List<VideoProfileInfo> VideoProfiles(Camera camera)
        {
            if (m_lstVideoProfile.TryGetValue(camera.Uuid, out List<VideoProfileInfo> lstProfile))
                return lstProfile;

            string[] lstSize = { "1920x1080", "1280x720", "640x360" };
            return m_lstVideoProfile[camera.Uuid] = camera.m_lstProfile.Values.Distinct().Select(nProfile => new VideoProfileInfo
            {
                m_nProfile = nProfile, m_nVideoCodec = CODEC_TYPE.H264, m_nCamUuid = camera.Uuid, m_VideoGetInfo = new VideoGetInfo { m_lstCodecInfo = { new CodecInfo
                {
                    m_CodecType = CODEC_TYPE.H264, m_nResolutionValue = nProfile == 1 ? 1 : 3, m_nQualityCount = 10, m_nQualityValue = 5, m_nBitrateControlCount = 2,
                    m_BitrateControlValue = BITRATE_CONTROL_TYPE.VBR, m_nBitrateValue = nProfile == 1 ? 6144u : 1024u, m_nGOPSizeMin = 1, m_nGOPSizeMax = 60, m_nGOPSizeValue = 30,
                    m_lstFrameRateInfo = { 30, 25, 15, 10, 5, 1 },
                    m_lstResolutionInfo = lstSize.Select((r, i) => new CameraResolution
                    {
                        m_nWidth = r.Split('x')[0], m_nHeight = r.Split('x')[1], m_nMaxFramerate = 30, m_nMinCBRBitrate = 512, m_nMaxCBRBitrate = 8192u >> i,
                        m_nMinVBRBitrate = 512, m_nMaxVBRBitrate = 8192u >> i
                    }).ToList()
                } } }
            }).ToList();
        }

        public CameraImage Image(Guid uuid)
        {
            if (!m_lstImage.TryGetValue(uuid, out CameraImage image))
                m_lstImage[uuid] = image = new CameraImage();
            return image;
        }

        public PanoramaAssignInfo Panorama(Guid uuid)
        {
            if (!m_lstPanorama.TryGetValue(uuid, out PanoramaAssignInfo info))
                m_lstPanorama[uuid] = info = new PanoramaAssignInfo { Uuid = uuid };
            return info;
        }

        public ObjectList MsObj(Guid uuid)
        {
            m_lstMsObj.TryGetValue(uuid, out ObjectList obj);
            return obj;
        }

        public SystemSettingInfo MsSetting(Guid uuid)
        {
            if (!m_lstMsSetting.TryGetValue(uuid, out SystemSettingInfo info))
                m_lstMsSetting[uuid] = info = new SystemSettingInfo { UseRestarting = 0, RestartDurationDay = 7, RestartDurationTime = 3 };
            return info;
        }

        // A recording server's objects: its disks, record info, SSL option and one MsCamera per camera.
        public void AddMsObj(Guid uuid)
        {
            string strGuid = uuid.ToString();
            m_lstMsObj[uuid] = new ObjectList
            {
                DbGuid = strGuid, MsCamera = new MsCamera[0], MsArchivingSchedule = new MsArchivingSchedule[0],
                DiskInfo = new[] { "D:", "E:" }.Select((d, i) => new DiskInfo
                {
                    Uuid = Guid.NewGuid(), DbParentGuid = strGuid, DiskName = d, diskname = d, diskpath = d + "\\", DiskStatus = (uint)DataManMS.Enumerations.DISK_STATUS.NORMAL, diskstatus = (int)DataManMS.Enumerations.DISK_STATUS.NORMAL,
                    DiskType = 1, TotalSpace = 2000000, UsedSpace = 250000u * (uint)(i + 1), FreeSpace = 2000000 - 250000u * (uint)(i + 1)
                }).ToArray(),
                RecordInfo = new[] { new RecordInfo { DbParentGuid = strGuid, Type = 0x29, MaxPreRec = 10, UseOverwrite = 1 } },
                MsSSLCfg = new[] { new MsSSLCfg { Uuid = uuid, UseSSL = 0 } },
                // the camera models of the network it can record, as the manual registration form offers them
                MsVendor = Network.Where(d => d.Kind == "CAMERA").GroupBy(d => d.Protocol == "ONVIF" ? "ONVIF" : d.Model).Select(g => new MsVendor
                {
                    DeviceName = g.Key, VendorName = g.First().Vendor, Ip = string.Format("(DEVICE PORT:{0})(HTTP PORT:{1})", g.First().Port, g.First().HttpPort)
                }).ToArray()
            };
        }

        // A new camera of a recording server gets default recording settings; an updated one keeps them, with its new name.
        public void PutMsCamera(Camera camera)
        {
            ObjectList obj = MsObj(camera.ParentUuid);
            if (obj == null)
                return;

            MsCamera stored = obj.MsCamera.FirstOrDefault(c => c.DbGuid == camera.Uuid.ToString());
            if (stored != null)
            {
                stored.OID = camera.Name;
                return;
            }
            obj.MsCamera = obj.MsCamera.Concat(new[] { new MsCamera
            {
                Uuid = camera.Uuid, DbGuid = camera.Uuid.ToString(), DbParentGuid = camera.ParentUuid.ToString(), ScheduleGuid = ALWAYS_SCHEDULE_UID.ToString(),
                OID = camera.Name, Disk = (uint)DataManMS.Enumerations.VNPE_DRIVE_INDEX.D, NormalRecFps = 30, EventRecOn = 1, EventRecFps = 30, AudioRecOn = 0, RecExpHour = 720,
                MotionPre = 5, MotionPost = 10, AlarmPre = 5, AlarmPost = 10, IvPre = 5, IvPost = 10, AudioPre = 5, AudioPost = 10
            } }).ToArray();
        }

        public Camera NewCamera(Guid parentUuid, NetDevice device, int nIndex)
        {
            Camera camera = new Camera(Guid.NewGuid(), parentUuid)
            {
                Name = string.Format("CAM {0:D2}", nIndex + 1), Status = ENTITY_STATUS.CONNECTED, Order = nIndex,
                ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SUB_NETWORK_CAMERA, m_bVideoOn = true
            };
            camera.Name2 = camera.Name;
            camera.m_lstProfile[PROFILE_TYPE.PT_PRIMARY] = 1;
            camera.m_lstProfile[PROFILE_TYPE.PT_SECOND] = 2;
            camera.m_lstProfile[PROFILE_TYPE.PT_MOBILE] = 2;
            if (device.Ptz != CHANNEL_SUB_TYPE.UNDEFINED)
            {
                camera.ChannelSubType = device.Ptz;
                camera.Capability = ENTITY_CAPABILITY.CAP_PTZ | Unit_Cap.CAP_CTRL_PRESET;
                camera.m_nPtzCap = STI_PTZ_CAP.PTZ_CAP_HOME_POSITION | STI_PTZ_CAP.PTZ_CAP_SIMPLE_FOCUS | STI_PTZ_CAP.PTZ_CAP_MANAGE_PRESET;
            }
            camera.NetInfo.SetAddress(ADDRESS_TYPE.IP, device.Address, device.Port);
            camera.NetInfo.SetPort(ADDRESS_TYPE.HTTP, device.HttpPort);
            camera.NetInfo.m_strModelName = device.Model;
            camera.NetInfo.m_strVendorName = device.Vendor;
            camera.NetInfo.m_strMacAddress = device.Mac;
            AddEntities(camera);
            return camera;
        }

        // A connected camera gets live and playback entities, which the console reads from DataCenter at login.
        public void AddEntities(Camera camera)
        {
            camera.m_lstEntity = new BaseEntity[]
            {
                new LiveVideoEntity { Uuid = Guid.NewGuid(), ParentUuid = camera.Uuid, m_nVideoCodecCap = CODEC_TYPE.H264 },
                new PlaybackVideoEntity { Uuid = Guid.NewGuid(), ParentUuid = camera.Uuid, m_nPlayCap = 1, m_nSpeedCap = 1 }
            }.ToDictionary(e => e.Uuid);
        }

        private static List<NetDevice> LoadNetwork()
        {
            string strPath = Path.Combine(Path.GetDirectoryName(typeof(ServerStore).Assembly.Location) ?? "", "network.xml");
            if (!File.Exists(strPath))
                return new List<NetDevice>();

            return XDocument.Load(strPath).Root.Elements("Device").Select(e => new NetDevice
            {
                Kind = (string)e.Attribute("Kind"), Address = (string)e.Attribute("Address"), Vendor = (string)e.Attribute("Vendor"),
                Model = (string)e.Attribute("Model"), Mac = (string)e.Attribute("Mac") ?? "", ID = (string)e.Attribute("ID"),
                Password = (string)e.Attribute("Password"), Protocol = (string)e.Attribute("Protocol") ?? "SUNAPI",
                Port = (ushort?)(int?)e.Attribute("Port") ?? 4520, HttpPort = (ushort?)(int?)e.Attribute("HttpPort") ?? 80,
                Cameras = (int?)e.Attribute("Cameras") ?? 0, Sensors = (int?)e.Attribute("Sensors") ?? 0, Relays = (int?)e.Attribute("Relays") ?? 0,
                Ptz = (CHANNEL_SUB_TYPE)Enum.Parse(typeof(CHANNEL_SUB_TYPE), (string)e.Attribute("Ptz") ?? "UNDEFINED")
            }).ToList();
        }
    }
}
