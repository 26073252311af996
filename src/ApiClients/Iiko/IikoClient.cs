/*
 * Point-of-sale HTTP client that serializes with its own JSON options and also serves as the
 * transport for the versioned API wrappers. For creates a session whose wrappers send requests
 * back through this class's explicit IIikoTransport members. Each request carries a token provider
 * from the one IikoAuthentication built in the constructor.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using telmeRex.API.Shared.Interfaces;
using telmeRex.API.Shared.Interfaces.Iiko;
using telmeRex.API.Shared.ApiClients.Iiko.Json;
using telmeRex.API.Shared.Models.Iiko;
using telmeRex.API.Shared.RestApi;

namespace telmeRex.API.Shared.ApiClients.Iiko
{
    public class IikoClient : IntegrationClientBase<IikoClient>, IIikoClient, IIikoTransport
    {
        private readonly IikoAuthentication _authentication;

        /// <summary>
        /// These options are static and shared by all instances. Camel case maps OrganizationId to
        /// organizationId, and relaxed escaping writes non-ASCII text such as Cyrillic without
        /// escaping it.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            WriteIndented = false,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,

            // Null values are written explicitly; decimal and bool read a null as their default value.
            Converters = { new NullAsDefaultDecimalConverter(), new NullAsDefaultBooleanConverter() }
        };

        public IikoClient(
            HttpClient httpClient,
            ILogger<IikoClient> logger,
            IOptions<IikoSettings> settings,
            IIikoTokenCache tokenCache
        ) : base(httpClient, logger, JsonOptions)
        {
            Settings = settings?.Value ?? throw new ArgumentNullException(nameof(settings));
            // Passing this from the constructor works because IikoAuthentication only stores the
            // reference and makes no call until a token is requested.
            _authentication = new IikoAuthentication(this, tokenCache ?? throw new ArgumentNullException(nameof(tokenCache)));
        }

        protected IikoSettings Settings { get; }

        public IIikoSession For(IikoCredentials credentials)
        {
            return new IikoSession(this, _authentication, credentials ?? throw new ArgumentNullException(nameof(credentials)));
        }

        Task<TResponse> IIikoTransport.PostAsync<TResponse>(string url, object body, IntegrationTokenProvider authenticate, CancellationToken cancellationToken, bool safeToRetry)
        {
            // The base PostAsync takes a fourth argument that the interface does not expose, and
            // null is passed for it.
            return PostAsync<TResponse>(url, body, authenticate, null, cancellationToken, safeToRetry);
        }

        bool IIikoTransport.IsTokenUsable(string token) => IsTokenUsable(token);

        DateTime? IIikoTransport.TokenExpiry(string token) => ReadTokenExpiry(token);
    }
}
