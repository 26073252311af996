/*
 * Holds a username and password per DI scope; IsAuthDataExists needs both non-blank, and
 * whitespace counts as missing.
 */
namespace telmeRex.API.Shared.Models
{
    public partial class ApiAuthorizationData : IApiAuthorizationData
    {
        public bool IsAuthDataExists() => !string.IsNullOrWhiteSpace(Username) && !string.IsNullOrWhiteSpace(Password);
    }
}
