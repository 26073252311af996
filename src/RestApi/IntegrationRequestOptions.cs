using System.Net.Http;

namespace telmeRex.API.Shared.RestApi;

/// <summary>
///     Option keys set on requests of integration clients.
/// </summary>
public static class IntegrationRequestOptions
{
    /// <summary>
    ///     Whether the request may safely be retried.
    /// </summary>
    public static readonly HttpRequestOptionsKey<bool> SafeToRetry = new("telmeRex.SafeToRetry");
}
