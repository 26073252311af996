/*
 * Holds an access token and a refresh token, and IsTokensExists is true only when both are
 * non-null and contain non-whitespace characters.
 */
using System.Diagnostics.CodeAnalysis;

namespace telmeRex.API.Shared.Models;

public partial class ApiAuthorizationTokens : IApiAuthorizationTokens
{
    [MaybeNull]
    public string AuthorizationToken { get; set; }

    [MaybeNull]
    public string RefreshToken { get; set; }
}
