/*
 * One v2 menu: its categories and their items with prices.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.V2.Response.Menu;

public class MenuV2IikoResponse
{
    [JsonPropertyName("id")]
    public string Id { get; init; }

    [JsonPropertyName("name")]
    public string Name { get; init; }

    [JsonPropertyName("itemCategories")]
    public List<MenuV2Category> ItemCategories { get; init; } = new();
}

/// <summary>
/// A category of the menu.
/// </summary>
public class MenuV2Category
{
    [JsonPropertyName("id")]
    public string Id { get; init; }

    [JsonPropertyName("name")]
    public string Name { get; init; }

    [JsonPropertyName("items")]
    public List<MenuV2Item> Items { get; init; } = new();
}

/// <summary>
/// An item of a category.
/// </summary>
public class MenuV2Item
{
    [JsonPropertyName("itemId")]
    public string ItemId { get; init; }

    [JsonPropertyName("name")]
    public string Name { get; init; }

    [JsonPropertyName("price")]
    public decimal Price { get; init; }
}
