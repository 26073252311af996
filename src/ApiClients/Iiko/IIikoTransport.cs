using System;
using System.Threading;
using System.Threading.Tasks;
using telmeRex.API.Shared.RestApi;

namespace telmeRex.API.Shared.ApiClients.Iiko;

/// <summary>
/// Authenticated POST-only transport shared by every versioned API piece.
/// Each versioned piece stays a thin facade that fixes the concrete request and
/// response types, so transport concerns are not scattered across the codebase.
/// </summary>
internal interface IIikoTransport
{
    /// <summary>
    /// Sends one signed POST and returns the decoded response.
    ///
    /// Repeating a request is allowed only when safeToRetry is true:
    /// idempotent calls (menu / sections reads) are safe to repeat. An Iiko command that
    /// may already have reached the server MUST NOT be resent behind the scenes when its
    /// effect could double-apply (closing an order twice, double-charging a card) - the
    /// caller owns that decision and re-syncs the state itself.
    /// </summary>
    Task<TResponse> PostAsync<TResponse>( string url, object body, IntegrationTokenProvider authenticate, CancellationToken cancellationToken, bool safeToRetry = true );

    /// <summary>True when <paramref name="token"/> can still be used. Reusable by token caches.</summary>
    bool IsTokenUsable( string token );

    /// <summary>The token's expiry time in UTC, or <c>null</c> when it is not known. Reusable by token caches.</summary>
    DateTime? TokenExpiry( string token );
}
