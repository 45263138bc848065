using SelroVel.Identity.Client.Desktop;
using Xunit;

namespace Security.Tests
{
    public class AuthenticatorTests
    {
        [Fact]
        public void LogoffWithNoAccountSucceeds()
        {
            var authenticator = new JadeSsoAuthenticator(Session.ClientId, Session.Tenant);
            // The first Logoff removes the account that another test left; the second meets an empty cache.
            authenticator.Logoff();
            Assert.True(authenticator.Logoff());
            authenticator.GetLastError(out string error, out string errorDetail);
            Assert.Equal(string.Empty, error);
            Assert.Equal(string.Empty, errorDetail);
        }

        [Fact]
        public void GetMoreNamesNeedsLogonAndAllowsNoSamName()
        {
            var authenticator = new JadeSsoAuthenticator(Session.ClientId, Session.Tenant);
            Assert.False(authenticator.GetMoreNames(out string _, out string _));
            authenticator.GetLastError(out string error, out string _);
            Assert.Equal("Not logged on", error);

            authenticator = Session.Logon(Session.CloudOnlyUser, "Cloud-Pass-2", out string _);
            Assert.True(authenticator.GetMoreNames(out string displayName, out string samName));
            Assert.Equal("Cloud Only", displayName);
            Assert.Null(samName);
        }
    }
}
