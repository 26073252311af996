// Test helpers: start a stand-in of stubs/ on a free local port, and the example app with settings.
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Text.Json;
using MassTransit;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using telmeRex.Stubs;

// The Vault tests change process environment variables that every example host reads at start.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace telmeRex.API.Shared.Tests
{
    // The library's Vault configuration reads ASPNETCORE_ENVIRONMENT itself: the example hosts run
    // as Local unless a test sets other variables for a while.
    public sealed class EnvironmentVariables : IDisposable
    {
        private readonly Dictionary<string, string?> before = new();

        [ModuleInitializer]
        internal static void RunAsLocal() => Environment.SetEnvironmentVariable("ASPNETCORE_ENVIRONMENT", "Local");

        public EnvironmentVariables(params (string Name, string Value)[] variables)
        {
            foreach (var (name, value) in variables)
            {
                before[name] = Environment.GetEnvironmentVariable(name);
                Environment.SetEnvironmentVariable(name, value);
            }
        }

        public void Dispose()
        {
            foreach (var (name, value) in before) Environment.SetEnvironmentVariable(name, value);
        }
    }

    public sealed class StandIn : IAsyncDisposable
    {
        private readonly WebApplication app;
        public readonly HttpClient Http;

        public StandIn(string which, params string[] settings)
        {
            app = StubHost.Build(which, ["--urls=http://127.0.0.1:0", .. settings.Select(s => "--" + s)]);
            app.StartAsync().GetAwaiter().GetResult();
            Url = app.Urls.First() + "/";
            Http = new HttpClient { BaseAddress = new Uri(Url) };
        }

        public string Url { get; }

        public async Task<JsonElement> Stats() => await Http.GetFromJsonAsync<JsonElement>("stub/stats");

        public async ValueTask DisposeAsync() => await app.DisposeAsync();
    }

    public static class Example
    {
        public static WebApplicationFactory<Program> With(params (string Key, string Value)[] settings) =>
            new WebApplicationFactory<Program>().WithWebHostBuilder(builder =>
            {
                builder.UseEnvironment("Local");
                // A bus still starting when its host is disposed goes on consuming with a disposed
                // provider, so each host waits for its bus before it serves.
                builder.ConfigureServices(services => services.Configure<MassTransitHostOptions>(o => o.WaitUntilStarted = true));
                foreach (var (key, value) in settings) builder.UseSetting(key, value);
            });

        // The details of the example's ApiResult envelope, once the status is a success.
        public static async Task<JsonElement> Json(this HttpResponseMessage response)
        {
            Assert.True(response.IsSuccessStatusCode, $"{(int)response.StatusCode}: {await response.Content.ReadAsStringAsync()}");
            return (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("details");
        }
    }
}
