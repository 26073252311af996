/*
 * Defines the result contract that services return: a display code and message, optional details,
 * conversion to an MVC ObjectResult, typed content, the HTTP status and an extended code parsed
 * from the message.
 */
using System.Net;
using Microsoft.AspNetCore.Mvc;
using telmeRex.API.Shared.Extensions;

namespace telmeRex.API.Shared.Models
{
    /// <summary>
    /// The JWT challenge handler serializes an ApiResult built from a 401 StatusCodeResult with
    /// Message set to Unauthorized; Message is the only settable member here, while Code and
    /// Details are read-only.
    /// </summary>
    public partial interface IApiResult
    {
        /// <summary>
        /// Код результата выполнения операции, для вывода в интерфейс
        /// </summary>
        public string Code { get; }

        /// <summary>
        /// Сообщение результата выполнения операции для вывода в интерфейс
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Детали результата выполнения операции для дальнейшей обработки
        /// </summary>
        public object? Details { get; }

        /// <summary>
        /// Возвращает результат выполнения операции как ObjectResult
        /// </summary>
        public ObjectResult ToObjectResult();

        /// <summary>
        /// Возвращает содержимое результата выполнения операции в виде типизированной модели
        /// </summary>
        /// <typeparam name="TReturnType"></typeparam>
        public TReturnType? Content<TReturnType>();

        /// <summary>
        /// Возвращает код состояния http для результата выполнения операции
        /// </summary>
        public HttpStatusCode StatusCode();

        /// <summary>
        /// Возвращает 4принтую строку "extended code" присланную в Message. 
        /// Формат: Blabla blablabla [COD4] Blablabla blalb. 
        /// Возвращает: COD4 
        /// В случае неправильного формата вернёт null.
        /// </summary>
        public string? ExtendedCode();
    }
}
