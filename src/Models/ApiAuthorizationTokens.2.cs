/*
 * Holds an authorization and a refresh token per DI scope; IsTokensExists is true only when both
 * are non-blank.
 */
namespace telmeRex.API.Shared.Models
{
    public class ApiAuthorizationTokens : IApiAuthorizationTokens
    {
        public string AuthorizationToken { get; set; }

        public string RefreshToken { get; set; }

        public bool IsTokensExists() => !string.IsNullOrWhiteSpace(AuthorizationToken) && !string.IsNullOrWhiteSpace(RefreshToken);
    }
}
