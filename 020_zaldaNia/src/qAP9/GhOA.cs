/*
 * Temporarily removes nodes and edges from a graph and later puts them back, keeping a record of
 * everything it took out. Hiding a node first hides its incoming and outgoing edges, and each
 * hidden element is appended to hiddenNodes or hiddenEdges. The restore methods walk those lists
 * backwards and re-add whatever is not in the graph. FY6T groups nodes into partitions by the
 * value a data provider returns for each node and sorts their edges into inner and connecting
 * ones, so that whole partitions can be hidden, restored or shown alone. The useHiding flag
 * chooses which pair of graph calls does the removing and re-adding.
 */
namespace qAP9
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	
	using zaldaNia.Algorithms;
	
	public class GhOA
	{
		private zaldaNia.Algorithms.Graph graph;
		
		/// <summary>
		/// Every edge hidden through this class, in hiding order. An edge that is hidden, restored
		/// by dY66 and hidden again appears twice.
		/// </summary>
		private System.Collections.Generic.IList<object> hiddenEdges;
		
		/// <summary>
		/// Every node hidden through this class, in hiding order. Entries are removed only by vY6M,
		/// not by dY66 or OY6v.
		/// </summary>
		private System.Collections.Generic.IList<object> hiddenNodes;
		
		/// <summary>
		/// Set by FY6T and reused by OY6v, so OY6v classifies nodes with the same provider the
		/// partitions were built from.
		/// </summary>
		private IDataProvider partitionIdProvider;
		
        /// <summary>
        /// Maps each partition ID, or NullPartitionKey for a null ID, to its Partition. Each FY6T
        /// call rebuilds it from scratch.
        /// </summary>
        private System.Collections.Generic.IDictionary<object, object> partitions;

		/// <summary>
		/// True removes and re-adds through the graph's xjbP and Ajbj. False uses ejbq or kjbl to
		/// remove and Ijbh or hjbR to re-add.
		/// </summary>
		private bool useHiding = true;
		
		/// <summary>
		/// Used in place of a null partition ID as the dictionary key.
		/// </summary>
		private static readonly object NullPartitionKey = new object();
		
		public GhOA([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] IDataProvider partitionId)
		{
			this.graph = graph;
			this.hiddenEdges = new Lqf3(graph.E);
			this.hiddenNodes = new Lqf3(graph.qAm8());
			FY6T(partitionId);
		}
		
		/// <summary>
		/// Puts each node into the partition of its provider value and sorts the edges touching it.
		/// Partition IDs are compared by reference first and then with Equals. An edge inside one
		/// partition is stored once, in InnerEdges through its source. An edge between partitions
		/// goes into ConnectingEdges of both end partitions: once as the target's in-edge and once
		/// as the source's out-edge.
		/// </summary>
		public virtual void FY6T([NotNull] IDataProvider partitionId)
		{
			partitions = new Bqwq();
			this.partitionIdProvider = partitionId;
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				object nodePartition = partitionId.Get(node);
				// A null result means no node with this ID has been seen yet, so a new Partition
				// is stored under the same key.
				Partition partition = (Partition) partitions[nodePartition == null ? NullPartitionKey : nodePartition];
				if (partition == null)
				{
					partition = new Partition();
					partitions[nodePartition == null ? NullPartitionKey : nodePartition] = partition;
				}
				partition.Nodes.Add(node);
				for (zaldaNia.Algorithms.Edge inEdge = node.CApn; inEdge != null; inEdge = inEdge.cAyg)
				{
					object sourcePartition = partitionId.Get(inEdge.Source);
					// In-edges from the same partition are skipped because the source node adds
					// them as its own out-edges. Example: with u in partition 1 and v in partition
					// 2, edge u→v lands in partition 2's ConnectingEdges here and in partition 1's
					// through the out-edge loop.
					if (sourcePartition != nodePartition)
					{
						if (sourcePartition == null || !sourcePartition.Equals(nodePartition))
						{
							partition.ConnectingEdges.Add(inEdge);
						}
					}
				}
				for (zaldaNia.Algorithms.Edge outEdge = node.GApt; outEdge != null; outEdge = outEdge.gAyd)
				{
					object targetPartition = partitionId.Get(outEdge.Target);
					// A self-loop counts as inner, since both of its ends have the node's ID.
					if (targetPartition == nodePartition || (targetPartition != null && targetPartition.Equals(nodePartition)))
					{
						partition.InnerEdges.Add(outEdge);
					}
					else
					{
						partition.ConnectingEdges.Add(outEdge);
					}
				}
				nodes.fj57();
			}
		}
		
		/// <summary>
		/// Hides every node of the partition, and with them all their edges, including connecting
		/// edges to other partitions. An ID without a partition does nothing.
		/// </summary>
		public virtual void dY60([CanBeNull] object partitionId)
		{
			Partition partition = (Partition) partitions[partitionId == null ? NullPartitionKey : partitionId];
			if (partition != null)
			{
				for (int i = partition.Nodes.Count - 1; i >= 0; --i)
				{
					rAp6 node = (rAp6) partition.Nodes[i];
					xjbP(node);
				}
			}
		}
		
		/// <summary>
		/// Restores a partition: first its nodes, then its inner edges, then its connecting edges,
		/// each only if it is absent from the graph. Nodes come back first, so edges are re-added
		/// only after their ends.
		/// </summary>
		public virtual void dY66([CanBeNull] object partitionId)
		{
			Partition partition = (Partition) partitions[partitionId == null ? NullPartitionKey : partitionId];
			if (partition == null)
			{
				return;
			}
			for (int i = partition.Nodes.Count - 1; i >= 0; --i)
			{
				rAp6 node = (rAp6) partition.Nodes[i];
				if (!graph.SjbO(node))
				{
					Ajbj(node);
				}
			}
			for (int i = partition.InnerEdges.Count - 1; i >= 0; --i)
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) partition.InnerEdges[i];
				if (!graph.SjbO(edge))
				{
					Ajbj(edge);
				}
			}
			for (int i = partition.ConnectingEdges.Count - 1; i >= 0; --i)
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) partition.ConnectingEdges[i];
				// A connecting edge stays hidden while its other end is out of the graph, for
				// example because the neighbouring partition is hidden too.
				if (!graph.SjbO(edge.Source) || !graph.SjbO(edge.Target))
				{
					continue;
				}
				if (!graph.SjbO(edge))
				{
					Ajbj(edge);
				}
			}
		}
		
		/// <summary>
		/// Shows one partition alone. It hides every node whose provider value differs from
		/// partitionId, then restores that partition's own nodes and inner edges, undoing any
		/// earlier hides of them. Its connecting edges stay hidden because their other ends were
		/// hidden in the first loop.
		/// </summary>
		public virtual void OY6v([CanBeNull] object partitionId)
		{
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				object nodePartition = partitionIdProvider.Get(node);
				if (nodePartition != partitionId && (partitionId == null || !partitionId.Equals(nodePartition)))
				{
					xjbP(node);
				}
				nodes.fj57();
			}
			Partition partition = (Partition) partitions[partitionId == null ? NullPartitionKey : partitionId];
			if (partition == null)
			{
				return;
			}
			for (int i = partition.Nodes.Count - 1; i >= 0; --i)
			{
				rAp6 member = (rAp6) partition.Nodes[i];
				if (!graph.SjbO(member))
				{
					Ajbj(member);
				}
			}
			for (int i = partition.InnerEdges.Count - 1; i >= 0; --i)
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) partition.InnerEdges[i];
				if (!graph.SjbO(edge))
				{
					Ajbj(edge);
				}
			}
		}
		
		/// <summary>
		/// Hides all nodes, and with them all edges.
		/// </summary>
		public virtual void bY6B()
		{
			gqJh nodes = graph.Vjbm();
			while (true)
			{
				if (!nodes.vj5N())
					break;
				xjbP(nodes.qjnJ);
				nodes.fj57();
			}
		}
		
		/// <summary>
		/// Hides all edges and leaves the nodes in place.
		/// </summary>
		public virtual void uY6E()
		{
			fqJR edges = graph.Cjbp();
			while (true)
			{
				if (!edges.vj5N())
					break;
				xjbP(edges.SjnK);
				edges.fj57();
			}
		}
		
		public virtual void UY6e()
		{
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				if (edges.SjnK.gAy7())
				{
					xjbP(edges.SjnK);
				}
				edges.fj57();
			}
		}
		
		public virtual void uY62()
		{
			UY6e();
			uY6b();
		}
		
		/// <summary>
		/// Hides parallel edges, keeping for each node only the first edge it meets to each
		/// neighbour. edgeToNeighbor is a per-node map from neighbour to that first edge; it is
		/// taken from the graph by IjbT and handed back by Djb6. Example: node A has e1 and e2 to
		/// B. The code stores e1 under B, then finds e1 stored when it meets e2 and hides e2.
		/// </summary>
		public virtual void uY6b()
		{
			NqCc edgeToNeighbor = graph.IjbT();
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				fqJR edges = node.QApv();
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					rAp6 neighbor = edge.jAye(node);
					zaldaNia.Algorithms.Edge known = (zaldaNia.Algorithms.Edge) edgeToNeighbor.Get(neighbor);
					// Meeting the stored edge itself again is not a duplicate, so that edge is
					// neither hidden nor stored again.
					if (!ReferenceEquals(known, edge))
					{
						if (known != null)
						{
							xjbP(edge);
						}
						else
						{
							edgeToNeighbor.Set(neighbor, edge);
						}
					}
					edges.fj57();
				}
				// Resets the entry of each neighbour reached through this node's edges, so the
				// next node starts with an empty map.
				fqJR remaining = node.QApv();
				while (remaining.vj5N())
				{
					rAp6 other = remaining.SjnK.jAye(node);
					edgeToNeighbor.Set(other, null);
					remaining.fj57();
				}
				nodes.fj57();
			}
			graph.Djb6(edgeToNeighbor);
		}
		
		/// <summary>
		/// Restores everything hidden so far, nodes before edges so that every edge's ends are back
		/// first.
		/// </summary>
		public virtual void xY6i()
		{
			vY6M();
			XY6N();
		}
		
		/// <summary>
		/// Re-adds nodes in reverse hiding order, then empties the list. The membership check skips
		/// nodes already restored, for example by dY66, as well as duplicate entries.
		/// </summary>
		public virtual void vY6M()
		{
			for (int i = hiddenNodes.Count - 1; i >= 0; --i)
			{
				rAp6 node = (rAp6) hiddenNodes[i];
				if (!graph.SjbO(node))
				{
					Ajbj(node);
				}
			}
			hiddenNodes.Clear();
		}
		
		/// <summary>
		/// Does for hiddenEdges what vY6M does for hiddenNodes.
		/// </summary>
		public virtual void XY6N()
		{
			for (int i = hiddenEdges.Count - 1; i >= 0; --i)
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) hiddenEdges[i];
				if (!graph.SjbO(edge))
				{
					Ajbj(edge);
				}
			}
			hiddenEdges.Clear();
		}
		
		/// <summary>
		/// Returns at once for a node already out of the graph, so it records nothing twice.
		/// Otherwise it hides and records each in- and out-edge, then records and removes the node.
		/// </summary>
		public virtual void xjbP([NotNull] rAp6 v)
		{
			if (!graph.SjbO(v))
			{
				return;
			}
			zaldaNia.Algorithms.Edge inEdge = v.CApn;
			while (inEdge != null)
			{
				// The next link is read before hiding, so the walk never follows links of an edge
				// that is already taken out.
				zaldaNia.Algorithms.Edge edge = inEdge;
				inEdge = inEdge.cAyg;
				HideEdge(edge);
			}
			zaldaNia.Algorithms.Edge outEdge = v.GApt;
			while (outEdge != null)
			{
				zaldaNia.Algorithms.Edge edge = outEdge;
				outEdge = outEdge.gAyd;
				HideEdge(edge);
			}
			hiddenNodes.Add(v);
			if (!useHiding)
			{
				graph.ejbq(v);
			}
			else
			{
				graph.xjbP(v);
			}
		}
		
		/// <summary>
		/// Records and removes the edge without a membership check; callers either check first or
		/// take edges from a present node's lists.
		/// </summary>
		private void HideEdge(zaldaNia.Algorithms.Edge edge)
		{
			hiddenEdges.Add(edge);
			if (!useHiding)
			{
				graph.kjbl(edge);
			}
			else
			{
				graph.xjbP(edge);
			}
		}
		
		/// <summary>
		/// An edge already out of the graph is skipped, so it is not recorded a second time.
		/// </summary>
		public virtual void xjbP([NotNull] zaldaNia.Algorithms.Edge e)
		{
			if (!graph.SjbO(e))
			{
				return;
			}
			HideEdge(e);
		}
		
		/// <summary>
		/// Walks the list's cells from kqOD along ShGg and hides each edge.
		/// </summary>
		public virtual void xjbP([NotNull] Phhn el)
		{
			for (HhGx cell = el.kqOD; cell != null; cell = cell.ShGg())
			{
				xjbP((zaldaNia.Algorithms.Edge) cell.AhGX);
			}
		}
		
		public virtual void xjbP([NotNull] Cqsf nl)
		{
			for (HhGx cell = nl.kqOD; cell != null; cell = cell.ShGg())
			{
				xjbP((rAp6) cell.AhGX);
			}
		}
		
		/// <summary>
		/// Hides each edge the cursor yields and leaves the cursor at its end.
		/// </summary>
		public virtual void xjbP([NotNull] fqJR ec)
		{
			while (true)
			{
				if (!ec.vj5N())
					break;
				xjbP(ec.SjnK);
				ec.fj57();
			}
		}
		
		public virtual void xjbP([NotNull] gqJh nc)
		{
			while (true)
			{
				if (!nc.vj5N())
					break;
				xjbP(nc.qjnJ);
				nc.fj57();
			}
		}
		
		/// <summary>
		/// Accepts a mixed cursor of nodes and edges. An edge listed after one of its end nodes is
		/// skipped, because hiding that node has already hidden it.
		/// </summary>
		public virtual void xjbP([NotNull] WVYw cursor)
		{
			while (cursor.vj5N())
			{
				object element = cursor.sj55;
				if (element is rAp6)
				{
					xjbP((rAp6) element);
				}
				else if (element is zaldaNia.Algorithms.Edge)
				{
					xjbP((zaldaNia.Algorithms.Edge) element);
				}
				else
				{
					// Elements before the bad one stay hidden when this is thrown.
					throw new System.ArgumentException("Node or Edge expected");
				}
				cursor.fj57();
			}
		}
		
		[NotNull]
		public virtual zaldaNia.Algorithms.Graph XjKM
		{
			get
			{
				return graph;
			}
		}
		
		/// <summary>
		/// Re-adds an edge with the graph call that matches the way useHiding removed it.
		/// </summary>
		protected virtual void Ajbj([NotNull] zaldaNia.Algorithms.Edge e)
		{
			if (useHiding)
			{
				graph.Ajbj(e);
			}
			else
			{
				graph.hjbR(e);
			}
		}
		
		protected virtual void Ajbj([NotNull] rAp6 v)
		{
			if (useHiding)
			{
				graph.Ajbj(v);
			}
			else
			{
				graph.Ijbh(v);
			}
		}
		
		/// <summary>
		/// One partition: its nodes, the edges with both ends inside it, and the edges with exactly
		/// one end inside it.
		/// </summary>
		internal sealed class Partition
		{
			internal System.Collections.Generic.IList<object> Nodes;
			
			internal System.Collections.Generic.IList<object> InnerEdges;
			
			internal System.Collections.Generic.IList<object> ConnectingEdges;
			
			public Partition()
			{
				Nodes = new Lqf3(32);
				InnerEdges = new Lqf3(32);
				ConnectingEdges = new Lqf3(16);
			}
		}
	}
}
