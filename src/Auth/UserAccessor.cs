/*
 * Reads the current request's identity from the user's claims through IHttpContextAccessor,
 * parsing each claim into the type the caller expects.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;

namespace telmeRex.API.Shared.Auth
{
    public class UserAccessor : IUserAccessor
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public UserAccessor(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        public int GetUserId()
        {
            // The name-identifier claim is parsed as an int here but as a Guid in GetTerminalGuid,
            // so only one of the two succeeds for a given token. A missing claim or a missing
            // HttpContext hands null to Parse, which throws.
            return int.Parse(_httpContextAccessor.HttpContext?.User.FindFirstValue(ClaimTypes.NameIdentifier)!);
        }

        public Guid GetUserGuid()
        {
            return Guid.Parse(_httpContextAccessor.HttpContext?.User.FindFirstValue("UserId")!);
        }

        public string GetRequestId()
        {
            return _httpContextAccessor.HttpContext?.TraceIdentifier;
        }

        public Guid GetOrganisationId()
        {
            return Guid.Parse(_httpContextAccessor.HttpContext?.User.FindFirstValue("OrganisationId")!);
        }

        public Guid GetTerminalGuid()
        {
            return Guid.Parse(_httpContextAccessor.HttpContext?.User.FindFirstValue(ClaimTypes.NameIdentifier)!);
        }
    }
}
