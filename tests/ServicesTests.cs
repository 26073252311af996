using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Testing;

namespace telmeRex.API.Shared.Tests
{
    public sealed class ServicesStandIn : IAsyncDisposable
    {
        /// <summary>
        /// The stub starts in the field initializer, so its URL is known when the constructor
        /// builds the example's settings.
        /// </summary>
        public readonly StandIn Stub = new("services");
        public readonly WebApplicationFactory<Program> Example;
        public readonly HttpClient Http;

        public ServicesStandIn()
        {
            // Each API domain gets its own prefix on the same stub, so the stub's per-path
            // counters tell the domains apart.
            Example = Tests.Example.With(
                ("ApiDomainsSettings:CoreApi", Stub.Url + "core-api/"),
                ("ApiDomainsSettings:RestaurantApi", Stub.Url + "restaurant-api/"),
                ("ApiDomainsSettings:ByCoreApi", Stub.Url + "by-api/"),
                ("ApiDomainsSettings:RuCoreApi", Stub.Url + "ru-api/"),
                ("ApiDomainsSettings:VendingApi", Stub.Url + "vending-api/"),
                ("HttpClients:Slack:BaseAddress", Stub.Url + "slack/"));
            Http = Example.CreateClient();
        }

        /// <summary>
        /// A name is looked up first among the per-path call counters, then as a top-level number
        /// such as logins or refreshes; anything else counts as 0.
        /// </summary>
        public async Task<int> Count(string what) =>
            (await Stub.Stats()).GetProperty("calls").TryGetProperty(what, out var n) ? n.GetInt32()
            : (await Stub.Stats()).TryGetProperty(what, out n) && n.ValueKind == JsonValueKind.Number ? n.GetInt32() : 0;

        // A token pair issued by the stand-in itself, as a caller of the example would hold one.
        public async Task<(string Access, string Refresh)> Login()
        {
            var pair = await (await Stub.Http.PostAsJsonAsync("core-api/v3/account/auth", new { username = "example-service", password = "example-secret" })).Json();
            return (pair.GetProperty("access_token").GetString()!, pair.GetProperty("refresh_token").GetString()!);
        }

        public async ValueTask DisposeAsync() { await Example.DisposeAsync(); await Stub.DisposeAsync(); }
    }

    public class ServicesTests : IClassFixture<ServicesStandIn>
    {
        private readonly ServicesStandIn services;
        private HttpClient Http => services.Http;

        public ServicesTests(ServicesStandIn services) => this.services = services;

        /// <summary>
        /// Sets a Bearer access token and, when given, the refresh token in X-Refresh-Token, and
        /// returns the same request so it can be built inline.
        /// </summary>
        private static HttpRequestMessage With(HttpRequestMessage request, string access, string? refresh = null)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", access);
            if (refresh != null) request.Headers.Add("X-Refresh-Token", refresh);
            return request;
        }

        [Fact]
        public async Task Core_checks_a_payment_pays_by_card_and_lists_accessible_clients()
        {
            var check = await (await Http.GetAsync("services/core/payment-opportunity?sum=400&restaurantId=3fa85f64-5717-4562-b3fc-2c963f66afa6&productId=Restaurant")).Json();
            // For a sum of 400 the expected split is 150 from compensation and 250 from the purse,
            // which add up to the sum.
            Assert.Equal((true, 150m, 250m), (check.GetProperty("isSuccess").GetBoolean(), check.GetProperty("details").GetProperty("compensationSum").GetDecimal(), check.GetProperty("details").GetProperty("purseSum").GetDecimal()));

            // No caller token is attached here, unlike the v1 call below.
            var paid = await (await Http.PostAsJsonAsync("services/core/pay-by-card", new { uid = "card-1", amount = 100, externalId = Guid.NewGuid() })).Json();
            var clients = await (await Http.GetAsync("services/core/accessible-clients")).Json();
            Assert.Equal("Canteen", clients.GetProperty("details")[0].GetProperty("shortName").GetString());

            var (access, _) = await services.Login();
            // The v1 route takes the caller's token; paying 50 from the same card must leave the
            // balance 50 below the one after the first payment.
            var v1 = await Http.SendAsync(With(new HttpRequestMessage(HttpMethod.Post, "services/core/v1/pay-by-card") { Content = JsonContent.Create(new { uid = "card-1", amount = 50, externalId = Guid.NewGuid() }) }, access));
            Assert.Equal(paid.GetProperty("balance").GetDecimal() - 50, (await v1.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("balance").GetDecimal());
        }

        [Fact]
        public async Task Restaurant_by_and_ru_clients_get_post_and_put_after_logging_in()
        {
            // The counter is read first so that the single login the first call is expected to
            // cause can be counted.
            var logins = await services.Count("logins");
            var restaurants = await (await Http.GetAsync("services/restaurant/v3/restaurants?retry=true")).Json();
            Assert.Equal("Canteen No. 1", restaurants[0].GetProperty("name").GetString());
            Assert.Equal(logins + 1, await services.Count("logins"));

            await (await Http.PostAsJsonAsync("services/by/v3/news?retry=true", new { id = "n-1", title = "Opened" })).Json();
            await (await Http.PutAsJsonAsync("services/by/v3/news/n-1", new { title = "Reopened" })).Json();
            // The read after the put must show the new title, so the put changed the stored item.
            Assert.Equal("Reopened", (await (await Http.GetAsync("services/by/v3/news/n-1?retry=true")).Json()).GetProperty("title").GetString());

            var (access, _) = await services.Login();
            await Http.SendAsync(With(new HttpRequestMessage(HttpMethod.Post, "services/ru/v3/news") { Content = JsonContent.Create(new { id = "n-2", title = "Hello" }) }, access));
            // Exactly one item is expected: the one posted to the RU API just before with the same
            // caller token.
            Assert.Single((await (await Http.SendAsync(With(new HttpRequestMessage(HttpMethod.Get, "services/ru/v3/news"), access))).Json()).EnumerateArray());
        }

        [Fact]
        public async Task A_401_with_a_token_pair_refreshes_it_and_resends_once()
        {
            var (access, refresh) = await services.Login();
            // Revoking after the login makes the pair's access token fail with 401, which is what
            // starts the refresh.
            await services.Stub.Http.PostAsync("stub/revoke", null);
            var (logins, refreshes, calls) = (await services.Count("logins"), await services.Count("refreshes"), await services.Count("/restaurant-api/v3/restaurants"));

            var response = await Http.SendAsync(With(new HttpRequestMessage(HttpMethod.Get, "services/restaurant/v3/restaurants?retry=true"), access, refresh));

            Assert.Equal(2, (await response.Json()).GetArrayLength());
            // No new login, one refresh, and two calls: the rejected one and a single resend with
            // the refreshed token.
            Assert.Equal((logins, refreshes + 1, calls + 2), (await services.Count("logins"), await services.Count("refreshes"), await services.Count("/restaurant-api/v3/restaurants")));
        }

        [Fact]
        public async Task A_call_without_retry_is_sent_once_and_its_401_comes_back()
        {
            var calls = await services.Count("/restaurant-api/v3/restaurants");
            // Without retry and without a caller token, the stub's 401 is returned as the
            // example's own status after a single call.
            var response = await Http.GetAsync("services/restaurant/v3/restaurants");
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            Assert.Equal(calls + 1, await services.Count("/restaurant-api/v3/restaurants"));
        }

        [Fact]
        public async Task Vending_menu_and_dish_are_read_with_the_callers_token_and_an_unknown_machine_gives_404()
        {
            var (access, _) = await services.Login();
            // Local helper that attaches the caller's access token to each GET.
            Task<HttpResponseMessage> Get(string url) => Http.SendAsync(With(new HttpRequestMessage(HttpMethod.Get, url), access));
            var menu = await (await Get("services/vending/0b6c1f7e-93a4-4a8e-8f55-1d2f3a4b5c6d/menu")).Json();
            Assert.Equal(2, menu.GetProperty("items").GetArrayLength());
            var dish = await (await Get("services/vending/0b6c1f7e-93a4-4a8e-8f55-1d2f3a4b5c6d/dishes?barCode=4600000000024")).Json();
            Assert.Equal("Apple juice", dish.GetProperty("name").GetString());

            // A random machine id is unknown to the stub and comes back as 404.
            Assert.Equal(HttpStatusCode.NotFound, (await Get($"services/vending/{Guid.NewGuid()}/menu")).StatusCode);
        }

        [Fact]
        public async Task Slack_webhook_message_reaches_the_channel()
        {
            Assert.Equal("ok", (await (await Http.PostAsJsonAsync("services/slack", new { text = "Order 12 is ready", channel = "#kitchen", username = "example" })).Json()).GetString());
            // The stub's stats list the webhook posts it got; the first one is compared.
            var message = (await services.Stub.Stats()).GetProperty("slackMessages")[0];
            Assert.Equal(("#kitchen", "Order 12 is ready"), (message.GetProperty("channel").GetString(), message.GetProperty("text").GetString()));
        }

        [Fact]
        public async Task Legacy_requests_log_in_and_read_with_the_callers_token()
        {
            // Logs in through the example's legacy route and reuses the returned access token as
            // the caller's.
            var login = await (await Http.PostAsync("services/legacy/login", null)).Json();
            var access = login.GetProperty("access_token").GetString()!;
            var restaurants = await (await Http.SendAsync(With(new HttpRequestMessage(HttpMethod.Get, "services/legacy/restaurant/v3/restaurants"), access))).Json();
            Assert.Equal(2, restaurants.GetArrayLength());

            // The posted body keeps a password that is not plain ASCII.
            await using var stub = new StandIn("services", "Services:Password=clé-secrète");
            // The new stub is given the same password the example posts, and Json asserts that the
            // login through the example succeeds.
            await using var example = Example.With(("ApiDomainsSettings:CoreApi", stub.Url + "core-api/"), ("ServiceAccount:Password", "clé-secrète"));
            await (await example.CreateClient().PostAsync("services/legacy/login", null)).Json();
        }
    }
}
