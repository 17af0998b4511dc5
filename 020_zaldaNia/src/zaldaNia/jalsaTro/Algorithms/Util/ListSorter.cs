using System;
using System.Collections;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// The sort of <see cref="SortHelper"/> for lists whose comparer is not stable.
	/// </summary>
	internal static class ListSorter
	{
		/// <summary>Sorts the list; a null comparer uses the items' own ordering.</summary>
		/// <summary>The value as a collection, or null when it is none.</summary>
		internal static zaldaNia.jalsaTro.Util.ICollection a(object value)
		{
			return value as zaldaNia.jalsaTro.Util.ICollection;
		}

		/// <summary>A new empty list.</summary>
		internal static zaldaNia.jalsaTro.Util.IList EmptyList
		{
			get { return new ObjectList(); }
		}

		/// <summary>The items of the list in a list of their own, so that no change made through it reaches the given list.</summary>
		internal static zaldaNia.jalsaTro.Util.IList UnmodifiableList(zaldaNia.jalsaTro.Util.IList list)
		{
			return new ObjectList(list);
		}

		internal static void Sort(zaldaNia.jalsaTro.Util.IList data, IComparer c)
		{
			a(data, c);
		}

		internal static void a(zaldaNia.jalsaTro.Util.IList data, IComparer c)
		{
			object[] items = data.ToArray();
			Array.Sort(items, c);
			for (int i = 0; i < items.Length; i++)
			{
				data.Set(i, items[i]);
			}
		}
	}
}
