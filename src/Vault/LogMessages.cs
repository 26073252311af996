/*
 * Defines a source-generated logging extension that writes an Information entry, event id 100,
 * when Vault is disabled.
 */
using Microsoft.Extensions.Logging;

namespace telmeRex.API.Shared.Vault;

/// <summary>
/// Messages for vault logging
/// </summary>
public static partial class LogMessages
{
    [LoggerMessage(
        EventId = 100,
        Level = LogLevel.Information,
        Message = "Vault disabled")]
    public static partial void VaultDisabled(this ILogger logger);
}
