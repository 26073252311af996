/*
 * A contract for an authorization and refresh token pair, with IsTokensExists letting callers
 * check that the tokens are present before using them.
 */
namespace telmeRex.API.Shared.Models
{
    public partial interface IApiAuthorizationTokens
    {
        /// <summary>
        /// Токен авторизации
        /// </summary>
        public string AuthorizationToken { get; set; }

        /// <summary>
        /// Токен обновления авторизации
        /// </summary>
        public string RefreshToken { get; set; }

        /// <summary>
        /// Проверяет указаны ли токены пользователя
        /// </summary>
        public bool IsTokensExists();
    }
}
