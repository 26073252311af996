/*
 * Shared base for the service-specific clients. The constructor points the HttpClient at the
 * subclass's base address. Get and Post return an ApiResult without throwing on an error status.
 * The WithRetry variants apply the stored access token and run the retry policy. On a 401, that
 * policy refreshes the token pair, or logs in with the stored username and password, and then
 * sends the request once more.
 */
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Polly;
using Polly.Retry;
using telmeRex.API.Shared.Models;
using telmeRex.API.Shared.Models.Auth;

namespace telmeRex.API.Shared.RestApi;

public abstract partial class TelmeRexApiHttpClient : CommonHttpClient
{
    protected readonly IApiDomainsSettings ApiDomainsSettings;
    private readonly IApiAuthorizationTokens _tokens;
    private readonly IApiAuthorizationData _authorizationData;

    /// <summary>
    /// Subclasses must override this with an absolute address, because the constructor turns it
    /// into a Uri and an empty string is not a valid Uri.
    /// </summary>
    protected virtual string BaseAddress => string.Empty;
    
    public TelmeRexApiHttpClient(HttpClient httpClient, IApiDomainsSettings apiDomainsSettings, IApiAuthorizationTokens tokens, IApiAuthorizationData authorizationData) : base(httpClient)
    {
        ApiDomainsSettings = apiDomainsSettings;
        // ConfigureHttpClient must come after the ApiDomainsSettings assignment. It calls the
        // overridden BaseAddress, which runs before the subclass constructor body and reads that
        // field.
        ConfigureHttpClient();
        _tokens = tokens;
        _authorizationData = authorizationData;
    }

    private void ConfigureHttpClient()
    {
        HttpClient.BaseAddress = new Uri(BaseAddress);
    }
}
