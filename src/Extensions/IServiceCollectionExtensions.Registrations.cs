/*
 * Startup helpers that each service calls on its container or app. They bind settings sections,
 * register per-scope auth holders and a user accessor, and add named HttpClients checked against
 * configuration. They also wire MassTransit to RabbitMQ behind IMessageBus and expose Prometheus
 * metrics. Bad auth keys throw at startup, while a bad client section throws when that client is
 * first built.
 */
#nullable enable

using System;
using telmeRex.API.Shared.Auth;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MassTransit;
using telmeRex.API.Shared.Models;
using telmeRex.API.Shared.Models.V2;
using telmeRex.API.Shared.Models.Messaging;
using Prometheus;

namespace telmeRex.API.Shared.Extensions
{
    public static partial class IServiceCollectionExtensions
    {
        public static void ConfigureHttpClientFactory(this IServiceCollection services, IConfiguration configuration)
        {
            // This only records that Authorization is forwarded; it takes effect for clients that
            // add the propagation handler while the propagation middleware runs.
            services.AddHeaderPropagation(o =>
            {
                o.Headers.Add("Authorization");
            });

            services.Configure<ApiDomainsSettings>(configuration.GetSection("ApiDomainsSettings"));
            // IOptions keeps one bound instance, so every scope gets the same settings object
            // under both interfaces.
            services.AddScoped<IApiDomainsSettings>(serviceProvider => serviceProvider.GetRequiredService<Microsoft.Extensions.Options.IOptions<ApiDomainsSettings>>().Value);

            services.AddScoped<ISlackApiSettings>(serviceProvider => serviceProvider.GetRequiredService<Microsoft.Extensions.Options.IOptions<ApiDomainsSettings>>().Value);

            // Fresh empty holders per request scope, so their exists checks stay false until code
            // in that scope fills them.
            services.AddScoped<IApiAuthorizationTokens, ApiAuthorizationTokens>();
            services.AddScoped<IApiAuthorizationData, ApiAuthorizationData>();
        }

        public static void AddUserAccessor(this IServiceCollection services)
        {
            services.AddScoped<IUserAccessor, UserAccessor>();
        }

        public static AuthSettings AddAuthOptions(this IServiceCollection services, IConfiguration configuration)
        {
            // GetRequiredSection throws when the section is missing; both keys are then checked,
            // and the settings are registered as a singleton and also returned for use in startup
            // code.
            var authSettings = configuration.GetRequiredSection("ServicesSettings:AuthSettings").Get<AuthSettings>();
            if (string.IsNullOrEmpty(authSettings.Key))
            {
                throw new ArgumentException("ServicesSettings:AuthSettings:Key is null");
            }
            if (string.IsNullOrEmpty(authSettings.NewKey))
            {
                throw new ArgumentException("ServicesSettings:AuthSettings:NewKey is null");
            }

            services.AddSingleton(authSettings);
            return authSettings;
        }

        public static IServiceCollection AddServiceHttpClient<TClient, TImplementation>(
            this IServiceCollection services, string name)
            where TClient : class
            where TImplementation : class, TClient
        {
            var serviceName = string.IsNullOrEmpty(name)
                ? (typeof(TClient).Name.StartsWith('I') ? typeof(TClient).Name[1..] : typeof(TClient).Name)
                : name;

            // This delegate runs each time a client is created, not at registration, so a bad
            // section throws only when the client is resolved.
            services.AddHttpClient<TClient, TImplementation>((provider, client) =>
            {
                var config = provider.GetRequiredService<IConfiguration>();
                
                var clientSection = config.GetSection($"HttpClients:{serviceName}");
                if (!clientSection.Exists())
    throw new InvalidOperationException($"Configuration section 'HttpClients:{serviceName}' not found");

var clientConfig = clientSection.Get<HttpClientConfig>();
if (clientConfig == null)
    throw new InvalidOperationException($"Invalid configuration for 'HttpClients:{serviceName}'");

if (string.IsNullOrWhiteSpace(clientConfig.BaseAddress))
    throw new InvalidOperationException($"BaseAddress is missing for '{serviceName}'");

// Only absolute addresses with a scheme and host pass, and a bare relative path is rejected.
if (!Uri.TryCreate(clientConfig.BaseAddress, UriKind.Absolute, out var baseUri))
    throw new InvalidOperationException($"Invalid BaseAddress format for '{serviceName}': {clientConfig.BaseAddress}");

// An absent Timeout binds to zero and is rejected; e.g. 00:00:30 gives a 30-second limit.
if (clientConfig.Timeout <= TimeSpan.Zero)
    throw new InvalidOperationException($"Timeout must be positive for '{serviceName}'. Current: {clientConfig.Timeout}");

client.BaseAddress = baseUri;
client.Timeout = clientConfig.Timeout;
            });

            return services;
        }

        public static IServiceCollection AddRabbitMq(this IServiceCollection services, IConfiguration configuration, Action<IBusRegistrationConfigurator>? configureConsumers = null)
        {
            services.AddMassTransit(x =>
            {
                // This transport callback runs when the bus is built, so consumers registered by
                // configureConsumers after it still get endpoints from ConfigureEndpoints.
                x.UsingRabbitMq((context, cfg) =>
                {
                    cfg.Host(configuration["RabbitMQ:Host"], "/", h =>
                    {
                        h.Username(configuration["RabbitMQ:Username"]);
                        h.Password(configuration["RabbitMQ:Password"]);
                    });

                    cfg.ConfigureEndpoints(context);
                });

                configureConsumers?.Invoke(x);
            });

            services.AddScoped<IMessageBus, MessageBus>();
            return services;
        }

        /// <summary>
        /// Adds middleware, so where it is called in the pipeline decides which requests
        /// UseHttpMetrics can count.
        /// </summary>
        public static void AddMetricsService(this WebApplication app)
        {
            app.UseMetricServer(); // Создает endpoint `/metrics`
            app.UseHttpMetrics(); // Автоматически собирает базовые метрики ASP.NET
            app.MapMetrics();
        }
    }
}
