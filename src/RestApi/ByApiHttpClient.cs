/*
 * Configures a TelmeRexApiHttpClient whose base address is ApiDomainsSettings.ByCoreApi; the
 * constructor passes every dependency to the base unchanged.
 */
using System.Net.Http;
using telmeRex.API.Shared.Models;

namespace telmeRex.API.Shared.RestApi;

public sealed class ByApiHttpClient : TelmeRexApiHttpClient
{
    protected override string BaseAddress => ApiDomainsSettings.ByCoreApi;

    public ByApiHttpClient(HttpClient httpClient,
        IApiDomainsSettings apiDomainsSettings,
        IApiAuthorizationTokens tokens,
        IApiAuthorizationData authorizationData)
        : base(httpClient, apiDomainsSettings, tokens, authorizationData)
    {
    }
}
