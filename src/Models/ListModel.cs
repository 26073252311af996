/*
 * Wraps a sequence with its item count and a page number, which both constructors set to 1.
 */
using System.Collections.Generic;
using System.Linq;

namespace telmeRex.API.Shared.Models;

public class ListModel<T> : IListModel<T>
{
    public ListModel(IEnumerable<T> items)
        : this()
    {
        Items = items;
        // A null sequence makes Count() throw, and Total is not updated if Items is replaced
        // later.
        Total = Items.Count();
    }

    protected ListModel()
    {
        Page = 1;
    }

    public int Total { get; set; }
        
    public int Page { get; set; }
        
    public IEnumerable<T> Items { get; set; }
}
