/*
 * Answer to a command: the correlation id under which its status can be read.
 */
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Response;

public class BaseResponse
{
    [JsonPropertyName("correlationId")]
    public string CorrelationId { get; init; }
}
