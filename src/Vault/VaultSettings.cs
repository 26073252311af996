/*
 * Holds the Vault section's Team, which becomes the first segment of the secret path.
 */
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace telmeRex.API.Shared.Vault;

public class VaultSettings
{
    public string Team { get; set; } = null!;
}
