/*
 * Body of the v2 menu listing, which takes no fields.
 */
namespace telmeRex.API.Shared.Models.Iiko.V2.Request;

public class MenusV2IikoRequest
{
}
