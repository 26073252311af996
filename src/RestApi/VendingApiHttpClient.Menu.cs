/*
 * Typed client for the vending service. Its two lookups GET a vending machine's active menu, or
 * one dish by bar code, and return null on 404.
 */
using System.Net;
using System.Net.Http;
using telmeRex.API.Shared.Models;
using telmeRex.API.Shared.Models.Vending;

namespace telmeRex.API.Shared.RestApi;

public sealed partial class VendingApiHttpClient : TelmeRexApiHttpClient
{
    public async Task<VendingDishListResponse?> GetActiveMenu(Guid vendingId)
    {
        // Get does not throw on an error status, so the outcome is decided here. NotFound gives
        // null, and OK with deserialized content gives the result. Every other outcome, including
        // OK with no content, throws InvalidCastException.
        var response = await Get($"vending/{vendingId}/menu");
        var dish = response.Content<VendingDishListResponse>();

        if (response.StatusCode() == HttpStatusCode.NotFound)
            return null;
        
        if (response.StatusCode() == HttpStatusCode.OK && dish is not null)
            return dish;

        throw new InvalidCastException("Error when get deserialized response");
    }
    
    public async Task<DishModel?> GetActiveMenuDishes(Guid vendingId, string barCode)
    {
        // The bar code is form-URL-encoded, so a code of "123 45" appears in the query as
        // barCode=123+45.
        FormUrlEncodedContent httpParams = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["barCode"] = barCode
        });
        var httpParamsString = await httpParams.ReadAsStringAsync();

        var response = await Get($"vending/{vendingId}/menu/dishes?{httpParamsString}");
        var dish = response.Content<DishModel>();

        if (response.StatusCode() == HttpStatusCode.NotFound)
            return null;
        
        if (response.StatusCode() == HttpStatusCode.OK && dish is not null)
            return dish;

        throw new InvalidCastException("Error when get deserialized response");
    }
}
