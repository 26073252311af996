/*
 * Plain settings bag of API base addresses plus a Slack webhook address and token, with one
 * instance implementing three settings interfaces at once.
 */
using System.Diagnostics.CodeAnalysis;

namespace telmeRex.API.Shared.Models;

public partial class ApiDomainsSettings : IApiDomainsSettings, ITelmeRexApiDomainsSettings, ISlackApiSettings
{
    [MaybeNull]
    public string RestaurantApi { get; set; }

    [MaybeNull]
    public string CoreApi { get; set; }

    [MaybeNull]
    public string VendingApi { get; set; }
    
    [MaybeNull]
    public string ByCoreApi { get; set; }
    
    [MaybeNull]
    public string RuCoreApi { get; set; }
}
