/*
 * Settings holding the base address strings of several service APIs, each read and set as a plain
 * string.
 */
namespace telmeRex.API.Shared.Models;

public interface ITelmeRexApiDomainsSettings
{
    public string RestaurantApi { get; set; }

    public string CoreApi { get; set; }

    public string VendingApi { get; set; }

    public string ByCoreApi { get; set; }

    public string RuCoreApi { get; set; }
}
