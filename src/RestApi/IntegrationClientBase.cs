/*
 * Sends JSON GET and POST calls through an injected HttpClient, adding a bearer token from an
 * IntegrationTokenProvider and any extra headers. PostAsync and GetAsync log the call and give
 * SendRequest a factory that builds a new request for each attempt. SendRequest gets a cached
 * token and sends the request; after a first 401 it asks the provider for a forced refresh and
 * sends once more. A non-success status is logged with its compacted body and thrown as
 * InvalidApiResponseException, while a success body is deserialized with the shared serializer
 * options. IsTokenUsable and ReadTokenExpiry let derived clients judge a token's exp claim before
 * sending it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.JsonWebTokens;
using telmeRex.Common;
using telmeRex.Utils;

namespace telmeRex.API.Shared.RestApi;

/// <summary>
///     Base class for typed integration HTTP clients.
///     Provides logging, error mapping and optional 401 re-authentication.
/// </summary>
public partial class IntegrationClientBase<T>
{
    /// <summary>
    /// Serializes POST bodies and deserializes every response, so requests and responses follow the
    /// same naming and converter rules.
    /// </summary>
    private JsonSerializerOptions _jsonSerializerOptions;
    /// <summary>
    /// The [LoggerMessage] partial methods at the end of the class write through this logger; T
    /// only sets the log category.
    /// </summary>
    private readonly ILogger<T> _logger;
    private readonly HttpClient _httpClient;
    
    public IntegrationClientBase(
        HttpClient httpClient, 
        ILogger<T> logger, 
        JsonSerializerOptions jsonSerializerOptions)
    {
        _jsonSerializerOptions = jsonSerializerOptions;
        _logger = logger;
        _httpClient = httpClient;
    }

    /// <summary>
    ///     Safety margin on top of the token expiry claim, so a token used for the
    ///     next hop does not lapse mid-request. Override to change the margin.
    /// </summary>
    protected virtual TimeSpan TokenExpiryReserve => TimeSpan.FromMinutes(1);

    /// <summary>
    ///     Whether <paramref name="token" /> is worth sending right now.
    ///     An unreadable expiry is treated as usable, because the server may
    ///     still accept a token this client cannot parse.
    /// </summary>
    protected bool IsTokenUsable(string token)
    {
        if (string.IsNullOrWhiteSpace(token)) return false;

        var expiry = ReadTokenExpiry(token);

        // With the default one-minute reserve, a token that expires at 12:00 counts as usable only
        // while the current time is before 11:59. A token whose expiry can't be read passes.
        return expiry is null || NDateTime.UtcNow < expiry.Value - TokenExpiryReserve;
    }

    /// <summary>
    ///     Reads the <c>exp</c> claim as a UTC instant, or null if the token
    ///     cannot be parsed or carries no expiry.
    /// </summary>
    protected DateTime? ReadTokenExpiry(string token)
    {
        try
        {
            // JsonWebToken only parses the token and does not check its signature. ValidTo is
            // DateTime.MinValue when there is no exp claim, which maps to null. SpecifyKind
            // relabels the value as UTC without shifting it.
            var validTo = new JsonWebToken(token).ValidTo;

            return validTo == DateTime.MinValue
                ? null
                : DateTime.SpecifyKind(validTo, DateTimeKind.Utc);
        }
        catch (Exception exception)
        {
            // Only the exception type is logged, not its message or any of the token text.
            LogTokenExpiryUnavailable(exception.GetType().Name);

            return null;
        }
    }

    protected async Task<TResponse?> PostAsync<TResponse>(
        string url,
        object? body,
        IntegrationTokenProvider? authenticate = null,
        Dictionary<string, string>? headers = null,
        CancellationToken cancellationToken = default,
        bool safeToRetry = true)
    {
        // The body is serialized once, outside the request factory, so a retried attempt sends
        // identical JSON in a new StringContent. A null body serializes to the JSON literal null.
        var json = JsonSerializer.Serialize(body, _jsonSerializerOptions);
        LogPostRequest(url);
        LogRequestBody(json);

        // The caller's safeToRetry flag is stored on every request under
        // IntegrationRequestOptions.SafeToRetry; GetAsync always stores true.
        return await SendRequest<TResponse>(
            () => NewRequest(HttpMethod.Post, url, safeToRetry, new StringContent(json, Encoding.UTF8, "application/json")),
            authenticate,
            headers,
            cancellationToken);
    }

    protected async Task<TResponse?> GetAsync<TResponse>(
        string url,
        IntegrationTokenProvider? authenticate = null,
        Dictionary<string, string>? headers = null,
        CancellationToken cancellationToken = default)
    {
        LogGetRequest(url);

        return await SendRequest<TResponse>(
            () => NewRequest(HttpMethod.Get, url, true),
            authenticate,
            headers,
            cancellationToken);
    }

    private static HttpRequestMessage NewRequest(HttpMethod method, string url, bool safeToRetry, HttpContent? content = null)
    {
        var request = new HttpRequestMessage(method, url) { Content = content };

        request.Options.Set(IntegrationRequestOptions.SafeToRetry, safeToRetry);

        return request;
    }

    private async Task<string?> TryRefreshTokenAsync(
        IntegrationTokenProvider authenticate, 
        CancellationToken cancellationToken)
    {
        LogReauthenticating();
        try
        {
            // Passing true asks the provider to drop any cached token and obtain a new one.
            return await authenticate(true, cancellationToken);
        }
        catch (Exception exception) when (exception is not OperationCanceledException || !cancellationToken.IsCancellationRequested)
        {
            // Any exception but the caller's cancellation is logged and turned into null. SendRequest
            // then falls through and throws the original 401 as an error.
            LogReauthenticationFailed(exception.GetType().Name, exception.Message);
            return null;
        }
    }

    // Sends a request built by the factory. Each attempt needs its own
    // HttpRequestMessage, because StringContent is single-use.
    private async Task<TResponse?> SendRequest<TResponse>(
        Func<HttpRequestMessage> requestFactory,
        IntegrationTokenProvider? authenticate,
        Dictionary<string, string>? headers = null,
        CancellationToken cancellationToken = default)
    {
        // The first attempt uses whatever the provider returns without forcing a refresh. A null
        // or empty token means no Authorization header is sent.
        var token = authenticate is null ? null : await authenticate(false, cancellationToken);

        // attempt is read only by the 401 check, so there are at most two sends, and the second
        // happens only after a successful refresh.
        for (var attempt = 0; ; attempt++)
        {
            using var request = requestFactory();

            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                LogBearerToken(token.Substring(0, Math.Min(20, token.Length)) + "...");
            }

            if (headers is not null)
            {
                // TryAddWithoutValidation skips format checks. Its false result, returned for
                // names it won't add to request headers, is ignored.
                foreach (var header in headers)
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            using var response = await _httpClient.SendAsync(request, cancellationToken);
            // The body is read before the status check so that an error response can be logged
            // with its content.
            var responseJson = await response.Content.ReadAsStringAsync(cancellationToken);
            var reasonPhrase = response.ReasonPhrase ?? "Unknown";

            // Only the first attempt can trigger a refresh. A 401 on the retried attempt, or a 401
            // with no provider, falls through to the error below.
            if (response.StatusCode == HttpStatusCode.Unauthorized && attempt == 0 && authenticate is not null)
            {
                var refreshed = await TryRefreshTokenAsync(authenticate, cancellationToken);

                // A null or empty refreshed token ends the retry, and the 401 is thrown below.
                if (!string.IsNullOrEmpty(refreshed))
                {
                    token = refreshed;
                    LogRetryAfterReauthentication(request.Method.Method, request.RequestUri?.ToString());
                    // continue leaves this iteration's scope, so the old request and response are
                    // disposed before the next attempt builds new ones.
                    continue;
                }
            }

            var logBody = CompactJson(responseJson);
            if (!response.IsSuccessStatusCode)
            {
                LogHttpError((int)response.StatusCode, reasonPhrase, logBody);
                // The exception message carries the method, URI, status code and reason phrase;
                // the response body goes only to the log.
                throw new InvalidApiResponseException(
                    $"{request.Method} {request.RequestUri} -> {(int)response.StatusCode} {reasonPhrase}");
            }

            LogHttpSuccess((int)response.StatusCode);
            LogResponseBody(logBody);

            // An empty success body, such as a 204, returns default(TResponse), because
            // System.Text.Json would throw on empty input.
            if (string.IsNullOrEmpty(responseJson))
                return default;

            // Malformed JSON here throws JsonException directly rather than
            // InvalidApiResponseException.
            return JsonSerializer.Deserialize<TResponse>(responseJson, _jsonSerializerOptions);
        }
    }

    // Body is already materialised here, so this is used for logging only and
    // never touches the stream the deserializer reads afterwards.
    private static string? CompactJson(string? json)
    {
        // Null or blank text is returned as is.
        if (string.IsNullOrWhiteSpace(json))
            return json;

        // Parsing and re-serializing the root drops insignificant whitespace, so { "a": 1 } is
        // logged as {"a":1}.
        try
        {
            using var document = JsonDocument.Parse(json);
            return JsonSerializer.Serialize(document.RootElement);
        }
        catch (JsonException)
        {
            // Text that isn't JSON, such as an HTML error page, is logged verbatim.
            return json;
        }
    }

    [LoggerMessage(LogLevel.Information, "POST {url}")]
    private partial void LogPostRequest(string url);

    [LoggerMessage(LogLevel.Information, "GET {url}")]
    private partial void LogGetRequest(string url);

    [LoggerMessage(LogLevel.Information, "Request body: {requestBody}")]
    private partial void LogRequestBody(string? requestBody);

    [LoggerMessage(LogLevel.Error, "HTTP {statusCode} {reasonPhrase}: {responseBody}")]
    private partial void LogHttpError(int statusCode, string reasonPhrase, string? responseBody);

    [LoggerMessage(LogLevel.Information, "HTTP {statusCode} Success")]
    private partial void LogHttpSuccess(int statusCode);

    [LoggerMessage(LogLevel.Information, "Response body: {responseBody}")]
    private partial void LogResponseBody(string? responseBody);

    [LoggerMessage(LogLevel.Debug, "Using Bearer token: {token}")]
    private partial void LogBearerToken(string? token);

    [LoggerMessage(LogLevel.Debug, "Token carries no readable expiry ({exceptionType})")]
    private partial void LogTokenExpiryUnavailable(string exceptionType);

    [LoggerMessage(LogLevel.Information, "Token rejected with 401, re-authenticating")]
    private partial void LogReauthenticating();

    [LoggerMessage(LogLevel.Warning, "Re-authentication failed: {exceptionType} {message}")]
    private partial void LogReauthenticationFailed(string exceptionType, string message);

    [LoggerMessage(LogLevel.Information, "HTTP 401, retrying {method} {url} with a new token")]
    private partial void LogRetryAfterReauthentication(string method, string? url);
}
