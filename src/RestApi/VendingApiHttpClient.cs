/*
 * Reads vending-machine menus through the shared client: each method builds a relative URL under
 * the configured vending base address, issues a plain Get and deserializes the body. A 404 gives
 * null; any other failed or empty result throws InvalidCastException.
 */
using telmeRex.API.Shared.Models;
using telmeRex.API.Shared.Models.Vending;

namespace telmeRex.API.Shared.RestApi
{
    public sealed partial class VendingApiHttpClient : TelmeRexApiHttpClient
    {
        protected override string BaseAddress => ApiDomainsSettings.VendingApi;

        public VendingApiHttpClient(
            HttpClient httpClient,
            IApiDomainsSettings apiDomainsSettings,
            IApiAuthorizationTokens tokens,
            IApiAuthorizationData authorizationData
        ) : base(httpClient, apiDomainsSettings, tokens, authorizationData)
        {
        }
    }
}
