/*
 * Looks up a device by serial number and checks whether a restaurant is available to terminals.
 */
namespace telmeRex.API.Shared.Models;

public partial interface IDeviceService
{
    DeviceModel GetDevice( string serialNumber );

    bool IsRestaurantAvailableForTerminal( int restaurantId );
}
