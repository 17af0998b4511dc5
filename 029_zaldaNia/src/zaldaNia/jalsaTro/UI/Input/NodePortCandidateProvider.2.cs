/*
 * Offers one port candidate, centered on a node fixed at construction, whenever the base provider
 * asks for candidates.
 */
using System.Collections.Generic;

namespace zaldaNia.jalsaTro.UI.Input
{
    public class NodePortCandidateProvider : PortCandidateProvider
    {
        private readonly zaldaNia.jalsaTro.UI.Model.INode node;

        public NodePortCandidateProvider(zaldaNia.jalsaTro.UI.Model.INode node)
        {
            this.node = node;
        }

        protected override IEnumerable<IPortCandidate> GetPortCandidates(zaldaNia.Canvas.Input.InputContext context)
        {
            // The context is ignored, so every call yields the same candidate; the cast throws if
            // the node is not an IPortOwner.
            return new IPortCandidate[] { new DefaultPortCandidate((zaldaNia.jalsaTro.UI.Model.IPortOwner)node, zaldaNia.jalsaTro.UI.PortLocationModels.NodeScaledPortLocationModel.NodeCenterAnchored) };
        }
    }
}
