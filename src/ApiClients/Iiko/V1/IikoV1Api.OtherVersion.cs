/*
 * Version 1 calls for one account. GetOrderByTableAsync posts the caller's request to the given
 * URL through the shared transport and passes the session's token provider, so authentication
 * stays with the transport.
 */
using telmeRex.API.Shared.Interfaces.Iiko;
using telmeRex.API.Shared.Models.Iiko.V1.Request;
using telmeRex.API.Shared.Models.Iiko.V1.Response.Organizations;
using telmeRex.API.Shared.RestApi;
namespace telmeRex.API.Shared.ApiClients.Iiko.V1
{
    internal sealed class IikoV1Api : IIikoV1Api
    {
        private readonly IIikoTransport transport;
        private readonly IntegrationTokenProvider authenticate;

        public IikoV1Api(IIikoTransport transport, IntegrationTokenProvider authenticate)
        {
            this.transport = transport;
            this.authenticate = authenticate;
        }

        public Task<OrderByTableIikoResponse> GetOrderByTableAsync(string url, OrderByTableIikoRequest request, CancellationToken cancellationToken = default)
        {
            // safeToRetry is omitted here, so it keeps the interface's default.
            return transport.PostAsync<OrderByTableIikoResponse>(url, request, authenticate, cancellationToken);
        }
    }
}
