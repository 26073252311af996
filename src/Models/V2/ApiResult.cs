#nullable enable

namespace telmeRex.API.Shared.Models.V2
{
    /// <summary>
    /// Стандартный средство обертывания ответа сервера, рекомендуется использовать для всех новых методов с типизацией ответа
    /// </summary>
    /// <typeparam name="T">Тип данных внутри ответа</typeparam>
    public class ApiResult<T>
    {
        /// <summary>
        /// Код ответа, формируется по шаблону HTTP Status Code, в некоторых случаях расширен публичными кодами
        /// </summary>
        public string? Code { get; set; }

        /// <summary>
        /// Сообщение ответа
        /// </summary>
        public string? Message { get; set; }

        /// <summary>
        /// Объект ответа, необязательный
        /// </summary>
        public T? Details { get; set; }
    }
}
