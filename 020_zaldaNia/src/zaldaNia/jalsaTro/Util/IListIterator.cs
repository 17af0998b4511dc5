using System;

namespace zaldaNia.jalsaTro.Util
{
    /// <summary>
    /// Interface for implementing bidrectional iterators.
    /// 
    /// Essentially a port of java.util.ListIterator, see there for details.
    /// </summary>
    public interface IListIterator : IIterator
    {
        /// <summary>
        /// Inserts <code>o</code> into the list.
        /// </summary>
		void Add(Object o);

		/// <summary>
		/// (no comment needed)
		/// </summary>
		bool HasPrevious
		{
			get;
		}

		/// <summary>
		/// Following the Java convention, NextIndex returns the list size at the end, and
		/// PreviousIndex returns -1 at the start.
		/// </summary>
		int NextIndex();

		Object Previous();

		int PreviousIndex();

		/// <summary>
		/// Following the Java convention, Set replaces the element most recently returned by Next
		/// or Previous.
		/// </summary>
		void Set(Object o);

	}
}
