// The example service: wires the shared library as a telmeRex web service does.
using telmeRex.API.Shared.Extensions;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddIikoClient(builder.Configuration);
builder.Services.AddControllers(options =>
{
    options.Filters.Add<ExceptionResultFilter>();
    options.Filters.Add<ActionResultFormatFilter>();
});

var app = builder.Build();
app.MapControllers();
app.Run();

public partial class Program { }
