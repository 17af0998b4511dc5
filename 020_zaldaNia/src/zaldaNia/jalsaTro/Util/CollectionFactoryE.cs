using System;
using System.Collections;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// A factory class for creating collections.
	/// </summary>
	public static class CollectionFactory
	{
		/// <summary>
		/// Creates an empty list.
		/// </summary>
		public static ICollection CreateList()
		{
			// Every factory returns a new instance; callers own the result and can change it
			// freely.
			return new ObjectList();
		}

		/// <summary>
		/// Creates a list with
		/// initial values from the given <code>ICollection</code>.
		/// </summary>
		/// <param name="c">the <code>ICollection</code> to add values from</param>
		public static ICollection CreateList(ICollection c)
		{
			// The result is filled from c when it is created; later changes to c do not affect it.
			return new ObjectList(c);
		}

		/// <summary>
		/// Creates an empty set.
		/// </summary>
		/// <returns>new empty set</returns>
		public static ICollection CreateSet()
		{
			return new NodeSet();
		}

		/// <summary>
		/// Creates a set with
		/// initial values from the given <code>ICollection</code>.
		/// </summary>
		/// <param name="c">the <code>ICollection</code> to add values from</param>
		public static ICollection CreateSet(ICollection c)
		{
			// Duplicate values in c are stored only once in the returned set.
			return new NodeSet(c);
		}

		/// <summary>
		/// Creates an empty sorted set.
		/// </summary>
		public static ICollection CreateSortedSet()
		{
			return new SortedSetCollection();
		}

		/// <summary>
		/// Creates a sorted set with
		/// initial values from the given <code>ICollection</code>.
		/// </summary>
		/// <param name="c">the <code>ICollection</code> to add values from</param>
		public static ICollection CreateSortedSet(ICollection c)
		{
			// The elements of c must be mutually comparable for the sorted set to order them.
			return new SortedSetCollection(c);
		}
	}
}

namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// A factory class for creating <code>DataMap</code> instances.
	/// </summary>
	public static class MapFactory
	{
		/// <summary>
		/// Creates an empty hash based map.
		/// </summary>
		public static DataMap CreateMap()
		{
			return new HashDataMap();
		}

		/// <summary>
		/// Creates a hash based map with initial values from another map.
		/// </summary>
		/// <param name="m">the map with initial values</param>
		public static DataMap CreateMap(DataMap m)
		{
			return new HashDataMap(m);
		}

		/// <summary>
		/// Creates an empty sorted map with natural ordering of keys.
		/// </summary>
		/// <remarks>
		/// The keys must be mutually comparable, probably by implementing <code>IComparable</code>.
		/// </remarks>
		public static DataMap CreateSortedMap()
		{
			// If the keys are not mutually comparable, inserting them can fail.
			return new SortedDictionary();
		}

		/// <summary>
		/// Creates a sorted map with initial values from another map.
		/// </summary>
		/// <param name="m">the map with initial values</param>
		public static DataMap CreateSortedMap(DataMap m)
		{
			return new SortedDictionary(m);
		}

		/// <summary>
		/// Creates a sorted map with ordering of keys determined by a
		/// provided IComparer.
		/// </summary>
		/// <param name="comparator"> the <code>IComparer</code> to determine the ordering of keys.</param>
		public static DataMap CreateSortedMap(IComparer comparator)
		{
			// The comparator decides the key order and which keys count as equal in the map.
			return new SortedDictionary(comparator);
		}
	}
}
