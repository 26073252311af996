/*
 * Restaurant sections of the asked terminal groups, each with its tables.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Response.Section;

public class SectionIikoResponse : BaseResponse
{
    [JsonPropertyName("restaurantSections")]
    public List<RestaurantSection> RestaurantSections { get; init; } = new();
}

/// <summary>
/// A hall of a terminal group.
/// </summary>
public class RestaurantSection
{
    [JsonPropertyName("id")]
    public string Id { get; init; }

    [JsonPropertyName("terminalGroupId")]
    public string TerminalGroupId { get; init; }

    [JsonPropertyName("name")]
    public string Name { get; init; }

    [JsonPropertyName("tables")]
    public List<SectionTable> Tables { get; init; } = new();
}

/// <summary>
/// A table of a section.
/// </summary>
public class SectionTable
{
    [JsonPropertyName("id")]
    public string Id { get; init; }

    [JsonPropertyName("number")]
    public int Number { get; init; }

    [JsonPropertyName("name")]
    public string Name { get; init; }
}
