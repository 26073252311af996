/*
 * One discount on a vending item: the percent off and the period from StartsAt to EndsAt.
 */
using System;

namespace telmeRex.API.Shared.Models.Vending;

public class VendingDiscountResponse
{
    public Guid Id { get; set; }

    public short Percent { get; set; }

    public DateTime StartsAt { get; set; }

    public DateTime EndsAt { get; set; }
}
