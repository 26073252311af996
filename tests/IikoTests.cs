using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Testing;

namespace telmeRex.API.Shared.Tests
{
    public sealed class IikoStandIn : IAsyncDisposable
    {
        /// <summary>
        /// The stub starts in the field initializer, so it is listening before the constructor
        /// reads its URL.
        /// </summary>
        public readonly StandIn Stub = new("iiko");
        public readonly WebApplicationFactory<Program> Example;
        public readonly HttpClient Http;

        public IikoStandIn()
        {
            // The example's Iiko:BaseUrl is the stub's URL with its trailing slash, and the retry
            // base delay is set to 5 milliseconds so the retried reads below pause only briefly.
            Example = Tests.Example.With(("Iiko:BaseUrl", Stub.Url), ("IikoSettings:RetryBaseDelayMilliseconds", "5"));
            Http = Example.CreateClient();
        }

        /// <summary>
        /// "tokens" reads the stub's tokensIssued total. Any other value is taken as a request path
        /// under calls, and a path the stub has not seen yet counts as 0, so a baseline can be read
        /// before the first call.
        /// </summary>
        public async Task<int> Count(string what) =>
            what == "tokens" ? (await Stub.Stats()).GetProperty("tokensIssued").GetInt32()
            : (await Stub.Stats()).GetProperty("calls").TryGetProperty(what, out var n) ? n.GetInt32() : 0;

        /// <summary>
        /// The example host is disposed before the stub it calls.
        /// </summary>
        public async ValueTask DisposeAsync() { await Example.DisposeAsync(); await Stub.DisposeAsync(); }
    }

    public class IikoTests : IClassFixture<IikoStandIn>
    {
        private readonly IikoStandIn iiko;
        private HttpClient Http => iiko.Http;

        public IikoTests(IikoStandIn iiko) => this.iiko = iiko;

        /// <summary>
        /// Posts through the example and unwraps the details of its envelope, failing the test on a
        /// non-success status.
        /// </summary>
        private async Task<JsonElement> Post(string route, object body) => await (await Http.PostAsJsonAsync(route, body)).Json();

        [Fact]
        public async Task V1_reads_menu_stop_list_sections_and_command_status()
        {
            var menu = await Post("iiko/v1/menu", new { organizationId = "org-1" });
            Assert.Contains(menu.GetProperty("products").EnumerateArray(), p => p.GetProperty("name").GetString() == "Borscht");
            var stopList = await Post("iiko/v1/stop-list", new { organizationIds = new[] { "org-1" } });
            Assert.Equal("p-3", stopList.GetProperty("items")[0].GetProperty("productId").GetString());
            var sections = await Post("iiko/v1/sections", new { terminalGroupIds = new[] { "tg-1" } });
            Assert.Equal(2, sections.GetProperty("restaurantSections")[0].GetProperty("tables").GetArrayLength());

            // A separate organization keeps the orders this test creates apart from those of other
            // tests sharing the stub.
            var init = await Post("iiko/v1/orders/init", new { organizationId = "org-read", terminalGroupId = "tg-1", tableIds = new[] { "t-1" } });
            // The correlation id returned by init is what command-status looks up.
            var status = await Post("iiko/v1/command-status", new { organizationId = "org-read", correlationId = init.GetProperty("correlationId").GetString() });
            Assert.Equal("Success", status.GetProperty("state").GetString());
            var byTable = await Post("iiko/v1/orders/by-table", new { organizationIds = new[] { "org-read" }, tableIds = new[] { "t-1" } });
            Assert.Equal("New", byTable.GetProperty("orders")[0].GetProperty("status").GetString());
        }

        [Fact]
        public async Task V1_order_is_sent_paid_and_closed()
        {
            // Orders two of product p-2 at table t-2 under its own organization; the id in
            // orderInfo is needed for the payment and close calls.
            var created = await Post("iiko/v1/orders", new { organizationId = "org-cmd", terminalGroupId = "tg-1", tableId = "t-2", items = new[] { new { productId = "p-2", amount = 2 } } });
            var orderId = created.GetProperty("orderInfo").GetProperty("id").GetString();

            // The payment of 840 equals the sum the final assertion expects, so the order is fully
            // paid before it is closed.
            await Post("iiko/v1/orders/payments", new { organizationId = "org-cmd", orderId, paymentTypeId = "cash", sum = 840 });
            await Post("iiko/v1/orders/close", new { organizationId = "org-cmd", orderId });

            var order = (await Post("iiko/v1/orders/by-table", new { organizationIds = new[] { "org-cmd" }, tableIds = new[] { "t-2" } })).GetProperty("orders")[0];
            // Status, sum and paid sum are compared as one tuple, so a failure shows all three.
            Assert.Equal(("Closed", 840m, 840m), (order.GetProperty("status").GetString(), order.GetProperty("sum").GetDecimal(), order.GetProperty("paidSum").GetDecimal()));
        }

        [Fact]
        public async Task Closing_an_unpaid_order_fails()
        {
            var created = await Post("iiko/v1/orders", new { organizationId = "org-unpaid", terminalGroupId = "tg-1", tableId = "t-1", items = new[] { new { productId = "p-1", amount = 1 } } });
            var response = await Http.PostAsJsonAsync("iiko/v1/orders/close", new { organizationId = "org-unpaid", orderId = created.GetProperty("orderInfo").GetProperty("id").GetString() });
            // The example reports the refused close of an unpaid order as a 500.
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        }

        [Fact]
        public async Task V2_lists_menus_and_reads_one()
        {
            // The first external menu id from the list is fed straight back into the single-menu
            // read.
            var menus = await (await Http.GetAsync("iiko/v2/menus")).Json();
            var id = menus.GetProperty("externalMenus")[0].GetProperty("id").GetString();
            var menu = await Post("iiko/v2/menu", new { externalMenuId = id, organizationIds = new[] { "org-1" } });
            Assert.Equal("Soups", menu.GetProperty("itemCategories")[0].GetProperty("name").GetString());
        }

        [Fact]
        public async Task V3_menu_reads_nulls_as_defaults()
        {
            var menu = await Post("iiko/v3/menu", new { externalMenuId = "m-1", organizationIds = new[] { "org-1" } });
            var group = menu.GetProperty("itemsGroups")[0];
            Assert.False(group.GetProperty("isHidden").GetBoolean());
            var price = group.GetProperty("items")[0].GetProperty("sizePrices")[0];
            Assert.Equal((350m, false), (price.GetProperty("price").GetDecimal(), price.GetProperty("isIncludedInMenu").GetBoolean()));
        }

        [Fact]
        public async Task Token_is_fetched_once_and_again_after_a_401_with_one_resend()
        {
            // The first call may fetch a token if none is cached yet, so the counters are read
            // only after it.
            await Post("iiko/v1/menu", new { organizationId = "org-1" });
            var (tokens, calls) = (await iiko.Count("tokens"), await iiko.Count("/api/1/nomenclature"));

            await Post("iiko/v1/menu", new { organizationId = "org-1" });
            // A second call with the cached token adds one nomenclature call and no token request.
            Assert.Equal((tokens, calls + 1), (await iiko.Count("tokens"), await iiko.Count("/api/1/nomenclature")));

            await iiko.Stub.Http.PostAsync("stub/revoke", null);
            await Post("iiko/v1/menu", new { organizationId = "org-1" });
            // After the stub revokes its tokens, the third call adds one token and two
            // nomenclature calls, the rejected attempt and a single resend: 3 calls over the
            // baseline in total.
            Assert.Equal((tokens + 1, calls + 3), (await iiko.Count("tokens"), await iiko.Count("/api/1/nomenclature")));
        }

        [Fact]
        public async Task Reads_are_retried_on_transient_errors_and_commands_are_not()
        {
            // The stub fails the next two stop-list calls with 503.
            await iiko.Stub.Http.PostAsync("stub/fail?path=/api/1/stop_lists&status=503&times=2", null);
            var calls = await iiko.Count("/api/1/stop_lists");
            await Post("iiko/v1/stop-list", new { organizationIds = new[] { "org-1" } });
            // Two failures and one success make three stub calls for one request.
            Assert.Equal(calls + 3, await iiko.Count("/api/1/stop_lists"));

            await iiko.Stub.Http.PostAsync("stub/fail?path=/api/1/order/add_payments&status=429&times=1", null);
            calls = await iiko.Count("/api/1/order/add_payments");
            // A 429 on add_payments is not retried: one call reaches the stub and the example
            // answers 500.
            var response = await Http.PostAsJsonAsync("iiko/v1/orders/payments", new { organizationId = "org-1", orderId = "any", paymentTypeId = "cash", sum = 1 });
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Equal(calls + 1, await iiko.Count("/api/1/order/add_payments"));
        }
    }

    /// <summary>
    /// These tests build their own stub and example, so no token is cached from earlier tests and
    /// the stub can take other settings.
    /// </summary>
    public class IikoFreshTokenTests
    {
        [Fact]
        public async Task A_token_within_the_reserve_of_its_expiry_is_fetched_again()
        {
            // With tokens lasting 30 seconds, the test expects the second menu read to fetch a new
            // token, so a token this close to its expiry counts as spent.
            await using var stub = new StandIn("iiko", "Iiko:TokenLifetimeSeconds=30");
            await using var example = Example.With(("Iiko:BaseUrl", stub.Url));
            var http = example.CreateClient();
            await (await http.PostAsJsonAsync("iiko/v1/menu", new { organizationId = "org-1" })).Json();
            await (await http.PostAsJsonAsync("iiko/v1/menu", new { organizationId = "org-1" })).Json();
            Assert.Equal(2, (await stub.Stats()).GetProperty("tokensIssued").GetInt32());
        }

        [Fact]
        public async Task A_token_response_without_a_token_throws()
        {
            await using var iiko = new IikoStandIn();
            // A single 200 answer on access_token, which the test name takes to carry no token.
            await iiko.Stub.Http.PostAsync("stub/fail?path=/api/2/access_token&status=200&times=1", null);
            var response = await iiko.Http.GetAsync("iiko/v2/menus");
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            // One token request and no menu request: the bad token response is neither retried nor
            // followed by the menu call.
            Assert.Equal((1, 0), (await iiko.Count("/api/2/access_token"), await iiko.Count("/api/2/menu")));
        }
    }
}
