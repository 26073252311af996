namespace telmeRex.API.Shared.Auth
{
    /// <summary>
    /// Provides access to user data from HttpContext.User claims
    /// </summary>
    public interface IUserAccessor
    {
        /// <summary>
        /// HttpContext.User.nameIdentifier claim
        /// </summary>
        int GetUserId();

        /// <summary>
        /// HttpContext.User.UserId claim
        /// </summary>
        Guid GetUserGuid();

        /// <summary>
        /// HttpContext.TraceIdentifier
        /// </summary>
        string GetRequestId();

        /// <summary>
        /// HttpContext.User OrganisationId claim
        /// </summary>
        Guid GetOrganisationId();

        /// <summary>
        /// HttpContext.User Terminal guid claim
        /// </summary>
        Guid GetTerminalGuid();
    }
}
