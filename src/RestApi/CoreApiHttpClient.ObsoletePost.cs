/*
 * Typed client for the core service, pointed at the core address from the domain settings.
 */
using System.Net.Http;
using telmeRex.API.Shared.Models;

namespace telmeRex.API.Shared.RestApi;

public sealed partial class CoreApiHttpClient : TelmeRexApiHttpClient
{
    /// <summary>
    /// Hides the inherited ApiResult Post with a two-argument form. It throws on an error status,
    /// skips the retry policy and returns the body parsed straight into TReturnType.
    /// </summary>
    [Obsolete("Only for v1 without ApiResult return type")]
    public new async Task<TReturnType?> Post<T, TReturnType>(T data, string url)
    {
        return await base.Post<T, TReturnType>(data, url);
    }
}
