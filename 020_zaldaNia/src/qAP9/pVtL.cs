/*
 * Defines two chained node comparers. pVtL puts larger nodes first by the squared length of their
 * diagonal. HVts groups nodes by a type value and puts types with more nodes first. Both pass ties
 * to the next comparer in the chain, or return 0 when there is none.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms.Geometry;

namespace qAP9
{
	internal class pVtL : ChainedComparer
	{
		private readonly LqyC graph;

		internal pVtL(LqyC graph)
		{
			this.graph = graph;
		}

		public override int Compare(object x, object y)
		{
			rAp6 firstNode = (rAp6)x;
			rAp6 secondNode = (rAp6)y;
			Bhm5 first = graph.Hja9(firstNode);
			Bhm5 second = graph.Hja9(secondNode);
			// Squared diagonals keep the same order as the diagonals without needing a square
			// root: 3 by 4 gives 25 and sorts before 2 by 2, which gives 8.
			double difference = first.Height * first.Height + first.Width * first.Width - (second.Height * second.Height + second.Width * second.Width);
			if (difference > 0)
			{
				return -1;
			}
			if (difference < 0)
			{
				return 1;
			}
			if (GetNextComparer() == null)
			{
				return 0;
			}
			return GetNextComparer().Compare(x, y);
		}
	}

	internal class HVts : ChainedComparer
	{
		private static readonly object NullType = "NodeTypeComparator.NullType";
		private readonly IDataProvider typeIndices;

		internal HVts(LqyC graph, IDataProvider nodeTypes)
		{
			typeIndices = a(graph, nodeTypes);
		}

		internal static IDataProvider a(LqyC graph, IDataProvider nodeTypes)
		{
			if (nodeTypes == null)
			{
				return null;
			}
			Lqf3 types = new Lqf3();
			Bqwq nodesByType = new Bqwq();
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				object type = nodeTypes.Get(node);
				if (type == null)
				{
					// Nodes without a type share one bucket under the NullType key, so they rank
					// together as one type.
					type = NullType;
				}
				Cqsf typeNodes = (Cqsf)nodesByType[type];
				if (typeNodes == null)
				{
					types.Add(type);
					nodesByType[type] = new Cqsf(node);
				}
				else
				{
					typeNodes.Add(node);
				}
				nodes.fj57();
			}
			// Types are sorted by node count, largest first, then numbered from 1. With 6 nodes of
			// type X and 2 of type Y, X nodes get 1 and Y nodes get 2, and Compare orders by that
			// number ascending.
			SortByNodeCount(types, nodesByType);
			NqCc indices = uhOT.chOk();
			int index = 1;
			IIterator typeCursor = types.ri();
			while (typeCursor.HasNext())
			{
				object type = typeCursor.Next();
				gqJh typeNodes = ((Cqsf)nodesByType[type]).iqsw();
				while (typeNodes.vj5N())
				{
					indices.SetInt(typeNodes.qjnJ, index);
					typeNodes.fj57();
				}
				index++;
			}
			return indices;
		}

		private static void SortByNodeCount(IList<object> types, IDictionary<object, object> nodesByType)
		{
			Eqfc.a(types, new TypeSizeComparer(nodesByType));
		}

		public override int Compare(object x, object y)
		{
			// Without a type provider every pair ties here, so only the next comparer decides.
			int result = ((typeIndices != null) ? aA0I.a(typeIndices.GetInt(x), typeIndices.GetInt(y)) : 0);
			if (result == 0 && GetNextComparer() != null)
			{
				return GetNextComparer().Compare(x, y);
			}
			return result;
		}

		private sealed class TypeSizeComparer : IComparer<object>
		{
			private readonly IDictionary<object, object> nodesByType;

			public TypeSizeComparer(IDictionary<object, object> nodesByType)
			{
				this.nodesByType = nodesByType;
			}

			public int Compare(object x, object y)
			{
				Cqsf first = (Cqsf)nodesByType[x];
				Cqsf second = (Cqsf)nodesByType[y];
				return -aA0I.a(first.Count, second.Count);
			}
		}
	}
}
