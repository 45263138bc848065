// Stand-in for Entra ID and Microsoft Graph. It serves login.microsoftonline.com and graph.microsoft.com
// for Security's tests and program on this machine, and only what MSAL and the library ask of them,
// for the users in users.json.
using System.Collections.Concurrent;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.IdentityModel.Tokens;

const string Login = "https://login.microsoftonline.com";
const string Graph = "https://graph.microsoft.com";
var users = JsonSerializer.Deserialize<User[]>(File.ReadAllText("users.json"), new JsonSerializerOptions(JsonSerializerDefaults.Web))!;
// The key is made at each start, so tokens from an earlier run no longer validate.
var signingKey = new RsaSecurityKey(RSA.Create(2048)) { KeyId = Guid.NewGuid().ToString("N") };
var credentials = new SigningCredentials(signingKey, SecurityAlgorithms.RsaSha256);
var handler = new JwtSecurityTokenHandler { MapInboundClaims = false };
var refreshTokens = new ConcurrentDictionary<string, User>();
var app = WebApplication.CreateBuilder(args).Build();

// MSAL asks before the password grant whether the user's domain is managed or federated.
app.MapGet("/common/userrealm/{user}", (string user) =>
    new { ver = "1.0", account_type = "Managed", domain_name = user.Split('@').Last() });

app.MapPost("/{tenant}/oauth2/v2.0/token", async (string tenant, HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    User? user = null;
    if (form["grant_type"] == "password")
    {
        user = users.FirstOrDefault(u => string.Equals(u.UserName, form["username"], StringComparison.OrdinalIgnoreCase)
            && u.Password == form["password"]);
    }
    else if (form["grant_type"] == "refresh_token")
    {
        refreshTokens.TryGetValue(form["refresh_token"].ToString(), out user);
    }
    if (user == null)
    {
        return Results.BadRequest(new { error = "invalid_grant", error_description = "The user name and password, or the refresh token, are not valid." });
    }
    // The object ID is derived from the user name, so the account stays the same from run to run.
    var oid = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(user.UserName.ToLowerInvariant()))).ToString();
    var now = DateTime.UtcNow;
    string Token(string audience) => handler.WriteToken(new JwtSecurityToken($"{Login}/{tenant}/v2.0", audience, new[]
    {
        new Claim("iat", EpochTime.GetIntDate(now).ToString(), ClaimValueTypes.Integer64),
        new Claim("preferred_username", user.UserName),
        new Claim("name", user.DisplayName),
        new Claim("oid", oid),
        new Claim("tid", tenant),
        new Claim("ver", "2.0"),
    }, now, now.AddHours(1), credentials));
    var refreshToken = Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(32));
    refreshTokens[refreshToken] = user;
    return Results.Json(new
    {
        token_type = "Bearer",
        scope = form["scope"].ToString(),
        expires_in = 3600,
        ext_expires_in = 3600,
        access_token = Token(Graph),
        refresh_token = refreshToken,
        id_token = Token(form["client_id"].ToString()),
        client_info = Base64UrlEncoder.Encode(JsonSerializer.Serialize(new { uid = oid, utid = tenant })),
    });
});

app.MapGet("/{tenant}/.well-known/openid-configuration", (string tenant) =>
    new { issuer = $"{Login}/{tenant}/v2.0", jwks_uri = $"{Login}/{tenant}/discovery/v2.0/keys" });

app.MapGet("/{tenant}/discovery/v2.0/keys", () =>
{
    var jwk = JsonWebKeyConverter.ConvertFromRSASecurityKey(signingKey);
    return new { keys = new[] { new { kty = jwk.Kty, use = "sig", kid = jwk.Kid, n = jwk.N, e = jwk.E } } };
});

// Graph answers the user of a valid access token that this stand-in issued.
app.MapGet("/v1.0/me", (HttpRequest request) =>
{
    var authorization = request.Headers.Authorization.ToString();
    var parameters = new TokenValidationParameters { IssuerSigningKey = signingKey, ValidAudience = Graph, ValidateIssuer = false };
    try
    {
        var name = handler.ValidateToken(authorization.Substring("Bearer ".Length), parameters, out _).FindFirst("preferred_username")!.Value;
        var user = users.First(u => u.UserName == name);
        return Results.Json(new { displayName = user.DisplayName, onPremisesSamAccountName = user.OnPremisesSamAccountName });
    }
    catch (Exception)
    {
        return Results.Unauthorized();
    }
});

app.Run();

record User(string UserName, string Password, string DisplayName, string? OnPremisesSamAccountName);
