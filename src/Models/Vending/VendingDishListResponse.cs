/*
 * Dish list for one vending device: the list's identity, name, address and date, plus its dishes,
 * a single discount, recurring discount rules and an optional server time.
 */
using System;
using System.Collections.Generic;

namespace telmeRex.API.Shared.Models.Vending;

public partial class VendingDishListResponse
{
    public string Name { get; set; }

    public string Address { get; set; }
    
    public Guid Id { get; set; }
    public int LegacyId { get; set; }

    public Guid DeviceId { get; set; }

    public DateTime Date { get; set; }

    public List<DishModel> Items { get; set; }
    public VendingDiscountResponse Discount { get; set; }
    
    public List<VendingDiscountRuleResponse> DiscountRules { get; set; } = new();

    public DateTime? ServerTime { get; set; }
}
