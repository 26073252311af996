/*
 * Base for typed service clients that send GET and POST requests through an injected HttpClient.
 * Each call can run through a retry policy supplied by a subclass and can throw on a non-success
 * status. The body is read as text and passed to an overridable deserializer. Any failure is
 * rethrown as InvalidApiResponseException, which carries the URL and the reason phrase.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Polly;
using Polly.Retry;
using telmeRex.Utils;

namespace telmeRex.API.Shared.RestApi;

public abstract class CommonHttpClient
{
    protected readonly HttpClient HttpClient;

    protected CommonHttpClient(HttpClient httpClient)
    {
        HttpClient = httpClient;
    }

    /// <summary>
    /// Reads and writes DefaultRequestHeaders, so a token set here is sent with every later request
    /// on this HttpClient.
    /// </summary>
    public AuthenticationHeaderValue? AuthorizationHeader
    {
        get => HttpClient.DefaultRequestHeaders.Authorization;
        private set => HttpClient.DefaultRequestHeaders.Authorization = value;
    }

    /// <summary>
    /// Retry policy declaration
    /// </summary>
    public abstract AsyncRetryPolicy<HttpResponseMessage> PollyRetryPolicy();
    
    /// <summary>
    /// ensureSuccessStatusCode defaults to true here, so a 404 throws. TelmeRexApiHttpClient's Get
    /// passes false, so the status comes back inside an ApiResult instead.
    /// </summary>
    protected virtual async Task<TReturningResult?> Get<TReturningResult>(string url, bool ensureSuccessStatusCode = true, bool useRetryPolicy = false)
    {
        HttpResponseMessage? response = null;
        
        try
        {
            if (useRetryPolicy)
            {
                // A new policy is built for each call. Its retry runs this lambda again, which
                // reads the default headers afresh, so a token set during onRetry is used on the
                // second attempt.
                response = await PollyRetryPolicy().ExecuteAsync(() => HttpClient.GetAsync(url));
            }
            else
            {
                response = await HttpClient.GetAsync(url);
            }
 
            // Disposes the response when the try block ends, after the body has been read. The
            // variable stays assigned, so the catch block can still report its reason phrase.
            using var _ = response;

            if (ensureSuccessStatusCode)
            {
                response.EnsureSuccessStatusCode();
            }

            var responseFromServer = await response.Content.ReadAsStringAsync();

            return DeserializeGet<TReturningResult>(responseFromServer);
        }
        catch (Exception exception)
        {
            // A 404 with the check on produces a message like "Failed to send request by url:
            // orders/1 [Status: Not Found] [Message: ...]". When no response arrived, the status
            // reads "response is null".
            throw new InvalidApiResponseException($"Failed to send request by url: {url} " +
                              $"[Status: {response?.ReasonPhrase ?? "response is null"}] " +
                              $"[Message: {exception.Message}] ", exception);
        }
    }

    protected virtual async Task<TReturningResult?> Post<T, TReturningResult>(T data, string url, bool ensureSuccessStatusCode = true, bool useRetryPolicy = false)
    {
        HttpResponseMessage? response = null;
        try
        {
            var dataJson = new StringContent(
                    JsonConvert.SerializeObject(data),
                    Encoding.UTF8, "application/json");

            if (useRetryPolicy)
            {
                response = await PollyRetryPolicy().ExecuteAsync(() => HttpClient.PostAsync(url, dataJson));
            }
            else
            {
                response = await HttpClient.PostAsync(url, dataJson);
            }

            using var _ = response;

            if (ensureSuccessStatusCode)
            {
                response.EnsureSuccessStatusCode();
            }
            
            var responseFromServer = await response.Content.ReadAsStringAsync();

            return DeserializePost<TReturningResult>(responseFromServer);
        }
        // Обязательно!!! Обрабатываем exception и в дальнейшем будем работать с кастомными исключениями.
        // На данный момент необходимо, только для того, что-бы иметь URL запроса, при его использовании логируем и находим причину этого исключения!
        catch (Exception exception)
        {
            throw new InvalidApiResponseException($"Failed to send request by url: {url} " +
                              $"[Status: {response?.ReasonPhrase ?? "response is null"}] " +
                              $"[Message: {exception.Message}] ", exception);
        }
    }

    protected virtual TReturningResult? DeserializePost<TReturningResult>(string responseFromServer)
    {
        return DeserializeFunc<TReturningResult>(responseFromServer);
    }

    protected virtual TReturningResult? DeserializeGet<TReturningResult>(string responseFromServer)
    {
        return DeserializeFunc<TReturningResult>(responseFromServer);
    }

    /// <summary>
    /// For string, the raw body is returned unchanged through Convert.ChangeType; every other type
    /// is parsed with Newtonsoft.Json. GET and POST share this rule unless DeserializeGet or
    /// DeserializePost is overridden.
    /// </summary>
    protected virtual TReturningResult? DeserializeFunc<TReturningResult>(string responseFromServer)
    {
        if (typeof(TReturningResult) != typeof(string))
        {
            return JsonConvert.DeserializeObject<TReturningResult>(responseFromServer);
        }

        var result = Convert.ChangeType(responseFromServer, typeof(TReturningResult));

        return (TReturningResult?)result;
    }
    
    public void SetAuthorizationBearerHeader(string authHeaderValue)
    {
        AuthorizationHeader = new AuthenticationHeaderValue("Bearer", authHeaderValue);
    }
}
