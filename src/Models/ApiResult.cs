/*
 * Builds the response envelope of code, message and details from an ObjectResult, from a bare
 * status code, or from an error message that defaults to status 500, and converts it back to an
 * ObjectResult. The code reads as status.extended, for example 404.0.
 */
using System;
using System.Net;
using Microsoft.AspNetCore.Mvc;
using telmeRex.Shared.Enums;
using Newtonsoft.Json;

namespace telmeRex.API.Shared.Models;

public partial class ApiResult : IApiResult
{
    public TReturnType Content<TReturnType>()
    {
        if (Details == null)
        {
            return default;
        }
    
        // Value types are unboxed directly. Other types are read by Newtonsoft from
        // Details.ToString(), so that text must be JSON.
        return typeof(TReturnType).IsValueType ? (TReturnType)Details : Newtonsoft.Json.JsonConvert.DeserializeObject<TReturnType>(Details.ToString());
    }

    /// <summary>
    /// Return the result of operation as <see cref="ObjectResult"/>
    /// </summary>
    public ObjectResult ToObjectResult()
    {
        var result = new ObjectResult(this);
        // When no status is stored, it is parsed from Code, so 201.3 gives 201. This throws if
        // Code cannot be parsed.
        result.StatusCode = _statusCode ?? (int)StatusCode();
        return result;
    }

    /// <summary>
    /// Return the <see cref="HttpStatusCode"/> status as a desired result of the request
    /// </summary>
    public HttpStatusCode StatusCode()
    {
        var httpStatusCodeString = Code?.Split('.')[0];
        // A failed parse leaves 0, which HttpStatusCode does not define, so a null code, a
        // non-numeric code or an unnamed number ends in the exception.
        int.TryParse(httpStatusCodeString, out var httpStatusCode);
    
        if (Enum.IsDefined(typeof(HttpStatusCode), httpStatusCode))
        {
            return (HttpStatusCode)httpStatusCode;
        }
    
        throw new InvalidCastException($"Property {nameof(Code)}({Code}) have no HttpStatusCode to parse");
    }

    /// <summary>
    /// Return domain code part of the whole code as <see cref="string"/>, may be null
    /// </summary>
    public string ExtendedCode()
    {
        // For status 500 with no extended code, Code is 500.0 and this returns 0. A code without a
        // dot returns null.
        return _extendedCode ?? (Code?.Split('.').Length > 1 ? Code?.Split('.')[1] : null);
    }
}
