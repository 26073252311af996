using System.Threading;
using System.Threading.Tasks;

namespace telmeRex.API.Shared.RestApi;

/// <summary>
///     Supplies a bearer token.
///     Pass <c>true</c> to discard any cached token and obtain a fresh one,
///     which is how a client re-authenticates after rejecting a token.
///     Providers that cannot refresh may ignore it.
/// </summary>
public delegate Task<string?> IntegrationTokenProvider(bool forceRefresh, CancellationToken cancellationToken);
