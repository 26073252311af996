/*
 * Known v3 wire values for measure units and product types, kept as plain strings so that an
 * unlisted value still deserializes. Code that compares a response field with these must expect
 * values outside this list.
 */
namespace telmeRex.API.Shared.Models.Iiko.V3.Response.Menu;

/// <summary>
/// v3 response string vocabulary (plain strings on the wire - kept as string constants, not converted enums,
/// so an unknown future value still deserializes instead of failing the whole menu parse).
/// </summary>
public static class V3MeasureUnitType
{
    public const string Gram = "GRAM";
    public const string Kilogram = "KILOGRAM";
    public const string Milliliter = "MILLILITER";
    public const string Liter = "LITER";
}

/// <summary>
/// Product kinds; a switch over these needs a default branch, because any other string can arrive.
/// </summary>
public static class V3ProductType
{
    public const string Dish = "DISH";
    public const string Goods = "GOODS";
    public const string Service = "SERVICE";
    public const string Combo = "COMBO";
    public const string Prepared = "PREPARED";
}
