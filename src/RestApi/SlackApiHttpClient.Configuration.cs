/*
 * Posts chat messages to a webhook through an HttpClient supplied by DI. The constructor applies
 * the base address from ISlackApiSettings once, and SendWebhookMessage posts a channel, username
 * and text body to a path built from the webhook token.
 */
#nullable enable

using System.Net.Http;
using System.Threading.Tasks;
using Polly;
using Polly.Retry;
using telmeRex.API.Shared.Models;

namespace telmeRex.API.Shared.RestApi;

public partial class SlackApiHttpClient : CommonHttpClient
{
    protected readonly ISlackApiSettings ApiSettings;

    /// <summary>
    /// Read in this constructor, so an override runs before a subclass constructor body and must
    /// not use fields set there.
    /// </summary>
    protected virtual string BaseAddress => ApiSettings.SlackWebhookApi;

    public SlackApiHttpClient(HttpClient httpClient, ISlackApiSettings apiSettings)
        : base(httpClient)
    {
        ApiSettings = apiSettings;
        ConfigureHttpClient();
    }

    private void ConfigureHttpClient()
    {
        // A blank address leaves HttpClient.BaseAddress as it was, so the relative webhook path
        // then needs an address set elsewhere.
        if (!string.IsNullOrWhiteSpace(BaseAddress))
        {
            HttpClient.BaseAddress = new System.Uri(BaseAddress);
        }
    }

    /// <summary>
    /// Webhook messages are posted once, so this policy repeats nothing.
    /// </summary>
    public override AsyncRetryPolicy<HttpResponseMessage> PollyRetryPolicy() =>
        Policy.HandleResult<HttpResponseMessage>(_ => false).RetryAsync(0);
}
