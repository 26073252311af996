/*
 * Answer to a sent order: the command's correlation id and the order it created.
 */
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Response.CreateOrder;

public class CreateOrderIikoResponse : BaseResponse
{
    [JsonPropertyName("orderInfo")]
    public CreatedOrderInfo OrderInfo { get; init; }
}

/// <summary>
/// The created order's id and creation status.
/// </summary>
public class CreatedOrderInfo
{
    [JsonPropertyName("id")]
    public string Id { get; init; }

    [JsonPropertyName("creationStatus")]
    public string CreationStatus { get; init; }
}
