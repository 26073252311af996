/*
 * Settings bound from an HttpClients:{name} section, which AddServiceHttpClient validates.
 */
using System;

namespace telmeRex.API.Shared.Models.V2;

public class HttpClientConfig
{
    public TimeSpan Timeout { get; set; } 
    public string? BaseAddress { get; set; } 
}
