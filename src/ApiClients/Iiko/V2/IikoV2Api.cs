/*
 * Version 2 menu calls for one account, each posted through the shared transport together with the
 * session's token provider. GetMenusAsync sends an empty request object as its body.
 * GetMenuByIdAsync takes the caller's request and is marked obsolete in favour of the version 3
 * call.
 */
using telmeRex.API.Shared.Interfaces.Iiko;
using telmeRex.API.Shared.Models.Iiko.V2.Request;
using telmeRex.API.Shared.Models.Iiko.V2.Response.Menu;
using telmeRex.API.Shared.RestApi;

namespace telmeRex.API.Shared.ApiClients.Iiko.V2
{
    internal sealed class IikoV2Api : IIikoV2Api
    {
        private readonly IIikoTransport transport;
        private readonly IntegrationTokenProvider authenticate;

        public IikoV2Api(IIikoTransport transport, IntegrationTokenProvider authenticate)
        {
            this.transport = transport;
            this.authenticate = authenticate;
        }

        public Task<MenusV2IikoResponse> GetMenusAsync(string url, CancellationToken cancellationToken = default)
        {
            // The caller cannot supply a body: a new default MenusV2IikoRequest is sent every
            // time.
            return transport.PostAsync<MenusV2IikoResponse>(url, new MenusV2IikoRequest(), authenticate, cancellationToken);
        }

        [Obsolete("iiko switches api/2/menu/by_id off on 2027-01-15. Use IIikoV3Api.GetMenuByIdAsync.")]
        public Task<MenuV2IikoResponse> GetMenuByIdAsync(string url, MenuV2IikoRequest menuV2IikoRequest, CancellationToken cancellationToken = default)
        {
            return transport.PostAsync<MenuV2IikoResponse>(url, menuV2IikoRequest, authenticate, cancellationToken);
        }
    }
}
