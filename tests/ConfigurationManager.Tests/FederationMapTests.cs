using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using DllGoogleMapViewerMan;
using DllGoogleMapViewerMan.Common;
using DllGoogleMapViewerMan.Model.Layers;
using DllSystemMan;
using Xunit;

namespace ConfigurationManager.Tests
{
    // The requests of the federation screens (FederationConfigurationViewModel, FederationApprovalViewModel), the GIS
    // server info the map screen reads (GMapManagementView, GMapServerRegisterViewModel) and its map file (GMapManagementViewModel).
    public class FederationMapTests
    {
        private static object AddSite(TestConfigurationMan cm, string password, string message = "AddUnitList")
        {
            var info = new FederationSiteInfo(Guid.Empty, Guid.Empty) { Name = "Remote" + Guid.NewGuid().ToString("N").Substring(0, 6), m_strServerIP = "192.168.2.10", m_nPortNum = 9000, m_strUsername = "admin", m_strPassword = password };
            return cm.WaitFor(message, () => cm.RequestCall(REQ_TYPE.MSG_ADD_REQUEST, (SUB_REQ_TYPE)DEF_VALUE.FEDERATION_CONFIG_TYPE, new List<BaseObj> { info }));
        }

        // The network has one remote site: a test that federates it removes it again.
        private static void DeleteSite(TestConfigurationMan cm, FederationSiteInfo site)
        {
            cm.WaitFor("DeleteUnitList", () => cm.RequestCall(REQ_TYPE.MSG_DELETE_REQUEST, (SUB_REQ_TYPE)DEF_VALUE.FEDERATION_CONFIG_TYPE, new List<BaseObj> { site }));
        }

        private static List<BaseConfig> Sites()
        {
            return DataCenter.GetInstance().GetConfigList(CONFIGURATION_TYPE.FEDERATION_SITE_INFO);
        }

        [Fact]
        public void FederatedSiteIsAddedOnlyWithTheRemoteAccount()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var refused = (RequestObj)AddSite(cm, "wrong#2468", "OnResponse");
                Assert.Equal(RES_CODE.FEDERATION_FAILED_TO_ADD_SITE, refused.m_nResCode);
                Assert.DoesNotContain(Sites(), s => s.Name == ((BaseConfig)refused.m_lstData[0]).Name);

                var added = ((IEnumerable<BaseObj>)AddSite(cm, "Site#2468")).OfType<FederationSiteInfo>().Single();
                Assert.NotEqual(Guid.Empty, added.Uuid);
                Assert.Equal(FederationStatus.Approved, ((FederationSiteInfo)Sites().Single(s => s.Uuid == added.Uuid)).m_fedStatus);
                DeleteSite(cm, added);
            }
        }

        [Fact]
        public void ARemoteAlreadyFederatedIsRefusedAsADuplicate()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var added = ((IEnumerable<BaseObj>)AddSite(cm, "Site#2468")).OfType<FederationSiteInfo>().Single();
                Assert.Equal(RES_CODE.FEDERATION_DUPLICATE_SITE, ((RequestObj)AddSite(cm, "Site#2468", "OnResponse")).m_nResCode);
                DeleteSite(cm, added);
            }
        }

        [Fact]
        public void EditedFederatedSiteIsListedAndSyncedThenDeleted()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var site = ((IEnumerable<BaseObj>)AddSite(cm, "Site#2468")).OfType<FederationSiteInfo>().Single();
                site.Name += "x";
                site.syncObj.isEnabled = true;
                var listed = (IEnumerable<BaseObj>)cm.WaitFor("GetFederationUnitList", () => cm.RequestCall(REQ_TYPE.MSG_UPDATE_REQUEST, (SUB_REQ_TYPE)DEF_VALUE.FEDERATION_CONFIG_TYPE, new List<BaseObj> { site }));
                var edited = listed.OfType<FederationSiteInfo>().Single(s => s.Uuid == site.Uuid);
                Assert.Equal(site.Name, edited.Name);
                Assert.True(edited.syncObj.isEnabled);

                var synced = (RequestObj)cm.WaitFor("OnResponse", () => cm.RequestCall(REQ_TYPE.MSG_CONTROL_REQUEST, (SUB_REQ_TYPE)DEF_VALUE.FEDERATION_MANUAL_SYNC, new List<BaseObj> { site }));
                Assert.Equal(RES_CODE.SUCCESS, synced.m_nResCode);
                Assert.NotNull(synced.m_lstData.OfType<FederationSiteInfo>().Single(s => s.Uuid == site.Uuid).syncObj.lastSync);
                Assert.Null(synced.m_lstData.OfType<FederationSiteInfo>().Single(s => s.Uuid == DEF_VALUE.LOCAL_SYSTEM_GUID).syncObj.lastSync);

                DeleteSite(cm, site);
                Assert.DoesNotContain(Sites(), s => s.Uuid == site.Uuid);
                Assert.NotNull(cm.GetUnitWithUID(DEF_VALUE.DEFAULT_SITE_UID));
                Assert.Null(cm.GetConfigWithUID(site.Uuid));
                var refreshed = (IEnumerable<BaseObj>)cm.WaitFor("GetFederationUnitList", () => cm.RequestCall(REQ_TYPE.MSG_CONTROL_REQUEST, (SUB_REQ_TYPE)DEF_VALUE.FEDERATION_CONFIG_TYPE, new List<BaseObj>()));
                Assert.DoesNotContain(refreshed, s => s.Uuid == site.Uuid);
            }
        }

        [Fact]
        public void FederationRequestIsApprovedOrRejectedWithANote()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                // the network's other site (network.xml) has asked to federate with this one
                Func<FederationSiteRequestInfo> fetch = () => ((IEnumerable<BaseObj>)cm.WaitFor("GetFederationRequestList",
                    () => cm.RequestCall(REQ_TYPE.CMD_FETCH, SUB_REQ_TYPE.URREQUEST_HANDLE_FEDE, new List<BaseObj>()))).OfType<FederationSiteRequestInfo>().Single(r => r.m_ip == "192.168.2.10");

                var pending = fetch();
                Assert.Equal(FederationStatus.Pending, pending.m_fedStatus);
                pending.m_fedStatus = FederationStatus.Approved;
                var approved = (RequestObj)cm.WaitFor("OnResponse", () => cm.RequestCall(REQ_TYPE.CMD_MODIFY, SUB_REQ_TYPE.URREQUEST_HANDLE_FEDE, new List<BaseObj> { pending }));
                Assert.Equal(RES_CODE.Success, approved.m_nResCode);
                Assert.Equal(FederationStatus.Approved, ((FederationSiteRequestInfo)approved.m_lstData[0]).m_fedStatus);
                var again = (RequestObj)cm.WaitFor("OnResponse", () => cm.RequestCall(REQ_TYPE.CMD_MODIFY, SUB_REQ_TYPE.URREQUEST_HANDLE_FEDE, new List<BaseObj> { pending }));
                Assert.Equal(RES_CODE.FEDERATION_DUPLICATE_SITE, again.m_nResCode);

                pending.m_fedStatus = FederationStatus.Rejected;
                pending.m_note = "not ours";
                cm.WaitFor("OnResponse", () => cm.RequestCall(REQ_TYPE.CMD_MODIFY, SUB_REQ_TYPE.URREQUEST_HANDLE_FEDE, new List<BaseObj> { pending }));
                var rejected = fetch();
                Assert.Equal(FederationStatus.Rejected, rejected.m_fedStatus);
                Assert.Equal("not ours", rejected.m_note);
            }
        }

        [Fact]
        public void TheFederationEventsOfTheSystemReachTheApprovalScreen()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var events = (IEnumerable<BaseObj>)cm.WaitFor("GetFederationEventList", () => cm.RequestCall(REQ_TYPE.CMD_FETCH, SUB_REQ_TYPE.GET_FEDERATION_EVENT_LIST, new List<BaseObj>()));
                Assert.NotEmpty(events.OfType<FederationEventInfo>());
            }
        }

        [Fact]
        public void RegisteredGisLicenceReachesTheMapScreen()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var info = new GISServerInfo(Guid.Empty, Guid.Empty, GISServerInfo.GIS_TYPE.GOOGLE) { m_strLicense = "KEY-" + Guid.NewGuid().ToString("N") };
                cm.WaitFor("UpdateUnitList", () => cm.RequestCall(REQ_TYPE.UPDATE_UNIT, (SUB_REQ_TYPE)EventActionType.UPDATE_GIS_SERVER_INFO, new List<BaseObj> { info }));
                var read = (GISServerInfo)cm.WaitFor("GetGISServerInfo", () => cm.RequestCall(REQ_TYPE.CONFIG_MGR, SUB_REQ_TYPE.GET_GIS_SERVER_INFO,
                    new List<BaseObj> { new GISServerInfo(Guid.Empty, Guid.Empty, GISServerInfo.GIS_TYPE.GOOGLE) }));
                Assert.Equal(info.m_strLicense, read.m_strLicense);
            }
        }

        // Map layers saved to the server come back with "Reload from server" after the local map folders were emptied.
        // The map control (a WPF UserControl) doesn't load under Mono: its Save is followed by writing the map file as it does and
        // sending its request as MyRequest does; the reload is DownloadGMapDataFromServer's own steps, then reading the file Load reads.
        [Fact]
        public void SavedMapLayersComeBackWithReloadFromServer()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var name = "Layer" + Guid.NewGuid().ToString("N").Substring(0, 6);
                var xml = new XmlSerializer(typeof(GMapContainer));
                using (var stream = File.Create(GMapConstSet.GMapControlFullPath))
                    xml.Serialize(stream, new GMapContainer { NormalLayers = { new GMapNormalLayer { Name = name } } });
                var save = new FileManageCtrl { m_lstFile = { new FileManageCtrl.FileItem { m_nFileType = FILE_TYPE.GOOGLE_MAP, m_nIndex = GoogleMapFileIndex.m_nGoogleCapIndex, m_strFilePath = GMapConstSet.GMapControlFullPath } } };
                cm.RequestCall(REQ_TYPE.FILE_MANAGE, SUB_REQ_TYPE.NONE, new List<BaseObj> { save });
                foreach (var file in Directory.GetFiles(GMapConstSet.GMapGoogleMapPath).Concat(Directory.GetFiles(GMapConstSet.GMapDataPath)))
                    File.Delete(file);

                var files = new GoogleMapFileManagemenet();
                files.ClearDirectory();
                var req = files.Get_ReqFileDownload(GMapApplicationType.GMAPFILE_SERVER);
                cm.RequestCall(req.m_nCommand, req.m_nSubCommand, req.m_lstData);
                files.OnResponse(req);
                files.ExtractFiles(GMapConstSet.GMapGoogleMapPath + files.m_strGoogleCapFileName, GMapConstSet.GMapDataPath);
                using (var stream = File.OpenRead(GMapConstSet.GMapDataPath + files.m_strGMapControlXml))
                    Assert.Equal(name, ((GMapContainer)xml.Deserialize(stream)).NormalLayers.Single().Name);
            }
        }
    }
}
