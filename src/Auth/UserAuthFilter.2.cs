/*
 * An authorization filter that forbids authenticated, non-terminal callers whose user account no
 * longer qualifies, looking the user up by the Name claim.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using telmeRex.API.Shared.Models;

namespace telmeRex.API.Shared.Auth
{
    public class UserAuthFilter : AuthorizeAttribute, IAuthorizationFilter
    {
        private readonly IUserGetService _userService;

        public UserAuthFilter(IUserGetService userService)
        {
            _userService = userService;
        }

        public void OnAuthorization(AuthorizationFilterContext context)
        {
            // Anonymous requests and Terminal-role callers pass through untouched and are left to
            // other authorization.
            if (context.HttpContext.User.Identity is not { IsAuthenticated: true } 
                || context.HttpContext.User.FindFirstValue(ClaimTypes.Role) == "Terminal")
                return;

            var username = context.HttpContext.User.FindFirstValue(ClaimTypes.Name);
            var user = _userService.GetByUserName(username);

            // A CH-role user whose StaffIsDeleted is null counts as deleted, because
            // GetValueOrDefault(true) treats unknown as deleted. Setting Result ends the request
            // with 403.
            if(user == null || user.UserIsDeleted || 
                (user.Roles.Contains("CH") && user.StaffIsDeleted.GetValueOrDefault(true)))
            {
                context.Result = new StatusCodeResult(StatusCodes.Status403Forbidden);
            }
        }
    }
}
