/*
 * Supplies drag handles for ports. EdgePortHandleProvider gives an edge the handles offered by its
 * style renderer's context plus one handle for each end's port, and it answers IEdgeTargetResolver
 * requests with the same factory method. PortHandleProvider gives a port owner one handle for each
 * port that can be looked up as an IHandle. In both classes, the virtual CreatePortHandle may
 * return null to leave a handle out.
 */
using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
    public class EdgePortHandleProvider : IHandleProvider, IEdgeTargetResolver
    {
        /// <summary>
        /// The graph may be null; it is passed unchanged to every handle created here.
        /// </summary>
        protected readonly IGraph graph;
        protected readonly IEdge edge;

        public EdgePortHandleProvider([CanBeNull] IGraph graph, [NotNull] IEdge edge)
        {
            this.graph = graph;
            this.edge = edge;
        }

        /// <summary>
        /// The result is ordered with the style's handles first, then the source port handle, then
        /// the target port handle. A null from CreatePortHandle is skipped, so an override can drop
        /// either end.
        /// </summary>
        public virtual ICollection<IHandle> GetHandles([NotNull] IInputModeContext inputModeContext)
        {
            List<IHandle> handles = new List<IHandle>(2);
            IContextLookup styleContext = edge.Style.Renderer.GetContext(edge, edge.Style);
            IHandleProvider styleHandleProvider = LookupExtensions.Get<IHandleProvider>(styleContext);
            if (styleHandleProvider != null)
            {
                handles.AddRange(styleHandleProvider.GetHandles(inputModeContext));
            }
            IHandle sourceHandle = CreatePortHandle(graph, edge, true);
            if (sourceHandle != null)
            {
                handles.Add(sourceHandle);
            }
            IHandle targetHandle = CreatePortHandle(graph, edge, false);
            if (targetHandle != null)
            {
                handles.Add(targetHandle);
            }
            return handles;
        }

        protected virtual IHandle CreatePortHandle([CanBeNull] IGraph graph, [NotNull] IEdge edge, bool sourcePort)
        {
            return new EdgePortHandle(graph, edge, sourcePort);
        }

        /// <summary>
        /// Ignores the context and builds the handle for the edge it is given rather than the
        /// stored one, though with the stored graph, through the same overridable factory that
        /// GetHandles uses.
        /// </summary>
        IHandle IEdgeTargetResolver.ResolveEdgeTarget([NotNull] IInputModeContext context, [NotNull] IEdge edge, bool sourceHandle)
        {
            return CreatePortHandle(graph, edge, sourceHandle);
        }
    }

    public class PortHandleProvider : IHandleProvider
    {
        protected readonly ICandidateOwner portOwner;

        public PortHandleProvider(ICandidateOwner portOwner)
        {
            this.portOwner = portOwner;
        }

        /// <summary>
        /// Enumerates the owner's current ports on each call; ports that do not provide an IHandle
        /// are left out.
        /// </summary>
        public ICollection<IHandle> GetHandles(IInputModeContext inputModeContext)
        {
            List<IHandle> handles = new List<IHandle>();
            foreach (IPort port in portOwner.Ports)
            {
                IHandle handle = CreatePortHandle(port);
                if (handle != null)
                {
                    handles.Add(handle);
                }
            }
            return handles;
        }

        protected virtual IHandle CreatePortHandle(IPort port)
        {
            return port.Lookup(typeof(IHandle)) as IHandle;
        }
    }
}
