using System.Collections.Generic;

using qAP9;

using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Manages how the edges of the original graph are associated with the nodes and edges of the merged graph.
	/// </summary>
	internal class jVcW
	{
		/// <summary>
		/// Reference to the edge and node mapper.
		/// </summary>
		protected uVcl sVcX;

		/// <summary>
		/// The original graph.
		/// </summary>
		protected Graph YVcJ;

		/// <summary>
		/// The merged graph.
		/// </summary>
		protected Graph pVcK;

		protected QV7c PVcC;

		/// <summary>
		/// Maps merged edges to original edges.
		/// </summary>
		private XqXT originalEdges;

		/// <summary>
		/// Maps original edges to merged edges.
		/// </summary>
		private XqXT mergedEdges;

		/// <summary>
		/// Maps groups to nodes of the merged graph.
		/// </summary>
		private System.Collections.Generic.IDictionary<object, object> mergedNodes;

		/// <summary>
		/// Maps nodes of the merged graph to groups.
		/// </summary>
		private NqCc groups;

		/// <summary>
		/// Stores the dummy count of each merged edge.
		/// </summary>
		private XqXT dummyCounts;

		/// <summary>
		/// Initializes a new instance of the <see cref="jVcW"/> class.
		/// </summary>
		/// <param name="mapper"> Represents the node and edge mappers. </param>
		public jVcW(uVcl mapper)
		{
			sVcX = mapper;
			YVcJ = sVcX.e();
			PVcC = sVcX.d();
			pVcK = new Graph();
			originalEdges = pVcK.Cjb0();
			mergedEdges = uhOT.ahOd();
			mergedNodes = new Bqwq();
			groups = pVcK.IjbT();
			dummyCounts = pVcK.Cjb0();
		}

		/// <summary>
		/// Disposes the maps and clears the merged graph.
		/// </summary>
		public virtual void AjoS()
		{
			pVcK.Fjbv(originalEdges);
			YVcJ.Fjbv(mergedEdges);
			mergedNodes.Clear();
			pVcK.Djb6(groups);
			pVcK.Fjbv(dummyCounts);
			pVcK.rjb3();
		}

		/// <summary>
		/// Finds the associated <em>original</em> edge of a merged edge.
		/// </summary>
		public virtual Edge f(Edge edge)
		{
			return (Edge)originalEdges.Get(edge);
		}

		/// <summary>
        /// Finds the associated <em>merged</em> edge of an original edge.
		/// </summary>
        public virtual Edge Vjew(Edge edge)
        {
            return (Edge)mergedEdges.Get(edge);
        }

		/// <summary>
        /// Finds the merged node of a group.
		/// </summary>
		public virtual rAp6 a(VVY4 group)
		{
			return (rAp6)mergedNodes[(object)group];
		}

		/// <summary>
		/// Finds the group of a merged node.
		/// </summary>
		public virtual VVY4 a(rAp6 node)
		{
			return (VVY4)groups.Get(node);
		}

		/// <summary>
		/// Finds the <em>dummy count</em> of a merged edge, <em>1</em> if none is set.
		/// </summary>
        public virtual int BjeZ(Edge edge)
        {
            if (dummyCounts.Get(edge) == null)
            {
                return 1;
            }
            return dummyCounts.GetInt(edge);
        }

		/// <summary>
		/// Maps an <em>original edge</em> to the corresponding <em>merged edge</em>.
		/// </summary>
		/// <param name="original"> Represents the original <see cref="Edge"/>. </param>
		/// <param name="merged"> Represents the merged <see cref="Edge"/>. </param>
		protected virtual void a(Edge original, Edge merged)
		{
			originalEdges.Set(merged, original);
			mergedEdges.Set(original, merged);
		}

		/// <summary>
		/// Registers the merged node of a group.
		/// </summary>
        protected virtual void a(VVY4 group, rAp6 node)
		{
			mergedNodes[(object)group] = (object)node;
			groups.Set(node, group);
		}

		/// <summary>
		/// Builds the merged graph.
		/// </summary>
		public virtual void c()
		{
			pVcK.rjb3();
			mergedNodes.Clear();
			sVcX.Vjew();
			XV3n b = sVcX.b();
			FVuA k = sVcX.f();
			while(k.vj5N())
			{
				VVY4 gh = k.eu();
				rAp6 tn = pVcK.tjbA();
				a(gh, tn);
				k.fj57();
			}
			k = sVcX.f();
			while(k.vj5N())
			{
				VVY4 gh = k.eu();
				rAp6 tn = a(gh);
				fqJR c = gh.b();
				while(c.vj5N())
				{
					Edge ei = c.SjnK;
					Edge et = sVcX.d(ei);
					int l = b.d(ei);
					rAp6 tnx = a(sVcX.c(et));
					Edge ee = pVcK.fjbV(tn, tnx);
					dummyCounts.SetInt(ee, l);
					a(ei, ee);
					c.fj57();
				}
				k.fj57();
			}
		}
	}
}
