/*
 * Wraps a sequence for list responses, with Page starting at 1.
 */
#nullable enable

using System.Collections.Generic;
using System.Linq;

namespace telmeRex.API.Shared.Models
{
    public partial class ListModel<T> : IListModel<T>
    {
        public ListModel(IEnumerable<T> items) : this()
        {
            Items = items;
            // Count() enumerates the sequence, so a deferred query runs here and again when Items
            // is read; Total does not follow a later change of Items.
            Total = Items.Count();
        }

        /// <summary>
        /// Leaves Items null until it is assigned.
        /// </summary>
        protected ListModel()
        {
            Page = 1;
        }

        public int Total { get; set; }

        public int Page { get; set; }

        public IEnumerable<T> Items { get; set; } = null!;
    }
}
