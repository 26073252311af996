/*
 * Body of the v1 menu read: the organization whose menu is asked for.
 */
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Request;

public class MenuV1IikoRequest
{
    [JsonPropertyName("organizationId")]
    public string OrganizationId { get; init; }
}
