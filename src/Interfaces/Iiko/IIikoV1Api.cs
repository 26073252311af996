/*
 * Contract for the v1 calls. Each method takes the full endpoint URL and a typed request, accepts
 * an optional cancellation token, and returns the decoded typed response. IikoV1Api implements it:
 * menu, stop-list, table-order, section and status reads are sent as repeatable, while the order
 * and payment commands are sent only once.
 */
using telmeRex.API.Shared.Models.Iiko.Request;
using telmeRex.API.Shared.Models.Iiko.Response;
using telmeRex.API.Shared.Models.Iiko.Response.CommandStatus;
using telmeRex.API.Shared.Models.Iiko.Response.CreateOrder;
using telmeRex.API.Shared.Models.Iiko.Response.Menu;
using telmeRex.API.Shared.Models.Iiko.Response.OrderTable;
using telmeRex.API.Shared.Models.Iiko.Response.Section;
using telmeRex.API.Shared.Models.Iiko.Response.StopList;
using telmeRex.API.Shared.Models.Iiko.Request.Order;
using System.Threading;
using System.Threading.Tasks;

namespace telmeRex.API.Shared.Interfaces.Iiko;

/// <summary>
/// Legacy Iiko API v1 (iikocloud.ru <c>/api/0/...</c>): flat snake_case request/response models,
/// master-token authentication, manual/semi-manual order lifecycle (create → dishes → payment → close).
///
/// Current implementation is fully on v1; this surface is isolated so v1 can be refactored (or
/// gradually replaced by the newer versions) without touching v2/v3.
/// Application code resolves it through <see cref="IIikoSession.V1"/>.
/// </summary>
public interface IIikoV1Api
{
    Task<MenuV1IikoResponse> GetMenuAsync( string url, MenuV1IikoRequest menuV1IikoRequest, CancellationToken cancellationToken = default );
    Task<StopListIikoResponse> GetStopListAsync( string url, StopListIikoRequest stopListIikoRequest, CancellationToken cancellationToken = default );
    /// <summary>
    /// Creates an order. It is not repeated automatically, so after a failure the caller must find
    /// out whether the order was created.
    /// </summary>
    Task<CreateOrderIikoResponse> SendOrderAsync( string url, CreateOrderIikoRequest createOrderIikoRequest, CancellationToken cancellationToken = default );
    Task<OrderByTableResponse> GetOrdersByTableAsync( string url, OrderByTableRequest orderByTableRequest, CancellationToken cancellationToken = default );
    /// <summary>
    /// Starts an order on a table; it is sent only once, like the other write commands.
    /// </summary>
    Task<BaseResponse> InitOrdersByTableAsync( string url, OrderInitTableRequest orderInitTableRequest, CancellationToken cancellationToken = default );
    /// <summary>
    /// In the v1 lifecycle a payment is added before the order is closed.
    /// </summary>
    Task<BaseResponse> AddPayInOrderAsync( string url, AddPaymentRequest addPaymentRequest, CancellationToken cancellationToken = default );
    Task<BaseResponse> ClosePayedOrderAsync( string url, CloseOrderRequest closeOrderRequest, CancellationToken cancellationToken = default );
    Task<SectionIikoResponse> GetSectionsAsync( string url, SectionIikoRequest sectionIikoRequest, CancellationToken cancellationToken = default );
    /// <summary>
    /// Reads the status of an earlier command, so it may be repeated.
    /// </summary>
    Task<CommandStatusResponse> CheckStatusOperationAsync( string url, CommandStatusRequest commandStatusRequest, CancellationToken cancellationToken = default );
}
