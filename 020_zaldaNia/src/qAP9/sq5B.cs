/*
 * Compacts a tree drawing by shortening, one at a time, the incoming edge of each non-root node.
 * It shifts that node's whole subtree by halving steps and keeps a step only if the edge stays
 * long enough and no new overlap appears. Yji9 drives the run: it reads the shape, label-box and
 * multi-edge data providers and computes depth, subtree-area and angular-order maps. It sorts the
 * nodes with mqo3, builds one kq5a element per node, label box, edge and extra edge segment, and
 * records the overlaps already present. CompactEdge then uses CollectElements, IsValidMove and
 * HasOverlap, which share element state (outline, old box, moving flag) across calls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace qAP9
{
	internal class sq5B : bAT6
	{
		/// <summary>
		/// One collision element. kind 0 means userData is an rAp6 node, kind 1 an edge and kind 2
		/// a label box of a node. For nodes, oldBox holds the node box; for labels, it holds the
		/// label's offset relative to the node position.
		/// </summary>
		internal class kq5a : pAuO
		{
			/// <summary>
			/// Unique per element (CreateElements numbers them from 1), and the only value used by
			/// Equals and GetHashCode.
			/// </summary>
			internal int id;

			private object userData;

			/// <summary>
			/// Cached geometry used for intersection tests through sjev(). Elements of kind 0 or 2
			/// hold a box here, and edges hold a segment. It is refreshed by CollectElements and
			/// HasOverlap before each overlap check.
			/// </summary>
			private pAuO outline;

			private sbyte kind;

			private vAxE oldBox;

			/// <summary>
			/// Set when the element belongs to the subtree being shifted; ExactlyOneMoving and the
			/// candidate filter in HasOverlap read it.
			/// </summary>
			private bool moving;

			/// <summary>
			/// Set only for extra multi-edge segments (kind 1), so that the segment can be
			/// recomputed from current node positions.
			/// </summary>
			private oqoP segment;

			private readonly sq5B owner;

			/// <summary>
			/// Edges (kind 1) never keep the oldBox argument; node and label elements do.
			/// </summary>
			public kq5a(sq5B owner, object userData, int id, pAuO outline, vAxE oldBox, sbyte kind)
			{
				this.owner = owner;
				this.oldBox = null;
				segment = null;
				this.id = id;
				this.userData = userData;
				this.outline = outline;
				this.kind = kind;
				if (kind != 1)
				{
					this.oldBox = oldBox;
				}
			}

			public kq5a(sq5B owner, object userData, int id, pAuO outline, sbyte kind)
			{
				this.owner = owner;
				oldBox = null;
				segment = null;
				this.id = id;
				this.userData = userData;
				this.outline = outline;
				this.kind = kind;
			}

			/// <summary>
			/// A segment passed with any kind other than 1 is dropped, so a() reports true only for
			/// edge elements made from multi-edge segments.
			/// </summary>
			public kq5a(sq5B owner, object userData, int id, pAuO outline, sbyte kind, oqoP segment)
			{
				this.owner = owner;
				oldBox = null;
				this.segment = null;
				this.id = id;
				this.userData = userData;
				this.outline = outline;
				this.kind = kind;
				if (kind == 1)
				{
					this.segment = segment;
				}
			}

			public virtual bool a()
			{
				return segment != null;
			}

			[SpecialName]
			public virtual oqoP b()
			{
				return segment;
			}

			[SpecialName]
			public virtual bool c()
			{
				return moving;
			}

			[SpecialName]
			public virtual void a(bool newMoving)
			{
				moving = newMoving;
			}

			/// <summary>
			/// True only for a node element that is currently moving.
			/// </summary>
			[SpecialName]
			public virtual bool d()
			{
				if (moving)
				{
					return kind == 0;
				}
				return false;
			}

			[SpecialName]
			public virtual vAxE e()
			{
				return oldBox;
			}

			[SpecialName]
			public virtual void a(vAxE newOldBox)
			{
				oldBox = newOldBox;
			}

			[SpecialName]
			public virtual void a(pAuO newOutline)
			{
				outline = newOutline;
			}

			[SpecialName]
			public virtual bool f()
			{
				return kind == 0;
			}

			[SpecialName]
			public virtual bool g()
			{
				return kind == 1;
			}

			[SpecialName]
			public virtual bool h()
			{
				return kind == 2;
			}

			[SpecialName]
			public virtual object i()
			{
				return userData;
			}

			[SpecialName]
			public virtual pAuO j()
			{
				return outline;
			}

			[SpecialName]
			public virtual sbyte k()
			{
				return kind;
			}

			/// <summary>
			/// Bounding box of the cached outline, used for all coarse intersection tests.
			/// </summary>
			[SpecialName]
			public virtual vAxE sjev()
			{
				return outline.Oje4;
			}

			/// <summary>
			/// Two elements are equal when their ids match, whatever their geometry.
			/// </summary>
			public override bool Equals(object obj)
			{
				return obj is kq5a && ((kq5a)obj).id == id;
			}

			public override int GetHashCode()
			{
				return id;
			}
		}

		/// <summary>
		/// Unordered pair of elements, used as the key of initialOverlaps so that a pair is found
		/// in either order.
		/// </summary>
		internal class xqoH
		{
			internal kq5a first;

			internal kq5a second;

			private readonly sq5B owner;

			public xqoH(sq5B owner, kq5a first, kq5a second)
			{
				this.owner = owner;
				this.first = first;
				this.second = second;
			}

			/// <summary>
			/// Matches (a,b) against both (a,b) and (b,a) by id. For example, ids (3,7) equal (7,3)
			/// but not (3,8).
			/// </summary>
			public override bool Equals(object obj)
			{
				if (obj is xqoH)
				{
					xqoH other = (xqoH)obj;
					if (first.id == other.first.id && second.id == other.second.id)
					{
						return true;
					}
					if (first.id != other.second.id)
					{
						return false;
					}
					return second.id == other.first.id;
				}
				return false;
			}

			/// <summary>
			/// XOR is symmetric, so both orders of a pair hash alike, matching Equals.
			/// </summary>
			public override int GetHashCode()
			{
				int firstHash = first.GetHashCode();
				int secondHash = second.GetHashCode();
				return firstHash ^ secondHash;
			}
		}

		/// <summary>
		/// Pair callback for lAu0.MAu6. In recording mode it stores every overlapping pair in
		/// owner.initialOverlaps. Otherwise it only sets overlapFound for an overlapping pair that
		/// was not recorded, so overlaps present before compaction never block a move.
		/// </summary>
		internal class Hqol : lAu0.wAuB
		{
			private bool overlapFound;

			private bool recording;

			private readonly sq5B owner;

			public Hqol(sq5B owner, bool recording)
			{
				this.owner = owner;
				this.recording = recording;
				overlapFound = false;
				// Recording starts from an empty set, so the recorded pairs are exactly those
				// found in this pass.
				if (recording)
				{
					this.owner.initialOverlaps.Clear();
				}
			}

			[SpecialName]
			public virtual bool a()
			{
				return overlapFound;
			}

			private bool IsNew(xqoH pair)
			{
				return !owner.initialOverlaps.ContainsKey(pair);
			}

			/// <summary>
			/// Filters by the bounding boxes of the two outlines first, then picks a precise test
			/// by the kinds of the pair. Outside recording, most tests also demand that exactly one
			/// of the two is moving, because pairs that move together or both stay put keep their
			/// relative placement.
			/// </summary>
			public virtual void Ej2q(object first, object second)
			{
				kq5a firstElement = (kq5a)first;
				kq5a secondElement = (kq5a)second;
				if (!vAxE.jAx2(firstElement.sjev(), secondElement.sjev()))
				{
					return;
				}
				xqoH pair = new xqoH(owner, firstElement, secondElement);
				bool overlaps;
				// Two label boxes whose bounds pass jAx2 always count as overlapping.
				if (firstElement.h() && secondElement.h())
				{
					overlaps = true;
				}
				else if (firstElement.h() || secondElement.h())
				{
					kq5a label = firstElement.h() ? firstElement : secondElement;
					kq5a other = firstElement.h() ? secondElement : firstElement;
					// Node against label uses NodeOverlapsLabel with no moving filter. Label
					// against edge casts the edge outline to AA4F and tests it with vjxN against
					// the label's box.
					if (other.f())
					{
						overlaps = owner.NodeOverlapsLabel(other, label);
					}
					else
					{
						overlaps = (recording || owner.ExactlyOneMoving(firstElement, secondElement)) && ((AA4F)other.j()).vjxN(label.j().Oje4);
					}
				}
				else if (firstElement.f() && secondElement.f())
				{
					// Node against node uses the enlarged boxes set by CollectElements and
					// HasOverlap, so this also enforces minimumNodeDistance.
					overlaps = (recording || owner.ExactlyOneMoving(firstElement, secondElement)) && owner.NodesOverlap(firstElement, secondElement);
				}
				else if (firstElement.g() && secondElement.g())
				{
					// Segments that belong to the same edge (same userData) are never counted
					// against each other, and neither are two edges for which NA4E returns null.
					overlaps = firstElement.i() != secondElement.i() && (recording || owner.ExactlyOneMoving(firstElement, secondElement)) && AA4F.NA4E((AA4F)firstElement.j(), (AA4F)secondElement.j()) != null;
				}
				else
				{
					// Only a node against an edge remains here. An edge never counts as
					// overlapping its own source or target node.
					kq5a nodeElement = firstElement.f() ? firstElement : secondElement;
					kq5a edgeElement = firstElement.g() ? firstElement : secondElement;
					rAp6 node = (rAp6)nodeElement.i();
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)edgeElement.i();
					overlaps = (object)edge.Source != node && (object)edge.Target != node && (recording || owner.ExactlyOneMoving(firstElement, secondElement)) && owner.NodeOverlapsSegment(node, (AA4F)edgeElement.j());
				}
				if (!overlaps)
				{
					return;
				}
				if (recording)
				{
					owner.initialOverlaps[pair] = pair;
				}
				else if (IsNew(pair))
				{
					overlapFound = true;
				}
			}
		}

		/// <summary>
		/// Segment of a multi-edge, stored as offsets from the current positions of the edge's
		/// source and target. The segment therefore follows those nodes when they are moved.
		/// </summary>
		internal class oqoP
		{
			private zaldaNia.Algorithms.Edge edge;

			private fhpl sourceOffset;

			private fhpl targetOffset;

			internal oqoP(zaldaNia.Algorithms.Edge newEdge, fhpl newSourceOffset, fhpl newTargetOffset)
			{
				edge = newEdge;
				sourceOffset = newSourceOffset;
				targetOffset = newTargetOffset;
			}

			/// <summary>
			/// Rebuilds the segment from the present JjK9 positions, so its result changes after
			/// every subtree shift.
			/// </summary>
			internal virtual AA4F a(LqyC graph)
			{
				fhpl source = graph.JjK9(edge.Source);
				fhpl target = graph.JjK9(edge.Target);
				return new AA4F(fhpl.Add(source, sourceOffset), fhpl.Add(target, targetOffset));
			}
		}

		/// <summary>
		/// Node order for compaction. Greater depth ranks first. At equal depth, a node whose size
		/// is more than 100 smaller ranks first, and otherwise the lower order value does. It
		/// returns 0 only when all three tie.
		/// </summary>
		internal class mqo3 : IComparer<object>, aA0I.pA6A
		{
			internal NqCc depths;

			internal NqCc sizes;

			internal NqCc orders;

			public mqo3(NqCc depths, NqCc sizes, NqCc orders)
			{
				this.depths = depths;
				this.sizes = sizes;
				this.orders = orders;
			}

			public virtual int Compare(object n1, object n2)
			{
				rAp6 first = (rAp6)n1;
				rAp6 second = (rAp6)n2;
				if (depths.GetInt(first) < depths.GetInt(second))
				{
					return 1;
				}
				if (depths.GetInt(first) > depths.GetInt(second))
				{
					return -1;
				}
				// Size differences of 100 or less are ignored. For example, 150 against 240 falls
				// through to orders, while 50 against 200 makes the 50 node rank first.
				if (IsMuchSmaller(sizes.GetInt(first), sizes.GetInt(second)))
				{
					return -1;
				}
				if (IsMuchSmaller(sizes.GetInt(second), sizes.GetInt(first)))
				{
					return 1;
				}
				if (orders.GetInt(first) < orders.GetInt(second))
				{
					return -1;
				}
				if (orders.GetInt(first) > orders.GetInt(second))
				{
					return 1;
				}
				return 0;
			}

			/// <summary>
			/// True when value is below other by more than 100. For value ≤ -1, the check is
			/// written as value + 100 &lt; other, which is the same bound. For example, value -30
			/// and other 80 give 70 &lt; 80, so the result is true.
			/// </summary>
			private bool IsMuchSmaller(int value, int other)
			{
				if (value >= other)
				{
					return false;
				}
				if (value <= -1)
				{
					return value + 100.0 < (double)other;
				}
				return 100.0 < (double)(other - value);
			}
		}

		/// <summary>
		/// Orders out-edges by the angle of their target around origin. Angles are measured from
		/// startAngle and rise through a full turn, and larger angles rank first.
		/// </summary>
		private sealed class AngleComparer : IComparer<object>
		{
			private readonly fhpl origin;

			private readonly double startAngle;

			private readonly sq5B owner;

			public AngleComparer(sq5B owner, fhpl origin, double startAngle)
			{
				this.owner = owner;
				this.origin = origin;
				this.startAngle = startAngle;
			}

			public int Compare(object x, object y)
			{
				fhpl firstTarget = owner.graph.JjK9(((zaldaNia.Algorithms.Edge)x).Target);
				fhpl secondTarget = owner.graph.JjK9(((zaldaNia.Algorithms.Edge)y).Target);
				double firstAngle = Angle(origin, firstTarget);
				// Atan2 gives angles in (-π, π]. Adding 2π to any angle below startAngle puts all
				// angles in [startAngle, startAngle + 2π). For example, with startAngle π/2, a
				// target at angle 0 becomes 2π and sorts before one at π.
				if (firstAngle < startAngle)
				{
					firstAngle += Math.PI * 2.0;
				}
				double secondAngle = Angle(origin, secondTarget);
				if (secondAngle < startAngle)
				{
					secondAngle += Math.PI * 2.0;
				}
				if (firstAngle < secondAngle)
				{
					return 1;
				}
				if (firstAngle > secondAngle)
				{
					return -1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Lower bound on edge length that IsValidMove enforces for the compacted edge and its
		/// multi-edge segments.
		/// </summary>
		private int minimumEdgeLength = 10;

		/// <summary>
		/// Margin added to moving node boxes and to the swept region. Yji9 raises it to at least 1.
		/// </summary>
		private int minimumNodeDistance = 10;

		/// <summary>
		/// Extra clearance required between a node and an edge segment in NodeOverlapsSegment. Yji9
		/// raises it to at least 1.
		/// </summary>
		private int minimumEdgeDistance = 1;

		private LqyC graph;

		/// <summary>
		/// Overlapping pairs found in the layout before any move. HasOverlap ignores these pairs.
		/// </summary>
		private Bqwq initialOverlaps;

		private IDataProvider nodeShapes;

		private IDataProvider nodeLabelBoxes;

		private IDataProvider multiEdgeSegments;

		/// <summary>
		/// Slots of the two-list array built by CollectElements: slot 1 holds the nearby elements
		/// and slot 0 (movedIndex's default) the moved elements.
		/// </summary>
		private sbyte nearbyIndex = 1;

		private sbyte movedIndex;

		/// <summary>
		/// Data provider keys under which Yji9 reads, from the graph, the node shape code, the
		/// label boxes of each node and the extra segments of each multi-edge.
		/// </summary>
		public static readonly ThhK<int> Eq5e = new ThhK<int>(typeof(sq5B), "TreeCompactor", "NodeShapeDpKey");

		public static readonly ThhK<qqOh> Oq52 = new ThhK<qqOh>(typeof(sq5B), "TreeCompactor", "NodeToLabelBoxesDpKey");

		public static readonly phhg<qqOh> tq5b = new phhg<qqOh>(typeof(sq5B), "TreeCompactor", "EdgeToMultiEdgesDpKey");

		public sq5B()
		{
		}

		[SpecialName]
		public virtual int b()
		{
			return minimumEdgeLength;
		}

		[SpecialName]
		public virtual void a(int value)
		{
			minimumEdgeLength = value;
		}

		[SpecialName]
		public virtual int c()
		{
			return minimumNodeDistance;
		}

		[SpecialName]
		public virtual void b(int value)
		{
			minimumNodeDistance = value;
		}

		private qqOh GetLabelBoxes(rAp6 node)
		{
			if (nodeLabelBoxes == null)
			{
				return null;
			}
			return (qqOh)nodeLabelBoxes.Get(node);
		}

		private qqOh GetMultiEdgeSegments(zaldaNia.Algorithms.Edge edge)
		{
			if (multiEdgeSegments == null)
			{
				return null;
			}
			return (qqOh)multiEdgeSegments.Get(edge);
		}

		/// <summary>
		/// A node counts as rectangular when no shape provider exists or its shape code is 0.
		/// </summary>
		private bool IsRectangle(rAp6 node)
		{
			if (nodeShapes != null)
			{
				return nodeShapes.GetInt(node) == 0;
			}
			return true;
		}

		/// <summary>
		/// A node counts as circular only when a shape provider exists and its shape code is 1.
		/// </summary>
		private bool IsCircle(rAp6 node)
		{
			if (nodeShapes != null)
			{
				return nodeShapes.GetInt(node) == 1;
			}
			return false;
		}

		/// <summary>
		/// Entry point of the class. The edge list from ghuN has klAQ applied to each edge's layout
		/// before compaction. After all edges are compacted, each edge in that list is passed to
		/// ReverseEdge and then to klAQ again. The four node maps are handed to Djb6 at the end.
		/// </summary>
		public override void Yji9(LqyC levelGraph)
		{
			initialOverlaps = new Bqwq();
			graph = levelGraph;
			nodeShapes = levelGraph.ijb7(Eq5e);
			nodeLabelBoxes = levelGraph.ijb7(Oq52);
			multiEdgeSegments = levelGraph.ijb7(tq5b);
			// Clamps both distances to at least 1, so the margins and clearances used later are
			// never zero or negative.
			minimumNodeDistance = Math.Max(1, minimumNodeDistance);
			minimumEdgeDistance = Math.Max(1, minimumEdgeDistance);
			rAp6 root = d();
			Phhn reversedEdges = ahuU.ghuN(levelGraph, root);
			fqJR edgeCursor = reversedEdges.thhs();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				VlAI.klAQ(levelGraph.OjLx(edge));
				edgeCursor.fj57();
			}
			Cqsf nodes = new Cqsf(levelGraph.Vjbm());
			NqCc depths = levelGraph.IjbT();
			c(root, depths);
			NqCc sizes = levelGraph.IjbT();
			b(root, sizes);
			NqCc orders = levelGraph.IjbT();
			AssignOrder(orders);
			// Sorting before compaction fixes the order in which the incoming edges are shortened:
			// deepest nodes first, per mqo3.
			nodes.iqOg(new mqo3(depths, sizes, orders));
			// Must run after the graph and providers are set, since it reads positions and records
			// the initial overlaps.
			qqOh elements = CreateElements();
			NqCc savedPositions = levelGraph.IjbT();
			gqJh nodeCursor = nodes.iqsw();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				// The root has no incoming edge to shorten.
				if ((object)node != root)
				{
					zaldaNia.Algorithms.Edge incoming = GetIncomingEdge(node);
					CompactEdge(incoming, savedPositions, elements);
				}
				nodeCursor.fj57();
			}
			fqJR reversedCursor = reversedEdges.thhs();
			while (reversedCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = reversedCursor.SjnK;
				levelGraph.ReverseEdge(edge);
				VlAI.klAQ(levelGraph.OjLx(edge));
				reversedCursor.fj57();
			}
			levelGraph.Djb6(savedPositions);
			levelGraph.Djb6(orders);
			levelGraph.Djb6(depths);
			levelGraph.Djb6(sizes);
		}

		/// <summary>
		/// For each node whose XApW() exceeds 4, ranks its children by the angle of each out-edge,
		/// counted from the direction of the parent (or from π when the node has no incoming edge).
		/// Each pass over the children gives the current order value to the first, third, fifth and
		/// so on visited, then raises the order by one.
		/// </summary>
		private void AssignOrder(NqCc orders)
		{
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				if (node.XApW() > 4)
				{
					fhpl position = graph.JjK9(node);
					fhpl parentPosition;
					if (node.YAp5() > 0)
					{
						parentPosition = graph.JjK9(node.CApn.Source);
					}
					else
					{
						parentPosition = null;
					}
					double parentAngle;
					if (parentPosition != null)
					{
						parentAngle = Angle(position, parentPosition);
					}
					else
					{
						parentAngle = Math.PI;
					}
					// The angle from the node to its parent is the start of the sweep, so children
					// are ordered around the node beginning next to the parent edge.
					IComparer<object> comparer = new AngleComparer(this, position, parentAngle);
					Phhn outEdges = new Phhn(node.BApE(null));
					outEdges.iqOg(comparer);
					Cqsf children = new Cqsf();
					fqJR edgeCursor = outEdges.thhs();
					while (edgeCursor.vj5N())
					{
						children.Add(edgeCursor.SjnK.Target);
						edgeCursor.fj57();
					}
					int order = 1;
					// The loop runs until kqOp() reports true for children. GqON, called with the
					// cursor, yields the node whose order is set.
					while (!children.kqOp())
					{
						bool assign = true;
						gqJh childCursor = children.iqsw();
						while (childCursor.vj5N())
						{
							if (assign)
							{
								orders.SetInt(children.GqON(childCursor), order);
							}
							assign = !assign;
							childCursor.fj57();
						}
						order++;
					}
				}
				nodeCursor.fj57();
			}
		}

		/// <summary>
		/// Direction angle from one point to another in radians, via Atan2 on the coordinate
		/// differences.
		/// </summary>
		private static double Angle(fhpl from, fhpl to)
		{
			double dx = to.rhp3 - from.rhp3;
			double dy = to.LhpO - from.LhpO;
			return Math.Atan2(dy, dx);
		}

		private fhpl Midpoint(AA4F segment)
		{
			return fhpl.WhpP(segment.mjxT, segment.djx6);
		}

		/// <summary>
		/// Shortens one edge by binary halving. Each round shifts the whole subtree below the edge
		/// by half of the current segment vector. A shift that passes IsValidMove is kept, and the
		/// remaining half becomes the new segment. A shift that fails is undone, and the first half
		/// becomes the new segment. The loop stops once the segment's bjxM() drops to 10 or below.
		/// </summary>
		private void CompactEdge(zaldaNia.Algorithms.Edge edge, NqCc savedPositions, qqOh elements)
		{
			rAp6 target = edge.Target;
			// Indexed by mApJ(), so each node of the subtree can be looked up in constant time
			// inside CollectElements.
			bool[] inSubtree = new bool[graph.yAmf()];
			Cqsf subtree = GetSubtree(target);
			for (gqJh cursor = subtree.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				inSubtree[cursor.qjnJ.mApJ()] = true;
			}
			AA4F segment = new AA4F(graph.wjaN(edge), graph.ajbS(edge));
			// One region covers every position the subtree can reach along the segment, plus the
			// margin. The element lists can therefore be collected once, before the loop, and stay
			// valid through all rounds.
			vAxE region = GetSweptRegion(segment, subtree, minimumNodeDistance);
			qqOh[] nearby = CollectElements(inSubtree, region, elements);
			while (segment.bjxM() > 10.0)
			{
				// Positions are saved before every shift so that a rejected shift can be undone
				// exactly.
				SavePositions(subtree.iqsw(), savedPositions);
				fhpl start = segment.mjxT;
				fhpl middle = Midpoint(segment);
				// For example, with the segment from (0,0) to (40,0), the subtree moves by (20,0).
				// If that is rejected, the next try moves by (10,0) from the restored positions.
				VlAI.clVP(graph, subtree.iqsw(), middle.X - start.X, middle.Y - start.Y);
				if (IsValidMove(edge, nearby))
				{
					segment = new AA4F(Midpoint(segment), segment.djx6);
				}
				else
				{
					segment = new AA4F(segment.mjxT, Midpoint(segment));
					RestorePositions(subtree.iqsw(), savedPositions);
				}
			}
		}

		/// <summary>
		/// Splits all elements into those that move with the subtree and those near the swept
		/// region, and updates cached outlines and moving flags. Moved elements that meet the
		/// region are added to both lists, so the nearby list alone holds every candidate for
		/// HasOverlap.
		/// </summary>
		private qqOh[] CollectElements(bool[] inSubtree, vAxE region, qqOh elements)
		{
			qqOh[] result = new qqOh[2];
			result[movedIndex] = new qqOh();
			result[nearbyIndex] = new qqOh();
			WVYw cursor = elements.Cursor();
			while (cursor.vj5N())
			{
				kq5a element = (kq5a)cursor.sj55;
				if (element.f())
				{
					rAp6 node = (rAp6)element.i();
					bool moving = inSubtree[node.mApJ()];
					// Moving node boxes are enlarged by minimumNodeDistance, so the node-node test
					// also keeps that spacing. The plain box goes to oldBox, where
					// NodeOverlapsLabel reads it.
					if (moving)
					{
						vAxE box = graph.QjaU(node);
						vAxE enlarged = Enlarge(box, minimumNodeDistance);
						element.a((pAuO)enlarged);
						element.a(box);
						element.a(moving);
						if (vAxE.jAx2(enlarged, region))
						{
							result[movedIndex].Add(element);
							result[nearbyIndex].Add(element);
						}
					}
					else if (element.c())
					{
						// A node that was moving during the previous edge but is outside this
						// subtree gets its plain box and a cleared flag, so stale state from
						// earlier calls does not leak.
						vAxE box = graph.QjaU(node);
						element.a((pAuO)box);
						element.a(box);
						element.a(false);
						if (vAxE.jAx2(box, region))
						{
							result[nearbyIndex].Add(element);
						}
					}
					else if (vAxE.jAx2(element.sjev(), region))
					{
						result[nearbyIndex].Add(element);
					}
				}
				else if (element.h())
				{
					// Label boxes are rebuilt from the current node position plus the stored
					// offset in oldBox.
					bool moving = inSubtree[((rAp6)element.i()).mApJ()];
					if (moving || element.c())
					{
						rAp6 node = (rAp6)element.i();
						vAxE offset = element.e();
						vAxE box = new vAxE(graph.ajKU(node) + offset.X, graph.EjKF(node) + offset.Y, offset.Width, offset.Height);
						element.a((pAuO)box);
						element.a(moving);
						if (vAxE.jAx2(box, region))
						{
							if (moving)
							{
								result[movedIndex].Add(element);
							}
							result[nearbyIndex].Add(element);
						}
					}
					else if (vAxE.jAx2(element.sjev(), region))
					{
						result[nearbyIndex].Add(element);
					}
				}
				else
				{
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)element.i();
					// An edge moves when either endpoint is in the subtree, because its geometry
					// then changes.
					bool moving = inSubtree[edge.Source.mApJ()] || inSubtree[edge.Target.mApJ()];
					if (moving || element.c())
					{
						// Multi-edge segment elements are rebuilt from their offsets, and plain
						// edge elements from the current endpoints.
						AA4F segment = element.a() ? element.b().a(graph) : GetSegment(edge);
						element.a((pAuO)segment);
						element.a(moving);
						if (vAxE.jAx2(segment.Oje4, region))
						{
							if (moving)
							{
								result[movedIndex].Add(element);
							}
							result[nearbyIndex].Add(element);
						}
					}
					else if (vAxE.jAx2(element.sjev(), region))
					{
						result[nearbyIndex].Add(element);
					}
				}
				cursor.fj57();
			}
			return result;
		}

		/// <summary>
		/// Bounding box of all nodes at their start positions and at their positions shifted by
		/// (dx, dy), grown by margin on every side. For example, a node spanning x 0 to 20 with dx
		/// = 30 gives x 0 to 50, and with margin 10 a box from x -10 of width 70.
		/// </summary>
		private vAxE GetSweptRegion(AA4F move, Cqsf nodes, double margin)
		{
			fhpl start = move.mjxT;
			fhpl end = move.djx6;
			double dx = end.X - start.X;
			double dy = end.Y - start.Y;
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			gqJh cursor = nodes.iqsw();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				vAxE bounds = GetNodeBounds(node);
				if (dx > 0.0)
				{
					minX = Math.Min(minX, bounds.X);
					maxX = Math.Max(maxX, bounds.X + bounds.Width + dx);
				}
				else
				{
					minX = Math.Min(minX, bounds.X + dx);
					maxX = Math.Max(maxX, bounds.X + bounds.Width);
				}
				if (dy > 0.0)
				{
					minY = Math.Min(minY, bounds.Y);
					maxY = Math.Max(maxY, bounds.Y + bounds.Height + dy);
				}
				else
				{
					minY = Math.Min(minY, bounds.Y + dy);
					maxY = Math.Max(maxY, bounds.Y + bounds.Height);
				}
				cursor.fj57();
			}
			return new vAxE(minX - margin, minY - margin, maxX - minX + 2.0 * margin, maxY - minY + 2.0 * margin);
		}

		/// <summary>
		/// Union of the node's layout rectangle from OjLx with each of its label boxes, which are
		/// stored relative to the node's JjK9 position.
		/// </summary>
		private vAxE GetNodeBounds(rAp6 node)
		{
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			eAYX layout = graph.OjLx(node);
			minX = Math.Min(minX, layout.X);
			minY = Math.Min(minY, layout.Y);
			maxX = Math.Max(maxX, layout.X + layout.Aj2A);
			maxY = Math.Max(maxY, layout.Y + layout.Vj2V);
			qqOh labelBoxes = GetLabelBoxes(node);
			if (labelBoxes != null && !labelBoxes.kqOp())
			{
				fhpl position = graph.JjK9(node);
				WVYw cursor = labelBoxes.Cursor();
				while (cursor.vj5N())
				{
					vAxE box = (vAxE)cursor.sj55;
					minX = Math.Min(minX, position.X + box.X);
					minY = Math.Min(minY, position.Y + box.Y);
					maxX = Math.Max(maxX, position.X + box.X + box.Width);
					maxY = Math.Max(maxY, position.Y + box.Y + box.Height);
					cursor.fj57();
				}
			}
			return new vAxE(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Stores the current JjK9 position of each node the cursor yields. RestorePositions reads
		/// these back.
		/// </summary>
		private void SavePositions(gqJh nodes, NqCc positions)
		{
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				positions.Set(node, graph.JjK9(node));
				nodes.fj57();
			}
		}

		private void RestorePositions(gqJh nodes, NqCc positions)
		{
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				graph.djKu(node, (fhpl)positions.Get(node));
				nodes.fj57();
			}
		}

		/// <summary>
		/// Half the larger of rjam and Cjap, used as the radius of circular nodes.
		/// </summary>
		private double GetRadius(rAp6 node)
		{
			return Math.Max(graph.rjam(node), graph.Cjap(node)) * 0.5;
		}

		/// <summary>
		/// A shift is accepted only when the edge's endpoint distance is at least
		/// minimumEdgeLength, every multi-edge segment's bjxM() is at least that too, and
		/// HasOverlap finds no new overlap. The cheaper length checks run first.
		/// </summary>
		private bool IsValidMove(zaldaNia.Algorithms.Edge edge, qqOh[] nearby)
		{
			if (fhpl.Distance(graph.ajbS(edge), graph.wjaN(edge)) >= (double)minimumEdgeLength)
			{
				qqOh segments = GetMultiEdgeSegments(edge);
				if (segments != null)
				{
					WVYw cursor = segments.Cursor();
					while (cursor.vj5N())
					{
						oqoP segment = (oqoP)cursor.sj55;
						if (segment.a(graph).bjxM() < (double)minimumEdgeLength)
						{
							return false;
						}
						cursor.fj57();
					}
				}
				if (HasOverlap(nearby, edge))
				{
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Compares the cached (enlarged) outlines. Two rectangular nodes overlap as soon as the
		/// boxes pass jAx2. Two circles use the distance between centres minus both radii. A mixed
		/// pair treats the rectangle as a circle of half its diagonal. For example, circle radius 5
		/// and a 6×8 rectangle (half-diagonal 5) at distance 9 overlap, since 9 - 5 - 5 &lt; 0.
		/// </summary>
		internal bool NodesOverlap(kq5a first, kq5a second)
		{
			rAp6 firstNode = (rAp6)first.i();
			rAp6 secondNode = (rAp6)second.i();
			vAxE firstBox = first.sjev();
			vAxE secondBox = second.sjev();
			if (!vAxE.jAx2(firstBox, secondBox))
			{
				return false;
			}
			if (IsRectangle(firstNode) && IsRectangle(secondNode))
			{
				return true;
			}
			if (IsCircle(firstNode) && IsCircle(secondNode))
			{
				double firstRadius = Math.Max(firstBox.Width, firstBox.Height) * 0.5;
				double secondRadius = Math.Max(secondBox.Width, secondBox.Height) * 0.5;
				return fhpl.Distance(graph.JjK9(firstNode), graph.JjK9(secondNode)) - firstRadius - secondRadius < 0.0;
			}
			kq5a rectangle = IsRectangle(firstNode) ? first : second;
			kq5a circle = IsCircle(firstNode) ? first : second;
			vAxE rectangleBox = rectangle.sjev();
			double width = rectangleBox.Width;
			double height = rectangleBox.Height;
			double halfDiagonal = Math.Sqrt(height * height + width * width) * 0.5;
			vAxE circleBox = circle.sjev();
			double radius = Math.Max(circleBox.Width, circleBox.Height) * 0.5;
			return fhpl.Distance(graph.JjK9(firstNode), graph.JjK9(secondNode)) - radius - halfDiagonal < 0.0;
		}

		/// <summary>
		/// Box test first. Then the gap is the distance from the node's JjK9 point to the segment,
		/// minus a node extent and minimumEdgeDistance. For circles the extent is GetRadius;
		/// otherwise it is the distance between JjK9 and Oja1 of the node. A negative gap means
		/// overlap.
		/// </summary>
		internal bool NodeOverlapsSegment(rAp6 node, AA4F segment)
		{
			if (!vAxE.jAx2(graph.QjaU(node), segment.Oje4))
			{
				return false;
			}
			double gap;
			if (IsCircle(node))
			{
				gap = DistanceToSegment(segment, graph.JjK9(node)) - GetRadius(node) - (double)minimumEdgeDistance;
			}
			else
			{
				double halfDiagonal = fhpl.Distance(graph.JjK9(node), graph.Oja1(node));
				gap = DistanceToSegment(segment, graph.JjK9(node)) - halfDiagonal - (double)minimumEdgeDistance;
			}
			return gap < 0.0;
		}

		/// <summary>
		/// Grows a box by margin on each side, so width and height each increase by 2 × margin.
		/// </summary>
		private static vAxE Enlarge(vAxE box, double margin)
		{
			fhpl location = box.Location;
			return new vAxE(location.X - margin, location.Y - margin, box.Width + 2.0 * margin, box.Height + 2.0 * margin);
		}

		/// <summary>
		/// Uses the node's plain box from oldBox, so the node-distance margin does not apply to
		/// labels. A rectangular node overlaps whenever the boxes pass jAx2. A circular one
		/// compares centre distance against its radius plus the label's half diagonal.
		/// </summary>
		internal bool NodeOverlapsLabel(kq5a nodeElement, kq5a labelElement)
		{
			rAp6 node = (rAp6)nodeElement.i();
			vAxE labelBox = labelElement.sjev();
			if (!vAxE.jAx2(nodeElement.e(), labelBox))
			{
				return false;
			}
			if (IsRectangle(node))
			{
				return true;
			}
			double labelHalfDiagonal = Math.Sqrt(labelBox.Height * labelBox.Height + labelBox.Width * labelBox.Width) * 0.5;
			double nodeRadius = Math.Max(nodeElement.e().Width, nodeElement.e().Height) * 0.5;
			fhpl labelCenter = new fhpl(labelBox.X + labelBox.Width * 0.5, labelBox.Y + labelBox.Height * 0.5);
			return fhpl.Distance(graph.JjK9(node), labelCenter) - nodeRadius - labelHalfDiagonal < 0.0;
		}

		/// <summary>
		/// True when one element is moving and the other is not.
		/// </summary>
		internal bool ExactlyOneMoving(kq5a first, kq5a second)
		{
			int movingCount = (first.c() ? 1 : 0) + (second.c() ? 1 : 0);
			return movingCount == 1;
		}

		/// <summary>
		/// Distance from point to the segment. After translating so the segment starts at the
		/// origin, a point whose dot product with the segment is not positive measures to the
		/// start. Otherwise the vector is flipped to start at the end, and a point past the end
		/// measures to the end. Else the perpendicular distance comes from squared length minus
		/// squared projection. For example, segment (0,0)-(10,0) and point (4,3) give 36 + 9 -
		/// 3600/100 = 9, so the distance is 3.
		/// </summary>
		private static double DistanceToSegment(AA4F segment, fhpl point)
		{
			double startX = segment.mjxT.rhp3;
			double endX = segment.djx6.rhp3;
			double startY = segment.mjxT.LhpO;
			double endY = segment.djx6.LhpO;
			double x = point.X;
			double y = point.Y;
			endX -= startX;
			endY -= startY;
			x -= startX;
			y -= startY;
			double projection = 0.0;
			double dot = x * endX + y * endY;
			// A zero-length segment gives a dot product of 0, so the division below is never
			// reached in that case.
			if (dot > 0.0)
			{
				x = endX - x;
				y = endY - y;
				dot = x * endX + y * endY;
				if (dot <= 0.0)
				{
					projection = 0.0;
				}
				else
				{
					projection = dot * dot / (endX * endX + endY * endY);
				}
			}
			double squaredDistance = x * x + y * y - projection;
			// Rounding can make the squared value slightly negative. It is clamped to 0 before
			// Sqrt so that no NaN results.
			if (squaredDistance < 0.0)
			{
				return 0.0;
			}
			return Math.Sqrt(squaredDistance);
		}

		/// <summary>
		/// Refreshes the outlines of all moved elements for the current positions and takes their
		/// joint bounding box. Nearby elements that are moving or meet that box are sweep-tested
		/// with a non-recording Hqol, and the result is true only if some pair overlaps that was
		/// not in initialOverlaps.
		/// </summary>
		private bool HasOverlap(qqOh[] nearby, zaldaNia.Algorithms.Edge movedEdge)
		{
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			WVYw cursor = nearby[movedIndex].Cursor();
			while (cursor.vj5N())
			{
				kq5a element = (kq5a)cursor.sj55;
				if (element.f())
				{
					rAp6 node = (rAp6)element.i();
					vAxE box = graph.QjaU(node);
					vAxE enlarged = Enlarge(box, minimumNodeDistance);
					element.a(box);
					element.a((pAuO)enlarged);
					minX = Math.Min(minX, enlarged.X);
					minY = Math.Min(minY, enlarged.Y);
					maxX = Math.Max(maxX, enlarged.X + enlarged.Width);
					maxY = Math.Max(maxY, enlarged.Y + enlarged.Height);
				}
				else if (element.g())
				{
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)element.i();
					AA4F segment = element.a() ? element.b().a(graph) : GetSegment(edge);
					element.a((pAuO)segment);
					// The compacted edge's own plain segment is not added to the moved area, since
					// its endpoints are the two nodes it joins. Its multi-edge segments are still
					// added.
					if ((object)edge != movedEdge || element.a())
					{
						vAxE bounds = segment.Oje4;
						minX = Math.Min(minX, bounds.X);
						minY = Math.Min(minY, bounds.Y);
						maxX = Math.Max(maxX, bounds.X + bounds.Width);
						maxY = Math.Max(maxY, bounds.Y + bounds.Height);
					}
				}
				else
				{
					rAp6 node = (rAp6)element.i();
					fhpl position = graph.JjK9(node);
					vAxE offset = element.e();
					vAxE box = new vAxE(position.X + offset.X, position.Y + offset.Y, offset.Width, offset.Height);
					element.a((pAuO)box);
					minX = Math.Min(minX, box.X);
					minY = Math.Min(minY, box.Y);
					maxX = Math.Max(maxX, box.X + box.Width);
					maxY = Math.Max(maxY, box.Y + box.Height);
				}
				cursor.fj57();
			}
			vAxE movedArea = new vAxE(minX, minY, maxX - minX, maxY - minY);
			qqOh candidates = new qqOh();
			WVYw nearbyCursor = nearby[nearbyIndex].Cursor();
			while (nearbyCursor.vj5N())
			{
				kq5a element = (kq5a)nearbyCursor.sj55;
				// Moving elements always become candidates, so moved-against-moved pairs reach the
				// handler, where ExactlyOneMoving then discards them.
				if (element.c() || vAxE.jAx2(element.sjev(), movedArea))
				{
					candidates.Add(element);
				}
				nearbyCursor.fj57();
			}
			Hqol handler = new Hqol(this, false);
			lAu0.MAu6(candidates, handler);
			return handler.a();
		}

		/// <summary>
		/// Builds one element per node, per label box, per edge and per extra multi-edge segment,
		/// with ids rising from 1. A recording sweep then stores the overlaps that already exist,
		/// so later checks report only new ones. In recording mode the moving filter is skipped, so
		/// every overlapping pair is stored.
		/// </summary>
		private qqOh CreateElements()
		{
			qqOh elements = new qqOh();
			int id = 1;
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				elements.Add(new kq5a(this, node, id++, graph.QjaU(node), graph.QjaU(node), 0));
				qqOh labelBoxes = GetLabelBoxes(node);
				if (labelBoxes != null && !labelBoxes.kqOp())
				{
					fhpl position = graph.JjK9(node);
					WVYw labelCursor = labelBoxes.Cursor();
					while (labelCursor.vj5N())
					{
						vAxE offset = (vAxE)labelCursor.sj55;
						vAxE box = new vAxE(position.X + offset.X, position.Y + offset.Y, offset.Width, offset.Height);
						// The label element's outline is the absolute box, and the offset is kept
						// as oldBox so that the box can be rebuilt after moves.
						elements.Add(new kq5a(this, node, id++, box, offset, 2));
						labelCursor.fj57();
					}
				}
				nodeCursor.fj57();
			}
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				elements.Add(new kq5a(this, edge, id++, GetSegment(edge), 1));
				qqOh segments = GetMultiEdgeSegments(edge);
				if (segments != null && !segments.kqOp())
				{
					WVYw segmentCursor = segments.Cursor();
					while (segmentCursor.vj5N())
					{
						oqoP segment = (oqoP)segmentCursor.sj55;
						AA4F line = segment.a(graph);
						elements.Add(new kq5a(this, edge, id++, line, 1, segment));
						segmentCursor.fj57();
					}
				}
				edgeCursor.fj57();
			}
			Hqol handler = new Hqol(this, true);
			lAu0.MAu6(elements, handler);
			return elements;
		}

		/// <summary>
		/// Straight segment between the edge's ajbS and wjaN points, in that order.
		/// </summary>
		private AA4F GetSegment(zaldaNia.Algorithms.Edge edge)
		{
			return new AA4F(graph.ajbS(edge), graph.wjaN(edge));
		}

		/// <summary>
		/// The node itself plus whatever ahuU.Fhu7 adds for it, used as the set of nodes that move
		/// together.
		/// </summary>
		private Cqsf GetSubtree(rAp6 root)
		{
			Cqsf subtree = new Cqsf(root);
			ahuU.Fhu7(root, subtree);
			return subtree;
		}

		/// <summary>
		/// First edge from mApB(null), or null when there is none.
		/// </summary>
		private zaldaNia.Algorithms.Edge GetIncomingEdge(rAp6 node)
		{
			fqJR cursor = node.mApB(null);
			if (!cursor.vj5N())
			{
				return null;
			}
			return cursor.SjnK;
		}

		public virtual void b(rAp6 root, NqCc sizes)
		{
			ComputeSubtreeArea(root, sizes);
		}

		/// <summary>
		/// Recursive sum of rjam × Cjap over the node and every node reached through the GApt /
		/// gAyd edge chain, stored per node. For example, a 10×20 node with two 5×5 leaf children
		/// gets 200 + 25 + 25 = 250. Recursion depth equals the tree depth.
		/// </summary>
		private double ComputeSubtreeArea(rAp6 node, NqCc sizes)
		{
			double area = graph.rjam(node) * graph.Cjap(node);
			zaldaNia.Algorithms.Edge edge = node.GApt;
			while (edge != null)
			{
				rAp6 target = edge.Target;
				area += ComputeSubtreeArea(target, sizes);
				edge = edge.gAyd;
			}
			sizes.SetDouble(node, area);
			return area;
		}

		/// <summary>
		/// Fills depths by running hhlL.AhlD from the root alone.
		/// </summary>
		public virtual void c(rAp6 root, NqCc depths)
		{
			hhlL.AhlD(graph, new Cqsf(root), depths);
		}

		/// <summary>
		/// Root of the tree, as returned by ahuU.vhui for the current graph.
		/// </summary>
		[SpecialName]
		public virtual rAp6 d()
		{
			return ahuU.vhui(graph);
		}
	}
}
