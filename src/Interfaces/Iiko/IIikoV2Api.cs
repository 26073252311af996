using telmeRex.API.Shared.Models.Iiko.V2.Request;
using telmeRex.API.Shared.Models.Iiko.V2.Response.Menu;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace telmeRex.API.Shared.Interfaces.Iiko;

/// <summary>
/// Iiko REST API v2 — brand-based product catalogue.
/// </summary>
public interface IIikoV2Api
{
    /// <summary>
    /// <c>/api/2/menu</c> — catalogue listing: available menus and brands.
    /// </summary>
    Task<MenusV2IikoResponse> GetMenusAsync( string url, CancellationToken cancellationToken = default );

    /// <summary>
    /// <c>/api/2/menu/by_id</c> — full menu for a point of sale.
    ///
    /// Deprecated: iiko switches this off on 2027-01-15 - use the v3 counterpart (<see cref="IIikoV3Api.GetMenuByIdAsync"/>).
    /// </summary>
    [Obsolete( "iiko switches api/2/menu/by_id off on 2027-01-15. Use IIikoV3Api.GetMenuByIdAsync." )]
    Task<MenuV2IikoResponse> GetMenuByIdAsync( string url, MenuV2IikoRequest menuV2IikoRequest, CancellationToken cancellationToken = default );
}
