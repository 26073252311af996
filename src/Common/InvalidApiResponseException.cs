/*
 * Thrown when a call to another service fails or its response cannot be read; the message names
 * the request and the inner exception keeps the cause.
 */
namespace telmeRex.Common;

public class InvalidApiResponseException : Exception
{
    public InvalidApiResponseException(string message)
        : base(message)
    {
    }

    public InvalidApiResponseException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
