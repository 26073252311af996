/*
 * Plain data for a device: numeric id, serial number and two flags.
 */
namespace telmeRex.API.Shared.Models
{
    public class DeviceModel
    {
        public int Id { get; set; }

        public string SerialNumber { get; set; }

        public bool IsQrPaymentActive { get; set; }

        public bool IsDeleted { get; set; }
    }
}
