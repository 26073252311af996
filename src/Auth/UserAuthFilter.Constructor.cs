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
    public partial class UserAuthFilter : AuthorizeAttribute, IAuthorizationFilter
    {
        private readonly IUserGetService _userService;

        public UserAuthFilter(IUserGetService userService)
        {
            _userService = userService;
        }
    }
}
