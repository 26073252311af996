/*
 * Plain data carrier for a device: its id, serial number, QR-payment flag and deletion flag.
 */
namespace telmeRex.API.Shared.Models;

public partial class DeviceModel
{
    public int Id { get; set; }

    public string SerialNumber { get; set; }

    public bool IsQrPaymentActive { get; set; }

    public bool IsDeleted { get; set; }
}
