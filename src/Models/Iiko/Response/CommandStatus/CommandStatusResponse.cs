/*
 * The state of an earlier command: InProgress, Success or Error.
 */
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Response.CommandStatus;

public class CommandStatusResponse
{
    [JsonPropertyName("state")]
    public string State { get; init; }
}
