/*
 * Carries an optional status, extended code, message and payload from an action to the ApiResult
 * constructor; a null statusCode keeps the surrounding ObjectResult's status.
 */
namespace telmeRex.API.Shared.Models
{
    public partial class Result
    {
        internal int? StatusCode { get; }

        internal string? ExtendedCode { get; }

        internal string? Message { get; }

        internal object? ResultObject { get; }


        public Result(object? details = null, string? message = null, string? extendedCode = null, int? statusCode = default)
        {
            ResultObject = details;
            Message = message;
            ExtendedCode = extendedCode;
            StatusCode = statusCode;
        }
    }
}
