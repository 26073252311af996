/*
 * Credential variant that needs an API key, an app id and a client secret. Each is checked for
 * null or whitespace in that order after the base class checks the URL. The body is built once,
 * and CacheMaterial lists all three values in constructor order, so any change to one of them
 * yields different material.
 */
using System;
using telmeRex.API.Shared.Models.Iiko.V2.Request;

namespace telmeRex.API.Shared.Models.Iiko;

public sealed class IikoV2Credentials : IikoCredentials
{
    private readonly TokenV2IikoRequest _body;
    private readonly string[] _cacheMaterial;

    public IikoV2Credentials(string tokenUrl, string apiKey, string appId, string clientSecret) : base(tokenUrl)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(apiKey, nameof(apiKey));
        ArgumentException.ThrowIfNullOrWhiteSpace(appId, nameof(appId));
        ArgumentException.ThrowIfNullOrWhiteSpace(clientSecret, nameof(clientSecret));
        
        _body = new TokenV2IikoRequest(apiKey, appId, clientSecret);
        _cacheMaterial = [apiKey, appId, clientSecret];
    }

    internal override object Body => _body;
    internal override string[] CacheMaterial => _cacheMaterial;
}
