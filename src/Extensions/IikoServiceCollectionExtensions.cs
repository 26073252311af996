/*
 * Registers a typed HTTP client for the POS integration along with its token cache, and wraps each
 * outgoing request in a retry policy chosen for that request. AddIikoClient binds IikoSettings
 * from configuration, adds the cache through AddIikoTokenCache, sets the client timeout, and
 * attaches a policy selector that calls TransientErrorPolicy on every send.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Options;
using telmeRex.API.Shared.ApiClients.Iiko;
using telmeRex.API.Shared.Interfaces;
using telmeRex.API.Shared.Models.Iiko;
using telmeRex.API.Shared.RestApi;
using Polly;
using Polly.Contrib.WaitAndRetry;
using Polly.Extensions.Http;
using System.Net;
using System.Net.Http;

namespace telmeRex.API.Shared.Extensions
{
    public static class IikoServiceCollectionExtensions
    {
        private const int DefaultTimeoutSeconds = 30;

        public static IHttpClientBuilder AddIikoClient(this IServiceCollection services, IConfiguration configuration)
        {
            services.Configure<IikoSettings>(configuration.GetSection(nameof(IikoSettings)));

            services.AddIikoTokenCache();

            return services
                .AddHttpClient<IIikoClient, IikoClient>((serviceProvider, client) =>
                {
                    var settings = serviceProvider.GetRequiredService<IOptions<IikoSettings>>().Value;
                    // HttpClient.Timeout covers the whole send through the handler pipeline, so
                    // all retry attempts and their waits share this one limit. A TimeoutSeconds of
                    // 0 or less falls back to 30 seconds.
                    client.Timeout = TimeSpan.FromSeconds(settings.TimeoutSeconds > 0 ? settings.TimeoutSeconds : DefaultTimeoutSeconds);
                })
                .AddPolicyHandler((serviceProvider, request) =>
                {
                    var settings = serviceProvider.GetRequiredService<IOptions<IikoSettings>>().Value;
                    return TransientErrorPolicy(settings, request);
                });
        }

        public static IServiceCollection AddIikoTokenCache(this IServiceCollection services)
        {
            services.AddMemoryCache();
            // TryAdd keeps any IIikoTokenCache that is already registered, so calling this again,
            // or after a custom cache is registered, adds nothing.
            services.TryAddSingleton<IIikoTokenCache, InMemoryIikoTokenCache>();
            return services;
        }

        private static IAsyncPolicy<HttpResponseMessage> TransientErrorPolicy(
            IikoSettings settings,
            HttpRequestMessage request)
        {
            // A request opts out only by setting SafeToRetry to false, and an absent option allows
            // retries. A RetryCount of zero or less also turns retrying off.
            if ((!request.Options.TryGetValue(IntegrationRequestOptions.SafeToRetry, out var safeToRetry) || safeToRetry) &&
                settings.RetryCount > 0)
            {
                var retryDelay = TimeSpan.FromMilliseconds(
                    settings.RetryBaseDelayMilliseconds > 0 ? settings.RetryBaseDelayMilliseconds : 200);

                // Retries network failures, 5xx, 408 and 429 responses. With the 200 ms default
                // base delay and a RetryCount of 3, there are up to three jittered waits before
                // the last response or exception is passed back.
                return HttpPolicyExtensions
                    .HandleTransientHttpError()
                    .OrResult(response => response.StatusCode == HttpStatusCode.TooManyRequests)
                    .WaitAndRetryAsync(Backoff.DecorrelatedJitterBackoffV2(retryDelay, settings.RetryCount));
            }

            return Policy.NoOpAsync<HttpResponseMessage>();
        }
    }
}
