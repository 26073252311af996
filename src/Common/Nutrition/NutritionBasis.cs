/*
 * The amount of a dish that its proteins, fats, carbohydrates and calories are stated for.
 */
namespace telmeRex.Common.Nutrition;

public enum NutritionBasis
{
    Per100Grams = 0,
    PerPortion = 1
}
