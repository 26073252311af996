/*
 * Stand-in for the telmeRex services and the Slack webhook (not the real ones). Each service sits
 * under its own path prefix: core-api, restaurant-api, by-api, ru-api and vending-api; the Slack
 * webhook under slack. v3/account/auth logs the account of Services:Username / Services:Password
 * in and v3/account/refresh renews a token pair; every other service route answers 401 to a
 * missing, expired or revoked token. The core API checks and charges balances that it holds, the
 * restaurant, by and ru APIs keep collections of records, the vending API serves its machines'
 * menus and the Slack route keeps the messages sent to Slack:WebhookToken. /stub/* revokes tokens
 * and reports what the stand-in has seen.
 */
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

namespace telmeRex.Stubs
{
    public static class TelmeRexServicesStub
    {
        private record Login(string? Username, string? Password);
        private record TokenPair(string? AccessToken, string? RefreshToken);
        private record PayByCard(string Uid, int Amount, Guid ExternalId);
        private record Dish(Guid Id, int LegacyId, string Name, string Description, string BarCode, decimal Price, string Weight);
        private record Vending(Guid Id, int LegacyId, Guid DeviceId, string Name, string Address, Dish[] Items);
        private record SlackMessage(string? Channel, string? Username, string? Text);

        public static void Map(WebApplication app, IConfiguration config)
        {
            var tokens = new StubTokens("services-stand-in-" + Guid.NewGuid());
            var lifetime = TimeSpan.FromSeconds(config.GetValue("Services:TokenLifetimeSeconds", 3600));
            var account = new Login(config["Services:Username"] ?? "example-service", config["Services:Password"] ?? "example-secret");
            var slackToken = config["Slack:WebhookToken"] ?? "T0001/B0001/example";
            var refreshTokens = new ConcurrentDictionary<string, string>();
            var calls = new ConcurrentDictionary<string, int>();
            var counts = new ConcurrentDictionary<string, int>();
            var slackMessages = new ConcurrentQueue<SlackMessage>();

            // Core: purses per user, compensations per restaurant, cards and their owners.
            var purses = new ConcurrentDictionary<string, decimal>(new Dictionary<string, decimal>
            {
                [account.Username!] = 300m,
                ["7d0f4a52-2a55-4d8e-9a0b-4c1f0e6b1d11"] = 40m
            });
            var compensations = new Dictionary<Guid, decimal> { [Guid.Parse("3fa85f64-5717-4562-b3fc-2c963f66afa6")] = 150m };
            var cards = new ConcurrentDictionary<string, (string Owner, decimal Balance)>(new Dictionary<string, (string, decimal)>
            {
                ["card-1"] = (account.Username!, 1000m)
            });
            var payments = new ConcurrentDictionary<Guid, object>();
            var clients = new Dictionary<string, object[]>
            {
                [account.Username!] =
                [
                    new { id = 1, organizationName = "Factory Canteen LLC", shortName = "Canteen", clientGroupId = 10, isDeliveryAllow = true, allowJoinDelivery = false, deliveryOrderCreator = 1 },
                    new { id = 2, organizationName = "Office Park JSC", shortName = "Office", clientGroupId = 20, isDeliveryAllow = false, allowJoinDelivery = false, deliveryOrderCreator = 0 }
                ]
            };

            // Restaurant, by and ru: collections of records per service.
            var collections = new ConcurrentDictionary<string, ConcurrentDictionary<string, JsonObject>>();
            var restaurants = collections.GetOrAdd("restaurant-api/restaurants", _ => new());
            restaurants["r-1"] = new JsonObject { ["id"] = "r-1", ["name"] = "Canteen No. 1" };
            restaurants["r-2"] = new JsonObject { ["id"] = "r-2", ["name"] = "Coffee Point" };

            var vendings = new[]
            {
                new Vending(Guid.Parse("0b6c1f7e-93a4-4a8e-8f55-1d2f3a4b5c6d"), 17, Guid.NewGuid(), "Lobby machine", "1 Factory Street",
                [
                    new Dish(Guid.NewGuid(), 101, "Chicken sandwich", "With lettuce", "4600000000017", 190m, "180 g"),
                    new Dish(Guid.NewGuid(), 102, "Apple juice", "0.33 l", "4600000000024", 80m, "330 ml")
                ])
            }.ToDictionary(v => v.Id);

            IResult Envelope(int status, object? details, string message) =>
                Results.Json(new { code = $"{status}.0", message, details }, statusCode: status);
            void Count(string what) => counts.AddOrUpdate(what, 1, (_, n) => n + 1);
            IResult Pair(string subject)
            {
                var refresh = Guid.NewGuid().ToString("N");
                refreshTokens[refresh] = subject;
                return Envelope(200, new { access_token = tokens.Issue(subject, lifetime), refresh_token = refresh }, "OK");
            }

            app.Use(async (context, next) =>
            {
                var path = context.Request.Path.Value ?? "";
                if (path.StartsWith("/stub/")) { await next(); return; }
                calls.AddOrUpdate(path, 1, (_, n) => n + 1);
                if (!path.StartsWith("/slack/") && !path.EndsWith("/v3/account/auth") && !path.EndsWith("/v3/account/refresh")
                    && await tokens.SubjectOf(context.Request) is null)
                {
                    await Envelope(401, null, "Missing, expired or revoked token").ExecuteAsync(context);
                    return;
                }
                await next();
            });

            app.MapPost("/{service}/v3/account/auth", (Login login) =>
            {
                Count("logins");
                return login == account ? Pair(account.Username!) : Envelope(401, null, "Wrong user name or password");
            });
            app.MapPost("/{service}/v3/account/refresh", (TokenPair pair) =>
            {
                Count("refreshes");
                return pair.RefreshToken is not null && refreshTokens.TryRemove(pair.RefreshToken, out var subject)
                    ? Pair(subject)
                    : Envelope(401, null, "Unknown refresh token");
            });

            app.MapGet("/core-api/v3/payments/check-customer-payment-opportunity",
                async (HttpRequest request, decimal sum, Guid restaurantId, string productId, string? userId) =>
                {
                    var user = userId ?? (await tokens.SubjectOf(request))!;
                    var compensation = Math.Min(sum, compensations.GetValueOrDefault(restaurantId));
                    var purse = Math.Min(sum - compensation, purses.GetValueOrDefault(user));
                    var enough = compensation + purse == sum;
                    return Envelope(200, new
                    {
                        sum,
                        compensationSum = compensation,
                        purseSum = purse,
                        nowUtc = DateTime.UtcNow,
                        hasBindingCard = cards.Values.Any(c => c.Owner == user),
                        isAllowToBindCard = true,
                        hasBankDebt = false,
                        message = enough ? $"{productId}: payment possible" : $"{productId}: not enough funds"
                    }, "OK");
                });

            object? Charge(PayByCard pay, out string error)
            {
                error = "";
                if (payments.TryGetValue(pay.ExternalId, out var done)) return done;
                if (!cards.TryGetValue(pay.Uid, out var card)) { error = "Unknown card"; return null; }
                if (card.Balance < pay.Amount) { error = "Not enough funds on the card"; return null; }
                cards[pay.Uid] = (card.Owner, card.Balance - pay.Amount);
                return payments[pay.ExternalId] = new { transactionId = Guid.NewGuid(), pay.Uid, pay.Amount, balance = card.Balance - pay.Amount };
            }
            app.MapPost("/core-api/v3/transactions/pay-by-card", (PayByCard pay) =>
                Charge(pay, out var error) is { } done ? Envelope(200, done, "OK") : Envelope(400, null, error));
            app.MapPost("/core-api/v1/transactions/pay-by-card", (PayByCard pay) =>
                Charge(pay, out var error) is { } done ? Results.Json(done) : Results.BadRequest(error));
            app.MapGet("/core-api/v3/user/accessible-clients", async (HttpRequest request) =>
                Envelope(200, clients.GetValueOrDefault((await tokens.SubjectOf(request))!, []), "OK"));

            const string Services = "{service:regex(^(restaurant|by|ru)-api$)}";
            app.MapGet($"/{Services}/v3/{{collection}}", (string service, string collection) =>
                Envelope(200, collections.GetOrAdd($"{service}/{collection}", _ => new()).Values.OrderBy(r => (string?)r["id"]), "OK"));
            app.MapGet($"/{Services}/v3/{{collection}}/{{id}}", (string service, string collection, string id) =>
                collections.GetOrAdd($"{service}/{collection}", _ => new()).TryGetValue(id, out var record)
                    ? Envelope(200, record, "OK") : Envelope(404, null, "Not found"));
            app.MapPost($"/{Services}/v3/{{collection}}", (string service, string collection, JsonObject record) =>
            {
                var id = (string?)record["id"] ?? Guid.NewGuid().ToString();
                record["id"] = id;
                collections.GetOrAdd($"{service}/{collection}", _ => new())[id] = record;
                return Envelope(201, record, "Created");
            });
            app.MapPut($"/{Services}/v3/{{collection}}/{{id}}", (string service, string collection, string id, JsonObject record) =>
            {
                var records = collections.GetOrAdd($"{service}/{collection}", _ => new());
                if (!records.ContainsKey(id)) return Envelope(404, null, "Not found");
                record["id"] = id;
                return Envelope(200, records[id] = record, "OK");
            });

            app.MapGet("/vending-api/vending/{id:guid}/menu", (Guid id) =>
                vendings.TryGetValue(id, out var vending)
                    ? Envelope(200, new { vending.Name, vending.Address, vending.Id, vending.LegacyId, vending.DeviceId, date = DateTime.UtcNow.Date, vending.Items, serverTime = DateTime.UtcNow }, "OK")
                    : Envelope(404, null, "No such vending machine"));
            app.MapGet("/vending-api/vending/{id:guid}/menu/dishes", (Guid id, string barCode) =>
                vendings.GetValueOrDefault(id)?.Items.FirstOrDefault(d => d.BarCode == barCode) is { } dish
                    ? Envelope(200, dish, "OK")
                    : Envelope(404, null, "No such dish"));

            app.MapPost("/slack/services/{**token}", (string token, SlackMessage message) =>
            {
                // A wrong token is answered 404 with the JSON string "no_service", quotes
                // included, because Results.NotFound serializes its value as JSON, whereas Slack
                // answers a bad webhook token with plain text.
                if (token != slackToken) return Results.NotFound("no_service");
                // Every message with the right token is queued and answered ok, even one without
                // text, while Slack refuses a webhook post that has no text with the error
                // no_text.
                slackMessages.Enqueue(message);
                return Results.Text("ok");
            });

            app.MapPost("/stub/revoke", () => { tokens.RevokeAll(); return Results.NoContent(); });
            app.MapGet("/stub/stats", () => Results.Json(new
            {
                tokensIssued = tokens.Issued,
                logins = counts.GetValueOrDefault("logins"),
                refreshes = counts.GetValueOrDefault("refreshes"),
                calls,
                slackMessages
            }));
        }
    }
}
