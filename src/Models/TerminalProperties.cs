/*
 * Properties a terminal's token carries as claims, named after these members.
 */
namespace telmeRex.API.Shared.Models;

public class TerminalProperties
{
    public int RestaurantId { get; set; }
}
