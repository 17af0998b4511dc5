/*
 * Offers a single port candidate for the given node, placed at its center through the node-scaled
 * location model.
 */
using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.jalsaTro.UI.Input
{
    public class NodeCenterPortCandidateProvider : PortCandidateProvider
    {
        private readonly INode node;

        public NodeCenterPortCandidateProvider(INode node)
        {
            this.node = node;
        }

        protected override IEnumerable<IPlacementCandidate> GetPortCandidates(IInputModeContext context)
        {
            // The explicit cast throws InvalidCastException here, on each query rather than at
            // construction, if the node is not an IPortOwner.
            return new IPlacementCandidate[] { new NodeScaledPortCandidate((IPortOwner) node, NodeScaledPortLocationModel.NodeCenterAnchored) };
        }
    }
}
