/*
 * Dish data with both a Guid Id and an integer LegacyId; ImageId may be absent, and Weight is free
 * text.
 */
using System;

namespace telmeRex.API.Shared.Models.Vending
{
    public class DishModel
    {
        public Guid Id { get; set; }

        public int LegacyId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string BarCode { get; set; }

        public Guid? ImageId { get; set; }

        public decimal Price { get; set; }

        public string Weight { get; set; }
    }
}
