/*
 * Runs the layouter in LqxW after adding extra edges that join nodes sharing a group id, then
 * deletes those edges again. ApplyLayout links each later node that has a given non-null id from
 * the GhA2.MhAM provider to the first node seen with that id. It marks the new edges in an edge
 * map and replaces LqxW.fjMc with a CoreLayouterWrapper for the length of LqxW.ApplyLayout. The
 * wrapper shares that map and, when hideAddedEdges is set, hides the marked edges only around the
 * inner layouter's call. Afterwards the added edges are deleted, the map goes to Fjbv and the
 * saved fjMc is put back.
 */
namespace qAP9
{
    using Edge = zaldaNia.Algorithms.Edge;

    internal class Rqxo : nAvr
    {
        internal mqZr LqxW;
        /// <summary>
        /// The wrapper reads this field directly rather than through a(), so overriding a() does
        /// not change which edges it hides.
        /// </summary>
        private bool hideAddedEdges;
        internal virtual bool a()
        {
            return hideAddedEdges;
        }
        internal virtual void a(bool A_0)
        {
            hideAddedEdges = A_0;
        }
        public Rqxo(mqZr coreLayouter) : base(null)
        {
            LqxW = coreLayouter;
        }
        public override void ApplyLayout([NotNull] LqyC layoutGraph)
        {
            XqXT addedEdgeMap = layoutGraph.Cjb0();
            Phhn addedEdges = new Phhn();
            IDataProvider groupIds = layoutGraph.ijb7(GhA2.MhAM);
            // Without the provider no edges are added, but the layouter is still wrapped and run.
            if (groupIds != null)
            {
                var firstNodeById = new Bqwq();
                for (gqJh nodes = layoutGraph.Vjbm(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    object id = groupIds.Get(node);
                    if (id == null)
                    {
                        continue;
                    }
                    // Ids form stars: if n1, n2 and n3 carry the same id, n2 and n3 each get an
                    // edge to n1, unless MApN already returns an edge for that pair.
                    if (!firstNodeById.ContainsKey(id))
                    {
                        firstNodeById.set_Item(id, node);
                    }
                    else
                    {
                        rAp6 firstNode = (rAp6)firstNodeById.get_Item(id);
                        if (node.MApN(firstNode) == null)
                        {
                            Edge newEdge = layoutGraph.fjbV(node, firstNode);
                            addedEdgeMap.SetBool(newEdge, true);
                            addedEdges.Add(newEdge);
                        }
                    }
                }
            }
            // The swap comes before LqxW.ApplyLayout so that the inner call goes through the
            // wrapper. The saved value is restored only after the added edges are deleted and the
            // map is handed to Fjbv.
            jAYF coreLayouter = LqxW.fjMc;
            mqZr wrapper = new CoreLayouterWrapper(this, addedEdgeMap, coreLayouter);
            LqxW.fjMc = wrapper;
            LqxW.ApplyLayout(layoutGraph);
            for (fqJR cursor = addedEdges.thhs(); cursor.vj5N(); cursor.fj57())
            {
                Edge addedEdge = cursor.SjnK;
                layoutGraph.kjbl(addedEdge);
            }
            layoutGraph.Fjbv(addedEdgeMap);
            LqxW.fjMc = coreLayouter;
        }
        private sealed class CoreLayouterWrapper : nAvr
        {
            private readonly XqXT addedEdgeMap;
            private readonly jAYF coreLayouter;
            private readonly Rqxo owner;
            public CoreLayouterWrapper(Rqxo owner, XqXT addedEdgeMap, jAYF coreLayouter) : base(null)
            {
                this.owner = owner;
                this.addedEdgeMap = addedEdgeMap;
                this.coreLayouter = coreLayouter;
            }
            public override void ApplyLayout(LqyC graph)
            {
                Phhn hiddenEdges = new Phhn();
                // The hidden edges are kept in a list so that exactly these can be shown again
                // once the inner layouter returns.
                if (owner.hideAddedEdges)
                {
                    for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
                    {
                        Edge edge = edges.SjnK;
                        if (addedEdgeMap.GetBool(edge))
                        {
                            hiddenEdges.Add(edge);
                            graph.xjbP(edge);
                        }
                    }
                }
                coreLayouter.ApplyLayout(graph);
                if (owner.hideAddedEdges)
                {
                    for (fqJR cursor = hiddenEdges.thhs(); cursor.vj5N(); cursor.fj57())
                    {
                        Edge hiddenEdge = cursor.SjnK;
                        graph.Ajbj(hiddenEdge);
                    }
                }
            }
        }
    }
}
