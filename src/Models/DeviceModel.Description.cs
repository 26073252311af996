/*
 * Plain data for a device: numeric id, serial number and two flags.
 */
namespace telmeRex.API.Shared.Models
{
    public partial class DeviceModel
    {
    }
}
