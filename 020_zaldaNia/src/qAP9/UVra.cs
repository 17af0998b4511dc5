/*
 * Lays out the graph with a GVt5 rectangle layout. When swimlane ids are present, each lane group
 * is laid out on its own and the groups are stacked with groupDistance between them. The static a
 * method sorts nodes by lane and splits them into groups. RVrW also uses it.
 */
using System;
using System.Collections.Generic;
namespace qAP9
{
	internal class UVra : IVCf
	{
		private IDataProvider swimlaneIds;
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double a() => groupDistance;
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(double A_0)
		{
			groupDistance = A_0;
		}
		internal override void hjWZ(RVCM e, LqyC f)
		{
			swimlaneIds = f.ijb7(kVrD);
		}
		internal static readonly ThhK<int> kVrD = new ThhK<int>(typeof(UVra), "RectangularLayouter", "SwimlaneIdDpKey");
		protected internal override void yjWw(LqyC e)
		{
			GVt5 rectangleLayout = new GVt5();
			rectangleLayout.a(groupDistance);
			rectangleLayout.b(1.25);
			// Without a lane id provider, the whole graph is laid out in one pass.
			if (swimlaneIds == null)
			{
				rectangleLayout.yjWw(e);
				return;
			}
			IDataProvider laneMap = new SwimlaneIdMap(this);
			Cqsf[] groups = a(e, laneMap);
			ArrangeGroups(e, groups, rectangleLayout);
		}
		/// <summary>
		/// Sorts the nodes with a comparer built from the provider and starts a new group wherever
		/// two neighbours compare unequal. Groups therefore follow sort order. For example, lane
		/// ids 2,1,2,1 sort into 1,1,2,2 and give two groups. An empty graph yields an empty array.
		/// </summary>
		internal static Cqsf[] a(LqyC A_0, IDataProvider A_1)
		{
			rAp6[] nodes = A_0.DAmL();
			if (nodes.Length == 0)
			{
				return new Cqsf[0];
			}
			IComparer<object> comparer = aA0I.IA0S(A_1);
			Mqfm.a(nodes, comparer);
			qqOh groups = new qqOh();
			Cqsf group = new Cqsf(nodes[0]);
			for (int i = 1; i < nodes.Length; i++)
			{
				rAp6 node = nodes[i];
				if (comparer.Compare(nodes[i - 1], node) != 0)
				{
					groups.Add(group);
					group = new Cqsf();
				}
				group.Add(node);
			}
			groups.Add(group);
			return (Cqsf[])groups.fqOd(new Cqsf[0]);
		}
		private void ArrangeGroups(LqyC graph, Cqsf[] groups, IVCf layout)
		{
			chOO hider = new chOO(graph);
			int last = groups.Length - 1;
			double offset = 0.0;
			for (int i = 0; i < groups.Length; i++)
			{
				Cqsf group = groups[i];
				hider.bY6B();
				hider.vY6M(group, false);
				// The layout sees only the current group, because all other nodes were handed to
				// the hider just before.
				layout.yjWw(graph);
				// Measured before hider.xY6i restores the other nodes, so the lowest extent comes
				// from this group alone.
				double minY = GetMinY(graph);
				hider.xY6i();
				if (i > 0)
				{
					// The first group keeps its place. Later groups shift by offset - minY. For
					// example, if the previous group reaches 100 with a gap of 5, offset is 105. A
					// group whose lowest extent is -20 then moves by 125, so its edge lands at
					// 105.
					VlAI.FlVR(graph, group.iqsw(), offset - minY, 0.0);
				}
				if (i < last)
				{
					offset = GetMaxY(graph, group) + groupDistance;
				}
			}
		}
		private static double GetMaxY(LqyC graph, Cqsf group)
		{
			double max = double.MinValue;
			gqJh cursor = group.iqsw();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				double size = EVnq.a(graph, node);
				// ajKU is treated as the node's center, so half the EVnq size is added to get its
				// far edge.
				max = Math.Max(max, graph.ajKU(node) + size * 0.5);
				cursor.fj57();
			}
			return max;
		}
		private static double GetMinY(LqyC graph)
		{
			double min = double.MaxValue;
			gqJh cursor = graph.Vjbm();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				double size = EVnq.a(graph, node);
				min = Math.Min(min, graph.ajKU(node) - size * 0.5);
				cursor.fj57();
			}
			return min;
		}
		private double groupDistance = 5.0;
		public UVra()
		{
		}

		private sealed class SwimlaneIdMap : DataProviderBase
		{
			private readonly UVra owner;

			public SwimlaneIdMap(UVra e)
			{
				owner = e;
			}

			public override int GetInt(object e)
			{
				rAp6 node = owner.c((rAp6)e);
				return owner.swimlaneIds.GetInt(node);
			}
		}
	}
}
