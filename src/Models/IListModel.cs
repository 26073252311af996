/*
 * One page of items, with a settable page number and a read-only total count.
 */
using System.Collections.Generic;

namespace telmeRex.API.Shared.Models;

public interface IListModel<T>
{
    int Total { get; }
    int Page { get; set; }
    IEnumerable<T> Items { get; set; }
}
