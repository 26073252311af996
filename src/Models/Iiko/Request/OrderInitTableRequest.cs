/*
 * Body of the command that starts orders on tables of a terminal group.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Request;

public class OrderInitTableRequest
{
    [JsonPropertyName("organizationId")]
    public string OrganizationId { get; init; }

    [JsonPropertyName("terminalGroupId")]
    public string TerminalGroupId { get; init; }

    [JsonPropertyName("tableIds")]
    public List<string> TableIds { get; init; } = new();
}
