/*
 * Body of the status read of an earlier command, found by its correlation id.
 */
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Request;

public class CommandStatusRequest
{
    [JsonPropertyName("organizationId")]
    public string OrganizationId { get; init; }

    [JsonPropertyName("correlationId")]
    public string CorrelationId { get; init; }
}
