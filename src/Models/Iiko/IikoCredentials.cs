/*
 * Abstract base for token credentials. It rejects a null or whitespace token URL, and subclasses
 * supply the request body and the CacheMaterial strings.
 */
using System;

namespace telmeRex.API.Shared.Models.Iiko;

public abstract class IikoCredentials
{
    protected IikoCredentials(string tokenUrl)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(tokenUrl, nameof(tokenUrl));

        TokenUrl = tokenUrl;
    }

    public string TokenUrl { get; }

    internal abstract object Body { get; }
    
    internal abstract string[] CacheMaterial { get;}
}
