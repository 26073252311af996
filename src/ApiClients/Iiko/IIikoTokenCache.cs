using System;
using System.Threading;
using System.Threading.Tasks;

namespace telmeRex.API.Shared.ApiClients.Iiko;

/// <summary>
/// Shared cache for Iiko access tokens. Several Iiko API facades talk to the same Iiko server,
/// so they should reuse one valid token rather than logging in over and over. The client only
/// needs "get a valid token" and "remember this one" - this interface is that seam.
/// </summary>
public interface IIikoTokenCache
{
    /// <summary>Returns the cached token, or <c>null</c> when nothing usable is stored.</summary>
    Task<string> GetAsync( string key, CancellationToken cancellationToken );

    /// <summary>Stores <paramref name="token"/> and, when known, the token's expiry time (UTC).</summary>
    Task SetAsync( string key, string token, DateTime? expiresAtUtc, CancellationToken cancellationToken );

    /// <summary>Forgets the stored token.</summary>
    Task RemoveAsync( string key, CancellationToken cancellationToken );
}
