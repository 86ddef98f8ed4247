using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using Xunit;

namespace ConfigurationManager.Tests
{
    // The requests of the System Manager screens (UserRegistrationViewModel with UserInfoViewModel, LDAPRegistrationViewModel,
    // SystemManagementLicenseViewModel, SystemManagementServerOptionViewModel, SystemManagementSSLViewModel), in their codes.
    public class SystemManagerTests
    {
        private static List<BaseObj> Send(TestConfigurationMan cm, string answer, REQ_TYPE req, SUB_REQ_TYPE sub, params BaseObj[] objs)
        {
            return ((IEnumerable<BaseObj>)cm.WaitFor(answer, () => cm.RequestCall(req, sub, objs.ToList()))).ToList();
        }

        [Fact]
        public void AUserIdIsTakenFromRegistrationUntilTheUserIsDeleted()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var id = "user" + Guid.NewGuid().ToString("N").Substring(0, 8);
                Assert.False(cm.IsDuplicateUserID(id));
                var user = Send(cm, "AddUnitList", REQ_TYPE.INSERT, SUB_REQ_TYPE.USER, new User(Guid.Empty, DEF_VALUE.DEFAULT_USER_GROUP_UID) { Name = id, m_strPassword = "Oper#2468" }).Single();
                Assert.True(cm.IsDuplicateUserID(id));
                Assert.True(cm.IsDuplicateUserID("admin"));

                var deleted = Send(cm, "DeleteUnitList", REQ_TYPE.DELETE, SUB_REQ_TYPE.USER, user);
                Assert.Equal(user.Uuid, deleted.Single().Uuid);
                Assert.Null(cm.GetConfigWithUID(user.Uuid));
                Assert.False(cm.IsDuplicateUserID(id));
            }
        }

        [Fact]
        public void EditedRightsPasswordAndServerListReachTheServer()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var group = new UserGroup(Guid.Empty, Guid.Empty) { ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID, m_nPermission = USER_CAP.CAP_ACCESS_MONITORING };
                group.Name = cm.GetNewName(group);
                group = (UserGroup)cm.GetConfigWithUID(Send(cm, "AddUnitList", REQ_TYPE.INSERT, SUB_REQ_TYPE.UNITGROUP, group).Single().Uuid);
                group.m_nPermission |= USER_CAP.PERM_SETUP;
                var updatedGroup = (UserGroup)Send(cm, "UpdateUnitList", REQ_TYPE.UPDATE, SUB_REQ_TYPE.UNITGROUP, group).Single();
                Assert.Equal(group.m_nPermission, updatedGroup.m_nPermission);

                var added = new User(Guid.Empty, DEF_VALUE.DEFAULT_USER_GROUP_UID) { Name = "user" + Guid.NewGuid().ToString("N").Substring(0, 8), m_strPassword = "Oper#2468" };
                var user = (User)cm.GetConfigWithUID(Send(cm, "AddUnitList", REQ_TYPE.INSERT, SUB_REQ_TYPE.USER, added).Single().Uuid).Copy();
                user.m_strPassword = "Edit#9753";
                Send(cm, "UpdateUnitList", REQ_TYPE.UPDATE, SUB_REQ_TYPE.USER, user);
                user.m_lstServerInfo = new List<User.ServerInfo> { new User.ServerInfo { m_strServerIp = "192.168.2.10", m_nServerPort = 9000, m_strId = "admin" } };
                user.m_bEncryption = true;
                var updatedUser = (User)Send(cm, "UpdateUnitList", REQ_TYPE.REQ_GET_SINGLE_INFO, SUB_REQ_TYPE.SUB_REQ_USER, user).Single();
                Assert.Equal("192.168.2.10", updatedUser.m_lstServerInfo.Single().m_strServerIp);
                Assert.Equal("192.168.2.10", ((User)cm.GetConfigWithUID(user.Uuid)).m_lstServerInfo.Single().m_strServerIp);
                using (var other = new TestConfigurationMan())
                    Assert.Equal(0, (int)other.LogIn(user.Name, "Edit#9753")[0]);
            }
        }

        [Fact]
        public void AnLdapServerIsRegisteredEditedAndDeleted()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var sub = (SUB_REQ_TYPE)CrossRef.SUB_REQ_TYPE_GET_LDAP_INFO;
                var ldap = new LDAPServerInfo { ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID, m_strLDAPurl = "ldap://directory.local", m_nPort = 389, m_strID = "cn=admin", m_strPassword = "Ldap#2468" };
                ldap.Name = cm.GetNewName(ldap);
                ldap.ltUserAttribute.Add("uid");
                var added = (LDAPServerInfo)Send(cm, "AddUnitList", REQ_TYPE.MULTI_ADD, sub, ldap).Single();
                Assert.StartsWith("LDAPServer", added.Name);

                ldap = (LDAPServerInfo)cm.GetConfigWithUID(added.Uuid).Copy();
                ldap.m_nPort = 636;
                ldap.ltUserAttribute.Add("mail");
                var updated = (LDAPServerInfo)Send(cm, "UpdateUnitList", REQ_TYPE.MULTI_UPDATE, sub, ldap).Single();
                Assert.Equal(636u, updated.m_nPort);
                Assert.Equal(new[] { "uid", "mail" }, updated.ltUserAttribute);
                Assert.Equal(636u, ((LDAPServerInfo)cm.GetConfigWithUID(ldap.Uuid)).m_nPort);
                Assert.Equal(new[] { "uid", "mail" }, ((LDAPServerInfo)cm.GetConfigWithUID(ldap.Uuid)).ltUserAttribute);

                Send(cm, "DeleteUnitList", REQ_TYPE.MULTI_DELETE, sub, ldap);
                Assert.Null(cm.GetConfigWithUID(ldap.Uuid));
            }
        }

        [Fact]
        public void TheLicenceInformationReachesTheLicenceScreen()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var res = (RequestObj)cm.WaitFor("OnResponse", () => cm.RequestCall(REQ_TYPE.REQ_GET_LICENSE_INFO, SUB_REQ_TYPE.UNIT_UNDEFINE, new List<BaseObj>()));
                Assert.Equal(REQ_TYPE.REQ_GET_LICENSE_INFO, res.m_nCommand);
                Assert.Equal(RES_CODE.ACCESS_DENIED, res.m_nResCode);
                Assert.Empty(res.m_lstData);
            }
        }

        [Fact]
        public void ServerOptionsAreAppliedToTheManagementServerAndClientConfig()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var units = Send(cm, "GetUnitList", REQ_TYPE.GET_UNIT_LIST, SUB_REQ_TYPE.ALL_UNIT);
                var server = units.OfType<ManagementServer>().Single().Copy();
                var config = units.OfType<ClientConfig>().Single().Copy();
                server.m_nLogExpireDay = server.m_nLogExpireDay == 30 ? 60 : 30;
                config.m_bKeepDeviceEvent = !config.m_bKeepDeviceEvent;
                var updated = Send(cm, "UpdateUnitList", REQ_TYPE.UPDATE_UNIT, SUB_REQ_TYPE.MANAGEMENT_SERVER, server, config);
                Assert.Equal(server.m_nLogExpireDay, updated.OfType<ManagementServer>().Single().m_nLogExpireDay);
                Assert.Equal(server.m_nLogExpireDay, ((ManagementServer)cm.GetUnitWithUID(server.Uuid)).m_nLogExpireDay);
                Assert.Equal(config.m_bKeepDeviceEvent, ((ClientConfig)cm.GetConfigWithUID(config.Uuid)).m_bKeepDeviceEvent);
            }
        }

        // The stand-in network has one recording server: registered here unless another test did (the store is process-wide).
        [Fact]
        public void ARecordingServersSslOptionIsReadSetAndGetsACertificate()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var ms = Send(cm, "GetUnitList", REQ_TYPE.GET_UNIT_LIST, SUB_REQ_TYPE.ALL_UNIT).OfType<Recorder>().FirstOrDefault(r => r.RecorderType == RECORDER_TYPE.MEDIA_SEVER);
                if (ms == null)
                {
                    ms = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.MEDIA_SEVER);
                    ms.NetInfo.SetAddress(ADDRESS_TYPE.IP, "192.168.1.121", 0);
                    ms.NetInfo.m_strID = "admin";
                    ms.NetInfo.m_strPassword = "Rec#2468";
                    ms = (Recorder)((RequestObj)cm.WaitFor("OnResponse", () => cm.RequestCall(REQ_TYPE.INSERT_UNIT, SUB_REQ_TYPE.RECORDING_SERVER, new List<BaseObj> { ms }))).m_lstData[0];
                }
                var sub = (SUB_REQ_TYPE)MsSubReqType.GET_SSL_OPTION_CONFIG;
                var got = (ObjectList)cm.WaitFor("UpdateRecordingServerSSLoption", () => cm.RequestCall(REQ_TYPE.GET_UNIT_LIST, sub, new List<BaseObj> { ms }));
                Assert.Equal(ms.Uuid.ToString(), got.DbGuid);

                var cfg = got.MsSSLCfg.Single();
                cfg.UseSSL = cfg.UseSSL == 0 ? 1u : 0u;
                var set = new ObjectList { DbGuid = got.DbGuid, MsSSLCfg = new[] { cfg }, DiskInfo = new[] { new DiskInfo { DbParentGuid = got.DbGuid } } };
                cm.WaitFor("UpdateRecordingServerSSLoption", () => cm.RequestCall(REQ_TYPE.UPDATE_UNIT, sub, set));
                got = (ObjectList)cm.WaitFor("UpdateRecordingServerSSLoption", () => cm.RequestCall(REQ_TYPE.GET_UNIT_LIST, sub, new List<BaseObj> { ms }));
                Assert.Equal(cfg.UseSSL, got.MsSSLCfg.Single().UseSSL);

                var pem = System.IO.Path.GetTempFileName();
                System.IO.File.WriteAllText(pem, "-----BEGIN CERTIFICATE-----\nMIIB\n-----END CERTIFICATE-----\n");
                Func<string, RES_CODE> install = path =>
                {
                    var file = new FileManageCtrl { Uuid = ms.Uuid };
                    file.m_lstFile.Add(new FileManageCtrl.FileItem { m_nFileType = FILE_TYPE.SSL_CERTIFICATE, m_strFilePath = path });
                    return ((RequestObj)cm.WaitFor("ResSSLFileInstall", () => cm.RequestCall(REQ_TYPE.FILE_MANAGE, SUB_REQ_TYPE.NONE, new List<BaseObj> { file }))).m_nResCode;
                };
                Assert.Equal(RES_CODE.SUCCESS, install(pem));
                Assert.NotEqual(RES_CODE.SUCCESS, install(pem + ".missing"));
            }
        }
    }
}
