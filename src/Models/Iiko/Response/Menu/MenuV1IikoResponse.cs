/*
 * The v1 menu of an organization: its revision and products with their prices.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Response.Menu;

public class MenuV1IikoResponse : BaseResponse
{
    [JsonPropertyName("revision")]
    public long Revision { get; init; }

    [JsonPropertyName("products")]
    public List<MenuV1Product> Products { get; init; } = new();
}

/// <summary>
/// One product of the v1 menu.
/// </summary>
public class MenuV1Product
{
    [JsonPropertyName("id")]
    public string Id { get; init; }

    [JsonPropertyName("name")]
    public string Name { get; init; }

    [JsonPropertyName("price")]
    public decimal Price { get; init; }
}
