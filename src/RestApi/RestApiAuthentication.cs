using System.Threading;
using System.Threading.Tasks;

namespace telmeRex.API.Shared.RestApi;

/// <summary>
/// Produces a bearer token for one outgoing request.
///
/// <para><c>forceRefresh</c> is true when a fresh token is required instead of a cached one.
/// Providers that cannot refresh may ignore it.</para>
/// </summary>
public delegate Task<string> IntegrationTokenProvider( bool forceRefresh, CancellationToken cancellationToken );
