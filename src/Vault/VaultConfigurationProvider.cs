/*
 * Loads one Vault key-value secret into .NET configuration. Load logs in with AppRole credentials
 * and an address taken from environment variables. It builds a secret path from the team, a
 * project name derived from the assembly, and the environment. It then reads the JSON stored under
 * the config field and flattens it into colon-separated keys that replace the provider's Data.
 */
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Configuration;
using VaultSharp;

namespace telmeRex.API.Shared.Vault;

public class VaultConfigurationProvider : ConfigurationProvider
{
    private readonly VaultSettings _options;
    private readonly Assembly? _assembly;
    private const string ConfigFieldName = "config";
    private const string MountPoint = "services";

    public VaultConfigurationProvider(VaultSettings options, Assembly? assembly)
    {
        _options = options;
        _assembly = assembly;
    }

    /// <summary>
    /// Configuration providers load synchronously, so the async read is blocked on here. Any Vault
    /// failure surfaces while the configuration is being built.
    /// </summary>
    public override void Load()
    {
        var client = CreateVaultClient();
        LoadSecrets(client).GetAwaiter().GetResult();
    }

    private IVaultClient CreateVaultClient()
    {
        // VAULT_ROLE_ID, VAULT_SECRET_ID and VAULT_ADDRESS must all be set; otherwise GetSecret
        // throws ArgumentException before any request is sent.
        var roleId = GetSecret(Constants.ENV_VAULT_ROLE_ID);
        var authMethod = new VaultSharp.V1.AuthMethods.AppRole.AppRoleAuthMethodInfo(roleId, GetSecret(Constants.ENV_VAULT_SERCRET_ID));

        var vaultClientSettings = new VaultClientSettings(
            GetSecret(Constants.ENV_VAULT_ADDRESS),
            authMethod);

        return new VaultClient(vaultClientSettings);
    }

    private async Task LoadSecrets(IVaultClient client)
    {
        // Takes the second dot-separated part of the assembly's simple name. It inserts a hyphen
        // before each inner capital that starts a word or follows a lowercase letter, then
        // lowercases the result. For example, RestaurantApi becomes restaurant-api and CoreAPI
        // becomes core-api.
        var projectName = Regex.Replace((_assembly ?? Assembly.GetEntryAssembly()!).GetName().Name!.Split('.')[1], "(?<!^)([A-Z][a-z]|(?<=[a-z])[A-Z])", "-$1").ToLower();
        // With Team ops, a project part of RestaurantApi and environment Production, the path is
        // ops/telmerex-restaurant-api/production/config, read under the services mount. A missing
        // ASPNETCORE_ENVIRONMENT throws here, outside the try block, so that error is not wrapped.
        var path = $"{_options.Team}/telmerex-{projectName}/{GetSecret(Constants.ENV_ASPNETCORE_ENVIRONMENT).ToLower()}/{ConfigFieldName}";
        try
        {
            
            var secret = await client.V1.Secrets.KeyValue.V2.ReadSecretAsync(path, default, MountPoint);

            if (secret.Data.Data.TryGetValue(ConfigFieldName, out var data))
            {
                var deserialized = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(data.ToString() !);
                
                if (deserialized == null)
                {
                    throw new Exception("Deserialized JSON is null");
                }
                // Keys compare case-insensitively, which matches how configuration keys are looked
                // up.
                var flatData = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                FlattenDictionary(deserialized, flatData);
                
                Data = flatData;
            }
            else
            {
                throw new Exception($"Key '{ConfigFieldName}' not found in Vault secret");
            }
        }
        catch (Exception exception)
        {
            // Every failure inside the try, including the two exceptions thrown above, is rethrown
            // with the secret path in the message and the original as the inner exception.
            throw new Exception($"Failed to load Vault secrets [{path}]: {exception.Message}", exception);
        }
    }
    
    private void FlattenAndSetData(Dictionary<string, JsonElement> secrets)
    {
        var flatData = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        FlattenDictionary(secrets, flatData);
        Data = flatData;
    }

    /// <summary>
    /// Walks the JSON depth-first and joins nested object keys with the colon configuration
    /// separator. For example, {"Db":{"Port":5432},"Tags":["a"]} yields Db:Port = 5432, and Tags =
    /// ["a"] stored as raw JSON text rather than as Tags:0.
    /// </summary>
    private void FlattenDictionary(Dictionary<string, JsonElement> source, Dictionary<string, string> target, string? prefix = null)
    {
        foreach (var kvp in source)
        {
            var key = string.IsNullOrEmpty(prefix) ? kvp.Key : $"{prefix}:{kvp.Key}";
            var value = kvp.Value;

            switch (value.ValueKind)
            {
                case JsonValueKind.Object:
                    var nestedDict = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(value.GetRawText());
                    if (nestedDict != null)
                    {
                        FlattenDictionary(nestedDict, target, key);
                    }
                    break;

                case JsonValueKind.Array:
                    target[key] = value.GetRawText();
                    break;

                case JsonValueKind.String:
                    target[key] = value.GetString() ?? string.Empty;
                    break;

                case JsonValueKind.Number:
                case JsonValueKind.True:
                case JsonValueKind.False:
                    target[key] = value.ToString();
                    break;

                case JsonValueKind.Null:
                default:
                    // Null and any other value kind become an empty string, so the key exists but
                    // holds no value.
                    target[key] = string.Empty;
                    break;
            }
        }
    }

    private string GetSecret(string envVariable)
    {
        return Environment.GetEnvironmentVariable(envVariable) ?? 
               throw new ArgumentException($"Secret not found. Set {envVariable} environment variable or in configuration");
    }
}
