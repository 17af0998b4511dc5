/*
 * Supplies a single port candidate, fixed at the center of the node given to the constructor, each
 * time candidates are created.
 */
using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.jalsaTro.UI.Input {
    public class NodeCenterPortCandidateProvider : PortCandidateProvider {
        private readonly INode node;

        public NodeCenterPortCandidateProvider(INode node) {
            this.node = node;
        }
        protected override IEnumerable<IPortCandidate> CreateCandidates(IInputModeContext context) {
            // The context is unused, so the candidate never depends on where input happens.
            return new IPortCandidate[] { new FixedPortCandidate((IPortOwner)node, NodeScaledPortLocationModel.NodeCenterAnchored) };
        }
    }
}
