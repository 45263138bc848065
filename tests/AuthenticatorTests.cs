using SelroVel.Identity.Client.Desktop;
using Xunit;

namespace Security.Tests
{
    public class AuthenticatorTests
    {
        [Fact]
        public void LogoffRemovesEveryAccount()
        {
            // Two users signed on over time, with no Logoff between them.
            Session.SignIn(Session.User, "Adele-Pass-1");
            Assert.Equal(0, global::SignIn.Program.Main(new[] { Session.CloudOnlyUser, "Cloud-Pass-2" }));
            var authenticator = new JadeSsoAuthenticator(Session.ClientId, Session.Tenant);
            Assert.True(authenticator.Logoff());
            // No account is left for a silent Logon; the interactive one can't open here.
            Assert.False(authenticator.Logon(out string _, out string _));
            // A Logoff with no account left succeeds too.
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
