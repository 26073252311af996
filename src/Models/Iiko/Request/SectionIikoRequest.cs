/*
 * Body of the sections read: the terminal groups whose restaurant sections and tables are asked for.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.Request;

public class SectionIikoRequest
{
    [JsonPropertyName("terminalGroupIds")]
    public List<string> TerminalGroupIds { get; init; } = new();
}
