/*
 * Builds an order of all nodes of a graph. BjW4 stores the graph in currentGraph, which c() and
 * a(Cqsf) read, so BjW4 must run first; it may add edges through AhRC, calls c(), then deletes
 * those edges. c() repeatedly hides a node and tries to give its neighbors at least degree minus
 * one edges among themselves, stopping with three nodes left. It then walks the edges that
 * thjb.BhjM returns to get a sequence and undoes every edge it hid or inserted. a(Cqsf) then
 * inserts any node that is still missing next to a neighbor already in the order.
 */
using System;

namespace qAP9
{
	using Edge = zaldaNia.Algorithms.Edge;
	using Graph = zaldaNia.Algorithms.Graph;

	internal class kqxw : OVrF
	{
		private Graph currentGraph;
		private bool keepSecondaryEdges;
		private bool keepPrimaryEdges;
		public virtual gqJh BjW4(Graph graph)
		{
			this.currentGraph = graph;
			Phhn removedEdges = new Phhn();
			// a(false) also clears the second flag and b(true) also sets the first, so the result
			// is UhRL and UhRI edges, only UhRI edges, or none.
			if (!a())
			{
				removedEdges = AhRC.UhRL(graph);
			}
			if (!b())
			{
				removedEdges.sqOo(AhRC.UhRI(graph));
			}
			Cqsf order = c();
			while (!removedEdges.kqOp())
			{
				// kjbl is the call c() also uses to delete the edges it inserted, so the AhRC
				// edges exist only while c() runs.
				graph.kjbl(removedEdges.Ohh8());
			}
			return order.iqsw();
		}
		public virtual bool a()
		{
			return keepPrimaryEdges;
		}
		public virtual void a(bool A_0)
		{
			keepPrimaryEdges = A_0;
			if (!keepPrimaryEdges)
				keepSecondaryEdges = false;
		}
		public virtual bool b()
		{
			return keepSecondaryEdges;
		}
		public virtual void b(bool A_0)
		{
			keepSecondaryEdges = A_0;
			if (keepSecondaryEdges)
				keepPrimaryEdges = true;
		}
		internal virtual Cqsf c()
		{
			// With zero, one or two nodes the order is simply the graph's node sequence, and the
			// graph is left unchanged.
			if (currentGraph.yAmf() < 3)
			{
				return new Cqsf(currentGraph.Vjbm());
			}
			NqCc stamps = currentGraph.IjbT();
			NqCc covered = currentGraph.IjbT();
			XqXT addedEdgeMap = currentGraph.Cjb0();
			cqst queue = new cqst(currentGraph, (IDataProvider)new DegreeProvider(), 0, a(currentGraph));
			int remaining = currentGraph.yAmf();
			Phhn collectedEdges = new Phhn();
			Phhn stepEdges = new Phhn();
			chOO hider = new chOO(currentGraph);
			while (remaining > 3)
			{
				rAp6 node = queue.b();
				// The stamp is the value of remaining, which drops by one each round, so a stamp
				// left from an earlier round never matches this round's value.
				object stamp = remaining;
				for (gqJh neighbors = node.HApe(); neighbors.vj5N(); neighbors.fj57())
				{
					stamps.Set(neighbors.qjnJ, stamp);
					covered.SetBool(neighbors.qjnJ, false);
				}
				for (gqJh neighbors = node.HApe(); neighbors.vj5N(); neighbors.fj57())
				{
					// Collects each out-edge that runs between two neighbors of node and marks
					// both of its ends covered. A neighbor left uncovered has no such edge.
					for (fqJR edges = neighbors.qjnJ.BApE(null); edges.vj5N(); edges.fj57())
					{
						Edge edge = edges.SjnK;
						if (stamps.GetInt(edge.Target) == remaining)
						{
							stepEdges.Add(edge);
							covered.SetBool(edge.Source, true);
							covered.SetBool(edge.Target, true);
						}
					}
				}
				// k neighbors need at least k - 1 edges among them to be connected. With degree 4
				// and one edge found, the steps below aim to add three more.
				if (stepEdges.Count < node.EApx() - 1)
				{
					rAp6 pending = null;
					for (gqJh neighbors = node.HApe(); neighbors.vj5N(); neighbors.fj57())
					{
						rAp6 neighbor = neighbors.qjnJ;
						if (stamps.GetInt(neighbor) != remaining || covered.GetBool(neighbor))
						{
							continue;
						}
						// Uncovered neighbors are paired in order: with a, b and c uncovered, the
						// edge a-b is added and c is left pending.
						if (pending != null)
						{
							Edge added = currentGraph.fjbV(pending, neighbor);
							addedEdgeMap.SetBool(added, true);
							stepEdges.Add(added);
							pending = null;
						}
						else
						{
							pending = neighbor;
						}
					}
					// A leftover pending neighbor is joined to the first other neighbor for which
					// MApN returns no edge.
					if (pending != null)
					{
						for (gqJh neighbors = node.HApe(); neighbors.vj5N(); neighbors.fj57())
						{
							rAp6 neighbor = neighbors.qjnJ;
							if ((object)neighbor == (object)pending || neighbor.MApN(pending) != null)
							{
								continue;
							}
							Edge added = currentGraph.fjbV(pending, neighbor);
							addedEdgeMap.SetBool(added, true);
							stepEdges.Add(added);
							break;
						}
					}
					if (stepEdges.Count < node.EApx() - 1)
					{
						// As a last resort, the first neighbor of smallest degree becomes a hub
						// and is joined to the other neighbors until the edge count reaches degree
						// minus one.
						int minDegree = int.MaxValue;
						rAp6 hub = null;
						for (gqJh neighbors = node.HApe(); neighbors.vj5N(); neighbors.fj57())
						{
							rAp6 neighbor = neighbors.qjnJ;
							if (neighbor.EApx() < minDegree)
							{
								hub = neighbor;
								minDegree = neighbor.EApx();
							}
						}
						for (gqJh neighbors = node.HApe(); neighbors.vj5N(); neighbors.fj57())
						{
							rAp6 neighbor = neighbors.qjnJ;
							if (hub.MApN(neighbor) != null || (object)hub == (object)neighbor)
							{
								continue;
							}
							Edge added = currentGraph.fjbV(hub, neighbor);
							addedEdgeMap.SetBool(added, true);
							stepEdges.Add(added);
							if (stepEdges.Count >= node.EApx() - 1)
							{
								break;
							}
						}
					}
				}
				// Hiding node and adding edges both change the degrees the queue is keyed on. For
				// that reason the neighbors go to queue.c and the ends of inserted edges go to
				// queue.b before node is hidden.
				for (gqJh neighbors = node.HApe(); neighbors.vj5N(); neighbors.fj57())
				{
					queue.c(neighbors.qjnJ);
				}
				for (fqJR edges = stepEdges.thhs(); edges.vj5N(); edges.fj57())
				{
					Edge edge = edges.SjnK;
					if (addedEdgeMap.GetBool(edge))
					{
						queue.b(edge.Source);
						queue.b(edge.Target);
					}
				}
				collectedEdges.sqOo(stepEdges);
				hider.xjbP(node);
				remaining--;
			}
			hider.xY6i();
			queue.fjny();
			for (fqJR edges = collectedEdges.thhs(); edges.vj5N(); edges.fj57())
			{
				Edge edge = edges.SjnK;
				// Collected edges that are no longer in the graph are skipped. Inserted edges are
				// deleted and original ones are hidden, so BhjM sees neither.
				if (edge.Graph == null)
				{
					continue;
				}
				if (addedEdgeMap.GetBool(edge))
				{
					currentGraph.kjbl(edge);
				}
				else
				{
					currentGraph.xjbP(edge);
				}
			}
			Phhn remainingEdges = thjb.BhjM(currentGraph);
			Cqsf order = new Cqsf();
			// BhjM must return at least two edges. The walk starts at the end of the first edge
			// that the second edge does not share: for (x, y) then (y, z) it starts at x, and jAye
			// steps to y and then to z.
			Edge first = (Edge)remainingEdges.nqO0(0);
			Edge second = (Edge)remainingEdges.nqO0(1);
			rAp6 current = null;
			if ((object)first.Source == (object)second.Source)
			{
				current = first.Target;
			}
			else if ((object)first.Source == (object)second.Target)
			{
				current = first.Target;
			}
			else
			{
				current = first.Source;
			}
			order.Add(current);
			for (fqJR edges = remainingEdges.thhs(); edges.vj5N(); edges.fj57())
			{
				current = edges.SjnK.jAye(current);
				order.Add(current);
			}
			for (fqJR edges = collectedEdges.thhs(); edges.vj5N(); edges.fj57())
			{
				Edge edge = edges.SjnK;
				// Shows again the original edges hidden above. The inserted edges are already
				// deleted.
				if (!addedEdgeMap.GetBool(edge) && edge.Graph == null)
				{
					currentGraph.Ajbj(edge);
				}
			}
			currentGraph.Djb6(covered);
			currentGraph.Fjbv(addedEdgeMap);
			currentGraph.Djb6(stamps);
			a(order);
			return order;
		}
		internal virtual void a(Cqsf order)
		{
			// Each placed node is mapped to its list cell, so a non-null entry in cells means the
			// node is in the order.
			if (order.Count < currentGraph.yAmf())
			{
				NqCc cells = currentGraph.IjbT();
				HhGx cell = order.kqOD;
				while (cell != null)
				{
					rAp6 placed = (rAp6)cell.AhGX;
					cells.Set(placed, cell);
					cell = cell.ShGg();
				}
				cqst queue = new cqst(currentGraph, (IDataProvider)new PlacedNeighborCounter(cells), 0, order.Count, (IDataProvider)new PlacedNeighborCounter(cells));
				while (!queue.dr())
				{
					// A popped node goes next to its first placed neighbor: qqO3 is used when it
					// has an edge to the entry wqOE returns for that cell, and WqOm otherwise. A
					// node with no placed neighbor is not inserted.
					rAp6 node = queue.c();
					for (gqJh neighbors = node.HApe(); neighbors.vj5N(); neighbors.fj57())
					{
						rAp6 neighbor = neighbors.qjnJ;
						if (cells.Get(neighbor) == null)
						{
							continue;
						}
						HhGx neighborCell = (HhGx)cells.Get(neighbor);
						rAp6 next = (rAp6)order.wqOE(neighborCell).AhGX;
						HhGx inserted = null;
						if (node.MApN(next) == null)
						{
							inserted = order.WqOm(node, neighborCell);
						}
						else
						{
							inserted = order.qqO3(node, neighborCell);
						}
						cells.Set(node, inserted);
						break;
					}
					for (gqJh neighbors = node.HApe(); neighbors.vj5N(); neighbors.fj57())
					{
						rAp6 neighbor = neighbors.qjnJ;
						if (cells.Get(neighbor) == null)
						{
							queue.b(neighbor);
						}
					}
				}
				currentGraph.Djb6(cells);
				queue.fjny();
			}
		}
		internal virtual int a(Graph graph)
		{
			int maxDegree = 0;
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				maxDegree = System.Math.Max(maxDegree, nodes.qjnJ.EApx());
				nodes.fj57();
			}
			return maxDegree;
		}
		private sealed class PlacedNeighborCounter : DataProviderBase
		{
			internal NqCc cells;
			internal PlacedNeighborCounter(NqCc cells)
			{
				this.cells = cells;
			}
			/// <summary>
			/// Counts the neighbors that are already in the order. GetBool is true for a node that
			/// is not yet placed.
			/// </summary>
			public override int GetInt(object item)
			{
				int count = 0;
				gqJh neighbors = ((rAp6)item).HApe();
				while (neighbors.vj5N())
				{
					if (cells.Get(neighbors.qjnJ) != null)
					{
						count++;
					}
					neighbors.fj57();
				}
				return count;
			}
			public override bool GetBool(object item)
			{
				return cells.Get((rAp6)item) == null;
			}
		}
		private sealed class DegreeProvider : DataProviderBase
		{
			public override int GetInt(object item)
			{
				return ((rAp6)item).EApx();
			}
		}
	}
}
