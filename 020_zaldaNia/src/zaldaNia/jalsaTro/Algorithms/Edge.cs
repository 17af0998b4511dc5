/*
 * Holds an edge's endpoints, owning graph and index, with links into the doubly linked out-edge
 * list of its source and in-edge list of its target. Creating an edge hands its insertion to
 * Graph.AddEdge.
 */
using System;
namespace zaldaNia.jalsaTro.Algorithms
{
	public class Edge : ListCell
	{
		internal Edge nextOutEdge = null;
		internal Edge nextInEdge = null;
		internal Edge prevOutEdge = null;
		internal Edge prevInEdge = null;
		internal Node source = null;
		internal Node target = null;
		internal int index = 0;
		internal Graph graph;
		/// <summary>
		/// Passes the reference edges e1 and e2 on to AddEdge with the placements cast to int.
		/// </summary>
		protected internal Edge(Graph g, Node v, Edge e1, Node w, Edge e2, RelativePlacement d1, RelativePlacement d2)
		{
			g.AddEdge(this, v, e1, w, e2, (int)d1, (int)d2);
		}
		public virtual Edge CreateEdge(Graph g, Node v, Node w)
		{
			return new Edge(g, v, null, w, null, RelativePlacement.After, RelativePlacement.After);
		}
		public virtual Graph Graph
		{
			get
			{
				return this.graph;
			}
		}
		/// <summary>
		/// Calls ReindexEdges first whenever the graph's edgeIndicesDirty flag is set, so the index
		/// read is current.
		/// </summary>
		public virtual int Index
		{
			get
			{
				if (this.graph.edgeIndicesDirty)
				{
					this.graph.ReindexEdges();
				}
				return this.index;
			}
		}
		public virtual Node Source
		{
			get
			{
				return this.source;
			}
		}
		public virtual Node Target
		{
			get
			{
				return this.target;
			}
		}
		/// <summary>
		/// Returns source whenever v is not the source, so a node off the edge also yields source;
		/// for a self-loop both ends are the same node.
		/// </summary>
		public virtual Node GetOpposite(Node v)
		{
			if (this.source != v)
			{
				return this.source;
			}
			return this.target;
		}
		public virtual bool SelfLoop
		{
			get
			{
				return this.target == this.source;
			}
		}
		public override string ToString()
		{
			return this.Source + " -> " + this.Target;
		}
		/// <summary>
		/// Clears only the four adjacency links; endpoints, graph and index stay set.
		/// </summary>
		protected internal virtual void Unlink()
		{
			Edge edge = this.nextInEdge = (this.prevInEdge = (this.nextOutEdge = (this.prevOutEdge = null)));
		}
		public virtual Edge NextOutEdge
		{
			get
			{
				return this.nextOutEdge;
			}
		}
		public virtual Edge NextInEdge
		{
			get
			{
				return this.nextInEdge;
			}
		}
		public virtual Edge PrevOutEdge
		{
			get
			{
				return this.prevOutEdge;
			}
		}
		public virtual Edge PrevInEdge
		{
			get
			{
				return this.prevInEdge;
			}
		}
		/// <summary>
		/// Allocates a fresh info array of eInfoSize slots, replacing any earlier one, before
		/// setting graph and endpoints.
		/// </summary>
		internal virtual void Initialize(Graph g, Node source, Node target, int eInfoSize)
		{
			this.AllocateInfo(eInfoSize);
			this.graph = g;
			this.source = source;
			this.target = target;
		}
		internal virtual void AssignGraph(Graph g)
		{
			this.graph = g;
		}
		internal virtual bool IsSource(Node v)
		{
			return this.source == v;
		}
		internal virtual bool IsTarget(Node v)
		{
			return this.target == v;
		}
	}
}
