/*
 * Body of the command that sends an order for a table, with its product lines.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Request.Order;

public class CreateOrderIikoRequest
{
    [JsonPropertyName("organizationId")]
    public string OrganizationId { get; init; }

    [JsonPropertyName("terminalGroupId")]
    public string TerminalGroupId { get; init; }

    [JsonPropertyName("tableId")]
    public string TableId { get; init; }

    [JsonPropertyName("items")]
    public List<OrderItemIikoRequest> Items { get; init; } = new();
}

/// <summary>
/// One product line of an order.
/// </summary>
public class OrderItemIikoRequest
{
    [JsonPropertyName("productId")]
    public string ProductId { get; init; }

    [JsonPropertyName("amount")]
    public decimal Amount { get; init; }
}
