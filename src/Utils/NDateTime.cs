/*
 * The clock that token lifetimes are measured against.
 */
namespace telmeRex.Utils;

public static class NDateTime
{
    public static DateTime UtcNow => DateTime.UtcNow;
}
