namespace qAP9
{
    using zaldaNia.Algorithms;

    /// <summary>
    /// Provides some methods for layered drawings of graphs with directed edges.
    /// </summary>
    public static class ohYl
    {
        /// <summary>
        /// Assigns a layer to each node of the given graph.
        /// The layer values are assigned to the given <see cref="NqCc"/> instance.
        /// </summary>
        /// <param name="graph">The graph whose nodes should be layered</param>
        /// <param name="layer">Assigns an integer value to each node of the graph </param>
        /// <param name="w">The edge weights.</param>
        /// <param name="minLength">
        /// The required minimum length of the edges of the drawn graph.
        /// </param>
        /// <param name="a">
        /// The time in milliseconds after which execution is stopped. A value of
        /// <see cref="long.MaxValue"/> indicates to run the algorithm to its end.
        /// </param>
        public static int JhYh(
              [NotNull] Graph graph,
              [NotNull] NqCc layer,
              [CanBeNull] IDataProvider w,
              [CanBeNull] IDataProvider minLength,
              long a = long.MaxValue)
        {
            return ihYR(graph, layer, w, minLength, null, null, false, a);
        }

        /// <summary>
        /// Assigns a layer to each node of the given graph.
        /// The layer values are assigned to the given <see cref="NqCc"/>.
        /// </summary>
        /// <param name="graph">The graph whose nodes should be layered</param>
        /// <param name="layer">Assigns an integer value to each node of the graph </param>
        /// <param name="w">The edge weights.</param>
        /// <param name="minLength">
        /// The required minimum length of the edges of the drawn graph.
        /// </param>
        /// <param name="tree">
        /// Assigns the incoming edge of the spanning tree to each node of the graph
        /// </param>
        /// <param name="root">
        /// The root of the spanning tree to be built, or <see langword="null"/>.
        /// </param>
        /// <param name="a">
        /// An option that is handed to the layering algorithm.
        /// </param>
        /// <param name="b">
        /// The time in milliseconds after which execution is stopped. A value of
        /// <see cref="long.MaxValue"/> indicates to run the algorithm to its end.
        /// </param>
        public static int ihYR(
              [NotNull] Graph graph,
              [NotNull] NqCc layer,
              [CanBeNull] IDataProvider w,
              [CanBeNull] IDataProvider minLength,
              [CanBeNull] XqXT tree,
              [CanBeNull] rAp6 root,
              bool a,
              long b = long.MaxValue)
        {
            return new iqrm().a(graph, layer, w, minLength, (IDataProvider)tree, root, a, b);
        }

        /// <summary>
        /// Simple algorithm for computing a layering of a directed graph.
        /// </summary>
        /// <param name="graph">The given graph.</param>
        /// <param name="rank">The rank mapping node -&gt; integer.</param>
        /// <param name="minLength">The edge length mapping edge -&gt; integer.</param>
        /// <param name="maximalDuration">
        /// The time in milliseconds after which execution is stopped. A value of
        /// <see cref="long.MaxValue"/> indicates to run the algorithm to its end.
        /// </param>
        public static int Simple(
              [NotNull] Graph graph,
              [NotNull] NqCc rank,
              [NotNull] XqXT minLength,
              long maximalDuration = long.MaxValue)
        {
            iqLD cp = new iqLD();

            int[] rankArray = new int[graph.yAmf()];
            int[] minLengthArray;
            int result;

            for (gqJh nodesIt = graph.Vjbm(); nodesIt.vj5N(); nodesIt.fj57())
            {
                rAp6 n = nodesIt.qjnJ;
                rankArray[n.mApJ()] = rank.GetInt(n);
            }
            minLengthArray = new int[graph.vAmy()];
            for (fqJR edgesIt = graph.Cjbp(); edgesIt.vj5N(); edgesIt.fj57())
            {
                Edge e = edgesIt.SjnK;
                minLengthArray[e.nAyb()] = minLength.GetInt(e);
            }
            result = cp.a(graph, rankArray, minLengthArray, maximalDuration);
            for (gqJh nodesIt = graph.Vjbm(); nodesIt.vj5N(); nodesIt.fj57())
            {
                rAp6 n = nodesIt.qjnJ;
                rank.SetInt(n, rankArray[n.mApJ()]);
            }
            return result;
        }

        /// <summary>
        /// Simple algorithm for computing a layering of a directed graph.
        /// </summary>
        /// <param name="graph">The given graph.</param>
        /// <param name="rank">The rank of each node, indexed by node index.</param>
        /// <param name="minLength">The minimum length of each edge, indexed by edge index.</param>
        /// <param name="maximalDuration">
        /// The time in milliseconds after which execution is stopped. A value of
        /// <see cref="long.MaxValue"/> indicates to run the algorithm to its end.
        /// </param>
        public static int Simple(
              [NotNull] Graph graph,
              [NotNull] int[] rank,
              [NotNull] int[] minLength,
              long maximalDuration = long.MaxValue)
        {
            return new iqLD().a(graph, rank, minLength, maximalDuration);
        }
    }
}
