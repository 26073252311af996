/*
 * Settings holding the Slack webhook address and its token.
 */
namespace telmeRex.API.Shared.Models;

public partial interface ISlackApiSettings
{
}
