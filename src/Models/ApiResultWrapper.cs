/*
 * Unpacks an IApiResult into read-only values. StatusCode() may throw here, and IsSuccess and
 * Details are set only for 200 OK, so even 201 leaves them false and default.
 */
using System.Net;

namespace telmeRex.API.Shared.Models;

public class ApiResultWrapper<T>
{
    public bool IsSuccess { get; }

    public string Message { get; }

    public int Code { get; }
    
    public string ExtendedCode { get; }
    
    public T Details { get; }

    public ApiResultWrapper(IApiResult apiResult)
    {
        Message = apiResult.Message;
        var httpStatusCode = apiResult.StatusCode();
        Code = (int)httpStatusCode;
        ExtendedCode = apiResult.ExtendedCode();
        if (httpStatusCode != HttpStatusCode.OK)
        {
            return;
        }
        
        IsSuccess = true;
        Details = apiResult.Content<T>();
    }
}
