/*
 * Thrown by an action when the caller may not do what it asked; ExceptionResultFilter answers it
 * with 403 and this message.
 */
namespace telmeRex.Utils;

public class AccessDeniedException : Exception
{
    public AccessDeniedException(string message)
        : base(message)
    {
    }
}
