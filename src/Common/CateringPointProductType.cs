/*
 * The kind of catering point a payment is made at; the core API reads it by name in the query.
 */
namespace telmeRex.Common;

public enum CateringPointProductType
{
    Restaurant = 1,
    Vending = 2
}
