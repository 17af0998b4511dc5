using System;
using System.Collections;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// The stable sort of <see cref="SortHelper"/> (a merge sort): equal items keep their order. A
	/// null comparer orders the items by their <see cref="IComparable"/> ordering.
	/// </summary>
	internal static class StableSorter
	{
		/// <summary>Sorts the list.</summary>
		internal static void a(zaldaNia.jalsaTro.Util.IList data, IComparer c)
		{
			object[] items = data.ToArray();
			Sort(items, 0, items.Length, c ?? Comparer.Default);
			for (int i = 0; i < items.Length; i++)
			{
				data.Set(i, items[i]);
			}
		}

		/// <summary>Sorts the array.</summary>
		internal static void a(Array data, IComparer c)
		{
			b(data, 0, data.Length, c);
		}

		/// <summary>Sorts the elements from fromIndex up to, not including, toIndex.</summary>
		internal static void b(Array data, int fromIndex, int toIndex, IComparer c)
		{
			object[] items = new object[toIndex - fromIndex];
			Array.Copy(data, fromIndex, items, 0, items.Length);
			Sort(items, 0, items.Length, c ?? Comparer.Default);
			Array.Copy(items, 0, data, fromIndex, items.Length);
		}

		private static void Sort(object[] items, int from, int to, IComparer c)
		{
			if (to - from < 2)
			{
				return;
			}
			int mid = (from + to) / 2;
			Sort(items, from, mid, c);
			Sort(items, mid, to, c);
			object[] merged = new object[to - from];
			int i = from, j = mid, k = 0;
			while (i < mid && j < to)
			{
				// Taking from the left run on ties keeps equal items in input order.
				merged[k++] = c.Compare(items[j], items[i]) < 0 ? items[j++] : items[i++];
			}
			while (i < mid)
			{
				merged[k++] = items[i++];
			}
			while (j < to)
			{
				merged[k++] = items[j++];
			}
			Array.Copy(merged, 0, items, from, merged.Length);
		}
	}
}
