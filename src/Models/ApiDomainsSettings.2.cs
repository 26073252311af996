/*
 * Base addresses bound from the ApiDomainsSettings section; DI hands the same bound object out as
 * IApiDomainsSettings and ISlackApiSettings.
 */
namespace telmeRex.API.Shared.Models
{
    public class ApiDomainsSettings : IApiDomainsSettings, ITelmeRexApiDomainsSettings, ISlackApiSettings
    {
        public string RestaurantApi { get; set; }

        // основное API
        public string CoreApi { get; set; }

        // вендинг API
        public string VendingApi { get; set; }

        /// <summary>
        /// The webhook address becomes the client base address, and the token is appended to
        /// "services/".
        /// </summary>
        public string SlackWebhookApi { get; set; }
        public string SlackWebhookToken { get; set; }
    }
}
