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
    public sealed class RestApiCommonRequests : RestApiRequests
    {
        public static T Get<T>(string apiUrl, string url, KeyValuePair<string, string>? header = null) where T : class
        {
            // Get passes null data, so no body is written and the request keeps WebRequest's
            // default GET method.
            return SendRequest<T, T>(null, HttpVerbs.Get, apiUrl, url, header);
        }

        public static TReturnedType Post<T, TReturnedType>(T data, string apiUrl, string url) where T : class
        {
            return SendRequest<T, TReturnedType>(data, HttpVerbs.Post, apiUrl, url);
        }
    }

    public abstract class RestApiRequests
    {
        protected delegate TReturnedType Deserialize<out TReturnedType>(string responseFromServer);

        protected static TReturnedType SendRequest<T, TReturnedType>(T data, HttpVerbs method, string apiUrl,
            string url, KeyValuePair<string, string>? header = null, Deserialize<TReturnedType> deserializeFunc = null) where T : class
        {
            HttpWebResponse response = null;
            TReturnedType result = default;

            try
            {
                // The two parts are joined with one slash, so apiUrl "api" and url "menu" give
                // "api/menu".
                url = apiUrl + "/" + url;
                var webRequest = (HttpWebRequest)WebRequest.Create(url);

                if (header != null && header.HasValue)
                {
                    if (header.Value.Key == "Authorization")
                        webRequest.PreAuthenticate = true;

                    webRequest.Headers.Add(header.Value.Key, header.Value.Value);
                }

                // Only POST gets a method, a content type and a body, so any other verb value is
                // sent as GET.
                if (method == HttpVerbs.Post)
                {
                    webRequest.Expect = "application/json";
                    webRequest.ContentType = "application/json";
                    webRequest.Method = "POST";

                    if (data != null)
                    {
                        var postData = SerializeWithoutQuote(data);
                        var byteArray = Encoding.ASCII.GetBytes(postData);
                        // ContentLength has to be set before GetRequestStream, because the length
                        // is fixed once the stream is open.
                        webRequest.ContentLength = byteArray.Length;

                        using (var dataStream = webRequest.GetRequestStream())
                        {
                            dataStream.Write(byteArray, 0, byteArray.Length);
                        }
                    }
                }

                // GetResponse throws WebException for error status codes, so response stays null
                // and the message reports "response is null" rather than the status.
                response = (HttpWebResponse)webRequest.GetResponse();

                // Other success codes, such as 201, skip reading the body and return the default
                // of TReturnedType.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var dataStream = response.GetResponseStream();

                    if (dataStream != null)
                    {
                        var reader = new StreamReader(dataStream);
                        var responseFromServer = reader.ReadToEnd();
                        result = deserializeFunc == null
                            ? JsonConvert.DeserializeObject<TReturnedType>(responseFromServer)
                            : deserializeFunc(responseFromServer);

                        reader.Close();
                    }
                }

                response.Close();
            }
            catch (Exception ex)
            {
                throw new InvalidApiResponseException($"Failed to send request by url: {url} " +
                                                      $"[Status code: {(response != null ? response.StatusDescription : "response is null")}] " +
                                                      $"[Message: {ex.Message}] ", ex);

            }

            return result;
        }

        private static string SerializeWithoutQuote(object value)
        {
            var serializer = JsonSerializer.Create(null);
            using var stringWriter = new StringWriter();
            using var jsonWriter = new JsonTextWriter(stringWriter);

            serializer.Serialize(jsonWriter, value);

            return stringWriter.ToString();
        }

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
