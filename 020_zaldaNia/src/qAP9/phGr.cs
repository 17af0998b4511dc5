using zaldaNia.Algorithms;

namespace qAP9 {		
  /// <summary>
  /// Network flow, maximum flow, minimum cut, minimum cost
  /// algorithms for directed graphs. 
  /// Using Edge DataProviders for lower bounds, upper bounds and
  /// costs of the edges.
  /// </summary>
  public static class phGr {
		
    /// <summary>
    /// Computes the minimum cost flow satisfying the supplies/demands 
    /// and lower and upper bounds.
		/// Using user-specified supply/demands per node and upper bounds and
		/// costs per edge.
		/// 
		/// The computed flow satisfies the flow conservation, i.e
		/// the sum of all incoming and outgoing edges is balanced for every node,
		/// every edge flow is between zero the edges specified bounds.
		/// 
		/// The dualsNM will provide the values of an optimal (minimum) solution to the
		/// dual problem.
		/// </summary>
    public static int dhGt([NotNull] Graph graph, [CanBeNull] IDataProvider lCapDP, [NotNull] IDataProvider uCapDP, [NotNull] IDataProvider cost0DP, [NotNull] IDataProvider supplyDP, [NotNull] XqXT flowEM, [CanBeNull] NqCc dualsNM) {
			var schedule = new nqKQ(); 
			return schedule.a(graph,lCapDP,uCapDP,cost0DP,supplyDP,flowEM,dualsNM);
		}
		
		
		/// <summary>
		/// Computes the minimum cost flow satisfying the supplies/demands 
		/// and lower and upper bounds.
		/// </summary>
		public static int chGL([NotNull] Graph graph, [NotNull] IDataProvider uCapDP, [NotNull] IDataProvider cost0DP, [NotNull] IDataProvider supplyDP, [NotNull] XqXT flowEM, [CanBeNull] NqCc dualsNM) {
			//create zero valued lower bounds		
			var zeroEM = graph.Cjb0();
			int mcfvalue = dhGt(graph,zeroEM,uCapDP,cost0DP,supplyDP,flowEM,dualsNM);
      graph.Fjbv(zeroEM);
			return mcfvalue;
		}
		
		/// <summary>
		/// Computes a minimum cost flow.
		/// </summary>
		/// <param name="graph">Input graph</param>
		/// <param name="s">Source node.</param>
		/// <param name="t">Sink node.</param>
		/// <param name="uCapDP">Edge indexed upper capacity bounds.</param>
		/// <param name="cost0DP">Edge indexed costs.</param>
		/// <param name="flowEM">Map which receives for each edge the calcualted flow.</param>
		/// <param name="dualsNM">Map which receives the dual optimal solution if not null</param>
		/// <returns>Calculated minimum cost.</returns>
    public static int chGn([NotNull] Graph graph, [NotNull] rAp6 s, [NotNull] rAp6 t, [NotNull] IDataProvider uCapDP, [NotNull] IDataProvider cost0DP, [NotNull] XqXT flowEM, [CanBeNull] NqCc dualsNM) {
      return new nqKQ().a(graph, s, t, uCapDP, cost0DP, flowEM, dualsNM );
		}
				
		/// <summary>
		/// Computes the maximum flow from a given source to a given sink
		/// using the given edge capacities.
		/// </summary>
    public static int ahGs([NotNull] Graph graph, [NotNull] rAp6 source, [NotNull] rAp6 sink, [NotNull] IDataProvider eCapDP, [NotNull] XqXT flowEM) {
			var schedule = new UqK2();
			return schedule.a(graph,source,sink,eCapDP,flowEM);
		}
				
     
    /// <summary>
    /// Computes a maximum flow from a given source to a given sink
    /// and marks the nodes on the source side of a minimum cut.
     /// </summary>
     /// <param name="graph">Input graph</param>
     /// <param name="source">Source node.</param>
     /// <param name="sink">Sink node.</param>
     /// <param name="eCapDP">Edge indexed capacities.</param>
     /// <param name="flowEM">Map which receives for each edge the calcualted flow.</param>
     /// <param name="sourceCutNM">Map which receives the calculated min cut.</param>
     /// <returns>Calculated maximum flow.</returns>
		public static int IhGa([NotNull] Graph graph, [NotNull] rAp6 source, [NotNull] rAp6 sink, [NotNull] IDataProvider eCapDP, [NotNull] XqXT flowEM, [NotNull] NqCc sourceCutNM) { 			
      int n = ahGs(graph,source,sink,eCapDP,flowEM);
      MarkSourceCut(source, eCapDP, flowEM, sourceCutNM);	
      return n;
		}

    private static void MarkSourceCut(rAp6 node, IDataProvider capacity, IDataProvider flow, NqCc sourceCut) {
      sourceCut.SetBool(node, true);
      for (zaldaNia.Algorithms.Edge ec_e = node.GApt; ec_e != null; ec_e = ec_e.gAyd) {
        if (capacity.GetInt(ec_e) - flow.GetInt(ec_e) > 0 && !sourceCut.GetBool(ec_e.Target))
          MarkSourceCut(ec_e.Target, capacity, flow, sourceCut); 
      }
      for (zaldaNia.Algorithms.Edge ec_e2 = node.CApn; ec_e2 != null; ec_e2 = ec_e2.cAyg) {
        if (flow.GetInt(ec_e2) > 0 && !sourceCut.GetBool(ec_e2.Source))
          MarkSourceCut(ec_e2.Source, capacity, flow, sourceCut);
      } 
    }
  }
}
