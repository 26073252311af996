/*
 * Body of the stop-list read: the organizations whose stop lists are asked for.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Request;

public class StopListIikoRequest
{
    [JsonPropertyName("organizationIds")]
    public List<string> OrganizationIds { get; init; } = new();
}
