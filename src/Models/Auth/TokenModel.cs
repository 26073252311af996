/*
 * Access and refresh token pair; ApiAuthorizationTokens names its first field AuthorizationToken.
 */
namespace telmeRex.API.Shared.Models.Auth
{
    public class TokenModel
    {
        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }
    }
}
