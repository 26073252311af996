/*
 * A client organization with its names, client group id and delivery flags. DeliveryOrderCreator
 * is kept as a raw byte.
 */
namespace telmeRex.API.Shared.Models.User;

public class AccessibleClientModel
{
    public int Id { get; set; }

    public string OrganizationName { get; set; }

    public string ShortName { get; set; }

    public int ClientGroupId { get; set; }

    public bool IsDeliveryAllow { get; set; }

    public bool AllowJoinDelivery { get; set; }
    
    public byte DeliveryOrderCreator { get; set; }
}
