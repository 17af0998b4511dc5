/*
 * Compacts node layer ids so that occupied layers run consecutively from 0, reading ids from the
 * graph's provider stored under KlDy and writing the results to an acceptor. njrP also feeds those
 * ids to mqP3.a and passes its result to reversedEdges.
 */
namespace qAP9 {
	public class rlDZ : MqA5, UqAo {
        /// <summary>
        /// Key that njrP uses to look up the provider of input layer ids on the graph.
        /// </summary>
        [NotNull]
        public static readonly ThhK<int> KlDy = new ThhK<int>(typeof(rlDZ), "GivenLayersLayerer", "LayerIdDpKey");

        public rlDZ() {
        }

        public virtual int RYON([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] IDataProvider layerId, [NotNull] IDataAcceptor normalizedLayerId) {
            if (graph.fAm4()) {
                return 0;
            }
            rAp6[] nodes = graph.DAmL();
            Mqfm.a((System.Array)nodes, aA0I.IA0S(layerId));
            // The loop assumes ids ascend along nodes. offset begins at the first id, so that node
            // maps to 0, and each gap g>1 between consecutive ids adds g-1 to it; ids 2,2,5,6 map
            // to 0,0,1,2 and the method returns 3.
            int offset = layerId.GetInt(nodes[0]);
            int previousLayer = offset;
            for (int i = 0; i < nodes.Length; ++i) {
                int layer = layerId.GetInt(nodes[i]);
                if (layer - previousLayer > 1) {
                    offset += (layer - previousLayer) - 1;
                }
                normalizedLayerId.SetInt(nodes[i], layer - offset);
                previousLayer = layer;
            }
            return (previousLayer - offset) + 1;
        }

        internal virtual int njrP([NotNull] LqyC graph, [NotNull] NqCc layerID, [NotNull] Phhn reversedEdges) {
            if (graph.fAm4()) {
                return 0;
            }
            IDataProvider dp = graph.ijb7(KlDy);
            if (dp == null) {
                throw new System.ArgumentException("Given graph does not yield LAYER_ID_KEY DataProvider");
            }
            int i = RYON(graph, dp, layerID);
            reversedEdges.sqOo(mqP3.a((zaldaNia.Algorithms.Graph)graph, layerID));
            return i;
        }

        int MqA5.njrP([NotNull] LqyC graph, [NotNull] NqCc layerID, [NotNull] Phhn reversedEdges) {
            return njrP(graph, layerID, reversedEdges);
        }

        public virtual void qjrj([NotNull] LqyC graph, [NotNull] TVhJ layers, [NotNull] pVhg ldp) {
            new NqUY(this).qjrj(graph, layers, ldp);
        }
    }
}
