using zaldaNia.Algorithms;

namespace qAP9
{
    class Mqd9 {
        /// <summary>
        /// Reroutes the specified edges of the graph with an edge router.
        /// </summary>
        /// <param name="graph">The graph that describes the edge paths that should be adapted.</param>
        /// <param name="edges">Edges that should be rerouted.</param>
        internal static void a(LqyC graph, oqwb edges) {
            object dataProviderkey = "CircularLayoutCurveRoutingSupport.affectedEdgesDpKey";
            graph.ujeh(dataProviderkey, new AffectedEdgesProvider(edges));

            // configure router
            var layoutCurveRouter = new wl6H(null) {
                Qjkg = zaldaNia.Layout.Router.Scope.RouteAffectedEdges,
                PjkK = dataProviderkey
            };
            layoutCurveRouter.sjMO(false);
            layoutCurveRouter.HjMY(false);
            layoutCurveRouter.ApplyLayout(graph);

            // remove traces of router registration
            graph.Ijbk(dataProviderkey);
        }

        private Mqd9() { }

        private class AffectedEdgesProvider : DataProviderBase {
            internal AffectedEdgesProvider(oqwb edges) {
                affectedEdges = edges;
            }

            public override bool GetBool(object item) {
                return affectedEdges.Contains(item);
            }
            readonly oqwb affectedEdges;
        }
    }
}
