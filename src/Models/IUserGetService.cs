/*
 * Looks up a user model by user name.
 */
namespace telmeRex.API.Shared.Models;

public partial interface IUserGetService
{
    UserModel GetByUserName( string username );
}
