/*
 * Holds a username and password, plus a check for whether credentials are present.
 */
namespace telmeRex.API.Shared.Models;

/// <summary>
/// For closing login by login/password
/// </summary>
public partial interface IApiAuthorizationData
{
}
