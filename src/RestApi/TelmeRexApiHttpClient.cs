/*
 * Base for clients of the service's own APIs that recover from 401 responses by re-authenticating.
 * Derived classes supply BaseAddress, which the constructor applies to the HttpClient. The
 * *WithRetry methods copy the stored access token into the bearer header and ask the base client
 * to run the request under PollyRetryPolicy. When that policy sees Unauthorized, it refreshes with
 * the stored token pair, or else logs in with the stored username and password. It then writes any
 * new tokens back to the token store and the header before the single retry.
 */
using telmeRex.API.Shared.Models;
using telmeRex.API.Shared.Models.Auth;
using Newtonsoft.Json.Linq;
using Polly;
using Polly.Retry;
using System.Net;

namespace telmeRex.API.Shared.RestApi
{
    public abstract partial class TelmeRexApiHttpClient : CommonHttpClient
    {
        /// <summary>
        /// RetryAsync with no count retries once, so a second 401 after re-authenticating goes back
        /// to the caller. When no authorization data was injected, the handler does nothing and the
        /// request is simply repeated.
        /// </summary>
        public override AsyncRetryPolicy<HttpResponseMessage> PollyRetryPolicy() =>
            Policy
                .HandleResult<HttpResponseMessage>(response => response.StatusCode == HttpStatusCode.Unauthorized)
                .RetryAsync(async (_, __) =>
                {
                    if (_authorizationData != null)
                    {
                        if (_tokens.IsTokensExists())
                        {
                            var model = new TokenModel
                            {
                                AccessToken = _tokens.AuthorizationToken!,
                                RefreshToken = _tokens.RefreshToken!
                            };

                            // Both tokens are cleared before the refresh call, so the old pair is
                            // not kept if the response lacks either token.
                            _tokens.AuthorizationToken = null;
                            _tokens.RefreshToken = null;

                            var result = await Post(model, "v3/account/refresh");

                            var tokenResult = result.Content<JObject>();

                            // $..access_token is a recursive JSONPath search, so the token is
                            // found at any depth: both {"access_token":"a"} and
                            // {"data":{"access_token":"a"}} match.
                            if (tokenResult != null && tokenResult.SelectTokens("$..access_token").Any()
                                && tokenResult != null && tokenResult.SelectTokens("$..refresh_token").Any())
                            {
                                _tokens.AuthorizationToken = tokenResult.SelectToken("$..access_token")?.Value<string>();
                                _tokens.RefreshToken = tokenResult.SelectToken("$..refresh_token")?.Value<string>();
                            }

                            SetAuthorizationBearerHeader(_tokens.AuthorizationToken);
                        }
                        else if (_authorizationData.IsAuthDataExists())
                        {
                            // This branch runs only when no token pair is stored, and the header
                            // changes only if the login response holds both tokens.
                            var result = await Post(new AuthorizationModel
                            {
                                Username = _authorizationData.Username!,
                                Password = _authorizationData.Password!
                            }, "v3/account/auth");

                            var tokenResult = result.Content<JObject>();

                            if (tokenResult != null && tokenResult.SelectTokens("$..access_token").Any()
                                && tokenResult != null && tokenResult.SelectTokens("$..refresh_token").Any())
                            {
                                _tokens.AuthorizationToken = tokenResult.SelectToken("$..access_token")?.Value<string>();
                                _tokens.RefreshToken = tokenResult.SelectToken("$..refresh_token")?.Value<string>();
                                SetAuthorizationBearerHeader(_tokens.AuthorizationToken);
                            }
                        }
                    }
                });

        public async Task<IApiResult> Get(string url, bool ensureSuccessStatusCode = false)
        {
            return await Get<ApiResult>(url, ensureSuccessStatusCode);
        }

        public async Task<IApiResult> Post<T>(T data, string url, bool ensureSuccessStatusCode = false)
        {
            return await Post<T, ApiResult>(data, url, ensureSuccessStatusCode);
        }

        /// <summary>
        /// Each *WithRetry method first copies the stored access token into the bearer header, so
        /// tokens written back by an earlier re-authentication are sent before another 401 is
        /// needed.
        /// </summary>
        public async Task<IApiResult> PostWithRetry<T>(T data, string url)
        {
            if (_tokens.IsTokensExists())
            {
                SetAuthorizationBearerHeader(_tokens.AuthorizationToken);
            }

            return await Post<T, ApiResult>(data, url, useRetryPolicy: true);
        }

        public async Task<IApiResult> GetWithRetry(string url)
        {
            if (_tokens.IsTokensExists())
            {
                SetAuthorizationBearerHeader(_tokens.AuthorizationToken);
            }

            return await Get<ApiResult>(url, useRetryPolicy: true);
        }

        public async Task<IApiResult> PutWithRetry<T>(T data, string url)
        {
            if (_tokens.IsTokensExists())
            {
                SetAuthorizationBearerHeader(_tokens.AuthorizationToken);
            }

            return await Put<T, ApiResult>(data, url, useRetryPolicy: true);
        }
    }
}
