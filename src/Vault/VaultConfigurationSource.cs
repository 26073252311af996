/*
 * Connects the configuration builder to Vault. Build creates a fresh provider from the settings
 * and assembly captured by the primary constructor; the provider's Load does the reading.
 */
using System.Reflection;
using Microsoft.Extensions.Configuration;

namespace telmeRex.API.Shared.Vault;

/// <summary>
/// Source for vault configuration provider.
/// </summary>
public class VaultConfigurationSource(VaultSettings options, Assembly? assembly) : IConfigurationSource
{
    /// <summary>
    /// Builds the Vault configuration provider.
    /// </summary>
    /// <param name="builder">The ConfigurationBuilder.</param>
    /// <returns>A new VaultConfigurationProvider.</returns>
    public IConfigurationProvider Build(IConfigurationBuilder builder)
    {
        return new VaultConfigurationProvider(options, assembly);
    }
}
