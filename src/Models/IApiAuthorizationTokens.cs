/*
 * Holds an access and refresh token pair, with a presence check.
 */
namespace telmeRex.API.Shared.Models;

public interface IApiAuthorizationTokens
{
    string AuthorizationToken { get; set; }
    string RefreshToken { get; set; }

    bool IsTokensExists();
}
