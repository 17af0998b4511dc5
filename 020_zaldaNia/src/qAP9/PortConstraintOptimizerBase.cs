/*
 * Base for port-constraint optimizers in a layered layout, with one abstract step after layering
 * and one after sequencing. The public after-sequencing pass first splits each edge picked out by
 * InsertSameLayerStructures into two edges through a new dummy node. It then builds a pair of edge
 * comparers from the current sequencing and runs the per-node hook. Finally it joins each split
 * edge back together and deletes the dummies. Each comparer breaks ties by the average value of an
 * edge's port candidates. That value is computed with the layout orientation and mirror mask,
 * which this class holds and copies into each comparer when it is created. SameLayerData carries
 * the dummy-to-edge map from the insertion step to the removal step.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
    public abstract class PortConstraintOptimizerBase : nlfq
	{
        /// <summary>
        /// Orientation starts at 0 and the mask at 4. Both are copied by value into each
        /// PortCandidateComparer, so changing them later does not affect comparers that already
        /// exist.
        /// </summary>
        private sbyte layoutOrientation;
		public abstract void OptimizeAfterLayering(LqyC graph, TVhJ layers, pVhg layoutData, Iqqv itemFactory);
		protected abstract void OptimizeAfterSequencing(rAp6 node, System.Collections.Generic.IComparer<object> firstEdgeOrder, System.Collections.Generic.IComparer<object> secondEdgeOrder, LqyC graph, pVhg layoutData, Iqqv itemFactory);
        private int mirrorMask = 4;
		protected PortConstraintOptimizerBase()
		{
			layoutOrientation = 0;
            mirrorMask = 4;
		}

		public virtual Wqzp GetMirrorMask()
		{
			return (Wqzp) mirrorMask;
		}

		public virtual void SetMirrorMask(Wqzp value)
		{
			mirrorMask = (int) value;
		}

		public virtual YqQ4 GetLayoutOrientation()
		{
			return (YqQ4) layoutOrientation;
		}

		public virtual void SetLayoutOrientation(YqQ4 value)
		{
			layoutOrientation = (sbyte) value;
		}

		/// <summary>
		/// The order is required: the comparers are built while the dummies are in the graph, and
		/// removal needs the SameLayerData recorded during insertion. comparers[0] is the
		/// source-side order and comparers[1] the target-side order.
		/// </summary>
		public virtual void OptimizeAfterSequencing(LqyC graph, TVhJ layers, pVhg layoutData, Iqqv itemFactory)
		{
			SameLayerData sameLayerData = InsertSameLayerStructures(graph, layers, layoutData, itemFactory);
			System.Collections.Generic.IComparer<object>[] comparers = CreateEdgeComparers(sameLayerData, graph, layers, layoutData);
			OptimizeAfterSequencing(comparers[0], comparers[1], graph, layers, layoutData, itemFactory);
			RemoveSameLayerStructures(sameLayerData, graph, layoutData, itemFactory);
		}

		/// <summary>
		/// Visits layers in index order and each layer's nodes in list order. Nodes whose layout
		/// data has a nonzero Wjg7 are skipped, and only the rest reach the abstract per-node hook.
		/// </summary>
		protected virtual void OptimizeAfterSequencing(System.Collections.Generic.IComparer<object> firstEdgeOrder, System.Collections.Generic.IComparer<object> secondEdgeOrder, LqyC graph, TVhJ layers, pVhg layoutData, Iqqv itemFactory)
		{
			for (int i = 0; i < layers.Size(); i++)
			{
				for (HhGx cell = layers.Hjgy(i).fj5h.kqOD; cell != null; cell = cell.ShGg())
				{
					rAp6 node = (rAp6) cell.AhGX;
					if ((sbyte) layoutData.rjgw(node).Wjg7 != 0)
					{
						continue;
					}

					OptimizeAfterSequencing(node, firstEdgeOrder, secondEdgeOrder, graph, layoutData, itemFactory);
				}
			}
		}

		/// <summary>
		/// Only nodes whose DjgN() is above zero are scanned. Each edge in their ljgM() list gets
		/// one dummy node. The pjtc() flag of the edge's data decides which itemFactory call makes
		/// each of the two edges through the dummy, and the order in which their endpoints are
		/// passed.
		/// </summary>
		protected virtual SameLayerData InsertSameLayerStructures(LqyC graph, TVhJ layers, pVhg layoutData, Iqqv itemFactory)
		{
			SameLayerData sameLayerData = new SameLayerData();
			for (int i = 0; i < layers.Size(); i++)
			{
				for (HhGx cell = layers.Hjgy(i).fj5h.kqOD; cell != null; cell = cell.ShGg())
				{
					rAp6 node = (rAp6) cell.AhGX;
					oVhv nodeData = layoutData.rjgw(node);
					if (nodeData.DjgN() <= 0)
					{
						continue;
					}

					for (HhGx edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
					{
						zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) edgeCell.AhGX;
						// Only edges whose source is the current node are handled, so an edge
						// listed at both of its ends gets a single dummy.
						if (!edge.Source.Equals(node))
						{
							continue;
						}

						rAp6 dummy = graph.tjbA();
						sameLayerData.AddDummyNode(dummy, edge);
						if (!layoutData.Ajgf(edge).pjtc())
						{
							itemFactory.njtV(node, dummy, edge, true, false);
							itemFactory.ojtq(edge.Target, dummy, edge, true, false);
						}
						else
						{
							itemFactory.ojtq(dummy, node, edge, false, true);
							itemFactory.njtV(dummy, edge.Target, edge, false, true);
						}
					}
				}
			}

			return sameLayerData;
		}

		/// <summary>
		/// For each dummy, the edge on the original source's side gives its value to the original
		/// edge's true end, and the other dummy edge gives its value to the false end. jjt3 is
		/// called only where the value differs. sjai and PjaM then place the edge using the Wjab or
		/// Fja2 results of those two edges. Dummies are deleted in a separate loop after every edge
		/// has been handled.
		/// </summary>
		protected virtual void RemoveSameLayerStructures(SameLayerData sameLayerData, LqyC graph, pVhg layoutData, Iqqv itemFactory)
		{
			for (gqJh cursor = sameLayerData.GetDummyNodes().iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 dummy = cursor.qjnJ;
				zaldaNia.Algorithms.Edge edge = sameLayerData.GetOriginalEdge(dummy);
				graph.Ajbj(edge);
				EqhX edgeData = layoutData.Ajgf(edge);
				// If XApW() is above zero, the dummy's GApt and LApa edges are read and their yjtk
				// values used. Otherwise CApn and LAp8 are read and their yjt7 values used.
				if (dummy.XApW() > 0)
				{
					zaldaNia.Algorithms.Edge firstEdge = dummy.GApt;
					zaldaNia.Algorithms.Edge secondEdge = dummy.LApa;
					EqhX firstData = layoutData.Ajgf(firstEdge);
					EqhX secondData = layoutData.Ajgf(secondEdge);
					// If firstEdge ends at the original source, it is the source-side edge.
					// Otherwise the two roles swap, and secondEdge feeds the true end.
					if (firstEdge.Target == edge.Source)
					{
						if (firstData.yjtk() != edgeData.yjt7())
						{
							itemFactory.jjt3(edge, true, firstData.yjtk());
						}

						if (secondData.yjtk() != edgeData.yjtk())
						{
							itemFactory.jjt3(edge, false, secondData.yjtk());
						}

						graph.sjai(edge, graph.Wjab(firstEdge));
						graph.PjaM(edge, graph.Wjab(secondEdge));
					}
					else
					{
						if (secondData.yjtk() != edgeData.yjt7())
						{
							itemFactory.jjt3(edge, true, secondData.yjtk());
						}

						if (firstData.yjtk() != edgeData.yjtk())
						{
							itemFactory.jjt3(edge, false, firstData.yjtk());
						}

						graph.sjai(edge, graph.Wjab(secondEdge));
						graph.PjaM(edge, graph.Wjab(firstEdge));
					}
				}
				else
				{
					zaldaNia.Algorithms.Edge firstEdge = dummy.CApn;
					zaldaNia.Algorithms.Edge secondEdge = dummy.LAp8;
					EqhX firstData = layoutData.Ajgf(firstEdge);
					EqhX secondData = layoutData.Ajgf(secondEdge);
					if (firstEdge.Source == edge.Source)
					{
						if (firstData.yjt7() != edgeData.yjt7())
						{
							itemFactory.jjt3(edge, true, firstData.yjt7());
						}

						if (secondData.yjt7() != edgeData.yjtk())
						{
							itemFactory.jjt3(edge, false, secondData.yjt7());
						}

						graph.sjai(edge, graph.Fja2(firstEdge));
						graph.PjaM(edge, graph.Fja2(secondEdge));
					}
					else
					{
						if (secondData.yjt7() != edgeData.yjt7())
						{
							itemFactory.jjt3(edge, true, secondData.yjt7());
						}

						if (firstData.yjt7() != edgeData.yjtk())
						{
							itemFactory.jjt3(edge, false, firstData.yjt7());
						}

						graph.sjai(edge, graph.Fja2(secondEdge));
						graph.PjaM(edge, graph.Fja2(firstEdge));
					}
				}

				graph.xjbP(edge);
			}

			for (gqJh cursor = sameLayerData.GetDummyNodes().iqsw(); cursor.vj5N(); cursor.fj57())
			{
				graph.ejbq(cursor.qjnJ);
			}
		}

		/// <summary>
		/// The sequencing object gets fresh scratch arrays sized by node count and by graph.E. Each
		/// dummy's entry in nodeIndices is then set to -1.
		/// </summary>
		private System.Collections.Generic.IComparer<object>[] CreateEdgeComparers(SameLayerData sameLayerData, LqyC graph, TVhJ layers, pVhg layoutData)
		{
			int[] nodeIndices = new int[graph.qAm8()];
			aqqy sequencing = aqqy.a(graph, layers, layoutData, nodeIndices, new int[graph.qAm8()], new sbyte[graph.E], new int[graph.E], new sbyte[graph.E], new int[graph.E], 1, 0);
			for (gqJh cursor = sameLayerData.GetDummyNodes().iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 dummy = cursor.qjnJ;
				nodeIndices[dummy.mApJ()] = -1;
			}

			// A comparer is wrapped only if it is the expected wrapper type. Otherwise it is
			// returned unchanged. b(true) gets the sllC candidate provider and becomes the second
			// order, while b(false) gets dllK and becomes the first.
			IComparer<object> secondComparer = sequencing.b(true);
			if (secondComparer is aqqy.pqlb)
			{
				var targetWrapper = (aqqy.pqlb) secondComparer;
				targetWrapper.a(new PortCandidateComparer(graph.ijb7(LllN.sllC), targetWrapper.a(), layoutOrientation, mirrorMask));
			}

			IComparer<object> firstComparer = sequencing.b(false);
			if (firstComparer is aqqy.xqla)
			{
				var sourceWrapper = (aqqy.xqla) firstComparer;
				sourceWrapper.a(new PortCandidateComparer(graph.ijb7(LllN.dllK), sourceWrapper.a(), layoutOrientation, mirrorMask));
			}

			return new System.Collections.Generic.IComparer<object>[]
			{
				firstComparer,
				secondComparer
			};
		}

		/// <summary>
		/// Stores the dummies in a Cqsf collection, which both removal loops walk, and maps each
		/// dummy to the edge it replaced.
		/// </summary>
		public class SameLayerData
		{
			private readonly Cqsf dummyNodes;
			private readonly NqCc originalEdges;
			public SameLayerData()
			{
				dummyNodes = new Cqsf();
				originalEdges = uhOT.chOk();
			}

			public virtual void AddDummyNode(rAp6 dummy, zaldaNia.Algorithms.Edge originalEdge)
			{
				dummyNodes.Add(dummy);
				originalEdges.Set(dummy, originalEdge);
			}

			public virtual Cqsf GetDummyNodes()
			{
				return dummyNodes;
			}

			public virtual zaldaNia.Algorithms.Edge GetOriginalEdge(rAp6 dummy)
			{
				return (zaldaNia.Algorithms.Edge) originalEdges.Get(dummy);
			}
		}

		/// <summary>
		/// Compares by the base comparer first, and uses the average candidate value only when the
		/// base comparer returns 0.
		/// </summary>
		internal class PortCandidateComparer : IComparer<object>, aA0I.pA6A
		{
			private readonly IDataProvider candidateProvider;
			private readonly IComparer<object> baseComparer;
			private readonly sbyte layoutOrientation;
			private readonly int mirrorMask;
			internal PortCandidateComparer(IDataProvider candidateProvider, IComparer<object> baseComparer, sbyte layoutOrientation, int mirrorMask)
			{
				this.candidateProvider = candidateProvider;
				this.baseComparer = baseComparer;
				this.mirrorMask = mirrorMask;
				this.layoutOrientation = layoutOrientation;
			}

			/// <summary>
			/// An edge with no candidates sorts before one that has them, and two such edges
			/// compare equal. With averages of 2.0 and 1.5, the result is gqw7.a(50.0). A non-null
			/// but empty candidate set gives 0.0/0, which is NaN.
			/// </summary>
			public virtual int Compare(object first, object second)
			{
				if (baseComparer != null && baseComparer.Compare(first, second) != 0)
				{
					return baseComparer.Compare(first, second);
				}

				if (candidateProvider == null)
				{
					return 0;
				}

				System.Collections.IEnumerable firstCandidates = mqfE.a(candidateProvider.Get(first));
				System.Collections.IEnumerable secondCandidates = mqfE.a(candidateProvider.Get(second));
				if (firstCandidates == null && secondCandidates == null)
				{
					return 0;
				}

				if (firstCandidates == null)
				{
					return -1;
				}

				if (secondCandidates == null)
				{
					return 1;
				}

				double firstAverage = 0.0;
				var firstCount = 0;
				foreach (LllN candidate in firstCandidates)
				{
					firstCount++;
					firstAverage += candidate.hjIJ((YqQ4) layoutOrientation, (Wqzp) mirrorMask);
				}

				firstAverage /= firstCount;
				var secondAverage = 0.0;
				var secondCount = 0;
				foreach (LllN candidate in secondCandidates)
				{
					secondCount++;
					secondAverage += candidate.hjIJ((YqQ4) layoutOrientation, (Wqzp) mirrorMask);
				}

				secondAverage /= secondCount;
				return gqw7.a(100.0 * (firstAverage - secondAverage));
			}
		}
	}
}
