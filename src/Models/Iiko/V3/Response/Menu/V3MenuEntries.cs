/*
 * The v3 menu entries that MenuV3IikoResponse lists beside its item groups: products, modifiers,
 * tax categories and their overrides, product categories, schedules, and the size prices, modifier
 * groups and state registration of an item. Same conventions as MenuV3IikoResponse: camelCase
 * names, lists start empty, and a null bool or decimal reads as its default.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.V3.Response.Menu;

/// <summary>
/// A product; Type holds one of the V3ProductType values and MeasureUnit one of V3MeasureUnitType.
/// </summary>
public class V3Product
{
    [JsonPropertyName("id")]
    public string Id { get; init; }

    [JsonPropertyName("name")]
    public string Name { get; init; }

    [JsonPropertyName("type")]
    public string Type { get; init; }

    [JsonPropertyName("measureUnit")]
    public string MeasureUnit { get; init; }

    [JsonPropertyName("isDeleted")]
    public bool IsDeleted { get; init; }
}

public class V3Modifier
{
    [JsonPropertyName("id")]
    public string Id { get; init; }

    [JsonPropertyName("name")]
    public string Name { get; init; }

    [JsonPropertyName("isDeleted")]
    public bool IsDeleted { get; init; }
}

public class V3TaxCategory
{
    [JsonPropertyName("id")]
    public string Id { get; init; }

    [JsonPropertyName("name")]
    public string Name { get; init; }

    [JsonPropertyName("percentage")]
    public decimal Percentage { get; init; }
}

/// <summary>
/// Puts a product under another tax category than its own.
/// </summary>
public class V3TaxCategoryOverride
{
    [JsonPropertyName("productId")]
    public string ProductId { get; init; }

    [JsonPropertyName("taxCategoryId")]
    public string TaxCategoryId { get; init; }
}

public class V3ProductCategory
{
    [JsonPropertyName("id")]
    public string Id { get; init; }

    [JsonPropertyName("name")]
    public string Name { get; init; }

    [JsonPropertyName("isDeleted")]
    public bool IsDeleted { get; init; }
}

/// <summary>
/// Availability schedule that V3ItemsGroup.ScheduleId points at.
/// </summary>
public class V3Schedule
{
    [JsonPropertyName("id")]
    public string Id { get; init; }

    [JsonPropertyName("name")]
    public string Name { get; init; }
}

/// <summary>
/// An item's price for one size; SizeId is null for an item without sizes.
/// </summary>
public class V3SizePrice
{
    [JsonPropertyName("sizeId")]
    public string SizeId { get; init; }

    [JsonPropertyName("price")]
    public decimal Price { get; init; }

    [JsonPropertyName("isIncludedInMenu")]
    public bool IsIncludedInMenu { get; init; }
}

/// <summary>
/// A group of modifiers of an item, with how many of them may be chosen.
/// </summary>
public class V3ModifierGroup
{
    [JsonPropertyName("id")]
    public string Id { get; init; }

    [JsonPropertyName("name")]
    public string Name { get; init; }

    [JsonPropertyName("minQuantity")]
    public int MinQuantity { get; init; }

    [JsonPropertyName("maxQuantity")]
    public int MaxQuantity { get; init; }

    [JsonPropertyName("modifierIds")]
    public List<string> ModifierIds { get; init; } = new();
}

/// <summary>
/// State registration of an item, its date kept as a raw string.
/// </summary>
public class V3StateRegistration
{
    [JsonPropertyName("number")]
    public string Number { get; init; }

    [JsonPropertyName("date")]
    public string Date { get; init; }
}
