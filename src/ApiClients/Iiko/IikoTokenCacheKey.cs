/*
 * Derives cache keys for point-of-sale tokens and keeps the tokens in an in-process memory cache.
 * The key is a SHA-256 hash of the token URL and the credential material, so raw credential text
 * never appears in the key. Each entry expires at the token's own expiry.
 */
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Caching.Memory;

namespace telmeRex.API.Shared.ApiClients.Iiko
{
    // Keyed by URL + the material that identifies the account there, never by the bare user id.
    internal static class IikoTokenCacheKey
    {
        private const string Prefix = "iiko:token:";

        public static string For(string url, params string[] credentials)
        {
            // The parts are joined with newlines, so For("u", "a", "b") hashes "u\na\nb" and
            // ("ab","c") stays apart from ("a","bc"). The result is the prefix plus 64 lowercase
            // hex characters.
            var material = new StringBuilder(url);

            foreach (var part in credentials)
            {
                material.Append('\n').Append(part);
            }

            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(material.ToString()));

            return Prefix + Convert.ToHexString(hash).ToLowerInvariant();
        }
    }

    internal sealed class InMemoryIikoTokenCache : IIikoTokenCache
    {
        private readonly Microsoft.Extensions.Caching.Memory.IMemoryCache cache;

        // Single-instance only: the tokens live in this process's memory.
        public InMemoryIikoTokenCache(Microsoft.Extensions.Caching.Memory.IMemoryCache cache)
        {
            this.cache = cache;
        }

        public Task<string> GetAsync(string key, CancellationToken cancellationToken)
        {
            return Task.FromResult(cache.Get<string>(key));
        }

        public Task SetAsync(string key, string token, DateTime? expiresAtUtc, CancellationToken cancellationToken)
        {
            // A token with no known expiry, or one already passed, is not stored, so the next
            // lookup misses and authenticates again.
            if (expiresAtUtc.HasValue && expiresAtUtc.Value > Utils.NDateTime.UtcNow)
            {
                // SpecifyKind treats the value as UTC whatever its Kind, which gives a zero
                // offset. Size = 1 is required when the cache has a SizeLimit.
                cache.Set(key, token, new Microsoft.Extensions.Caching.Memory.MemoryCacheEntryOptions
                {
                    AbsoluteExpiration = new DateTimeOffset(DateTime.SpecifyKind(expiresAtUtc.Value, DateTimeKind.Utc)),
                    Size = 1
                });
            }

            return Task.CompletedTask;
        }

        public Task RemoveAsync(string key, CancellationToken cancellationToken)
        {
            cache.Remove(key);
            return Task.CompletedTask;
        }
    }
}
