/*
 * A contract for login credentials, with IsAuthDataExists letting callers check that a user name
 * and password were supplied.
 */
namespace telmeRex.API.Shared.Models
{
    public partial interface IApiAuthorizationData
    {
        /// <summary>
        /// Логин
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Пароль
        /// </summary>
        public string Password { get; set; }
        
        /// <summary>
        /// Проверяет указаны ли данные пользователя
        /// </summary>
        public bool IsAuthDataExists();
    }
}
