/*
 * Signs a desktop user in to Microsoft Entra ID through MSAL, reads extra names for that user from
 * Microsoft Graph, and checks a supplied ID token against the directory's published signing keys.
 * JadeSsoAuthenticator and JadeSsoValidator share a base that holds the application and directory
 * IDs and a last-error pair, which the public calls set and callers read through GetLastError
 * after a false result. Logon and Logoff block on async helpers, and each helper first rebuilds
 * the MSAL client and attaches a persistent token cache. GetMoreNames uses the result that a
 * successful Logon stores, so it works only after Logon and before Logoff.
 */
using Microsoft.Identity.Client;
using Microsoft.Identity.Client.Extensions.Msal;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using static System.Environment;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.IdentityModel.Tokens;

namespace SelroVel.Identity.Client.Desktop
{
    /// <summary>
    /// Holds the IDs both subclasses need and the error pair their calls write; the pair starts as
    /// null until some call sets it.
    /// </summary>
    public abstract class JadeSsoAccessor
    {
        protected string LastError { get; set; }
        protected string LastErrorDetail { get; set; }
        protected string ApplicationID { get; set; }
        protected string DirectoryID { get; set; }
        /// <summary>
        /// The IDs are stored as given; a null or malformed value shows up only later, when MSAL or
        /// token validation rejects it.
        /// </summary>
        protected JadeSsoAccessor(string applicationID, string directoryID)
        {
            ApplicationID = applicationID;
            DirectoryID = directoryID;
        }
        [Description(
            "GetLastError retrieves information about the result of the last\n" +
            "call to a public api of the JadeSsoAuthenticator and JadeSsoValidator classes"
        )]
        public void GetLastError(out string error, out string errorDetail)
        {
            error = LastError;
            errorDetail = LastErrorDetail;
        }
    }
    [Description("The JadeSsoAuthenticator class exposes simple Logon/Logoff functionality for Azure Active Directory (Entra ID)")]
    public class JadeSsoAuthenticator : JadeSsoAccessor
    {
        /// <summary>
        /// Replaced by every InitializeEntraID call, so each Logon or Logoff works with a freshly
        /// built client.
        /// </summary>
        private IPublicClientApplication _clientApp;
        /// <summary>
        /// The access token GetMoreNames sends to Graph is issued for this scope.
        /// </summary>
        private readonly string[] _scopes = { "user.read"};
        /// <summary>
        /// Set only by a successful Logon and cleared by Logoff and at the start of every Logon;
        /// GetMoreNames refuses to run while it is null.
        /// </summary>
        private AuthenticationResult _authenticationResult;
        public JadeSsoAuthenticator(string applicationID, string directoryID) : base(applicationID, directoryID) { }
        [Description(
            "Logon gets an authenticated token from Entra ID (or local cache) if successful, the userName returned is\n" +
            "authenticated by Entra ID. The token will be locally cached (potentially with an expiry time)\n" +
            "If this fails, the description of the condition or problem may be retrieved by calling GetLastError()\n"
            )]
        public bool Logon(out string userName, out string token)
        {
            // Cleared first so a failed Logon leaves no earlier session that GetMoreNames could
            // still use.
            _authenticationResult = null;
            // Task.Run moves the async work onto a thread-pool thread, so its continuations do not
            // need the calling thread that is blocked here.
            var authResult = Task.Run(() => LogonAsync()).GetAwaiter().GetResult();
            // A result needs both an account and an ID token; otherwise both outputs are null and
            // the error pair explains why.
            if (authResult?.Account != null && authResult.IdToken != null)
            {
                _authenticationResult = authResult;
                userName = authResult.Account.Username;
                token = authResult.IdToken;
                return true;
            }
            userName = null;
            token = null;
            return false;
        }
        /// <summary>
        /// Tries the cache silently first and falls back to an interactive sign-in only when MSAL
        /// reports that user interaction is required.
        /// </summary>
        private async Task<AuthenticationResult> LogonAsync()
        {
            if (!await InitializeEntraID(ApplicationID, DirectoryID))
            {
                return null;
            }
            AuthenticationResult authResult;
            try
            {
                // With no cached account this is null, and MSAL's silent call then throws
                // MsalUiRequiredException, which leads to the interactive path.
                var account = (await _clientApp.GetAccountsAsync()).FirstOrDefault();
                // WithForceRefresh(true) bypasses any cached access token and redeems the refresh
                // token, so every silent Logon returns newly issued tokens.
                authResult = await _clientApp.AcquireTokenSilent(_scopes, account).WithForceRefresh(true).ExecuteAsync();
            }
            catch (MsalUiRequiredException)
            {
                try
                {
                    // SelectAccount shows the account picker even when one account is already
                    // signed in.
                    authResult = await _clientApp.AcquireTokenInteractive(_scopes).WithPrompt(Prompt.SelectAccount).ExecuteAsync();
                }
                catch (MsalClientException tEx)
                {
                    // This is the MSAL error code raised when the user closes the sign-in window.
                    if (tEx.ErrorCode == "authentication_canceled")
                    {
                        LastError = "User Cancelled Authentication";
                        LastErrorDetail = string.Empty;
                    }
                    else
                    {
                        LastError = "Error Acquiring Token Interactively";
                        LastErrorDetail = tEx.ToString();
                    }
                    return null;
                }
                catch (Exception ex)
                {
                    LastError = "Error Acquiring Token Interactively";
                    LastErrorDetail = ex.ToString();
                    return null;
                }
            }
            catch (Exception ex)
            {
                LastError = "Error Acquiring Token Silently";
                LastErrorDetail = ex.ToString();
                return null;
            }
            LastError = "Success ";
            LastErrorDetail = string.Empty;
            return authResult;
        }

        [Description(
            "Logoff will delete the token from token cache. This means that a subsequent call to\n" +
            "Any subsequent Logon will be forced to interactively acquire a new token from Entra ID."
            )]
        public bool Logoff()
        {
            // Cleared before the cache is touched, so GetMoreNames stops working even when removal
            // fails.
            _authenticationResult = null;
            return Task.Run(() => LogoffAsync()).GetAwaiter().GetResult();
        }
        private async Task<bool> LogoffAsync()
        {
            // Stays true when the cache holds no accounts, so a Logoff with nothing cached still
            // succeeds.
            bool successful = true;
            if (!await InitializeEntraID(ApplicationID, DirectoryID))
            {
                return false;
            }
            var accounts = await _clientApp.GetAccountsAsync();
            foreach (var account in accounts)
            {
                try
                {
                    // Every cached account is removed, so that no later Logon is signed in silently
                    // as an account that an earlier sign-in left. The loop stops at the first failure.
                    await _clientApp.RemoveAsync(account);
                }
                catch (Exception ex)
                {
                    LastError = "Error Logging off user";
                    LastErrorDetail = ex.ToString();
                    successful = false;
                    break;
                }
            }
            // On failure the error set inside the loop is kept for GetLastError.
            if (successful)
            {
                LastError = string.Empty;
                LastErrorDetail = string.Empty;
            }
            return successful;
        }
        /// <summary>
        /// Builds the public client for the given application against the public cloud, with
        /// authority validation turned on, and binds its user token cache to persistent storage.
        /// That storage lets a later process find the account and sign in silently.
        /// </summary>
        private async Task<bool> InitializeEntraID(string applicationID, string directoryID)
        {
            try
            {
                _clientApp = PublicClientApplicationBuilder
                    .Create(applicationID)
                    .WithDefaultRedirectUri()
                    .WithAuthority(AzureCloudInstance.AzurePublic, directoryID, true)
                    .Build();
                if (_clientApp != null)
                {
                    // The cache file lives under the user's local application data folder.
                    var cachePath = GetFolderPath(SpecialFolder.LocalApplicationData) + @"\SelroVel\msalcache";
                    // On Linux the cache is kept in the Secret Service keyring; Windows ignores these
                    // properties and keeps its DPAPI-protected file.
                    var storageProperties = new StorageCreationPropertiesBuilder("Token_Cache", cachePath)
                        .WithLinuxKeyring("com.selrovel.identity.tokencache", MsalCacheHelper.LinuxKeyRingDefaultCollection,
                            "SelroVel MSAL token cache", new KeyValuePair<string, string>("Product", "SelroVel"),
                            new KeyValuePair<string, string>("Cache", "msalcache"))
                        .Build();
                    var msalCacheHelper = await MsalCacheHelper.CreateAsync(storageProperties);
                    msalCacheHelper.RegisterCache(_clientApp.UserTokenCache);
                }
            }
            catch (Exception ex)
            {
                LastError = "Failed to initialize with Entra ID";
                LastErrorDetail = ex.ToString();
                return false;
            }
            // Also covers a builder that returned null without throwing.
            if (_clientApp == null)
            {
                LastError = "Failed to initialize with Entra ID";
                LastErrorDetail = "Entra ID did not return an Application";
                return false;
            }
            LastError = string.Empty;
            LastErrorDetail = string.Empty;
            return true;
        }

        /// <summary>
        /// Asks Graph for the signed-in user's display name and on-premises account name, using the
        /// access token from the last successful Logon.
        /// </summary>
        public bool GetMoreNames(out string displayName, out string samName)
        {
            const string graphApiUri = "https://graph.microsoft.com/v1.0/me?$select=onPremisesSamAccountName,displayName";
            displayName = string.Empty;
            samName = string.Empty;
            // Both outputs stay empty when no Logon has succeeded.
            if (_authenticationResult == null)
            {
                LastError = "Not logged on";
                LastErrorDetail = string.Empty;
                return false;
            }

            try
            {
                // Sends the access token, not the ID token, as Graph accepts only access tokens;
                // an error status or a body that is not JSON throws and is caught below.
                dynamic me = JObject.Parse(
                    Task.Run(() => GetHttpContentWithToken(graphApiUri, _authenticationResult.AccessToken)).GetAwaiter()
                        .GetResult());
                if (me != null)
                {
                    displayName = me.displayName;
                    samName = me.onPremisesSamAccountName; 
                }
            }
            catch (Exception ex)
            {
                LastError = "Failed to access data from Entra ID";
                LastErrorDetail = ex.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses a new HttpClient for each request and disposes it along with the request and
        /// response.
        /// </summary>
        private static async Task<string> GetHttpContentWithToken(string url, string token)
        {
            using (var httpClient = new HttpClient())
            using (var request = new HttpRequestMessage(HttpMethod.Get, url))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                using (var response = await httpClient.SendAsync(request))
                {
                    // An error status from Graph (a rejected or expired token, or throttling) throws,
                    // so GetMoreNames fails rather than reading the error body as the user.
                    response.EnsureSuccessStatusCode();
                    return await response.Content.ReadAsStringAsync();
                }
            }
        }
    }

    [Description("The JadeSsoValidator class exposes a check facility that an ID token is signed by the expected Entra ID Directory (tenant)")]
    public class JadeSsoValidator : JadeSsoAccessor
    {
        public JadeSsoValidator(string applicationID, string directoryID) : base(applicationID, directoryID) { }
        [Description(
            "ValidateUser checks that the token Id passed in is valid\n" +
            "Validation checks that:\n" +
            "1. The token is signed by the expected directory\n" +
            "2. That it was issued by the expected directory\n" +
            "3. That the token is not expired\n" +
            "It will not perform any UI interaction with the user - and is appropriate\n" +
            "for a Server-side check on the value that was retrieved from client side\n")]
        public bool ValidateUser(string username, string token)
        {
            // Empty input fails at once, before any network call.
            if (String.IsNullOrEmpty(username) || String.IsNullOrEmpty(token))
            {
                LastError = "Validation failed";
                LastErrorDetail = "No Token supplied";
                return false;
            }
            // Both strings come from DirectoryID: the first locates the tenant's discovery
            // document, and the second is the v2.0 issuer that must match the token's iss claim
            // exactly, so a token from another tenant or the v1.0 endpoint fails.
            var metadataAddress = String.Format(CultureInfo.InvariantCulture, "https://login.microsoftonline.com/{0}/.well-known/openid-configuration", DirectoryID);
            var authority = String.Format(CultureInfo.InvariantCulture, "https://login.microsoftonline.com/{0}/v2.0", DirectoryID);
            OpenIdConnectConfiguration discoveryDocument;
            TokenValidationParameters validationParameters;
            try
            {
                // A new ConfigurationManager is created on every call, so the discovery document
                // and its signing keys are fetched over the network each time.
                discoveryDocument = new ConfigurationManager<OpenIdConnectConfiguration>(metadataAddress, new OpenIdConnectConfigurationRetriever()).GetConfigurationAsync().Result;
            }
            catch(Exception ex)
            {
                LastError = "Validation failed";
                LastErrorDetail = ex.ToString();
                return false;    
            }

            // The audience is ApplicationID because an ID token is issued to the client
            // application; lifetime is checked with the handler's default clock skew.
            validationParameters =new TokenValidationParameters()
            {
                ValidateIssuer = true,
                ValidateAudience = true,
                ValidateLifetime = true,
                IssuerSigningKeys = discoveryDocument.SigningKeys.ToArray(), 
                ValidIssuer = authority,
                ValidAudience = ApplicationID
            };
            try
            {
                var tokenHandler = new JwtSecurityTokenHandler();
                // Throws on a bad signature, a wrong issuer or audience, or an expired token, and
                // the catch below records the reason.
                tokenHandler.ValidateToken(token, validationParameters, out var validatedToken);
                // A missing preferred_username claim gives null, which never equals the non-empty
                // username checked above, so validation fails; the comparison ignores case.
                var tokenUser = (validatedToken as JwtSecurityToken)?.Claims
                    .FirstOrDefault(c => c.Type == "preferred_username")?.Value;
                if (!String.Equals(tokenUser, username, StringComparison.OrdinalIgnoreCase))
                {
                    LastError = "Validation failed";
                    LastErrorDetail = "Token was not issued for the supplied user";
                    return false;
                }
                LastError = string.Empty;
                LastErrorDetail = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                LastError = "Validation failed";
                LastErrorDetail = ex.ToString();
            }
            // Reached only after the catch has recorded the exception.
            return false;
        }
    }
}
