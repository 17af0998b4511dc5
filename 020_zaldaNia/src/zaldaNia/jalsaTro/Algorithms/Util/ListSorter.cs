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
