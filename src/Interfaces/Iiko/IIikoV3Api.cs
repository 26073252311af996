using telmeRex.API.Shared.Models.Iiko.V3.Request;
using telmeRex.API.Shared.Models.Iiko.V3.Response.Menu;
using System.Threading;
using System.Threading.Tasks;

namespace telmeRex.API.Shared.Interfaces.Iiko;

/// <summary>
/// Iiko REST API v3 — the newer API with an enriched product type system (a different rate limit than v1/v2).
/// </summary>
public interface IIikoV3Api
{
    /// <summary>
    /// POST <c>/api/3/menu/by_id</c> — full menu for a point of sale in the v3 type system.
    /// The replacement for the v2 <c>/api/2/menu/by_id</c>, which iiko switches off on 2027-01-15.
    /// </summary>
    Task<MenuV3IikoResponse> GetMenuByIdAsync( string url, MenuV3IikoRequest menuV3IikoRequest, CancellationToken cancellationToken = default );
}
