/*
 * Wraps a sequence with its item count and a page number, which both constructors set to 1.
 */
using System.Collections.Generic;
using System.Linq;

namespace telmeRex.API.Shared.Models;

public partial class ListModel<T> : IListModel<T>
{
}
