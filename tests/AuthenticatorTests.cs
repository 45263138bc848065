using System;
using SelroVel.Identity.Client.Desktop;
using Xunit;

namespace Security.Tests
{
    public class AuthenticatorTests
    {
        private readonly JadeSsoAuthenticator _authenticator =
            new JadeSsoAuthenticator(Environment.GetEnvironmentVariable("ClientId"), Environment.GetEnvironmentVariable("Tenant"));

        [Fact]
        public void LogoffWithNoAccountSucceeds()
        {
            // A first Logoff removes any account that another test left; the second meets an empty cache.
            _authenticator.Logoff();
            Assert.True(_authenticator.Logoff());
            _authenticator.GetLastError(out string error, out string errorDetail);
            Assert.Equal(string.Empty, error);
            Assert.Equal(string.Empty, errorDetail);
        }
    }
}
