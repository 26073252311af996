/*
 * Describes one vending dish: its Guid and legacy ids, barcode, optional image, price, discount
 * sum, list of discounts and weight. Its nutrition values are kept as strings, and NutritionBasis
 * gives the basis they are stated against.
 */
using System;
using System.Collections.Generic;
using telmeRex.Common.Nutrition;

namespace telmeRex.API.Shared.Models.Vending;

public partial class DishModel
{
    public Guid Id { get; set; }
    public int LegacyId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string BarCode { get; set; }
    public Guid? ImageId { get; set; }
    public decimal Price { get; set; }
    public decimal DiscountSum { get; set; }
    /// <summary>
    /// Starts as an empty list, so code that reads a dish with no discounts finds an empty
    /// collection unless null is assigned.
    /// </summary>
    public List<VendingDiscountResponse> Discounts { get; set; } = new();
    public string Weight { get; set; }

    /// <summary>
    /// Белки
    /// </summary>
    public string Proteins { get; set; }

    /// <summary>
    /// Жиры
    /// </summary>
    public string Fats { get; set; }

    /// <summary>
    /// Углеводы
    /// </summary>
    public string Carbohydrates { get; set; }

    /// <summary>
    /// Калорийность
    /// </summary>
    public string Calories { get; set; }

    /// <summary>
    /// База <see cref="DishModel.Proteins"/>, <see cref="DishModel.Fats"/>, <see cref="DishModel.Carbohydrates"/>
    /// </summary>
    public NutritionBasis NutritionBasis { get; set; }
}
