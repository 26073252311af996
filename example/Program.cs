// The example service: wires the shared library as a telmeRex web service does.
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.IdentityModel.Tokens;
using telmeRex.API.Shared.Auth;
using telmeRex.API.Shared.Extensions;
using telmeRex.API.Shared.Models;
using telmeRex.API.Shared.RestApi;
using telmeRex.API.Shared.Swagger;
using telmeRex.API.Shared.Vault;
using telmeRex.Example;

var builder = WebApplication.CreateBuilder(args.Where(a => a != "sign-token").ToArray());
// Vault:Team is required; unless ASPNETCORE_ENVIRONMENT is Local, the settings of this project and
// environment are then read from Vault at VAULT_ADDRESS.
builder.Configuration.AddVaultConfiguration(typeof(Program).Assembly);
var authSettings = builder.Services.AddAuthOptions(builder.Configuration);

// `dotnet run --project example -- sign-token <name> <role> <minutes> [claim=value ...]` prints
// a token signed with the configured key, for calling the example's own routes.
if (args.FirstOrDefault() == "sign-token")
{
    Console.WriteLine(TokenSigner.Sign(authSettings, args[1], args[2], double.Parse(args[3]),
        args.Skip(4).Select(c => c.Split('=', 2)).Select(p => (p[0], p[1])).ToArray()));
    return;
}

builder.Services.AddIikoClient(builder.Configuration);

// The other telmeRex services and Slack: settings, token holders and the typed clients, which
// pass the caller's Authorization header on.
builder.Services.ConfigureHttpClientFactory(builder.Configuration);
builder.Services.AddScoped<IApiAuthorizationData>(_ => builder.Configuration.GetSection("ServiceAccount").Get<ApiAuthorizationData>() ?? new ApiAuthorizationData());
builder.Services.AddHttpClient<CoreApiHttpClient>().AddHeaderPropagation();
builder.Services.AddHttpClient<RestaurantApiHttpClient>().AddHeaderPropagation();
builder.Services.AddHttpClient<ByApiHttpClient>().AddHeaderPropagation();
builder.Services.AddHttpClient<RuApiHttpClient>().AddHeaderPropagation();
builder.Services.AddHttpClient<VendingApiHttpClient>().AddHeaderPropagation();
// Slack's address and timeout come from HttpClients:Slack.
builder.Services.AddServiceHttpClient<SlackApiHttpClient, SlackApiHttpClient>("Slack");

// The message bus on RabbitMQ, with the example's consumers; DefaultQueueConsumer listens on the
// queue that IMessageBus.Send writes to.
builder.Services.AddRabbitMq(builder.Configuration, x =>
{
    x.AddConsumer<ExampleMessageConsumer>();
    x.AddConsumer<DefaultQueueConsumer>().Endpoint(e => e.Name = "telmerex-default");
});

// JWT bearer validated with the configured keys, with the library's token-lifetime rule and
// challenge; the users and devices that the auth filters check are handed in here.
builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(options =>
{
    options.TokenValidationParameters = new TokenValidationParameters
    {
        ValidIssuer = authSettings.Issuer,
        ValidAudience = authSettings.Audience,
#pragma warning disable CS0618 // the old key still validates tokens signed before NewKey
        IssuerSigningKeys = [authSettings.GetNewSymmetricSecurityKey(), authSettings.GetSymmetricSecurityKey()]
#pragma warning restore CS0618
    };
    JwtBearerEventsExtension.SetEvents(options, builder.Configuration);
});
builder.Services.AddSingleton<IUserGetService, ExampleUserGetService>();
builder.Services.AddSingleton<IDeviceService, ExampleDeviceService>();
builder.Services.AddHttpContextAccessor();
builder.Services.AddUserAccessor();

builder.Services.AddControllers(options =>
{
    options.Filters.Add<ExceptionResultFilter>();
    options.Filters.Add<ActionResultFormatFilter>();
    options.Conventions.Add(new ApiExplorerGroupPerVersionConvention());
});

var app = builder.Build();
app.AddMetricsService();
app.UseHeaderPropagation();
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.Run();

public partial class Program { }
