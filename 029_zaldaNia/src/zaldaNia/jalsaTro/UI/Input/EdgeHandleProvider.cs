namespace zaldaNia.jalsaTro.UI.Input {
    using System.Collections.Generic;
    using zaldaNia.Canvas.Input;
    using zaldaNia.jalsaTro.UI.Model;
    using zaldaNia.Canvas;
    using System.Collections;
    using zaldaNia.Support;
    using zaldaNia.Support.Extensions;
    using zaldaNia.Canvas.Drawing;
    using zaldaNia.Canvas.Geometry;
    using zaldaNia.Support.Annotations;

    /// <summary>
    /// An <see cref="IHandleSource"/> for edges.
    /// </summary>
    public class EdgeHandleProvider : IHandleSource, IEdgeHandleProvider {
        ///<summary>The edge owning the handle provider.</summary>
        protected readonly IEdge edge;
        ///<summary>The graph owning the edge.</summary>
        protected readonly IGraph graph;

        /// <summary>
        /// Initializes a new <see cref="EdgeHandleProvider"/> instance.
        /// </summary>
        /// <remarks>
        /// The graph parameter is passed on to the handles that are created for the edge ends.
        /// </remarks>
        /// <param name="graph">The graph instance.</param>
        /// <param name="edge">The edge owning the handle provider.</param>
        public EdgeHandleProvider([CanBeNull]IGraph graph, [NotNull]IEdge edge) {
            // graph may be null; it is only stored here and later passed to each edge-end handle.
            this.graph = graph;
            // Every handle this provider creates refers to this edge, not to the edge argument of
            // the interface method.
            this.edge = edge;
        }

        /// <summary>
        /// Returns the handles for the owning edge.
        /// </summary>
        /// <param name="inputModeContext">The context in which this instance will be queried.</param>
        /// <returns>
        /// A collection of <see cref="IHandle">IHandle</see> instances. Clients can safely modify the list they receive.
        /// </returns>
        public virtual ICollection<IHandle> GetHandles([NotNull]IInputModeContext inputModeContext) {
            // The capacity of two covers the source and target handles; handles from the style
            // grow the list as needed.
            var handles = new List<IHandle>(2);
            // Order in the result: handles from the style renderer first, then the source handle,
            // then the target handle.
            var context = edge.Style.Renderer.GetContext(edge, edge.Style);
            // get the add-ons by the style renderer
            var handleProvider = LookupExtensions.Get<IHandleSource>(context);
            if (handleProvider != null) {
                // add the add-ons to the handles list
                handles.AddRange(handleProvider.GetHandles(inputModeContext));
            }
            // get the handle for the source port
            var sourceHandle = CreateEdgeHandle(graph, edge, true);
            // The null checks let an override of CreateEdgeHandle leave out one or both ends.
            if (sourceHandle != null) {
                handles.Add(sourceHandle);
            }
            // get the handle for the target port
            var targetHandle = CreateEdgeHandle(graph, edge, false);
            if (targetHandle != null) {
                handles.Add(targetHandle);
            }

            // A new list is built on each call, so callers may change it freely.
            return handles;
        }

        /// <summary>
        /// Creates an <see cref="EdgeEndPortDragMode"/> that allows for repositioning an
        /// end point of the owning edge.
        /// </summary>
        /// <param name="graph"> The graph that is passed to the <see cref="EdgeEndPortDragMode"/> instance.</param>
        /// <param name="edge">The owner of the port.</param>
        /// <param name="sourcePort">Whether the endpoint is the source port.</param>
        protected virtual IHandle CreateEdgeHandle([CanBeNull]IGraph graph, [NotNull]IEdge edge, bool sourcePort) {
            return new EdgeEndPortDragMode(graph, edge, sourcePort);
        }

        /// <summary>
        /// Creates the handle for the source or target end of the given edge.
        /// </summary>
        /// <param name="context">The context in which this instance will be queried.</param>
        /// <param name="edge">The edge.</param>
        /// <param name="sourceHandle">
        /// Whether the returned handle will reposition the source endpoint.
        /// </param>
        IHandle IEdgeHandleProvider.GetHandle([NotNull]IInputModeContext context, [NotNull]IEdge edge,
            bool sourceHandle) {
            // This goes through the same virtual factory, so overrides also apply here. It uses
            // the stored graph; the context is not used.
            return CreateEdgeHandle(graph, edge, sourceHandle);
        }
    }
}
