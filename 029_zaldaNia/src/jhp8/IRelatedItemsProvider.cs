/*
 * Internal provider yielding the items related to a given item.
 */
using System.Collections.Generic;

namespace jhp8
{
	internal interface IRelatedItemsProvider
	{
		IEnumerable<mhE5> GetRelatedItems(mhE5 item);
	}
}
