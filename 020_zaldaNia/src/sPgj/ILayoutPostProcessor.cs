using System.Collections.Generic;

namespace sPgj
{
    /// <summary>
    /// Processing step that works on a graph and its layout.
    /// </summary>
    public interface ILayoutPostProcessor
    {
        /// <summary>
        /// The actual work to be performed by this stage.
        /// </summary>
        /// <param name="graph">The graph that holds the graph structure.</param>
        /// <param name="layout">Instance that offers a graph layout.</param>
        /// <param name="graphCopy">Copy of <paramref name="graph"/>.</param>
        /// <param name="nodeSelection">Optional collection of nodes for selective layout.</param>
        /// <param name="edgeSelection">Optional collection of edges for selective layout.</param>
        void Execute(iwlJ graph, Ow4B layout, dw4V graphCopy, IList<object> nodeSelection, yw9l edgeSelection);
    }
}
