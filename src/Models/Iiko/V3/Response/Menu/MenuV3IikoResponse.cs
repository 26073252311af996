/*
 * Maps a menu response onto classes read with System.Text.Json, each property bound to its
 * camelCase JSON name. The root holds menu identity and lists of products, modifiers, taxes,
 * categories, allergens, tag groups, schedules and item groups. Item groups contain items, and
 * each item leads to legal, price and modifier data. Collections start empty so that an omitted
 * array reads as an empty list, while dates and codes stay as raw strings.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.Models.Iiko.V3.Response.Menu;

/// <summary>
/// Root of the menu document. Its string fields are null when the JSON omits them.
/// </summary>
public class MenuV3IikoResponse
{
    [JsonPropertyName("id")]
    public string Id { get; init; }

    [JsonPropertyName("name")]
    public string Name { get; init; }

    [JsonPropertyName("description")]
    public string Description { get; init; }

    [JsonPropertyName("buttonImageUrl")]
    public string ButtonImageUrl { get; init; }

    /// <summary>
    /// Like every list in these classes, this starts empty: a missing JSON array leaves it empty,
    /// but an explicit JSON null replaces it with null.
    /// </summary>
    [JsonPropertyName("products")]
    public List<V3Product> Products { get; init; } = new();

    [JsonPropertyName("modifiers")]
    public List<V3Modifier> Modifiers { get; init; } = new();

    [JsonPropertyName("taxCategories")]
    public List<V3TaxCategory> TaxCategories { get; init; } = new();

    [JsonPropertyName("productCategories")]
    public List<V3ProductCategory> ProductCategories { get; init; } = new();

    [JsonPropertyName("allergenGroups")]
    public List<V3AllergenGroup> AllergenGroups { get; init; } = new();

    [JsonPropertyName("customerTagGroups")]
    public List<V3CustomerTagGroup> CustomerTagGroups { get; init; } = new();

    [JsonPropertyName("schedules")]
    public List<V3Schedule> Schedules { get; init; } = new();

    [JsonPropertyName("overrideTaxCategories")]
    public List<V3TaxCategoryOverride> OverrideTaxCategories { get; init; } = new();

    /// <summary>
    /// Группы номенклатурных позиций меню (группы товаров, номенклатурные группы).
    /// </summary>
    [JsonPropertyName("itemsGroups")]
    public List<V3ItemsGroup> ItemsGroups { get; init; } = new();
}

/// <summary>
/// Allergen group entry with a string id and code. IsDeleted reads as false when the JSON omits it.
/// </summary>
public class V3AllergenGroup
{
    [JsonPropertyName("id")]
    public string Id { get; init; }

    [JsonPropertyName("name")]
    public string Name { get; init; }

    [JsonPropertyName("code")]
    public string Code { get; init; }

    [JsonPropertyName("isDeleted")]
    public bool IsDeleted { get; init; }
}

/// <summary>
/// Barcode details, all kept as unparsed strings.
/// </summary>
public class V3BarcodeInfo
{
    [JsonPropertyName("barcode")]
    public string Barcode { get; init; }

    [JsonPropertyName("container")]
    public string Container { get; init; }

    [JsonPropertyName("productFiscalCode")]
    public string ProductFiscalCode { get; init; }
}

/// <summary>
/// Conformity status with certificate and declaration documents, reached from V3Item through
/// V3LegalRequirements.Conformity.
/// </summary>
public class V3Conformity
{
    [JsonPropertyName("status")]
    public string Status { get; init; }

    [JsonPropertyName("certificates")]
    public List<V3ConformityDocument> Certificates { get; init; } = new();

    [JsonPropertyName("declarations")]
    public List<V3ConformityDocument> Declarations { get; init; } = new();
}

/// <summary>
/// ValidFrom and ValidTo stay unparsed strings, so any date comparison must parse them first.
/// Manufacturer is null when the JSON omits it.
/// </summary>
public class V3ConformityDocument
{
    [JsonPropertyName("number")]
    public string Number { get; init; }

    [JsonPropertyName("validFrom")]
    public string ValidFrom { get; init; }

    [JsonPropertyName("validTo")]
    public string ValidTo { get; init; }

    [JsonPropertyName("link")]
    public string Link { get; init; }

    [JsonPropertyName("manufacturer")]
    public V3Manufacturer Manufacturer { get; init; }

    [JsonPropertyName("productionAddresses")]
    public List<string> ProductionAddresses { get; init; } = new();
}

/// <summary>
/// Named group of V3CustomerTagGroupItem entries. SelectSeveralTags reads as false when it is absent.
/// </summary>
public class V3CustomerTagGroup
{
    [JsonPropertyName("id")]
    public string Id { get; init; }

    [JsonPropertyName("name")]
    public string Name { get; init; }

    [JsonPropertyName("selectSeveralTags")]
    public bool SelectSeveralTags { get; init; }

    [JsonPropertyName("items")]
    public List<V3CustomerTagGroupItem> Items { get; init; } = new();
}

/// <summary>
/// Links a customer tag group id to a list of selected tag ids, all kept as strings.
/// </summary>
public class V3CustomerTagGroupItem
{
    [JsonPropertyName("customerTagGroupId")]
    public string CustomerTagGroupId { get; init; }

    [JsonPropertyName("selectedTagIds")]
    public List<string> SelectedTagIds { get; init; } = new();
}

/// <summary>
/// One entry of V3ItemsGroup.Items. SortOrder is a nullable decimal, so an absent value stays null
/// rather than 0. LegalRequirements is null when omitted, so readers must check it before reaching
/// conformity data.
/// </summary>
public class V3Item
{
    [JsonPropertyName("productId")]
    public string ProductId { get; init; }

    [JsonPropertyName("name")]
    public string Name { get; init; }

    [JsonPropertyName("isHidden")]
    public bool IsHidden { get; init; }

    [JsonPropertyName("description")]
    public string Description { get; init; }

    [JsonPropertyName("sortOrder")]
    public decimal? SortOrder { get; init; }

    [JsonPropertyName("menuItemId")]
    public string MenuItemId { get; init; }

    [JsonPropertyName("okpd2Code")]
    public string Okpd2Code { get; init; }

    [JsonPropertyName("legalRequirements")]
    public V3LegalRequirements LegalRequirements { get; init; }

    [JsonPropertyName("sizePrices")]
    public List<V3SizePrice> SizePrices { get; init; } = new();

    [JsonPropertyName("modifierGroups")]
    public List<V3ModifierGroup> ModifierGroups { get; init; } = new();

    // описанный массив в документации
    [JsonPropertyName("allergenGroupIds")]
    public List<string> AllergenGroupIds { get; init; } = new();

    // описанный массив в документации
    [JsonPropertyName("labels")]
    public List<string> Labels { get; init; } = new();

    // описанный массив в документации
    [JsonPropertyName("tags")]
    public List<string> Tags { get; init; } = new();
}

/// <summary>
/// Описание одной группы номенклатурных позиций (группы товаров, номенклатурной группы)
/// </summary>
public class V3ItemsGroup
{
    /// <summary>
    /// ID группы
    /// </summary>
    [JsonPropertyName("id")]
    public string Id { get; init; }

    /// <summary>
    /// Название группы
    /// </summary>
    [JsonPropertyName("name")]
    public string Name { get; init; }

    /// <summary>
    /// Описание группы
    /// </summary>
    [JsonPropertyName("description")]
    public string Description { get; init; }

    /// <summary>
    /// Флаг, скрыт ли продукт
    /// </summary>
    [JsonPropertyName("isHidden")]
    public bool IsHidden { get; init; }

    /// <summary>
    /// Ссылка на изображение кнопки
    /// </summary>
    [JsonPropertyName("buttonImageUrl")]
    public string ButtonImageUrl { get; init; }

    /// <summary>
    /// Массив вендинг-лэйблов, которые содержит группа товаров.
    /// </summary>
    [JsonPropertyName("labels")]
    public List<string> Labels { get; init; } = new();
    
    /// <summary>
    /// Массив тегов маркетинговых акций
    /// </summary>
    [JsonPropertyName("tags")]
    public List<string> Tags { get; init; } = new();

    /// <summary>
    /// ID расписания, определяющего доступность продукции
    /// </summary>
    [JsonPropertyName("scheduleId")]
    public string ScheduleId { get; init; }

    /// <summary>
    /// Массив номенклатурных позиций, входящих в группу товаров
    /// </summary>
    [JsonPropertyName("items")]
    public List<V3Item> Items { get; init; } = new();
}

/// <summary>
/// Joins state registration data and conformity data, and either one is null when the JSON leaves
/// it out.
/// </summary>
public class V3LegalRequirements
{
    [JsonPropertyName("stateRegistration")]
    public V3StateRegistration StateRegistration { get; init; }

    [JsonPropertyName("conformity")]
    public V3Conformity Conformity { get; init; }
}

/// <summary>
/// Manufacturer name and location, both kept as plain strings.
/// </summary>
public class V3Manufacturer
{
    [JsonPropertyName("name")]
    public string Name { get; init; }

    [JsonPropertyName("location")]
    public string Location { get; init; }
}
