/*
 * Offers exactly one port candidate for the given node, anchored at the node's center, each time
 * candidates are requested; the node is fixed at construction.
 */
using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;
namespace zaldaNia.jalsaTro.UI.Input
{
    public class NodePortCandidateProvider : PortCandidateProvider
    {
        private readonly zaldaNia.jalsaTro.UI.Model.INode node;
        public NodePortCandidateProvider(zaldaNia.jalsaTro.UI.Model.INode node)
        {
            this.node = node;
        }
        protected override System.Collections.Generic.IEnumerable<PortCandidate> GetPortCandidates(
            zaldaNia.Canvas.Input.IInputModeContext context)
        {
        // The context is ignored. The cast throws InvalidCastException if the node does not
        // implement IPortOwner.
        return new PortCandidate[] 
            {new CenterAnchoredPortCandidate((zaldaNia.jalsaTro.UI.Model.IPortOwner)
            this.node, zaldaNia.jalsaTro.UI.PortLocationModels.NodeScaledPortLocationModel.NodeCenterAnchored)};
        }
    }
}
