/*
 * Body of the v3 read of one menu by its id for the given organizations.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.V3.Request;

public class MenuV3IikoRequest
{
    [JsonPropertyName("externalMenuId")]
    public string ExternalMenuId { get; init; }

    [JsonPropertyName("organizationIds")]
    public List<string> OrganizationIds { get; init; } = new();
}
