/*
 * Describes an HTTP status code by its reason phrase, e.g. 404 gives "Not Found"; no code gives
 * null.
 */
using Microsoft.AspNetCore.WebUtilities;

namespace telmeRex.Shared.Enums;

public static class EnumUtils
{
    public static string? GetStatusCodeDescription(this int? statusCode)
    {
        return statusCode.HasValue ? ReasonPhrases.GetReasonPhrase(statusCode.Value) : null;
    }
}
