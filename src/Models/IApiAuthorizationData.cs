/*
 * Holds a username and password, plus a check for whether credentials are present.
 */
namespace telmeRex.API.Shared.Models;

/// <summary>
/// For closing login by login/password
/// </summary>
public interface IApiAuthorizationData
{
    public string Username { get; set; }
    public string Password { get; set; }

    public bool IsAuthDataExists();
}
