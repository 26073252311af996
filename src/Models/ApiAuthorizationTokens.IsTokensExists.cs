/*
 * Holds an authorization and a refresh token per DI scope; IsTokensExists is true only when both
 * are non-blank.
 */
namespace telmeRex.API.Shared.Models
{
    public partial class ApiAuthorizationTokens : IApiAuthorizationTokens
    {
        public bool IsTokensExists() => !string.IsNullOrWhiteSpace(AuthorizationToken) && !string.IsNullOrWhiteSpace(RefreshToken);
    }
}
