/*
 * Prepares what outgoing HTTP calls rely on. The incoming Authorization header is registered for
 * header propagation, and ApiDomainsSettings is bound from configuration and exposed through two
 * interfaces, next to the scoped token and authorization-data services.
 */
using Microsoft.AspNetCore.HeaderPropagation;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using telmeRex.API.Shared.Models;

namespace telmeRex.API.Shared.Extensions;

public static class IServiceCollectionExtensions
{
    public static void ConfigureHttpClientFactory(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddHeaderPropagation(o => o.Headers.Add("Authorization"));
        services.Configure<ApiDomainsSettings>(configuration.GetSection(nameof(ApiDomainsSettings)));

        // Both interfaces resolve to the same ApiDomainsSettings object, because IOptions<T>.Value
        // is built once. The scoped lifetime does not make copies.
        services.AddScoped<IApiDomainsSettings>(serviceProvider =>
            serviceProvider.GetRequiredService<IOptions<ApiDomainsSettings>>().Value);
        services.AddScoped<ISlackApiSettings>(serviceProvider =>
             serviceProvider.GetRequiredService<IOptions<ApiDomainsSettings>>().Value);

        services.AddScoped<IApiAuthorizationTokens, ApiAuthorizationTokens>();
        services.AddScoped<IApiAuthorizationData, ApiAuthorizationData>();
    }
}
