using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using Xunit;

namespace ConfigurationManager.Tests
{
    // Device registration (DeviceRegistration, its pop-ups and device forms), external devices and live panorama, against the stand-in network.
    public class DeviceTests
    {
        private static T Send<T>(TestConfigurationMan cm, string name, REQ_TYPE req, SUB_REQ_TYPE sub, params BaseObj[] data)
        {
            return (T)cm.WaitFor(name, () => cm.RequestCall(req, sub, data.ToList()));
        }

        private static string Hex(string password)
        {
            return BitConverter.ToString(new StrongPW().EncryptPW(password));
        }

        private static MediaGateway NewMediaGateway(TestConfigurationMan cm)
        {
            var mg = new MediaGateway(Guid.Empty, DEF_VALUE.DEFAULT_MGMT_UID);
            mg.Name = cm.GetNewName(mg);
            mg.NetInfo.SetAddress(ADDRESS_TYPE.IPV4, "192.168.1.131");
            mg.NetInfo.SetPort(ADDRESS_TYPE.IPV4, 9002);
            var res = Send<RequestObj>(cm, "OnResponse", REQ_TYPE.REQ_SET_MEDIA_GATEWAY, SUB_REQ_TYPE.REQ_REGISTER_DEVICE, mg, new SmAssignInfo { m_strAddress = "127.0.0.1", m_nSiteGuid = mg.ParentUuid });
            return (MediaGateway)res.m_lstData[0];
        }

        // A recorder as DeviceAutoRegisterViewModel sends it for a device found by the scan.
        private static RequestObj Register(TestConfigurationMan cm, Guid mg, string address, string id, string password)
        {
            var recorder = new Recorder(Guid.Empty, mg, RECORDER_TYPE.NVR);
            recorder.NetInfo.SetAddress(ADDRESS_TYPE.IP, address, 4520);
            recorder.NetInfo.m_strID = id;
            recorder.NetInfo.m_strPassword = Hex(password);
            return Send<RequestObj>(cm, "OnResponse", REQ_TYPE.ADD_DEVICE, SUB_REQ_TYPE.NET_DEVICE_LOGIN, recorder);
        }

        private static IEnumerable<BaseObj> Units(TestConfigurationMan cm)
        {
            return (IEnumerable<BaseObj>)cm.WaitFor("GetUnitList", () => cm.RequestCall(REQ_TYPE.GET_UNIT_LIST, SUB_REQ_TYPE.ALL_UNIT, new List<BaseObj>()));
        }

        // The NVR at 192.168.1.102 (or another device of the network), registered under a new media gateway unless it already is.
        private static Recorder Nvr(TestConfigurationMan cm, string address = "192.168.1.102", string password = "Nvr#1357")
        {
            return Units(cm).OfType<Recorder>().FirstOrDefault(r => r.NetInfo.GetAddress(ADDRESS_TYPE.IP) == address)
                ?? (Recorder)Register(cm, NewMediaGateway(cm).Uuid, address, "admin", password).m_lstData[0];
        }

        // The first camera of that NVR (a PTZ one), or of the e-PTZ camera at 192.168.1.114.
        internal static Camera PtzCamera(TestConfigurationMan cm, string address = "192.168.1.102", string password = "Nvr#1357")
        {
            Guid device = Nvr(cm, address, password).Uuid;
            return Units(cm).OfType<Camera>().FirstOrDefault(c => c.ParentUuid == device) ?? cm.ReportedChannels().OfType<Camera>().First();
        }

        [Fact]
        public void AddMediaGatewayFindsItOnTheNetworkAndRegistersIt()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var found = Send<DeviceIpScan>(cm, "DeviceAutoScan", REQ_TYPE.RES_GET_DEVICE_IP, SUB_REQ_TYPE.RES_AUTO_SCAN, new DeviceIpScan { m_nScanWaitTime = 20, m_nUnitType = CHANNEL_TYPE.MEDIA_GATEWAY });
                Assert.Equal(CHANNEL_TYPE.MEDIA_GATEWAY, found.m_nUnitType);
                Assert.Equal("192.168.1.131", found.m_strIPAddress);

                var mg = NewMediaGateway(cm);
                Assert.NotEqual(Guid.Empty, mg.Uuid);
                Assert.Equal(ENTITY_STATUS.CONNECTED, cm.GetUnitWithUID(mg.Uuid).Status);
            }
        }

        [Fact]
        public void AddTransactionServerFindsItOnTheNetworkAndRegistersIt()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var found = Send<DeviceIpScan>(cm, "DeviceAutoScan", REQ_TYPE.DEVICE, SUB_REQ_TYPE.DEVICE_AUTO_SCAN, new DeviceIpScan { m_nScanWaitTime = 20, m_nUnitType = CHANNEL_TYPE.TRANSACTION_SERVER_UNIT });
                Assert.Equal("192.168.1.141", found.m_strIPAddress);

                var ts = new TransactionServer(Guid.Empty, DEF_VALUE.DEFAULT_MGMT_UID) { SystemUuid = DEF_VALUE.LOCAL_SYSTEM_GUID };
                ts.Name = cm.GetNewName(ts);
                ts.NetInfo.SetAddress(ADDRESS_TYPE.FOR_DEVICE, found.m_strIPAddress);
                ts.NetInfo.SetPort(ADDRESS_TYPE.FOR_DEVICE_PORT_A, found.m_nPort);
                var res = Send<RequestObj>(cm, "OnResponse", REQ_TYPE.SM, SUB_REQ_TYPE.SET_SM_ASSIGN, ts, new SmAssignInfo { m_strAddress = "127.0.0.1", m_nSiteGuid = ts.ParentUuid });
                Assert.Equal(RES_CODE.SUCCESS, res.m_nResCode);
                Assert.Equal(ENTITY_STATUS.CONNECTED, cm.GetUnitWithUID(res.m_lstData[0].Uuid).Status);
            }
        }

        [Fact]
        public void ScanFindsTheNetworkAndRegisteringConnectsOnlyWithTheDevicesPassword()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var mg = NewMediaGateway(cm);
                var found = Send<DeviceIpScan>(cm, "DeviceAutoScan", REQ_TYPE.CONFIG_SCAN, SUB_REQ_TYPE.DEV_SEARCH_AND_RECV_ASYNC, new DeviceIpScan { m_nScanWaitTime = 20, m_MediaServerUuid = mg.Uuid, m_nUnitType = CHANNEL_TYPE.DEVICE_RECORDER });
                Assert.Equal(mg.Uuid, found.m_MediaServerUuid);
                Assert.Equal(CHANNEL_TYPE.DEVICE_RECORDER, found.m_nUnitType);

                Assert.Equal(RES_CODE.ERR_LOGIN_PW_INCORRECT, Register(cm, mg.Uuid, "192.168.1.111", "admin", "wrong#2468").m_nResCode);
                var res = Register(cm, mg.Uuid, "192.168.1.111", "admin", "Cam#2468");
                Assert.Equal(RES_CODE.SUCCESS, res.m_nResCode);
                Assert.DoesNotContain(res.m_lstData, o => o is BaseChannel);
                var camera = cm.ReportedChannels().OfType<Camera>().Single();
                Assert.Equal(res.m_lstData[0].Uuid, cm.GetUnitWithUID(camera.Uuid).ParentUuid);
                Assert.Equal(RES_CODE.ERR_CONFIGURATION_IS_MISSING_TYPE1, Register(cm, mg.Uuid, "192.168.1.111", "admin", "Cam#2468").m_nResCode);
            }
        }

        // The form's SUNAPI filter sends the device ID of the catalogue's "Quavilor SUNAPI" (xns-vendor.reg): no ONVIF device answers.
        [Fact]
        public void ScanWithTheSunapiFilterFindsOnlySunapiDevices()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var found = cm.Collect("DeviceAutoScan", () => cm.RequestCall(REQ_TYPE.CONFIG_SCAN, SUB_REQ_TYPE.DEV_SEARCH_AND_RECV_ASYNC,
                    new List<BaseObj> { new DeviceIpScan { m_nScanWaitTime = 20, m_nUnitType = CHANNEL_TYPE.DEVICE_RECORDER, m_nDeviceID = 1 } })).Cast<DeviceIpScan>().ToList();
                Assert.NotEmpty(found);
                Assert.All(found, d => Assert.Equal(DEVICE_PROTOCOL_TYPE.SUNAPI, d.m_nDeviceProtocolType));
            }
        }

        [Fact]
        public void IPInstallMovesTheFoundDeviceToItsNewAddress()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                Guid mg = NewMediaGateway(cm).Uuid;
                Func<string, string, DeviceIpInstall> install = (mac, address) => (DeviceIpInstall)((EventObj)cm.WaitFor("EvtDeviceIPInstall", () => cm.RequestCall(REQ_TYPE.CONFIG_SET, SUB_REQ_TYPE.DEVICE,
                    new List<BaseObj> { new DeviceIpScan { Uuid = mg, m_strMACAddress = mac, m_strIPAddress = address, m_strSubnetMask = "255.255.255.0", m_nPort = 554, m_nHttpPort = 80 } }))).m_lstData[0];
                Assert.Equal(RES_CODE.ERR_CONNECT_NO_DEVICE, install("00:00:00:00:00:00", "192.168.1.99").m_nResCode);

                Assert.Equal(RES_CODE.NONE, install("00:1A:2B:20:01:12", "192.168.1.212").m_nResCode);
                Assert.Equal(RES_CODE.ERR_CONNECT_NO_DEVICE, Register(cm, mg, "192.168.1.112", "admin", "Cam#1357").m_nResCode);
                Assert.Equal(RES_CODE.NONE, install("00:1A:2B:20:01:12", "192.168.1.112").m_nResCode);
            }
        }

        [Fact]
        public void RegisteringByHandConnectsOnlyWithTheDevicesIDAtItsAddress()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                Guid mg = NewMediaGateway(cm).Uuid;
                Func<string, string, RequestObj> register = (address, id) =>
                {
                    var recorder = new Recorder(Guid.Empty, mg, RECORDER_TYPE.NVR);
                    recorder.NetInfo.m_nConnectType = CONNECT_TYPE.IP;
                    recorder.NetInfo.SetAddress(ADDRESS_TYPE.CONTROL, address);
                    recorder.NetInfo.SetAddress(ADDRESS_TYPE.WEB_SERVER, address);
                    recorder.NetInfo.SetPort(ADDRESS_TYPE.CONTROL, 554);
                    recorder.NetInfo.m_strID = id;
                    recorder.NetInfo.m_strPassword = Hex("Cam#1357");
                    return Send<RequestObj>(cm, "OnResponse", REQ_TYPE.REQUEST, SUB_REQ_TYPE.CONNECT_DEV, recorder);
                };
                Assert.Equal(RES_CODE.ERR_CONNECT_NO_DEVICE, register("192.168.1.199", "admin").m_nResCode);
                Assert.Equal(RES_CODE.ERR_LOGIN_ID_INCORRECT, register("192.168.1.112", "root").m_nResCode);
                var res = register("192.168.1.112", "admin");
                Assert.Equal(RES_CODE.SUCCESS, res.m_nResCode);
                Assert.Equal(ENTITY_STATUS.CONNECTED, cm.GetUnitWithUID(res.m_lstData[0].Uuid).Status);
                Assert.Single(cm.ReportedChannels().OfType<Camera>());
            }
        }

        [Fact]
        public void SavingConnectionInfoUpdatesTheRecorderAndRefusesADuplicateShortcut()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var recorder = Nvr(cm).Copy();
                recorder.Name = "NVR " + Guid.NewGuid().ToString("N").Substring(0, 6);
                var res = Send<RequestObj>(cm, "OnResponse", REQ_TYPE.MODIFY, REQ_SAVE_TYPE.SAVE_RECORDER, recorder);
                Assert.Equal(RES_CODE.SUCCESS, res.m_nResCode);
                Assert.Equal(recorder.Name, cm.GetUnitWithUID(recorder.Uuid).Name);

                var cameras = Units(cm).OfType<Camera>().Where(c => c.ParentUuid == recorder.Uuid).Take(2).Select(c => c.Copy()).ToList();
                cameras[0].m_strShortCut = Guid.NewGuid().ToString("N").Substring(0, 8);
                Assert.Equal(RES_CODE.SUCCESS, Send<RequestObj>(cm, "OnResponse", REQ_TYPE.SAVE, SUB_REQ_TYPE.SAVE_CAMERA, cameras[0]).m_nResCode);
                cameras[1].m_strShortCut = cameras[0].m_strShortCut;
                Assert.Equal(RES_CODE.DB_ERR_ALREADY_EXIST_UNIT_SHORTCUT, Send<RequestObj>(cm, "OnResponse", REQ_TYPE.SAVE, SUB_REQ_TYPE.SAVE_CAMERA, cameras[1]).m_nResCode);
            }
        }

        [Fact]
        public void DDNSTestReportsWhetherTheMediaGatewayAnswersAndRecordingServerSettingsAreSavedAndRead()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var mg = NewMediaGateway(cm);
                Func<string, DdnsTest> test = address => (DdnsTest)cm.WaitFor("EvtDDNSTest", () => cm.RequestCall(REQ_TYPE.TEST_TO_MEDIA_GATEWAY, SUB_REQ_TYPE.TEST_TO_MEDIA_GATEWAY_CONNECT_DDNS,
                    new List<BaseObj> { new DdnsTest { Uuid = mg.Uuid, m_strDdnsID = "mg01", m_strAddress = address, m_nPort = 9002 } }));
                Assert.True(test("192.168.1.131").m_bStatus);
                Assert.False(test("192.168.1.99").m_bStatus);

                var ms = new Recorder(Guid.Empty, DEF_VALUE.DEFAULT_MGMT_UID, RECORDER_TYPE.MEDIA_SEVER);
                ms.NetInfo.SetAddress(ADDRESS_TYPE.IP, "192.168.1.121", 9001);
                ms.NetInfo.m_strID = "admin";
                ms.NetInfo.m_strPassword = Hex("Rec#2468");
                Send<RequestObj>(cm, "OnResponse", REQ_TYPE.INSERT_UNIT, SUB_REQ_TYPE.RECORDING_SERVER, ms);
                var msUuid = Units(cm).OfType<Recorder>().Single(r => r.NetInfo.GetAddress(ADDRESS_TYPE.IP) == "192.168.1.121").Uuid;
                var request = new MediaServerConfig { Uuid = msUuid, m_nMsCommand = (uint)MS_COMMAND.GET, m_nMsSubCommand = (uint)MS_SUBCOMMAND.GET_SYSTEMSETTING };
                var setting = Send<SystemSettingInfo>(cm, "GetMSSystemSetting", REQ_TYPE.MEDIA_SERVER_CONFIG, SUB_REQ_TYPE.MEDIA_SERVER_CONFIG_GET_SYSTEM_SETTING, request);
                setting.RestartDurationDay++;
                cm.RequestCall(REQ_TYPE.REQ_MEDIA_SERVER_CONFIG, REQ_MEDIA_SERVER_CONFIG_TYPE.SETTING, new List<BaseObj> { new MediaServerConfig { Uuid = msUuid,
                    m_nMsCommand = (uint)MediaServerConfig.MSCOMMAND.SYSTEM, m_nMsSubCommand = (uint)MediaServerConfig.MSSYSTEM.SETTING_WEB_PORT, m_strXmlData = XmlLib.XMLSerializeManager.SerializeString(setting) } });
                Assert.Equal(setting.RestartDurationDay, Send<SystemSettingInfo>(cm, "GetMSSystemSetting", REQ_TYPE.MEDIA_SERVER_CONFIG, SUB_REQ_TYPE.MEDIA_SERVER_CONFIG_GET_SYSTEM_SETTING, request).RestartDurationDay);
            }
        }

        [Fact]
        public void DisablingARecorderDisconnectsItAndItsCamerasAndEnablingReconnects()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var recorder = Nvr(cm).Copy();
                recorder.Disable = true;
                var evt = (EventObj)cm.WaitFor("UpdateDeviceConnect", () => cm.RequestCall(REQ_TYPE.CONFIG_REC_CAMERA_DISABLE, SUB_REQ_TYPE.RECORDER, new List<BaseObj> { recorder }));
                Assert.True(cm.GetUnitWithUID(recorder.Uuid).Disable);
                Assert.All(evt.m_lstData.Cast<BaseUnit>(), u => Assert.Equal(ENTITY_STATUS.DISCONNECTED, cm.GetUnitWithUID(u.Uuid).Status));
                Assert.Contains(evt.m_lstData, u => u is Camera);

                recorder.Disable = false;
                cm.WaitFor("UpdateDeviceConnect", () => cm.RequestCall(REQ_TYPE.CONFIG_REC_CAMERA_STATE, SUB_REQ_TYPE.RECORDER, new List<BaseObj> { recorder }));
                Assert.False(cm.GetUnitWithUID(recorder.Uuid).Disable);
                Assert.Equal(ENTITY_STATUS.CONNECTED, cm.GetUnitWithUID(recorder.Uuid).Status);
            }
        }

        [Fact]
        public void MultiPasswordCheckPassesOnlyWithTheDevicesPasswords()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                Guid uuid = Nvr(cm).Uuid;
                Func<string, RES_CODE> check = password => Send<RequestObj>(cm, "OnResponse", REQ_TYPE.CONFIG_CAMERA_MULTIPASSWORD_CHECK, SUB_REQ_TYPE.ALL,
                    new MultiPasswordInfo { Uuid = uuid, AdditionalPasswordList = { Hex(password), "", "" } }).m_nResCode;
                Assert.Equal(RES_CODE.SUCCESS, check("Nvr#1357"));
                Assert.Equal(RES_CODE.ERR_LOGIN_PW_INCORRECT, check("Nvr#9999"));
            }
        }

        [Fact]
        public void DeletingAMediaGatewayDeletesItsRecordersFirstWithTheirChannels()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var mg = NewMediaGateway(cm);
                var res = Register(cm, mg.Uuid, "192.168.1.101", "admin", "Nvr#2468");
                var channels = cm.ReportedChannels();
                Assert.Equal(7, channels.Count);
                var site = AssignmentTests.NewSite(cm, DEF_VALUE.DEFAULT_SITE_UID);
                site.m_lstOrdering.Add(new Site.Ordering { m_nDeviceID = res.m_lstData[0].Uuid, m_nOrderingNumber = 1 });
                Send<IEnumerable<BaseObj>>(cm, "UpdateUnitList", REQ_TYPE.SAVE_CONFIG, SUB_REQ_TYPE.SAVE_PM_SITE, site);
                cm.WaitFor("DeleteUnitList", () => cm.RequestCall(REQ_TYPE.DEV, SUB_REQ_TYPE.NVR_MOD, new List<BaseObj> { res.m_lstData[0] }));
                Assert.Empty(((Site)cm.GetUnitWithUID(site.Uuid)).m_lstOrdering);
                Send<IEnumerable<BaseObj>>(cm, "DeleteUnitList", REQ_TYPE.DEV, SUB_REQ_TYPE.MG_DEL, mg);
                Assert.All(channels.Concat(res.m_lstData).OfType<BaseUnit>().Concat(new[] { mg }), u => Assert.Null(cm.GetUnitWithUID(u.Uuid)));

                var empty = NewMediaGateway(cm);
                cm.WaitFor("DeleteUnitList", () => cm.RequestCall(REQ_TYPE.DEV, SUB_REQ_TYPE.NVR_MOD, new List<BaseObj>()));
                Send<IEnumerable<BaseObj>>(cm, "DeleteUnitList", REQ_TYPE.DEV, SUB_REQ_TYPE.MG_DEL, empty);
                Assert.Null(cm.GetUnitWithUID(empty.Uuid));
            }
        }

        [Fact]
        public void RemoteRestartReachesOnlyARegisteredDevice()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var recorder = Nvr(cm);
                Assert.Equal(RES_CODE.SUCCESS, Send<RequestObj>(cm, "OnResponse", REQ_TYPE.POWER, SUB_REQ_TYPE.NONE, new PowerCtrl { Uuid = recorder.Uuid, ParentUuid = recorder.ParentUuid }).m_nResCode);
                Assert.Equal(RES_CODE.DB_ERR_NOT_EXIST_ITEM, Send<RequestObj>(cm, "OnResponse", REQ_TYPE.POWER, SUB_REQ_TYPE.NONE, new PowerCtrl { Uuid = Guid.NewGuid() }).m_nResCode);
            }
        }

        [Fact]
        public void ExportedConfigurationImportsBackAndAnUpdateNeedsItsFile()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var recorder = Nvr(cm);
                string path = Path.GetTempFileName();
                var export = Send<RequestObj>(cm, "ResConfigExport", REQ_TYPE.EXPORT_S1_CONFIG, SUB_REQ_TYPE.DEVICE, new CfgExport { Uuid = recorder.Uuid, ParentUuid = recorder.ParentUuid, m_strFilePath = path });
                Assert.Equal(RES_CODE.SUCCESS, export.m_nResCode);
                var import = Send<RequestObj>(cm, "ResConfigImport", REQ_TYPE.IMPORT_S1_CONFIG, SUB_REQ_TYPE.DEVICE, new CfgImport { Uuid = recorder.Uuid, ParentUuid = recorder.ParentUuid, m_strFilePath = path });
                Assert.Equal(RES_CODE.SUCCESS, import.m_nResCode);
                var update = Send<RequestObj>(cm, "ResDevUpdate", REQ_TYPE.INSTALL_S1_DEVICE, SUB_REQ_TYPE.DEVICE, new SwUpgrade { Uuid = recorder.Uuid, ParentUuid = recorder.ParentUuid, m_strFilePath = path + ".missing" });
                Assert.Equal(RES_CODE.FAIL_SW_UPGRADE, update.m_nResCode);
                File.Delete(path);
            }
        }

        [Fact]
        public void RenameCamerasRenamesTheRecorderAndItsChannels()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var recorder = Nvr(cm).Copy();
                string name = "Lobby" + Guid.NewGuid().ToString("N").Substring(0, 4);
                recorder.Name = name;
                var list = new List<BaseObj> { recorder };
                list.AddRange(Units(cm).OfType<Camera>().Where(c => c.ParentUuid == recorder.Uuid).Select((c, i) => { var copy = c.Copy(); copy.Name = name + (i + 1).ToString("D2"); return copy; }));
                cm.WaitFor("UpdateUnitList", () => cm.RequestCall(REQ_TYPE.SET, SUB_REQ_TYPE.UpdateDeviceInfo, list));
                Assert.All(list, u => Assert.Equal(((BaseUnit)u).Name, cm.GetUnitWithUID(u.Uuid).Name));
            }
        }

        [Fact]
        public void MovingARecorderPutsItUnderTheOtherMediaGateway()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var recorder = Nvr(cm);
                var target = NewMediaGateway(cm);
                var info = new ChangeMediagatewayInfo { m_NewMediagatewayUuid = target.Uuid };
                info.ltDevice.Add(new ChangeMediagatewayInfo.DeviceInfo { m_DeviceUuid = recorder.Uuid });
                var res = Send<RequestObj>(cm, "ResChangeMGInfo", REQ_TYPE.CHANGE_MG_INFO, SUB_REQ_TYPE.NONE, info);
                Assert.Equal(RES_CODE.SUCCESS, res.m_nResCode);
                Assert.Equal(target.Uuid, cm.GetUnitWithUID(recorder.Uuid).ParentUuid);
            }
        }

        [Fact]
        public void AnExternalDeviceIsRegisteredEditedAndDeletedWithoutConnecting()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var device = new Recorder(Guid.Empty, DEF_VALUE.DEFAULT_MGMT_UID, RECORDER_TYPE.NONE) { Name = "Sanyo DVR", Extension = true };
                device.NetInfo.m_strModelType = "Sanyo DVR";
                device.NetInfo.m_strVendorName = "Sanyo";
                device.NetInfo.m_strMacAddress = "00:11:22:33:44:55";
                device.NetInfo.SetAddress(ADDRESS_TYPE.MGMT, "10.0.0.5");
                var res = Send<RequestObj>(cm, "OnResponse", REQ_TYPE.CFG, SUB_REQ_TYPE.CFG_EXTDEVICE_REGI, device);
                Assert.Equal(RES_CODE.SUCCESS, res.m_nResCode);
                var added = ((Recorder)res.m_lstData[0]).Copy();
                Assert.NotNull(cm.GetUnitWithUID(added.Uuid));
                // the external component screen's tree takes it from the unit list that announces it
                Assert.Contains((IEnumerable<BaseObj>)cm.WaitFor("AddUnitList", () => { }), u => u.Uuid == added.Uuid);

                added.NetInfo.SetAddress(ADDRESS_TYPE.MGMT, "10.0.0.6");
                Send<RequestObj>(cm, "OnResponse", REQ_TYPE.UPDATE_UNIT, SUB_REQ_TYPE.RECORDER, added);
                Assert.Equal("10.0.0.6", ((Recorder)cm.GetUnitWithUID(added.Uuid)).NetInfo.GetAddress(ADDRESS_TYPE.MGMT));
                Send<IEnumerable<BaseObj>>(cm, "DeleteUnitList", REQ_TYPE.DEL_UNIT, SUB_REQ_TYPE.RECORDER, added);
                Assert.Null(cm.GetUnitWithUID(added.Uuid));
            }
        }

        [Fact]
        public void APanoramaCameraIsAddedComposedFromItsSourceCamerasAndDeleted()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var panorama = new PanoramaCamera(Guid.Empty, cm.GetPanoramaDevice().Uuid) { ChannelSubType = CHANNEL_SUB_TYPE.PANORAMA_CAM };
                panorama.Name = cm.GetNewName(panorama);
                panorama = Send<IEnumerable<BaseObj>>(cm, "AddUnitList", REQ_TYPE.CREATE, SUB_REQ_TYPE.LIVE_PANORAMA, panorama).OfType<PanoramaCamera>().Single();
                Assert.Same(panorama, cm.GetUnitWithUID(panorama.Uuid));
                Guid first = Guid.NewGuid(), second = Guid.NewGuid();
                Func<REQ_TYPE, Guid[], RequestObj> assign = (req, cams) =>
                {
                    var info = new PanoramaAssignInfo { Uuid = panorama.Uuid, ParentUuid = panorama.ParentUuid };
                    info.m_lstPanoramaAssignCamInfo.AddRange(cams.Select(c => new PanoramaAssignInfo.PanoramaAssignCamInfo { m_BoxCamUuid = c }));
                    return Send<RequestObj>(cm, req == REQ_TYPE.PANORAMA_VIEW_READ ? "GetPanoramaAssignInfo" : "OnResponse", req, SUB_REQ_TYPE.PANORAMA_VIEW, info);
                };

                var renamed = panorama.Copy();
                renamed.Name += " 360";
                Send<RequestObj>(cm, "OnResponse", REQ_TYPE.UPDATE, SUB_REQ_TYPE.LIVE_PANORAMA, renamed);
                Assert.Equal(renamed.Name, cm.GetUnitWithUID(panorama.Uuid).Name);
                Assert.Equal(RES_CODE.SUCCESS, assign(REQ_TYPE.PANORAMA_VIEW_ADD, new[] { first, second }).m_nResCode);
                Assert.Equal(RES_CODE.SUCCESS, assign(REQ_TYPE.PANORAMA_VIEW_DEL, new[] { first }).m_nResCode);
                var read = (PanoramaAssignInfo)assign(REQ_TYPE.PANORAMA_VIEW_READ, new Guid[0]).m_lstData[0];
                Assert.Equal(new[] { second }, read.m_lstPanoramaAssignCamInfo.Select(c => c.m_BoxCamUuid));

                Send<IEnumerable<BaseObj>>(cm, "DeleteUnitList", REQ_TYPE.DELETE, SUB_REQ_TYPE.LIVE_PANORAMA, panorama);
                Assert.Null(cm.GetUnitWithUID(panorama.Uuid));
            }
        }
    }
}
