// Example routes over the Iiko client: each one opens a session with the configured credentials
// and calls one API of it against Iiko:BaseUrl.
using Microsoft.AspNetCore.Mvc;
using telmeRex.API.Shared.Interfaces;
using telmeRex.API.Shared.Models.Iiko;
using telmeRex.API.Shared.Models.Iiko.Request;
using telmeRex.API.Shared.Models.Iiko.Request.Order;
using telmeRex.API.Shared.Models.Iiko.V2.Request;
using telmeRex.API.Shared.Models.Iiko.V3.Request;

namespace telmeRex.Example.Controllers
{
    /// <summary>
    /// Each action resolves its endpoint from Iiko:BaseUrl through IikoUrl and opens a fresh
    /// session by reading V1Session or V2Session. It wraps whatever the client returns in a 200, so
    /// exceptions from the client pass straight out of the action.
    /// </summary>
    [ApiController]
    [Route("iiko")]
    public class IikoController : ControllerBase
    {
        private readonly IIikoClient client;
        private readonly IConfiguration config;

        public IikoController(IIikoClient client, IConfiguration config)
        {
            this.client = client;
            this.config = config;
        }

        private string IikoUrl(string path) => new Uri(new Uri(config["Iiko:BaseUrl"]!), path).ToString();

        /// <summary>
        /// This is an expression-bodied property, so every read calls client.For again with the
        /// ApiLogin credentials and the v1 token address; no session is kept in the controller.
        /// </summary>
        private telmeRex.API.Shared.Interfaces.Iiko.IIikoSession V1Session =>
            client.For(new IikoV1Credentials(IikoUrl("api/1/access_token"), config["Iiko:ApiLogin"]!));

        /// <summary>
        /// The v2 session needs three settings: ApiKey, AppId and ClientSecret. It serves both the
        /// V2 and the V3 calls below.
        /// </summary>
        private telmeRex.API.Shared.Interfaces.Iiko.IIikoSession V2Session =>
            client.For(new IikoV2Credentials(IikoUrl("api/2/access_token"), config["Iiko:ApiKey"]!, config["Iiko:AppId"]!, config["Iiko:ClientSecret"]!));

        [HttpPost("v1/menu")]
        public async Task<IActionResult> Menu(MenuV1IikoRequest request) => Ok(await V1Session.V1.GetMenuAsync(IikoUrl("api/1/nomenclature"), request));

        [HttpPost("v1/stop-list")]
        public async Task<IActionResult> StopList(StopListIikoRequest request) => Ok(await V1Session.V1.GetStopListAsync(IikoUrl("api/1/stop_lists"), request));

        [HttpPost("v1/orders")]
        public async Task<IActionResult> SendOrder(CreateOrderIikoRequest request) => Ok(await V1Session.V1.SendOrderAsync(IikoUrl("api/1/order/create"), request));

        [HttpPost("v1/orders/by-table")]
        public async Task<IActionResult> OrdersByTable(OrderByTableRequest request) => Ok(await V1Session.V1.GetOrdersByTableAsync(IikoUrl("api/1/order/by_table"), request));

        [HttpPost("v1/orders/init")]
        public async Task<IActionResult> InitOrders(OrderInitTableRequest request) => Ok(await V1Session.V1.InitOrdersByTableAsync(IikoUrl("api/1/order/init_by_table"), request));

        [HttpPost("v1/orders/payments")]
        public async Task<IActionResult> AddPayment(AddPaymentRequest request) => Ok(await V1Session.V1.AddPayInOrderAsync(IikoUrl("api/1/order/add_payments"), request));

        [HttpPost("v1/orders/close")]
        public async Task<IActionResult> CloseOrder(CloseOrderRequest request) => Ok(await V1Session.V1.ClosePayedOrderAsync(IikoUrl("api/1/order/close"), request));

        [HttpPost("v1/sections")]
        public async Task<IActionResult> Sections(SectionIikoRequest request) => Ok(await V1Session.V1.GetSectionsAsync(IikoUrl("api/1/reserve/available_restaurant_sections"), request));

        [HttpPost("v1/command-status")]
        public async Task<IActionResult> CommandStatus(CommandStatusRequest request) => Ok(await V1Session.V1.CheckStatusOperationAsync(IikoUrl("api/1/commands/status"), request));

        /// <summary>
        /// This is the one Iiko route with no request body; the session alone identifies the
        /// account.
        /// </summary>
        [HttpGet("v2/menus")]
        public async Task<IActionResult> Menus() => Ok(await V2Session.V2.GetMenusAsync(IikoUrl("api/2/menu")));

        // The V2 menu call is obsolete but still served; its warning would land in `sign-token`'s output.
#pragma warning disable CS0618
        [HttpPost("v2/menu")]
        public async Task<IActionResult> MenuV2(MenuV2IikoRequest request) => Ok(await V2Session.V2.GetMenuByIdAsync(IikoUrl("api/2/menu/by_id"), request));
#pragma warning restore CS0618

        /// <summary>
        /// The v3 menu goes through the v2 session, so it uses the same credentials and token
        /// address as the v2 routes.
        /// </summary>
        [HttpPost("v3/menu")]
        public async Task<IActionResult> MenuV3(MenuV3IikoRequest request) => Ok(await V2Session.V3.GetMenuByIdAsync(IikoUrl("api/3/menu/by_id"), request));
    }
}
