/*
 * Routes edges through a dual graph built by QVY7 over the structure. For each edge, two temporary
 * nodes are joined to the dual nodes of the edges around its end points, and a Dijkstra search
 * with a binary heap finds the cheapest dual path between them. Routes are returned as dual edges,
 * mapped back to original edges and written through sVYn, or counted. An improvement loop reroutes
 * chains whose part count exceeds the crossings of a fresh route, within a time limit and an abort
 * check.
 */
using System;
namespace qAP9
{
	using Edge = zaldaNia.Algorithms.Edge;
	using Graph = zaldaNia.Algorithms.Graph;
	internal class UVO1
	{
		private XV3n structure;
		private sVYn routeWriter;
		/// <summary>
		/// Priority queue for the search; it is grown in steps of 1024 when full.
		/// </summary>
		internal UVO1.rVOk tVO9;
		/// <summary>
		/// Heap entries indexed by node index, kept between searches so each node's entry object is
		/// reused rather than allocated again.
		/// </summary>
		internal UVO1.uVOb[] PVOU;
		/// <summary>
		/// Per dual edge costs of the last route; a(maxRounds, edges) reads them after routing to
		/// count crossings.
		/// </summary>
		private int[] edgeCosts;
		private int[] distances;
		private Edge[] predecessors;
		private XqXT edgeInfo;
		private readonly long timeLimit;
		private readonly long startTime;
		private readonly khli abortHandler;

		public UVO1(XV3n graphStructure, long limit)
		{
			edgeInfo = null;
			structure = graphStructure;
			// Initial size only; the routing method doubles each array while it is smaller than
			// the dual graph needs.
			int size = 2 * structure.j().qAm8();
			routeWriter = new sVYn(graphStructure);
			edgeCosts = new int[2 * structure.j().E];
			distances = new int[size];
			predecessors = new Edge[size];
			tVO9 = new UVO1.rVOk(size);
			PVOU = new UVO1.uVOb[size];
			// Elapsed time in CanContinue is measured from construction, not from the start of
			// each routing call.
			startTime = gqw7.d();
			abortHandler = khli.shl7(graphStructure.j());
			timeLimit = limit;
		}

		public virtual void a(XqXT info)
		{
			edgeInfo = info;
		}

		public virtual void a(Phhn edges)
		{
			// Every edge of the list is routed against this one dual, set up with a() before the
			// loop and ended with b() and Yj5E() after it.
			QVY7 dual = new QVY7((eVYW)structure, edges);
			dual.a();
			fqJR cursor = edges.thhs();
			while (cursor.vj5N())
			{
				Edge edge = cursor.SjnK;
				Phhn path = a(edge, MVuP.OriginalPath, dual, null);
				routeWriter.a(path, edge);
				cursor.fj57();
			}
			dual.b();
			dual.Yj5E();
		}

		public virtual int b(Phhn edges)
		{
			int total = 0;
			QVY7 dual = new QVY7((eVYW)structure, edges);
			dual.a();
			fqJR cursor = edges.thhs();
			while (cursor.vj5N())
			{
				Edge edge = cursor.SjnK;
				Phhn path = a(edge, MVuP.DualPath, dual, null);
				if (path != null)
				{
					// A null path means the target was unreachable and adds nothing to the total.
					total += path.Count;
				}
				cursor.fj57();
			}
			dual.b();
			dual.Yj5E();
			return total;
		}

		public virtual void c(Edge edge)
		{
			QVY7 dual = new QVY7((eVYW)structure);
			Phhn path = a(edge, MVuP.OriginalPath, dual, null);
			routeWriter.a(path, edge);
			dual.Yj5E();
		}

		protected virtual Phhn a(Edge edge, MVuP style, QVY7 dual, Edge[] freeEdges)
		{
			abortHandler.nYq9();
			Graph dualGraph = dual.j();
			rAp6 source = dualGraph.tjbA();
			rAp6 target = dualGraph.tjbA();
			// The temporary source links to the dual node of each edge at the edge's source, and
			// the dual node of each edge at the edge's target links to the temporary target, so
			// the search may leave and arrive through any of them.
			fqJR sourceCursor = edge.Source.BApE(null);
			while (sourceCursor.vj5N())
			{
				Edge adjacent = sourceCursor.SjnK;
				rAp6 face = dual.a(structure.cjdR(adjacent));
				dualGraph.fjbV(source, face);
				sourceCursor.fj57();
			}
			fqJR targetCursor = edge.Target.BApE(null);
			while (targetCursor.vj5N())
			{
				Edge adjacent = targetCursor.SjnK;
				rAp6 face = dual.a(structure.cjdR(adjacent));
				dualGraph.fjbV(face, target);
				targetCursor.fj57();
			}
			// Each array doubles until it fits; for example, 16 slots with 40 dual nodes grow to
			// 32, then 64.
			while (predecessors.Length < dualGraph.qAm8())
			{
				predecessors = new Edge[2 * predecessors.Length];
			}
			while (edgeCosts.Length < dualGraph.E)
			{
				edgeCosts = new int[2 * edgeCosts.Length];
			}
			while (distances.Length < dualGraph.qAm8())
			{
				distances = new int[2 * distances.Length];
			}
			Mqfm.b(edgeCosts, 1);
			// Costs from edgeInfo win; otherwise structure.d supplies them when the graph has a
			// YldG.QldO entry; otherwise the values set by Mqfm.b stay.
			if (edgeInfo != null)
			{
				fqJR edges = structure.j().Cjbp();
				while (edges.vj5N())
				{
					Edge original = edges.SjnK;
					Edge dualEdge = dual.b(original);
					edgeCosts[dualEdge.nAyb()] = GetCost(original);
					edges.fj57();
				}
			}
			else if (structure.j().ijb7(YldG.QldO) != null)
			{
				fqJR edges = structure.j().Cjbp();
				while (edges.vj5N())
				{
					Edge original = edges.SjnK;
					Edge dualEdge = dual.b(original);
					edgeCosts[dualEdge.nAyb()] = structure.d(original);
					edges.fj57();
				}
			}
			// Zeroed edges are not counted by the crossing count in a(maxRounds, edges).
			if (freeEdges != null)
			{
				for (int index = 0; index < freeEdges.Length; index++)
				{
					edgeCosts[freeEdges[index].nAyb()] = 0;
				}
			}
			a(dualGraph, source, target, true, edgeCosts, distances, predecessors);
			Phhn path = JhYG.MhYN(source, target, predecessors);
			// int.MaxValue marks a target the search never reached, so the path built from
			// predecessors is discarded.
			if (distances[target.mApJ()] == int.MaxValue)
			{
				path = null;
			}
			if (path != null)
			{
				path.Ohh8();
				path.Remove(path.AqOs);
			}
			// The temporary nodes are removed even when no path was found, so the next edge starts
			// from the dual's earlier node set.
			dualGraph.ejbq(source);
			dualGraph.ejbq(target);
			switch (style)
			{
				case MVuP.DualPath:
					return path;
				case MVuP.OriginalPath:
					return ToOriginalEdges(dual, path);
				default:
					throw new Exception("Unknown return type style in EdgeRouter.routeEdge()");
			}
		}

		private int GetCost(Edge edge)
		{
			// Edges for which Sj52 holds take the value stored for structure.n(edge) instead of
			// their own.
			if (structure.Sj52(edge))
			{
				return edgeInfo.GetInt(structure.n(edge));
			}
			return edgeInfo.GetInt(edge);
		}

		private Phhn ToOriginalEdges(QVY7 dual, Phhn path)
		{
			Phhn result = new Phhn();
			// A null path (no route) stays null, while an empty path gives an empty list.
			if (path == null)
			{
				return null;
			}
			if (path.kqOp())
			{
				return result;
			}
			Edge dualEdge = null;
			Edge original = null;
			fqJR cursor = path.thhs();
			cursor.wj5d();
			while (cursor.vj5N())
			{
				dualEdge = cursor.SjnK;
				original = dual.a(dualEdge);
				result.bqOR(original);
				cursor.pj5k();
			}
			return result;
		}

		private bool CanContinue(Graph graph)
		{
			if (abortHandler.nYq9())
			{
				return false;
			}
			// Graphs with vAmy() below 20 skip the time check, though the abort check above still
			// applies.
			if (graph.vAmy() < 20)
			{
				return true;
			}
			if (timeLimit == long.MaxValue)
			{
				return true;
			}
			// Example: with startTime 1000, now 1500 and limit 400, 400 > 500 is false, so the
			// loop stops.
			long now = gqw7.d();
			return timeLimit > now - startTime;
		}

		public virtual void a(int maxRounds, Phhn edges)
		{
			bool done = false;
			int rounds = 0;
			QVY7 dual = new QVY7((eVYW)structure);
			dual.a();
			// Each round reroutes at most one edge: after a reroute the inner loop breaks with
			// done false, and the candidates are rebuilt because chain lengths changed.
			while (!done)
			{
				if (!CanContinue(structure.j()))
				{
					break;
				}
				Phhn candidates = new Phhn(edges.thhs());
				fqJR candidateCursor = candidates.thhs();
				while (candidateCursor.vj5N())
				{
					Edge candidate = candidateCursor.SjnK;
					// Edges whose chain has a single part are left out.
					if (structure.i(candidate).lj5o == 1)
					{
						candidates.Remove(candidate);
					}
					candidateCursor.fj57();
				}
				if (candidates.Count == 0)
				{
					break;
				}
				// -1 means no round limit, which is what c(Phhn) passes.
				if (maxRounds != -1 && rounds >= maxRounds)
				{
					break;
				}
				rounds++;
				// Longest chains are tried first.
				candidates.iqOg(new UVO1.ChainLengthComparer(this));
				done = true;
				fqJR cursor = candidates.thhs();
				while (cursor.vj5N())
				{
					Edge edge = cursor.SjnK;
					// Each part's dual edge and its counterpart from dual.n are made free for this
					// route, so passing through the edge's current parts costs nothing.
					Edge[] boundary = new Edge[2 * structure.i(edge).lj5o];
					int count = 0;
					fqJR parts = structure.i(edge);
					while (parts.vj5N())
					{
						Edge dualEdge = dual.b(parts.SjnK);
						boundary[count++] = dualEdge;
						boundary[count++] = dual.n(dualEdge);
						parts.fj57();
					}
					Phhn path = a(edge, MVuP.DualPath, dual, boundary);
					int crossings = 0;
					if (path.Count != 0)
					{
						fqJR pathCursor = path.thhs();
						while (pathCursor.vj5N())
						{
							// edgeCosts still holds the costs of the route just computed, with the
							// boundary edges at zero, so only other positive-cost edges are
							// counted.
							if (edgeCosts[pathCursor.SjnK.nAyb()] > 0)
							{
								crossings++;
							}
							pathCursor.fj57();
						}
					}
					// Example: a chain of 4 parts gives current 3; a new path with 2 counted edges
					// is better, so the edge is removed and routed again on the original graph.
					int current = structure.i(edge).lj5o - 1;
					if (current > crossings)
					{
						RemoveRoute(edge);
						path = a(edge, MVuP.OriginalPath, dual, null);
						routeWriter.a(path, edge);
						done = false;
						break;
					}
					cursor.fj57();
				}
			}
			dual.b();
			dual.Yj5E();
		}

		public virtual void c(Phhn edges)
		{
			a(-1, edges);
		}

		private void RemoveRoute(Edge edge)
		{
			// Targets are collected first and passed to structure.j only after every part is
			// removed; the edge's own final target is left out.
			Cqsf nodes = new Cqsf();
			fqJR parts = structure.i(edge);
			while (parts.vj5N())
			{
				Edge part = parts.SjnK;
				if (part.Target != edge.Target)
				{
					nodes.Add(part.Target);
				}
				structure.Vjew(part);
				parts.fj57();
			}
			gqJh nodeCursor = nodes.iqsw();
			while (nodeCursor.vj5N())
			{
				structure.j(nodeCursor.qjnJ);
				nodeCursor.fj57();
			}
		}

		/// <summary> Dijkstra algorithm to calculate the shortest path between start and end.</summary>
		public virtual void a(Graph graph, rAp6 start, rAp6 end, bool directed, int[] costs, int[] dist, Edge[] pred)
		{
			int nodeCount = graph.qAm8();
			while (PVOU.Length < nodeCount)
			{
				PVOU = new UVO1.uVOb[2 * PVOU.Length];
			}
			// Only the first nodeCount entries are reset, so the arrays may be longer than the
			// graph.
			for (int index = 0; index < nodeCount; index++)
			{
				pred[index] = null;
				dist[index] = int.MaxValue;
			}
			int startIndex = start.mApJ();
			dist[startIndex] = 0;
			tVO9.a();
			PVOU[startIndex] = tVO9.a(0, start, PVOU[startIndex], startIndex);
			while (!tVO9.c())
			{
				UVO1.uVOb entry = tVO9.b();
				tVO9.a(entry);
				rAp6 node = entry.XVOM;
				// The search stops once the end node leaves the queue, so distances of other nodes
				// may be unfinished.
				if (node == end)
				{
					break;
				}
				int nodeDistance = dist[entry.sVON];
				Edge edge = node.GApt;
				while (edge != null)
				{
					rAp6 neighbor = edge.Target;
					int neighborIndex = neighbor.mApJ();
					int distance = nodeDistance + costs[edge.nAyb()];
					// A non-null predecessor marks a node already seen; start has none, so it is
					// tested by identity. Seen nodes only get a decrease-key when the new distance
					// is smaller, while unseen nodes are inserted.
					if (pred[neighborIndex] != null || neighbor == start)
					{
						if (distance < dist[neighborIndex])
						{
							dist[neighborIndex] = distance;
							tVO9.a(PVOU[neighborIndex], distance);
							pred[neighborIndex] = edge;
						}
					}
					else
					{
						dist[neighborIndex] = distance;
						PVOU[neighborIndex] = tVO9.a(distance, neighbor, PVOU[neighborIndex], neighborIndex);
						pred[neighborIndex] = edge;
					}
					edge = edge.gAyd;
				}
			}
		}

		private sealed class ChainLengthComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly UVO1 owner;

			public ChainLengthComparer(UVO1 router)
			{
				owner = router;
			}

			/// <summary>
			/// Sorts by descending chain length: lengths 5 and 2 give -1, putting 5 first, and
			/// equal lengths give 0.
			/// </summary>
			public int Compare(object first, object second)
			{
				Edge firstEdge = (Edge)first;
				Edge secondEdge = (Edge)second;
				int firstLength = owner.structure.i(firstEdge).lj5o;
				int secondLength = owner.structure.i(secondEdge).lj5o;
				if (firstLength == secondLength)
				{
					return 0;
				}
				if (firstLength > secondLength)
				{
					return -1;
				}
				return 1;
			}
		}

		/// <summary>
		/// Heap entry: CVOi is the key, XVOM the node, sVON its node index and NVO7 its current
		/// heap slot, updated on every move.
		/// </summary>
		internal class uVOb
		{
			internal int CVOi;
			internal rAp6 XVOM;
			internal int sVON;
			internal int NVO7;

			internal uVOb(int key, rAp6 node, int position, int index)
			{
				CVOi = key;
				XVOM = node;
				NVO7 = position;
				sVON = index;
			}
		}

		/// <summary>
		/// Binary min-heap stored from slot 1, with slot 0 as a sentinel for sift-up and capacity +
		/// 2 slots in all.
		/// </summary>
		internal class rVOk
		{
			private UVO1.uVOb[] heap;
			private int size;
			private int capacity;

			internal rVOk(int initialCapacity)
			{
				heap = new UVO1.uVOb[initialCapacity + 2];
				size = 0;
				capacity = initialCapacity;
			}

			public virtual UVO1.uVOb a(int key, rAp6 node, UVO1.uVOb reuse, int index)
			{
				UVO1.uVOb entry;
				// When full, the array grows by 1024 slots and the old contents are copied over.
				if (size == capacity)
				{
					capacity += 1024;
					UVO1.uVOb[] larger = new UVO1.uVOb[capacity + 2];
					System.Array.Copy(heap, 0, larger, 0, heap.Length);
					heap = larger;
				}
				size++;
				if (reuse != null)
				{
					entry = reuse;
					reuse.CVOi = key;
					reuse.XVOM = node;
					reuse.NVO7 = size;
					reuse.sVON = index;
				}
				else
				{
					entry = new UVO1.uVOb(key, node, size, index);
				}
				a(size, entry);
				return entry;
			}

			public virtual void a()
			{
				for (int position = 1; position <= size; position++)
				{
					heap[position] = null;
				}
				size = 0;
			}

			public virtual void a(int position, UVO1.uVOb entry)
			{
				// Because the entry sits in slot 0, the loop ends at the root: parent 0 holds the
				// entry itself, whose key is not greater than itself. For example, from slot 5 the
				// parents checked are 2, 1 and then 0.
				heap[0] = entry;
				int parent = position / 2;
				UVO1.uVOb current;
				current = heap[parent];
				while (current.CVOi > entry.CVOi)
				{
					heap[position] = current;
					current.NVO7 = position;
					position = parent;
					parent /= 2;
					current = heap[parent];
				}
				heap[position] = entry;
				entry.NVO7 = position;
			}

			public virtual void b(int position, UVO1.uVOb entry)
			{
				int child;
				UVO1.uVOb current;
				child = position * 2;
				heap[size + 1] = heap[size];
				while (child <= size)
				{
					current = heap[child];
					// Picks the smaller child; the check child < size keeps the right child inside
					// the heap.
					if (child < size && ((heap[child + 1]).CVOi < current.CVOi))
					{
						current = heap[++child];
					}
					if (entry.CVOi <= current.CVOi)
					{
						break;
					}
					heap[position] = current;
					current.NVO7 = position;
					position = child;
					child *= 2;
				}
				heap[position] = entry;
				entry.NVO7 = position;
			}

			public virtual void a(UVO1.uVOb entry)
			{
				UVO1.uVOb last = heap[size];
				heap[size] = null;
				size--;
				if (entry != last)
				{
					// The last entry fills the freed slot. A key no larger than the removed one
					// can only break the order with parents, so it sifts up; otherwise it sifts
					// down.
					if (last.CVOi <= entry.CVOi)
					{
						a(entry.NVO7, last);
					}
					else
					{
						b(entry.NVO7, last);
					}
				}
			}

			public virtual void a(UVO1.uVOb entry, int key)
			{
				// Valid only for keys that do not grow, since the entry is only sifted up.
				entry.CVOi = key;
				a(entry.NVO7, entry);
			}

			public virtual UVO1.uVOb b()
			{
				// Returns null when empty, because a() and removal clear freed slots.
				return heap[1];
			}

			public virtual bool c()
			{
				return size == 0;
			}

			public virtual int d()
			{
				return size;
			}
		}
	}
}
