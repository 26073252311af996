using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using telmeRex.API.Shared.Extensions;
using telmeRex.API.Shared.Models;
using telmeRex.API.Shared.RestApi;

namespace telmeRex.API.Shared.Tests
{
    // The message bus over the RabbitMQ broker of RabbitMQ:Host, and the example's metrics.
    public class BusTests : IClassFixture<ExampleHost>
    {
        private readonly HttpClient http;

        public BusTests(ExampleHost host) => http = host.Http;

        /// <summary>
        /// Polls the inbox up to 100 times at 200 ms, about 20 seconds, and returns the sorted
        /// names of the queues that got the text once at least atLeast have. If that never happens
        /// it returns an empty array, so the caller's equality check fails.
        /// </summary>
        private async Task<string[]> QueuesThatGot(string text, int atLeast)
        {
            for (var wait = 0; wait < 100; wait++)
            {
                var inbox = await (await http.GetAsync("messages/inbox")).Json();
                var queues = inbox.EnumerateArray().Where(m => m.GetProperty("text").GetString() == text)
                    .Select(m => m.GetProperty("queue").GetString()!).Order().ToArray();
                if (queues.Length >= atLeast) return queues;
                await Task.Delay(200);
            }
            return [];
        }

        [Fact]
        public async Task Publish_reaches_every_consumer_of_the_message()
        {
            // A fresh GUID text keeps messages from other tests and earlier runs out of the match.
            var text = Guid.NewGuid().ToString();
            await (await http.PostAsJsonAsync("messages/publish", new { text })).Json();
            Assert.Equal(["ExampleMessage", "telmerex-default"], await QueuesThatGot(text, 2));
        }

        [Fact]
        public async Task Send_lands_on_telmerex_default_only()
        {
            var text = Guid.NewGuid().ToString();
            await (await http.PostAsJsonAsync("messages/send", new { text })).Json();
            Assert.Equal(["telmerex-default"], await QueuesThatGot(text, 1));
            // The check after a further second would also return a late copy on another queue,
            // which would break the equality.
            await Task.Delay(1000);
            Assert.Equal(["telmerex-default"], await QueuesThatGot(text, 1));
        }

        [Fact]
        public async Task Request_comes_back_with_the_consumers_answer()
        {
            var answer = await (await http.PostAsJsonAsync("messages/request", new { text = "table 7?" })).Json();
            // The consumer's answer is the request text in upper case.
            Assert.Equal("TABLE 7?", answer.GetProperty("text").GetString());
        }

        [Fact]
        public async Task Metrics_count_the_requests_of_the_example_routes()
        {
            // Makes sure an Inbox request exists before metrics are read; the pattern then needs a
            // counter labelled Inbox whose value starts with 1 to 9.
            await http.GetAsync("messages/inbox");
            var metrics = await (await http.GetAsync("metrics")).Content.ReadAsStringAsync();
            Assert.Matches("http_requests_received_total\\{[^}]*action=\"Inbox\"[^}]*\\} [1-9]", metrics);
        }
    }

    public class ServiceHttpClientTests
    {
        // AddServiceHttpClient checks HttpClients:{name} only when the client is resolved.
        [Theory]
        [InlineData("Other:BaseAddress", "http://localhost/", "Configuration section 'HttpClients:Slack' not found")]
        [InlineData("HttpClients:Slack:BaseAddress", "slack/", "Invalid BaseAddress format for 'Slack': slack/")]
        [InlineData("HttpClients:Slack:BaseAddress", "http://localhost/slack/", "Timeout must be positive for 'Slack'. Current: 00:00:00")]
        public void A_bad_section_throws_when_the_client_is_resolved(string key, string value, string message)
        {
            // Building the provider succeeds in every case, and the assertion resolves the client
            // to reach the check. The cases are no Slack section at all, a relative base address,
            // and a section without a timeout, which reads as zero.
            var services = new ServiceCollection()
                .AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection([new(key, value)]).Build())
                .AddSingleton<ISlackApiSettings>(new ApiDomainsSettings())
                .AddServiceHttpClient<SlackApiHttpClient, SlackApiHttpClient>("Slack")
                .BuildServiceProvider();
            Assert.Equal(message, Assert.Throws<InvalidOperationException>(() => services.GetRequiredService<SlackApiHttpClient>()).Message);
        }
    }

    // The example's settings from the Vault stand-in, logged in with AppRole.
    public class VaultTests
    {
        private const string Secret = "Vault:Secrets:services/example-team/telmerex-example/staging/config:config=" +
            "{\"Iiko\":{\"ApiLogin\":\"vault-login\"},\"RabbitMQ\":{\"Port\":5672}}";

        private static EnvironmentVariables Staging(StandIn vault, string secretId) => new(
            ("ASPNETCORE_ENVIRONMENT", "Staging"), ("VAULT_ADDRESS", vault.Url.TrimEnd('/')),
            ("VAULT_ROLE_ID", "example-role"), ("VAULT_SECRET_ID", secretId));

        [Fact]
        public async Task Settings_are_read_from_the_project_secret_at_start()
        {
            await using var vault = new StandIn("vault", "Vault:RoleId=example-role", "Vault:SecretId=s-1", Secret);
            using var staging = Staging(vault, "s-1");
            await using var example = Example.With();
            // Reading Services builds and starts the host, so the secret is fetched here while
            // Staging is set.
            var config = example.Services.GetRequiredService<IConfiguration>();
            Assert.Equal("vault-login", config["Iiko:ApiLogin"]);
            Assert.Equal("5672", config["RabbitMQ:Port"]);
        }

        [Fact]
        public async Task Local_skips_Vault_a_missing_team_and_a_refused_login_stop_the_start()
        {
            await using var vault = new StandIn("vault", "Vault:RoleId=example-role", "Vault:SecretId=s-1", Secret);
            using (var staging = Staging(vault, "wrong"))
            {
                await using var refused = Example.With();
                // The wrong secret id makes the stub refuse the login, and the start fails with
                // the stub's error text in its message.
                var error = Assert.ThrowsAny<Exception>(() => refused.Services);
                Assert.Contains("Failed to load Vault secrets [example-team/telmerex-example/staging/config]", error.Message);
                Assert.Contains("invalid role or secret ID", error.Message);

                // An empty Vault:Team setting stops the start with its own message.
                await using var noTeam = Example.With(("Vault:Team", ""));
                Assert.Equal("Vault team must be set.", Assert.ThrowsAny<Exception>(() => noTeam.Services).Message);
            }
            // Only the Vault variables are set here, so ASPNETCORE_ENVIRONMENT is back to Local
            // and the login comes from the example's own settings, not from the secret.
            using (new EnvironmentVariables(("VAULT_ADDRESS", vault.Url.TrimEnd('/')), ("VAULT_ROLE_ID", "example-role"), ("VAULT_SECRET_ID", "s-1")))
            {
                await using var local = Example.With();
                Assert.Equal("demo-login", local.Services.GetRequiredService<IConfiguration>()["Iiko:ApiLogin"]);
            }
        }
    }
}
