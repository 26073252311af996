/*
 * Username and password pair, the same shape as ApiAuthorizationData without its check.
 */
namespace telmeRex.API.Shared.Models.Auth
{
    public class AuthorizationModel
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }
}
