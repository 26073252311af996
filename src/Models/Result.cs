/*
 * Carries a payload, message, extended code and optional status for ApiResult's ObjectResult
 * constructor, which prefers this status over the ObjectResult's own when it is non-null.
 */
namespace telmeRex.API.Shared.Models;

public class Result
{
    public Result(object details = null, string message = null, string extendedCode = null, int? statusCode = null)
    {
        ResultObject = details;
        Message = message;
        ExtendedCode = extendedCode;
        StatusCode = statusCode;
    }
    
    internal int? StatusCode { get; }
     
    internal string ExtendedCode { get; }
     
    internal string Message { get; }
     
    internal object ResultObject { get; }
}
