using Edge = zaldaNia.Algorithms.Edge;

namespace qAP9
{
	///
	/// <summary>
	/// Listener that keeps the edge flags of the graph and of the mirror edges up to date
	/// when edge paths are inserted or removed.
	/// </summary>
	internal class AV9S : QVjJ
	{
		private XqXT bicoBlockBackup;

		private XqXT inliner;
		private XqXT multiBlockBackup;
		private XqXT opBackup;
		private XqXT outerPlanarBackup;
		private XV3n graph;

		public AV9S(XV3n graph, XqXT bicoBlockBackup, XqXT inliner, XqXT multiBlockBackup, XqXT opBackup, XqXT outerPlanarBackup)
		{
			this.bicoBlockBackup = bicoBlockBackup;
			this.inliner = inliner;
			this.multiBlockBackup = multiBlockBackup;
			this.opBackup = opBackup;
			this.outerPlanarBackup = outerPlanarBackup;
			this.graph = graph;
		}

		///
		/// <summary>
		/// Copies the flags of an edge and of its mirror edge to every edge of the inserted path
		/// and to the mirror edges of the path.
		/// </summary>
		/// <param name="edge"> The edge whose flags are copied. </param>
		/// <param name="path"> The edges of the inserted path. </param>
		public virtual void  lj5O(Edge edge, Edge[] path)
		{
			bool bicoBlock1 = bicoBlockBackup.VjEc(edge);
			bool op1 = inliner.VjEc(edge);
			bool multiBlock = multiBlockBackup.VjEc(edge);
			bool op2 = opBackup.VjEc(edge);
			bool outerPlanar = outerPlanarBackup.VjEc(edge);
			Edge edge2 = graph.n(edge);
			bool bicoBlock2 = (edge2 != null) ? bicoBlockBackup.VjEc(edge2) : false;
			bool op3 = (edge2 != null) ? inliner.VjEc(edge2) : false;
			bool op5 = (edge2 != null) ? opBackup.VjEc(edge2) : false;
			bool opMb = (edge2 != null) ? outerPlanarBackup.VjEc(edge2) : false;
			for (int i = 0;i < path.Length;i++)
			{
				Edge pathEdge = path[i];
				Edge backupEdge = graph.n(pathEdge);
				bicoBlockBackup.EjEg(pathEdge, bicoBlock1);
				bicoBlockBackup.EjEg(backupEdge, bicoBlock2);
				opBackup.EjEg(pathEdge, op2);
				opBackup.EjEg(backupEdge, op5);
				inliner.EjEg(pathEdge, op1);
				inliner.EjEg(backupEdge, op3);
				outerPlanarBackup.EjEg(pathEdge, outerPlanar);
				outerPlanarBackup.EjEg(backupEdge, opMb);
				multiBlockBackup.EjEg(pathEdge, multiBlock);
				multiBlockBackup.EjEg(backupEdge, multiBlock);
			}
		}

		///
		/// <summary>
		/// Copies the flags of the first edge of a removed path and of its mirror edge
		/// to the given edge and to its mirror edge.
		/// </summary>
		/// <param name="path"> The path that had been removed. </param>
		/// <param name="edge"> The edge that receives the flags. </param>
		public virtual void  lj51(Edge[] path, Edge edge)
		{
			bool bicoBlock1 = bicoBlockBackup.VjEc(path[0]);
			bool multiBlock1 = multiBlockBackup.VjEc(path[0]);
			bool op2 = opBackup.VjEc(path[0]);
			bool op1 = inliner.VjEc(path[0]);
			bool op5 = outerPlanarBackup.VjEc(path[0]);
			Edge edge2 = graph.n(path[0]);
			bool bicoBlock2 = bicoBlockBackup.VjEc(edge2);
			bool op3 = opBackup.VjEc(edge2);
			bool op4 = inliner.VjEc(edge2);
			bool opMb = outerPlanarBackup.VjEc(edge2);
			Edge edge3 = graph.n(edge);
			bicoBlockBackup.EjEg(edge, bicoBlock1);
			bicoBlockBackup.EjEg(edge3, bicoBlock2);
			inliner.EjEg(edge, op1);
			inliner.EjEg(edge3, op4);
			opBackup.EjEg(edge, op2);
			opBackup.EjEg(edge3, op3);
			multiBlockBackup.EjEg(edge, multiBlock1);
			multiBlockBackup.EjEg(edge3, multiBlock1);
			outerPlanarBackup.EjEg(edge, op5);
			outerPlanarBackup.EjEg(edge3, opMb);
		}

		public virtual void  Aj5m(Edge edge, VVY4[] first, VVY4[] second)
		{
		}

		public virtual void  jj5p(Edge edge, VVY4[] first, VVY4[] second)
		{
		}
	}


}
