/*
 * Plain user data with both an integer Id and a Guid NewId; StaffIsDeleted and NewClientId may be
 * absent.
 */
#nullable enable

using System;

namespace telmeRex.API.Shared.Models
{
    public partial class UserModel
    {
    }
}
