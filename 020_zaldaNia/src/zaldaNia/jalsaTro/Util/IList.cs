/*
 * Adds index-based access on top of the collection contract and the framework IList and
 * IList<Object>, using new to settle clashing members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// A list of objects.
	/// </summary>
	public interface IList : ICollection, System.Collections.IList, System.Collections.Generic.IList<Object>
	{
		new bool Add(Object o);

		new bool AddAll(ICollection c);

		void Add(int index, Object item);

		bool AddAll(int index, ICollection c);

		Object Get(int index);

		new int IndexOf(Object o);

		int LastIndexOf(Object o);

		IListIterator GetListIterator();

		IListIterator GetListIterator(int index);

		new bool Remove(Object o);

		new bool RemoveAll(ICollection c);

		/// <summary>
		/// An int argument binds to this overload rather than Remove(Object), so removing a boxed
		/// integer element needs an Object cast.
		/// </summary>
		Object Remove(int index);

		Object Set(int index, Object item);

		IList SubList(int fromIndex, int toIndex);

		new void Clear();

		new bool Contains(Object o);

		new int Count
		{
			get;
		}

	}
}
