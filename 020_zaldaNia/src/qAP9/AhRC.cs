using System;
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Summary description for ConnectivityAlgorithms.
	/// </summary>
	public static class AhRC
	{
		/// <summary>
		/// Determines the connected components of a graph.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <returns>For each connected component the nodes
		/// that are included in the component.</returns>
		[return: NotNull]
		public static Cqsf[] XhRr([NotNull] Graph graph)
			{
			NqCc cmap = uhOT.lhOB(new int[graph.qAm8()]);
			int n = qhRt(graph,cmap);
			return xhRn(graph,cmap,n);
			}
		
		/// <summary>
		/// Determines the number of connected components of a graph.
		/// </summary>
		/// <param name="graph">The graph.</param>
		public static int qhRt([NotNull] Graph graph, [NotNull] NqCc compNum)
			{
			int n = 0;

			// init all compNum to -1
			for (gqJh nci = graph.Vjbm(); nci.vj5N(); nci.fj57())
				{
				compNum.SetInt(nci.qjnJ,-1);
				}

			FixedCapacityStack nl = new FixedCapacityStack(graph.qAm8());

			for (gqJh nci = graph.Vjbm(); nci.vj5N(); nci.fj57())
				{
				rAp6 v = nci.qjnJ;

				if (compNum.GetInt(v) == -1) MarkComponent(v, nl, compNum, n++);
				}

			return n;
			}
		
		/// <summary>
		/// Connects consecutive connected components of a graph by edges.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <returns>The connecting edges.</returns>
		[return: NotNull]
		public static Phhn UhRL([NotNull] Graph graph)
			{
			Phhn pl = new Phhn();

			Cqsf[] cc = XhRr(graph);

			for (int i = 0; i < cc.Length-1; i++)
				{
				Edge e = graph.fjbV(cc[i].CqsZ(), cc[i+1].mqsy());
				pl.Add(e);
				}

			return pl;
			}
       
		/// <summary>
		/// Collects the nodes of each component from the component number of every node.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <returns>For each component the nodes that are included in the component.</returns>
		[return: NotNull]
		public static Cqsf[] xhRn([NotNull] Graph graph, [NotNull] NqCc compNum, int b)
			{
			Cqsf[] cc = new Cqsf[b];

			for (int i = 0; i<b; i++)
				cc[i] = new Cqsf();

			for (gqJh nci = graph.Vjbm(); nci.vj5N(); nci.fj57())
				{
				cc[compNum.GetInt(nci.qjnJ)].XqOG(nci.qjnJ);
				}

			return cc;
			}

		/// <summary>
		/// Checks graph connectivity.
		/// </summary>
		/// <param name="graph">The graph to check.</param>
		/// <returns><span class="javakeyword">true</span> if the graph is connected,
		/// <span class="javakeyword">false</span> otherwise.</returns>
		public static bool khRs([NotNull] Graph graph)
			{
			if (graph.fAm4()) return true;
			if (graph.E < graph.qAm8()-1) return false;
			
			int[] aPoint = new int[graph.qAm8()];
			NqCc map4Point = uhOT.lhOB(aPoint);
			return qhRt(graph,map4Point)<=1;
			}
        
		/// <summary>
		/// Depth-first search that assigns the component number to all nodes
		/// reachable from the start node, ignoring the edge directions.
		/// </summary>
		/// <param name="start">The start node.</param>
		/// <param name="stack">The stack used for the search.</param>
		/// <param name="compNum">The map that stores for each node the component number.</param>
		/// <param name="component">The component number.</param>
		private static void MarkComponent(rAp6 start, FixedCapacityStack stack, NqCc compNum, int component)
			{
			stack.Push(start);
			compNum.SetInt(start, component);

			while (!stack.IsEmpty())
				{
				rAp6 v = (rAp6) stack.Pop();

				/* Traverse all the outgoing edges of v */
				for (Edge e = v.GApt; e != null; e = e.gAyd)
					{
					rAp6 w = e.Target;
					if (compNum.GetInt(w) == -1)
						{
						compNum.SetInt(w, component);
						stack.Push(w);
						}
					}

				/* Traverse all incoming edges of v */
				for (Edge e = v.CApn; e != null; e = e.cAyg)
					{
					rAp6 w = e.Source;
					if (compNum.GetInt(w) == -1)
						{
						compNum.SetInt(w, component);
						stack.Push(w);
						}
					}
				}
			}
		
		/// <summary>
		/// Determines the biconnected components of a graph.
		/// </summary>
		/// <param name="graph">The graph.</param>
		[return: NotNull]
		public static Phhn[] whRa([NotNull] Graph graph)
			{
			//Return vector for the edge-array components: 
			XqXT map4edge = uhOT.KhOi(new int[graph.E]);
			int n = WhRD(graph, map4edge, null);
			return IhR8(graph,map4edge,n);
			}
		
		public static int WhRD([NotNull] Graph graph, [NotNull] XqXT compNum, [NotNull] NqCc aPoint = null) {
			if (aPoint == null) {
				aPoint = uhOT.EhOE(new bool[graph.qAm8()]);
			}
			var runner = new whGV(compNum, aPoint);
			runner.Start(graph);
			return runner.AhGj;
		}
		
		/// <summary>
		/// Collects the edges of each biconnected component from the component number of every edge.
		/// </summary>
		/// <param name="graph">The graph.</param>
		[return: NotNull]
		public static Phhn[] IhR8([NotNull] Graph graph, [NotNull] XqXT compNum, int b)
			{
			//Return vector for the edge-array components: 
			Phhn[] components = new Phhn[b];

			for (int i = 0; i< b; i++)
				components[i] = new Phhn();

			for (fqJR ebci = graph.Cjbp(); ebci.vj5N(); ebci.fj57())
				{
				int sccni = compNum.GetInt(ebci.SjnK);
				if (sccni > -1) components[sccni].Add(ebci.SjnK);
				}

			return components;
			}
      
		/// <summary>
		/// Links the leaf biconnected components of a graph, i.e. the components
		/// with at most one cut point, one after another by new edges.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <returns>The added edges.</returns>
		[return: NotNull]
		public static Phhn UhRI([NotNull] Graph graph)
			{
			Phhn ret = new Phhn();

			{
				//NodeMap for cut point marking: 
				NqCc cutpointsNM = uhOT.EhOE(new bool[graph.qAm8()]);

				// The return vector for the edge components: 
				XqXT edgeBcomp_vr = uhOT.KhOi(new int[graph.E]);

				int n = WhRD(graph, edgeBcomp_vr, cutpointsNM );
				Phhn [] biCompArr =
					 IhR8(graph,edgeBcomp_vr, n);

				if (biCompArr.Length > 1) {

					// one node of each leaf component
					Cqsf leafNodes = new Cqsf();
					for (int i = 0; i < biCompArr.Length; i++) {
						Phhn biCompPL = biCompArr[i];
						rAp6 leafNode = null;

						if (biCompPL.Count != 1) {
							rAp6 cutPoint = null;

							//find the only cut point of the component
							for (fqJR edge_item = biCompPL.thhs(); edge_item.vj5N(); edge_item.fj57()) {
								Edge e = edge_item.SjnK;
								if (cutpointsNM.GetBool(e.Source)) {
									if (cutPoint == null) {
										cutPoint = e.Source;
									} else if (cutPoint != e.Source) {
										cutPoint = null;
										break;
									}
								}
								if (cutpointsNM.GetBool(e.Target)) {
									if (cutPoint == null) {
										cutPoint = e.Target;
									} else if (cutPoint != e.Target) {
										cutPoint = null;
										break;
									}
								}
							}

							//take a node of the first edge that is not the cut point
							if (cutPoint != null) {
								Edge first = biCompPL.Vhha();
								leafNode = first.Source == cutPoint ? first.Target : first.Source;
							}
						} else {
							Edge e = biCompPL.Vhha();
							if (IsLeafNode(e.Source, true)) {
								leafNode = e.Source;
							} else if (IsLeafNode(e.Target, false)) {
								leafNode = e.Target;
							}
						}

						if (leafNode != null) {
							leafNodes.Add(leafNode);
						}
					}

					rAp6 curNode = leafNodes.GqsS();
					while (!leafNodes.kqOp()) {
						rAp6 nextNode = leafNodes.GqsS();
						ret.zqOU(graph.fjbV(curNode, nextNode));
						curNode = nextNode;
					}
				}
			}
			return ret;
			}

    /// <summary>
    /// Checks whether a node has a degree of one, or whether apart from
    /// self-loops it has exactly one edge in the given direction.
    /// </summary>
    private static bool IsLeafNode(rAp6 node, bool outgoing) {
      if (node.EApx() == 1) {
        return (true);
      }

      if (outgoing) {
        if (node.XApW() - node.YAp5() != 1) {
          return (false);
        }
        for (Edge ie = node.CApn; ie != null; ie = ie.cAyg) {
          if (!ie.gAy7()) {
            return (false);
          }
        }
      } else {
        if (node.YAp5() - node.XApW() != 1) {
          return (false);
        }
        for (Edge oe = node.GApt; oe != null; oe = oe.gAyd) {
          if (!oe.gAy7()) {
            return (false);
          }
        }
      }
      return (true);
    }

    /// <summary>
    /// Checks graph biconnectivity.
    /// </summary>
    /// <param name="graph">The graph to check.</param>
    /// <returns><span class="javakeyword">true</span> if the graph is biconnected,
    /// <span class="javakeyword">false</span> otherwise.</returns>
    public static bool zhRf([NotNull] Graph graph) {
      int n = WhRD(graph, uhOT.KhOi(new int[graph.E]), null ) ;
      return (n <= 1);
    }
    
    /// <summary>
    /// Marks nodes reachable from a given node.
    /// </summary>
    /// <param name="graph">The input graph to search.</param>
    /// <param name="start">The node to start the search at.</param>
    /// <param name="reached">The marker for all the reached nodes, indexed by node index.</param>
    /// <param name="forbidden">The edges that must not be traversed, indexed by edge index.</param>
    public static void HhRw([NotNull] Graph graph, [NotNull] rAp6 start, bool b, [NotNull] bool[] reached, [CanBeNull] bool[] forbidden = null) {
      a(graph,start,b,forbidden,reached);
    }

    internal static void a(Graph graph, rAp6 start, bool directed, bool[] forbidden, [NotNull] bool[] reached) {
      for(int i=0;i<reached.Length;i++) { reached[i] = false; }
      MarkReachable(start, directed,reached,forbidden);
    }

    /// <summary>
    /// Computes the set of nodes that can be reached from the start nodes of 
    /// a given graph by traversing at most the provided amount of edges
    /// in their direction. The start nodes are not part of the result.
    /// If you are searching inside a subgraph, just modify the start node set!
    /// </summary>
    /// <param name="graph">the graph where to perform the bfs traversal</param>
    /// <param name="startNodes">the base set of the search</param>
    /// <param name="b">the maximum number of edges traversed from the start nodes</param>
    [return: NotNull]
    public static Cqsf ehRZ([NotNull] Graph graph, [NotNull] Cqsf startNodes, int b)
      => CollectNeighborhood(graph, startNodes, b, 1);
    
    /// <summary>
    /// Same as successors except we traverse the edges against their direction.
    /// </summary>
    /// <param name="graph">the graph where to perform the bfs traversal</param>
    /// <param name="startNodes">the base set of the search</param>
    /// <param name="b">the maximum number of edges traversed from the start nodes</param>
    [return: NotNull]
    public static Cqsf phRy([NotNull] Graph graph, [NotNull] Cqsf startNodes, int b) 
      => CollectNeighborhood(graph, startNodes, b, -1);

    [return: NotNull]
    public static Cqsf VhRS([NotNull] Graph graph, [NotNull] Cqsf startNodes, int b)
      => CollectNeighborhood(graph, startNodes, b, 0);

    private static Cqsf CollectNeighborhood(Graph graph, Cqsf startNodes, int levels, int direction) {
      Cqsf result = new Cqsf();
      NqCc reachedNM = uhOT.EhOE(new bool[graph.qAm8()]);
      if (!graph.fAm4() && !startNodes.kqOp()) {
        Cqsf layer = new Cqsf();
        for (gqJh l_ni = startNodes.iqsw(); l_ni.vj5N(); l_ni.fj57()) {
          rAp6 l_v = l_ni.qjnJ;
          reachedNM.SetBool(l_v, true); 
          layer.XqOG(l_v);
        }
        bool isStartLayer = true;
        while (!layer.kqOp() && levels-- >= 0) {
          Cqsf current = layer;
          layer = new Cqsf();
          for (gqJh ln1i = current.iqsw(); ln1i.vj5N(); ln1i.fj57()) {
            rAp6 u = ln1i.qjnJ;
            if (direction >= 0) {
              for (Edge edge = u.GApt; edge != null; edge = edge.gAyd) {
                rAp6 v = edge.Target;
                if (!reachedNM.GetBool(v)) {
                  reachedNM.SetBool(v, true);
                  layer.XqOG(v);
                }
              }
            }
            if (direction <= 0) {
              for (Edge edge = u.CApn; edge != null; edge = edge.cAyg) {
                rAp6 v = edge.Source;
                if (!reachedNM.GetBool(v)) {
                  reachedNM.SetBool(v, true);
                  layer.XqOG(v);
                }
              }
            }
          }
          if (isStartLayer) {
            isStartLayer = false;
          } else {
            result.sqOo(current);
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Breadth-first search that marks the nodes reachable from the start node.
    /// </summary>
    private static void MarkReachable(rAp6 start, bool directed, [NotNull] bool[] reached, bool[] forbidden) {
      Cqsf queue_sl = new Cqsf();
      queue_sl.zqOU(start);
      reached[start.mApJ()]= true;
      while (!queue_sl.kqOp()) {
        rAp6 rootN = queue_sl.GqsS();
        fqJR ec_v = directed ? rootN.BApE(null) : rootN.QApv();
        for (; ec_v.vj5N(); ec_v.fj57()) {
          Edge edgeE = ec_v.SjnK;
          if (forbidden!=null && forbidden[edgeE.nAyb()] )
            continue;
          rAp6 J  = edgeE.jAye(rootN);
          int Id = J.mApJ();
          if ( !reached[Id]) {
            reached[Id] = true;
            queue_sl.zqOU(J);
          }
        }						
      }
    }

    /// <summary>
    /// Computes the set of strongly connected components of a given graph. 
    /// </summary>
    /// <param name="graph">the graph to compute the components on</param>
    [return: NotNull]
    public static Cqsf[] UhR4([NotNull] Graph graph) {
      NqCc nodeMap_a = uhOT.lhOB(new int[graph.qAm8()]);
      return xhRn(graph,nodeMap_a,hhRQ(graph, nodeMap_a));
    }

    /// <summary>
    /// Determines the strongly connected components of a graph.
    /// </summary>
    /// <param name="graph">the graph to compute the components on</param>
    /// <param name="compNum">receives for each node the number of its component</param>
    /// <returns>the number of strongly connected components</returns>
    public static int hhRQ([NotNull] Graph graph, [NotNull] NqCc compNum) {
      gqJh nci;

      // init all compNum to -1
      for (nci = graph.Vjbm(); nci.vj5N(); nci.fj57()) {
        compNum.SetInt(nci.qjnJ,-1);
      }

      return ComputeStrongComponents(graph, compNum);
    }

    /// <summary>
    /// Checks graph strong connectivity.
    /// </summary>
    /// <param name="graph">The graph to check.</param>
    /// <returns><span class="javakeyword">true</span> if the graph is strongly connected,
    /// <span class="javakeyword">false</span> otherwise.</returns>
    public static bool EhRz([NotNull] Graph graph) {
      var nodeMap4Point = uhOT.lhOB(new int[graph.qAm8()]);
      return hhRQ(graph, nodeMap4Point)<=1;
    }

    private static int ComputeStrongComponents(Graph graph, NqCc compNum) {
      var isOnPath = new bool[graph.qAm8()];   // we check if x in the path stack
      var isInSTNM = new bool[graph.qAm8()];   // we check if x in the component stack
      var number_a = new int[graph.qAm8()];    // dfs numbers, 0 for unvisited nodes
      var pred_last_of_a = new Edge[graph.qAm8()];

      var nl = new FixedCapacityStack(graph.qAm8());      // path stack
      var roots = new FixedCapacityStack(graph.qAm8());   // stack of component roots
      var sl1 = new FixedCapacityStack(graph.qAm8());     // component stack

      int numberCounter_i = 1;
      int componentCounter_i = 0;
      var nci = graph.Vjbm();
      while (nci.vj5N()) {
        rAp6 v = nci.qjnJ;
        int k = v.mApJ();
        if (number_a[k] == 0) {
          /*      ``NEW TREE'' */
          number_a[k] = numberCounter_i;
          numberCounter_i++;
          nl.Push(v);
          isOnPath[k] = true;
          roots.Push(v);
          sl1.Push(v);
          isInSTNM[k] = true;

          while (!nl.IsEmpty()) {
            rAp6 w = (rAp6) nl.Peek();
            int i = w.mApJ();
            Edge e;
            if (pred_last_of_a[i] == null)
              e = w.GApt;
            else e = pred_last_of_a[i].gAyd;
            pred_last_of_a[i] = e;

            if ( e == null ) {
              nl.Pop();
              isOnPath[i] = false;

              if (w == roots.Peek()) {
                /*  ``NEW COMPONENT'' */
                roots.Pop();
                while (!sl1.IsEmpty() && number_a[i] <= number_a[((rAp6) sl1.Peek()).mApJ()]) {
                  rAp6 lastV = (rAp6) sl1.Pop();
                  isInSTNM[lastV.mApJ()] = false;
                  compNum.SetInt(lastV, componentCounter_i);
                }
                componentCounter_i++;
              }
            } 
            else {
              rAp6 f = e.Target;
              int l = f.mApJ();
              if (number_a[l] == 0) {
                number_a[l] = numberCounter_i;
                numberCounter_i++;
                nl.Push(f);
                isOnPath[l] = true;
                sl1.Push(f);
                isInSTNM[l] = true;
                roots.Push(f);
              } else {
                bool merge;
                if (isOnPath[l]) {
                  merge = number_a[l] <= number_a[i];
                } else {
                  merge = number_a[l] < number_a[i] && isInSTNM[l];
                }
                if (merge) {
                  while (number_a[l] < number_a[((rAp6) roots.Peek()).mApJ()]) {
                    roots.Pop();
                  }
                }
              }
            }
          }
        }
      nci.fj57();
      }
      return componentCounter_i;
    }
    
    public static int VhGH([NotNull] Graph graph, [NotNull] NqCc kValue) { 
      return YqJO.a(graph,kValue);
    }

    [return: NotNull]
    public static Cqsf YhGA([NotNull] Graph graph, int b) {      
      return YqJO.a(graph,b);
    }
    
    internal class whGV : VAWB
    {
      /// <summary>
      /// Gets for each node the lowest DFS number reachable by a back edge.
      /// </summary>
      internal int[] jhGq;
      
      /// <summary>
      /// Gets for each node the DFS number.
      /// </summary>
      internal int[] YhGl;
      
      /// <summary>
      /// Gets the stack of the traversed edges.
      /// </summary>
      internal FixedCapacityStack shGh;
      
      /// <summary>
      /// Gets for each edge DataProvider which contains the biconnected component it is in.
      /// </summary>
      internal XqXT ohGR;
      
      /// <summary>
      /// Gets for each node if it is a cutvertex or not.
      /// </summary>
      internal NqCc ChGG;

      /// <summary>
      /// Indicates that a component has already been completed at the current root node.
      /// </summary>
      internal bool RhGP;
      
      /// <summary>
      /// Gets the number of biconnected components.
      /// </summary>	
      internal int AhGj;
      
      internal whGV(XqXT compNum, NqCc aPoint)
        {
          ChGG = aPoint;
          ohGR = compNum;
        RhGP = false;
        }

      public override void Start(zaldaNia.Algorithms.Graph graph) {
        jhGq = new int[graph.yAmf()];
        YhGl = new int[graph.yAmf()];
        shGh = new FixedCapacityStack(graph.E);
        base.Start(graph);
      }

      protected override void djNo(rAp6 node, int dfsNumber) {
        YhGl[node.mApJ()] = jhGq[node.mApJ()] = dfsNumber;
      }

      protected override void ajNt(zaldaNia.Algorithms.Edge back, rAp6 node, bool treeEdge) {
        shGh.Push(back);
        if (!treeEdge) {
          if (back.gAy7()) {
            ohGR.SetInt(back,-1);
            shGh.Pop();	
          } else {
            var v = back.jAye(node);
              jhGq[v.mApJ()] = System.Math.Min(jhGq[v.mApJ()],YhGl[node.mApJ()]);
          }
        }
      }

      protected override void vjNL(rAp6 node) {
        RhGP = false;
      }

      protected override void yjNX(zaldaNia.Algorithms.Edge ebci, rAp6 v) {
        rAp6 sPI = ebci.jAye(v);
        
        if (jhGq[v.mApJ()] >= YhGl[sPI.mApJ()]) {			
          while (shGh.Peek() != ebci) {
            ohGR.SetInt(shGh.Pop(),AhGj);
          }
          ohGR.SetInt(shGh.Pop(),AhGj);
          AhGj++;
          if (!shGh.IsEmpty()) {
            ChGG.SetBool(sPI,true);
          } else if (!RhGP) {
            RhGP = true;			
          } else {
            ChGG.SetBool(sPI,true);
          }
        }							
        jhGq[sPI.mApJ()] = System.Math.Min(jhGq[sPI.mApJ()],jhGq[v.mApJ()]);
      }	
    }
  }
}
