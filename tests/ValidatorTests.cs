/*
 * Takes a real token for the first user and checks that JadeSsoValidator refuses it when the
 * second user's name is supplied, and also refuses a copy whose payload was rewritten to name that
 * user.
 */
using Microsoft.IdentityModel.Tokens;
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
            // Only the payload segment changes; the header and signature stay those of the first
            // user's token, so the signature check must fail.
            parts[1] = Base64UrlEncoder.Encode(Base64UrlEncoder.Decode(parts[1]).Replace(Session.User, Session.CloudOnlyUser));
            Assert.False(validator.ValidateUser(Session.CloudOnlyUser, string.Join(".", parts)));
            validator.GetLastError(out error, out errorDetail);
            Assert.Equal("Validation failed", error);
            Assert.Contains("SecurityTokenInvalidSignatureException", errorDetail);
        }
    }
}
