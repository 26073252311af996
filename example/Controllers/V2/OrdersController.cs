// The example's own API on ExtendedControllerBase: answers in the library's envelope through its
// helpers, validates action parameters, and checks callers with the user and device filters.
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApiExplorer;
using telmeRex.API.Shared.Auth;
using telmeRex.API.Shared.Extensions;
using telmeRex.Utils;

namespace telmeRex.Example.Controllers.V2
{
    /// <summary>
    /// All orders are kept in static memory. Every request and controller instance shares them, and
    /// they are lost when the process stops.
    /// </summary>
    [Route("v2/orders")]
    [ApiExplorerSettings(IgnoreApi = false)]
    public class OrdersController : ExtendedControllerBase
    {
        /// <summary>
        /// Guests must lie in 1..20 inclusive, so 0 or 21 fails validation. Table is required, and
        /// the default RequiredAttribute also rejects an empty string.
        /// </summary>
        public record OrderForm([Required] string Table, [Range(1, 20)] int Guests, string? Waiter);
        public record Order(int Id, string Table, int Guests, string? Waiter, bool Closed);

        private static readonly ConcurrentDictionary<int, Order> Orders = new();
        /// <summary>
        /// This counter is advanced only through Interlocked.Increment, so the first order gets id
        /// 1. Ids are never reused after a delete.
        /// </summary>
        private static int lastId;

        [HttpGet("{id:int}")]
        public IActionResult Get(int id) =>
            Orders.TryGetValue(id, out var order) ? Ok(order, "Order found", "1") : NotFound($"No order {id}", "2");

        [HttpPost]
        [ValidateActionParameters]
        public IActionResult Create([FromBody, Required] OrderForm form)
        {
            // Only the keys of entries that carry errors are returned, so a valid field never
            // appears in the list.
            if (!ModelState.IsValid)
                return BadRequest(ModelState.Where(e => e.Value!.Errors.Any()).Select(e => e.Key), "Invalid order", "3");
            var order = new Order(Interlocked.Increment(ref lastId), form.Table, form.Guests, form.Waiter, false);
            Orders[order.Id] = order;
            return Ok(order, "Order created", "0");
        }

        [HttpGet("search")]
        [ValidateActionParameters]
        public IActionResult Search([Required] string? table)
        {
            // A missing or empty table query fails the Required check on the nullable parameter.
            // Matching below is exact and case-sensitive.
            if (!ModelState.IsValid)
                return BadRequest("The table is required", "3");
            return Ok(Orders.Values.Where(o => o.Table == table).ToList());
        }

        [HttpDelete("{id:int}")]
        public IActionResult Delete(int id)
        {
            if (!Orders.TryGetValue(id, out var order))
                return NotFound(id, "Nothing to remove", "2");
            // A closed order cannot be deleted; it gets a Forbidden answer with code "5" and stays
            // in the store.
            if (order.Closed)
                return Forbidden("A closed order stays", "5");
            Orders.TryRemove(id, out _);
            return NoContent("Order removed", "4");
        }

        [Authorize]
        [TypeFilter(typeof(UserAuthFilter))]
        [HttpPost("{id:int}/close")]
        public IActionResult Close(int id)
        {
            // Unlike Get, this uses the indexer, so an unknown id throws KeyNotFoundException
            // instead of returning a NotFound.
            var order = Orders[id];
            // The waiter is compared ordinally with the token's name, so an order with no waiter
            // can never be closed by anyone.
            if (order.Waiter != User.Identity!.Name)
                throw new AccessDeniedException($"Order {id} is served by {order.Waiter}");
            if (order.Closed)
                throw new InvalidOperationException($"Order {id} is already closed");
            // The `with` expression makes a closed copy, and that copy replaces the stored entry.
            Orders[id] = order with { Closed = true };
            return Ok(Orders[id], "Order closed");
        }

        [Authorize]
        [TypeFilter(typeof(UserDeviceAuthFilter))]
        [HttpGet("{id:int}/receipt")]
        public IActionResult Receipt(int id) =>
            Orders.TryGetValue(id, out var order) ? Ok($"Table {order.Table}: {order.Guests} guests", "Receipt printed") : NotFound($"No order {id}");

        [Authorize]
        [HttpGet("me")]
        public IActionResult Me([FromServices] IUserAccessor user) =>
            Ok(new { userId = user.GetUserId(), userGuid = user.GetUserGuid(), organisationId = user.GetOrganisationId(), requestId = user.GetRequestId() });

        /// <summary>
        /// A group without a name is listed under the empty key. Distinct collapses paths that
        /// several verbs share, such as GET and DELETE on "v2/orders/{id}".
        /// </summary>
        [HttpGet("api-groups")]
        public IActionResult ApiGroups([FromServices] IApiDescriptionGroupCollectionProvider explorer) =>
            Ok(explorer.ApiDescriptionGroups.Items.ToDictionary(g => g.GroupName ?? "", g => g.Items.Select(d => d.RelativePath).Distinct()));
    }
}
