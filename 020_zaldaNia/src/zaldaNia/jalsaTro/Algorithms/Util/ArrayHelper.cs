using System;
using System.Collections;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// The sort of <see cref="SortHelper"/> for arrays whose comparer is not stable.
	/// </summary>
	internal static class ArrayHelper
	{
		/// <summary>Sorts the array; a null comparer uses the items' own ordering.</summary>
		internal static void a(Array data, IComparer c)
		{
			Array.Sort(data, c);
		}

		/// <summary>Sorts the elements from fromIndex up to, not including, toIndex.</summary>
		internal static void Sort(Array data, IComparer c)
		{
			a(data, c);
		}

		internal static void Fill(double[] data, double value)
		{
			for (int i = 0; i < data.Length; i++)
			{
				data[i] = value;
			}
		}

		internal static void b(Array data, int fromIndex, int toIndex, IComparer c)
		{
			Array.Sort(data, fromIndex, toIndex - fromIndex, c);
		}
	}
}
