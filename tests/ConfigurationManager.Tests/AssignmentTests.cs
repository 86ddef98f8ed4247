using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using Xunit;

namespace ConfigurationManager.Tests
{
    // The requests of the assignment screens (SiteRegistration, DeviceAssignment = DeviceToSiteViewModel,
    // SiteAssignment = SiteToUserGroupViewModel), in the codes they send them with, and what comes back to the messenger.
    [Collection("NVR 192.168.1.103")]
    public class AssignmentTests
    {
        private static List<BaseObj> Send(TestConfigurationMan cm, string name, REQ_TYPE req, SUB_REQ_TYPE sub, params BaseObj[] data)
        {
            return ((IEnumerable<BaseObj>)cm.WaitFor(name, () => cm.RequestCall(req, sub, data.ToList()))).ToList();
        }

        internal static Site NewSite(TestConfigurationMan cm, Guid parent)
        {
            var site = new Site(Guid.Empty, parent) { SystemGuid = DEF_VALUE.LOCAL_SYSTEM_GUID };
            site.Name = cm.GetNewName(site);
            return (Site)Send(cm, "AddUnitList", REQ_TYPE.ADD, (SUB_REQ_TYPE)ConfigSubCode.ADD_UNIT, site).Single();
        }

        // The NVR at 192.168.1.103 as DeviceAutoRegisterViewModel registers it, unless it already is; returns its channels.
        internal static List<BaseChannel> NvrChannels(TestConfigurationMan cm)
        {
            var units = Send(cm, "GetUnitList", REQ_TYPE.GET_UNIT_LIST, SUB_REQ_TYPE.ALL_UNIT);
            var nvr = units.OfType<Recorder>().FirstOrDefault(r => r.NetInfo.GetAddress(ADDRESS_TYPE.IP) == "192.168.1.103");
            if (nvr == null)
            {
                nvr = new Recorder(Guid.Empty, DEF_VALUE.DEFAULT_MGMT_UID, RECORDER_TYPE.NVR);
                nvr.NetInfo.SetAddress(ADDRESS_TYPE.IP, "192.168.1.103", 4520);
                nvr.NetInfo.m_strID = "admin";
                nvr.NetInfo.m_strPassword = BitConverter.ToString(new StrongPW().EncryptPW("Nvr#9753"));
                cm.WaitFor("OnResponse", () => cm.RequestCall(REQ_TYPE.ADD_DEVICE, SUB_REQ_TYPE.NET_DEVICE_LOGIN, new List<BaseObj> { nvr }));
                return cm.ReportedChannels().OfType<BaseChannel>().ToList();
            }
            return units.OfType<BaseChannel>().Where(c => c.ParentUuid == nvr.Uuid).ToList();
        }

        [Fact]
        public void EditSiteUpdatesItsName()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var site = NewSite(cm, DEF_VALUE.DEFAULT_SITE_UID);
                site.Name = "Renamed" + Guid.NewGuid().ToString("N").Substring(0, 6);
                var updated = Send(cm, "UpdateUnitList", REQ_TYPE.UPDATE, (SUB_REQ_TYPE)ConfigSubCode.UPDATE_UNIT, site);
                Assert.Equal(site.Name, updated.OfType<Site>().Single().Name);
                Assert.Equal(site.Name, cm.GetUnitWithUID(site.Uuid).Name);
            }
        }

        [Fact]
        public void DeletingASiteDeletesItsSubSitesAndTheirNodes()
        {
            Site site, sub;
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                site = NewSite(cm, DEF_VALUE.DEFAULT_SITE_UID);
                sub = NewSite(cm, site.Uuid);
                Assert.NotNull(DataCenter.GetInstance().GetSiteTable(DEF_VALUE.DEFAULT_SITE_UID).GetNode(sub.Uuid));

                Send(cm, "DeleteUnitList", REQ_TYPE.DELETE, (SUB_REQ_TYPE)ConfigSubCode.DELETE_UNIT, site);
                Assert.Null(cm.GetUnitWithUID(site.Uuid));
                Assert.Null(cm.GetUnitWithUID(sub.Uuid));
                Assert.Null(DataCenter.GetInstance().GetSiteTable(DEF_VALUE.DEFAULT_SITE_UID).GetNode(sub.Uuid));

                // sites that come with the next log-in's units
                site = NewSite(cm, DEF_VALUE.DEFAULT_SITE_UID);
                sub = NewSite(cm, site.Uuid);
            }
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                Send(cm, "DeleteUnitList", REQ_TYPE.DELETE, (SUB_REQ_TYPE)ConfigSubCode.DELETE_UNIT, site);
                Assert.Null(cm.GetUnitWithUID(sub.Uuid));
            }
        }

        [Fact]
        public void AssignOrderAndUnassignADevicesChannelsInASite()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var camera = NvrChannels(cm).OfType<Camera>().First();
                var site = NewSite(cm, DEF_VALUE.DEFAULT_SITE_UID);
                var table = new SiteTableInfo { Operation = SiteTableInfo.OPERATION.ASSIGN, Uuid = DEF_VALUE.DEFAULT_SITE_UID, ParentNodeGuid = site.Uuid };
                table.ChannelNodeList.Add(new SiteTableInfo.ChannelAssignInfo { ChannelNodeGuid = camera.Uuid, ChannelType = CHANNEL_TYPE.CHANNELTYPE_VIDEO });
                var updated = Send(cm, "UpdateUnitList", REQ_TYPE.SAVE_CONFIG, SUB_REQ_TYPE.SAVE_PM_SITE_TABLE, table);
                Assert.Equal(site.Uuid, updated.OfType<SiteTableInfo>().Single().ParentNodeGuid);
                Assert.Equal(site.Uuid, DataCenter.GetInstance().GetSiteTable(DEF_VALUE.DEFAULT_SITE_UID).GetNode(camera.Uuid).m_LParentUuid);

                var other = Guid.NewGuid();
                site.m_lstOrdering.Add(new Site.Ordering { m_nDeviceID = other, m_nOrderingNumber = 1 });
                site.m_lstOrdering.Add(new Site.Ordering { m_nDeviceID = camera.ParentUuid, m_nOrderingNumber = 2 });
                Send(cm, "UpdateUnitList", REQ_TYPE.SAVE_CONFIG, SUB_REQ_TYPE.SAVE_PM_SITE, site);
                Assert.Equal(new[] { other, camera.ParentUuid }, ((Site)cm.GetUnitWithUID(site.Uuid)).m_lstOrdering.OrderBy(o => o.m_nOrderingNumber).Select(o => o.m_nDeviceID));

                table.Operation = SiteTableInfo.OPERATION.CANCEL_ASSIGN;
                Send(cm, "UpdateUnitList", REQ_TYPE.SAVE_CONFIG, SUB_REQ_TYPE.SAVE_PM_SITE_TABLE, table);
                Assert.Null(DataCenter.GetInstance().GetSiteTable(DEF_VALUE.DEFAULT_SITE_UID).GetNode(camera.Uuid));
            }
        }

        [Fact]
        public void AssignAndUnassignChannelsToAUserGroup()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var camera = NvrChannels(cm).OfType<Camera>().First();
                var group = new UserGroup(Guid.Empty, Guid.Empty) { ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID, m_nPermission = USER_CAP.CAP_ACCESS_MONITORING };
                group.Name = cm.GetNewName(group);
                group = (UserGroup)Send(cm, "AddUnitList", REQ_TYPE.INSERT, SUB_REQ_TYPE.UNITGROUP, group).Single();

                var table = new SiteTableInfo { Operation = SiteTableInfo.OPERATION.ADD, Uuid = group.Uuid };
                table.ChannelNodeList.Add(new SiteTableInfo.ChannelAssignInfo { ChannelNodeGuid = camera.Uuid, ChannelType = CHANNEL_TYPE.CAMERA });
                Assert.Equal(group.Uuid, Send(cm, "UpdateUnitList", REQ_TYPE.SET, SUB_REQ_TYPE.ADD_CHANNEL_TO_SITE, table).OfType<SiteTableInfo>().Single().Uuid);
                Assert.NotNull(DataCenter.GetInstance().GetSiteTable(group.Uuid).GetNode(camera.Uuid));

                table.Operation = SiteTableInfo.OPERATION.DELETE;
                Send(cm, "UpdateUnitList", REQ_TYPE.SET, SUB_REQ_TYPE.ADD_CHANNEL_TO_SITE, table);
                Assert.Null(DataCenter.GetInstance().GetSiteTable(group.Uuid).GetNode(camera.Uuid));
            }
        }
    }
}
