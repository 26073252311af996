/*
 * Supplies access tokens for point-of-sale accounts and caches one per token URL and account
 * material. For gives each API wrapper a delegate bound to one set of credentials. Calling the
 * delegate returns a usable cached token, or else posts the credentials to the token URL under a
 * per-key semaphore and stores the result. A forced refresh evicts the cached token first but
 * still passes through the same gate. Concurrent callers for one account therefore send at most
 * one token request at a time.
 */
using System.Collections.Concurrent;
using telmeRex.API.Shared.Models.Iiko;
using telmeRex.API.Shared.Models.Iiko.Response;
using telmeRex.API.Shared.RestApi;

namespace telmeRex.API.Shared.ApiClients.Iiko
{
    internal sealed class IikoAuthentication
    {
        /// <summary>
        /// The field is static, so every instance in the process shares one semaphore per cache
        /// key.
        /// </summary>
        private static readonly ConcurrentDictionary<string, SemaphoreSlim> Gates = new();
        private readonly IIikoTransport transport;
        private readonly IIikoTokenCache tokenCache;

        public IikoAuthentication(IIikoTransport transport, IIikoTokenCache tokenCache)
        {
            this.transport = transport;
            this.tokenCache = tokenCache;
        }

        public IntegrationTokenProvider For(IikoCredentials credentials)
        {
            return (forceRefresh, cancellationToken)
                => GetTokenAsync(credentials, forceRefresh, cancellationToken);
        }

        private async Task<string> GetTokenAsync(IikoCredentials credentials, bool forceRefresh, CancellationToken cancellationToken)
        {
            var key = IikoTokenCacheKey.For(credentials.TokenUrl, credentials.CacheMaterial);

            if (forceRefresh)
            {
                await tokenCache.RemoveAsync(key, cancellationToken);
            }
            else
            {
                var cached = await TryUseCachedAsync(key, cancellationToken);

                if (cached != null)
                {
                    return cached;
                }
            }

            var gate = Gates.GetOrAdd(key, _ => new SemaphoreSlim(1, 1));
            await gate.WaitAsync(cancellationToken);

            try
            {
                // The cache is checked again inside the gate, so a caller that waited here reuses
                // the token another caller just stored. This holds even with forceRefresh, and no
                // new token is requested.
                var cached = await TryUseCachedAsync(key, cancellationToken);

                if (cached != null)
                {
                    return cached;
                }

                return await AuthenticateAsync(key, credentials, cancellationToken);
            }
            finally
            {
                gate.Release();
            }
        }

        // No IntegrationTokenProvider here - /token is unauthenticated, so it cannot recurse into us.
        private async Task<string> AuthenticateAsync(string key, IikoCredentials credentials, CancellationToken cancellationToken)
        {
            var response = await transport.PostAsync<TokenIikoResponse>(
                credentials.TokenUrl, credentials.Body, null, cancellationToken);

            if (string.IsNullOrWhiteSpace(response?.Token))
            {
                throw new Common.InvalidApiResponseException($"POST {credentials.TokenUrl}: no token in the response.");
            }

            // The expiry is read from the token itself through the transport, and the cache
            // decides whether an unknown or past expiry is stored.
            await tokenCache.SetAsync(key, response.Token, transport.TokenExpiry(response.Token), cancellationToken);

            return response.Token;
        }

        private async Task<string> TryUseCachedAsync(string key, CancellationToken cancellationToken)
        {
            var cached = await tokenCache.GetAsync(key, cancellationToken);

            if (string.IsNullOrWhiteSpace(cached))
            {
                return null;
            }

            // A token the transport no longer accepts is evicted, so the next lookup goes straight
            // to authentication.
            if (!transport.IsTokenUsable(cached))
            {
                await tokenCache.RemoveAsync(key, cancellationToken);
                return null;
            }

            return cached;
        }
    }
}
