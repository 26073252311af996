/*
 * Sends a blocking HTTP call to another service with HttpWebRequest and turns the reply into a
 * typed object. A subclass calls SendRequest with a base address, a relative path, one optional
 * header and an optional parser. GetResponseJwtAuthentication builds that header from the incoming
 * request's Authorization value, so a call can carry the caller's token onward. Only POST writes a
 * JSON body, and any other verb goes out with the request's default GET method. Every failure,
 * from connecting to parsing, surfaces as one InvalidApiResponseException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Http;
using telmeRex.Common;
using Newtonsoft.Json;

namespace telmeRex.API.Shared.RestApi
{
    public abstract partial class RestApiRequests
    {
        /// <summary>
        /// Returns default(T) when the reply is not 200 OK or has no body stream; a null data only
        /// matters for POST, where it sends no body.
        /// </summary>
        protected static T SendRequest<TBody, T>(
            TBody data,
            HttpVerbs method,
            string apiUrl,
            string url,
            KeyValuePair<string, string>? header = null,
            Deserialize<T>? deserializeFunc = null)
            where TBody : class
        {
            // Declared outside try so the catch can report the status description when a response
            // arrived before the failure.
            HttpWebResponse? response = null;
            var result = default(T);

            try
            {
                // Joined with one slash, e.g. apiUrl "base" and url "orders/5" give
                // "base/orders/5".
                url = apiUrl + "/" + url;
                var request = (HttpWebRequest)WebRequest.Create(url);

                // Only an Authorization header turns on PreAuthenticate; any other header is just
                // added.
                if (header is { Key: "Authorization" })
                    request.PreAuthenticate = true;

                if (header != null)
                    request.Headers.Add(header.Value.Key, header.Value.Value);

                if (method == HttpVerbs.Post)
                {
                    request.Accept = "application/json";
                    request.ContentType = "application/json";
                    request.Method = "POST";

                    if (data is not null)
                    {
                        var requestData = SerializeWithoutQuote(data);
                        var dataBytes = Encoding.UTF8.GetBytes(requestData);
                        // ContentLength is set from the byte count before the request stream is
                        // opened and written.
                        request.ContentLength = dataBytes.Length;

                        using var stream = request.GetRequestStream();
                        stream.Write(dataBytes);
                    }
                }

                // GetResponse throws WebException for error statuses such as 4xx and 5xx, so those
                // end in the catch rather than at the status check.
                response = (HttpWebResponse)request.GetResponse();

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var receiveStream = response.GetResponseStream();

                    if (receiveStream != null)
                    {
                        var readStream = new StreamReader(receiveStream);
                        var responseFromServer = readStream.ReadToEnd();

                        // A supplied parser takes priority over JsonConvert.
                        result = deserializeFunc is null
                            ? JsonConvert.DeserializeObject<T>(responseFromServer)
                            : deserializeFunc(responseFromServer);

                        readStream.Close();
                    }
                }

                response.Close();
            }
            catch (Exception e)
            {
                // Keeps the original exception as the inner one; when GetResponse itself failed,
                // response is still null and the message says so.
                throw new InvalidApiResponseException(
                    $"Failed to send request by url: {url} " +
                    $"[Status code: {(response != null ? response.StatusDescription : "response is null")}] " +
                    $"[Message: {e.Message}] "
                    , e
                );
            }
            finally
            {
                // Closing the response also closes its stream and reader when a read or parse threw.
                response?.Close();
            }
            return result;
        }

        /// <summary>
        /// Serializes with default Newtonsoft settings, e.g. an object with Id 5 becomes {"Id":5}.
        /// </summary>
        private static string SerializeWithoutQuote(object value)
        {
            var serializer = JsonSerializer.Create();
            using var sw = new StringWriter();
            using var jsonWriter = new JsonTextWriter(sw);
            serializer.Serialize(jsonWriter, value);

            return sw.ToString();
        }
    }
}
