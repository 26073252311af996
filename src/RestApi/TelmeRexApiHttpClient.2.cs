/*
 * Shared base for the service-specific clients. The constructor points the HttpClient at the
 * subclass's base address. Get and Post return an ApiResult without throwing on an error status.
 * The WithRetry variants apply the stored access token and run the retry policy. On a 401, that
 * policy refreshes the token pair, or logs in with the stored username and password, and then
 * sends the request once more.
 */
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Polly;
using Polly.Retry;
using telmeRex.API.Shared.Models;
using telmeRex.API.Shared.Models.Auth;

namespace telmeRex.API.Shared.RestApi;

public abstract class TelmeRexApiHttpClient : CommonHttpClient
{
    protected readonly IApiDomainsSettings ApiDomainsSettings;
    private readonly IApiAuthorizationTokens _tokens;
    private readonly IApiAuthorizationData _authorizationData;

    /// <summary>
    /// Subclasses must override this with an absolute address, because the constructor turns it
    /// into a Uri and an empty string is not a valid Uri.
    /// </summary>
    protected virtual string BaseAddress => string.Empty;
    
    public TelmeRexApiHttpClient(HttpClient httpClient, IApiDomainsSettings apiDomainsSettings, IApiAuthorizationTokens tokens, IApiAuthorizationData authorizationData) : base(httpClient)
    {
        ApiDomainsSettings = apiDomainsSettings;
        // ConfigureHttpClient must come after the ApiDomainsSettings assignment. It calls the
        // overridden BaseAddress, which runs before the subclass constructor body and reads that
        // field.
        ConfigureHttpClient();
        _tokens = tokens;
        _authorizationData = authorizationData;
    }

    private void ConfigureHttpClient()
    {
        HttpClient.BaseAddress = new Uri(BaseAddress);
    }

    /// <summary>
    /// Retry policy declaration
    /// </summary>
    public override AsyncRetryPolicy<HttpResponseMessage> PollyRetryPolicy()
    {
        // Handles only 401 responses, and with RetryAsync's default count it retries once. The
        // onRetry delegate updates the tokens and the header before the second attempt.
        return Policy
            .HandleResult<HttpResponseMessage>(response => response.StatusCode == HttpStatusCode.Unauthorized)
            .RetryAsync(async (_, _) => {

                if (_authorizationData != null)
                {
                    // When a token pair is stored, both tokens are cleared and sent to
                    // v3/account/refresh. The response is searched at any depth for access_token
                    // and refresh_token, and they are stored only when both are present.
                    if (_tokens.IsTokensExists())
                    {
                        var refreshToken = new TokenModel
                        {
                            AccessToken = _tokens.AuthorizationToken,
                            RefreshToken = _tokens.RefreshToken
                        };
                        _tokens.AuthorizationToken = null;
                        _tokens.RefreshToken = null;

                        // Uses the plain Post, not PostWithRetry, so this call neither throws on
                        // an error status nor triggers the policy again.
                        var result = await Post(refreshToken, "v3/account/refresh");
                        var json = result.Content<JObject>();
                        if (json != null && json.SelectTokens("$..access_token").Any() && json.SelectTokens("$..refresh_token").Any())
                        {
                            _tokens.AuthorizationToken = json.SelectToken("$..access_token").Value<string>();
                            _tokens.RefreshToken = json.SelectToken("$..refresh_token").Value<string>();
                        }
                        SetAuthorizationBearerHeader(_tokens.AuthorizationToken);
                    }
                    else if (_authorizationData.IsAuthDataExists())
                    {
                        // With no stored tokens but a stored username and password, logs in at
                        // v3/account/auth. The header is set only when both tokens come back.
                        var result = await Post(new AuthorizationModel()
                        {
                            Username = _authorizationData.Username,
                            Password = _authorizationData.Password
                        }, "v3/account/auth");
                        var json = result.Content<JObject>();
                        if (json != null && json.SelectTokens("$..access_token").Any() && json.SelectTokens("$..refresh_token").Any())
                        {
                            _tokens.AuthorizationToken = json.SelectToken("$..access_token").Value<string>();
                            _tokens.RefreshToken = json.SelectToken("$..refresh_token").Value<string>();
                            SetAuthorizationBearerHeader(_tokens.AuthorizationToken);
                        }
                    }
                }
            });
    }

    /// <summary>
    /// Send get request
    /// </summary>
    /// <param name="url">Url to request</param>
    /// <param name="ensureSuccessStatusCode">If true and result code no success will be thrown an exception</param>
    /// <returns>ApiResult with content and status code</returns>
    public async Task<IApiResult> Get(string url, bool ensureSuccessStatusCode = false)
    {
        // Passes false for the success check, so error statuses come back inside the ApiResult
        // rather than as exceptions.
        return await Get<ApiResult>(url, ensureSuccessStatusCode);
    }

    /// <summary>
    /// Send post request
    /// </summary>
    /// <param name="data"></param>
    /// <param name="url">Url to request</param>
    /// <param name="ensureSuccessStatusCode">If true and result code no success will be thrown an exception</param>
    /// <returns>ApiResult with content and status code</returns>
    public async Task<IApiResult> Post<T>(T data, string url, bool ensureSuccessStatusCode = false)
    {
        return await Post<T, ApiResult>(data, url, ensureSuccessStatusCode);
    }

    public async Task<IApiResult> PostWithRetry<T>(T data, string url)
    {
        // Loads the stored access token into the default header before sending, so the first
        // attempt is authorized and the policy acts only on a 401.
        if (_tokens.IsTokensExists())
        {
            SetAuthorizationBearerHeader(_tokens.AuthorizationToken);
        }
        return await Post<T, ApiResult>(data, url, false, true);
    }
    
    public async Task<IApiResult> GetWithRetry(string url)
    {
        if (_tokens.IsTokensExists())
        {
            SetAuthorizationBearerHeader(_tokens.AuthorizationToken);
        }
        return await Get<ApiResult>(url, false, true);
    }
}
