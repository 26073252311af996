/*
 * Wraps every controller response in one Result body that holds the value, a message and an
 * extended code, so success and error replies share one shape. Ok, BadRequest and NotFound pass
 * the Result to the matching ControllerBase helper. NoContent and Forbidden go through
 * ExtendedErrorResult, which also stores the status code inside the Result. The class is declared
 * in the MVC namespace, so a controller that already imports Microsoft.AspNetCore.Mvc can derive
 * from it without another using.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using telmeRex.API.Shared.Models;

namespace Microsoft.AspNetCore.Mvc;

/// <summary>
/// C# drops base-class candidates whenever a derived overload applies. Because of that, calls such
/// as Ok(x), NotFound() or BadRequest() inside a subclass bind to the wrappers here, not to the
/// plain ControllerBase versions.
/// </summary>
public abstract class ExtendedControllerBase : ControllerBase
{
    /// <summary>
    /// Creates an <see cref="Result"/> that produces a <see cref="StatusCodes.Status200OK"/> from Result with additional fields when value is not null.
    /// </summary>
    /// <param name="value">The value to format in the entity body.</param>
    /// <param name="message">Information text</param>
    /// <param name="extendedCode">Extended status code</param>
    /// <returns>The created <see cref="Result"/> for the response.</returns>
    [NonAction]
    protected ObjectResult Ok(object value, string? message = null, string? extendedCode = null)
    {
        // Unlike ExtendedErrorResult, this passes no status code to the Result constructor; the
        // 200 comes from base.Ok.
        return base.Ok(new Result(value, message, extendedCode));
    }
    
    /// <summary>
    /// Creates an <see cref="Result"/> that produces a <see cref="StatusCodes.Status204NoContent"/> from Result with additional fields when value is null.
    /// </summary>
    /// <param name="message">Information text</param>
    /// <param name="extendedCode">Extended error code</param>
    /// <returns>The created <see cref="Result"/> for the response.</returns>
    [NonAction]
    protected ObjectResult NoContent(string? message = null, string? extendedCode = null)
    {
        // The body is a Result with a null value and the 204 code, built through StatusCode. The
        // base NoContent would send no body at all.
        return ExtendedErrorResult(StatusCodes.Status204NoContent, extendedCode, message);
    }

    /// <summary>
    /// Creates an <see cref="Result"/> that produces a <see cref="StatusCodes.Status400BadRequest"/> from Result with additional fields when value is not null.
    /// </summary>
    /// <param name="value">The value to format in the entity body.</param>
    /// <param name="message">Information text</param>
    /// <param name="extendedCode">Extended status code</param>
    /// <returns>The created <see cref="Result"/> for the response.</returns>
    [NonAction]
    protected ObjectResult BadRequest(object value, string? message = null, string? extendedCode = null)
    {
        return base.BadRequest(new Result(value, message, extendedCode));
    }
    
    /// <summary>
    /// Creates an <see cref="ErrorResponse"/> that produces a <see cref="StatusCodes.Status400BadRequest"/> from Result with additional fields when value is null.
    /// </summary>
    /// <param name="message">Information text</param>
    /// <param name="extendedCode">Extended status code</param>
    /// <returns>The created <see cref="Result"/> for the response.</returns>
    [NonAction]
    protected ObjectResult BadRequest(string? message = null, string? extendedCode = null)
    {
        // A string argument binds to this overload, not to BadRequest(object). For example,
        // BadRequest("Name is required") puts the text in message and leaves the Result value
        // null.
        return base.BadRequest(new Result(null, message, extendedCode));
    }

    /// <summary>
    /// Creates an <see cref="ErrorResponse"/> that produces a <see cref="StatusCodes.Status403Forbidden"/> from Result with additional fields when value is null.
    /// </summary>
    /// <param name="message">Information text</param>
    /// <param name="extendedCode">Extended status code</param>
    /// <returns>The created <see cref="Result"/> for the response.</returns>
    [NonAction]
    protected ObjectResult Forbidden(string? message = null, string? extendedCode = null)
    {
        // ControllerBase's Forbid returns a ForbidResult that hands off to the authentication
        // handler. This method instead writes a 403 object result with a Result body.
        return ExtendedErrorResult(StatusCodes.Status403Forbidden, extendedCode, message);
    }
    
    /// <summary>
    /// Creates an <see cref="ErrorResponse"/> that produces a <see cref="StatusCodes.Status404NotFound"/> from Result with additional fields when value is null.
    /// </summary>
    /// <param name="message">Information text</param>
    /// <param name="extendedCode">Extended status code</param>
    /// <returns>The created <see cref="Result"/> for the response.</returns>
    [NonAction]
    protected ObjectResult NotFound(string? message = null, string? extendedCode = null)
    {
        return base.NotFound(new Result(null, message, extendedCode));
    }

    /// <summary>
    /// Creates an <see cref="ErrorResponse"/> that produces a <see cref="StatusCodes.Status404NotFound"/> from Result with additional fields when value is null.
    /// </summary>
    /// <param name="value">The value to format in the entity body.</param>
    /// <param name="message">Information text</param>
    /// <param name="extendedCode">Extended status code</param>
    /// <returns>The created <see cref="Result"/> for the response.</returns>
    [NonAction]
    protected ObjectResult NotFound(object value, string? message = null, string? extendedCode = null)
    {
        // NotFound("text") resolves to the string overload above, so a string reaches this
        // overload only when it is passed typed as object.
        return base.NotFound(new Result(value, message, extendedCode));
    }


    [NonAction]
    private ObjectResult ExtendedErrorResult(int statusCode, string? extendedCode, string? message = null)
    {
        // Used by NoContent and Forbidden. The same status code is set on the ObjectResult and
        // stored inside the Result body.
        return StatusCode(statusCode, new Result(null, message, extendedCode, statusCode));
    }
}
