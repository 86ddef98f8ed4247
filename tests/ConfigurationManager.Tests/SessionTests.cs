using System.Collections.Generic;
using CommonLib;
using CommonLib.Control;
using Xunit;

namespace ConfigurationManager.Tests
{
    public class SessionTests
    {
        [Fact]
        public void LogInWithTheAdministratorSucceeds()
        {
            using (var cm = TestConfigurationMan.LoggedIn())
                Assert.Equal("admin", cm.GetLoginUser().Name);
        }

        [Theory]
        [InlineData("admin", "wrong#2468", 701)]
        [InlineData("nobody", "Config#2468", 700)]
        public void LogInIsRefusedWithTheCodeLogInViewModelKnows(string id, string password, int code)
        {
            using (var cm = new TestConfigurationMan(new Infrastructure.MessengerService()))
            {
                var info = new LogInInfo { m_strID = id, m_strPassword = password };
                var res = (object[])cm.WaitFor("LogInResponse", () => cm.RequestCall(REQ_TYPE.MAIN, SUB_REQ_TYPE.LOG_IN, new List<BaseObj> { info }));
                Assert.Equal(code, (int)res[0]);
            }
        }
    }
}
