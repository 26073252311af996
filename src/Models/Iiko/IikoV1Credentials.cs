/*
 * Credential variant built from a single API login. After the base class checks the URL, the login
 * is checked, the token request body is built once from it, and the login alone becomes
 * CacheMaterial. A null, empty or whitespace login throws.
 */
using System;
using telmeRex.API.Shared.Models.Iiko.Request;

namespace telmeRex.API.Shared.Models.Iiko;

public sealed class IikoV1Credentials : IikoCredentials
{
    private readonly TokenIikoRequest _body;
    private readonly string[] _cacheMaterial;

    public IikoV1Credentials(string tokenUrl, string apiLogin) : base(tokenUrl) 
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(apiLogin, nameof(apiLogin));
        
        _body = new TokenIikoRequest(apiLogin);
        _cacheMaterial = [apiLogin];
    }

    internal override object Body => _body;
    internal override string[] CacheMaterial => _cacheMaterial;
}
