namespace zaldaNia.jalsaTro.UI.Model
{
    using zaldaNia.Support;
    using zaldaNia.Support.Annotations;
    using zaldaNia.Canvas.Model;
    using zaldaNia.Canvas.Drawing;

    /// <summary>
    /// A <see cref="IGapPathProvider"/> implementation that merges the extents from all owned <see cref="IEdge"/>s and <see cref="INode"/>s.
    /// </summary>
    public class GraphObstacleProvider : IGapPathProvider {
        /// <summary>
        /// Only edges are merged by default; nodes have to be switched on with QueryNodes.
        /// </summary>
        private bool queryEdges = true;
        private bool queryNodes;

        /// <summary>
        /// Gets or sets whether edges should be add to the returned <see cref="GeometryPath"/>.
        /// </summary>
        /// <remarks>
        /// Default is <c>true</c>.
        /// </remarks>
        public bool QueryEdges {
            get { return queryEdges; }
            set { this.queryEdges = value; }
        }

        /// <summary>
        /// Gets or sets whether nodes should be add to the returned <see cref="GeometryPath"/>.
        /// </summary>
        /// <remarks>
        /// Default is <c>false</c>.
        /// </remarks>
        public bool QueryNodes {
            get { return queryNodes; }
            set { this.queryNodes = value; }
        }

        /// <summary>
        /// Calculates and returns the <see cref="GeometryPath"/> in data coordinates that is covered by the item.
        /// </summary>
        public virtual GeometryPath GetGapPath(IPaintContext canvasContext) {
            IGraph graph = GetGraph(canvasContext);
            // With no graph in the canvas the result is null, which callers must handle.
            if (graph == null)
                return null;
            // Returns an empty path, not null, when there is a graph but nothing contributes to
            // it.
            GeometryPath extent = new GeometryPath();
            if (queryEdges) {
                foreach (var item in graph.Edges) {
                    // Each item is asked through its own lookup, so gap paths registered with
                    // ObstacleProviderDecorator are picked up here; items without a provider are
                    // skipped.
                    IGapPathProvider model = item.Lookup(typeof(IGapPathProvider)) as IGapPathProvider;
                    if (model == null) {
                        continue;
                    }
                    GeometryPath subExtent = model.GetGapPath(canvasContext);
                    if (subExtent != null && !subExtent.IsEmpty()) {
                        // Passing false appends each part as a separate figure instead of joining
                        // it to the previous one.
                        extent.Append(subExtent, false);
                    }
                }
            }
            if (queryNodes) {
                foreach (var item in graph.Nodes) {
                    IGapPathProvider model = item.Lookup(typeof(IGapPathProvider)) as IGapPathProvider;
                    if (model == null) {
                        continue;
                    }
                    GeometryPath subExtent = model.GetGapPath(canvasContext);
                    if (subExtent != null && !subExtent.IsEmpty()) {
                        extent.Append(subExtent, false);
                    }
                }
            }
            return extent;
        }

        /// <summary>
        /// Gets the graph from the context.
        /// </summary>
        protected virtual IGraph GetGraph(IPaintContext canvasContext) {
            // Throws if the context or its canvas is null; returns null when the canvas has no
            // graph.
            return canvasContext.Canvas.Lookup(typeof(IGraph)) as IGraph;
        }

    }
}
