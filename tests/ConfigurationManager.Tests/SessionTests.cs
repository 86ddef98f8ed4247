using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using Xunit;

namespace ConfigurationManager.Tests
{
    // The requests of the log-in window, the start-mode page, the password change, the option window and the main
    // window's close (LogInViewModel, SelectPageViewModel, PasswordChangeViewModel, OptionViewModel, MainWindowViewModel).
    public class SessionTests
    {
        [Fact]
        public void LogInWithTheAdministratorSucceeds()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
                Assert.Equal("admin", cm.GetLoginUser().Name);
        }

        [Theory]
        [InlineData("admin", "wrong#2468", (int)RES_CODE.NO_NOTMATCH_PW)]
        public void LogInIsRefusedWithTheCodeLogInViewModelKnows(string id, string password, int code)
        {
            using (var cm = new TestConfigurationMan())
                Assert.Equal(code, (int)cm.LogIn(id, password)[0]);
        }

        [Fact]
        public void TheLogInWindowIsPrefilledFromTheSavedLogInInfo()
        {
            using (TestConfigurationMan.LoggedIn())
            using (var cm = new TestConfigurationMan())
                Assert.Equal("admin", ((LogInInfo)cm.WaitFor("OnGetLogInInfo", () => cm.RequestCall(REQ_TYPE.CONFIG, SUB_REQ_TYPE.GET_LOGIN_IF, null))).m_strID);
        }

        // Log-out (SelectPage quit, Progress OK, LogInViewModel after a lost connection) and the close notice end a
        // session without an answer; a log-out taken for a log-in would pop up "wrong ID" before the next log-in's answer.
        [Fact]
        public void EndingASessionIsNotAnsweredAsALogIn()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                cm.RequestCall(REQ_TYPE.REQ_LOGOUT, SUB_REQ_TYPE.NONE, null);
                cm.RequestCall(REQ_TYPE.MAIN, SUB_REQ_TYPE.LOG_OUT, null);
                cm.RequestCall(REQ_TYPE.CONFIG_SEND_MONITORING, SUB_REQ_TYPE.CONFIG_SEND_EXIT, null);
                Assert.Contains((int)cm.LogIn("admin", "Config#2468")[0], new[] { 0, (int)RES_CODE.UNITHELPER_ERR_NOT_FOUND });
            }
        }

        [Fact]
        public void PasswordChangeChecksTheOldAndTheNewPassword()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var id = "pw" + Guid.NewGuid().ToString("N").Substring(0, 8);
                var user = new User(Guid.Empty, DEF_VALUE.DEFAULT_USER_GROUP_UID) { Name = id, m_strPassword = "Oper#2468" };
                cm.WaitFor("AddUnitList", () => cm.RequestCall(REQ_TYPE.INSERT, SUB_REQ_TYPE.USER, new List<BaseObj> { user }));
                Func<string, string, object> change = (oldPw, newPw) => cm.WaitFor("OnPasswordChangeResponse", () => cm.RequestCall(REQ_TYPE.PASSWORD_CHANGE_REQUEST, SUB_REQ_TYPE.NONE,
                    new List<BaseObj> { new PasswordChangeInfo { m_strUserID = id, m_strOldPassword = oldPw, m_strNewPassword = newPw } }));

                Assert.Equal((int)RES_CODE.NO_NOTMATCH_PW, (int)change("Wrong#2468", "Newer#9753"));
                Assert.NotEqual(0, (int)change("Oper#2468", "1111"));
                Assert.Equal(0, (int)change("Oper#2468", "Newer#9753"));
                using (var other = new TestConfigurationMan())
                    Assert.Equal(0, (int)other.LogIn(id, "Newer#9753")[0]);
            }
        }

        // After the management server's allowed failures (5) the ID is locked for the client settings' time, the right
        // password included. Its own user, so that admin stays open for the other tests.
        [Fact]
        public void AfterTheAllowedFailuresEvenTheRightPasswordIsLockedOut()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var id = "lock" + Guid.NewGuid().ToString("N").Substring(0, 8);
                var user = new User(Guid.Empty, DEF_VALUE.DEFAULT_USER_GROUP_UID) { Name = id, m_strPassword = "Oper#2468" };
                cm.WaitFor("AddUnitList", () => cm.RequestCall(REQ_TYPE.INSERT, SUB_REQ_TYPE.USER, new List<BaseObj> { user }));
                using (var other = new TestConfigurationMan())
                {
                    for (int i = 0; i < 5; i++)
                        other.LogIn(id, "Wrong#2468");
                    var res = other.LogIn(id, "Oper#2468");
                    Assert.Equal(704, (int)res[0]);
                    Assert.NotEqual(0, (int)res[1]);
                    Assert.Equal(5, (int)res[2]);
                }
            }
        }

        [Fact]
        public void OptionsShowTheSystemInfoAndApplyIt()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
            {
                var units = (IEnumerable<BaseObj>)cm.WaitFor("GetUnitList", () => cm.RequestCall(REQ_TYPE.MANAGED, SUB_REQ_TYPE.OPTION_INFO, new List<BaseObj>()));
                Assert.Single(units.OfType<ManagementServer>());
                var info = units.OfType<SystemInfo>().Single();
                var original = info.m_bViewCamName2;
                try
                {
                    info.m_bViewCamName2 = !original;
                    var updated = (IEnumerable<BaseObj>)cm.WaitFor("UpdateUnitList", () => cm.RequestCall(REQ_TYPE.SET, SUB_REQ_TYPE.SYSTEM_INFO, new List<BaseObj> { info }));
                    Assert.Equal(!original, updated.OfType<SystemInfo>().Single().m_bViewCamName2);
                    using (var other = TestConfigurationMan.LoggedIn())
                        Assert.Equal(!original, ((SystemInfo)other.GetConfigWithUID(info.Uuid)).m_bViewCamName2);
                }
                finally
                {
                    info.m_bViewCamName2 = original;
                    cm.WaitFor("UpdateUnitList", () => cm.RequestCall(REQ_TYPE.SET, SUB_REQ_TYPE.SYSTEM_INFO, new List<BaseObj> { info }));
                }
            }
        }
    }
}
