// Stands in for the management server (with the data, recording/media and transaction servers behind it) as SystemMan
// talks to it: each request ConfigurationMan forwards is done on ServerStore and answered through ResponseEx/EventEx with
// the data ConfigurationMan's Response/Event read. What it can't do is answered with an error code.
using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using DllSystemMan.CoreController;
using XmlLib;

namespace DllSystemMan
{
    public partial class SystemMan
    {
        private delegate RES_CODE Handler(RequestObj reqObj, List<BaseObj> lstRes);

        private Dictionary<REQ_TYPE, Handler> m_lstHandler;
        // The user group of the user logged in through this manager: it owns the layouts created in the session.
        private Guid m_LogInGroup;
        // Events a handler has for after its reply (a new recorder's channels, reported once it is connected).
        private readonly List<EventObj> m_lstAfterReply = new List<EventObj>();
        private readonly ServerStore m_Store = ServerStore.Instance;

        private partial bool Serve(RequestObj reqObj)
        {
            if (m_lstHandler == null)
            {
                m_lstHandler = new Dictionary<REQ_TYPE, Handler>
                {
                    { REQ_TYPE.LOGIN, LogIn }, { REQ_TYPE.LOGOUT, (r, l) => NO_REPLY }, { REQ_TYPE.CONFIG_SEND_MONITORING, (r, l) => NO_REPLY },
                    { REQ_TYPE.RES_USER_UPDATE_PWD, ChangePassword }, { REQ_TYPE.GET_UNIT_LIST, GetList },
                    { REQ_TYPE.INSERT_UNIT, Insert }, { REQ_TYPE.UPDATE_UNIT, Update }, { REQ_TYPE.DEL_UNIT, Delete },
                    { REQ_TYPE.DB_SERVER_SET, Update },
                    { REQ_TYPE.GET_UNIT, GetUnits }, { REQ_TYPE.GET_UNIT_INFO, GetUnits }, { REQ_TYPE.GET_UNIT_STATUS, GetUnits },
                    { REQ_TYPE.GET_UNIT_STATUS_INFO, GetUnits },
                    { REQ_TYPE.INSERT_EVENT_TABLE, EventTable }, { REQ_TYPE.UPDATE_EVENT_TABLE, EventTable }, { REQ_TYPE.DELETE_EVENT_TABLE, EventTable },
                    { REQ_TYPE.RES_TEST_EVENT_EMAIL, TestEmail },
                    { REQ_TYPE.GET_PANORAMA_ASSIGN_INFO, Panorama }, { REQ_TYPE.INSERT_PANORAMA, Panorama }, { REQ_TYPE.DELETE_PANORAMA, Panorama },
                    { REQ_TYPE.ASSIGN_PANORAMA, Panorama }, { REQ_TYPE.UPDATE_PANORAMA, Panorama },
                    { REQ_TYPE.RES_MS_CONFIG, MediaServer }, { REQ_TYPE.CONFIG_SCAN, Scan }, { REQ_TYPE.DEVICE, Scan },
                    { REQ_TYPE.RES_GET_DEVICE_IP, Scan }, { REQ_TYPE.RES_DEVICE_CONTROL, Restart }, { REQ_TYPE.CHANGE_MG_INFO, MoveToMediaGateway },
                    { REQ_TYPE.CONFIG_REC_CAMERA_STATE, SetConnection }, { REQ_TYPE.CONFIG_MED_CAMERA_STATE, SetConnection },
                    { REQ_TYPE.CONFIG_REC_CAMERA_DISABLE, SetConnection }, { REQ_TYPE.CONFIG_MED_CAMERA_DISABLE, SetConnection },
                    { REQ_TYPE.RES_TEST_DDNS_CONN, TestDdns }, { REQ_TYPE.RES_DEVICE_CHECK, CheckPasswords },
                    { REQ_TYPE.EXPORT_S1_CONFIG, DeviceFile }, { REQ_TYPE.IMPORT_S1_CONFIG, DeviceFile }, { REQ_TYPE.INSTALL_S1_DEVICE, DeviceFile },
                    { REQ_TYPE.REQ_GET_LICENSE_INFO, (r, l) => RES_CODE.ACCESS_DENIED }, // the licence server refuses: no licence
                    { REQ_TYPE.FILE_MANAGE, MapFile },
                    { REQ_TYPE.GETDEVICECAMERAPRESETLIST, Preset }, { REQ_TYPE.GET_VIDEO_INFO, VideoProfile },
                    { REQ_TYPE.GET_PTZ_IMAGE_OPTIONS, Image }, { REQ_TYPE.RES_IMAGE_SETTINGS, Image }, { REQ_TYPE.SET_IMAGE_SETTINGS, Image },
                    { REQ_TYPE.GET_PTZ_IMAGE_FOCUS_OPTIONS, Image }, { REQ_TYPE.SET_PTZ_IMAGE_FOCUS, Image }, { REQ_TYPE.MANAGE_MASKING, Image }
                };
            }

            if (!m_lstHandler.TryGetValue(reqObj.m_nCommand, out Handler handler))
                return false;

            List<BaseObj> lstRes = new List<BaseObj>();
            RES_CODE resCode;
            lock (m_Store.Lock)
            {
                resCode = handler(reqObj, lstRes);
            }
            if (resCode == NOT_SERVED || resCode == NO_REPLY)
                return resCode == NO_REPLY;

            RequestObj resObj = new RequestObj(reqObj.m_nCommand, reqObj.m_nSubCommand)
            {
                Uuid = reqObj.Uuid, m_nSeqID = reqObj.m_nSeqID, m_nParam = reqObj.m_nParam, m_nResCode = resCode, m_lstData = lstRes
            };
            ResponseEx(resObj, MAN_TYPE.UI);
            m_lstAfterReply.ForEach(e => EventEx(e, MAN_TYPE.UI));
            m_lstAfterReply.Clear();
            if (reqObj.m_nCommand == REQ_TYPE.GET_UNIT_LIST && reqObj.m_nSubCommand == SUB_REQ_TYPE.DOWNLOAD)
                EventEx(new EventObj(EVENT_TYPE.LOADING_COMPLETE, SUB_EVENT_TYPE.NONE), MAN_TYPE.UI);
            return true;
        }

        // A handler returns the result code with the data in lstRes; NO_REPLY answers nothing, NOT_SERVED leaves it to NOT_READY.
        private const RES_CODE NO_REPLY = (RES_CODE)(-1), NOT_SERVED = (RES_CODE)(-2);

        private static List<BaseObj> Data(RequestObj reqObj)
        {
            return reqObj.m_lstData ?? new List<BaseObj>();
        }

        // The network address of what the server connects to: a recorder (not an external one, which is only recorded),
        // or a camera of a recording server.
        private NetworkInfo DeviceNet(BaseObj obj)
        {
            return obj is Recorder recorder ? (recorder.Extension ? null : recorder.NetInfo) : obj is Camera camera && m_Store.MsObj(camera.ParentUuid) != null ? camera.NetInfo : null;
        }

        // A device's address: the IP address, or the control address a manual registration gives.
        private static string Address(NetworkInfo net)
        {
            return new[] { ADDRESS_TYPE.IP, ADDRESS_TYPE.CONTROL }.Select(net.GetAddress).FirstOrDefault(a => a != "") ?? "";
        }

        #region -- Session --
        private RES_CODE LogIn(RequestObj reqObj, List<BaseObj> lstRes)
        {
            // MAIN/LOG_OUT (LogInViewModel after a lost connection) shares LOGIN's code: a log-out, answered like LOGOUT.
            if (reqObj.m_nSubCommand == SUB_REQ_TYPE.LOG_OUT)
                return NO_REPLY;
            LogInInfo info = Data(reqObj).OfType<LogInInfo>().FirstOrDefault() ?? new LogInInfo();
            User user = m_Store.FindUser(info.m_strID);
            UserGroup group = user == null ? null : m_Store.Config(user.ParentUuid) as UserGroup;
            RES_CODE resCode = user == null ? RES_CODE.NO_WRONGID : user.m_strPassword != info.m_strPassword ? RES_CODE.NO_NOTMATCH_PW
                : group == null || (group.m_nPermission & (USER_CAP.PERM_SETUP | USER_CAP.PERM_CONFIG_ACCESS_SYSTEM | USER_CAP.PERM_CONFIG_ACCESS_LAYOUT)) == 0
                ? (RES_CODE)613 : RES_CODE.SUCCESS;
            info.m_nLogInFailCnt = m_Store.LoginFailed(info.m_strID, resCode == RES_CODE.NO_NOTMATCH_PW, out info.m_nLockTime);
            // a locked ID is answered 704 (LogInViewModel shows the fail count and the time left), the right password included
            resCode = info.m_nLockTime > 0 ? (RES_CODE)704 : resCode;
            if (resCode != RES_CODE.SUCCESS)
            {
                lstRes.Add(info);
                return resCode;
            }

            // The client library remembers the log-in for the next start (LogInViewModel prefills the ID from it).
            new XMLManager(CommUtil.GetDBFilePathRegValue()).SaveLogInInfo(info);
            m_LogInGroup = group.Uuid;
            EventObj evtObj = new EventObj(EVENT_TYPE.LOGIN, SUB_EVENT_TYPE.NONE);
            evtObj.m_lstData.Add(ServerStore.Copy(user));
            evtObj.m_lstData.Add(ServerStore.Copy(group));
            EventEx(evtObj, MAN_TYPE.UI);
            return NO_REPLY;
        }

        private RES_CODE ChangePassword(RequestObj reqObj, List<BaseObj> lstRes)
        {
            PasswordChangeInfo info = Data(reqObj).OfType<PasswordChangeInfo>().FirstOrDefault();
            User user = info == null ? null : m_Store.FindUser(info.m_strUserID);
            if (user == null)
                return RES_CODE.NO_WRONGID;
            if (user.m_strPassword != info.m_strOldPassword)
                return RES_CODE.NO_NOTMATCH_PW;
            if (!CommUtil.CheckPasswordValidation(info.m_strNewPassword))
                return RES_CODE.ERR_PASSWORD_MISMATCH;

            user.m_strPassword = info.m_strNewPassword;
            m_Store.Put(user);
            return RES_CODE.SUCCESS;
        }
        #endregion

        #region -- Lists --
        // The sub-codes of GET_UNIT_LIST that ask for every configuration of one type.
        private static readonly Dictionary<uint, Type> m_lstListType = new Dictionary<uint, Type>
        {
            { (uint)SUB_REQ_TYPE.EVENT_EMAIL, typeof(Email) }, { (uint)SUB_REQ_TYPE.SCHEDULE, typeof(ScheduleInfo) },
            { (uint)FederationReqType.FEDERATION_SITE, typeof(FederationSiteInfo) },
            { (uint)FederationReqType.FEDERATION_REQUEST, typeof(FederationSiteRequestInfo) },
            { (uint)FederationReqType.GET_FEDERATION_ACTION, typeof(FederationSiteInfo) }
        };

        private RES_CODE GetList(RequestObj reqObj, List<BaseObj> lstRes)
        {
            uint nSub = (uint)reqObj.m_nSubCommand;
            if (nSub == (uint)FederationReqType.GET_FEDERATION_ACTION)
            {
                foreach (FederationSiteInfo site in Data(reqObj).Select(m_Store.Find).OfType<FederationSiteInfo>())
                {
                    site.syncObj.lastSync = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    m_Store.Put(site);
                }
            }

            // The other management servers of the network ask to federate with this one once, by the time their requests are read.
            if (nSub == (uint)FederationReqType.FEDERATION_REQUEST && !m_Store.RemoteSitesAsked)
            {
                m_Store.RemoteSitesAsked = true;
                foreach (NetDevice remote in m_Store.Network.Where(d => d.Kind == "MANAGEMENT_SERVER"))
                {
                    m_Store.Put(new FederationSiteRequestInfo
                    {
                        Uuid = Guid.NewGuid(), Name = remote.Model, m_fedStatus = FederationStatus.Pending, m_ip = remote.Address, m_requestorid = remote.ID,
                        m_createdtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                    });
                }
            }
            if (reqObj.m_nSubCommand == SUB_REQ_TYPE.DOWNLOAD || nSub == (uint)EventActionType.UPDATE_UNIT_LIST)
                lstRes.AddRange(m_Store.All().Select(ServerStore.Copy));
            else if (m_lstListType.TryGetValue(nSub, out Type type))
                lstRes.AddRange(m_Store.All().Where(type.IsInstanceOfType).Select(ServerStore.Copy));
            else if (nSub == (uint)FederationReqType.GET_FEDERATION_EVENT)
                lstRes.AddRange(m_Store.FederationEvents.Select(ServerStore.Copy));
            else if (nSub == (uint)EventActionType.UPDATE_GIS_SERVER_INFO)
            {
                GISServerInfo gis = Data(reqObj).OfType<GISServerInfo>().FirstOrDefault() ?? new GISServerInfo();
                lstRes.Add(ServerStore.Copy(m_Store.FindGis(gis.m_nGisType)) ?? gis);
            }
            else if (nSub == (uint)EventActionType.BRODCASTCONTINUESRECORDING_STATUS && Data(reqObj).FirstOrDefault() is EventActionTable table)
                lstRes.Add(ServerStore.Copy(m_Store.Config(table.Uuid) as EventActionTable) ?? table);
            else if (reqObj.m_nSubCommand == SUB_REQ_TYPE.PRESET_GROUP && Data(reqObj).FirstOrDefault() is PresetGroupCtrl group)
                lstRes.Add(ServerStore.Copy(m_Store.PresetGroup(group.m_CamUuid)));
            else
                return NOT_SERVED;
            return RES_CODE.SUCCESS;
        }

        private RES_CODE GetUnits(RequestObj reqObj, List<BaseObj> lstRes)
        {
            lstRes.AddRange(Data(reqObj).Select(o => m_Store.Unit(o.Uuid)).Where(u => u != null).Select(ServerStore.Copy));
            return lstRes.Count == 0 ? RES_CODE.DB_ERR_NOT_EXIST_ITEM : RES_CODE.SUCCESS;
        }
        #endregion

        #region -- Insert / Update / Delete --
        private RES_CODE Insert(RequestObj reqObj, List<BaseObj> lstRes)
        {
            // An SmAssignInfo beside a media gateway or transaction server names this server as the one it reports to.
            List<BaseObj> lstData = Data(reqObj).Where(o => !(o is SmAssignInfo)).ToList();
            if (lstData.Count == 0 || lstData.Any(o => !(o is BaseUnit || o is BaseConfig)))
                return NOT_SERVED;

            NetDevice[] lstDevice = new NetDevice[lstData.Count];
            for (int i = 0; i < lstData.Count; i++)
            {
                RES_CODE resCode = CheckInsert(lstData[i], out lstDevice[i]);
                if (resCode != RES_CODE.SUCCESS)
                {
                    lstRes.AddRange(Data(reqObj));
                    return resCode;
                }
            }
            for (int i = 0; i < lstData.Count; i++)
            {
                BaseObj obj = lstData[i];
                if (obj.Uuid == Guid.Empty)
                    obj.Uuid = Guid.NewGuid();
                if (obj is BaseUnit unit && unit.ParentUuid == Guid.Empty && unit is Site)
                    unit.ParentUuid = DEF_VALUE.DEFAULT_SITE_UID;
                // Devices registered here, and federated sites, belong to this system.
                if (obj is BaseComponent component && component.SystemUuid == Guid.Empty)
                    component.SystemUuid = DEF_VALUE.LOCAL_SYSTEM_GUID;
                if (obj is FederationSiteInfo && obj.ParentUuid == Guid.Empty)
                    obj.ParentUuid = DEF_VALUE.LOCAL_SYSTEM_GUID;
                if (obj is Layout layout && layout.m_nOwnerShip == Guid.Empty)
                    layout.m_nOwnerShip = m_LogInGroup;
                List<BaseObj> lstNew = Connect(obj, lstDevice[i]).Select(ServerStore.Copy).ToList();
                // A recorder's channels follow its reply; an external recorder is announced as a recorder.
                bool bExternal = obj is Recorder external && external.Extension;
                EventObj evtObj = new EventObj(EVENT_TYPE.ADD_IP_DEVICE, bExternal ? SUB_EVENT_TYPE.RECORDER : SUB_EVENT_TYPE.NONE);
                evtObj.m_lstData.AddRange(bExternal ? lstNew.Take(1).Select(ServerStore.Copy) : lstNew.Where(o => obj is Recorder && o is BaseChannel));
                lstRes.AddRange(lstNew.Except(evtObj.m_lstData));
                if (evtObj.m_lstData.Count > 0)
                    m_lstAfterReply.Add(evtObj);
                // A recording server that got registered, or got a camera, reports its state; the console then reads its objects.
                if ((obj is Camera ? m_Store.Unit(obj.ParentUuid) : obj) is Recorder server && m_Store.MsObj(server.Uuid) != null)
                {
                    EventObj status = new EventObj(EVENT_TYPE.CONNECT_STATUS, SUB_EVENT_TYPE.CONNECT_STATUS);
                    status.m_lstData.Add(ServerStore.Copy(server));
                    m_lstAfterReply.Add(status);
                }
            }
            return RES_CODE.SUCCESS;
        }

        // device: the network device a recorder or recording-server camera connects to.
        private RES_CODE CheckInsert(BaseObj obj, out NetDevice device)
        {
            device = null;
            if (obj.Uuid != Guid.Empty && m_Store.Find(obj) != null)
                return RES_CODE.ERR_DB_ADD_CONFLICT;
            if (obj is User user && (string.IsNullOrEmpty(user.Name) || m_Store.FindUser(user.Name) != null))
                return RES_CODE.ERR_DUPLICATE_LOGIN;
            if (obj is User && !(m_Store.Config(obj.ParentUuid) is UserGroup))
                return RES_CODE.DB_ERR_NOT_EXIST_ITEM;
            if (obj is FederationSiteInfo site)
            {
                if (m_Store.Configs<FederationSiteInfo>().Any(s => s.m_strServerIP == site.m_strServerIP))
                    return RES_CODE.FEDERATION_DUPLICATE_SITE;
                NetDevice remote = m_Store.Network.FirstOrDefault(d => d.Kind == "MANAGEMENT_SERVER" && d.Address == site.m_strServerIP);
                return remote == null ? RES_CODE.FEDERATION_SITE_NOT_AVAILABLE
                    : remote.ID != site.m_strUsername || !remote.PasswordMatches(site.m_strPassword) ? RES_CODE.FEDERATION_FAILED_TO_ADD_SITE : RES_CODE.SUCCESS;
            }
            NetworkInfo net = DeviceNet(obj);
            if (net == null)
                return RES_CODE.SUCCESS;

            string strAddress = Address(net);
            bool bRecordingServer = obj is Recorder r && r.RecorderType == RECORDER_TYPE.MEDIA_SEVER;
            NetDevice found = m_Store.Network.FirstOrDefault(d => d.Address == strAddress && d.IsRecordingServer == bRecordingServer);
            if (found == null || found.Kind == "MANAGEMENT_SERVER" || found.ID == null)
                return RES_CODE.ERR_CONNECT_NO_DEVICE;
            // The registration forms send a recording server without an ID.
            if (found.ID != net.m_strID && !(found.IsRecordingServer && net.m_strID == ""))
                return RES_CODE.ERR_LOGIN_ID_INCORRECT;
            if (!found.PasswordMatches(net.m_strPassword))
                return RES_CODE.ERR_LOGIN_PW_INCORRECT;
            if (m_Store.All().Any(o => DeviceNet(o) is NetworkInfo other && Address(other) == strAddress))
                return RES_CODE.ERR_CONFIGURATION_IS_MISSING_TYPE1;
            device = found;
            return RES_CODE.SUCCESS;
        }

        // Stores a new object; the device CheckInsert found for it is connected and gets its channels.
        private List<BaseObj> Connect(BaseObj obj, NetDevice device)
        {
            List<BaseObj> lstNew = new List<BaseObj> { obj };
            if (obj is FederationSiteInfo site)
            {
                site.m_fedStatus = FederationStatus.Approved;
                site.syncObj.siteGUID = site.Uuid;
            }
            if (device == null)
            {
                if (obj is MediaGateway || obj is TransactionServer)
                    ((BaseUnit)obj).Status = m_Store.Network.Any(d => d.Address == Address(((BaseComponent)obj).NetInfo)) ? ENTITY_STATUS.CONNECTED : ENTITY_STATUS.DISCONNECTED;
                m_Store.Put(obj);
                return lstNew;
            }

            NetworkInfo net = DeviceNet(obj);
            BaseUnit unit = (BaseUnit)obj;
            unit.Status = ENTITY_STATUS.CONNECTED;
            unit.Name = string.IsNullOrEmpty(unit.Name) ? device.Model : unit.Name;
            net.m_strModelName = device.Model;
            net.m_strVendorName = device.Vendor;
            net.m_strMacAddress = device.Mac;
            net.SetAddress(ADDRESS_TYPE.IP, device.Address, device.Port);
            net.SetPort(ADDRESS_TYPE.HTTP, device.HttpPort);
            if (obj is Camera cam)
            {
                m_Store.AddEntities(cam);
                m_Store.Put(cam);
                m_Store.PutMsCamera(cam);
                lstNew.AddRange(cam.m_lstEntity.Values);
                return lstNew;
            }

            m_Store.Put(unit);
            if (device.IsRecordingServer)
            {
                m_Store.AddMsObj(unit.Uuid);
                return lstNew;
            }
            for (int i = 0; i < device.Cameras; i++)
            {
                Camera child = m_Store.NewCamera(unit.Uuid, device, i);
                m_Store.Put(child);
                lstNew.Add(child);
                lstNew.AddRange(child.m_lstEntity.Values);
            }
            for (int i = 0; i < device.Sensors + device.Relays; i++)
            {
                BaseChannel child = i < device.Sensors ? new Sensor(Guid.NewGuid(), unit.Uuid) { Name = string.Format("Alarm In {0:D2}", i + 1) }
                    : (BaseChannel)new Relay(Guid.NewGuid(), unit.Uuid) { Name = string.Format("Alarm Out {0:D2}", i - device.Sensors + 1) };
                child.Status = ENTITY_STATUS.CONNECTED;
                child.Order = i;
                m_Store.Put(child);
                lstNew.Add(child);
            }
            return lstNew;
        }

        private RES_CODE Update(RequestObj reqObj, List<BaseObj> lstRes)
        {
            if (Data(reqObj).FirstOrDefault() is DeviceIpScan install)
                return InstallIp(install);
            // A record schedule set without a Uuid is a new one (RecordingScheduleListViewModel adds with REQ_SET): it is inserted, and answered as an insert.
            if (reqObj.m_nCommand == REQ_TYPE.UPDATE_UNIT && Data(reqObj).Count > 0 && Data(reqObj).All(o => o is RecordSchedule && o.Uuid == Guid.Empty))
            {
                reqObj.m_nCommand = REQ_TYPE.INSERT_UNIT;
                return Insert(reqObj, lstRes);
            }

            List<BaseObj> lstData = Data(reqObj).Select(ServerStore.Copy).ToList();
            if (lstData.Count == 0)
                return NOT_SERVED;

            RES_CODE resCode = RES_CODE.SUCCESS;
            foreach (BaseObj obj in lstData)
            {
                BaseObj stored = m_Store.Find(obj);
                if (obj is SiteTableInfo siteInfo)
                    AssignSite(siteInfo);
                else if (obj is LayoutTableInfo layoutInfo)
                    AssignLayout(layoutInfo);
                else if (obj is PresetGroupCtrl group)
                {
                    m_Store.PresetGroup(group.m_CamUuid).m_lstPresetIdx = group.m_lstPresetIdx;
                    m_Store.PresetGroup(group.m_CamUuid).m_nPresetDuration = group.m_nPresetDuration;
                }
                else if (obj is VideoSetInfo setInfo)
                    resCode = SetVideo(setInfo);
                else if (obj is GISServerInfo gis && stored == null)
                {
                    GISServerInfo old = m_Store.FindGis(gis.m_nGisType);
                    gis.Uuid = old == null ? Guid.NewGuid() : old.Uuid;
                    m_Store.Put(gis);
                }
                // a request already approved can't be approved again
                else if (obj is FederationSiteRequestInfo request && request.m_fedStatus == FederationStatus.Approved
                    && (stored as FederationSiteRequestInfo)?.m_fedStatus == FederationStatus.Approved)
                    resCode = RES_CODE.FEDERATION_DUPLICATE_SITE;
                else if (stored == null || stored.GetType() != obj.GetType())
                {
                    if (!(obj is BaseUnit || obj is BaseConfig))
                        return NOT_SERVED;
                    resCode = RES_CODE.DB_ERR_NOT_EXIST_ITEM;
                }
                else
                {
                    if (obj is BaseUnit unit)
                    {
                        unit.Status = ((BaseUnit)stored).Status;
                        if (unit is BaseChannel channel)
                            channel.m_lstEntity = ((BaseChannel)stored).m_lstEntity;
                    }
                    if (obj is User user && user.m_strPassword == null)
                        user.m_strPassword = ((User)stored).m_strPassword;
                    m_Store.Put(obj);
                    if (obj is Camera camera)
                        m_Store.PutMsCamera(camera);
                }
                lstRes.Add(ServerStore.Copy(m_Store.Find(obj) ?? obj));
            }
            return resCode;
        }

        // A channel assigned without a site to a user group keeps the sites it has in the default site table.
        private void AssignSite(SiteTableInfo info)
        {
            Guid parent = info.ParentNodeGuid == Guid.Empty ? DEF_VALUE.DEFAULT_SITE_UID : info.ParentNodeGuid;
            Guid uuid = info.Uuid == Guid.Empty ? DEF_VALUE.DEFAULT_SITE_UID : info.Uuid;
            SiteTable defaults = uuid == DEF_VALUE.DEFAULT_SITE_UID || info.ParentNodeGuid != Guid.Empty ? null : DataCenter.GetInstance().GetSiteTable(DEF_VALUE.DEFAULT_SITE_UID);
            m_Store.EditSiteTable(uuid, table =>
            {
                if (table.GetNode(parent) == null)
                    table.AddNode(parent, Guid.Empty, CHANNEL_TYPE.SITE);
                foreach (SiteTableInfo.ChannelAssignInfo node in info.ChannelNodeList)
                {
                    if (info.Operation == SiteTableInfo.OPERATION.DELETE || info.Operation == SiteTableInfo.OPERATION.CANCEL_ASSIGN)
                    {
                        table.RemoveNode(node.ChannelNodeGuid);
                        continue;
                    }
                    SiteTable.ChannelNode placed = defaults?.GetNode(node.ChannelNodeGuid);
                    List<SiteTable.ChannelNode> lstSite = new List<SiteTable.ChannelNode>();
                    for (SiteTable.ChannelNode site = placed == null ? null : defaults.GetNode(placed.m_LParentUuid); site != null && table.GetNode(site.m_Uuid) == null; site = defaults.GetNode(site.m_LParentUuid))
                        lstSite.Insert(0, site);
                    lstSite.ForEach(site => table.AddNode(site.m_Uuid, site.m_LParentUuid, CHANNEL_TYPE.SITE));
                    table.AddNode(node.ChannelNodeGuid, placed == null ? parent : placed.m_LParentUuid, node.ChannelType);
                }
            });
        }

        private void AssignLayout(LayoutTableInfo info)
        {
            m_Store.EditLayoutTable(info.Uuid, table =>
            {
                foreach (LayoutTableInfo.LayoutAssignInfo node in info.LayoutAssignList)
                {
                    table.List.RemoveAll(n => n.m_Uuid == node.NodeGuid && n.m_parentUuid == node.ParentNodeGuid);
                    if (info.Operation == LayoutTableInfo.OPERATION.ASSIGN)
                        table.List.Add(new LayoutTable.LayoutNode { m_Uuid = node.NodeGuid, m_parentUuid = node.ParentNodeGuid });
                }
            });
        }

        private RES_CODE Delete(RequestObj reqObj, List<BaseObj> lstRes)
        {
            List<BaseObj> lstData = Data(reqObj).Where(o => o is BaseUnit || o is BaseConfig).ToList();
            if (lstData.Count == 0)
                return Data(reqObj).Count == 0 ? NOT_SERVED : RES_CODE.DB_ERR_NOT_EXIST_ITEM;

            RES_CODE resCode = RES_CODE.SUCCESS;
            foreach (BaseObj obj in lstData)
            {
                BaseObj stored = m_Store.Find(obj);
                if (stored == null)
                    resCode = RES_CODE.DB_ERR_NOT_EXIST_ITEM;
                else if (stored.Uuid == DEF_VALUE.DEFAULT_SITE_UID || stored.Uuid == DEF_VALUE.DEFAULT_MGMT_UID || stored.Uuid == DEF_VALUE.DEFAULT_USER_GROUP_UID
                    || stored.Uuid == ServerStore.ALWAYS_SCHEDULE_UID || stored.Uuid == ServerStore.ADMIN_USER_UID || stored is SystemInfo)
                    resCode = RES_CODE.ERR_NOT_PERMITTED;
                else
                {
                    lstRes.Add(ServerStore.Copy(stored));
                    Cascade(stored, lstRes);
                }
            }
            return resCode;
        }

        // Removes the object with what hangs on it: sub-units, a group's users, a panorama layout's children; record
        // schedules pointing at a deleted schedule fall back to the ALWAYS schedule. Removed configs the Repository
        // wouldn't remove itself are added to the reply.
        private void Cascade(BaseObj obj, List<BaseObj> lstRes)
        {
            List<BaseConfig> lstChild = new List<BaseConfig>();
            if (obj is BaseUnit)
            {
                foreach (BaseUnit child in m_Store.Children(obj.Uuid))
                    Cascade(child, lstRes);
            }
            else if (obj is UserGroup)
                lstChild.AddRange(m_Store.Configs<User>().Where(u => u.ParentUuid == obj.Uuid));
            else if (obj is Layout)
                lstChild.AddRange(m_Store.Configs<Layout>().Where(l => l.ParentUuid == obj.Uuid));
            else if (obj is ScheduleInfo)
            {
                foreach (RecordSchedule schedule in m_Store.Configs<RecordSchedule>().Where(s => s.m_nRecordScheduleGuidArray.Contains(obj.Uuid)))
                {
                    for (int i = 0; i < schedule.m_nRecordScheduleGuidArray.Length; i++)
                        schedule.m_nRecordScheduleGuidArray[i] = schedule.m_nRecordScheduleGuidArray[i] == obj.Uuid ? ServerStore.ALWAYS_SCHEDULE_UID : schedule.m_nRecordScheduleGuidArray[i];
                    m_Store.Put(schedule);
                }
            }
            foreach (BaseConfig child in lstChild)
            {
                lstRes.Add(ServerStore.Copy(child));
                Cascade(child, lstRes);
            }
            m_Store.Remove(obj);
        }
        #endregion

        #region -- Events, e-mail, panorama --
        private RES_CODE EventTable(RequestObj reqObj, List<BaseObj> lstRes)
        {
            EventTable request = Data(reqObj).OfType<EventTable>().FirstOrDefault();
            if (request == null)
                return NOT_SERVED;

            DataCenter dataCenter = DataCenter.GetInstance();
            EventTable table = new EventTable();
            List<EventInfo> lstEvent = request.GetList();
            // An update carries the whole table (EventRegistrationViewModel); an insert adds to it, a delete takes from it.
            foreach (EventInfo info in dataCenter.EvtTable.GetList())
            {
                if (reqObj.m_nCommand == REQ_TYPE.INSERT_EVENT_TABLE
                    || reqObj.m_nCommand == REQ_TYPE.DELETE_EVENT_TABLE && !lstEvent.Exists(e => e.m_nLogType == info.m_nLogType && e.m_strExtKey == info.m_strExtKey))
                    table.Add(info);
            }
            if (reqObj.m_nCommand != REQ_TYPE.DELETE_EVENT_TABLE)
                lstEvent.ForEach(table.Add);
            dataCenter.EvtTable = table;
            lstRes.Add(ServerStore.Copy(table));
            return RES_CODE.SUCCESS;
        }

        private RES_CODE TestEmail(RequestObj reqObj, List<BaseObj> lstRes)
        {
            Email email = Data(reqObj).OfType<Email>().FirstOrDefault();
            if (email == null)
                return NOT_SERVED;

            lstRes.Add(email);
            try
            {
                using (System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient(email.m_strSenderServer, email.m_nSMTPPort) { EnableSsl = email.m_bUseSSL, Timeout = 5000 })
                {
                    if (email.m_nUseAuthentication != 0)
                        client.Credentials = new System.Net.NetworkCredential(email.m_strSenderID, email.m_strSenderPwd);
                    System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage(email.m_strSenderAddr, string.Join(",", email.m_lstReceiver.Select(r => r.m_strAddress)), email.m_strSubject ?? "Test", "Test mail");
                    client.Send(message);
                }
                return RES_CODE.SUCCESS;
            }
            catch (Exception)
            {
                return RES_CODE.NOT_SEND_EMAIL;
            }
        }

        private RES_CODE Panorama(RequestObj reqObj, List<BaseObj> lstRes)
        {
            PanoramaAssignInfo request = Data(reqObj).OfType<PanoramaAssignInfo>().FirstOrDefault();
            if (request == null)
                return reqObj.m_nCommand == REQ_TYPE.GET_PANORAMA_ASSIGN_INFO ? RES_CODE.DB_ERR_NOT_EXIST_ITEM : NOT_SERVED;

            PanoramaAssignInfo info = m_Store.Panorama(request.Uuid);
            if (reqObj.m_nCommand == REQ_TYPE.ASSIGN_PANORAMA || reqObj.m_nCommand == REQ_TYPE.UPDATE_PANORAMA)
                info.m_lstPanoramaAssignCamInfo.Clear();
            if (reqObj.m_nCommand != REQ_TYPE.GET_PANORAMA_ASSIGN_INFO)
            {
                info.m_lstPanoramaAssignCamInfo.RemoveAll(c => request.m_lstPanoramaAssignCamInfo.Exists(r => r.m_BoxCamUuid == c.m_BoxCamUuid));
                if (reqObj.m_nCommand != REQ_TYPE.DELETE_PANORAMA)
                    info.m_lstPanoramaAssignCamInfo.AddRange(request.m_lstPanoramaAssignCamInfo);
            }
            lstRes.Add(ServerStore.Copy(info));
            return RES_CODE.SUCCESS;
        }
        #endregion

        #region -- Camera control --
        // The presets of a camera with PTZ (a fixed one refuses): listing, saving and deleting answer its list (ACTION_PRESET_LIST;
        // an ER-PTZ camera sends and gets the whole list, also when moved to a position). A preset saved alone keeps where the
        // camera points; moving to a preset or the home position points it there; setting the home position keeps where it
        // points; adding an ER-PTZ position answers where it points.
        private RES_CODE Preset(RequestObj reqObj, List<BaseObj> lstRes)
        {
            PtzCtrl ctrl = Data(reqObj).OfType<PtzCtrl>().FirstOrDefault();
            if (ctrl == null)
                return NOT_SERVED;

            lstRes.Add(ctrl);
            if (!(m_Store.Unit(ctrl.Uuid) is Camera camera))
                return RES_CODE.DB_ERR_NOT_EXIST_ITEM;
            if ((camera.Capability & ENTITY_CAPABILITY.CAP_PTZ) == 0)
                return RES_CODE.ERR_NOT_PERMITTED;

            List<PtzCtrl.ListItem> lstPreset = m_Store.Presets(ctrl.Uuid);
            CameraImage image = m_Store.Image(ctrl.Uuid);
            bool bWhole = reqObj.m_nSubCommand == SUB_REQ_TYPE.ERPTZ_PRESET_POSITIONS;
            switch (ctrl.m_nAction)
            {
                case CoreController.PTZ_ACTION.ACTION_SEND:
                case CoreController.PTZ_ACTION.ACTION_PRESET_LIST:
                    break;
                case CoreController.PTZ_ACTION.ACTION_PRESET_SET:
                case CoreController.PTZ_ACTION.ACTION_PRESET_DELETE:
                    if (!bWhole && ctrl.m_lstItem.Any(i => lstPreset.Exists(p => p.m_strName == i.m_strName && p.m_nIndex != i.m_nIndex))
                        && ctrl.m_nAction == CoreController.PTZ_ACTION.ACTION_PRESET_SET)
                        return RES_CODE.PTZ_PRESETNAME_EXISTED;
                    lstPreset.RemoveAll(p => bWhole || ctrl.m_lstItem.Exists(i => i.m_nIndex == p.m_nIndex));
                    if (bWhole || ctrl.m_nAction == CoreController.PTZ_ACTION.ACTION_PRESET_SET)
                        lstPreset.AddRange(bWhole ? ctrl.m_lstItem : ctrl.m_lstItem.Select(i => new PtzCtrl.ListItem { m_nIndex = i.m_nIndex, m_strName = i.m_strName,
                            m_fPan = image.Position.m_fPan, m_fTilt = image.Position.m_fTilt, m_fZoom = image.Position.m_fZoom }));
                    break;
                case CoreController.PTZ_ACTION.ACTION_POINT:
                    PtzCtrl.ListItem preset = lstPreset.Find(p => ctrl.m_lstItem.Exists(i => i.m_nIndex == p.m_nIndex));
                    if (preset == null)
                        return RES_CODE.DB_ERR_NOT_EXIST_ITEM;
                    image.Position = ServerStore.Copy(preset);
                    return RES_CODE.SUCCESS;
                case CoreController.PTZ_ACTION.ACTION_HOME_POSITION:
                    image.Position = ServerStore.Copy(image.Home);
                    return RES_CODE.SUCCESS;
                case CoreController.PTZ_ACTION.ACTION_HOME_POSITION_SET:
                    image.Home = ServerStore.Copy(image.Position);
                    return RES_CODE.SUCCESS;
                case CoreController.PTZ_ACTION.ACTION_ERPTZ_GOTO:
                    image.Position = new PtzCtrl.ListItem { m_fPan = ctrl.m_fPan, m_fTilt = ctrl.m_fTilt, m_fZoom = ctrl.m_fZoom };
                    break;
                case CoreController.PTZ_ACTION.ACTION_ERPTZ_ADD_POSITION:
                    ctrl.m_fPan = image.Position.m_fPan;
                    ctrl.m_fTilt = image.Position.m_fTilt;
                    ctrl.m_fZoom = image.Position.m_fZoom;
                    return RES_CODE.SUCCESS;
                default:
                    return RES_CODE.SUCCESS;
            }
            ctrl.m_nAction = CoreController.PTZ_ACTION.ACTION_PRESET_LIST;
            ctrl.m_lstItem = lstPreset.OrderBy(p => p.m_nIndex).Select(ServerStore.Copy).ToList();
            return RES_CODE.SUCCESS;
        }

        // A connected camera's picture. It offers every back-light and day/night mode and P-Iris, and focus and zoom if it has
        // PTZ (a fixed one refuses to move them); a setting changes the part it carries; focus and zoom (where the camera points)
        // move by the step given, within 0..1000; masks are taken.
        private RES_CODE Image(RequestObj reqObj, List<BaseObj> lstRes)
        {
            BaseObj request = Data(reqObj).FirstOrDefault();
            if (request == null)
                return NOT_SERVED;

            BaseUnit camera = m_Store.Unit(request.Uuid) as Camera;
            if (camera == null || camera.Status != ENTITY_STATUS.CONNECTED)
            {
                lstRes.Add(request);
                return camera == null ? RES_CODE.DB_ERR_NOT_EXIST_ITEM : RES_CODE.RES_ERR_NOT_CONNECTED_FROM_DEVICE;
            }

            CameraImage image = m_Store.Image(camera.Uuid);
            ImageCamera settings = image.Settings;
            bool bPtz = (camera.Capability & ENTITY_CAPABILITY.CAP_PTZ) != 0;
            switch (request)
            {
                case ImageCameraOptions options:
                    options.m_nCompensationModeRange = Enum.GetValues(typeof(IMAGE_CAMERA_COMPENSATION_MODE)).Cast<IMAGE_CAMERA_COMPENSATION_MODE>()
                        .Where(m => m >= IMAGE_CAMERA_COMPENSATION_MODE.IMAGE_CAMERA_COMPENSATION_MODE_OFF).Aggregate((a, b) => a | b);
                    options.m_nDayNightModeRange = Enum.GetValues(typeof(IMAGE_CAMERA_DAYNIGHT_MODE)).Cast<IMAGE_CAMERA_DAYNIGHT_MODE>()
                        .Where(m => m >= IMAGE_CAMERA_DAYNIGHT_MODE.IMAGE_CAMERA_DAYNIGHT_MODE_COLOR).Aggregate((a, b) => a | b);
                    options.m_nCompensationModeAction = IMAGE_CAMERA_COMPENSATION_MODE_ACTION.IMAGE_CAMERA_COMPENSATION_MODE_ACTION_SET;
                    options.m_nDayNightModeAction = IMAGE_CAMERA_DAYNIGHT_MODE_ACTION.IMAGE_CAMERA_DAYNIGHT_MODE_ACTION_SET;
                    options.m_nPIRISPositionAction = IMAGE_CAMERA_EXPOSURE_PARAM_ACTION.IMAGE_CAMERA_EXPOSURE_PARAM_ACTION_SET;
                    break;
                case ImageFocusOptions focusOptions:
                    focusOptions.m_nFocusAction = focusOptions.m_nZoomAction = bPtz ? IMAGE_FOCUS_ACTION.IMAGE_FOCUS_ACTION_SET : 0;
                    break;
                case ImageFocusControl _ when !bPtz:
                    lstRes.Add(request);
                    return RES_CODE.ERR_NOT_PERMITTED;
                case ImageFocusControl move:
                    if (move.m_nParameter == IMAGE_FOCUS_PARAM.IMAGE_FOCUS_FOCUS)
                        move.m_nFocus = image.Focus = Math.Max(0, Math.Min(1000, image.Focus + move.m_nFocus));
                    else
                        move.m_nZoom = (int)(image.Position.m_fZoom = Math.Max(0, Math.Min(1000, image.Position.m_fZoom + move.m_nZoom)));
                    break;
                case CameraMask _:
                    break;
                case ImageCamera set when reqObj.m_nCommand == REQ_TYPE.SET_IMAGE_SETTINGS:
                    ImageCameraBacklight backlight = set.m_ImageCameraBacklight;
                    if (backlight?.m_nCompensationMode >= IMAGE_CAMERA_COMPENSATION_MODE.IMAGE_CAMERA_COMPENSATION_MODE_OFF
                        || set.m_ImageCameraDayNight?.m_nDayNightMode >= IMAGE_CAMERA_DAYNIGHT_MODE.IMAGE_CAMERA_DAYNIGHT_MODE_COLOR)
                        return RES_CODE.ERR_INVALID_RANGE;
                    if (backlight?.m_nParameter == IMAGE_CAMERA_BACKLIGHT_PARAM.IMAGE_CAMERA_BACKLIGHT_PARAM_MODE)
                        settings.m_ImageCameraBacklight.m_nCompensationMode = backlight.m_nCompensationMode;
                    else if (backlight != null)
                        settings.m_ImageCameraBacklight.m_nWDRLevel = backlight.m_nWDRLevel;
                    if (set.m_ImageCameraDayNight != null)
                        settings.m_ImageCameraDayNight.m_nDayNightMode = set.m_ImageCameraDayNight.m_nDayNightMode;
                    if (set.m_ImageCameraExposure != null)
                        settings.m_ImageCameraExposure.m_nPIRISPosition = set.m_ImageCameraExposure.m_nPIRISPosition;
                    break;
                case ImageCamera _:
                    request = ServerStore.Copy(settings);
                    break;
                default:
                    return NOT_SERVED;
            }
            lstRes.Add(request);
            return RES_CODE.SUCCESS;
        }

        // The stream profiles of the cameras under the units asked for (the recorders of a media gateway).
        private RES_CODE VideoProfile(RequestObj reqObj, List<BaseObj> lstRes)
        {
            VideoProfile request = Data(reqObj).OfType<VideoProfile>().FirstOrDefault();
            if (request == null)
                return NOT_SERVED;

            VideoProfile profile = new VideoProfile { Uuid = request.Uuid, m_lstUuid = request.m_lstUuid };
            foreach (Camera camera in m_Store.All().OfType<Camera>().Where(c => request.m_lstUuid.Contains(c.ParentUuid) || request.m_lstUuid.Contains(m_Store.Unit(c.ParentUuid)?.ParentUuid ?? Guid.Empty)))
                profile.m_lstProfile.AddRange(m_Store.VideoProfiles(camera).Select(ServerStore.Copy));
            lstRes.Add(profile);
            return RES_CODE.SUCCESS;
        }

        // Applies a changed profile to the camera, which then reports the profile (VIDEO_PROFILE event).
        private RES_CODE SetVideo(VideoSetInfo info)
        {
            VideoProfileInfo profile = m_Store.Unit(info.Uuid) is Camera camera ? m_Store.VideoProfiles(camera).Find(p => p.m_nProfile == info.m_nProfile) : null;
            if (profile == null)
                return RES_CODE.DB_ERR_NOT_EXIST_ITEM;

            CodecInfo codec = profile.m_VideoGetInfo.m_lstCodecInfo[0];
            int nResolution = codec.m_lstResolutionInfo.FindIndex(r => r.m_nWidth == info.m_Resolution.m_nWidth && r.m_nHeight == info.m_Resolution.m_nHeight);
            if (nResolution < 0 || (info.m_FrameRate > 0 && !codec.m_lstFrameRateInfo.Contains(info.m_FrameRate)))
                return RES_CODE.ERR_INVALID_RANGE;

            codec.m_nResolutionValue = nResolution + 1;
            codec.m_CodecType = info.m_CodecType;
            codec.m_nQualityValue = info.m_Quality;
            codec.m_BitrateControlValue = info.m_BitrateControl;
            codec.m_nBitrateValue = info.m_Bitrate;
            codec.m_nGOPSizeValue = info.m_GOPSize;
            EventObj evtObj = new EventObj(EVENT_TYPE.VIDEO_PROFILE, SUB_EVENT_TYPE.NONE);
            evtObj.m_lstData.Add(new VideoProfile { Uuid = info.Uuid, m_lstUuid = { info.Uuid }, m_lstProfile = { ServerStore.Copy(profile) } });
            EventEx(evtObj, MAN_TYPE.UI);
            return RES_CODE.SUCCESS;
        }
        #endregion

        #region -- Devices and recording servers --
        // The device ID of the catalogue's (xns-vendor.reg) "Quavilor SUNAPI", which the scan form sends to find SUNAPI devices only.
        private const uint SUNAPI_DEVICE_ID = 1;

        // The devices of the stand-in network of the kind scanned for (media gateways, transaction servers, or recorders,
        // cameras and recording servers) answer a scan one DEVICE_IP event each.
        private RES_CODE Scan(RequestObj reqObj, List<BaseObj> lstRes)
        {
            DeviceIpScan request = Data(reqObj).OfType<DeviceIpScan>().FirstOrDefault() ?? new DeviceIpScan();
            Func<NetDevice, CHANNEL_TYPE> unitType = d => d.Kind == "MEDIA_GATEWAY" ? CHANNEL_TYPE.MEDIA_GATEWAY
                : d.Kind == "TRANSACTION_SERVER" ? CHANNEL_TYPE.TRANSACTION_SERVER_UNIT : CHANNEL_TYPE.DEVICE_RECORDER;
            foreach (NetDevice device in m_Store.Network.Where(d => d.Kind != "MANAGEMENT_SERVER" && unitType(d) == request.m_nUnitType
                && (request.m_nDeviceID != SUNAPI_DEVICE_ID || d.Protocol == "SUNAPI")))
            {
                EventObj evtObj = new EventObj(EVENT_TYPE.DEVICE_IP, SUB_EVENT_TYPE.NONE);
                evtObj.m_lstData.Add(new DeviceIpScan
                {
                    Uuid = request.Uuid, m_MediaServerUuid = request.m_MediaServerUuid, m_strVendorName = device.Protocol == "ONVIF" ? "ONVIF" : device.Vendor,
                    m_strModelName = device.Model, m_strDeviceName = device.Model, m_strModelType = device.Protocol == "ONVIF" ? "ONVIF" : device.Model,
                    m_strIPAddress = device.Address, m_strMACAddress = device.Mac, m_strSubnetMask = "255.255.255.0", m_nPort = device.Port,
                    m_strGateway = device.Address.Substring(0, device.Address.LastIndexOf('.')) + ".1",
                    m_nHttpPort = device.HttpPort, m_nUnitType = request.m_nUnitType,
                    m_nDeviceProtocolType = device.Protocol == "ONVIF" ? DEVICE_PROTOCOL_TYPE.ONVIF : DEVICE_PROTOCOL_TYPE.SUNAPI
                });
                EventEx(evtObj, MAN_TYPE.UI);
            }
            return NO_REPLY;
        }

        // A certificate file (SystemManagementSSLViewModel) goes to a connected recording server; an empty or missing file can't be sent.
        private RES_CODE InstallCertificate(RequestObj reqObj, List<BaseObj> lstRes)
        {
            FileManageCtrl ctrl = Data(reqObj).OfType<FileManageCtrl>().FirstOrDefault();
            if (ctrl == null || ctrl.m_lstFile.Count == 0 || ctrl.m_lstFile.Any(f => f.m_nFileType != FILE_TYPE.SSL_CERTIFICATE))
                return NOT_SERVED;

            lstRes.Add(ServerStore.Copy(ctrl));
            if (m_Store.MsObj(ctrl.Uuid) == null)
                return RES_CODE.RES_ERR_NOT_CONNECTED_FROM_DEVICE;
            bool bSent = ctrl.m_lstFile.All(f => System.IO.File.Exists(f.m_strFilePath) && System.IO.File.ReadAllBytes(f.m_strFilePath).Length > 0);
            return bSent ? RES_CODE.SUCCESS : RES_CODE.FM_ERR_FAIL_TO_FILE_TRANSFER;
        }

        // The map file (GoogleMapFileManagemenet): an upload is kept under the next index; a download (SUB_REQ_TYPE.DOWNLOAD)
        // writes the kept file to the path asked. Both answer the index on the request itself, where the map screen reads it.
        private RES_CODE MapFile(RequestObj reqObj, List<BaseObj> lstRes)
        {
            FileManageCtrl ctrl = Data(reqObj).OfType<FileManageCtrl>().FirstOrDefault();
            FileManageCtrl.FileItem item = ctrl?.m_lstFile.FirstOrDefault(f => f.m_nFileType == FILE_TYPE.GOOGLE_MAP);
            if (item == null)
                return InstallCertificate(reqObj, lstRes);

            if (reqObj.m_nSubCommand != SUB_REQ_TYPE.DOWNLOAD)
            {
                if (!System.IO.File.Exists(item.m_strFilePath))
                    return RES_CODE.FM_ERR_FAIL_TO_FILE_TRANSFER;
                m_Store.MapFile = System.IO.File.ReadAllBytes(item.m_strFilePath);
                m_Store.MapIndex++;
            }
            else if (m_Store.MapFile != null)
                System.IO.File.WriteAllBytes(item.m_strFilePath, m_Store.MapFile);
            item.m_nIndex = m_Store.MapIndex;
            return RES_CODE.SUCCESS;
        }

        private RES_CODE MediaServer(RequestObj reqObj, List<BaseObj> lstRes)
        {
            MediaServerConfig request = Data(reqObj).OfType<MediaServerConfig>().FirstOrDefault();
            if (request == null)
                return NOT_SERVED;

            MediaServerConfig config = ServerStore.Copy(request);
            lstRes.Add(config);
            ObjectList msObj = m_Store.MsObj(request.Uuid);
            if (msObj == null)
                return RES_CODE.RES_ERR_NOT_CONNECTED_FROM_DEVICE;

            MsReqType command = (MsReqType)request.m_nMsCommand;
            MsSubReqType sub = (MsSubReqType)request.m_nMsSubCommand;
            string strGuid = request.Uuid.ToString();
            if (command == MsReqType.REQ_GET)
            {
                switch (sub)
                {
                    case MsSubReqType.MS_OBJECT_INFO:
                        config.m_strXmlData = XMLSerializeManager.SerializeString(msObj);
                        break;
                    case MsSubReqType.MS_DISK_DEVICE_INFO:
                        config.m_strXmlData = XMLSerializeManager.SerializeString(new DiskInfoList { DbParentGuid = strGuid, DiskInfo = msObj.DiskInfo });
                        break;
                    case MsSubReqType.MS_RECORD_INFO:
                        config.m_strXmlData = XMLSerializeManager.SerializeString(msObj.RecordInfo[0]);
                        break;
                    case MsSubReqType.MS_SYSTEM_SETTING_INFOMATION:
                        config.m_strXmlData = XMLSerializeManager.SerializeString(m_Store.MsSetting(request.Uuid));
                        break;
                    case MsSubReqType.MS_CAM_CONFIG:
                    case MsSubReqType.MS_CAM_CONFIG_FOR_ALL:
                    case MsSubReqType.MS_REC_PROFILE_CONFIG:
                        config.m_strXmlData = XMLSerializeManager.SerializeString(new ObjectList { DbGuid = strGuid, MsCamera = msObj.MsCamera });
                        break;
                    case MsSubReqType.MS_SSL_OPTION_CONFIG:
                        config.m_strXmlData = XMLSerializeManager.SerializeString(new ObjectList { DbGuid = strGuid, MsSSLCfg = msObj.MsSSLCfg });
                        break;
                    case MsSubReqType.MS_ARCHIVING_SCHEDULE:
                        // A server without archiving schedules sends none (no empty list).
                        config.m_strXmlData = XMLSerializeManager.SerializeString(new ObjectList { DbGuid = strGuid, MsArchivingSchedule = msObj.MsArchivingSchedule.Length == 0 ? null : msObj.MsArchivingSchedule });
                        break;
                    default:
                        return RES_CODE.NOT_AVAILABLE_DATA;
                }
                return RES_CODE.SUCCESS;
            }

            if (command == MsReqType.REQ_SET && sub == MsSubReqType.MS_SYSTEM_SETTING_INFOMATION)
            {
                SystemSettingInfo setting = XMLSerializeManager.DeserializeObject<SystemSettingInfo>(request.m_strXmlData), stored = m_Store.MsSetting(request.Uuid);
                stored.UseRestarting = setting.UseRestarting;
                stored.RestartDurationDay = setting.RestartDurationDay;
                stored.RestartDurationTime = setting.RestartDurationTime;
                return RES_CODE.SUCCESS;
            }
            if (command == MsReqType.ACTION_CFG_EXPORT || command == MsReqType.ACTION_CFG_IMPORT || command == MsReqType.ACTION_CFG_SW_UPGRADE)
                return MsFile(command, request.m_strXmlData, msObj);
            bool bSupported = sub == MsSubReqType.MS_ARCHIVING_SCHEDULE ? command == MsReqType.REQ_SET || command == MsReqType.REQ_ADD || command == MsReqType.REQ_DELETE
                : command == MsReqType.REQ_SET || command == MsReqType.REQ_ADD && sub == MsSubReqType.MS_CAM_CONFIG;
            if (!bSupported)
                return RES_CODE.NOT_AVAILABLE_DATA;

            ObjectList reqList = string.IsNullOrEmpty(request.m_strXmlData) ? new ObjectList() : XMLSerializeManager.DeserializeObject<ObjectList>(request.m_strXmlData);
            if (sub == MsSubReqType.MS_ARCHIVING_SCHEDULE)
            {
                MsArchivingSchedule[] lstSchedule = (reqList.MsArchivingSchedule ?? new MsArchivingSchedule[0]).Where(s => s != null).ToArray();
                foreach (MsArchivingSchedule schedule in lstSchedule)
                {
                    schedule.uid = schedule.uid == Guid.Empty ? Guid.NewGuid() : schedule.uid;
                    schedule.DbParentGuid = strGuid;
                }
                msObj.MsArchivingSchedule = msObj.MsArchivingSchedule.Where(s => !lstSchedule.Any(x => x.uid == s.uid))
                    .Concat(command == MsReqType.REQ_DELETE ? new MsArchivingSchedule[0] : lstSchedule).ToArray();
                config.m_strXmlData = XMLSerializeManager.SerializeString(new ObjectList { DbGuid = strGuid, MsArchivingSchedule = lstSchedule });
                return RES_CODE.SUCCESS;
            }
            if (reqList.MsCamera != null)
            {
                if (reqList.MsCamera.Any(c => !msObj.MsCamera.Any(x => x.DbGuid == c.DbGuid)) && command == MsReqType.REQ_SET)
                    return RES_CODE.GUID_NOT_FOUND_MS_CAM;
                msObj.MsCamera = msObj.MsCamera.Where(c => !reqList.MsCamera.Any(x => x.DbGuid == c.DbGuid)).Concat(reqList.MsCamera).ToArray();
            }
            if (reqList.DiskInfo != null)
                msObj.DiskInfo = msObj.DiskInfo.Select(d => reqList.DiskInfo.FirstOrDefault(x => x.DiskName == d.DiskName) ?? d).ToArray();
            if (reqList.RecordInfo != null && reqList.RecordInfo.Length > 0)
                msObj.RecordInfo = reqList.RecordInfo;
            if (reqList.MsSSLCfg != null && reqList.MsSSLCfg.Length > 0)
                msObj.MsSSLCfg = reqList.MsSSLCfg;
            if (sub == MsSubReqType.MS_DISK_DEVICE_INFO)
                config.m_strXmlData = XMLSerializeManager.SerializeString((reqList.DiskInfo ?? msObj.DiskInfo)[0]);
            else if (sub == MsSubReqType.MS_RECORD_INFO)
                config.m_strXmlData = XMLSerializeManager.SerializeString(msObj.RecordInfo[0]);
            return RES_CODE.SUCCESS;
        }
        #endregion
    }
}
