/*
 * Body of the command that adds a payment of a payment type to an open order.
 */
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Request;

public class AddPaymentRequest
{
    [JsonPropertyName("organizationId")]
    public string OrganizationId { get; init; }

    [JsonPropertyName("orderId")]
    public string OrderId { get; init; }

    [JsonPropertyName("paymentTypeId")]
    public string PaymentTypeId { get; init; }

    [JsonPropertyName("sum")]
    public decimal Sum { get; init; }
}
