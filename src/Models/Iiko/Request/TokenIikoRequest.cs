/*
 * Body of the v1 token request: the account's API login.
 */
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Request;

public class TokenIikoRequest
{
    public TokenIikoRequest(string apiLogin)
    {
        ApiLogin = apiLogin;
    }

    [JsonPropertyName("apiLogin")]
    public string ApiLogin { get; }
}
