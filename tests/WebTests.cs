/*
 * Integration tests that host the example web app in memory and check its HTTP answers end to end.
 * ExampleHost is an xUnit class fixture, so one app factory and one HttpClient are shared by every
 * test in WebTests, and orders created by one test stay in the same running app. Tests create
 * orders, sign tokens using the app's own AuthSettings, and send them as Bearer headers. Envelope
 * reads the JSON body into a status, code and message triple, so most assertions compare whole
 * tuples.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using telmeRex.API.Shared.Auth;
using telmeRex.Example;

namespace telmeRex.API.Shared.Tests
{
    public sealed class ExampleHost : IAsyncDisposable
    {
        /// <summary>
        /// The factory belongs to the fixture and is disposed in DisposeAsync when all tests in the
        /// class have finished.
        /// </summary>
        public readonly WebApplicationFactory<Program> Example = Tests.Example.With();
        public readonly HttpClient Http;

        public ExampleHost() => Http = Example.CreateClient();

        /// <summary>
        /// The signing settings come from the running app's service container, so tokens are built
        /// with whatever configuration the app actually started with. The default lifetime of 10
        /// minutes is accepted for ordinary users, while the long-lived token test shows 60 minutes
        /// being refused.
        /// </summary>
        public string Token(string name, string role, double minutes = 10, params (string, string)[] claims) =>
            TokenSigner.Sign(Example.Services.GetRequiredService<AuthSettings>(), name, role, minutes, claims);

        public Task<HttpResponseMessage> Send(HttpMethod method, string url, string? token = null, object? body = null)
        {
            // A null body sends no content; any other object is serialized as JSON.
            var request = new HttpRequestMessage(method, url) { Content = body == null ? null : JsonContent.Create(body) };
            // Leaving the token null sends an anonymous request, which the challenge check relies
            // on to get the JSON 401.
            if (token != null) request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return Http.SendAsync(request);
        }

        /// <summary>
        /// Creates an order for table t-9 with 2 guests and returns its id from the response JSON.
        /// The waiter defaults to "cook", the name the close tests treat as the serving waiter.
        /// </summary>
        public async Task<int> NewOrder(string waiter = "cook") =>
            (await (await Http.PostAsJsonAsync("v2/orders", new { table = "t-9", guests = 2, waiter })).Json()).GetProperty("id").GetInt32();

        public async ValueTask DisposeAsync() => await Example.DisposeAsync();
    }

    public class WebTests : IClassFixture<ExampleHost>
    {
        private readonly ExampleHost host;

        public WebTests(ExampleHost host) => this.host = host;

        /// <summary>
        /// A 204 has no body, so it returns nulls instead of parsing. Any other response must carry
        /// both code and message; GetProperty throws if either is missing, which fails the test.
        /// </summary>
        private static async Task<(HttpStatusCode, string?, string?)> Envelope(Task<HttpResponseMessage> sending)
        {
            var response = await sending;
            if (response.StatusCode == HttpStatusCode.NoContent) return (response.StatusCode, null, null);
            var body = await response.Content.ReadFromJsonAsync<JsonElement>();
            return (response.StatusCode, body.GetProperty("code").GetString(), body.GetProperty("message").GetString());
        }

        [Fact]
        public async Task Controller_helpers_answer_in_the_envelope()
        {
            var created = await host.Http.PostAsJsonAsync("v2/orders", new { table = "t-1", guests = 3, waiter = "cook" });
            var body = await created.Content.ReadFromJsonAsync<JsonElement>();
            // Creation answers 200 with code 200.0 and echoes the order under details.
            Assert.Equal(("200.0", "Order created", "t-1"), (body.GetProperty("code").GetString(), body.GetProperty("message").GetString(), body.GetProperty("details").GetProperty("table").GetString()));
            var id = body.GetProperty("details").GetProperty("id").GetInt32();

            Assert.Equal((HttpStatusCode.OK, "200.1", "Order found"), await Envelope(host.Http.GetAsync($"v2/orders/{id}")));
            Assert.Equal((HttpStatusCode.NotFound, "404.2", "No order 999"), await Envelope(host.Http.GetAsync("v2/orders/999")));
            // Envelope gives nulls for the 204, so only the status is compared.
            Assert.Equal(HttpStatusCode.NoContent, (await Envelope(host.Http.DeleteAsync($"v2/orders/{id}"))).Item1);

            // Closing the order first makes the following delete answer 403.5 instead of 204.
            var closed = await host.NewOrder();
            await host.Send(HttpMethod.Post, $"v2/orders/{closed}/close", host.Token("cook", "User"));
            Assert.Equal((HttpStatusCode.Forbidden, "403.5", "A closed order stays"), await Envelope(host.Http.DeleteAsync($"v2/orders/{closed}")));
        }

        [Fact]
        public async Task Invalid_model_or_missing_argument_answers_400()
        {
            Assert.Equal((HttpStatusCode.BadRequest, "400.3", "Invalid order"), await Envelope(host.Http.PostAsJsonAsync("v2/orders", new { table = "t-1", guests = 0 })));
            Assert.Equal((HttpStatusCode.BadRequest, "400.3", "The table is required"), await Envelope(host.Http.GetAsync("v2/orders/search")));
            Assert.Equal(HttpStatusCode.OK, (await host.Http.GetAsync("v2/orders/search?table=t-1")).StatusCode);
        }

        [Fact]
        public async Task Access_denied_becomes_403_with_its_message_and_any_other_exception_500()
        {
            var id = await host.NewOrder();
            // alice is not the order's waiter, so closing answers 403 and the message names the
            // waiter.
            Assert.Equal((HttpStatusCode.Forbidden, "403", $"Order {id} is served by cook"), await Envelope(host.Send(HttpMethod.Post, $"v2/orders/{id}/close", host.Token("alice", "User"))));

            var cook = host.Token("cook", "User");
            Assert.Equal(HttpStatusCode.OK, (await host.Send(HttpMethod.Post, $"v2/orders/{id}/close", cook)).StatusCode);
            // A second close by the same waiter is expected to surface as a 500 envelope.
            Assert.Equal(HttpStatusCode.InternalServerError, (await Envelope(host.Send(HttpMethod.Post, $"v2/orders/{id}/close", cook))).Item1);
        }

        [Fact]
        public async Task Long_lived_tokens_are_refused_unless_role_or_user_is_excluded_and_challenges_answer_json_401()
        {
            (string, string)[] ids = [(ClaimTypes.NameIdentifier, "7"), ("UserId", Guid.NewGuid().ToString()), ("OrganisationId", Guid.NewGuid().ToString())];
            // The same claims go into every token, so only lifetime, role and name vary. A
            // 10-minute User token passes, while at 60 minutes a User is refused unless the role
            // is Terminal or the name is service-robot.
            Assert.Equal(HttpStatusCode.OK, (await host.Send(HttpMethod.Get, "v2/orders/me", host.Token("alice", "User", 10, ids))).StatusCode);
            Assert.Equal((HttpStatusCode.Unauthorized, "401.0", "Unauthorized"), await Envelope(host.Send(HttpMethod.Get, "v2/orders/me", host.Token("alice", "User", 60, ids))));
            Assert.Equal(HttpStatusCode.OK, (await host.Send(HttpMethod.Get, "v2/orders/me", host.Token("alice", "Terminal", 60, ids))).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await host.Send(HttpMethod.Get, "v2/orders/me", host.Token("service-robot", "User", 60, ids))).StatusCode);
            // No Authorization header at all yields the same 401.0 envelope.
            Assert.Equal((HttpStatusCode.Unauthorized, "401.0", "Unauthorized"), await Envelope(host.Send(HttpMethod.Get, "v2/orders/me")));
        }

        [Fact]
        public async Task User_filter_forbids_deleted_users_and_deleted_or_unknown_staff()
        {
            // The order is served by "nobody", so "cook" can pass the user filter and still fail
            // the ownership check.
            var id = await host.NewOrder("nobody");
            // Each of these names is expected to be stopped with 403 before the close is
            // attempted.
            foreach (var name in new[] { "bob", "former-cook", "new-cook", "stranger" })
                Assert.Equal(HttpStatusCode.Forbidden, (await host.Send(HttpMethod.Post, $"v2/orders/{id}/close", host.Token(name, "User"))).StatusCode);
            var passed = await Envelope(host.Send(HttpMethod.Post, $"v2/orders/{id}/close", host.Token("cook", "User")));
            // Only the status and message are compared. A message naming "nobody" proves that cook
            // got past the user filter and reached the ownership check.
            Assert.Equal((HttpStatusCode.Forbidden, $"Order {id} is served by nobody"), (passed.Item1, passed.Item3));
        }

        [Fact]
        public async Task Device_filter_checks_terminals_as_devices_and_others_as_users()
        {
            var id = await host.NewOrder();
            // Every call uses a 10-minute token for the same order, so only the name, role and
            // extra claims vary.
            async Task<HttpStatusCode> Receipt(string name, string role, params (string, string)[] claims) =>
                (await host.Send(HttpMethod.Get, $"v2/orders/{id}/receipt", host.Token(name, role, 10, claims))).StatusCode;

            Assert.Equal(HttpStatusCode.OK, await Receipt("T-100", "Terminal"));
            // T-999 alone is refused below, but with RestaurantId 2 it passes. RestaurantId 7 or
            // the non-numeric "one" makes T-100 fail.
            Assert.Equal(HttpStatusCode.OK, await Receipt("T-999", "Terminal", ("RestaurantId", "2")));
            Assert.Equal(HttpStatusCode.OK, await Receipt("alice", "User"));
            Assert.All(new[]
            {
                await Receipt("T-200", "Terminal"), await Receipt("T-300", "Terminal"), await Receipt("T-999", "Terminal"),
                await Receipt("T-100", "Terminal", ("RestaurantId", "7")), await Receipt("T-100", "Terminal", ("RestaurantId", "one")),
                await Receipt("bob", "User")
            }, status => Assert.Equal(HttpStatusCode.Forbidden, status));
        }

        [Fact]
        public async Task User_accessor_reads_the_callers_claims()
        {
            var (userGuid, organisation) = (Guid.NewGuid(), Guid.NewGuid());
            var me = await (await host.Send(HttpMethod.Get, "v2/orders/me", host.Token("alice", "User", 10,
                (ClaimTypes.NameIdentifier, "42"), ("UserId", userGuid.ToString()), ("OrganisationId", organisation.ToString())))).Json();
            // The numeric name identifier 42 and both Guid claims must be returned unchanged.
            Assert.Equal((42, userGuid, organisation), (me.GetProperty("userId").GetInt32(), me.GetProperty("userGuid").GetGuid(), me.GetProperty("organisationId").GetGuid()));
        }

        [Fact]
        public async Task Api_explorer_groups_controllers_by_namespace_version()
        {
            var groups = await (await host.Http.GetAsync("v2/orders/api-groups")).Json();
            Assert.Contains(groups.GetProperty("V2").EnumerateArray(), p => p.GetString() == "v2/orders/{id}");
            // Routes under iiko/ must not be listed in the V2 group.
            Assert.DoesNotContain(groups.GetProperty("V2").EnumerateArray(), p => p.GetString()!.StartsWith("iiko/"));
        }

        [Fact]
        public void A_missing_auth_key_stops_the_start_with_its_message()
        {
            // Overriding the key with an empty string makes startup fail. Disposing the factory
            // cleans it up afterwards.
            using var example = Example.With(("ServicesSettings:AuthSettings:NewKey", ""));
            // The app only starts on CreateClient, so the exception and its message are caught
            // there.
            Assert.Equal("ServicesSettings:AuthSettings:NewKey is null", Assert.Throws<ArgumentException>(() => example.CreateClient()).Message);
        }
    }
}
