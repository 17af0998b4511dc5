using System;

namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// Generic object iterator interface originally defined in Java.
	/// </summary>
	/// <remarks>
	/// An iterator for lists that allows the programmer to traverse the list in either direction,
	/// modify the list during iteration, and obtain the iterator's current position in the list.
	/// A <code>IListIterator</code> has no current element; its <I>cursor position</I> always lies
	/// between the element that would be returned by a call to <code>Previous()</code> and the
	/// element that would be returned by a call to <code>Next()</code>.
	/// An iterator for a list of length <code>n</code> has <code>n+1</code> possible cursor
	/// positions, as illustrated by the carets (^) below:
	/// 
	/// Element(0)		Element(1)				Element(2)		... Element(n-1)
	/// cursor positions: ^				^		        ^		            ^	    ^
	/// 
	/// 
	/// Note that the <code>Remove</code> and <code>Set(object)</code> operations are <i>not</i>
	/// defined in terms of the cursor position; they are defined to operate on the last element
	/// returned by a call to <code>Next()</code> or <code>Previous()</code>.
	/// </remarks>
	public interface IListIterator : IIterator
	{
		/// <summary>
		/// Returns <code>true</code> if this list enumerator contains more elements when
		/// traversing the list in reverse direction.
		/// </summary>
		bool HasPrevious { get; }
		
		/// <summary>
		/// Returns the next index value.
		/// </summary>
		int NextIndex();

		/// <summary>
		/// Returns the element previous to the current enumerator position and retards the
		/// enumerator position one index closer to the front of the list.
		/// </summary>
		object Previous();

		/// <summary>
		/// Returns the previous index value.
		/// </summary>
		int PreviousIndex();

		/// <summary>
		/// Replaces the last element returned by <code>Next()</code> or <code>Previous()</code>
		/// with the specified element.
		/// </summary>
		void Set(Object o);

		/// <summary>
		/// Adds a new element into the underlying collection.
		/// </summary>
		void Add(Object o);
	}
}
