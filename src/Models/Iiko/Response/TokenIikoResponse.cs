/*
 * Answer to a token request; Token is the bearer token that later calls carry.
 */
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Response;

public class TokenIikoResponse : BaseResponse
{
    [JsonPropertyName("token")]
    public string Token { get; init; }
}
