/*
 * Internal provider that enumerates the items related to a given GxZi item.
 */
using System.Collections.Generic;

namespace zxGs {
	internal interface IRelatedItemProvider
    {
        IEnumerable<GxZi> GetRelatedItems(GxZi item);
	}
}
