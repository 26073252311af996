/*
 * The orders found on the asked tables, with their sums, payments and status.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Response.OrderTable;

public class OrderByTableResponse : BaseResponse
{
    [JsonPropertyName("orders")]
    public List<TableOrder> Orders { get; init; } = new();
}

/// <summary>
/// One order on a table.
/// </summary>
public class TableOrder
{
    [JsonPropertyName("id")]
    public string Id { get; init; }

    [JsonPropertyName("tableId")]
    public string TableId { get; init; }

    [JsonPropertyName("status")]
    public string Status { get; init; }

    [JsonPropertyName("sum")]
    public decimal Sum { get; init; }

    [JsonPropertyName("paidSum")]
    public decimal PaidSum { get; init; }
}
