/*
 * One page of items, with a settable page number and a read-only total count.
 */
using System.Collections.Generic;

namespace telmeRex.API.Shared.Models;

public partial interface IListModel<T>
{
}
