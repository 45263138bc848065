using SelroVel.Identity.Client.Desktop;
using Xunit;

namespace Security.Tests
{
    public class ValidatorTests
    {
        [Fact]
        public void ValidateUserRefusesMissingUserAndToken()
        {
            var validator = new JadeSsoValidator("client", "tenant");
            Assert.False(validator.ValidateUser(null, null));
            validator.GetLastError(out string error, out string errorDetail);
            Assert.Equal("Validation failed", error);
            Assert.Equal("No Token supplied", errorDetail);
        }
    }
}
