/*
 * Authorization filter that adds terminal checks to the user check. Terminal-role principals are
 * checked as devices, all other principals as users, and any failed check sets a 403 result.
 * Unauthenticated requests are skipped.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using telmeRex.API.Shared.Models;
using System.Net;
using System.Security.Claims;

namespace telmeRex.API.Shared.Auth;

public partial class UserDeviceAuthFilter : AuthorizeAttribute, IAuthorizationFilter
{
    public void OnAuthorization(AuthorizationFilterContext context)
    {
        if (context.HttpContext.User.Identity is null || !context.HttpContext.User.Identity.IsAuthenticated)
            return;

        var name = context.HttpContext.User.FindFirstValue(ClaimTypes.Name);

        if (context.HttpContext.User.FindFirstValue(ClaimTypes.Role) == "Terminal")
        {
            // A RestaurantId claim takes the place of the device lookup. For example, "12" passes
            // only if restaurant 12 is available for terminals, and "abc" fails to parse and is
            // refused.
            var restaurantIdClaim = context.HttpContext.User.FindFirstValue(nameof(TerminalProperties.RestaurantId));
            if (!string.IsNullOrEmpty(restaurantIdClaim))
            {
                if (!int.TryParse(restaurantIdClaim, out var restaurantId) || !_deviceService.IsRestaurantAvailableForTerminal(restaurantId))
                {
                    context.Result = new StatusCodeResult((int)HttpStatusCode.Forbidden);
                }

                return;
            }

            // Without that claim, the terminal is looked up by its Name claim. It must exist, must
            // not be deleted and must have QR payment active.
            var device = _deviceService.GetDevice(name);

            if (device is null || device.IsDeleted || !device.IsQrPaymentActive)
            {
                context.Result = new StatusCodeResult((int)HttpStatusCode.Forbidden);
            }

            return;
        }

        var user = _userService.GetByUserName(name);

        // Same rule as in UserAuthFilter: a missing StaffIsDeleted value refuses a CH user.
        if (user is null || user.UserIsDeleted || (user.Roles.Contains(nameof(Models.Roles.CH)) && (user.StaffIsDeleted ?? true)))
        {
            context.Result = new StatusCodeResult((int)HttpStatusCode.Forbidden);
        }
    }
}
