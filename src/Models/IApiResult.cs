/*
 * Describes an API outcome with a code, message and details, which can be turned into an MVC
 * ObjectResult with an HTTP status.
 */
using Microsoft.AspNetCore.Mvc;
using System.Net;

namespace telmeRex.API.Shared.Models;

public partial interface IApiResult
{
}
