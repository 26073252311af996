/*
 * Dish data with both a Guid Id and an integer LegacyId; ImageId may be absent, and Weight is free
 * text.
 */
using System;

namespace telmeRex.API.Shared.Models.Vending
{
    public partial class DishModel
    {
    }
}
