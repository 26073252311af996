/*
 * Rewraps action results into the ApiResult envelope after the action runs. A bare status result
 * such as NotFound() becomes an ObjectResult holding an ApiResult with only that status. An
 * ObjectResult keeps its status while its value is wrapped, and other result types pass through
 * untouched.
 */
#nullable enable

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using telmeRex.API.Shared.Models;

namespace telmeRex.API.Shared.Extensions
{
    public class ActionResultFormatFilter : ActionFilterAttribute
    {
        public override void OnActionExecuted(ActionExecutedContext context)
        {
            var result = context.Result;
            switch (result)
            {
                case StatusCodeResult resultCode:
                    context.Result = new ObjectResult(context.ModelState)
                    {
                        StatusCode = resultCode.StatusCode,
                        Value = new ApiResult(resultCode)
                    };
                    break;
                case ObjectResult resultObject:
                    // Stops a second wrap when an action already returns the envelope.
                    if (resultObject.Value is not ApiResult)
                    {
                        resultObject.Value = new ApiResult(resultObject);
                    }

                    break;
            }

            base.OnActionExecuted(context);
        }
    }
}
