/*
 * Body of the orders-by-table read: the organization and the tables whose open orders are asked for.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Request;

public class OrderByTableRequest
{
    [JsonPropertyName("organizationIds")]
    public List<string> OrganizationIds { get; init; } = new();

    [JsonPropertyName("tableIds")]
    public List<string> TableIds { get; init; } = new();
}
