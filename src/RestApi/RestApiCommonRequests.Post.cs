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

public sealed partial class RestApiCommonRequests : RestApiRequests
{
    #region POST request
    
    public static TReturnedType Post<T, TReturnedType>(T? data, string apiUrl, string url) where T : class
    {
        return SendRequest<T, TReturnedType>(data, HttpVerbs.Post, apiUrl, url);
    }
    
    #endregion
}
