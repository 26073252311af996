/*
 * Static helpers that forward to the inherited SendRequest with the HTTP verb fixed. GET passes
 * null data and uses T as both the body type and the return type; only GET accepts an optional
 * header.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace telmeRex.API.Shared.RestApi;

[Obsolete("Use Http Client Shared class instead")]
public sealed class RestApiCommonRequests : RestApiRequests
{
    #region GET request
    
    public static T Get<T>(string apiUrl, string url, KeyValuePair<string, string>? header = null) where T : class
    {
        return SendRequest<T, T>(null, HttpVerbs.Get, apiUrl, url, header);
    }
    
    #endregion
    
    #region POST request
    
    public static TReturnedType Post<T, TReturnedType>(T? data, string apiUrl, string url) where T : class
    {
        return SendRequest<T, TReturnedType>(data, HttpVerbs.Post, apiUrl, url);
    }
    
    #endregion
}
