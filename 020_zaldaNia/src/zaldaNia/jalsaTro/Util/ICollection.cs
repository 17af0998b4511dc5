/*
 * Joins the non-generic and generic framework collection contracts over Object, and uses new to
 * redeclare the members they share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// A collection of objects.
	/// </summary>	
	public interface ICollection : System.Collections.ICollection,
	                               System.Collections.Generic.ICollection<Object>
	{
		/// <summary>
		/// Hides the void Add of the generic base, so this Add returns a bool result.
		/// </summary>
		new bool Add(Object o);

		bool AddAll(ICollection c);

		new void Clear();

		new bool Contains(Object o);

		bool ContainsAll(ICollection c);

		bool Empty
		{
			get;
		}

		IIterator GetIterator();

		new bool Remove(Object o);

		bool RemoveAll(ICollection c);

		bool RetainAll(ICollection c);

		/// <summary>
		/// Redeclared because both base interfaces define Count, which would otherwise be ambiguous
		/// through this type.
		/// </summary>
		new int Count
		{
			get;
		}

		Object[] ToArray();

		Array ToArray(Array a);
	}
}
