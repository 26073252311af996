/*
 * Points the shared re-authenticating client at the core API: the base address comes from the
 * domain settings' RuCoreApi entry, and all request, header and 401 handling is inherited
 * unchanged.
 */
using telmeRex.API.Shared.Models;

namespace telmeRex.API.Shared.RestApi
{
    public sealed class RuApiHttpClient : TelmeRexApiHttpClient
    {
        protected override string BaseAddress => ApiDomainsSettings.RuCoreApi;

        public RuApiHttpClient(
            HttpClient httpClient,
            IApiDomainsSettings apiDomainsSettings,
            IApiAuthorizationTokens tokens,
            IApiAuthorizationData authorizationData
        ) : base(httpClient, apiDomainsSettings, tokens, authorizationData)
        {
        }
    }
}
