/*
 * Authorization filter that returns 403 when the signed-in user cannot be found, is deleted, or
 * holds the CH role without an active staff record. Anonymous requests and Terminal-role
 * principals pass through untouched and are left to other checks.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using telmeRex.API.Shared.Models;
using System.Net;
using System.Security.Claims;

namespace telmeRex.API.Shared.Auth;

public partial class UserAuthFilter : AuthorizeAttribute, IAuthorizationFilter
{
    public void OnAuthorization(AuthorizationFilterContext context)
    {
        if (context.HttpContext.User.Identity is null || !context.HttpContext.User.Identity.IsAuthenticated || context.HttpContext.User.FindFirstValue(ClaimTypes.Role) == "Terminal")
            return;

        var name = context.HttpContext.User.FindFirstValue(ClaimTypes.Name);
        var user = _userService.GetByUserName(name);

        // A null StaffIsDeleted counts as deleted for CH users, so a CH user with no staff record
        // is refused.
        if (user is null || user.UserIsDeleted || (user.Roles.Contains(nameof(Models.Roles.CH)) && (user.StaffIsDeleted ?? true)))
        {
            context.Result = new StatusCodeResult((int)HttpStatusCode.Forbidden);
        }
    }
}
