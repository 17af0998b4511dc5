/*
 * Strategy type 0, matching UAUC's case 0. pjbs gives a comparer that orders child edges by
 * descending Vjew of their targets, then reports each feasible column and row pair through mjba.
 * ijbD later reads back the choice for a node's height and records it in the data.
 */
namespace qAP9
{
	internal class VAUW : zA9V
	{
		private DA9c layoutData;

		public override void pjbs(rAp6 group, IntArray firstInfo, IntArray secondInfo, IntArray[] moreInfos, DA9c data)
		{
			// Kept for ChildComparer, which reads Vjew from it.
			layoutData = data;
			a(data, group, new ChildComparer(this));
			Bhm5 bhm = data.f(group);
			int num = gqw7.a(bhm.Width);
			int num2 = gqw7.a(bhm.Height);
			rAp6[] array = new Cqsf(group.LApb()).Mqs4();
			IntArray[] rowInfos = new IntArray[array.Length];
			IntArray[] columnInfos = new IntArray[array.Length];
			data.a(array, columnInfos, rowInfos);
			// Rows start one past the group's own height. For each row, child values are summed,
			// and j keeps the largest column reached while the total still fits under data.d().
			for (int i = num2 + 1; i < data.e(); i++)
			{
				int num3 = 0;
				int j = num2;
				for (int k = 0; k < array.Length; k++)
				{
					rAp6 child = array[k];
					int num4 = data.a(child, i - num2, rowInfos[k]);
					num3 += num4;
					if (num3 < data.d())
					{
						j = System.Math.Max(columnInfos[k].a(num4) + num2, j);
					}
				}
				// The total is at least the group's own width. A pair is reported only if it fits
				// in both directions and j does not exceed row i.
				num3 = System.Math.Max(num3, num);
				if (num3 < data.d() && j < data.e() && j <= i)
				{
					mjba(j, num3, secondInfo, firstInfo, moreInfos);
				}
			}
		}

		public override void ijbD(rAp6 node, Bhm5 size, DA9c data)
		{
			IntArray a_ = data.c(node);
			IntArray a_2 = data.d(node);
			IntArray[] a_3 = data.e(node);
			Bhm5 bhm = data.f(node.cAp2().qjnJ);
			int num = gqw7.a(size.Height - bhm.Height);
			int num2 = a_.a(num);
			int num3 = a_2.a(num2);
			int num4 = a_3[oA9h].a(num3);
			// Choice 3 also reassigns each child from the map for this row.
			if (num4 == 3)
			{
				NqCc map = data.b(num2, node);
				gqJh gqJh = node.LApb();
				while (gqJh.vj5N())
				{
					rAp6 qjnJ = gqJh.qjnJ;
					data.b(qjnJ, map.GetInt(qjnJ));
					gqJh.fj57();
				}
			}
			data.a(node, num4);
			data.a(node, new Bhm5(num2, num3));
		}

		public override int ujb8()
		{
			return 0;
		}

		private class ChildComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly VAUW owner;

			internal ChildComparer(VAUW owner)
			{
				this.owner = owner;
			}

			public virtual int Compare(object first, object second)
			{
				zaldaNia.Algorithms.Edge firstEdge = (zaldaNia.Algorithms.Edge)first;
				zaldaNia.Algorithms.Edge secondEdge = (zaldaNia.Algorithms.Edge)second;
				rAp6 firstTarget = firstEdge.Target;
				rAp6 secondTarget = secondEdge.Target;
				// The arguments are reversed, so a larger Vjew comes first.
				return aA0I.a(owner.layoutData.Vjew(secondTarget), owner.layoutData.Vjew(firstTarget));
			}
		}
	}
}
