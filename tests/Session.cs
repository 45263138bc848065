using System;
using SelroVel.Identity.Client.Desktop;
using Xunit;

// The tests share one token cache, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    /// <summary>
    /// The users of stubs/EntraId/users.json, and the settings that run.sh exports.
    /// </summary>
    static class Session
    {
        public const string User = "adele.vance@selrovel.example";
        public const string CloudOnlyUser = "cloud.only@selrovel.example";
        public static readonly string ClientId = Environment.GetEnvironmentVariable("ClientId");
        public static readonly string Tenant = Environment.GetEnvironmentVariable("Tenant");

        /// <summary>
        /// Signs the user on through the sign-in stand-in, as run.sh start does. The Logoff first
        /// removes the accounts that earlier sign-ons left, so Logon finds this one.
        /// </summary>
        public static void SignIn(string userName, string password)
        {
            new JadeSsoAuthenticator(ClientId, Tenant).Logoff();
            Assert.Equal(0, global::SignIn.Program.Main(new[] { userName, password }));
        }

        public static JadeSsoAuthenticator Logon(string userName, string password, out string token)
        {
            SignIn(userName, password);
            var authenticator = new JadeSsoAuthenticator(ClientId, Tenant);
            Assert.True(authenticator.Logon(out string _, out token));
            return authenticator;
        }
    }
}
