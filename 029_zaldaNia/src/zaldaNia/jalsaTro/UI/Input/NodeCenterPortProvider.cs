/*
 * Offers exactly one port candidate, anchored at the center of the given node, to the
 * PortCandidateProvider base class.
 */
using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.jalsaTro.UI.Input
{
    public class NodeCenterPortProvider : PortCandidateProvider
    {
        readonly INode node;

        public NodeCenterPortProvider(INode node)
        {
            this.node = node;
        }

        protected override IEnumerable<PortCandidate> GetPortCandidates(CanvasInputContext context)
        {
            // The input context is ignored. The cast throws InvalidCastException when the node is
            // not a ModelNode.
            return new[]
                    {
                        new CenterAnchoredPortCandidate((ModelNode)node, NodeScaledPortLocationModel.NodeCenterAnchored)
                    };
        }
    }
}
