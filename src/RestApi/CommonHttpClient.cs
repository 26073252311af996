/*
 * Sends GET, POST and PUT calls through a shared HttpClient, serializing bodies and reading
 * responses with Newtonsoft.Json. Each verb method can run the send through PollyRetryPolicy and
 * can enforce a success status. It then reads the body as a string and passes it to an overridable
 * deserialize hook. Any failure along the way is rewrapped as InvalidApiResponseException. The
 * bearer token lives in the HttpClient's default headers, so it applies to every later request
 * sent through that instance.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using telmeRex.Common;
using telmeRex.API.Shared.Models;
using telmeRex.API.Shared.Models.Payments;
using telmeRex.API.Shared.Models.User;
using Newtonsoft.Json;
using Polly;
using Polly.Retry;

namespace telmeRex.API.Shared.RestApi;

public abstract partial class CommonHttpClient
{
    /// <summary>
    /// Derived clients use this instance, and its default headers are state shared by all of their
    /// calls.
    /// </summary>
    protected readonly HttpClient HttpClient;

    protected CommonHttpClient(HttpClient httpClient)
    {
        HttpClient = httpClient;
    }

    /// <summary>
    /// Reads and writes DefaultRequestHeaders, so a change affects every later call on the same
    /// HttpClient. The setter is private, so outside code goes through
    /// SetAuthorizationBearerHeader.
    /// </summary>
    public AuthenticationHeaderValue AuthorizationHeader
    {
        get => HttpClient.DefaultRequestHeaders.Authorization;
        private set => HttpClient.DefaultRequestHeaders.Authorization = value;
    }

    protected virtual async Task<TReturningResult> Get<TReturningResult>(string url,
        bool ensureSuccessStatusCode = true,
        bool useRetryPolicy = false)
    {
        // Declared outside the try so the catch can report the reason phrase. It stays null when
        // the send itself throws, which yields "response is null".
        HttpResponseMessage httpResponseMessage = null;
        try
        {
            if (useRetryPolicy)
                httpResponseMessage = await PollyRetryPolicy().ExecuteAsync(() => HttpClient.GetAsync(url));
            else
                httpResponseMessage = await HttpClient.GetAsync(url);

            using (httpResponseMessage)
            {
                // With ensureSuccessStatusCode false, an error response body is deserialized like
                // a success body.
                if (ensureSuccessStatusCode)
                    httpResponseMessage.EnsureSuccessStatusCode();

                var responseFromServer = await httpResponseMessage.Content.ReadAsStringAsync();

                return DeserializeGet<TReturningResult>(responseFromServer);
            }
        }
        catch (Exception ex)
        {
            // Every exception is wrapped with the URL, reason phrase and inner message and kept as
            // the inner exception. This includes the HttpRequestException from
            // EnsureSuccessStatusCode and deserialization errors.
            throw new InvalidApiResponseException(
                $"Failed to send request by url: {url} " +
                $"[Status: {(httpResponseMessage != null ? httpResponseMessage.ReasonPhrase : "response is null")}] " +
                $"[Message: {ex.Message}] ", ex);
        }
    }

    protected virtual async Task<TReturningResult> Post<T, TReturningResult>(T data, string url,
        bool ensureSuccessStatusCode = true, bool useRetryPolicy = false)
    {
        HttpResponseMessage httpResponseMessage = null;
        try
        {
            // Uses Newtonsoft.Json default settings; null data becomes the JSON literal null.
            var dataJson = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8,
                "application/json");

            if (useRetryPolicy)
                httpResponseMessage = await PollyRetryPolicy().ExecuteAsync(() => 
                    HttpClient.PostAsync(url, dataJson));
            else
                httpResponseMessage = await HttpClient.PostAsync(url, dataJson);

            using (httpResponseMessage)
            {
                if (ensureSuccessStatusCode)
                    httpResponseMessage.EnsureSuccessStatusCode();

                var responseFromServer = await httpResponseMessage.Content.ReadAsStringAsync();

                return DeserializePost<TReturningResult>(responseFromServer);
            }
        }
        catch (Exception ex)
        {
            throw new InvalidApiResponseException(
                $"Failed to send request by url: {url} " +
                $"[Status: {(httpResponseMessage != null ? httpResponseMessage.ReasonPhrase : "response is null")}] " +
                $"[Message: {ex.Message}] ", ex);
        }
    }

    protected virtual async Task<TReturningResult> Put<T, TReturningResult>(T data, string url,
        bool ensureSuccessStatusCode = true, bool useRetryPolicy = false)
    {
        HttpResponseMessage httpResponseMessage = null;
        try
        {
            var dataJson = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8,
                "application/json");

            if (useRetryPolicy)
                httpResponseMessage =
                    await PollyRetryPolicy().ExecuteAsync(() => HttpClient.PutAsync(url, dataJson));
            else
                httpResponseMessage = await HttpClient.PutAsync(url, dataJson);

            using (httpResponseMessage)
            {
                if (ensureSuccessStatusCode)
                    httpResponseMessage.EnsureSuccessStatusCode();

                var responseFromServer = await httpResponseMessage.Content.ReadAsStringAsync();

                // PUT responses go through the same hook as POST responses, so overriding
                // DeserializePost changes both.
                return DeserializePost<TReturningResult>(responseFromServer);
            }
        }
        catch (Exception ex)
        {
            throw new InvalidApiResponseException(
                $"Failed to send request by url: {url} " +
                $"[Status: {(httpResponseMessage != null ? httpResponseMessage.ReasonPhrase : "response is null")}] " +
                $"[Message: {ex.Message}] ", ex);
        }
    }

    protected virtual TReturningResult DeserializePost<TReturningResult>(string responseFromServer)
    {
        return DeserializeFunc<TReturningResult>(responseFromServer);
    }

    protected virtual TReturningResult DeserializeGet<TReturningResult>(string responseFromServer)
    {
        return DeserializeFunc<TReturningResult>(responseFromServer);
    }

    public void SetAuthorizationBearerHeader(string authHeaderValue)
    {
        // Replaces any earlier Authorization default header on the shared HttpClient.
        AuthorizationHeader = new AuthenticationHeaderValue("Bearer", authHeaderValue);
    }
}
