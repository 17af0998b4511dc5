using System;

namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// Interface for implementing forward-only iterators.
	/// 
	/// Essentially a port of java.util.Iterator, see there for details.
	/// </summary>
	public interface IIterator
	{
		bool HasNext
		{
			get;
		}

		/// <summary>
		/// Call Next only while HasNext is true.
		/// </summary>
		Object Next();

		/// <summary>
		/// Following the Java convention, Remove deletes the element last returned by Next and may
		/// be called once per Next.
		/// </summary>
		void Remove();

	}
}
