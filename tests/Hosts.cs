// Test helpers: start a stand-in of stubs/ on a free local port, and the example app with settings.
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using telmeRex.Stubs;

namespace telmeRex.API.Shared.Tests
{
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
