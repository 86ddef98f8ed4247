using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using DllSystemMan;
using Xunit;

namespace ConfigurationManager.Tests
{
    // The requests of the federation screens (FederationConfigurationViewModel, FederationApprovalViewModel) and the GIS
    // server info the map screen reads (GMapManagementView, GMapServerRegisterViewModel).
    public class FederationMapTests
    {
        private static object AddSite(TestConfigurationMan cm, string password, string message = "AddUnitList")
        {
            var info = new FederationSiteInfo(Guid.Empty, Guid.Empty) { Name = "Remote" + Guid.NewGuid().ToString("N").Substring(0, 6), m_strServerIP = "192.168.2.10", m_nPortNum = 9000, m_strUsername = "admin", m_strPassword = password };
            return cm.WaitFor(message, () => cm.RequestCall(REQ_TYPE.MSG_ADD_REQUEST, (SUB_REQ_TYPE)DEF_VALUE.FEDERATION_CONFIG_TYPE, new List<BaseObj> { info }));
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

                cm.WaitFor("DeleteUnitList", () => cm.RequestCall(REQ_TYPE.MSG_DELETE_REQUEST, (SUB_REQ_TYPE)DEF_VALUE.FEDERATION_CONFIG_TYPE, new List<BaseObj> { site }));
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

                pending.m_fedStatus = FederationStatus.Rejected;
                pending.m_note = "not ours";
                cm.WaitFor("OnResponse", () => cm.RequestCall(REQ_TYPE.CMD_MODIFY, SUB_REQ_TYPE.URREQUEST_HANDLE_FEDE, new List<BaseObj> { pending }));
                var rejected = fetch();
                Assert.Equal(FederationStatus.Rejected, rejected.m_fedStatus);
                Assert.Equal("not ours", rejected.m_note);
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
    }
}
