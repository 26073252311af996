/*
 * Plain user data with both an integer Id and a Guid NewId; StaffIsDeleted and NewClientId may be
 * absent.
 */
#nullable enable

using System;

namespace telmeRex.API.Shared.Models
{
    public class UserModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Roles { get; set; }

        public bool UserIsDeleted { get; set; }

        public bool? StaffIsDeleted { get; set; }

        public Guid NewId { get; set; }

        public Guid? NewClientId { get; set; }
    }
}
