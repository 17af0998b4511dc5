using System;
using System.Collections;
using System.Collections.Generic;

using qAP9;

using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
    /// Wraps a <see cref="Graph"/> and stores data for its nodes and edges in a node map and an edge map.
	/// </summary>
	/// <seealso cref="Graph"/>
	internal class uVcl
	{
		internal Graph qVch;
		internal XV3n hVcR;
		private QV7c layers;
		private NqCc nodeDataMap;
		private XqXT edgeDataMap;
        private readonly oV3F adjacentEdgeProvider;

		public uVcl(LqyC graph, QV7c layering)
		{
            adjacentEdgeProvider = new uVcl.AdjacentEdgeProvider(this);
			qVch = graph;
			layers = layering;
			nodeDataMap = graph.IjbT();
			edgeDataMap = graph.Cjb0();
		}

		public virtual XV3n b()
		{
			return hVcR;
		}
		
		public virtual void a(XV3n value)
		{
			hVcR = value;
		}

		/// <summary>
        /// Disposes the node map and the edge map.
        /// </summary>
		public virtual void c()
		{
			qVch.Djb6(nodeDataMap);
			qVch.Fjbv(edgeDataMap);
		}

		public virtual QV7c d()
		{
			return layers;
		}

		public virtual Graph e()
		{
			return qVch;
		}

		public virtual bool b(Edge edge)
		{
			return hVcR.Sj52(edge);
		}

		public virtual void a(Edge edge, bool flag)
		{
            ((eVYW)hVcR).a(edge, flag);
		}

        public virtual VVY4 c(Edge edge)
        {
            return hVcR.cjdR(edge);
        }

		/// <summary>
        /// Returns the reversed <see cref="Edge"/>.
        /// </summary>
		public virtual Edge d(Edge edge)
		{
			return hVcR.n(edge);
		}

		/// <summary>
        /// Sets the reversed <see cref="Edge"/> of <em>edge</em> to <em>reversed</em>.
		/// </summary>
		public virtual void a(Edge edge, Edge reversed)
		{
			hVcR.c(edge, reversed);
		}

		public virtual FVuA f()
		{
			return hVcR.Kj26();
		}

		public virtual void Vjew()
		{
            ((eVYW)hVcR).a(adjacentEdgeProvider);
		}

		/// <summary>
        /// Associates a list with the <see cref="Edge"/> and marks the edge as mapped if the list is not null.
        /// </summary>
		public virtual void a(Edge edge, Phhn list)
		{
            if (list == null)
            {
                this.b(edge, false);
            }
            else
            {
                this.b(edge, true);
            }
			a(edge).association = list;
		}

		/// <summary>
        /// Retrieves the list associated with the edge, using the original edge for a reversed one.
        /// </summary>
		public virtual Phhn e(Edge edge)
		{
            if (hVcR.Sj52(edge))
            {
                edge = hVcR.n(edge);
            }
			return x(edge) ? (Phhn) a(edge).association : null;
		}

		/// <summary>
        /// Sets the predecessor edge of the <see cref="Edge"/>.
		/// </summary>
		public virtual void b(Edge edge, Edge predecessor)
		{
			this.a(edge).predecessor = predecessor;
		}

		/// <summary>
		/// Gets the predecessor edge of the <see cref="Edge"/>.
		/// </summary>
		public virtual Edge f(Edge edge)
		{
			if (hVcR.Sj52(edge))
			{
				edge = hVcR.n(edge);
			}
			return this.a(edge).predecessor;
		}

		public virtual Phhn Vjew(Edge edge)
		{
            if (hVcR.Sj52(edge))
            {
                edge = hVcR.n(edge);
            }
            Edge er = f(edge);
            if (er != null)
            {
                return e(er);
            }
            return null;
		}

		public virtual Edge BjeZ(Edge edge)
        {
            if (hVcR.Sj52(edge))
            {
                edge = hVcR.n(edge);
            }
            HhGx cell = a(edge).position;
            if (cell == null)
            {
                return null;
            }
            cell = cell.dhG5();
            if (cell == null)
            {
                return null;
            }
            return (Edge)cell.AhGX;
        }

		public virtual Edge i(Edge edge)
		{
            if (hVcR.Sj52(edge))
            {
                edge = hVcR.n(edge);
            }
            HhGx cell = a(edge).position;
            if (cell == null)
            {
                return null;
            }
            cell = cell.ShGg();
            if (cell == null)
            {
                return null;
            }
            return (Edge)cell.AhGX;
		}

		/// <summary>
        /// Sets the successor edge of the <see cref="Edge"/>.
		/// </summary>
		public virtual void c(Edge edge, Edge successor)
		{
			this.a(edge).successor = successor;
		}
		/// <summary>
		/// Gets the successor edge of the <see cref="Edge"/>.
		/// </summary>
        public virtual Edge sj2T(Edge edge)
		{
            if (hVcR.Sj52(edge))
			{
				edge = hVcR.n(edge);
			}
			return this.a(edge).successor;
		}

		public virtual void a(Edge edge, HhGx position)
		{
			this.a(edge).position = position;
		}

		public virtual HhGx Kj26(Edge edge)
		{
			return this.a(edge).position;
		}
		/// <summary>
		/// Creates a reversed copy of an edge while updating the reverse mapping. </summary>
		/// <param name="edge"> The <see cref="Edge"/> to reverse. </param>
		/// <returns> The reversed <see cref="Edge"/>. </returns>
		public virtual Edge fjbI(Edge edge)
		{
			Edge gee = hVcR.n(edge);
			gee = qVch.fjbV(edge.Target, edge.Source);
			hVcR.c(edge, gee);
			hVcR.rj5e(gee);
			return gee;
		}

		public virtual Edge GjMK(Edge edge)
		{
			nV7W l = layers.a(edge.Target);
			WV7J m = layers.a(edge.Source);
			Edge s = hVcR.n(edge);
			Phhn pl;
			if (l == m.hj())
			{
				pl = c(edge.Target);
			}
			else
			{
				pl = b(edge.Target);
			}
            return (Edge)pl.eqOB(pl.uqOk(s)).AhGX;
		}

		/// <summary>
		/// Marks the <see cref="Edge"/> as relevant.
		/// </summary>
		public virtual void n(Edge edge)
		{
			this.a(edge).relevant = true;
		}
		/// <summary>
        /// Retrieves whether the <see cref="Edge"/> is relevant.
		/// </summary>
		public virtual bool cjdR(Edge edge)
		{
			return this.a(edge).relevant;
		}
		public virtual void p(Edge edge)
		{
			this.a(edge).visited = true;
		}
		public virtual bool NjeW(Edge edge)
		{
			return this.a(edge).visited;
		}

		/// <summary>
		/// Marks the <see cref="Edge"/> as faulty.
		/// </summary>
		public virtual void DjeX(Edge edge)
		{
			this.a(edge).faulty = true;
		}
		/// <summary>
		/// Retrieves whether the <see cref="Edge"/> is faulty.
		/// </summary>
		public virtual bool rj5e(Edge edge)
		{
			return this.a(edge).faulty;
		}

		public virtual void Sj52(Edge edge)
		{
			this.a(edge).marked = true;
		}
		public virtual bool dj5b(Edge edge)
		{
			return this.a(edge).marked;
		}
		/// <summary>
		/// Marks the <see cref="Edge"/> as a bridge edge.
		/// </summary>
		public virtual void v(Edge edge)
		{
			this.a(edge).bridge = true;
		}
		/// <summary>
		/// Retrieves whether the <see cref="Edge"/> is a bridge edge.
		/// </summary>
		public virtual bool LjN3(Edge edge)
		{
			return this.a(edge).bridge;
		}
		/// <summary>
		/// Sets whether the <see cref="Edge"/> has an associated list.
		/// </summary>
		public virtual void b(Edge edge, bool flag)
		{
			this.a(edge).mapped = flag;
		}
		/// <summary>
		/// Retrieves whether the <see cref="Edge"/> has an associated list.
		/// </summary>
		public virtual bool x(Edge edge)
		{
			return this.a(edge).mapped;
		}
		/// <summary>
		/// Sets whether the <see cref="Edge"/> is mapped to another <see cref="Edge"/>.
		/// </summary>
		public virtual void c(Edge edge, bool flag)
		{
			this.a(edge).edgeMapped = flag;
		}
		/// <summary>
		/// Retrieves whether the <see cref="Edge"/> is mapped to another <see cref="Edge"/>.
		/// </summary>
		public virtual bool y(Edge edge)
		{
			return this.a(edge).edgeMapped;
		}
		/// <summary>
		/// Maps the <see cref="Edge"/> to another <see cref="Edge"/>, or removes the mapping if <em>other</em> is null.
		/// </summary>
		public virtual void d(Edge edge, Edge other)
		{
            if (other == null)
            {
                this.a(edge).edgeMapped = false;
            }
            else
            {
                this.a(edge).edgeMapped = true;
            }
			a(edge).association = other;
		}
		public virtual Edge sjo8(Edge edge)
		{
            if (!a(edge).edgeMapped)
            {
                return null;
            }
			return (Edge) a(edge).association;
		}
		
		public virtual void d(Edge edge, bool flag)
		{
			this.a(edge).listMapped = flag;
		}
		public virtual bool ujoI(Edge edge)
		{
			return this.a(edge).listMapped;
		}
		public virtual void b(Edge edge, Phhn list)
		{
			if (list == null)
			{
				this.a(edge).listMapped = false;
			}
			else
			{
				this.a(edge).listMapped = true;
			}
			a(edge).association = list;
		}

		public virtual Phhn Cjof(Edge edge)
        {
            if (!a(edge).listMapped)
            {
                return null;
            }
            return (Phhn) a(edge).association;
		}

		/// <summary>
		/// Increments the counter of the <see cref="Edge"/>.
		/// </summary>
		public virtual void Ajow(Edge edge)
		{
			int i = this.a(edge).counter;
			this.a(edge).counter = ++i;
		}
		/// <summary>
		/// Decrements the counter of the <see cref="Edge"/>.
		/// </summary>
		public virtual void HjoZ(Edge edge)
		{
			int i = this.a(edge).counter;
			this.a(edge).counter = --i;
		}
		/// <summary>
		/// Sets the counter of the <see cref="Edge"/> to <em>count</em>.
		/// </summary>
		public virtual void a(Edge edge, int count)
		{
			this.a(edge).counter = count;
		}
		/// <summary>
		/// Retrieves the counter of the <see cref="Edge"/>.
		/// </summary>
		public virtual int Wjoy(Edge edge)
		{
			return this.a(edge).counter;
		}
		private uVcl.EdgeData a(Edge edge)
		{
			uVcl.EdgeData data = (uVcl.EdgeData)edgeDataMap.Get (edge);
			if (data == null)
			{
				data = a();
				edgeDataMap.Set(edge, data);
			}
			return data;
		}

		/// <summary>
        /// Creates a new edge data object.
		/// </summary>
        private uVcl.EdgeData a()
		{
			return new uVcl.EdgeData();
		}

		/// <summary>
		/// Retrieves the left edge list of the node.
		/// </summary>
		public virtual Phhn b(rAp6 node)
		{
			return this.a(node).leftEdges;
		}

		/// <summary>
		/// Sets the left edge list of the node.
		/// </summary>
		public virtual void a(rAp6 node, Phhn list)
		{
			this.a(node).leftEdges = list;
		}

		/// <summary>
		/// Removes the <see cref="Edge"/> from the left edge list of the node.
		/// </summary>
		public virtual void a(rAp6 node, Edge edge)
		{
			this.b(node).Remove(edge);
		}

		/// <summary>
		/// Inserts <em>e2r</em> into the left edge list, before <em>e1</em>.
		/// </summary>
		public virtual void a(rAp6 node, Edge e1, Edge e2r)
		{
			Phhn l = this.b(node);
			l.WqOm(e2r, l.uqOk(e1));
		}

		/// <summary>
		/// Inserts <em>e2r</em> into the left edge list, after <em>e1</em>.
		/// </summary>
		public virtual void b(rAp6 node, Edge e1, Edge e2r)
		{
			Phhn l = this.b(node);
            l.qqO3(e2r, l.uqOk(e1));
		}

		/// <summary>
		/// Replaces <em>e1</em> by <em>e2r</em> in the left edge list.
		/// </summary>
		public virtual void c(rAp6 node, Edge e1, Edge e2r)
		{
			Phhn l = this.b(node);
            l.WqOm(e2r, l.uqOk(e1));
			l.Remove(e1);
		}

		/// <summary>
		/// Retrieves the right edge list of the node.
		/// </summary>
		public virtual Phhn c(rAp6 node)
		{
			return this.a(node).rightEdges;
		}

		/// <summary>
		/// Sets the right edge list of the node.
		/// </summary>
		public virtual void b(rAp6 node, Phhn list)
		{
			this.a(node).rightEdges = list;
		}

		/// <summary>
		/// Removes the <see cref="Edge"/> from the right edge list of the node.
		/// </summary>
		public virtual void b(rAp6 node, Edge edge)
		{
			this.c(node).Remove(edge);
		}
		
		/// <summary>
		/// Inserts <em>e2r</em> into the right edge list, before <em>e1</em>.
		/// </summary>
		public virtual void d(rAp6 node, Edge e1, Edge e2r)
		{
			Phhn l = this.c(node);
			l.WqOm(e2r, l.uqOk(e1));
		}
		
		/// <summary>
		/// Inserts <em>e2r</em> into the right edge list, after <em>e1</em>.
		/// </summary>
		public virtual void e(rAp6 node, Edge e1, Edge e2r)
		{
			Phhn l = this.c(node);
            l.qqO3(e2r, l.uqOk(e1));
		}

		/// <summary>
		/// Replaces <em>e1</em> by <em>e2r</em> in the right edge list.
		/// </summary>
		public virtual void f(rAp6 node, Edge e1, Edge e2r)
		{
			Phhn l = this.c(node);
            l.WqOm(e2r, l.uqOk(e1));
			l.Remove(e1);
		}

		/// <summary>
		/// Sets the rank of the node to <em>1</em>.
		/// </summary>
		public virtual void d(rAp6 node)
		{
			this.a(node).rank = 1;
		}

		/// <summary>
		/// Retrieves whether the node rank is <em>1</em>.
		/// </summary>
		public virtual bool e(rAp6 node)
		{
			return this.a(node).rank == 1;
		}

		/// <summary>
		/// Retrieves whether the node rank is <em>0</em>.
		/// </summary>
		public virtual bool f(rAp6 node)
		{
			return this.a(node).rank == 0;
		}

		/// <summary>
		/// Sets the rank of the node to <em>2</em>.
		/// </summary>
		public virtual void Vjew(rAp6 node)
		{
			this.a(node).rank = 2;
		}

		/// <summary>
		/// Retrieves whether the node rank is <em>2</em>.
		/// </summary>
		public virtual bool BjeZ(rAp6 node)
		{
			return this.a(node).rank == 2;
		}
		public virtual int i(rAp6 node)
		{
			return this.a(node).rank;
		}

		public virtual void c(rAp6 node, Phhn list)
		{
			this.a(node).associatedList = list;
		}

		public virtual Phhn sj2T(rAp6 node)
		{
			return this.a(node).associatedList;
		}
		
		/// <summary>
		/// Retrieves the data of the node. If none exists, it is created.
		/// </summary>
		private uVcl.NodeData a(rAp6 node)
		{
			uVcl.NodeData data = (uVcl.NodeData)nodeDataMap.Get (node);
			if (data == null)
			{
				data = new uVcl.NodeData();
				data.rightEdges = new Phhn();
				data.leftEdges = new Phhn();
				data.rank = 0;
				data.associatedList = null;
				nodeDataMap.Set(node, data);
			}
			return data;
		}
		
		/// <summary>
		/// Rebuilds the left and right edge lists of every node.
		/// </summary>
		public virtual void BjeZ()
		{
            gqJh ctr = qVch.Vjbm();
            while (ctr.vj5N())
            {
                Kj26(ctr.qjnJ);
                ctr.fj57();
            }
		}

		/// <summary>
		/// Rebuilds the left and right edge lists of the node.
		/// </summary>
		public virtual void Kj26(rAp6 node)
		{
			Phhn l = this.b(node);
			l.Clear();
			Phhn l2 = this.c(node);
			l2.Clear();
            fqJR d = node.BApE(null);
            while(d.vj5N()) 
            {
                WV7J targetLayer = layers.a(d.SjnK.Target);
                if(layers.a(node) == targetLayer.hj())
                {
                    l2.XqOG(d.SjnK);
                }
                else
                {
                    l.XqOG(d.SjnK);
                }
                d.fj57();
            }
		}

		/// <summary>
		/// Sorts the edges around every node.
		/// </summary>
		public virtual void i()
		{
            gqJh ctr = qVch.Vjbm();
            while (ctr.vj5N())
            {
                fjbI(ctr.qjnJ);
                ctr.fj57();
            }
		}

		/// <summary>
        /// Sorts the edges around a node by the order of its right and then its left edge list.
        /// </summary>
		public virtual void fjbI(rAp6 node)
		{
			Phhn l = new Phhn();
			l.LqOu(c(node).thhs());
			l.LqOu(b(node).thhs());
			node.RApk(new uVcl.sVcd(l));
		}
		
		public virtual VVY4[] a(VVY4 component, Edge edge)
		{
			hVcR.dVYJ.Remove(component);
			VVY4[] ret = new VVY4 [2];
			bool[] flags = new bool[qVch.E];
			ret[0] = ((eVYW)hVcR).a(edge, adjacentEdgeProvider, flags);
			ret[1] = ((eVYW)hVcR).a(d(edge), adjacentEdgeProvider, flags);
			return ret;
		}

		public virtual VVY4[] a(VVY4 component, Edge edge, rAp6 node)
		{
			Edge er = edge;
            if(edge.Target == node)
			{
				er = d(edge);
			}
			Phhn l = this.b(node);
			HhGx f = l.uqOk(er);
			f = l.eqOB(f);
			Edge en = d((Edge) f.AhGX);
			f = l.eqOB(l.eqOB(f));
			Edge ep = (Edge) f.AhGX;
			Edge e2 = null;
			fqJR edges = component.b();
			while(edges.vj5N())
			{
				e2 = edges.SjnK;
				if(e2.Source == ep.Target && e2.Target == en.Source)
				{
					break;
				}
				edges.fj57();
			}
			e2 = d(e2);
			VVY4 cine = c(e2);
			cine.a(e2, en, ep);
			((eVYW)hVcR).a(en, cine);
			((eVYW)hVcR).a(ep, cine);
			return this.a(component, edge);
		}
        private sealed class AdjacentEdgeProvider : oV3F
		{
            private readonly uVcl owner;
			public AdjacentEdgeProvider(uVcl owner)
			{
				this.owner = owner;
			}

			public Edge Vj54(Edge edge)
			{
				return owner.GjMK(edge);
			}
		}
		private class EdgeData : eVYW.oVOA
		{
			/// <summary>
			/// Associated object, a list or an edge.
			/// </summary>
			internal object association;
			/// <summary>
			/// Reference to the predecessor <see cref="Edge"/>.
			/// </summary>
			internal Edge predecessor;
			/// <summary>
			/// Reference to the successor <see cref="Edge"/>.
			/// </summary>
			internal Edge successor;
			internal HhGx position;
			/// <summary>
			/// Flag for whether the <see cref="Edge"/> is relevant.
			/// </summary>
			internal bool relevant;
			internal bool visited;
			/// <summary>
			/// Flag for whether the <see cref="Edge"/> is faulty.
			/// </summary>
			internal bool faulty;
			internal bool marked;
			/// <summary>
			/// Flag for whether the <see cref="Edge"/> is a bridge edge.
			/// </summary>
			internal bool bridge;
			/// <summary>
			/// Flag for whether the <see cref="Edge"/> has an associated list.
			/// </summary>
			internal bool mapped;
			/// <summary>
			/// Flag for whether the <see cref="Edge"/> is mapped to another edge.
			/// </summary>
			internal bool edgeMapped;
			internal bool listMapped;
            internal int counter;
		}
		private class NodeData
        {
			internal int rank;
			/// <summary>
			/// Left edge list of the node.
			/// </summary>
			internal Phhn leftEdges;
			/// <summary>
			/// Right edge list of the node.
			/// </summary>
			internal Phhn rightEdges;
            internal Phhn associatedList;
        }
		internal class sVcd : System.Collections.Generic.IComparer<object>
		{
			private Phhn order;

			internal sVcd(Phhn order)
			{
				this.order = order;
			}

			public virtual int Compare(object first, object second)
			{
				Edge p = (Edge) first;
				Edge q = (Edge) second;
				return aA0I.a(order.IndexOf(p), order.IndexOf(q));
			}
		}
	}
}
