/*
 * An authorization filter that checks every authenticated caller against its stored record and
 * forbids with 403 on failure. Terminals are checked by device, everyone else by user account.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using telmeRex.API.Shared.Models;

namespace telmeRex.API.Shared.Auth
{
    /// <summary>
    /// Auth filter that allows device with QR payments only
    /// </summary>
    public class UserDeviceAuthFilter : AuthorizeAttribute, IAuthorizationFilter
    {
        private readonly IUserGetService _userService;
        private readonly IDeviceService _deviceService;

        public UserDeviceAuthFilter(IUserGetService userService, IDeviceService deviceService)
        {
            _userService = userService;
            _deviceService = deviceService;
        }

        public void OnAuthorization(AuthorizationFilterContext context)
        {
            if (context.HttpContext.User.Identity is not { IsAuthenticated: true })
                return;

            // The Name claim serves both branches: it is a device serial number for terminals and
            // a user name otherwise.
            var username = context.HttpContext.User.FindFirstValue(ClaimTypes.Name);

            if (context.HttpContext.User.FindFirstValue(ClaimTypes.Role) == "Terminal")
            {
                var device = _deviceService.GetDevice(username);

                // A terminal passes only if its device exists, is not deleted and has QR payment
                // switched on.
                if (device == null || device.IsDeleted || !device.IsQrPaymentActive)
                    context.Result = new StatusCodeResult(StatusCodes.Status403Forbidden);
            }
            else
            {
                var user = _userService.GetByUserName(username);

                // This is the same account rule as UserAuthFilter: the user is missing or deleted,
                // or has the CH role with a staff deletion flag that is true or null.
                if(user == null || user.UserIsDeleted || 
                    (user.Roles.Contains("CH") && user.StaffIsDeleted.GetValueOrDefault(true)))
                {
                    context.Result = new StatusCodeResult(StatusCodes.Status403Forbidden);
                }
            }
        }
    }
}
