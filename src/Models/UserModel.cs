/*
 * Plain user record with numeric and Guid ids, a roles string and flags. StaffIsDeleted and
 * NewClientId are nullable and may stay unset.
 */
using System;

namespace telmeRex.API.Shared.Models;

public partial class UserModel
{
    public int Id { get; set; }

    public string Name { get; set; }

    public string Roles { get; set; }

    public bool UserIsDeleted { get; set; }
    
    public bool IsMultiAccountLoginAllowed { get; set; }

    public bool? StaffIsDeleted { get; set; }

    public Guid NewId { get; set; }

    public Guid? NewClientId { get; set; }
}
