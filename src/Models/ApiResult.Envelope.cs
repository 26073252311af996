/*
 * Builds the common response envelope of code, message and details. Constructors capture an HTTP
 * status and an optional extended code, either from an MVC result or from a Result carried as its
 * value. Unless set explicitly, Code and Message are derived when read. StatusCode, ExtendedCode
 * and ToObjectResult parse Code back apart, so an envelope read back from JSON, which has no
 * stored status, still yields one.
 */
#nullable enable

using System;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Mvc;
using telmeRex.Shared.Enums;
using Newtonsoft.Json;

namespace telmeRex.API.Shared.Models
{
    public partial class ApiResult : IApiResult
    {
        private readonly int? _statusCode;
        private readonly string? _extendedCode;
        private string? _code;
        private string? _message;

        [JsonProperty("code")]
        public string? Code
        {
            // E.g. status 404 with extended "12" gives "404.12", status 200 with none gives
            // "200.0", and no status gives null.
            get => _code ?? (_statusCode.HasValue ? _statusCode + "." + (_extendedCode ?? "0") : null);
            set => _code = value;
        }

        [JsonProperty("message")]
        public string? Message
        {
            // Falls back to a description looked up from the stored status when no message was
            // set.
            get => _message ?? EnumUtils.GetStatusCodeDescription(_statusCode);
            set => _message = value;
        }

        [JsonProperty("details")]
        public object? Details { get; set; }

        public ApiResult()
        {
        }

        public ApiResult(ObjectResult objectResult)
        {
            _statusCode = objectResult.StatusCode;

            // A Result overrides the status only when it carries one; any other value becomes
            // Details as is.
            if (objectResult.Value is Result r)
            {
                if (r.StatusCode != null)
                {
                    _statusCode = r.StatusCode;
                }

                _extendedCode = r.ExtendedCode;
                Details = r.ResultObject;
                Message = r.Message;
            }
            else
            {
                Details = objectResult.Value;
            }
        }

        public ApiResult(StatusCodeResult statusCodeResult)
        {
            _statusCode = statusCodeResult.StatusCode;
        }

        /// <summary>
        /// Fixes the stored status at 500, and a passed code replaces the derived Code text.
        /// </summary>
        public ApiResult(string? message = null, object? details = null, string? code = null)
        {
            _statusCode = (int)HttpStatusCode.InternalServerError;
            Message = message;
            Details = details;
            Code = code;
        }
    }
}
