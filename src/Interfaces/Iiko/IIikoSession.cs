namespace telmeRex.API.Shared.Interfaces.Iiko;

/// <summary>
/// Authenticated Iiko API surface.
/// Created only through <see cref="IIikoClient.For"/> with a concrete set of
/// credentials (organization); one instance = one access token.
///
/// Aligns with the official Iiko API (https://cloud-api.iiko.ru/docs/openapi_cloud.json):
/// v1 = flat legacy endpoints, v2 = menus catalogue, v3 = enriched v3 types,
/// future API versions — their own namespaces without breaking older ones.
/// </summary>
public interface IIikoSession
{
    /// <summary>Legacy v1 endpoints (flat snake_case DTOs, master_token auth). Current implementation is still on these.</summary>
    IIikoV1Api V1 { get; }

    /// <summary>Iiko REST API v2 (brand-based catalogue).</summary>
    IIikoV2Api V2 { get; }

    /// <summary>Iiko REST API v3 (enriched type system, different rate limit than v1/v2).</summary>
    IIikoV3Api V3 { get; }
}
