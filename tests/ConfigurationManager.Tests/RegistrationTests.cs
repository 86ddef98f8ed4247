using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using Xunit;

namespace ConfigurationManager.Tests
{
    // The requests the registration screens send, in the codes they send them with (SiteRegistrationViewModel,
    // UserRegistrationViewModel), through ConfigurationMan and back to the messenger.
    public class RegistrationTests
    {
        private static List<BaseObj> Added(TestConfigurationMan cm, REQ_TYPE req, SUB_REQ_TYPE sub, BaseObj obj)
        {
            return ((IEnumerable<BaseObj>)cm.WaitFor("AddUnitList", () => cm.RequestCall(req, sub, new List<BaseObj> { obj }))).ToList();
        }

        [Fact]
        public void AddSiteGetsANewUuidUnderItsParent()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var site = new Site(Guid.Empty, DEF_VALUE.DEFAULT_SITE_UID);
                site.Name = cm.GetNewName(site);
                site.SystemGuid = DEF_VALUE.LOCAL_SYSTEM_GUID;
                var added = (Site)Added(cm, REQ_TYPE.ADD, (SUB_REQ_TYPE)ConfigSubCode.ADD_UNIT, site).Single();
                Assert.NotEqual(Guid.Empty, added.Uuid);
                Assert.Equal(DEF_VALUE.DEFAULT_SITE_UID, added.ParentUuid);
                Assert.Same(added, cm.GetUnitWithUID(added.Uuid));
            }
        }

        [Fact]
        public void DeletingAUserGroupDeletesItsUsers()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var group = new UserGroup(Guid.Empty, Guid.Empty) { ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID, m_nPermission = USER_CAP.CAP_ACCESS_MONITORING };
                group.Name = cm.GetNewName(group);
                var addedGroup = (UserGroup)Added(cm, REQ_TYPE.INSERT, SUB_REQ_TYPE.UNITGROUP, group).Single();

                var user = new User(Guid.Empty, addedGroup.Uuid) { Name = "operator" + Guid.NewGuid().ToString("N").Substring(0, 6), m_strPassword = "Oper#2468", m_nPermission = addedGroup.m_nPermission };
                var addedUser = Added(cm, REQ_TYPE.INSERT, SUB_REQ_TYPE.USER, user).Single();
                Assert.NotNull(cm.GetConfigWithUID(addedUser.Uuid));

                cm.WaitFor("DeleteUnitList", () => cm.RequestCall(REQ_TYPE.DELETE, SUB_REQ_TYPE.UNITGROUP, new List<BaseObj> { addedGroup }));
                Assert.Null(cm.GetConfigWithUID(addedGroup.Uuid));
                Assert.Null(cm.GetConfigWithUID(addedUser.Uuid));
            }
        }
    }
}
