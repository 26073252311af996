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

public abstract partial class CommonHttpClient
{
    /// <summary>
    /// Retry policy declaration
    /// </summary>
    public abstract AsyncRetryPolicy<HttpResponseMessage> PollyRetryPolicy();
    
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
}
