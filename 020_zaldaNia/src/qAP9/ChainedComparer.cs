/*
 * Abstract comparer over objects that also holds a replaceable next comparer. Subclasses supply
 * Compare and can read the next comparer through GetNextComparer.
 */
using System.Collections.Generic;
namespace qAP9
{
	internal abstract class ChainedComparer : IComparer<object>
	{
		private IComparer<object> nextComparer;
		public abstract int Compare(object p0, object p1);
		internal virtual IComparer<object> GetNextComparer() => nextComparer;
		internal virtual void SetNextComparer(IComparer<object> comparer)
		{
			nextComparer = comparer;
		}
		protected ChainedComparer()
		{
		}
	}
}
