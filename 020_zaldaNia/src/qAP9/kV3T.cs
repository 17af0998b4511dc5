namespace qAP9
{
    /// <summary>
    /// Removes parallel edges from a graph and remembers them.
    /// </summary>
    internal class kV3T
    {
        /// <summary>
        /// The removed parallel edges.
        /// </summary>
        private Phhn removedEdges;

        /// <summary>
        /// Maps each kept edge to the list of edges parallel to it.
        /// </summary>
        private XqXT parallelEdges;

        private zaldaNia.Algorithms.Graph graph;

        /// <summary>
        /// Creates a new instance of this stage
        /// </summary>
        public kV3T()
        {
            removedEdges = new Phhn();
        }

        /// <summary>
        /// Removes all edges that connect the same nodes as an edge seen before.
        /// </summary>
        /// <param name="g"> the input graph </param>
        public virtual void a(zaldaNia.Algorithms.Graph g)
        {
            this.graph = g;
            parallelEdges = graph.Cjb0();
            NqCc nodeToEdgeMap = graph.IjbT();
            gqJh ncv = graph.Vjbm();
            while (ncv.vj5N())
            {
                rAp6 v = ncv.qjnJ;
                fqJR edges = v.QApv();
                while (edges.vj5N())
                {
                    zaldaNia.Algorithms.Edge e = edges.SjnK;
                    rAp6 opposite = e.jAye(v);
                    /*
                    * Get the edge already seen between v and the opposite node
                    */
                    zaldaNia.Algorithms.Edge representative = (zaldaNia.Algorithms.Edge)nodeToEdgeMap.Get(opposite);
                    if (representative != e)
                    {
                        if (representative != null)
                        {
                            /*
                            * e is parallel to the representative: store and remove it
                            */
                            if (parallelEdges.Get(representative) == null)
                                parallelEdges.Set(representative, new Phhn());
                            ((Phhn)parallelEdges.Get(representative)).Add(e);
                            removedEdges.zqOU(e);
                            graph.xjbP(e);
                        }
                        else
                            nodeToEdgeMap.Set(opposite, e);
                    }
                    edges.fj57();
                }
                /*
                * Reset the map entries of the neighbors of v
                */
                fqJR resetEdges = v.QApv();
                while (resetEdges.vj5N())
                {
                    nodeToEdgeMap.Set(resetEdges.SjnK.jAye(v), null);
                    resetEdges.fj57();
                }
                ncv.fj57();
            }

            graph.Djb6(nodeToEdgeMap);
        }

        /// <summary>
        /// Adds all removed parallel edges to the given list.
        /// </summary>
        /// <param name="g"> the graph </param>
        /// <param name="result"> the list the removed edges are added to </param>
        public virtual void a(XV3n g, Phhn result)
        {
            fqJR cursor = removedEdges.thhs();
            while (cursor.vj5N())
            {
                result.Add(cursor.SjnK);
                cursor.fj57();
            }
        }

        /// <summary>
        /// Releases the map of parallel edges.
        /// </summary>
        public virtual void a()
        {
            graph.Fjbv(parallelEdges);
        }
    }
}
