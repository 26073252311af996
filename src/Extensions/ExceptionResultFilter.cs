/*
 * Turns any unhandled action exception into an ApiResult JSON response and logs it as an error.
 * AccessDeniedException maps to 403 with its innermost message, and anything else maps to 500 with
 * a fixed generic message.
 */
#nullable enable

using System;
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Logging;
using telmeRex.API.Shared.Models;
using telmeRex.Utils;

namespace telmeRex.API.Shared.Extensions
{
    public class ExceptionResultFilter : ExceptionFilterAttribute
    {
        private readonly ILogger<ExceptionResultFilter> _logger;

        public ExceptionResultFilter(ILogger<ExceptionResultFilter> logger)
        {
            _logger = logger;
        }

        public override void OnException(ExceptionContext context)
        {
            var response = context.HttpContext.Response;
            response.StatusCode = (int)HttpStatusCode.InternalServerError;

            var message = "Произошла непредвиденная ошибка. Попробуйте выполнить действие позже или обратитесь в поддержку";
            string? details = null;

            if (context.Exception is AccessDeniedException)
            {
                response.StatusCode = (int)HttpStatusCode.Forbidden;
                // GetBaseException returns the innermost exception, so a wrapped denial still
                // shows its own message.
                message = context.Exception.GetBaseException().Message;
            }

            _logger.LogError(context.Exception, "Internal Server Error");

            // The code passed is the status text, e.g. "403", which StatusCode() on the envelope
            // parses back.
            context.Result = new JsonResult(new ApiResult(message, details, response.StatusCode.ToString()));
            // Clearing the exception lets MVC treat it as handled and write this JSON instead of
            // rethrowing.
            context.Exception = null;

            base.OnException(context);
        }
    }
}
