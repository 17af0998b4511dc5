/*
 * Orders nodes by the size rank of the group they belong to, largest group first, and passes ties
 * to the next comparer.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class jVtC : ChainedComparer
	{
		private readonly IDataProvider groupIndices;

		internal jVtC(RVCM substructure)
		{
			groupIndices = a(substructure);
		}

		internal static IDataProvider a(RVCM substructure)
		{
			if (mqf8.b<object>(substructure.IVCc))
			{
				return null;
			}
			// This sorts the substructure's own IVCc list in place. Indices start at 1, so with
			// group sizes 2 and 5, the nodes of the five-node group get 1 and the others get 2.
			SortBySizeDescending(substructure.IVCc);
			NqCc indices = uhOT.chOk();
			int index = 1;
			IIterator groups = mqf8.c<object>(substructure.IVCc);
			while (groups.HasNext())
			{
				gqJh nodes = ((aVtX)groups.Next()).b();
				while (nodes.vj5N())
				{
					indices.SetInt(nodes.qjnJ, index);
					nodes.fj57();
				}
				index++;
			}
			return indices;
		}

		private static void SortBySizeDescending(System.Collections.Generic.IList<object> groups)
		{
			Eqfc.a(groups, new GroupSizeComparer());
		}

		public override int Compare(object x, object y)
		{
			int result = ((groupIndices != null) ? aA0I.a(groupIndices.GetInt(x), groupIndices.GetInt(y)) : 0);
			// With no index map, every comparison ties and goes to the next comparer, or returns 0
			// when there is none.
			if (result == 0 && GetNextComparer() != null)
			{
				return GetNextComparer().Compare(x, y);
			}
			return result;
		}

		private sealed class GroupSizeComparer : System.Collections.Generic.IComparer<object>
		{
			public int Compare(object x, object y)
			{
				aVtX first = (aVtX)x;
				aVtX second = (aVtX)y;
				return -aA0I.a(first.c(), second.c());
			}
		}
	}
}
