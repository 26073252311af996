/*
 * Stand-in host: builds one of the stand-ins of this folder as a small web app, and signs and
 * checks the HS256 JWTs that they issue. Not the real Iiko, telmeRex or Vault servers.
 */
using System.Collections.Concurrent;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace telmeRex.Stubs
{
    public static class StubHost
    {
        public static WebApplication Build(string which, string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            var app = builder.Build();
            var config = app.Configuration;
            switch (which)
            {
                case "iiko": IikoCloudStub.Map(app, config); break;
                case "services": TelmeRexServicesStub.Map(app, config); break;
                case "vault": VaultStub.Map(app, config); break;
                default: throw new ArgumentException($"Unknown stand-in '{which}': iiko, services or vault.");
            }
            return app;
        }
    }

    /// <summary>Issues signed tokens with an exp claim and accepts only live, unexpired ones.</summary>
    public sealed class StubTokens
    {
        private readonly SymmetricSecurityKey key;
        private readonly JsonWebTokenHandler handler = new();
        private readonly ConcurrentDictionary<string, string> live = new();

        public StubTokens(string secret) => key = new SymmetricSecurityKey(SHA256.HashData(Encoding.UTF8.GetBytes(secret)));

        public int Issued { get; private set; }

        public string Issue(string subject, TimeSpan lifetime)
        {
            Issued++;
            var token = handler.CreateToken(new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity([new Claim("sub", subject), new Claim("jti", Guid.NewGuid().ToString())]),
                NotBefore = DateTime.UtcNow.AddSeconds(-5),
                Expires = DateTime.UtcNow + lifetime,
                SigningCredentials = new SigningCredentials(key, SecurityAlgorithms.HmacSha256)
            });
            live[token] = subject;
            return token;
        }

        /// <summary>Forgets every token issued so far, as a server restart would.</summary>
        public void RevokeAll() => live.Clear();

        public bool Revoke(string token) => live.TryRemove(token, out _);

        /// <summary>The subject of a live, valid token, or null.</summary>
        public async Task<string?> SubjectOf(string? token)
        {
            if (string.IsNullOrEmpty(token) || !live.ContainsKey(token)) return null;
            var result = await handler.ValidateTokenAsync(token, new TokenValidationParameters
            {
                ValidateIssuer = false,
                ValidateAudience = false,
                IssuerSigningKey = key,
                ClockSkew = TimeSpan.Zero
            });
            return result.IsValid ? live[token] : null;
        }

        public Task<string?> SubjectOf(HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            return SubjectOf(header.StartsWith("Bearer ") ? header["Bearer ".Length..] : null);
        }
    }
}
