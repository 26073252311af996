/*
 * Describes an API outcome with a code, message and details, which can be turned into an MVC
 * ObjectResult with an HTTP status.
 */
using Microsoft.AspNetCore.Mvc;
using System.Net;

namespace telmeRex.API.Shared.Models;

public interface IApiResult
{
    string Code { get; }
    string Message { get; set; }
    object Details { get; }

    ObjectResult ToObjectResult();
    TReturnType Content<TReturnType>();
    HttpStatusCode StatusCode();
    string ExtendedCode();
}
