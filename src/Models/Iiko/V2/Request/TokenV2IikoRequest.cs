/*
 * Body of the v2 token request: the API key, the application id and its client secret.
 */
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.V2.Request;

public class TokenV2IikoRequest
{
    public TokenV2IikoRequest(string apiKey, string appId, string clientSecret)
    {
        ApiKey = apiKey;
        AppId = appId;
        ClientSecret = clientSecret;
    }

    [JsonPropertyName("apiKey")]
    public string ApiKey { get; }

    [JsonPropertyName("appId")]
    public string AppId { get; }

    [JsonPropertyName("clientSecret")]
    public string ClientSecret { get; }
}
