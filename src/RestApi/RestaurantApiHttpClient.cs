/*
 * Configures a TelmeRexApiHttpClient whose base address is ApiDomainsSettings.RestaurantApi; the
 * constructor passes every dependency to the base unchanged.
 */
using System.Net.Http;
using telmeRex.API.Shared.Models;

namespace telmeRex.API.Shared.RestApi;

public sealed partial class RestaurantApiHttpClient : TelmeRexApiHttpClient
{
    protected override string BaseAddress => ApiDomainsSettings.RestaurantApi;

    public RestaurantApiHttpClient(HttpClient httpClient,
        IApiDomainsSettings apiDomainsSettings,
        IApiAuthorizationTokens tokens,
        IApiAuthorizationData authorizationData)
        : base(httpClient, apiDomainsSettings, tokens, authorizationData)
    {
    }
}
