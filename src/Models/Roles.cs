/*
 * User roles that the auth filters check by name in a user's Roles string.
 */
namespace telmeRex.API.Shared.Models;

public enum Roles
{
    CH
}
