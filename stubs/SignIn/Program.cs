// Stand-in for MSAL's interactive sign-in window. On .NET Framework that window is Internet Explorer's
// control, which Mono can't host, so this signs a user on with a user name and password instead, into the
// same token cache, where Logon finds the account and refreshes it silently.
using System;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Identity.Client;
using SelroVel.Identity.Client.Desktop;

namespace SignIn
{
    public static class Program
    {
        /// <summary>
        /// SignIn.exe userName password: prints the signed-on user, or the error and returns 1.
        /// </summary>
        public static int Main(string[] args)
        {
            // The async work runs on a thread-pool thread, as in the library, so that a caller's
            // synchronization context can't deadlock the wait.
            return Task.Run(() => SignOnAsync(args[0], args[1])).GetAwaiter().GetResult();
        }

        private static async Task<int> SignOnAsync(string userName, string password)
        {
            // ClientId and Tenant are read as run_jade_sso's Program reads them.
            var clientId = Environment.GetEnvironmentVariable("ClientId", EnvironmentVariableTarget.User) ?? Environment.GetEnvironmentVariable("ClientId");
            var tenant = Environment.GetEnvironmentVariable("Tenant", EnvironmentVariableTarget.User) ?? Environment.GetEnvironmentVariable("Tenant");
            // The library's own InitializeEntraID builds the client application and registers the
            // token cache, so both are exactly those that Logon uses.
            var authenticator = new JadeSsoAuthenticator(clientId, tenant);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            var initialize = typeof(JadeSsoAuthenticator).GetMethod("InitializeEntraID", flags);
            if (!await (Task<bool>)initialize.Invoke(authenticator, new object[] { clientId, tenant }))
            {
                authenticator.GetLastError(out string error, out string errorDetail);
                Console.Error.WriteLine(error + Environment.NewLine + errorDetail);
                return 1;
            }
            var clientApp = (IPublicClientApplication)typeof(JadeSsoAuthenticator).GetField("_clientApp", flags).GetValue(authenticator);
            try
            {
                var result = await clientApp.AcquireTokenByUsernamePassword(new[] { "user.read" }, userName, password).ExecuteAsync();
                Console.WriteLine("Signed on: " + result.Account.Username);
                return 0;
            }
            catch (MsalException ex)
            {
                Console.Error.WriteLine("Sign-on failed: " + ex.Message);
                return 1;
            }
        }
    }
}
