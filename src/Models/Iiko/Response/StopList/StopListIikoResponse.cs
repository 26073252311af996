/*
 * The stop list: products whose remaining balance is limited or used up.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Response.StopList;

public class StopListIikoResponse : BaseResponse
{
    [JsonPropertyName("items")]
    public List<StopListItem> Items { get; init; } = new();
}

/// <summary>
/// A product and how much of it is left.
/// </summary>
public class StopListItem
{
    [JsonPropertyName("productId")]
    public string ProductId { get; init; }

    [JsonPropertyName("balance")]
    public decimal Balance { get; init; }
}
