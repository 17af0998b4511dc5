/*
 * Finds cycles in a graph through bhYQ.IhuV, keeps each one as a CycleInfo, and uses a chOO hider
 * to take every cycle node except the cycle's representative out of the graph. Prepare fills the
 * list and hides those nodes. Apply later returns the hidden nodes, walks each cycle's edges as
 * four sides of directions so the cycle closes as a rectangle, and passes its nodes to the
 * representation. When the single found cycle's node count equals graph.yAmf(), the cycle is the
 * whole graph and nothing is anchored. Reset drops the prepared state so that EnsurePrepared
 * rebuilds it.
 */
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;


namespace qAP9
{
	internal class CycleShapeHandler
	{
		/// <summary>
		/// True only when exactly one cycle was found and its node count equals graph.yAmf(). Apply
		/// then takes its separate branch, and AssignDirections starts from Right with no anchor
		/// edge.
		/// </summary>
		private bool coversWholeGraph;
		private Lqf3 cycles;
		private chOO hider;
		/// <summary>
		/// Cast of the CycleSubstructureStyle. 0 makes Prepare find no cycles, and 2 gives the last
		/// edge of each side a two-direction bend.
		/// </summary>
		private sbyte mode;
		private int limit;

		public CycleShapeHandler(CycleSubstructureStyle mode, int limit)
		{
			this.mode = (sbyte) mode;
			this.limit = limit;
		}

		internal virtual IList<object> GetCycles()
		{
			return cycles;
		}

		/// <summary>
		/// The cycle list is replaced on every call. In mode 0 it stays empty and no hider is made,
		/// so HideCycleNodes, UnhideAll and Apply return early.
		/// </summary>
		public virtual void Prepare(LqyC graph)
		{
			this.cycles = new Lqf3();
			if (this.mode == 0)
			{
				return;
			}
			this.hider = new chOO(graph);
			IDataProvider firstData = graph.ijb7(YldG.Cld3);
			IDataProvider secondData = graph.ijb7(ElHJ.QlHL);
			IList<object> found = bhYQ.IhuV(graph, this.limit, secondData, firstData);
			this.coversWholeGraph = false;
			IIterator cursor = mqf8.c<object>(found);
			while (cursor.HasNext())
			{
				thYK cycle = (thYK) cursor.Next();
				if (found.Count == 1 && cycle.LhYr.Count == graph.yAmf())
				{
					this.coversWholeGraph = true;
				}
				// A cycle whose FhYs.kqOp() is true gets a null representative, so none of its
				// nodes is spared from hiding.
				rAp6 representative = cycle.FhYs.kqOp() ? null : cycle.LhYr.CqsZ();
				this.cycles.Add(new CycleShapeHandler.CycleInfo(representative, cycle.LhYr, cycle.fhYL));
			}
			this.HideCycleNodes();
		}

		public virtual void HideCycleNodes()
		{
			if (this.cycles == null || this.cycles.rr())
			{
				return;
			}
			// This is the same hider call that UnhideAll makes, run before any node of any cycle
			// is hidden.
			this.hider.xY6i();
			IIterator cursor = this.cycles.ri();
			while (cursor.HasNext())
			{
				CycleShapeHandler.CycleInfo info = (CycleShapeHandler.CycleInfo) cursor.Next();
				gqJh nodeCursor = info.nodes.iqsw();
				while (nodeCursor.vj5N())
				{
					rAp6 node = nodeCursor.qjnJ;
					if (node != info.representative)
					{
						hider.xjbP(node);
					}
					nodeCursor.fj57();
				}
			}
		}

		public virtual void UnhideAll()
		{
			if (this.cycles != null && !this.cycles.rr())
			{
				hider.xY6i();
			}
		}

		/// <summary>
		/// A prepared but empty list counts as prepared; only null, after construction or Reset,
		/// triggers Prepare.
		/// </summary>
		internal virtual void EnsurePrepared(LqyC graph)
		{
			if (this.cycles == null)
			{
				this.Prepare(graph);
			}
		}

		internal virtual void Apply(mV0i representation, XV3n graph)
		{
			// The whole graph is one cycle: all nodes are restored at once, the cycle is shaped
			// without an anchor, and graph.d gets that cycle's Vhha edge.
			if (coversWholeGraph)
			{
				CycleShapeHandler.CycleInfo first = (CycleShapeHandler.CycleInfo) this.cycles[0];
				this.UnhideAll();
				this.AssignDirections(first, graph, representation);
				gqJh nodeCursor = first.nodes.iqsw();
				while (nodeCursor.vj5N())
				{
					representation.c(nodeCursor.qjnJ);
					nodeCursor.fj57();
				}
				graph.cjdR();
				graph.d(graph.cjdR(first.edges.Vhha()));
				return;
			}
			if (this.cycles == null || this.cycles.rr())
			{
				return;
			}
			// Read before the loop edits the graph. When present, it is passed to graph.d instead
			// of the first cycle's Vhha edge.
			Edge startEdge = graph.l() != null ? graph.l().b().SjnK : null;
			IIterator cursor = this.cycles.ri();
			while (cursor.HasNext())
			{
				CycleShapeHandler.CycleInfo info = (CycleShapeHandler.CycleInfo) cursor.Next();
				gqJh hiddenCursor = info.nodes.iqsw();
				while (hiddenCursor.vj5N())
				{
					rAp6 node = hiddenCursor.qjnJ;
					if (node != info.representative)
					{
						// Every non-representative node goes through hider.gY6x before
						// AssignDirections shapes that cycle's edges.
						hider.gY6x(node, true);
					}
					hiddenCursor.fj57();
				}
				this.AssignDirections(info, graph, representation);
				gqJh nodeCursor = info.nodes.iqsw();
				while (nodeCursor.vj5N())
				{
					representation.c(nodeCursor.qjnJ);
					nodeCursor.fj57();
				}
			}
			graph.cjdR();
			if (startEdge != null)
			{
				graph.d(graph.cjdR(startEdge));
				return;
			}
			graph.d(graph.cjdR(((CycleShapeHandler.CycleInfo) this.cycles[0]).edges.Vhha()));
		}

		private void AssignDirections(CycleShapeHandler.CycleInfo info, XV3n graph, mV0i representation)
		{
			Edge anchorEdge = null;
			Direction start;
			if (coversWholeGraph)
			{
				start = Direction.Right;
			}
			else
			{
				anchorEdge = info.representative.CApn;
				string anchorShape = representation.BjeZ(anchorEdge);
				start = Direction.FromChar(anchorShape[anchorShape.Length - 1]);
			}

			// Side 0 turns clockwise from the start, and each later side turns counterclockwise.
			// For a start of Right this gives Down, Right, Up, Left.
			Direction[] directions = new Direction[4];
			for (int index = 0; index < 4; index++)
			{
				if (index == 0)
				{
					directions[index] = start.TurnClockwise();
				}
				else
				{
					directions[index] = directions[index - 1].TurnCounterClockwise();
				}
			}

			Phhn[] sides = new Phhn[4];
			Phhn edges = info.edges;
			// Leftover edges go to the first sides. For example, 10 edges give sideLength 2 and
			// remainder 2, so the sides get 3, 3, 2 and 2 edges.
			int sideLength = edges.Count / 4;
			int remainder = edges.Count - sideLength * 4;
			Edge lastEdge = edges.RhhD();
			fqJR edgeCursor = edges.thhs();
			for (int side = 0; side < 4; side++)
			{
				Phhn sideEdges = new Phhn();
				int count = remainder > side ? sideLength + 1 : sideLength;
				for (int taken = 0; taken < count; taken++)
				{
					sideEdges.Add(edgeCursor.SjnK);
					edgeCursor.fj57();
				}
				sides[side] = sideEdges;
			}

			bool bendAtSideEnd = mode == 2;
			rAp6 current;
			if (!coversWholeGraph)
			{
				current = info.representative;
			}
			else
			{
				Edge firstEdge = edges.Vhha();
				Edge secondEdge = (Edge) edges[1];
				// When the first edge's source also touches edges[1], the walk starts at its
				// target, so it leaves along the first edge toward the second.
				if (firstEdge.Source == secondEdge.Source || firstEdge.Source == secondEdge.Target)
				{
					current = firstEdge.Target;
				}
				else
				{
					current = firstEdge.Source;
				}
			}

			for (int side = 0; side < 4; side++)
			{
				Edge sideLast = sides[side].RhhD();
				fqJR sideCursor = sides[side].thhs();
				while (sideCursor.vj5N())
				{
					Edge edge = sideCursor.SjnK;
					rAp6 next = edge.jAye(current);
					graph.Kj26(edge);
					if (anchorEdge == null)
					{
						graph.GjMK(edge);
					}
					else
					{
						graph.a(edge, next, representation.d(anchorEdge));
					}
					// The edge is used as is if it already ends at next; otherwise graph.n(edge)
					// is shaped in its place.
					Edge shaped = edge.Target == next ? edge : graph.n(edge);
					if (bendAtSideEnd && edge == sideLast)
					{
						// In mode 2 a side's last edge carries both its own and the next side's
						// direction. With a Right start, side 0 ends with "_>" and side 3 ends
						// with "<_".
						representation.a(shaped, string.Concat(directions[side].ToString(), directions[(side + 1) % 4].ToString()));
					}
					else
					{
						representation.a(shaped, directions[side]);
					}
					representation.i(shaped);
					// Only in the anchored case does the cycle's last edge get linked back to the
					// anchor edge through CVEw.a.
					if (anchorEdge != null && edge == lastEdge)
					{
						CVEw.a(anchorEdge.Target, graph.n(shaped), graph.n(anchorEdge), true);
					}
					current = next;
					sideCursor.fj57();
				}
			}
		}

		/// <summary>
		/// Returns one entry per cycle in cycle order, including null for cycles without a
		/// representative. With no cycles it returns Eqfc.sqfd.
		/// </summary>
		internal virtual ICollection<object> GetRepresentatives()
		{
			if (this.cycles == null || this.cycles.rr())
			{
				return Eqfc.sqfd;
			}
			Lqf3 result = new Lqf3();
			IIterator cursor = this.cycles.ri();
			while (cursor.HasNext())
			{
				result.Add(((CycleShapeHandler.CycleInfo) cursor.Next()).representative);
			}
			return result;
		}

		/// <summary>
		/// After this, HideCycleNodes and UnhideAll do nothing until EnsurePrepared or Prepare runs
		/// again.
		/// </summary>
		public virtual void Reset()
		{
			this.cycles = null;
			this.hider = null;
		}

		/// <summary>
		/// One found cycle: its node collection, its edge sequence in walk order, and the node left
		/// visible, which may be null.
		/// </summary>
		private class CycleInfo
		{
			internal readonly rAp6 representative;

			internal readonly Cqsf nodes;

			internal readonly Phhn edges;

			public CycleInfo(rAp6 representative, Cqsf nodes, Phhn edges)
			{
				this.representative = representative;
				this.nodes = nodes;
				this.edges = edges;
			}
		}
	}
}
