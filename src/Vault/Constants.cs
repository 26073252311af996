/*
 * Names of the environment variables read to pick the environment and to log in to Vault with
 * AppRole credentials.
 */
namespace telmeRex.API.Shared.Vault;

public class Constants
{
    public const string ENV_ASPNETCORE_ENVIRONMENT = "ASPNETCORE_ENVIRONMENT";
    public const string ENV_VAULT_SERCRET_ID = "VAULT_SECRET_ID";
    public const string ENV_VAULT_ROLE_ID = "VAULT_ROLE_ID";
    public const string ENV_VAULT_ADDRESS = "VAULT_ADDRESS";
    
}
