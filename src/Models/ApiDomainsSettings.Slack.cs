/*
 * Base addresses bound from the ApiDomainsSettings section; DI hands the same bound object out as
 * IApiDomainsSettings and ISlackApiSettings.
 */
namespace telmeRex.API.Shared.Models
{
    public partial class ApiDomainsSettings : IApiDomainsSettings, ITelmeRexApiDomainsSettings, ISlackApiSettings
    {
        /// <summary>
        /// The webhook address becomes the client base address, and the token is appended to
        /// "services/".
        /// </summary>
        public string SlackWebhookApi { get; set; }
        public string SlackWebhookToken { get; set; }
    }
}
