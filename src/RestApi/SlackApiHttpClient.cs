/*
 * Posts chat messages to an incoming webhook. The base address comes from settings, and each
 * message goes as JSON to "services/" plus the configured webhook token; the response body comes
 * back as a string.
 */
using telmeRex.API.Shared.Models;

namespace telmeRex.API.Shared.RestApi
{
    public partial class SlackApiHttpClient : CommonHttpClient
    {
        private async Task<string> Post<T>(T data, string url)
        {
            return await Post<T, string>(data, url, true);
        }

        public async Task<string> SendWebhookMessage(string message, string channel, string username)
        {
            // The anonymous object's property names, channel, username and text, become the JSON
            // field names.
            return await Post(new
            {
                channel = channel,
                username = username,
                text = message
            }, "services/" + ApiSettings.SlackWebhookToken);
        }
    }
}
