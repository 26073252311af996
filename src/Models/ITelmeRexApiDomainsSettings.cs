/*
 * Settings holding the base address strings of several service APIs, each read and set as a plain
 * string.
 */
namespace telmeRex.API.Shared.Models;

public partial interface ITelmeRexApiDomainsSettings
{
    public string ByCoreApi { get; set; }

    public string RuCoreApi { get; set; }
}

/// <summary>
/// The domain settings that the service clients take; ITelmeRexApiDomainsSettings holds its members.
/// </summary>
public interface IApiDomainsSettings : ITelmeRexApiDomainsSettings
{
}
