/*
 * Version 3 menu calls for one account. GetMenuByIdAsync posts the request to the given URL
 * through the shared transport along with the session's token provider, which the transport calls
 * to get a token.
 */
using telmeRex.API.Shared.Interfaces.Iiko;
using telmeRex.API.Shared.Models.Iiko.V3.Request;
using telmeRex.API.Shared.Models.Iiko.V3.Response.Menu;
using telmeRex.API.Shared.RestApi;

namespace telmeRex.API.Shared.ApiClients.Iiko.V3
{
    internal sealed class IikoV3Api : IIikoV3Api
    {
        private readonly IIikoTransport transport;
        private readonly IntegrationTokenProvider authenticate;

        public IikoV3Api(IIikoTransport transport, IntegrationTokenProvider authenticate)
        {
            this.transport = transport;
            this.authenticate = authenticate;
        }

        public Task<MenuV3IikoResponse> GetMenuByIdAsync(string url, MenuV3IikoRequest menuV3IikoRequest, CancellationToken cancellationToken = default)
        {
            // safeToRetry is omitted here, so it keeps the interface's default.
            return transport.PostAsync<MenuV3IikoResponse>(url, menuV3IikoRequest, authenticate, cancellationToken);
        }
    }
}
