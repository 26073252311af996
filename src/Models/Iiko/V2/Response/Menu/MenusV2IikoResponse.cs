/*
 * The v2 listing of the menus that can be read by id.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.V2.Response.Menu;

public class MenusV2IikoResponse
{
    [JsonPropertyName("externalMenus")]
    public List<MenuV2Info> ExternalMenus { get; init; } = new();
}

/// <summary>
/// A menu's id and name.
/// </summary>
public class MenuV2Info
{
    [JsonPropertyName("id")]
    public string Id { get; init; }

    [JsonPropertyName("name")]
    public string Name { get; init; }
}
