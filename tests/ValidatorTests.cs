using System;
using System.Text;
using SelroVel.Identity.Client.Desktop;
using Xunit;

namespace Security.Tests
{
    public class ValidatorTests
    {
        [Fact]
        public void ValidateUserRefusesAnotherUserAndAChangedToken()
        {
            Session.Logon(Session.User, "Adele-Pass-1", out string token);
            var validator = new JadeSsoValidator(Session.ClientId, Session.Tenant);

            Assert.False(validator.ValidateUser(Session.CloudOnlyUser, token));
            validator.GetLastError(out string error, out string errorDetail);
            Assert.Equal("Validation failed", error);
            Assert.Equal("Token was not issued for the supplied user", errorDetail);

            // The same signature over a payload that names the other user.
            var parts = token.Split('.');
            var payload = Encoding.UTF8.GetString(Convert.FromBase64String(Base64(parts[1])));
            parts[1] = Convert.ToBase64String(Encoding.UTF8.GetBytes(payload.Replace(Session.User, Session.CloudOnlyUser)))
                .TrimEnd('=').Replace('+', '-').Replace('/', '_');
            Assert.False(validator.ValidateUser(Session.CloudOnlyUser, string.Join(".", parts)));
            validator.GetLastError(out error, out errorDetail);
            Assert.Equal("Validation failed", error);
            Assert.Contains("SecurityTokenInvalidSignatureException", errorDetail);
        }

        private static string Base64(string base64Url)
        {
            var base64 = base64Url.Replace('-', '+').Replace('_', '/');
            return base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');
        }
    }
}
