/*
 * Holds an access and refresh token pair, with a presence check.
 */
namespace telmeRex.API.Shared.Models;

public partial interface IApiAuthorizationTokens
{
}
