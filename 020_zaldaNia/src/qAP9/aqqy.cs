/*
 * Builds comparers that order the edges of a layered graph by node layer, position within a layer,
 * port side and port offset, at either end of each edge. One factory takes ready arrays. Another
 * first fills per-node layer and position arrays and per-edge side and offset arrays, by walking
 * each layer's node chain and each node's out-edge and in-edge chains. The resulting aqqy holds
 * one layer comparer, one position comparer, and a side comparer and an offset comparer for each
 * edge end. It passes these shared objects to the nested edge comparers it creates. All arrays are
 * kept by reference, so later writes to them change how existing comparers answer.
 */
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Layout;
using zaldaNia.Layout.Hierarchic;

namespace qAP9
{
	internal sealed class aqqy
	{
		/// <summary>
		/// Decodes negative layer entries before comparing nodes. It is passed on to the RqlF,
		/// pqlb, KqlX and xqla comparers.
		/// </summary>
		private readonly IComparer<object> layerComparer;

		/// <summary>
		/// Compares nodes by their entry in the positions array, indexed by mApJ().
		/// </summary>
		private readonly IComparer<object> positionComparer;

		/// <summary>
		/// Side comparer for the source end of an edge, built over the source side array by the
		/// sideMode policy.
		/// </summary>
		private readonly IComparer<object> sourceSideComparer;

		/// <summary>
		/// Side comparer for the target end of an edge.
		/// </summary>
		private readonly IComparer<object> targetSideComparer;

		/// <summary>
		/// Offset comparer for the source end of an edge, built over the source offset array by the
		/// offsetMode policy.
		/// </summary>
		private readonly IComparer<object> sourceOffsetComparer;

		/// <summary>
		/// Offset comparer for the target end of an edge.
		/// </summary>
		private readonly IComparer<object> targetOffsetComparer;

		/// <summary>
		/// Layer entry per node index (mApJ). A negative entry marks a node that the edge comparers
		/// handle through sibling edges instead of its own position.
		/// </summary>
		private readonly int[] layerIndices;

		/// <summary>
		/// Chooses the side and offset policies and applies the same policy to both edge ends.
		/// sideMode 2 puts side -2 last, 3 lets -2 tie with any side, and 0 ranks -2 as side 0;
		/// every other value, including 1, puts -2 first. offsetMode 3 ignores offsets of 0 or
		/// less, 1 puts them last, and any other value puts them first.
		/// </summary>
		public static aqqy a(int[] layerIndices, int[] positions, sbyte[] sourceSides, int[] sourceOffsets, sbyte[] targetSides, int[] targetOffsets, sbyte sideMode, sbyte offsetMode)
		{
			IComparer<object> sourceSideOrder;
			IComparer<object> targetSideOrder;
			switch (sideMode)
			{
			case 2:
				sourceSideOrder = new SideComparerAnyLast(sourceSides);
				targetSideOrder = new SideComparerAnyLast(targetSides);
				break;
			case 3:
				sourceSideOrder = new SideComparerAnyEqual(sourceSides);
				targetSideOrder = new SideComparerAnyEqual(targetSides);
				break;
			default:
				sourceSideOrder = new SideComparerAnyFirst(sourceSides);
				targetSideOrder = new SideComparerAnyFirst(targetSides);
				break;
			// This case follows default in the text, but a switch matches by value, so only
			// sideMode 0 arrives here.
			case 0:
				sourceSideOrder = new SideComparerAnyCentered(sourceSides);
				targetSideOrder = new SideComparerAnyCentered(targetSides);
				break;
			}
			IComparer<object> sourceOffsetOrder;
			IComparer<object> targetOffsetOrder;
			switch (offsetMode)
			{
			default:
				sourceOffsetOrder = new OffsetComparerUnsetFirst(sourceOffsets);
				targetOffsetOrder = new OffsetComparerUnsetFirst(targetOffsets);
				break;
			case 3:
				sourceOffsetOrder = new OffsetComparerUnsetEqual(sourceOffsets);
				targetOffsetOrder = new OffsetComparerUnsetEqual(targetOffsets);
				break;
			case 1:
				sourceOffsetOrder = new OffsetComparerUnsetLast(sourceOffsets);
				targetOffsetOrder = new OffsetComparerUnsetLast(targetOffsets);
				break;
			}
			// The argument order matches the private constructor: source side, source offset,
			// target side, target offset.
			return new aqqy(layerIndices, new LayerComparer(layerIndices), new PositionComparer(positions), sourceSideOrder, sourceOffsetOrder, targetSideOrder, targetOffsetOrder);
		}

		/// <summary>
		/// Writes the layer index and in-layer position of every node reached through layerList,
		/// and derives per-edge sides and offsets from the source and target constraints in
		/// layoutData. It then passes everything to the array overload. Null side or offset arrays
		/// are replaced by new arrays sized by layout.vAmy(). layerIndices and positions must
		/// already cover every node index. Arrays supplied by the caller are written in place and
		/// are retained by the returned comparers.
		/// </summary>
		public static aqqy a(LqyC layout, TVhJ layerList, pVhg layoutData, int[] layerIndices, int[] positions, sbyte[] sourceSides, int[] sourceOffsets, sbyte[] targetSides, int[] targetOffsets, sbyte sideMode, sbyte offsetMode)
		{
			// A single scratch buffer, sized by layout.E, is reused by all six groups at every
			// node, so no group may hold more edges than that.
			Edge[] buffer = new Edge[layout.E];
			// Each group holds a node's constrained edges with side value 1, -1 or 0. All three
			// are cleared per node and again between the out-edge pass and the in-edge pass.
			Lqf3 positiveEdges = new Lqf3(31);
			Lqf3 negativeEdges = new Lqf3(31);
			Lqf3 neutralEdges = new Lqf3(31);
			// The four comparers select the source point (Fja2) or target point (Wjab), and the
			// rhp3 coordinate when useX is true, otherwise LhpO.
			IComparer<object> bySourceX = new PortCoordinateComparer(layout, true, true);
			IComparer<object> bySourceY = new PortCoordinateComparer(layout, true, false);
			IComparer<object> byTargetX = new PortCoordinateComparer(layout, false, true);
			IComparer<object> byTargetY = new PortCoordinateComparer(layout, false, false);
			if (sourceSides == null)
			{
				sourceSides = new sbyte[layout.vAmy()];
			}
			// Side entries start at -2, which the side comparers treat specially. Offset arrays
			// get no reset, so an edge that never joins a group keeps its earlier offset (0 in a
			// new array).
			Mqfm.a(sourceSides, -2);
			if (sourceOffsets == null)
			{
				sourceOffsets = new int[layout.vAmy()];
			}
			if (targetSides == null)
			{
				targetSides = new sbyte[layout.vAmy()];
			}
			Mqfm.a(targetSides, -2);
			if (targetOffsets == null)
			{
				targetOffsets = new int[layout.vAmy()];
			}
			for (int layer = 0; layer < layerList.Size(); layer++)
			{
				UVhs layerData = layerList.Hjgy(layer);
				int position = 0;
				// Position counts from 0 along the cell chain from kqOD via ShGg(), so it is the
				// node's index within its layer.
				for (HhGx cell = layerData.fj5h.kqOD; cell != null; cell = cell.ShGg(), position++)
				{
					rAp6 node = (rAp6)cell.AhGX;
					int nodeIndex = node.mApJ();
					layerIndices[nodeIndex] = layer;
					positions[nodeIndex] = position;
					positiveEdges.Clear();
					negativeEdges.Clear();
					neutralEdges.Clear();
					// Offsets advance in multiples of this step; for example, EApx() returning 2
					// gives a step of 3.
					int step = node.EApx() + 1;
					for (Edge edge = node.GApt; edge != null; edge = edge.gAyd)
					{
						int edgeIndex = edge.nAyb();
						// Source-end constraint. A null or vjIS() constraint leaves the side at
						// -2. Only constraints where VjIt() holds put the edge into a group, which
						// gives it an offset; the others set just a side of 1, -1 or 0.
						Jlly constraint = layoutData.Ajgf(edge).yjt7();
						if (constraint == null || constraint.vjIS())
						{
							sourceSides[edgeIndex] = -2;
						}
						else if (constraint.VjIt())
						{
							if (constraint.WjIf())
							{
								sourceSides[edgeIndex] = 1;
								positiveEdges.Add(edge);
							}
							else if (constraint.TjIZ())
							{
								sourceSides[edgeIndex] = -1;
								negativeEdges.Add(edge);
							}
							else
							{
								sourceSides[edgeIndex] = 0;
								neutralEdges.Add(edge);
							}
						}
						else if (constraint.WjIf())
						{
							sourceSides[edgeIndex] = 1;
						}
						else if (constraint.TjIZ())
						{
							sourceSides[edgeIndex] = -1;
						}
						else
						{
							sourceSides[edgeIndex] = 0;
						}
					}
					// Each distinct coordinate gets the next offset, and equal coordinates share
					// one. With step 3, LhpO values met in the order 40, 40, 70 give offsets 3, 3
					// and 6.
					if (positiveEdges.get_Count() > 0)
					{
						// Only the first Count slots of the buffer, as left by ru and Mqfm.b with
						// the Y-coordinate comparer, are read; older slots beyond them are
						// ignored.
						positiveEdges.ru(buffer);
						Mqfm.b(buffer, 0, positiveEdges.get_Count(), bySourceY);
						int offset = 0;
						// Starting from double.MinValue makes the first edge open a new offset, so
						// every offset assigned here is at least step.
						double last = double.MinValue;
						for (int index = 0; index < positiveEdges.get_Count(); index++)
						{
							Edge sorted = buffer[index];
							double coordinate = layout.Fja2(sorted).LhpO;
							if (coordinate != last)
							{
								offset += step;
								last = coordinate;
							}
							sourceOffsets[sorted.nAyb()] = offset;
						}
					}
					if (negativeEdges.get_Count() > 0)
					{
						negativeEdges.ru(buffer);
						Mqfm.b(buffer, 0, negativeEdges.get_Count(), bySourceY);
						int offset = 0;
						double last = double.MinValue;
						// Negative-side edges at the source are walked from the end of the buffer,
						// so their offsets grow in reverse buffer order, unlike the positive group
						// above.
						for (int index = negativeEdges.get_Count() - 1; index >= 0; index--)
						{
							Edge sorted = buffer[index];
							double coordinate = layout.Fja2(sorted).LhpO;
							if (coordinate != last)
							{
								offset += step;
								last = coordinate;
							}
							sourceOffsets[sorted.nAyb()] = offset;
						}
					}
					if (neutralEdges.get_Count() > 0)
					{
						neutralEdges.ru(buffer);
						// Side-0 edges are keyed on rhp3 through bySourceX instead of on LhpO.
						Mqfm.b(buffer, 0, neutralEdges.get_Count(), bySourceX);
						int offset = 0;
						double last = double.MinValue;
						for (int index = neutralEdges.get_Count() - 1; index >= 0; index--)
						{
							Edge sorted = buffer[index];
							double coordinate = layout.Fja2(sorted).rhp3;
							if (coordinate != last)
							{
								offset += step;
								last = coordinate;
							}
							sourceOffsets[sorted.nAyb()] = offset;
						}
					}
					positiveEdges.Clear();
					negativeEdges.Clear();
					neutralEdges.Clear();
					// Same classification for the target end: in-edges via CApn and cAyg, the
					// target constraint from yjtk(), and the target point from Wjab.
					for (Edge edge = node.CApn; edge != null; edge = edge.cAyg)
					{
						int edgeIndex = edge.nAyb();
						Jlly constraint = layoutData.Ajgf(edge).yjtk();
						if (constraint == null || constraint.vjIS())
						{
							targetSides[edgeIndex] = -2;
						}
						else if (constraint.VjIt())
						{
							if (constraint.WjIf())
							{
								targetSides[edgeIndex] = 1;
								positiveEdges.Add(edge);
							}
							else if (constraint.TjIZ())
							{
								targetSides[edgeIndex] = -1;
								negativeEdges.Add(edge);
							}
							else
							{
								targetSides[edgeIndex] = 0;
								neutralEdges.Add(edge);
							}
						}
						else if (constraint.WjIf())
						{
							targetSides[edgeIndex] = 1;
						}
						else if (constraint.TjIZ())
						{
							targetSides[edgeIndex] = -1;
						}
						else
						{
							targetSides[edgeIndex] = 0;
						}
					}
					if (positiveEdges.get_Count() > 0)
					{
						positiveEdges.ru(buffer);
						Mqfm.b(buffer, 0, positiveEdges.get_Count(), byTargetY);
						int offset = 0;
						double last = double.MinValue;
						// At the target end the walking directions of the positive and negative
						// groups are swapped relative to the source pass. Positive runs backwards
						// and negative runs forwards; side 0 runs backwards at both ends.
						for (int index = positiveEdges.get_Count() - 1; index >= 0; index--)
						{
							Edge sorted = buffer[index];
							double coordinate = layout.Wjab(sorted).LhpO;
							if (coordinate != last)
							{
								offset += step;
								last = coordinate;
							}
							targetOffsets[sorted.nAyb()] = offset;
						}
					}
					if (negativeEdges.get_Count() > 0)
					{
						negativeEdges.ru(buffer);
						Mqfm.b(buffer, 0, negativeEdges.get_Count(), byTargetY);
						int offset = 0;
						double last = double.MinValue;
						for (int index = 0; index < negativeEdges.get_Count(); index++)
						{
							Edge sorted = buffer[index];
							double coordinate = layout.Wjab(sorted).LhpO;
							if (coordinate != last)
							{
								offset += step;
								last = coordinate;
							}
							targetOffsets[sorted.nAyb()] = offset;
						}
					}
					if (neutralEdges.get_Count() > 0)
					{
						neutralEdges.ru(buffer);
						Mqfm.b(buffer, 0, neutralEdges.get_Count(), byTargetX);
						int offset = 0;
						double last = double.MinValue;
						for (int index = neutralEdges.get_Count() - 1; index >= 0; index--)
						{
							Edge sorted = buffer[index];
							double coordinate = layout.Wjab(sorted).rhp3;
							if (coordinate != last)
							{
								offset += step;
								last = coordinate;
							}
							targetOffsets[sorted.nAyb()] = offset;
						}
					}
				}
			}
			// The mode policies are applied only now, wrapping the arrays just filled.
			return a(layerIndices, positions, sourceSides, sourceOffsets, targetSides, targetOffsets, sideMode, offsetMode);
		}

		/// <summary>
		/// Wraps comparers that already exist, without building any. The parameters list both side
		/// comparers before both offset comparers, while the constructor expects source side,
		/// source offset, target side, target offset; the call reorders them to match.
		/// </summary>
		public static aqqy a(int[] layerIndices, IComparer<object> layerComparer, IComparer<object> positionComparer, IComparer<object> sourceSideComparer, IComparer<object> targetSideComparer, IComparer<object> sourceOffsetComparer, IComparer<object> targetOffsetComparer)
		{
			return new aqqy(layerIndices, layerComparer, positionComparer, sourceSideComparer, sourceOffsetComparer, targetSideComparer, targetOffsetComparer);
		}

		private aqqy(int[] layerIndices, IComparer<object> layerComparer, IComparer<object> positionComparer, IComparer<object> sourceSideComparer, IComparer<object> sourceOffsetComparer, IComparer<object> targetSideComparer, IComparer<object> targetOffsetComparer)
		{
			this.layerComparer = layerComparer;
			this.layerIndices = layerIndices;
			this.positionComparer = positionComparer;
			this.sourceSideComparer = sourceSideComparer;
			this.targetSideComparer = targetSideComparer;
			this.sourceOffsetComparer = sourceOffsetComparer;
			this.targetOffsetComparer = targetOffsetComparer;
		}

		/// <summary>
		/// Returns OutEdgeComparer built on the source-end side and offset comparers when
		/// sourceSide is true; otherwise returns InEdgeComparer built on the target-end ones.
		/// </summary>
		public IComparer<object> a(bool sourceSide)
		{
			if (sourceSide)
			{
				return new OutEdgeComparer(layerIndices, positionComparer, sourceSideComparer, sourceOffsetComparer);
			}
			return new InEdgeComparer(layerIndices, positionComparer, targetSideComparer, targetOffsetComparer);
		}

		/// <summary>
		/// RqlF orders first at the source end and uses the target end as tie-breaker; KqlX swaps
		/// these roles by receiving the target comparers as primary. Both pass layoutData on to the
		/// static side check below.
		/// </summary>
		public IComparer<object> a(bool sourceSide, pVhg layoutData)
		{
			if (sourceSide)
			{
				return new RqlF(layerIndices, layerComparer, positionComparer, sourceSideComparer, sourceOffsetComparer, targetSideComparer, targetOffsetComparer, layoutData);
			}
			return new KqlX(layerIndices, layerComparer, positionComparer, targetSideComparer, targetOffsetComparer, sourceSideComparer, sourceOffsetComparer, layoutData);
		}

		/// <summary>
		/// Same pairing as above, but pqlb and xqla skip the leading near-end side and offset steps
		/// and take no layout data.
		/// </summary>
		public IComparer<object> b(bool sourceSide)
		{
			if (sourceSide)
			{
				return new pqlb(layerIndices, layerComparer, positionComparer, sourceSideComparer, sourceOffsetComparer, targetSideComparer, targetOffsetComparer);
			}
			return new xqla(layerIndices, layerComparer, positionComparer, targetSideComparer, targetOffsetComparer, sourceSideComparer, sourceOffsetComparer);
		}

		/// <summary>
		/// Returns 0 without consulting comparer when either edge touches a node with a negative
		/// layer entry and carries no source or target constraint other than a vjIS() one. For
		/// example, an unconstrained edge leaving a node at layer -1 ties with every other edge
		/// here.
		/// </summary>
		internal static int a(Edge edge1, Edge edge2, IComparer<object> comparer, int[] layerIndices, pVhg layoutData)
		{
			if (HasUnlayeredEnd(edge1, layerIndices) && !HasSideConstraint(edge1, layoutData))
			{
				return 0;
			}
			if (HasUnlayeredEnd(edge2, layerIndices) && !HasSideConstraint(edge2, layoutData))
			{
				return 0;
			}
			return comparer.Compare(edge1, edge2);
		}

		/// <summary>
		/// True when the layer entry of either endpoint is negative.
		/// </summary>
		private static bool HasUnlayeredEnd(Edge edge, int[] layerIndices)
		{
			return layerIndices[edge.Source.mApJ()] < 0 || layerIndices[edge.Target.mApJ()] < 0;
		}

		/// <summary>
		/// A null layoutData or missing edge data counts as no constraint. Otherwise a non-null
		/// constraint at either end that is not vjIS() counts.
		/// </summary>
		private static bool HasSideConstraint(Edge edge, pVhg layoutData)
		{
			if (layoutData == null || layoutData.Ajgf(edge) == null)
			{
				return false;
			}
			EqhX edgeData = layoutData.Ajgf(edge);
			Jlly sourceConstraint = edgeData.yjt7();
			Jlly targetConstraint = edgeData.yjtk();
			if (sourceConstraint != null && !sourceConstraint.vjIS())
			{
				return true;
			}
			return targetConstraint != null && !targetConstraint.vjIS();
		}

		/// <summary>
		/// Orders out-edges. Edges with the same source are ordered by side, then by offset.
		/// Sources with non-negative layer entries are compared by position. A source with a
		/// negative entry is handled through a neighbouring edge in its out-chain (gAyd, else YAyo)
		/// and that edge's target position.
		/// </summary>
		internal sealed class OutEdgeComparer : IComparer<object>, aA0I.pA6A
		{
			internal readonly int[] layerIndices;

			internal readonly IComparer<object> positionComparer;

			internal readonly IComparer<object> sideComparer;

			internal readonly IComparer<object> offsetComparer;

			internal OutEdgeComparer(int[] layerIndices, IComparer<object> positionComparer, IComparer<object> sideComparer, IComparer<object> offsetComparer)
			{
				this.layerIndices = layerIndices;
				this.positionComparer = positionComparer;
				this.sideComparer = sideComparer;
				this.offsetComparer = offsetComparer;
			}

			public int Compare(object x, object y)
			{
				Edge edge1 = (Edge)x;
				Edge edge2 = (Edge)y;
				rAp6 source1 = edge1.Source;
				rAp6 source2 = edge2.Source;
				if (source1 == source2)
				{
					int sideOrder = sideComparer.Compare(edge1, edge2);
					if (sideOrder != 0)
					{
						return sideOrder;
					}
					return offsetComparer.Compare(edge1, edge2);
				}
				// When only edge1's source is layered, the answer depends solely on where edge2's
				// target lies relative to its neighbour's target; edge1 itself plays no part.
				if (layerIndices[source1.mApJ()] >= 0)
				{
					if (layerIndices[source2.mApJ()] >= 0)
					{
						return positionComparer.Compare(source1, source2);
					}
					// Requires edge2 to have a gAyd or a YAyo edge; with neither, otherEdge is
					// null and reading Target throws.
					Edge otherEdge = edge2.gAyd ?? edge2.YAyo;
					return positionComparer.Compare(edge2.Target, otherEdge.Target);
				}
				Edge sibling1 = edge1.gAyd ?? edge1.YAyo;
				rAp6 siblingTarget1 = sibling1.Target;
				if (layerIndices[source2.mApJ()] >= 0)
				{
					return positionComparer.Compare(siblingTarget1, edge1.Target);
				}
				Edge sibling2 = edge2.gAyd ?? edge2.YAyo;
				rAp6 siblingTarget2 = sibling2.Target;
				// order1 and order2 tell whether each edge's target lies before or after its
				// neighbour's target. If edge1's lies before and edge2's lies after, edge1 sorts
				// later. In the opposite mixed case edge1 sorts first.
				int order1 = positionComparer.Compare(edge1.Target, siblingTarget1);
				int order2 = positionComparer.Compare(edge2.Target, siblingTarget2);
				if (order1 < 0 && order2 > 0)
				{
					return 1;
				}
				if (order1 >= 0 && order2 < 0)
				{
					return -1;
				}
				// The neighbours are compared with their arguments reversed (edge2's first), and
				// the same reversal holds for the side and offset steps below.
				int comparison = positionComparer.Compare(siblingTarget2, siblingTarget1);
				if (comparison != 0)
				{
					return comparison;
				}
				comparison = sideComparer.Compare(sibling2, sibling1);
				if (comparison != 0)
				{
					return comparison;
				}
				comparison = offsetComparer.Compare(sibling2, sibling1);
				if (comparison != 0)
				{
					return comparison;
				}
				// The last tie-break uses the source node indices, multiplied by order1. It keeps
				// its sign when edge1's target lies after its neighbour's, flips when it lies
				// before, and becomes 0 when both share a position.
				return aA0I.a(source1.mApJ(), source2.mApJ()) * order1;
			}
		}

		/// <summary>
		/// Orders edges first at their source end: side through aqqy.a, which can yield 0 for
		/// unlayered unconstrained edges, then offset. It then orders at the target end by
		/// position, target side, target offset and finally edge index. Targets with negative layer
		/// entries are handled through neighbouring in-chain edges (cAyg, else vAyX), as
		/// OutEdgeComparer does with out-chains.
		/// </summary>
		internal sealed class RqlF : IComparer<object>, aA0I.pA6A
		{
			private readonly IComparer<object> layerComparer;

			private readonly IComparer<object> positionComparer;

			private readonly IComparer<object> sideComparer;

			private readonly IComparer<object> offsetComparer;

			private readonly IComparer<object> oppositeSideComparer;

			/// <summary>
			/// This field is not readonly because a(IComparer) can replace it after construction;
			/// the new comparer applies to every later Compare call.
			/// </summary>
			private IComparer<object> oppositeOffsetComparer;

			private readonly int[] layerIndices;

			private readonly pVhg layoutData;

			internal RqlF(int[] layerIndices, IComparer<object> layerComparer, IComparer<object> positionComparer, IComparer<object> sideComparer, IComparer<object> offsetComparer, IComparer<object> oppositeSideComparer, IComparer<object> oppositeOffsetComparer, pVhg layoutData)
			{
				this.layerIndices = layerIndices;
				this.layoutData = layoutData;
				this.layerComparer = layerComparer;
				this.positionComparer = positionComparer;
				this.sideComparer = sideComparer;
				this.offsetComparer = offsetComparer;
				this.oppositeOffsetComparer = oppositeOffsetComparer;
				this.oppositeSideComparer = oppositeSideComparer;
			}

			/// <summary>
			/// Returns the current target-offset tie-breaker.
			/// </summary>
			public IComparer<object> a()
			{
				return oppositeOffsetComparer;
			}

			public void a(IComparer<object> comparer)
			{
				oppositeOffsetComparer = comparer;
			}

			public int Compare(object x, object y)
			{
				Edge edge1 = (Edge)x;
				Edge edge2 = (Edge)y;
				rAp6 source1 = edge1.Source;
				rAp6 source2 = edge2.Source;
				// layoutData may be null here, in which case no edge counts as constrained in the
				// side check.
				int result = aqqy.a(edge1, edge2, sideComparer, layerIndices, layoutData);
				if (result != 0)
				{
					return result;
				}
				result = offsetComparer.Compare(edge1, edge2);
				if (result != 0)
				{
					return result;
				}
				rAp6 target1 = edge1.Target;
				rAp6 target2 = edge2.Target;
				if (layerIndices[target1.mApJ()] >= 0)
				{
					if (layerIndices[target2.mApJ()] >= 0)
					{
						result = positionComparer.Compare(target1, target2);
						if (result != 0)
						{
							return result;
						}
						result = oppositeSideComparer.Compare(edge1, edge2);
						if (result != 0)
						{
							return result;
						}
						result = oppositeOffsetComparer.Compare(edge1, edge2);
						if (result != 0)
						{
							return result;
						}
						// When every earlier key ties, the edge indices (nAyb) decide.
						return aA0I.a(edge1.nAyb(), edge2.nAyb());
					}
					Edge otherEdge = edge2.cAyg ?? edge2.vAyX;
					// When only target2 is unlayered, the result depends on edge2's source
					// position relative to its in-chain neighbour's source.
					return positionComparer.Compare(source2, otherEdge.Source);
				}
				Edge sibling1 = edge1.cAyg ?? edge1.vAyX;
				rAp6 siblingSource1 = sibling1.Source;
				if (layerIndices[target2.mApJ()] >= 0)
				{
					return positionComparer.Compare(siblingSource1, source1);
				}
				Edge sibling2 = edge2.cAyg ?? edge2.vAyX;
				rAp6 siblingSource2 = sibling2.Source;
				// These sign checks and tie-breaks mirror OutEdgeComparer, but use source
				// positions of the in-chain neighbours.
				int order1 = positionComparer.Compare(source1, siblingSource1);
				int order2 = positionComparer.Compare(source2, siblingSource2);
				if (order1 < 0 && order2 > 0)
				{
					return 1;
				}
				if (order1 >= 0 && order2 < 0)
				{
					return -1;
				}
				result = positionComparer.Compare(siblingSource2, siblingSource1);
				if (result != 0)
				{
					return result;
				}
				result = sideComparer.Compare(sibling2, sibling1);
				if (result != 0)
				{
					return result;
				}
				result = offsetComparer.Compare(sibling2, sibling1);
				if (result != 0)
				{
					return result;
				}
				return aA0I.a(target1.mApJ(), target2.mApJ()) * order1;
			}
		}

		/// <summary>
		/// Orders edges at the target end only: by target position, then target side, target offset
		/// and edge index. Unlayered targets fall back to in-chain neighbours exactly as in RqlF.
		/// The source-end side and offset steps that RqlF applies first are absent.
		/// </summary>
		internal sealed class pqlb : IComparer<object>, aA0I.pA6A
		{
			private readonly IComparer<object> layerComparer;

			private readonly IComparer<object> positionComparer;

			private readonly IComparer<object> sideComparer;

			private readonly IComparer<object> offsetComparer;

			private readonly IComparer<object> oppositeSideComparer;

			private IComparer<object> oppositeOffsetComparer;

			private readonly int[] layerIndices;

			internal pqlb(int[] layerIndices, IComparer<object> layerComparer, IComparer<object> positionComparer, IComparer<object> sideComparer, IComparer<object> offsetComparer, IComparer<object> oppositeSideComparer, IComparer<object> oppositeOffsetComparer)
			{
				this.layerIndices = layerIndices;
				this.layerComparer = layerComparer;
				this.positionComparer = positionComparer;
				this.sideComparer = sideComparer;
				this.offsetComparer = offsetComparer;
				this.oppositeOffsetComparer = oppositeOffsetComparer;
				this.oppositeSideComparer = oppositeSideComparer;
			}

			/// <summary>
			/// Returns the current target-offset tie-breaker.
			/// </summary>
			internal IComparer<object> a()
			{
				return oppositeOffsetComparer;
			}

			/// <summary>
			/// Replaces the target-offset tie-breaker used by later comparisons.
			/// </summary>
			internal void a(IComparer<object> comparer)
			{
				oppositeOffsetComparer = comparer;
			}

			public int Compare(object x, object y)
			{
				Edge edge1 = (Edge)x;
				Edge edge2 = (Edge)y;
				rAp6 source1 = edge1.Source;
				rAp6 source2 = edge2.Source;
				rAp6 target1 = edge1.Target;
				rAp6 target2 = edge2.Target;
				int result;
				if (layerIndices[target1.mApJ()] >= 0)
				{
					if (layerIndices[target2.mApJ()] >= 0)
					{
						result = positionComparer.Compare(target1, target2);
						if (result != 0)
						{
							return result;
						}
						result = oppositeSideComparer.Compare(edge1, edge2);
						if (result != 0)
						{
							return result;
						}
						result = oppositeOffsetComparer.Compare(edge1, edge2);
						if (result != 0)
						{
							return result;
						}
						return aA0I.a(edge1.nAyb(), edge2.nAyb());
					}
					Edge otherEdge = edge2.cAyg ?? edge2.vAyX;
					return positionComparer.Compare(source2, otherEdge.Source);
				}
				Edge sibling1 = edge1.cAyg ?? edge1.vAyX;
				rAp6 siblingSource1 = sibling1.Source;
				if (layerIndices[target2.mApJ()] >= 0)
				{
					return positionComparer.Compare(siblingSource1, source1);
				}
				Edge sibling2 = edge2.cAyg ?? edge2.vAyX;
				rAp6 siblingSource2 = sibling2.Source;
				int order1 = positionComparer.Compare(source1, siblingSource1);
				int order2 = positionComparer.Compare(source2, siblingSource2);
				if (order1 < 0 && order2 > 0)
				{
					return 1;
				}
				if (order1 >= 0 && order2 < 0)
				{
					return -1;
				}
				result = positionComparer.Compare(siblingSource2, siblingSource1);
				if (result != 0)
				{
					return result;
				}
				result = sideComparer.Compare(sibling2, sibling1);
				if (result != 0)
				{
					return result;
				}
				result = offsetComparer.Compare(sibling2, sibling1);
				if (result != 0)
				{
					return result;
				}
				return aA0I.a(target1.mApJ(), target2.mApJ()) * order1;
			}
		}

		/// <summary>
		/// Mirror of OutEdgeComparer for in-edges. Edges into the same target are ordered by side,
		/// then by offset. Otherwise targets are compared by position, and an unlayered target is
		/// handled through the source of a neighbouring in-chain edge (cAyg, else vAyX).
		/// </summary>
		internal sealed class InEdgeComparer : IComparer<object>, aA0I.pA6A
		{
			internal readonly IComparer<object> positionComparer;

			internal readonly IComparer<object> sideComparer;

			internal readonly IComparer<object> offsetComparer;

			internal readonly int[] layerIndices;

			internal InEdgeComparer(int[] layerIndices, IComparer<object> positionComparer, IComparer<object> sideComparer, IComparer<object> offsetComparer)
			{
				this.layerIndices = layerIndices;
				this.positionComparer = positionComparer;
				this.sideComparer = sideComparer;
				this.offsetComparer = offsetComparer;
			}

			public int Compare(object x, object y)
			{
				Edge edge1 = (Edge)x;
				Edge edge2 = (Edge)y;
				rAp6 target1 = edge1.Target;
				rAp6 target2 = edge2.Target;
				if (target1 == target2)
				{
					int sideOrder = sideComparer.Compare(edge1, edge2);
					if (sideOrder != 0)
					{
						return sideOrder;
					}
					return offsetComparer.Compare(edge1, edge2);
				}
				if (layerIndices[target1.mApJ()] >= 0)
				{
					if (layerIndices[target2.mApJ()] >= 0)
					{
						return positionComparer.Compare(target1, target2);
					}
					// Requires edge2 to have a cAyg or a vAyX edge whenever its target has a
					// negative layer entry.
					Edge otherEdge = edge2.cAyg ?? edge2.vAyX;
					return positionComparer.Compare(edge2.Source, otherEdge.Source);
				}
				Edge sibling1 = edge1.cAyg ?? edge1.vAyX;
				rAp6 siblingSource1 = sibling1.Source;
				if (layerIndices[target2.mApJ()] >= 0)
				{
					return positionComparer.Compare(siblingSource1, edge1.Source);
				}
				Edge sibling2 = edge2.cAyg ?? edge2.vAyX;
				rAp6 siblingSource2 = sibling2.Source;
				int order1 = positionComparer.Compare(edge1.Source, siblingSource1);
				int order2 = positionComparer.Compare(edge2.Source, siblingSource2);
				if (order1 < 0 && order2 > 0)
				{
					return 1;
				}
				if (order1 >= 0 && order2 < 0)
				{
					return -1;
				}
				int comparison = positionComparer.Compare(siblingSource2, siblingSource1);
				if (comparison != 0)
				{
					return comparison;
				}
				comparison = sideComparer.Compare(sibling2, sibling1);
				if (comparison != 0)
				{
					return comparison;
				}
				comparison = offsetComparer.Compare(sibling2, sibling1);
				if (comparison != 0)
				{
					return comparison;
				}
				// The final tie-break uses target node indices, scaled by order1 as in
				// OutEdgeComparer.
				return aA0I.a(target1.mApJ(), target2.mApJ()) * order1;
			}
		}

		/// <summary>
		/// Mirror of RqlF with the ends swapped. It orders first at the target end (side through
		/// aqqy.a, then offset), then at the source end by position, source side, source offset and
		/// edge index. Unlayered sources are handled through out-chain neighbours (gAyd, else
		/// YAyo).
		/// </summary>
		internal sealed class KqlX : IComparer<object>, aA0I.pA6A
		{
			private readonly IComparer<object> layerComparer;

			private readonly IComparer<object> positionComparer;

			private readonly IComparer<object> sideComparer;

			private readonly IComparer<object> offsetComparer;

			private readonly IComparer<object> oppositeSideComparer;

			private IComparer<object> oppositeOffsetComparer;

			private readonly int[] layerIndices;

			private readonly pVhg layoutData;

			internal KqlX(int[] layerIndices, IComparer<object> layerComparer, IComparer<object> positionComparer, IComparer<object> sideComparer, IComparer<object> offsetComparer, IComparer<object> oppositeSideComparer, IComparer<object> oppositeOffsetComparer, pVhg layoutData)
			{
				this.layerIndices = layerIndices;
				this.layoutData = layoutData;
				this.layerComparer = layerComparer;
				this.positionComparer = positionComparer;
				this.sideComparer = sideComparer;
				this.offsetComparer = offsetComparer;
				this.oppositeOffsetComparer = oppositeOffsetComparer;
				this.oppositeSideComparer = oppositeSideComparer;
			}

			/// <summary>
			/// Returns the current source-offset tie-breaker.
			/// </summary>
			public IComparer<object> a()
			{
				return oppositeOffsetComparer;
			}

			/// <summary>
			/// Replaces the source-offset tie-breaker used by later comparisons.
			/// </summary>
			public void a(IComparer<object> comparer)
			{
				oppositeOffsetComparer = comparer;
			}

			public int Compare(object x, object y)
			{
				Edge edge1 = (Edge)x;
				Edge edge2 = (Edge)y;
				rAp6 target1 = edge1.Target;
				rAp6 target2 = edge2.Target;
				int result = aqqy.a(edge1, edge2, sideComparer, layerIndices, layoutData);
				if (result != 0)
				{
					return result;
				}
				result = offsetComparer.Compare(edge1, edge2);
				if (result != 0)
				{
					return result;
				}
				rAp6 source1 = edge1.Source;
				rAp6 source2 = edge2.Source;
				if (layerIndices[source1.mApJ()] >= 0)
				{
					if (layerIndices[source2.mApJ()] >= 0)
					{
						result = positionComparer.Compare(source1, source2);
						if (result != 0)
						{
							return result;
						}
						result = oppositeSideComparer.Compare(edge1, edge2);
						if (result != 0)
						{
							return result;
						}
						result = oppositeOffsetComparer.Compare(edge1, edge2);
						if (result != 0)
						{
							return result;
						}
						return aA0I.a(edge1.nAyb(), edge2.nAyb());
					}
					Edge otherEdge = edge2.gAyd ?? edge2.YAyo;
					return positionComparer.Compare(target2, otherEdge.Target);
				}
				Edge sibling1 = edge1.gAyd ?? edge1.YAyo;
				rAp6 siblingTarget1 = sibling1.Target;
				if (layerIndices[source2.mApJ()] >= 0)
				{
					return positionComparer.Compare(siblingTarget1, target1);
				}
				Edge sibling2 = edge2.gAyd ?? edge2.YAyo;
				rAp6 siblingTarget2 = sibling2.Target;
				int order1 = positionComparer.Compare(target1, siblingTarget1);
				int order2 = positionComparer.Compare(target2, siblingTarget2);
				if (order1 < 0 && order2 > 0)
				{
					return 1;
				}
				if (order1 >= 0 && order2 < 0)
				{
					return -1;
				}
				result = positionComparer.Compare(siblingTarget2, siblingTarget1);
				if (result != 0)
				{
					return result;
				}
				result = sideComparer.Compare(sibling2, sibling1);
				if (result != 0)
				{
					return result;
				}
				result = offsetComparer.Compare(sibling2, sibling1);
				if (result != 0)
				{
					return result;
				}
				return aA0I.a(source1.mApJ(), source2.mApJ()) * order1;
			}
		}

		/// <summary>
		/// Mirror of pqlb for the source end. It compares source positions, then source side,
		/// source offset and edge index, with unlayered sources handled through out-chain
		/// neighbours and no leading target-end step.
		/// </summary>
		internal sealed class xqla : IComparer<object>, aA0I.pA6A
		{
			private readonly IComparer<object> layerComparer;

			private readonly IComparer<object> positionComparer;

			private readonly IComparer<object> sideComparer;

			private readonly IComparer<object> offsetComparer;

			private readonly IComparer<object> oppositeSideComparer;

			private IComparer<object> oppositeOffsetComparer;

			private readonly int[] layerIndices;

			internal xqla(int[] layerIndices, IComparer<object> layerComparer, IComparer<object> positionComparer, IComparer<object> sideComparer, IComparer<object> offsetComparer, IComparer<object> oppositeSideComparer, IComparer<object> oppositeOffsetComparer)
			{
				this.layerIndices = layerIndices;
				this.layerComparer = layerComparer;
				this.positionComparer = positionComparer;
				this.sideComparer = sideComparer;
				this.offsetComparer = offsetComparer;
				this.oppositeOffsetComparer = oppositeOffsetComparer;
				this.oppositeSideComparer = oppositeSideComparer;
			}

			internal IComparer<object> a()
			{
				return oppositeOffsetComparer;
			}

			internal void a(IComparer<object> comparer)
			{
				oppositeOffsetComparer = comparer;
			}

			public int Compare(object x, object y)
			{
				Edge edge1 = (Edge)x;
				Edge edge2 = (Edge)y;
				rAp6 target1 = edge1.Target;
				rAp6 target2 = edge2.Target;
				rAp6 source1 = edge1.Source;
				rAp6 source2 = edge2.Source;
				int result;
				if (layerIndices[source1.mApJ()] >= 0)
				{
					if (layerIndices[source2.mApJ()] >= 0)
					{
						result = positionComparer.Compare(source1, source2);
						if (result != 0)
						{
							return result;
						}
						result = oppositeSideComparer.Compare(edge1, edge2);
						if (result != 0)
						{
							return result;
						}
						result = oppositeOffsetComparer.Compare(edge1, edge2);
						if (result != 0)
						{
							return result;
						}
						return aA0I.a(edge1.nAyb(), edge2.nAyb());
					}
					Edge otherEdge = edge2.gAyd ?? edge2.YAyo;
					return positionComparer.Compare(target2, otherEdge.Target);
				}
				Edge sibling1 = edge1.gAyd ?? edge1.YAyo;
				rAp6 siblingTarget1 = sibling1.Target;
				if (layerIndices[source2.mApJ()] >= 0)
				{
					return positionComparer.Compare(siblingTarget1, target1);
				}
				Edge sibling2 = edge2.gAyd ?? edge2.YAyo;
				rAp6 siblingTarget2 = sibling2.Target;
				int order1 = positionComparer.Compare(target1, siblingTarget1);
				int order2 = positionComparer.Compare(target2, siblingTarget2);
				if (order1 < 0 && order2 > 0)
				{
					return 1;
				}
				if (order1 >= 0 && order2 < 0)
				{
					return -1;
				}
				result = positionComparer.Compare(siblingTarget2, siblingTarget1);
				if (result != 0)
				{
					return result;
				}
				result = sideComparer.Compare(sibling2, sibling1);
				if (result != 0)
				{
					return result;
				}
				result = offsetComparer.Compare(sibling2, sibling1);
				if (result != 0)
				{
					return result;
				}
				return aA0I.a(source1.mApJ(), source2.mApJ()) * order1;
			}
		}

		/// <summary>
		/// Compares two nodes by positions[mApJ()]. Nodes that the filling factory never reached
		/// keep whatever the array held.
		/// </summary>
		internal sealed class PositionComparer : IComparer<object>
		{
			internal readonly int[] positions;

			internal PositionComparer(int[] positions)
			{
				this.positions = positions;
			}

			public int Compare(object x, object y)
			{
				return aA0I.a(positions[((rAp6)x).mApJ()], positions[((rAp6)y).mApJ()]);
			}
		}

		/// <summary>
		/// A side of -2 on either edge makes the result 0. Only two sides other than -2 are passed
		/// to aA0I.a.
		/// </summary>
		internal sealed class SideComparerAnyEqual : IComparer<object>, aA0I.pA6A
		{
			internal readonly sbyte[] sides;

			internal SideComparerAnyEqual(sbyte[] sides)
			{
				this.sides = sides;
			}

			public int Compare(object x, object y)
			{
				sbyte side1 = sides[((Edge)x).nAyb()];
				sbyte side2 = sides[((Edge)y).nAyb()];
				if (side1 == -2 || side2 == -2)
				{
					return 0;
				}
				return aA0I.a(side1, side2);
			}
		}

		/// <summary>
		/// Side -2 sorts before every other side, and two -2 entries tie.
		/// </summary>
		internal sealed class SideComparerAnyFirst : IComparer<object>
		{
			internal readonly sbyte[] sides;

			internal SideComparerAnyFirst(sbyte[] sides)
			{
				this.sides = sides;
			}

			public int Compare(object x, object y)
			{
				sbyte side1 = sides[((Edge)x).nAyb()];
				sbyte side2 = sides[((Edge)y).nAyb()];
				if (side1 == -2)
				{
					return side2 != -2 ? -1 : 0;
				}
				if (side2 == -2)
				{
					return 1;
				}
				return aA0I.a(side1, side2);
			}
		}

		/// <summary>
		/// Side -2 sorts after every other side, and two -2 entries tie.
		/// </summary>
		internal sealed class SideComparerAnyLast : IComparer<object>
		{
			internal readonly sbyte[] sides;

			internal SideComparerAnyLast(sbyte[] sides)
			{
				this.sides = sides;
			}

			public int Compare(object x, object y)
			{
				sbyte side1 = sides[((Edge)x).nAyb()];
				sbyte side2 = sides[((Edge)y).nAyb()];
				if (side1 == -2)
				{
					return side2 != -2 ? 1 : 0;
				}
				if (side2 == -2)
				{
					return -1;
				}
				return aA0I.a(side1, side2);
			}
		}

		/// <summary>
		/// Side -2 is compared as if it were 0. Against -1 it acts like a 0 facing -1, and against
		/// an actual 0 it ties.
		/// </summary>
		internal sealed class SideComparerAnyCentered : IComparer<object>
		{
			internal readonly sbyte[] sides;

			internal SideComparerAnyCentered(sbyte[] sides)
			{
				this.sides = sides;
			}

			public int Compare(object x, object y)
			{
				sbyte side1 = sides[((Edge)x).nAyb()];
				sbyte side2 = sides[((Edge)y).nAyb()];
				if (side1 == -2)
				{
					return side2 != -2 ? aA0I.a(0, side2) : 0;
				}
				if (side2 == -2)
				{
					return aA0I.a(side1, 0);
				}
				return aA0I.a(side1, side2);
			}
		}

		/// <summary>
		/// Offsets of 0 or less count as unset and tie with any offset; only two positive offsets
		/// are passed to aA0I.a.
		/// </summary>
		internal sealed class OffsetComparerUnsetEqual : IComparer<object>
		{
			internal readonly int[] offsets;

			internal OffsetComparerUnsetEqual(int[] offsets)
			{
				this.offsets = offsets;
			}

			public int Compare(object x, object y)
			{
				int offset1 = offsets[((Edge)x).nAyb()];
				int offset2 = offsets[((Edge)y).nAyb()];
				if (offset1 > 0 && offset2 > 0)
				{
					return aA0I.a(offset1, offset2);
				}
				return 0;
			}
		}

		/// <summary>
		/// An unset offset (0 or less) sorts before any positive one, and two unset offsets tie.
		/// </summary>
		internal sealed class OffsetComparerUnsetFirst : IComparer<object>
		{
			internal readonly int[] offsets;

			internal OffsetComparerUnsetFirst(int[] offsets)
			{
				this.offsets = offsets;
			}

			public int Compare(object x, object y)
			{
				int offset1 = offsets[((Edge)x).nAyb()];
				int offset2 = offsets[((Edge)y).nAyb()];
				if (offset1 <= 0)
				{
					return offset2 > 0 ? -1 : 0;
				}
				if (offset2 <= 0)
				{
					return 1;
				}
				return aA0I.a(offset1, offset2);
			}
		}

		/// <summary>
		/// An unset offset (0 or less) sorts after any positive one, and two unset offsets tie.
		/// </summary>
		internal sealed class OffsetComparerUnsetLast : IComparer<object>
		{
			internal readonly int[] offsets;

			internal OffsetComparerUnsetLast(int[] offsets)
			{
				this.offsets = offsets;
			}

			public int Compare(object x, object y)
			{
				int offset1 = offsets[((Edge)x).nAyb()];
				int offset2 = offsets[((Edge)y).nAyb()];
				if (offset1 <= 0)
				{
					return offset2 > 0 ? 1 : 0;
				}
				if (offset2 <= 0)
				{
					return -1;
				}
				return aA0I.a(offset1, offset2);
			}
		}

		/// <summary>
		/// A negative entry l decodes to -(l + 1): -1 becomes 0 and -4 becomes 3. An encoded node
		/// therefore ties with a node stored directly at the decoded layer.
		/// </summary>
		internal sealed class LayerComparer : IComparer<object>
		{
			internal readonly int[] layerIndices;

			internal LayerComparer(int[] layerIndices)
			{
				this.layerIndices = layerIndices;
			}

			public int Compare(object x, object y)
			{
				int layer1 = layerIndices[((rAp6)x).mApJ()];
				int layer2 = layerIndices[((rAp6)y).mApJ()];
				if (layer1 < 0)
				{
					layer1 = -(layer1 + 1);
				}
				if (layer2 < 0)
				{
					layer2 = -(layer2 + 1);
				}
				return aA0I.a(layer1, layer2);
			}
		}

		internal sealed class PortCoordinateComparer : IComparer<object>
		{
			internal bool atSource;

			internal bool useX;

			internal LqyC layout;

			internal PortCoordinateComparer(LqyC layout, bool atSource, bool useX)
			{
				this.atSource = atSource;
				this.layout = layout;
				this.useX = useX;
			}

			/// <summary>
			/// The arguments are bound swapped (edge1 comes from y), so uA6H receives y's
			/// coordinate first. Any order it yields for (x, y) is therefore reversed.
			/// </summary>
			public int Compare(object x, object y)
			{
				Edge edge1 = (Edge)y;
				Edge edge2 = (Edge)x;
				if (atSource)
				{
					if (useX)
					{
						return aA0I.uA6H(layout.Fja2(edge1).rhp3, layout.Fja2(edge2).rhp3);
					}
					return aA0I.uA6H(layout.Fja2(edge1).LhpO, layout.Fja2(edge2).LhpO);
				}
				if (useX)
				{
					return aA0I.uA6H(layout.Wjab(edge1).rhp3, layout.Wjab(edge2).rhp3);
				}
				return aA0I.uA6H(layout.Wjab(edge1).LhpO, layout.Wjab(edge2).LhpO);
			}
		}

		/// <summary>
		/// Precomputes a float key for each out-edge of each node in layerList: the node's position
		/// in its layer plus a small offset from the source point. Keys are indexed by edge index
		/// in an array sized by layout.vAmy(), and edges not reached keep key 0.
		/// </summary>
		internal sealed class pqhU : IComparer<object>
		{
			private readonly float[] keys;

			public pqhU(LqyC layout, TVhJ layerList, pVhg layoutData)
			{
				keys = new float[layout.vAmy()];
				for (int layer = 0; layer < layerList.Size(); layer++)
				{
					UVhs layerData = layerList.Hjgy(layer);
					int position = 0;
					for (HhGx cell = layerData.fj5h.kqOD; cell != null; cell = cell.ShGg(), position++)
					{
						for (Edge edge = ((rAp6)cell.AhGX).GApt; edge != null; edge = edge.gAyd)
						{
							// Every out-edge reached needs edge data from Ajgf, because its result
							// is used without a null check.
							Jlly constraint = layoutData.Ajgf(edge).yjt7();
							fhpl point = layout.Fja2(edge);
							float offset;
							// Unconstrained edges and sides other than East or West use
							// rhp3/10000. East uses 0.3 − LhpO/10000, and West uses −0.3 +
							// LhpO/10000. For example, position 2 on East with LhpO 500 gives 2 +
							// 0.3 − 0.05 = 2.25.
							if (constraint == null || constraint.vjIS())
							{
								offset = (float)(point.rhp3 / 10000d);
							}
							else
							{
								switch (constraint.BjIn())
								{
								case PortSide.East:
									offset = 0.3f - (float)(point.LhpO / 10000d);
									break;
								case PortSide.West:
									offset = -0.3f + (float)(point.LhpO / 10000d);
									break;
								default:
									offset = (float)(point.rhp3 / 10000d);
									break;
								}
							}
							keys[edge.nAyb()] = position + offset;
						}
					}
				}
			}

			public int Compare(object x, object y)
			{
				return aA0I.uA6H(keys[((Edge)x).nAyb()], keys[((Edge)y).nAyb()]);
			}
		}

		/// <summary>
		/// Computes the same source-end offsets as pqhU on demand, per comparison. The base value
		/// is GjgK() of the source node's data instead of the position counted along the layer.
		/// </summary>
		internal sealed class kqhT : IComparer<object>
		{
			private readonly pVhg layoutData;

			private readonly LqyC layout;

			private readonly TVhJ layerList;

			public kqhT(LqyC layout, TVhJ layerList, pVhg layoutData)
			{
				this.layout = layout;
				this.layoutData = layoutData;
				this.layerList = layerList;
			}

			/// <summary>
			/// The key is GjgK() of the source plus an offset built by the same East/West/rhp3 rule
			/// as pqhU.
			/// </summary>
			internal float a(Edge edge)
			{
				Jlly constraint = layoutData.Ajgf(edge).yjt7();
				float offset;
				fhpl point = layout.Fja2(edge);
				if (constraint == null || constraint.vjIS())
				{
					offset = (float)(point.rhp3 / 10000d);
				}
				else
				{
					switch (constraint.BjIn())
					{
					case PortSide.East:
						offset = 0.3f - (float)(point.LhpO / 10000d);
						break;
					case PortSide.West:
						offset = -0.3f + (float)(point.LhpO / 10000d);
						break;
					default:
						offset = (float)(point.rhp3 / 10000d);
						break;
					}
				}
				return layoutData.rjgw(edge.Source).GjgK() + offset;
			}

			/// <summary>
			/// Only edge1's target type is checked. If it is SourceProxy, an edge whose source has
			/// that type sorts before one whose source does not; for TargetProxy it sorts after.
			/// When both sources match the type, or neither does, the keys decide.
			/// </summary>
			public int Compare(object x, object y)
			{
				Edge edge1 = (Edge)x;
				Edge edge2 = (Edge)y;
				NodeDataType type = layoutData.rjgw(edge1.Target).Wjg7;
				if (type == NodeDataType.SourceProxy || type == NodeDataType.TargetProxy)
				{
					bool isSourceProxy = type == NodeDataType.SourceProxy;
					oVhv sourceData1 = layoutData.rjgw(edge1.Source);
					oVhv sourceData2 = layoutData.rjgw(edge2.Source);
					if (sourceData1.Wjg7 == type && sourceData2.Wjg7 != type)
					{
						return isSourceProxy ? -1 : 1;
					}
					if (sourceData1.Wjg7 != type && sourceData2.Wjg7 == type)
					{
						return isSourceProxy ? 1 : -1;
					}
				}
				return aA0I.uA6H(a(edge1), a(edge2));
			}
		}

		/// <summary>
		/// In-edge counterpart of pqhU, keyed on the target point. The East and West signs are
		/// reversed: East gives 0.3 + LhpO/10000 and West gives −0.3 − LhpO/10000. For example,
		/// position 1 on West with LhpO 200 gives 1 − 0.3 − 0.02 = 0.68.
		/// </summary>
		internal sealed class oqhB : IComparer<object>
		{
			private readonly float[] keys;

			public oqhB(LqyC layout, TVhJ layerList, pVhg layoutData)
			{
				keys = new float[layout.vAmy()];
				for (int layer = 0; layer < layerList.Size(); layer++)
				{
					UVhs layerData = layerList.Hjgy(layer);
					int position = 0;
					for (HhGx cell = layerData.fj5h.kqOD; cell != null; cell = cell.ShGg(), position++)
					{
						for (Edge edge = ((rAp6)cell.AhGX).CApn; edge != null; edge = edge.cAyg)
						{
							Jlly constraint = layoutData.Ajgf(edge).yjtk();
							fhpl point = layout.Wjab(edge);
							float offset;
							if (constraint == null || constraint.vjIS())
							{
								offset = (float)(point.rhp3 / 10000d);
							}
							else
							{
								switch (constraint.BjIn())
								{
								case PortSide.East:
									offset = 0.3f + (float)(point.LhpO / 10000d);
									break;
								case PortSide.West:
									offset = -0.3f - (float)(point.LhpO / 10000d);
									break;
								default:
									offset = (float)(point.rhp3 / 10000d);
									break;
								}
							}
							keys[edge.nAyb()] = position + offset;
						}
					}
				}
			}

			public int Compare(object x, object y)
			{
				return aA0I.uA6H(keys[((Edge)x).nAyb()], keys[((Edge)y).nAyb()]);
			}
		}

		/// <summary>
		/// In-edge counterpart of kqhT. The base is GjgK() of the target's data, and the offset
		/// follows the rule in oqhB.
		/// </summary>
		internal sealed class Rqhe : IComparer<object>
		{
			private readonly pVhg layoutData;

			private readonly LqyC layout;

			private readonly TVhJ layerList;

			public Rqhe(LqyC layout, TVhJ layerList, pVhg layoutData)
			{
				this.layout = layout;
				this.layoutData = layoutData;
				this.layerList = layerList;
			}

			internal float a(Edge edge)
			{
				Jlly constraint = layoutData.Ajgf(edge).yjtk();
				float offset;
				fhpl point = layout.Wjab(edge);
				if (constraint == null || constraint.vjIS())
				{
					offset = (float)(point.rhp3 / 10000d);
				}
				else
				{
					switch (constraint.BjIn())
					{
					case PortSide.East:
						offset = 0.3f + (float)(point.LhpO / 10000d);
						break;
					case PortSide.West:
						offset = -0.3f - (float)(point.LhpO / 10000d);
						break;
					default:
						offset = (float)(point.rhp3 / 10000d);
						break;
					}
				}
				return layoutData.rjgw(edge.Target).GjgK() + offset;
			}

			/// <summary>
			/// Only edge1's source type is checked, and the proxy rule is the reverse of kqhT.
			/// Under SourceProxy, an edge whose target has that type sorts after; under TargetProxy
			/// it sorts before. Otherwise the keys decide.
			/// </summary>
			public int Compare(object x, object y)
			{
				Edge edge1 = (Edge)x;
				Edge edge2 = (Edge)y;
				NodeDataType type = layoutData.rjgw(edge1.Source).Wjg7;
				if (type == NodeDataType.SourceProxy || type == NodeDataType.TargetProxy)
				{
					bool isSourceProxy = type == NodeDataType.SourceProxy;
					oVhv targetData1 = layoutData.rjgw(edge1.Target);
					oVhv targetData2 = layoutData.rjgw(edge2.Target);
					if (targetData1.Wjg7 == type && targetData2.Wjg7 != type)
					{
						return isSourceProxy ? 1 : -1;
					}
					if (targetData1.Wjg7 != type && targetData2.Wjg7 == type)
					{
						return isSourceProxy ? -1 : 1;
					}
				}
				return aA0I.uA6H(a(edge1), a(edge2));
			}
		}
	}
}
