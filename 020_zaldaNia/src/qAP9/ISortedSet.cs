/*
 * Extends a set of objects with access to its comparer and to its first and last elements.
 */
using System.Collections.Generic;

namespace qAP9
{
	internal interface ISortedSet : ISet<object>, ICollection<object>, System.Collections.Generic.IEnumerable<object>, System.Collections.IEnumerable
	{
		IComparer<object> GetComparer();
		object First();
		object Last();
	}
}
