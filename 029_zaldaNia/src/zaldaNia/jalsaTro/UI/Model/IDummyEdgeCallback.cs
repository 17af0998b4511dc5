/*
 * Declares callbacks that create dummy edges with optional end ports, map a dummy edge back to its
 * master edge, and list edges.
 */
using System.Collections.Generic;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
    public interface IDummyEdgeCallback {
        [NotNull]
        IEdge CreateDummyEdge([CanBeNull] IPort sourcePort, [CanBeNull] IPort targetPort);

        [NotNull]
        IEdge ResolveMasterEdge([NotNull] IEdge dummyEdge);

        [CanBeNull]
        IEdge GetFirstDummyEdge();

        [NotNull]
        IEnumerable<IEdge> GetSegmentEdges(bool ignoreDirection);
    }
}
