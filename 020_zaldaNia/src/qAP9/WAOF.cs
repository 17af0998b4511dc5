/*
 * Aligns the nodes that no other node overlaps into rows or columns. a wraps each node in a
 * slightly enlarged box and marks every node that lAu0.MAu6 reports in a pair. The unmarked nodes
 * go to AlignRows with true for direction 0, false for direction 1, or both for direction 2. Any
 * other direction aligns nothing.
 */
namespace qAP9
{
	internal class WAOF
	{
		private WAOF()
		{
		}

		internal static void a(lqaY nodes, sbyte direction)
		{
			qqOh list = new qqOh();
			for (int i = 0; i < nodes.a(); i++)
			{
				list.Add(new WAOF.NodeBox((iAjG.vAjI) nodes.b(i), i));
			}

			bool[] array = new bool[list.Count];
			WAOF.OverlapMarker proc = new WAOF.OverlapMarker(array);
			lAu0.MAu6(list, proc);

			lqaY free = new lqaY();
			for (int i = 0; i < nodes.a(); i++)
			{
				if (array[i])
				{
					continue;
				}
				free.a(nodes.b(i));
			}
			if (direction == 0)
			{
				WAOF.AlignRows(free, true);
			}
			if (direction == 1)
			{
				WAOF.AlignRows(free, false);
			}
			if (direction == 2)
			{
				WAOF.AlignRows(free, true);
				WAOF.AlignRows(free, false);
			}
		}

		private static void AlignRows(lqaY nodes, bool vertical)
		{
			nodes = iAjG.c(nodes, !vertical);
			iAjG.QAja row = new iAjG.QAja();
			double previous = -1d;
			int num = 0;
			while (num < nodes.a())
			{
				iAjG.vAjI node = (iAjG.vAjI) nodes.b(num);
				double coordinate;
				if (vertical)
				{
					coordinate = node.gAjw.Y;
				}
				else
				{
					coordinate = node.gAjw.X;
				}
				bool startRow;
				// A jump of more than 0.01 from the previous coordinate starts a new row;
				// otherwise row.b decides. With Y values 10.0, 10.005 and 12, the first two share
				// a row and the third starts another.
				if (num > 0 && coordinate - previous > 0.01)
				{
					startRow = true;
				}
				else
				{
					startRow = !row.b(vertical, node);
				}
				if (startRow)
				{
					// A row closed with a single node gets row.a(vertical), and so does the last
					// row.
					if (row.RAjD.a() == 1)
					{
						row.a(vertical);
					}
					row = new iAjG.QAja();
				}
				row.a(vertical, node);
				if (vertical)
				{
					node.vAYV = row;
				}
				else
				{
					node.zAYq = row;
				}
				previous = coordinate;
				num++;
			}
			if (row.RAjD.a() == 1)
			{
				row.a(vertical);
			}
		}

		///
		/// <summary>
		/// rect wrapper class for nodes </summary>
		/// 
		private class NodeBox : pAuO
		{
			internal iAjG.vAjI node;

			internal vAxE bounds;

			internal int index;

			internal NodeBox(iAjG.vAjI node, int index)
			{
				this.node = node;
				this.index = index;
				fhpl center = node.gAjw;
				// Each side is pushed 0.01 outward. For example, centre (5, 5) with an extent of 2
				// on each side gives x 2.99 and width 4.02.
				double x = center.rhp3 - node.Vjew() - 0.01;
				double y = center.LhpO - node.i() - 0.01;
				double x2 = center.rhp3 + node.f() + 0.01;
				double y2 = center.LhpO + node.BjeZ() + 0.01;
				this.bounds = new vAxE(x, y, x2 - x, y2 - y);
			}

			public virtual vAxE sjev()
			{
				return this.bounds;
			}
		}

		private class OverlapMarker : lAu0.wAuB
		{
			private readonly bool[] overlapping;

			internal OverlapMarker(bool[] overlapping)
			{
				this.overlapping = overlapping;
			}

			public virtual void Ej2q(object first, object second)
			{
				WAOF.NodeBox box = (WAOF.NodeBox) first;
				WAOF.NodeBox box2 = (WAOF.NodeBox) second;
				this.overlapping[box.index] = true;
				this.overlapping[box2.index] = true;
			}
		}
	}
}
