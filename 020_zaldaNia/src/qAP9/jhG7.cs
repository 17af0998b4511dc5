using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Summary description for GraphPartitionings.
	/// </summary>
	public static class jhG7
	{
		/// <summary>
		/// Computes the greedy colourings of a conflict graph. 
		/// </summary>
		/// <param name="conflictGraph">the conflict graph</param>
		/// <returns>the list of colour classes</returns>
    [return: NotNull]
		public static Cqsf[] hhGk([NotNull] Graph conflictGraph)
		{
			qqOh coloring_al = new qqOh();
			chOO gConflict = new chOO(conflictGraph);
			while (!conflictGraph.fAm4()) {		
				Cqsf cl = ehGc(conflictGraph);
        coloring_al.Add(cl);
        for (gqJh nci = cl.iqsw(); nci.vj5N(); nci.fj57()) {
          rAp6 r = nci.qjnJ;
          gConflict.xjbP(r.QApv());
        }
        gConflict.xjbP(cl);
			}
			gConflict.xY6i();
      return (Cqsf[])coloring_al.fqOd((Cqsf[])new Cqsf[coloring_al.Count]);
		}
			 
		/// <summary>
		/// Computes a largest stable set of the conflict graph.
		/// A simple implementation of an heuristic, which has 
		/// to solve the NP-Hard stable set problem.
		/// </summary>
		/// <param name="conflictGraph">the conflict graph</param>
		/// <returns>a "large" stable set.</returns>
		[return: NotNull]
		public static Cqsf ehGc([NotNull] Graph conflictGraph)
		{
			Cqsf stable_al = new Cqsf();
			WqaV heap = new WqaV(conflictGraph);
			for (gqJh nodesI=conflictGraph.Vjbm();nodesI.vj5N();nodesI.fj57()) {
			  rAp6 node = nodesI.qjnJ;
			  heap.BjnI(node,node.EApx());
			}
			NqCc hasConflictMap = uhOT.EhOE(new bool[conflictGraph.yAmf()]);

			while (!heap.dr()) {
				//Get node with the smallest number of not stabil neighbors
				rAp6 v = heap.ojnw();
				stable_al.Add(v);
				hasConflictMap.SetBool(v,true);

				//update all neighbors
				for (gqJh ila = v.HApe ();ila.vj5N();ila.fj57()) {
					rAp6 u = ila.qjnJ;
					if (hasConflictMap.GetBool(u)) continue ;
					for (gqJh ila2 = u.HApe ();ila2.vj5N();ila2.fj57()) {
						rAp6 w = ila2.qjnJ;
						if (hasConflictMap.GetBool(w)) continue ;
						int i = heap.BjnZ(w);
						heap.Yjnf(w, i-1);
					}
				}

				//Delete all his neigbors from the heap.
				for (gqJh ila = v.HApe ();ila.vj5N();ila.fj57()) {
					rAp6 u = ila.qjnJ;
					if (hasConflictMap.GetBool(u)) continue ;
					heap.a(u);
					hasConflictMap.SetBool(u,true);
				}
			}
			return(stable_al);
		}
	}
}
