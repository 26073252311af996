/*
 * Looks up a device by serial number; UserDeviceAuthFilter forbids the request when the result is
 * null.
 */
namespace telmeRex.API.Shared.Models
{
    public partial interface IDeviceService
    {
    }
}
