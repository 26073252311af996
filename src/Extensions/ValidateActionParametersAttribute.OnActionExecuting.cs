/*
 * Validates attributes placed directly on action method parameters. Before the action runs, each
 * parameter's argument is checked against every ValidationAttribute on it, and each failure is
 * recorded in ModelState under the parameter name. The filter only records errors: the action or a
 * later filter must inspect ModelState to reject the request.
 */
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace telmeRex.API.Shared.Extensions
{
    public partial class ValidateActionParametersAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            if (context.ActionDescriptor is ControllerActionDescriptor actionDescriptor)
            {
                foreach (var parameter in actionDescriptor.MethodInfo.GetParameters())
                {
                    // A parameter with no bound argument leaves argument null, so, for example,
                    // [Required] on it reports an error.
                    context.ActionArguments.TryGetValue(parameter.Name!, out var argument);
                    EvaluateValidationAttributes(parameter, argument, context.ModelState);
                }
            }

            base.OnActionExecuting(context);
        }
    }
}
