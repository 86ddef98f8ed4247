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
            using (var cm = new TestConfigurationMan())
                Assert.Equal(code, (int)cm.LogIn(id, password)[0]);
        }
    }
}
