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
			bool bicoBlock1 = bicoBlockBackup.GetBool(edge);
			bool op1 = inliner.GetBool(edge);
			bool multiBlock = multiBlockBackup.GetBool(edge);
			bool op2 = opBackup.GetBool(edge);
			bool outerPlanar = outerPlanarBackup.GetBool(edge);
			Edge edge2 = graph.n(edge);
			bool bicoBlock2 = (edge2 != null) ? bicoBlockBackup.GetBool(edge2) : false;
			bool op3 = (edge2 != null) ? inliner.GetBool(edge2) : false;
			bool op5 = (edge2 != null) ? opBackup.GetBool(edge2) : false;
			bool opMb = (edge2 != null) ? outerPlanarBackup.GetBool(edge2) : false;
			for (int i = 0;i < path.Length;i++)
			{
				Edge pathEdge = path[i];
				Edge backupEdge = graph.n(pathEdge);
				bicoBlockBackup.SetBool(pathEdge, bicoBlock1);
				bicoBlockBackup.SetBool(backupEdge, bicoBlock2);
				opBackup.SetBool(pathEdge, op2);
				opBackup.SetBool(backupEdge, op5);
				inliner.SetBool(pathEdge, op1);
				inliner.SetBool(backupEdge, op3);
				outerPlanarBackup.SetBool(pathEdge, outerPlanar);
				outerPlanarBackup.SetBool(backupEdge, opMb);
				multiBlockBackup.SetBool(pathEdge, multiBlock);
				multiBlockBackup.SetBool(backupEdge, multiBlock);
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
			bool bicoBlock1 = bicoBlockBackup.GetBool(path[0]);
			bool multiBlock1 = multiBlockBackup.GetBool(path[0]);
			bool op2 = opBackup.GetBool(path[0]);
			bool op1 = inliner.GetBool(path[0]);
			bool op5 = outerPlanarBackup.GetBool(path[0]);
			Edge edge2 = graph.n(path[0]);
			bool bicoBlock2 = bicoBlockBackup.GetBool(edge2);
			bool op3 = opBackup.GetBool(edge2);
			bool op4 = inliner.GetBool(edge2);
			bool opMb = outerPlanarBackup.GetBool(edge2);
			Edge edge3 = graph.n(edge);
			bicoBlockBackup.SetBool(edge, bicoBlock1);
			bicoBlockBackup.SetBool(edge3, bicoBlock2);
			inliner.SetBool(edge, op1);
			inliner.SetBool(edge3, op4);
			opBackup.SetBool(edge, op2);
			opBackup.SetBool(edge3, op3);
			multiBlockBackup.SetBool(edge, multiBlock1);
			multiBlockBackup.SetBool(edge3, multiBlock1);
			outerPlanarBackup.SetBool(edge, op5);
			outerPlanarBackup.SetBool(edge3, opMb);
		}

		public virtual void  Aj5m(Edge edge, VVY4[] first, VVY4[] second)
		{
		}

		public virtual void  jj5p(Edge edge, VVY4[] first, VVY4[] second)
		{
		}
	}


}
