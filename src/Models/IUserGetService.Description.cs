/*
 * Finds a user by user name; both auth filters forbid the request when it returns null.
 */
namespace telmeRex.API.Shared.Models
{
    public partial interface IUserGetService
    {
    }
}
