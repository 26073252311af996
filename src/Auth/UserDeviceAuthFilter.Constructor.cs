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
    public partial class UserDeviceAuthFilter : AuthorizeAttribute, IAuthorizationFilter
    {
        private readonly IUserGetService _userService;
        private readonly IDeviceService _deviceService;

        public UserDeviceAuthFilter(IUserGetService userService, IDeviceService deviceService)
        {
            _userService = userService;
            _deviceService = deviceService;
        }
    }
}
