/*
 * Action filter that runs the ValidationAttributes placed directly on controller action parameters
 * against the bound arguments, and records each failure in ModelState under the parameter name. It
 * sets no result, so the action still runs and has to check ModelState itself.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace telmeRex.API.Shared.Extensions
{
    public partial class ValidateActionParametersAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// Each attribute type on the parameter is resolved to its instance. Attributes that are
        /// not validation attributes, such as binding-source markers, are skipped.
        /// </summary>
        private void EvaluateValidationAttributes(ParameterInfo parameter, object argument, ModelStateDictionary modelState)
        {
            foreach (var attributeData in parameter.CustomAttributes)
            {
                var validationAttribute = parameter.GetCustomAttribute(attributeData.AttributeType) as ValidationAttribute;
                if (validationAttribute != null)
                {
                    var isValid = validationAttribute.IsValid(argument);
                    if (!isValid)
                    {
                        modelState.AddModelError(parameter.Name, validationAttribute.FormatErrorMessage(parameter.Name));
                    }
                }
            }
        }
    }
}
