/*
 * A named, addressed entry with its device id, date and the DishModel items it holds, keyed by
 * Guid and LegacyId.
 */
using System;
using System.Collections.Generic;

namespace telmeRex.API.Shared.Models.Vending
{
    public partial class VendingDishListResponse
    {
    }
}
