/*
 * Forwards each v1 call to the shared transport as one authenticated POST, fixing the response
 * type and whether the transport may repeat the request. The caller supplies the full URL and the
 * typed body. The transport and token provider are stored once by the constructor and reused by
 * every call. Reads (menu, stop list, orders by table, sections, command status) pass true.
 * Creating an order, initialising a table order, adding a payment and closing pass false, so the
 * caller decides how to recover when one of those fails.
 */
using System.Threading;
using System.Threading.Tasks;
using telmeRex.API.Shared.Interfaces.Iiko;
using telmeRex.API.Shared.Models.Iiko.Request;
using telmeRex.API.Shared.Models.Iiko.Request.Order;
using telmeRex.API.Shared.Models.Iiko.Response;
using telmeRex.API.Shared.Models.Iiko.Response.CommandStatus;
using telmeRex.API.Shared.Models.Iiko.Response.CreateOrder;
using telmeRex.API.Shared.Models.Iiko.Response.Menu;
using telmeRex.API.Shared.Models.Iiko.Response.OrderTable;
using telmeRex.API.Shared.Models.Iiko.Response.Section;
using telmeRex.API.Shared.Models.Iiko.Response.StopList;
using telmeRex.API.Shared.RestApi;

namespace telmeRex.API.Shared.ApiClients.Iiko.V1;

/// <summary>
/// Thin v1 facade over the shared transport. Reads may be repeated by the transport;
/// order, payment and close commands are sent without automatic repetition.
/// </summary>
internal sealed class IikoV1Api : IIikoV1Api
{
    private readonly IIikoTransport _transport;
    /// <summary>
    /// The same token provider goes with every request, so all calls on one instance draw their
    /// tokens from one source.
    /// </summary>
    private readonly IntegrationTokenProvider _authenticate;

    public IikoV1Api( IIikoTransport transport, IntegrationTokenProvider authenticate )
    {
        _transport = transport;
        _authenticate = authenticate;
    }

    public Task<MenuV1IikoResponse> GetMenuAsync( string url, MenuV1IikoRequest menuV1IikoRequest, CancellationToken cancellationToken = default )
        => _transport.PostAsync<MenuV1IikoResponse>( url, menuV1IikoRequest, _authenticate, cancellationToken, true );

    public Task<StopListIikoResponse> GetStopListAsync( string url, StopListIikoRequest stopListIikoRequest, CancellationToken cancellationToken = default )
        => _transport.PostAsync<StopListIikoResponse>( url, stopListIikoRequest, _authenticate, cancellationToken, true );

    /// <summary>
    /// Passed false because a resend after the order already reached the server could create it
    /// twice.
    /// </summary>
    public Task<CreateOrderIikoResponse> SendOrderAsync( string url, CreateOrderIikoRequest createOrderIikoRequest, CancellationToken cancellationToken = default )
        => _transport.PostAsync<CreateOrderIikoResponse>( url, createOrderIikoRequest, _authenticate, cancellationToken, false );

    public Task<OrderByTableResponse> GetOrdersByTableAsync( string url, OrderByTableRequest orderByTableRequest, CancellationToken cancellationToken = default )
        => _transport.PostAsync<OrderByTableResponse>( url, orderByTableRequest, _authenticate, cancellationToken, true );

    public Task<BaseResponse> InitOrdersByTableAsync( string url, OrderInitTableRequest orderInitTableRequest, CancellationToken cancellationToken = default )
        => _transport.PostAsync<BaseResponse>( url, orderInitTableRequest, _authenticate, cancellationToken, false );

    /// <summary>
    /// Passed false so the transport never sends a payment twice; after a failure the caller
    /// re-syncs the order state itself.
    /// </summary>
    public Task<BaseResponse> AddPayInOrderAsync( string url, AddPaymentRequest addPaymentRequest, CancellationToken cancellationToken = default )
        => _transport.PostAsync<BaseResponse>( url, addPaymentRequest, _authenticate, cancellationToken, false );

    /// <summary>
    /// Closing is not repeated either, since closing an order twice must not happen behind the
    /// caller's back.
    /// </summary>
    public Task<BaseResponse> ClosePayedOrderAsync( string url, CloseOrderRequest closeOrderRequest, CancellationToken cancellationToken = default )
        => _transport.PostAsync<BaseResponse>( url, closeOrderRequest, _authenticate, cancellationToken, false );

    public Task<SectionIikoResponse> GetSectionsAsync( string url, SectionIikoRequest sectionIikoRequest, CancellationToken cancellationToken = default )
        => _transport.PostAsync<SectionIikoResponse>( url, sectionIikoRequest, _authenticate, cancellationToken, true );

    /// <summary>
    /// A status query only reads, so the transport may repeat it.
    /// </summary>
    public Task<CommandStatusResponse> CheckStatusOperationAsync( string url, CommandStatusRequest commandStatusRequest, CancellationToken cancellationToken = default )
        => _transport.PostAsync<CommandStatusResponse>( url, commandStatusRequest, _authenticate, cancellationToken, true );
}
