/*
 * Reads vending-machine menus through the shared client: each method builds a relative URL under
 * the configured vending base address, issues a plain Get and deserializes the body. Both methods
 * turn a null deserialized result into InvalidCastException, so callers never receive null.
 */
using telmeRex.API.Shared.Models;
using telmeRex.API.Shared.Models.Vending;

namespace telmeRex.API.Shared.RestApi
{
    public sealed class VendingApiHttpClient : TelmeRexApiHttpClient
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

        public async Task<VendingDishListResponse> GetActiveMenu(Guid vendingId)
        {
            // Content<T> deserializes the response body, and a null result is rejected just below.
            var menu = (await Get($"vending/{vendingId}/menu")).Content<VendingDishListResponse>();

            if (menu == null)
            {
                throw new InvalidCastException("Error when get deserialized response");
            }

            return menu;
        }

        public async Task<DishModel> GetActiveMenuDishes(Guid vendingId, string barCode)
        {
            // FormUrlEncodedContent encodes the barcode for the query string, so for example
            // barCode "12 34" becomes "barCode=12+34".
            var queryContent = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "barCode", barCode }
            });

            var query = await queryContent.ReadAsStringAsync();

            var dish = (await Get($"/vending/{vendingId}/menu/dishes?{query}")).Content<DishModel>();

            if (dish == null)
            {
                throw new InvalidCastException("Error when get deserialized response");
            }

            return dish;
        }
    }
}
