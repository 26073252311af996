/*
 * Stand-in for the Iiko cloud API (not the real service). It issues signed JWTs with an exp claim
 * to the API login and the V2 key set it is given (Iiko:ApiLogin, Iiko:ApiKey, Iiko:AppId,
 * Iiko:ClientSecret; Iiko:TokenLifetimeSeconds), answers 401 to a missing, expired or revoked
 * token, and keeps its menus, stop list, sections and orders in memory. /stub/* lets a run revoke
 * tokens, make the next calls of a path fail, and read how many tokens and calls it has seen.
 */
using System.Collections.Concurrent;

namespace telmeRex.Stubs
{
    public static class IikoCloudStub
    {
        private record Product(string Id, string Name, decimal Price);
        private record Category(string Id, string Name, string[] ProductIds);
        private record Menu(string Id, string Name, Category[] Categories);
        private class Order
        {
            public string Id = Guid.NewGuid().ToString();
            public string OrganizationId = "", TableId = "", Status = "New";
            public decimal Sum, PaidSum;
        }
        private record OrderItem(string ProductId, decimal Amount);
        private record CreateOrder(string OrganizationId, string TerminalGroupId, string TableId, OrderItem[] Items);
        private record ByTable(string[] OrganizationIds, string[] TableIds);
        private record InitByTable(string OrganizationId, string TerminalGroupId, string[] TableIds);
        private record Payment(string OrganizationId, string OrderId, string PaymentTypeId, decimal Sum);
        private record OrderRef(string OrganizationId, string OrderId);
        private record MenuById(string ExternalMenuId, string[] OrganizationIds);

        public static void Map(WebApplication app, IConfiguration config)
        {
            var tokens = new StubTokens("iiko-stand-in-" + Guid.NewGuid());
            var lifetime = TimeSpan.FromSeconds(config.GetValue("Iiko:TokenLifetimeSeconds", 3600));
            var apiLogin = config["Iiko:ApiLogin"] ?? "demo-login";
            string[] v2Keys = [config["Iiko:ApiKey"] ?? "demo-key", config["Iiko:AppId"] ?? "demo-app", config["Iiko:ClientSecret"] ?? "demo-secret"];

            var products = new[] { new Product("p-1", "Borscht", 350m), new Product("p-2", "Pelmeni", 420m), new Product("p-3", "Kompot", 90m) }
                .ToDictionary(p => p.Id);
            var balances = new ConcurrentDictionary<string, decimal>(new Dictionary<string, decimal> { ["p-3"] = 0m });
            var menus = new[] { new Menu("m-1", "Main", [new Category("c-1", "Soups", ["p-1"]), new Category("c-2", "Mains", ["p-2", "p-3"])]) }
                .ToDictionary(m => m.Id);
            var tables = new[] { ("t-1", 1, "Window"), ("t-2", 2, "Bar") };
            var orders = new ConcurrentDictionary<string, Order>();
            var commands = new ConcurrentDictionary<string, string>();
            var failures = new ConcurrentDictionary<string, (int Status, int Times)>();
            var calls = new ConcurrentDictionary<string, int>();

            app.Use(async (context, next) =>
            {
                var path = context.Request.Path.Value ?? "";
                if (!path.StartsWith("/api/")) { await next(); return; }
                calls.AddOrUpdate(path, 1, (_, n) => n + 1);
                if (failures.TryGetValue(path, out var failure) && failure.Times > 0)
                {
                    failures[path] = (failure.Status, failure.Times - 1);
                    context.Response.StatusCode = failure.Status;
                    return;
                }
                if (!path.EndsWith("/access_token") && await tokens.SubjectOf(context.Request) is null)
                {
                    context.Response.StatusCode = 401;
                    await context.Response.WriteAsJsonAsync(new { errorDescription = "Missing, expired or revoked token" });
                    return;
                }
                await next();
            });

            // Every command is recorded as Success the moment it is made, so commands/status never
            // reports InProgress or Error here, unlike the iiko cloud API, where order and table
            // commands run in the background and are polled until they finish.
            string Command() { var id = Guid.NewGuid().ToString(); commands[id] = "Success"; return id; }
            IResult Error(string text) => Results.BadRequest(new { correlationId = Guid.NewGuid(), errorDescription = text });

            app.MapPost("/api/1/access_token", (Dictionary<string, string> body) =>
                body.GetValueOrDefault("apiLogin") == apiLogin
                    ? Results.Json(new { correlationId = Guid.NewGuid(), token = tokens.Issue(apiLogin, lifetime) })
                    : Results.Unauthorized());
            app.MapPost("/api/2/access_token", (Dictionary<string, string> body) =>
                new[] { body.GetValueOrDefault("apiKey"), body.GetValueOrDefault("appId"), body.GetValueOrDefault("clientSecret") }.SequenceEqual(v2Keys)
                    ? Results.Json(new { correlationId = Guid.NewGuid(), token = tokens.Issue(v2Keys[1], lifetime) })
                    : Results.Unauthorized());

            // The body is ignored, including the organization id that the iiko API requires, and
            // the answer holds only products and a revision. That revision is the number of orders
            // stored here rather than a nomenclature revision, so creating any order changes it.
            app.MapPost("/api/1/nomenclature", () => Results.Json(new
            {
                revision = orders.Count,
                products = products.Values.Select(p => new { id = p.Id, name = p.Name, price = p.Price })
            }));
            // The body is ignored, so every organization and terminal group sees the same
            // balances. p-3 starts at zero, and nothing here ever changes a balance: creating an
            // order only checks balances and deducts nothing.
            app.MapPost("/api/1/stop_lists", () => Results.Json(new
            {
                items = balances.Select(b => new { productId = b.Key, balance = b.Value })
            }));
            app.MapPost("/api/1/order/create", (CreateOrder body) =>
            {
                if (body.Items.FirstOrDefault(i => !products.ContainsKey(i.ProductId)) is { } unknown) return Error($"Unknown product {unknown.ProductId}");
                if (body.Items.FirstOrDefault(i => balances.TryGetValue(i.ProductId, out var left) && left < i.Amount) is { } stopped) return Error($"Product {stopped.ProductId} is on the stop list");
                var order = new Order { OrganizationId = body.OrganizationId, TableId = body.TableId, Sum = body.Items.Sum(i => products[i.ProductId].Price * i.Amount) };
                orders[order.Id] = order;
                return Results.Json(new { correlationId = Command(), orderInfo = new { id = order.Id, creationStatus = "Success" } });
            });
            app.MapPost("/api/1/order/by_table", (ByTable body) => Results.Json(new
            {
                orders = orders.Values
                    .Where(o => body.OrganizationIds.Contains(o.OrganizationId) && body.TableIds.Contains(o.TableId))
                    .Select(o => new { id = o.Id, tableId = o.TableId, status = o.Status, sum = o.Sum, paidSum = o.PaidSum })
            }));
            app.MapPost("/api/1/order/init_by_table", (InitByTable body) =>
            {
                foreach (var tableId in body.TableIds)
                {
                    var order = new Order { OrganizationId = body.OrganizationId, TableId = tableId };
                    orders[order.Id] = order;
                }
                return Results.Json(new { correlationId = Command() });
            });
            app.MapPost("/api/1/order/add_payments", (Payment body) =>
            {
                if (!orders.TryGetValue(body.OrderId, out var order) || order.Status == "Closed") return Error($"No open order {body.OrderId}");
                order.PaidSum += body.Sum;
                return Results.Json(new { correlationId = Command() });
            });
            app.MapPost("/api/1/order/close", (OrderRef body) =>
            {
                if (!orders.TryGetValue(body.OrderId, out var order) || order.Status == "Closed") return Error($"No open order {body.OrderId}");
                if (order.PaidSum < order.Sum) return Error($"Order {body.OrderId} is not paid: {order.PaidSum} of {order.Sum}");
                order.Status = "Closed";
                return Results.Json(new { correlationId = Command() });
            });
            // Each terminal group id sent gets one made-up section, s- plus the id, named Hall and
            // holding the same two tables, where the iiko API returns the sections set up for that
            // group. A body without terminalGroupIds gives an empty list.
            app.MapPost("/api/1/reserve/available_restaurant_sections", (Dictionary<string, string[]> body) => Results.Json(new
            {
                restaurantSections = body.GetValueOrDefault("terminalGroupIds", []).Select(group => new
                {
                    id = "s-" + group,
                    terminalGroupId = group,
                    name = "Hall",
                    tables = tables.Select(t => new { id = t.Item1, number = t.Item2, name = t.Item3 })
                })
            }));
            app.MapPost("/api/1/commands/status", (Dictionary<string, string> body) =>
                commands.TryGetValue(body.GetValueOrDefault("correlationId") ?? "", out var state)
                    ? Results.Json(new { state })
                    : Error("Unknown correlation id"));

            app.MapPost("/api/2/menu", () => Results.Json(new
            {
                externalMenus = menus.Values.Select(m => new { id = m.Id, name = m.Name })
            }));
            app.MapPost("/api/2/menu/by_id", (MenuById body) => menus.TryGetValue(body.ExternalMenuId, out var menu)
                ? Results.Json(new
                {
                    id = menu.Id,
                    name = menu.Name,
                    itemCategories = menu.Categories.Select(c => new
                    {
                        id = c.Id,
                        name = c.Name,
                        items = c.ProductIds.Select(p => new { itemId = p, name = products[p].Name, price = products[p].Price })
                    })
                })
                : Error($"Unknown menu {body.ExternalMenuId}"));
            // The v3 menu leaves out what this stand-in does not hold: those booleans and sort
            // orders are sent as null.
            app.MapPost("/api/3/menu/by_id", (MenuById body) => menus.TryGetValue(body.ExternalMenuId, out var menu)
                ? Results.Json(new
                {
                    id = menu.Id,
                    name = menu.Name,
                    products = menu.Categories.SelectMany(c => c.ProductIds).Select(p => new { id = p, name = products[p].Name, type = "Dish", isDeleted = (bool?)null }),
                    itemsGroups = menu.Categories.Select(c => new
                    {
                        id = c.Id,
                        name = c.Name,
                        isHidden = (bool?)null,
                        items = c.ProductIds.Select(p => new
                        {
                            productId = p,
                            name = products[p].Name,
                            isHidden = balances.TryGetValue(p, out var left) ? left <= 0 : (bool?)null,
                            sortOrder = (decimal?)null,
                            sizePrices = new[] { new { sizeId = (string?)null, price = (decimal?)products[p].Price, isIncludedInMenu = (bool?)null } }
                        })
                    })
                })
                : Error($"Unknown menu {body.ExternalMenuId}"));

            app.MapPost("/stub/revoke", () => { tokens.RevokeAll(); return Results.NoContent(); });
            app.MapPost("/stub/fail", (string path, int status, int times) => { failures[path] = (status, times); return Results.NoContent(); });
            app.MapGet("/stub/stats", () => Results.Json(new { tokensIssued = tokens.Issued, calls }));
        }
    }
}
