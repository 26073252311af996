namespace telmeRex.API.Shared.Models
{
    /// <summary>
    /// Настройки для отправки сообщения в Slack
    /// </summary>
    public partial interface ISlackApiSettings
    {
        /// <summary>
        /// Домен для отправки сообщения
        /// </summary>
        public string SlackWebhookApi { get; set; }

        /// <summary>
        /// Токен 
        /// </summary>
        public string SlackWebhookToken { get; set; }
    }
}
