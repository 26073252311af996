/*
 * Adds a post-validation rule to JWT bearer authentication: while refresh-token sign-in is on, a
 * token whose remaining life exceeds the regular token lifetime is rejected. The role and
 * user-name exclusion lists read from configuration exempt a token from this. SetEvents reads the
 * settings into static fields and installs the token-validated and challenge handlers, so it must
 * run while JwtBearerOptions are being configured. A rejected token has its refresh cookie deleted
 * and fails, and every challenge, that failure included, is answered with the JSON 401 built by
 * GetChallengeResponse.
 */
using System.Net;
using System.Net.Mime;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using telmeRex.API.Shared.Models;
using telmeRex.Utils;

namespace telmeRex.API.Shared.Extensions
{
    public class JwtBearerEventsExtension
    {
        /// <summary>
        /// Static state is shared by every JwtBearerOptions that calls SetEvents, and the last call
        /// wins.
        /// </summary>
        private static bool _refreshTokenAuthIsActive = false;
        private static IEnumerable<string> _excludeRolesTokenLifeTimeValidation = Enumerable.Empty<string>();
        private static IEnumerable<string> _excludeUsersTokenLifeTimeValidation = Enumerable.Empty<string>();


        public static void SetEvents(JwtBearerOptions options, IConfiguration configuration)
        {
            _refreshTokenAuthIsActive = configuration.GetSection("ServicesSettings:AuthSettings").GetValue<bool>("RefreshTokenAuthIsActive");

            // The comma-separated list is split as is, with no trimming, so entries must match
            // claim values exactly; a missing key leaves the list empty.
            IEnumerable<string>? excludeRoles = configuration.GetSection("ServicesSettings:AuthSettings")
                .GetValue<string>("ExcludeRolesTokenLifeTimeValidation")?.Split(",");

            _excludeRolesTokenLifeTimeValidation = excludeRoles ?? Enumerable.Empty<string>();

            IEnumerable<string>? excludeUsers = configuration.GetSection("ServicesSettings:AuthSettings")
                .GetValue<string>("ExcludeUsersTokenLifeTimeValidation")?.Split(",");

            _excludeUsersTokenLifeTimeValidation = excludeUsers ?? Enumerable.Empty<string>();


            options.Events = new JwtBearerEvents
            {
                OnTokenValidated = context =>
                {
                    if (!_refreshTokenAuthIsActive)
                        return Task.CompletedTask;

                    // This is read from configuration on every validated token, unlike the
                    // exclusion lists, which SetEvents caches.
                    var regularTokenLifeMins = configuration.GetSection("ServicesSettings:AuthSettings")
                        .GetValue<int>("RegularTokenLifeMinutes");

                    TimeSpan timeLeft = context.SecurityToken.ValidTo - NDateTime.UtcNow;

                    // Example: with RegularTokenLifeMinutes 15, a token expiring in 10 minutes
                    // passes here, while one expiring in 60 counts as long-lived and must be
                    // exempt.
                    if (timeLeft.TotalMinutes <= regularTokenLifeMins)
                        return Task.CompletedTask;

                    // Both JWT handler token types are unpacked; any other type yields null, skips
                    // the exemption checks and is failed.
                    var claims = context.SecurityToken switch
                    {
                        System.IdentityModel.Tokens.Jwt.JwtSecurityToken jwt => jwt.Claims.ToArray(),
                        Microsoft.IdentityModel.JsonWebTokens.JsonWebToken json => json.Claims.ToArray(),
                        _ => null
                    };

                    if (claims != null)
                    {
                        // These claim type URIs are the standard ClaimTypes.Role and
                        // ClaimTypes.Name values.
                        var isRoleExcluded = _excludeRolesTokenLifeTimeValidation.Any() && claims.Any(c => c.Type == "http://schemas.microsoft.com/ws/2008/06/identity/claims/role"
                            && _excludeRolesTokenLifeTimeValidation.Contains(c.Value));

                        var isUserExcluded = _excludeUsersTokenLifeTimeValidation.Any() && claims.Any(c => c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name"
                            && _excludeUsersTokenLifeTimeValidation.Contains(c.Value));

                        if(isRoleExcluded || isUserExcluded)
                            return Task.CompletedTask;
                    }

                    // Path and Secure are set so the deletion addresses the refresh cookie at the
                    // site root.
                    context.Response.Cookies.Delete("refresh_token", new CookieOptions
                    {
                        Secure = true,
                        Path = "/"
                    });

                    context.Fail("Failed additional validation");

                    return Task.CompletedTask;
                },
                OnChallenge = GetChallengeResponse()
            };
        }

        public static Func<JwtBearerChallengeContext, Task> GetChallengeResponse()
        {
            return async context =>
            {
                // HandleResponse suppresses the default bearer challenge, so only this JSON body
                // is written.
                context.HandleResponse();
                context.Response.StatusCode = (int)HttpStatusCode.Unauthorized;
                context.Response.ContentType = MediaTypeNames.Application.Json;
                var result = JsonConvert.SerializeObject(new ApiResult(new StatusCodeResult((int)HttpStatusCode.Unauthorized)) { Message = "Unauthorized" });
                await context.Response.WriteAsync(result);
            };
        }
    }
}
