/*
 * Groups the three API versions for one account. All three share a single token provider built
 * from the credentials, so they use the same cache entry and gate, and one token serves every
 * version.
 */
using telmeRex.API.Shared.Interfaces.Iiko;
using telmeRex.API.Shared.ApiClients.Iiko.V1;
using telmeRex.API.Shared.ApiClients.Iiko.V2;
using telmeRex.API.Shared.ApiClients.Iiko.V3;
using telmeRex.API.Shared.Models.Iiko;
using telmeRex.API.Shared.RestApi;

namespace telmeRex.API.Shared.ApiClients.Iiko
{
    internal sealed class IikoSession : IIikoSession
    {
        public IikoSession(IIikoTransport transport, IikoAuthentication authentication, IikoCredentials credentials)
        {
            var token = authentication.For(credentials);

            V1 = new IikoV1Api(transport, token);
            V2 = new IikoV2Api(transport, token);
            V3 = new IikoV3Api(transport, token);
        }

        public IIikoV1Api V1 { get; }
        public IIikoV2Api V2 { get; }
        public IIikoV3Api V3 { get; }
    }
}
