/*
 * Adds Vault as a configuration source. It first builds a throwaway configuration from the sources
 * already registered and reads the Vault section's Team from it. It then appends a
 * VaultConfigurationSource unless ASPNETCORE_ENVIRONMENT equals Local. Because it reads the
 * existing sources, it must be called after the providers that hold the Vault section.
 */
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Json;

namespace telmeRex.API.Shared.Vault;

public static class ServiceCollectionExtensions
{
    private const string LocalEnvironmentName = "Local";
    public static IConfigurationBuilder AddVaultConfiguration(this IConfigurationBuilder builder, Assembly? assembly = null)
    {
        var vaultConfig = BuildTemporaryConfiguration(builder);
        var options = vaultConfig.GetSection("Vault").Get<VaultSettings>() ?? throw new InvalidOperationException("Vault configuration section not found");
        // The Team check runs before the Local check, so a Vault:Team value is required even when
        // Vault itself is skipped.
        if (string.IsNullOrEmpty(options.Team))
        {
            throw new InvalidOperationException("Vault team must be set.");
        }

        var envName = Environment.GetEnvironmentVariable(Constants.ENV_ASPNETCORE_ENVIRONMENT);
        if (envName == LocalEnvironmentName)
        {
            // Skip vault on local environment
            return builder;
        }
        return builder.Add(new VaultConfigurationSource(options, assembly));
    }
    
    private static IConfiguration BuildTemporaryConfiguration(IConfigurationBuilder builder)
    {
        var tempConfigBuilder = new ConfigurationBuilder();
        foreach (IConfigurationSource s in builder.Sources)
        {
            // Vault sources are left out, so the temporary build never loads a Vault provider.
            // JSON sources are re-added from their path and flags; every other source is reused as
            // the same instance.
            if (s is not VaultConfigurationSource)
            {
                if (s is JsonConfigurationSource json)
                {
                    tempConfigBuilder.AddJsonFile(json.Path!, json.Optional, json.ReloadOnChange);
                }
                else
                {
                    tempConfigBuilder.Add(s);
                }
            }
        }

        return tempConfigBuilder.Build();
    }
}
