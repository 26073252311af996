// The example service: wires the shared library as a telmeRex web service does.
using telmeRex.API.Shared.Extensions;
using telmeRex.API.Shared.Models;
using telmeRex.API.Shared.RestApi;

var builder = WebApplication.CreateBuilder(args);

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
builder.Services.AddHttpClient<SlackApiHttpClient>();
builder.Services.AddControllers(options =>
{
    options.Filters.Add<ExceptionResultFilter>();
    options.Filters.Add<ActionResultFormatFilter>();
});

var app = builder.Build();
app.UseHeaderPropagation();
app.MapControllers();
app.Run();

public partial class Program { }
