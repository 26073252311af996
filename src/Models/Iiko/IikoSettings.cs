/*
 * Timeout and retry settings, defaulting to 30 s, 3 retries and a 200 ms base delay.
 */
namespace telmeRex.API.Shared.Models.Iiko;

public class IikoSettings
{
    public int TimeoutSeconds { get; set; } = 30;
    public int RetryCount { get; set; } = 3;
    public int RetryBaseDelayMilliseconds { get; set; } = 200;
}
