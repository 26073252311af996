/*
 * Settings holding the Slack webhook address and its token.
 */
namespace telmeRex.API.Shared.Models;

public interface ISlackApiSettings
{
    string SlackWebhookApi { get; set; }
    string SlackWebhookToken { get; set; }
}
