/*
 * Body of the command that closes a paid order.
 */
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Request;

public class CloseOrderRequest
{
    [JsonPropertyName("organizationId")]
    public string OrganizationId { get; init; }

    [JsonPropertyName("orderId")]
    public string OrderId { get; init; }
}
