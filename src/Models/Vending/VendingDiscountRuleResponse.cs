/*
 * Recurring discount rules, each giving a percent applied on given days between UTC start and end
 * times. A rule covers only the listed categories, or every item when the list is empty.
 */
using System;
using System.Collections.Generic;

namespace telmeRex.API.Shared.Models.Vending;

public class VendingDiscountRuleResponse
{
    public Guid Id { get; init; }

    public short Percent { get; init; }

    public short DaysOfWeekUtc { get; init; }

    public TimeSpan StartTimeUtc { get; init; }

    public TimeSpan EndTimeUtc { get; init; }

    /// <summary>
    /// Категории номенклатур к которым применяется скидки,
    /// если список пустой то скидка применяется ко всем номенклатурам
    /// </summary>
    public List<VendingDiscountRuleCategoryResponse> Categories { get; init; } = new();
}

public class VendingDiscountRuleCategoryResponse
{
    public Guid Id { get; set; }

    public string Name { get; init; }
}
