/*
 * Holds a login pair, and IsAuthDataExists is true only when both the username and the password
 * contain non-whitespace text.
 */
using System.Diagnostics.CodeAnalysis;

namespace telmeRex.API.Shared.Models;

public partial class ApiAuthorizationData : IApiAuthorizationData
{
    [MaybeNull]
    public string Username { get; set; }

    [MaybeNull]
    public string Password { get; set; }
}
