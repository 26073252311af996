/*
 * Older synchronous request helpers built on HttpWebRequest, marked obsolete in favour of the
 * HttpClient-based classes. RestApiCommonRequests exposes static Get and Post, and both go through
 * SendRequest. SendRequest joins the base and relative URLs, attaches one optional header and
 * writes a JSON body for POST. It deserializes an OK response with Newtonsoft.Json or with a
 * supplied delegate. Any failure along the way surfaces as InvalidApiResponseException.
 * GetResponseJwtAuthentication builds the header pair from an incoming ASP.NET Core request so
 * that it can be forwarded.
 */
using System.Net;
using System.Text;
using Newtonsoft.Json;
using telmeRex.Common;

namespace telmeRex.API.Shared.RestApi
{
    [Obsolete("Use Http Client Shared class instead")]
    public sealed partial class RestApiCommonRequests : RestApiRequests
    {
        public static T Get<T>(string apiUrl, string url, KeyValuePair<string, string>? header = null) where T : class
        {
            // Get passes null data, so no body is written and the request keeps WebRequest's
            // default GET method.
            return SendRequest<T, T>(null, HttpVerbs.Get, apiUrl, url, header);
        }
    }

    public abstract partial class RestApiRequests
    {
        protected delegate TReturnedType Deserialize<out TReturnedType>(string responseFromServer);

        /// <summary>
        /// A null request or a missing header still gives a pair keyed Authorization, with its
        /// value taken from an empty StringValues.
        /// </summary>
        public static KeyValuePair<string, string>? GetResponseJwtAuthentication(Microsoft.AspNetCore.Http.HttpRequest request)
        {
            try
            {
                var auth = new Microsoft.Extensions.Primitives.StringValues();

                request?.Headers.TryGetValue("Authorization", out auth);

                return new KeyValuePair<string, string>("Authorization", auth);
            }
            catch (ArgumentNullException)
            {
                return null;
            }
        }
    }
}
