// Example routes over the typed clients of the other telmeRex services and the Slack webhook. A
// caller may hand its own token pair on (Authorization: Bearer <access> with X-Refresh-Token);
// otherwise the clients log in with the example's ServiceAccount when a service answers 401.
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using telmeRex.API.Shared.Models;
using telmeRex.API.Shared.Models.Auth;
using telmeRex.API.Shared.RestApi;
using telmeRex.Common;

namespace telmeRex.Example.Controllers
{
    /// <summary>
    /// Two kinds of route live here. Typed clients are reached through Client&lt;T&gt; and can
    /// carry the caller's tokens. The legacy routes use the static RestApiCommonRequests helpers,
    /// which are built from ApiDomainsSettings and take no typed client.
    /// </summary>
    [ApiController]
    [Route("services")]
    public class ServicesController : ControllerBase
    {
        /// <summary>
        /// The same record is bound from the request body and, on the v1 route, posted on unchanged
        /// as the outgoing body.
        /// </summary>
        public record PayByCard(string Uid, int Amount, Guid ExternalId);
        public record SlackMessage(string Text, string Channel, string Username);

        private readonly IApiAuthorizationTokens tokens;
        private readonly IConfiguration config;

        public ServicesController(IApiAuthorizationTokens tokens, IConfiguration config)
        {
            this.tokens = tokens;
            this.config = config;
        }

        /// <summary>
        /// Both headers must be present before the tokens are overwritten. The "Bearer " prefix is
        /// matched case-sensitively with one space, so "Bearer abc" stores "abc". If either header
        /// is missing, the token holder keeps what it already had. The tokens are written before
        /// the client is resolved, and GetRequiredService throws if T is not registered.
        /// </summary>
        private T Client<T>() where T : class
        {
            var access = Request.Headers.Authorization.ToString();
            var refresh = Request.Headers["X-Refresh-Token"].ToString();
            if (access.StartsWith("Bearer ") && refresh != "")
            {
                tokens.AuthorizationToken = access["Bearer ".Length..];
                tokens.RefreshToken = refresh;
            }
            return HttpContext.RequestServices.GetRequiredService<T>();
        }

        /// <summary>
        /// Any name other than "restaurant" or "by" falls through to the Ru client. The route
        /// constraint only lets in restaurant, by and ru, so "ru" arrives here through the default
        /// branch.
        /// </summary>
        private TelmeRexApiHttpClient Api(string api) => api switch
        {
            "restaurant" => Client<RestaurantApiHttpClient>(),
            "by" => Client<ByApiHttpClient>(),
            _ => Client<RuApiHttpClient>()
        };

        // Relays what a service answered, envelope or plain body, as it came.
        private static ContentResult Relay(object? value, int status = 200) =>
            new() { Content = JsonConvert.SerializeObject(value), ContentType = "application/json", StatusCode = status };

        /// <summary>
        /// The whole envelope is serialized, and its own status code becomes the HTTP status
        /// instead of a fixed 200.
        /// </summary>
        private static ContentResult Relay(IApiResult result) => Relay(result, (int)result.StatusCode());

        [HttpGet("core/payment-opportunity")]
        public async Task<IActionResult> PaymentOpportunity(decimal sum, Guid restaurantId, CateringPointProductType productId, Guid? userId) =>
            Ok(await Client<CoreApiHttpClient>().CheckCustomerPaymentOpportunityAsync(sum, restaurantId, productId, userId));

        [HttpPost("core/pay-by-card")]
        public async Task<IActionResult> Pay(PayByCard pay) =>
            Relay(await Client<CoreApiHttpClient>().PayByCardAsync(pay.Uid, pay.Amount, pay.ExternalId));

        [HttpGet("core/accessible-clients")]
        public async Task<IActionResult> AccessibleClients() => Ok(await Client<CoreApiHttpClient>().GetAccessibleClientsAsync());

#pragma warning disable CS0618 // the v1 Post and the legacy requests are obsolete, and still offered
        [HttpPost("core/v1/pay-by-card")]
        public async Task<IActionResult> PayV1(PayByCard pay) =>
            Relay(await Client<CoreApiHttpClient>().Post<PayByCard, JObject>(pay, "v1/transactions/pay-by-card"));

        /// <summary>
        /// This route is synchronous. It binds the ServiceAccount section as the login body and
        /// trims a trailing slash from the core domain. Relay here always answers 200, whatever the
        /// login returned.
        /// </summary>
        [HttpPost("legacy/login")]
        public IActionResult LegacyLogin() =>
            Relay(RestApiCommonRequests.Post<AuthorizationModel, JObject>(config.GetSection("ServiceAccount").Get<AuthorizationModel>(),
                config["ApiDomainsSettings:CoreApi"]!.TrimEnd('/'), "v3/account/auth"));

        /// <summary>
        /// The api segment picks the configuration key, for example "by" reads
        /// ApiDomainsSettings:ByCoreApi. The catch-all path keeps its slashes, and the incoming
        /// request's JWT is passed on.
        /// </summary>
        [HttpGet("legacy/{api:regex(^(restaurant|by|ru)$)}/{**path}")]
        public IActionResult LegacyGet(string api, string path) =>
            Relay(RestApiCommonRequests.Get<JObject>(config[$"ApiDomainsSettings:{(api == "restaurant" ? "RestaurantApi" : api == "by" ? "ByCoreApi" : "RuCoreApi")}"]!.TrimEnd('/'),
                path, RestApiCommonRequests.GetResponseJwtAuthentication(Request)));
#pragma warning restore CS0618

        /// <summary>
        /// A missing retry query value binds as false, so the plain Get is the default.
        /// </summary>
        [HttpGet("{api:regex(^(restaurant|by|ru)$)}/{**path}")]
        public async Task<IActionResult> Get(string api, string path, bool retry) =>
            Relay(retry ? await Api(api).GetWithRetry(path) : await Api(api).Get(path));

        /// <summary>
        /// The body is bound as a System.Text.Json element and reparsed from its raw text into a
        /// JObject. A JSON array or scalar body therefore fails in JObject.Parse.
        /// </summary>
        [HttpPost("{api:regex(^(restaurant|by|ru)$)}/{**path}")]
        public async Task<IActionResult> Post(string api, string path, bool retry, [FromBody] System.Text.Json.JsonElement body) =>
            Relay(retry ? await Api(api).PostWithRetry(JObject.Parse(body.GetRawText()), path) : await Api(api).Post(JObject.Parse(body.GetRawText()), path));

        /// <summary>
        /// Unlike GET and POST, PUT has no switch and always takes the retrying call.
        /// </summary>
        [HttpPut("{api:regex(^(restaurant|by|ru)$)}/{**path}")]
        public async Task<IActionResult> Put(string api, string path, [FromBody] System.Text.Json.JsonElement body) =>
            Relay(await Api(api).PutWithRetry(JObject.Parse(body.GetRawText()), path));

        /// <summary>
        /// A null menu becomes a 404 rather than a 200 with an empty body.
        /// </summary>
        [HttpGet("vending/{id}/menu")]
        public async Task<IActionResult> VendingMenu(Guid id) =>
            await Client<VendingApiHttpClient>().GetActiveMenu(id) is { } menu ? Ok(menu) : NotFound();

        [HttpGet("vending/{id}/dishes")]
        public async Task<IActionResult> VendingDish(Guid id, string barCode) =>
            await Client<VendingApiHttpClient>().GetActiveMenuDishes(id, barCode) is { } dish ? Ok(dish) : NotFound();

        [HttpPost("slack")]
        public async Task<IActionResult> Slack(SlackMessage message) =>
            Ok(await Client<SlackApiHttpClient>().SendWebhookMessage(message.Text, message.Channel, message.Username));
    }
}
