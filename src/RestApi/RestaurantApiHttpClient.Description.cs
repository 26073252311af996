/*
 * Typed client for the restaurant service. It only supplies the restaurant base address; requests
 * and token handling come from TelmeRexApiHttpClient.
 */
using System.Net.Http;
using telmeRex.API.Shared.Models;

namespace telmeRex.API.Shared.RestApi;

public sealed partial class RestaurantApiHttpClient : TelmeRexApiHttpClient
{
}
