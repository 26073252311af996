/*
 * Holds a username and password per DI scope; IsAuthDataExists needs both non-blank, and
 * whitespace counts as missing.
 */
namespace telmeRex.API.Shared.Models
{
    public class ApiAuthorizationData : IApiAuthorizationData
    {
        public string Username { get; set; }

        public string Password { get; set; }

        public bool IsAuthDataExists() => !string.IsNullOrWhiteSpace(Username) && !string.IsNullOrWhiteSpace(Password);
    }
}
