/*
 * Vault stand-in: not the real Vault server. It answers the two calls that the library's Vault
 * configuration makes: an AppRole login, which issues a token only for the configured role and
 * secret id, and a KV v2 read, which needs that token and serves the secrets that it holds.
 * Settings: Vault:RoleId, Vault:SecretId, and each secret field as Vault:Secrets:{mount}/{path}:{field}.
 */
using System.Security.Cryptography;
using System.Text.Json;

namespace telmeRex.Stubs
{
    public static class VaultStub
    {
        private static readonly TimeSpan TokenLifetime = TimeSpan.FromMinutes(30);

        public static void Map(WebApplication app, IConfiguration config)
        {
            var tokens = new StubTokens(Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)));

            app.MapPost("v1/auth/approle/login", async (HttpRequest request) =>
            {
                var login = await JsonSerializer.DeserializeAsync<JsonElement>(request.Body);
                var roleId = login.TryGetProperty("role_id", out var role) ? role.GetString() : null;
                var secretId = login.TryGetProperty("secret_id", out var secret) ? secret.GetString() : null;
                if (string.IsNullOrEmpty(roleId) || roleId != config["Vault:RoleId"] || secretId != config["Vault:SecretId"])
                    return Errors(400, "invalid role or secret ID");
                return Results.Json(new
                {
                    auth = new
                    {
                        client_token = tokens.Issue(roleId, TokenLifetime),
                        policies = new[] { "default" },
                        lease_duration = (int)TokenLifetime.TotalSeconds,
                        renewable = false
                    }
                });
            });

            app.MapGet("v1/{mount}/data/{**path}", async (string mount, string path, HttpRequest request) =>
            {
                if ((await tokens.SubjectOf(request) ?? await tokens.SubjectOf(request.Headers["X-Vault-Token"].ToString())) == null)
                    return Errors(403, "permission denied");
                var secret = config.GetSection($"Vault:Secrets:{mount}/{path}");
                if (!secret.Exists())
                    return Errors(404);
                return Results.Json(new
                {
                    data = new
                    {
                        data = secret.GetChildren().ToDictionary(field => field.Key, field => field.Value),
                        metadata = new { version = 1 }
                    }
                });
            });
        }

        private static IResult Errors(int status, params string[] errors) => Results.Json(new { errors }, statusCode: status);
    }
}
