using telmeRex.API.Shared.Interfaces.Iiko;
using telmeRex.API.Shared.Models.Iiko;

namespace telmeRex.API.Shared.Interfaces;

/// <summary>
/// Entry point for Iiko communication.
/// Each <see cref="IikoCredentials"/> instance forms its own authentication session (access token),
/// while all sessions share one versioned API core (v1, v2, v3).
/// </summary>
public interface IIikoClient
{
    /// <summary>
    /// Session for a concrete Iiko organization/credential set.
    /// Where the credentials come from (database, config, tenant context) is the caller's concern.
    /// </summary>
    IIikoSession For( IikoCredentials credentials );
}
