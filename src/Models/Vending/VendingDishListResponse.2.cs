/*
 * A named, addressed entry with its device id, date and the DishModel items it holds, keyed by
 * Guid and LegacyId.
 */
using System;
using System.Collections.Generic;

namespace telmeRex.API.Shared.Models.Vending
{
    public class VendingDishListResponse
    {
        public string Name { get; set; }

        public string Address { get; set; }

        public Guid Id { get; set; }

        public int LegacyId { get; set; }

        public Guid DeviceId { get; set; }

        public DateTime Date { get; set; }

        public List<DishModel> Items { get; set; }
    }
}
