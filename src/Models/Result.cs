/*
 * Carries a payload, message, extended code and optional status for ApiResult's ObjectResult
 * constructor, which prefers this status over the ObjectResult's own when it is non-null.
 */
namespace telmeRex.API.Shared.Models;

public partial class Result
{
}
