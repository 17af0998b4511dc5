/*
 * Returns the items of type T found at a location, given a context.
 */
using System.Collections.Generic;

namespace jhp8
{
	public interface IHitTester<T>
	{
		[Lh03]
		IEnumerable<T> GetItemsAt([Lh03] qhNH context, zaldaNia.Geometry.PointD location);
	}
}
