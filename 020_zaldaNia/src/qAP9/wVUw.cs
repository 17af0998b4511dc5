/*
 * Collapses parallel edges so that each pair of adjacent nodes keeps one edge, remembering which
 * edges each survivor absorbed. a() does the merging and deletes the losing edges from the graph.
 * b(Edge) reports how many edges a survivor stands for. a(layout, ...) sorts the deleted edges by
 * priority, and b() passes the merge map created by graph.Cjb0 to graph.Fjbv.
 */
namespace qAP9
{
	using FastList = Phhn;

    using EdgeCursor = fqJR;
    using NodeCursor = gqJh;
    using Node = rAp6;

    using Edge = zaldaNia.Algorithms.Edge;
    using Graph = zaldaNia.Algorithms.Graph;
	
    internal class wVUw 
    {
        private IDataProvider priorityProvider;
        private IDataProvider edgeOracle;
        private FastList removedEdges;
        /// <summary>
        /// Maps a surviving edge to the list of edges merged into it; the entry of an edge that
        /// gets replaced is set back to null.
        /// </summary>
        private XqXT mergedEdges;
        private Graph graph;

        public wVUw(Graph sourceGraph, IDataProvider priorities, IDataProvider oracle) 
        {
            graph = sourceGraph;
            priorityProvider = priorities;
            edgeOracle = oracle;
            removedEdges = new FastList();
            mergedEdges = graph.Cjb0();
        }

        public virtual void a() 
        {
            NqCc nodeMap = graph.IjbT();
            NodeCursor nc = graph.Vjbm();
            while (nc.vj5N())
            {
                Node node = nc.qjnJ;
                EdgeCursor ec = node.QApv();
                while (ec.vj5N())
                {
                    Edge edge = ec.SjnK;
                    Node neighbor = edge.jAye(node);
                    // nodeMap holds, for each neighbor of the current node, the edge kept so far
                    // between the two; meeting that same edge again changes nothing.
                    Edge existing = (Edge)nodeMap.Get(neighbor);
                    if ((object)existing != (object)edge)
                    {
                        if (existing == null)
                        {
                            nodeMap.Set(neighbor, edge);
                        }
                        else
                        {
                            if (mergedEdges.Get(existing) == null)
                            {
                                mergedEdges.Set(existing, new FastList());
                            }
                            bool replace;
                            // A priority edge beats a non-priority one, and at equal priority an
                            // oracle edge beats one without. In every other case the edge already
                            // kept survives. Example: a non-priority edge kept first, then a
                            // priority edge, makes the second the survivor with the first in its
                            // list.
                            if (!HasPriority(existing) && HasPriority(edge))
                            {
                                replace = true;
                            }
                            else
                            {
                                replace = HasPriority(existing) == HasPriority(edge) && !edgeOracle.GetBool(existing) && edgeOracle.GetBool(edge);
                            }
                            if (replace)
                            {
                                FastList list = (FastList)mergedEdges.Get(existing);
                                nodeMap.Set(neighbor, edge);
                                mergedEdges.Set(edge, list);
                                // The survivor takes over the whole list, so edges merged earlier
                                // into the replaced edge are still counted.
                                mergedEdges.Set(existing, null);
                                list.Add(existing);
                                removedEdges.zqOU(existing);
                                graph.xjbP(existing);
                            }
                            else
                            {
                                ((FastList)mergedEdges.Get(existing)).Add(edge);
                                removedEdges.zqOU(edge);
                                graph.xjbP(edge);
                            }
                        }
                    }
                    ec.fj57();
                }
                // Clearing these entries after each node leaves nodeMap empty for the next node's
                // neighbors.
                EdgeCursor ec2 = node.QApv();
                while (ec2.vj5N())
                {
                    Node neighbor = ec2.SjnK.jAye(node);
                    nodeMap.Set(neighbor, null);
                    ec2.fj57();
                }
                nc.fj57();
            }
            graph.Djb6(nodeMap);
        }

        public virtual int b(Edge edge) 
        {
            // The survivor in the example above returns 2, itself plus one merged edge; an edge
            // with no list returns 1.
            int num = 1;
            if (mergedEdges.Get(edge) != null)
                num += ((FastList)mergedEdges.Get(edge)).Count;
            
            return num;
        }
		
        public virtual void b() 
        {
            graph.Fjbv(mergedEdges);
        }

        public virtual void a(XV3n layout, FastList otherEdges, FastList priorityEdges) 
        {
            // Every removed edge lands in exactly one of the two lists, split by HasPriority.
            EdgeCursor ec = removedEdges.thhs();
            while (ec.vj5N())
            {
                Edge edge = ec.SjnK;
                if (HasPriority(edge))
                {
                    priorityEdges.Add(edge);
                }
                else
                {
                    otherEdges.Add(edge);
                }
                ec.fj57();
            }
        }

        private bool HasPriority(Edge edge) 
        {
            return priorityProvider.GetInt(edge) == 1;
        }
	}
}
