using System;
using System.Collections.Generic;

namespace qAP9
{
    /// <summary>
    /// Normalizes the order of nodes and edges in the graph.
    /// <para>
    /// This resorts the nodes and edges as returned by the node and edge cursors during
    /// layout. This is mainly used to make multiple runs of an algorithm on the same
    /// graph deterministic so different configurations can produce consistent results.
    /// </para>
    /// <para>
    /// This stage requires data providers for comparable node and edge values
    /// (<see cref="mlq9"/> and <see cref="DlqU"/>) being registered with the graph instance.
    /// If one of them is missing, an InvalidOperationException is thrown.
    /// </para>
    /// </summary>
    public class Hlqm : nAvr
    {
        /// <summary>
        /// The data provider key for getting comparable values for the graph's nodes.
        /// </summary>
        [NotNull]
        public static readonly ThhK<System.IComparable> mlq9 = new ThhK<System.IComparable>(typeof(Hlqm), "NormalizeGraphElementOrderStage", "NodeComparableDpKey");

        /// <summary>
        /// The data provider key for getting comparable values for the graph's edges.
        /// </summary>
        [NotNull]
        public static readonly phhg<System.IComparable> DlqU = new phhg<System.IComparable>(typeof(Hlqm), "NormalizeGraphElementOrderStage", "EdgeComparableDpKey");

        /// <summary>
        /// Constructs a new instance with the default settings.
        /// </summary>
        public Hlqm([CanBeNull] jAYF coreLayouter = null) : base(coreLayouter)
        {
        }

        public override void ApplyLayout([NotNull] LqyC graph)
        {
            rAp6[] nodes = graph.DAmL();
            zaldaNia.Algorithms.Edge[] edges = graph.yAmn();

            IDataProvider comparableNodeMap = graph.ijb7(mlq9);
            IDataProvider comparableEdgeMap = graph.ijb7(DlqU);

            if (comparableNodeMap == null)
            {
                throw new System.InvalidOperationException("Required DataProvider not registered with graph using key COMPARABLE_NODE_DPKEY.");
            }
            if (comparableEdgeMap == null)
            {
                throw new System.InvalidOperationException("Required DataProvider not registered with graph using key COMPARABLE_EDGE_DPKEY.");
            }

            IComparer<object> comparableNodeComparator = aA0I.WA0z(comparableNodeMap);
            Mqfm.a(nodes, comparableNodeComparator);

            IComparer<object> comparableEdgeComparator = aA0I.WA0z(comparableEdgeMap);
            Mqfm.a(edges, comparableEdgeComparator);


            for (int i = 0; i < edges.Length; ++i)
            {
                graph.xjbP(edges[i]);
            }

            for (int j = 0; j < nodes.Length; ++j)
            {
                graph.xjbP(nodes[j]);
            }

            for (int k = 0; k < nodes.Length; ++k)
            {
                graph.Ajbj(nodes[k]);
            }
            for (int l = 0; l < edges.Length; ++l)
            {
                graph.Ajbj(edges[l]);
            }
            for (int m = 0; m < edges.Length; ++m)
            {
                graph.LjbY(edges[m]);
            }

            Yji9(graph);
        }

        /// <summary>
        /// Registers a comparable value for each node and each edge of the graph in the given maps.
        /// </summary>
        /// <param name="graph"> the graph being operated on </param>
        /// <param name="comparableNodeMap">  a data map to register the node values </param>
        /// <param name="comparableEdgeMap">  a data map to register the edge values </param>
        public static void clqp([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] CAMh comparableNodeMap, [NotNull] CAMh comparableEdgeMap)
        {
            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                comparableNodeMap.Set(node, node.mApJ());
            }
            for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                comparableEdgeMap.Set(edge, edge.nAyb());
            }
        }
    }
}
